/*
 * Checks dialogue bubbles, voice lines, sounds and music through a stubbed engine. DialogueScene
 * wires a CanvasGroup bubble, a TextMeshPro child, an icon and a face Animator into a TextBubble
 * and a DialogueManager, then adds every onTextBoxChanged value to _shown, so true marks an
 * opening and false a closing. Tests call the managers directly, advance Frames, and read bubble
 * alpha, text, the face's Talking flag, _shown, FMOD parameters and the sounds StandIn recorded,
 * with their paths, positions and playback states.
 */
using System.Collections.Generic;
using System.Linq;
using Dialogues;
using DG.Tweening;
using FMOD.Studio;
using Music_SFX;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DialogueSoundTests : EngineTest
{
    private CanvasGroup _bubble;
    private TMP_Text _text;
    private Animator _face;
    private readonly List<bool> _shown = new List<bool>();

    private void DialogueScene(System.Action more = null)
    {
        Scene(() =>
        {
            Level.Basics();
            var bubble = new GameObject("Bubble");
            _bubble = bubble.AddComponent<CanvasGroup>();
            var text = new GameObject("Text");
            text.transform.SetParent(bubble.transform);
            _text = text.AddComponent<TextMeshProUGUI>();
            var icon = new GameObject("Icon");
            icon.AddComponent<UnityEngine.UI.Image>();
            var textBubble = StandIn.Set(bubble.AddComponent<TextBubble>(),
                ("textAnimation", StandIn.Set(text.AddComponent<DOTweenAnimation>(), ("animationType", DOTweenAnimation.AnimationType.Text))),
                ("iconAnimation", StandIn.Set(icon.AddComponent<DOTweenAnimation>(), ("duration", 0.5f))), ("canvasGroup", _bubble));
            textBubble.onTextBoxChanged.AddListener(_shown.Add);
            var face = new GameObject("Face");
            _face = face.AddComponent<Animator>();
            StandIn.Set(new GameObject("Dialogue").AddComponent<DialogueManager>(), ("textBubble", textBubble), ("animateFace", face.AddComponent<AnimateFace>()));
            more?.Invoke();
        });
        Frames(1);
    }

    /// <summary>
    /// Each line plays event:/Voice/ followed by its text, so Line("Hello") is found later by the
    /// path event:/Voice/Hello, and timeAlive defaults to 3.
    /// </summary>
    private static VoiceLine Line(string text, float timeAlive = 3f) =>
        Asset<VoiceLine>(("text", text), ("timeAlive", timeAlive), ("fmodEvent", Level.Sound("event:/Voice/" + text)));

    /// <summary>
    /// The holder is returned rather than its component, so a test can check whether the whole
    /// object was destroyed.
    /// </summary>
    private static GameObject Holder(string name, params (string, object)[] fields)
    {
        var holder = new GameObject(name);
        StandIn.Set(holder.AddComponent<TriggerableLine>(), fields);
        return holder;
    }

    [Fact]
    public void VoiceLineShowsTheBubbleTalksAndClosesAfterItsTime()
    {
        DialogueScene();
        DialogueManager.Instance.ShowDialogueLine(Line("Hello"));
        Frames(61);
        Assert.Equal((1f, "Hello"), (_bubble.alpha, _text.text));
        Assert.Equal(Camera.main.transform.position, StandIn.Sounds.Single(s => s.Path == "event:/Voice/Hello").Position);
        Assert.True(_face.GetBool("Talking"));
        // At 171 frames the face has stopped talking but the bubble is still at alpha 1, and it is
        // gone 40 frames later. The only UI sounds are one appear followed by one disappear, in
        // that order.
        Frames(110);
        Assert.False(_face.GetBool("Talking"));
        Assert.Equal(1f, _bubble.alpha);
        Frames(40);
        Assert.Equal(0f, _bubble.alpha);
        Assert.Equal(new[] { "event:/UI/BubbleAppear", "event:/UI/BubbleDisappear" },
            StandIn.Sounds.Select(s => s.Path).Where(p => p.StartsWith("event:/UI/")));
    }

    [Fact]
    public void ASecondLineStopsTheFirstOnesVoiceAndClose()
    {
        DialogueScene();
        DialogueManager.Instance.ShowDialogueLine(Line("One"));
        Frames(60);
        DialogueManager.Instance.ShowDialogueLine(Line("Two"));
        // This is read right after the second call with no frame between, so the first voice must
        // stop inside ShowDialogueLine.
        StandIn.Sounds.Single(s => s.Path == "event:/Voice/One").getPlaybackState(out PLAYBACK_STATE state);
        Assert.Equal(PLAYBACK_STATE.STOPPED, state);
        // One started 210 frames before this check, past its 3 s timeAlive if a frame is 1/60 s,
        // yet _shown has no false, so its close was dropped and only Two's close arrives in the
        // next 40.
        Frames(150);
        Assert.Equal(new[] { true, true }, _shown);
        Frames(40);
        Assert.Equal(new[] { true, true, false }, _shown);
    }

    [Fact]
    public void PlainLineClosesAfterOnePointEightSeconds()
    {
        DialogueScene();
        DialogueManager.Instance.ShowDialogueLine("Hi");
        // If a frame is 1/60 s, 1.8 s is 108 frames, which falls between the 106 frames with no
        // close and the 109 frames with one.
        Frames(106);
        Assert.Equal(new[] { true }, _shown);
        Frames(3);
        Assert.Equal(new[] { true, false }, _shown);
    }

    [Fact]
    public void TriggerableLinePlaysAndGoesWhenShownOnce()
    {
        DialogueScene();
        GameObject once = Holder("Once", ("triggerableLine", Line("Once")), ("onlyShowOnce", true));
        once.GetComponent<TriggerableLine>().PlayLine();
        Frames(1);
        // The comparison uses UnityEngine.Object's == overload, which in Unity treats a destroyed
        // object as null; Assert.Null would test only the C# reference.
        Assert.True(once == null);
        Assert.Contains(StandIn.Sounds, s => s.Path == "event:/Voice/Once");
    }

    [Fact]
    public void RandomLinesRepeatAfterTheirFirstDelayAndNeedLines()
    {
        DialogueScene(() =>
        {
            StandIn.Set(new GameObject("Quiet").AddComponent<RandomLine>(), ("secondsBetweenLines", 0.5f));
            StandIn.Set(new GameObject("Random").AddComponent<RandomLine>(), ("randomLines", new[] { Line("A"), Line("B") }),
                ("secondsBetweenLines", 2f), ("secondsUntilFirstLine", 1f));
        });
        // Quiet has no lines and must never show anything. Random waits 1 s before its first line,
        // so after 59 frames (one from DialogueScene plus 58), just under 1 s at 60 frames a
        // second, nothing has opened.
        Frames(58);
        Assert.Empty(_shown);
        // By 239 frames, about 4 s, Random has opened at about 1 s and 3 s, two openings with the
        // next due at 5 s, and the text is one of its two lines.
        Frames(180);
        Assert.Equal(new[] { true, true }, _shown.Where(shown => shown));
        Assert.Contains(_text.text, new[] { "A", "B" });
    }

    [Fact]
    public void ComeCloserWaitsForTheCameraThenHidesTheBubbleAndSpawns()
    {
        var spawn = new GameObject("Spawn");
        spawn.SetActive(false);
        DialogueScene(() =>
        {
            var player = new GameObject("Player").transform;
            StandIn.Set(new GameObject("Closer").AddComponent<ComeCloser>(), ("line", Holder("Line", ("triggerableLine", Line("Closer"))).GetComponent<TriggerableLine>()),
                ("camera", Camera.main.transform), ("player", player), ("objToSpawn", new List<GameObject> { spawn }));
        });
        Frames(62);
        Assert.Equal(new[] { true }, _shown);
        Frames(60);
        Assert.False(spawn.activeSelf);
        // Moving the camera to (0, 0, -5), 5 units from the player at the origin, is what lets
        // ComeCloser hide the bubble and activate the spawn within two frames; before that, 122
        // frames did not.
        Camera.main.transform.position = new Vector3(0f, 0f, -5f);
        Frames(2);
        Assert.True(spawn.activeSelf);
        Assert.Equal(new[] { true, false }, _shown);
    }

    [Fact]
    public void MusicStartsInTheMainMenuWithItsParametersAndFollowsFocus()
    {
        Scene(() =>
        {
            Level.Basics(isMainMenu: true);
            // A second MusicManager in the menu scene, and the Single below still finds only one
            // level music event.
            StandIn.Set(new GameObject("Second").AddComponent<MusicManager>(), ("isMainMenu", false));
        });
        // These are read as soon as Scene returns, with no frame, so the menu values are already
        // set during loading.
        Assert.Equal(new[] { 1f, 1f, 0f, 0f, 0f, 0f, 0f },
            new[] { "inMenu", "playerHidden", "moduleJump", "moduleStrong", "moduleSize", "moduleSpeedUp", "clockTicking" }.Select(Parameter));
        EventInstance music = StandIn.Sounds.Single(s => s.Path == "event:/Music/Level");
        music.getPlaybackState(out PLAYBACK_STATE state);
        Assert.Equal(PLAYBACK_STATE.PLAYING, state);
        StandIn.Focus(false);
        Assert.Equal(1f, Parameter("applicationUnfocused"));
        StandIn.Focus(true);
        Assert.Equal(0f, Parameter("applicationUnfocused"));
        // After another scene loads, MusicManager.Instance still reaches the manager that started
        // the menu music, so StopMusic stops that same event.
        StandIn.AddScene("Level", () => Level.Basics());
        SceneManager.LoadScene("Level");
        MusicManager.Instance.StopMusic();
        music.getPlaybackState(out state);
        Assert.Equal(PLAYBACK_STATE.STOPPED, state);
    }

    [Fact]
    public void LevelMusicWaitsAndSeesThePlayerNotHiddenWhenRaysExist()
    {
        Scene(() =>
        {
            Level.Basics();
            // Unlike the menu, where the music is playing as soon as Scene returns, a level with a
            // VisionRays object leaves the event created but still stopped at this point.
            new GameObject("Rays").AddComponent<VisionRays>();
        });
        Assert.Equal((0f, 0f), (Parameter("inMenu"), Parameter("playerHidden")));
        StandIn.Sounds.Single(s => s.Path == "event:/Music/Level").getPlaybackState(out PLAYBACK_STATE state);
        Assert.Equal(PLAYBACK_STATE.STOPPED, state);
    }

    [Fact]
    public void SoundsPlayAtTheCameraOrWhereTheyHappen()
    {
        NewCharacterController robot = null;
        Scene(() =>
        {
            Level.Basics();
            robot = Level.Robot(new Vector3(3f, 1f, 2f));
        });
        SoundManager.Instance.PlayFMODEvent(Level.Sound("event:/UI/Click"));
        SoundManager.Instance.PlayFMODEventAtLocation(Level.Sound("event:/SFX/Boom"), new Vector3(1f, 2f, 3f));
        var sounds = robot.GetComponent<PlayerSounds>();
        sounds.PlayPushSFX();
        sounds.PlayFootstepSFX();
        sounds.PlayJumpSFX();
        sounds.PlayLandSFX();
        // Skip(1) leaves out the first event, which was made during loading. Five positions for
        // the six calls after it mean PlayLandSFX adds no event, and Skip(3), which lists only
        // Push, Step and Jump, agrees.
        Assert.Equal(new[] { Camera.main.transform.position, new Vector3(1f, 2f, 3f), robot.transform.position, robot.transform.position, robot.transform.position },
            StandIn.Sounds.Skip(1).Select(s => s.Position));
        Assert.Equal(new[] { "event:/SFX/Push", "event:/SFX/Step", "event:/SFX/Jump" }, StandIn.Sounds.Skip(3).Select(s => s.Path));
        Assert.All(StandIn.Sounds.Skip(1), s =>
        {
            s.getPlaybackState(out PLAYBACK_STATE state);
            Assert.True(state == PLAYBACK_STATE.PLAYING && s.Released);
        });
    }
}
