/*
 * Checks puzzle components one at a time: moving platforms, safety zones, timers, triggers, push
 * boxes, shadow spots, mouse events, motion checks, tweens, shader toggles and sound parts. The
 * constructor points Level.Report at _told, so each event built with Level.Told appends its name
 * when it fires. Tests assert on the order of that list. xUnit creates a new instance for each
 * test, so the list starts empty every time. Part adds a component and passes field-name and value
 * pairs to StandIn.Set; most tests build inside Scene and then advance frames.
 */
using System.Collections.Generic;
using System.IO;
using CharacterControler;
using DebugStuff;
using DG.Tweening;
using Dummies;
using FMOD.Studio;
using Music_SFX;
using PuzzleElements;
using PuzzleElements.MouseEvents;
using PuzzleElements.MovingObjects;
using PuzzleElements.Timer_;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PuzzleTests : EngineTest
{
    /// <summary>
    /// Names of the reported events, in the order they fired.
    /// </summary>
    private readonly List<string> _told = new List<string>();

    public PuzzleTests() => Level.Report = _told.Add;

    /// <summary>
    /// An unparented transform at (x, y, 0), used for path points and tween targets.
    /// </summary>
    private static Transform Point(float x, float y)
    {
        var point = new GameObject("Point").transform;
        point.position = new Vector3(x, y, 0f);
        return point;
    }

    private static T Part<T>(GameObject gameObject, params (string, object)[] fields) where T : Component =>
        StandIn.Set(gameObject.AddComponent<T>(), fields);

    [Fact]
    public void PathFollowMovesForwardAndBackPausingAtItsEnds()
    {
        PathFollow path = null;
        Transform[] points = null;
        Scene(() =>
        {
            points = new[] { Point(0f, 0f), Point(2f, 0f), Point(2f, 2f) };
            var platform = new GameObject("Platform");
            platform.transform.position = new Vector3(9f, 9f, 9f);
            path = Part<PathFollow>(platform, ("objectToMove", platform.transform), ("speed", 4f), ("pauseTimeAtEndPointsInSeconds", 0.5f),
                ("points", points), ("onStartMoving", Level.Told("start")), ("onReachedEnd", Level.Told("end")), ("onStopped", Level.Told("stop")));
        });
        // The platform is created at (9, 9, 9) and is expected to snap to the first point.
        Assert.Equal(points[0].position, path.transform.position);
        // The path is 2 + 2 = 4 units long, so at speed 4 the trip takes one second. The end event
        // appears only after the extra frames that cover the half-second pause.
        path.MoveForwards();
        Frames(62);
        Assert.Equal(points[2].position, path.transform.position);
        Assert.Equal(new[] { "start" }, _told);
        Frames(31);
        Assert.Equal(new[] { "start", "end" }, _told);
        path.MoveBack();
        Frames(93);
        Assert.Equal(points[0].position, path.transform.position);
        // Toggling from the start moves forwards again. Stopping after 14 frames leaves the
        // platform one unit along the path, at (1, 0, 0), and it stays there.
        path.MoveToggle();
        Frames(14);
        path.StopObject();
        Frames(15);
        Assert.Equal(new Vector3(1f, 0f, 0f), path.transform.position);
        // ResetObject snaps the platform back to the first point, and a new MoveForwards moves it
        // off that point again.
        path.ResetObject();
        Assert.Equal(points[0].position, path.transform.position);
        path.MoveForwards();
        Frames(5);
        Assert.NotEqual(points[0].position, path.transform.position);
        // From MoveBack on, each call adds one event: MoveBack an end on arrival, MoveToggle a
        // start, StopObject and ResetObject a stop each, and MoveForwards a start.
        Assert.Equal(new[] { "start", "end", "end", "start", "stop", "stop", "start" }, _told);
    }

    [Fact]
    public void LoopingPathKeepsGoingRoundAndNeverEnds()
    {
        PathFollow path = null;
        // autoStart and loop keep the platform cycling between x = 0 and 2 at speed 10; after 200
        // frames it is still moving and no end event has fired.
        Scene(() => path = Part<PathFollow>(new GameObject("Platform"), ("speed", 10f), ("loop", true), ("autoStart", true),
            ("points", new[] { Point(0f, 0f), Point(2f, 0f) }), ("onReachedEnd", Level.Told("end"))));
        Frames(200);
        float x = path.transform.position.x;
        Frames(3);
        Assert.NotEqual(x, path.transform.position.x);
        Assert.Empty(_told);
    }

    [Fact]
    public void PlayerSafetyStopsThePlatformWhileTheRobotIsUnderIt()
    {
        PathFollow path = null;
        NewCharacterController robot = null;
        Scene(() =>
        {
            robot = RobotOnFloor(new Vector3(-5f, 1f, 0f));
            path = Part<PathFollow>(new GameObject("Platform"), ("speed", 3f), ("points", new[] { Point(0f, 0f), Point(0f, 4f) }));
            // The safety trigger is a child of the platform so it moves with it; checkForBox lets
            // a tagged push box stop the platform too.
            Part<PlayerSaftey>(Level.Box("Safety", new Vector3(0f, 1f, 0f), new Vector3(2f, 2f, 2f), true, path.transform), ("checkForBox", true));
        });
        Frames(2);
        robot.transform.position = new Vector3(0f, 1f, 0f);
        Frames(2);
        // Speed reads 0 while the robot is inside and returns to 3 once it leaves.
        Assert.Equal(0f, path.Speed);
        robot.transform.position = new Vector3(-5f, 1f, 0f);
        Frames(2);
        Assert.Equal(3f, path.Speed);
        // To count, the crate needs both the PushBox tag and a Rigidbody.
        GameObject crate = Level.Box("Crate", new Vector3(0f, 1f, 0f), Vector3.one);
        crate.tag = "PushBox";
        crate.AddComponent<Rigidbody>();
        Frames(2);
        Assert.Equal(0f, path.Speed);
    }

    [Fact]
    public void PathGizmoIsDrawnOnlyInEditMode()
    {
        var points = new[] { Point(0f, 0f), Point(1f, 0f), Point(1f, 1f) };
        // GetPositions(false, false) returns the points' positions in order, whose y values are 0,
        // 0 and 1.
        Assert.Equal(new[] { 0f, 0f, 1f }, System.Array.ConvertAll(points.GetPositions(false, false), p => p.y));
        var path = Part<PathFollow>(new GameObject("Platform"), ("points", points));
        // While playing, no lines are drawn.
        path.SendMessage("OnDrawGizmos");
        Assert.Null(StandIn.GizmoLines);
        StandIn.IsPlaying = false;
        path.SendMessage("OnDrawGizmos");
        // In edit mode, each consecutive pair of points gives one segment, listed as start then
        // end: (0,0) to (1,0), then (1,0) to (1,1).
        Assert.Equal(new[] { 0f, 1f, 1f, 1f }, System.Array.ConvertAll(StandIn.GizmoLines, p => p.x));
        Assert.Equal(new[] { 0f, 0f, 0f, 1f }, System.Array.ConvertAll(StandIn.GizmoLines, p => p.y));
    }

    [Fact]
    public void TimerCountsDownInItsTextAndTicksTheMusic()
    {
        TMP_Text text = null;
        Timer timer = null;
        Scene(() =>
        {
            Level.Basics();
            var music = Object.FindFirstObjectByType<MusicManager>();
            // The start and end events switch the music manager's clock ticking, which the
            // clockTicking parameter exposes.
            var (start, end) = (Level.Told("start"), Level.Told("end"));
            start.AddListener(() => music.SetTimerTicking(true));
            end.AddListener(() => music.SetTimerTicking(false));
            var clock = new GameObject("Timer");
            text = clock.AddComponent<TextMeshProUGUI>();
            Part<TimerText>(clock, ("timerText", text));
            timer = Part<Timer>(clock, ("secondsUntilReset", 2f), ("autoStart", true), ("showTimeRemaining", true), ("onTimerStart", start), ("onTimerEnd", end));
        });
        Assert.Equal(1f, Parameter("clockTicking"));
        Frames(29);
        // About half a second in, the text reads 1.50 in white. Later it turns red, and once the
        // two seconds are over it is hidden.
        Assert.Equal(("1.50", true), (text.text, text.enabled));
        Assert.True(text.color == Color.white);
        Frames(31);
        Assert.True(text.color == Color.red);
        Frames(60);
        Assert.False(text.enabled);
        Frames(60);
        // By now each event has fired once and ticking is off; StartTimer turns ticking back on at
        // once.
        Assert.Equal(new[] { "start", "end" }, _told);
        Assert.Equal(0f, Parameter("clockTicking"));
        timer.StartTimer();
        Assert.Equal(1f, Parameter("clockTicking"));
    }

    [Fact]
    public void TriggersFireForTheirTagsAndTheLastToLeave()
    {
        var bodies = new List<GameObject>();
        Scene(() =>
        {
            GameObject zone = Level.Box("Zone", Vector3.zero, new Vector3(4f, 4f, 4f), true);
            // Only Box-tagged bodies fire enter and exit. With requiresAllObjectsToLeave set, the
            // exit waits until the last box has left.
            Part<TriggerEvents>(zone, ("requiresAllObjectsToLeave", true), ("tagRequiredToFireEvents", new List<string> { "Box" }),
                ("onTriggerEnter", Level.Told("enter")), ("onTriggerExit", Level.Told("exit")));
            Part<ColliderEnter>(zone, ("OnColliderEnter", Level.Told("player in")), ("OnColliderExit", Level.Told("player out")));
            foreach (string tag in new[] { "Box", "Box", "Player" })
            {
                GameObject body = Level.Box(tag, new Vector3(10f, 0f, 0f), Vector3.one);
                body.tag = tag;
                body.AddComponent<Rigidbody>().useGravity = false;
                bodies.Add(body);
            }
        });
        // Each body enters one frame apart and then leaves in the same order. First box in fires
        // enter, second box in fires nothing, and the player entering fires player in. On the way
        // out, the first box fires nothing, the second fires exit, and the player fires player
        // out.
        foreach (float x in new[] { 0f, 10f })
        {
            foreach (GameObject body in bodies)
            {
                body.transform.position = new Vector3(x, 0f, 0f);
                Frames(1);
            }
        }
        Assert.Equal(new[] { "enter", "player in", "exit", "player out" }, _told);
    }

    [Fact]
    public void PushBoxIsLightOnlyForAHeavierRobotInside()
    {
        NewCharacterController robot = null;
        Rigidbody box = null;
        Scene(() =>
        {
            robot = RobotOnFloor(new Vector3(-6f, 1f, 0f));
            // The crate's trigger spans x from -2 to 2, so the robot at x = -1.5 is inside and at
            // -6 is outside.
            GameObject crate = Level.Box("Crate", new Vector3(0f, 1f, 0f), new Vector3(4f, 2f, 4f), true);
            (box = crate.AddComponent<Rigidbody>()).mass = 1000f;
            crate.AddComponent<BoxCollider>();
            crate.AddComponent<PushBox>().weight = 2f;
        });
        // With a push weight of 2, a robot of weight 1 leaves the mass at 1000, while weight 3
        // drops it to 1. Leaving restores 1000 in both cases.
        foreach (float weight in new[] { 1f, 3f })
        {
            robot.WeightProp = weight;
            robot.transform.position = new Vector3(-1.5f, 1f, 0f);
            Frames(2);
            Assert.Equal(weight > 2f ? 1f : 1000f, box.mass);
            robot.transform.position = new Vector3(-6f, 1f, 0f);
            Frames(2);
            Assert.Equal(1000f, box.mass);
        }
    }

    [Fact]
    public void ShadowSpotTurnsItsChildAndColliderTogetherAlsoLater()
    {
        GameObject child = null;
        ShadowSpot shadow = null;
        // initialState false switches both the child and the spot's collider off.
        Scene(() => shadow = Part<ShadowSpot>(Level.Box("Spot", Vector3.zero, Vector3.one, true), ("childObject", child = new GameObject("Shadow")),
            ("initialState", false)));
        GameObject spot = shadow.gameObject;
        Assert.False(child.activeSelf || spot.GetComponent<Collider>().enabled);
        // The switch waits for the half-second delay: the child is still off after 20 frames and
        // on, with the collider, after 40.
        shadow.SetChildAfterTime(true, 0.5f);
        Frames(20);
        Assert.False(child.activeSelf);
        Frames(20);
        Assert.True(child.activeSelf && spot.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void MouseAndPointerEventsReachTheirListeners()
    {
        var target = Level.Box("Target", new Vector3(0f, 1f, 0f), Vector3.one);
        Part<MouseClickable>(target, ("onClicked", Level.Told("clicked")));
        Part<MouseHoverable>(target, ("onStartHover", Level.Told("hover")), ("onEndHover", Level.Told("unhover")));
        Part<HoverOver>(target, ("pointerEnter", Level.Told("over")));
        // The UI handler is called directly with a new PointerEventData, so its event comes first
        // in the list.
        Part<HoverOverUI>(new GameObject("Button"), ("pointerEnter", Level.Told("ui over"))).OnPointerEnter(new UnityEngine.EventSystems.PointerEventData());
        // The camera is added after the components and looks along +z from (0, 1, -10) at the
        // target at (0, 1, 0).
        var camera = new GameObject("Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0f, 1f, -10f);
        StandIn.Mouse = new Vector3(960f, 540f, 0f);
        Frames(1);
        StandIn.Click();
        Frames(1);
        // Moving the cursor to the screen corner takes it off the target, which ends the hover.
        StandIn.Mouse = Vector3.zero;
        Frames(1);
        Assert.Equal(new[] { "ui over", "hover", "over", "clicked", "unhover" }, _told);
    }

    [Fact]
    public void MotionChecksTellWhenHorizontalAndVerticalMotionStartsAndStops()
    {
        GameObject mover = Level.Box("Mover", Vector3.zero, Vector3.one);
        var body = mover.AddComponent<Rigidbody>();
        body.useGravity = false;
        // CheckVelocity reads the Rigidbody's velocity, and CheckPositionChange watches the
        // transform; the expected list interleaves both as the body moves along x and then along
        // y.
        Part<CheckVelocity>(mover, ("onStartMovingHorizontally", Level.Told("v h")), ("onStopMovingHorizontally", Level.Told("v h stop")),
            ("onStartMovingVertically", Level.Told("v v")), ("onStopMovingVertically", Level.Told("v v stop")));
        var position = mover.AddComponent<CheckPositionChange>();
        position.onMovingHorizontally.AddListener(() => _told.Add("p h"));
        position.onStoppedMovingHorizontally.AddListener(() => _told.Add("p h stop"));
        position.onMovingVertically.AddListener(() => _told.Add("p v"));
        body.velocity = new Vector3(1f, 0f, 0f);
        Frames(40);
        body.velocity = new Vector3(0f, 1f, 0f);
        Frames(40);
        // Turning to vertical motion ends horizontal motion for CheckVelocity at once, but for
        // CheckPositionChange only later.
        Assert.Equal(new[] { "v h", "p h", "v h stop", "v v", "p v", "p h stop" }, _told);
    }

    [Fact]
    public void AnimationsAndTweensReachTheirEndValues()
    {
        var dummy = new GameObject("Dummy").AddComponent<Animator>().gameObject.AddComponent<PlayDummyAnimation>();
        dummy.PlayFallAnimation();
        dummy.PlayBedBounceAnimationAutomaticIdleAfter();
        var animator = dummy.GetComponent<Animator>();
        // Both bools are set at once; the bounce clears itself within 50 frames as the automatic
        // idle takes over.
        Assert.True(animator.GetBool("Falling") && animator.GetBool("Bouncing"));
        Frames(50);
        Assert.False(animator.GetBool("Bouncing"));

        GameObject door = new GameObject("Toggle");
        StandIn.Set(door.AddComponent<DOTweenAnimation>(), ("animationType", DOTweenAnimation.AnimationType.Move), ("endValueV3", new Vector3(0f, 2f, 0f)));
        var toggle = door.AddComponent<DOTweenTogglePlay>();
        // TogglePlay plays the move to (0, 2, 0) forwards, and the next call plays it back to the
        // start.
        toggle.TogglePlay();
        Frames(61);
        Assert.Equal(new Vector3(0f, 2f, 0f), door.transform.position);
        toggle.TogglePlay();
        Frames(61);
        Assert.Equal(Vector3.zero, door.transform.position);

        var pointer = new GameObject("Pointer").AddComponent<Image>();
        var goal = new GameObject("Goal").AddComponent<RectTransform>();
        goal.position = new Vector3(100f, 50f, 0f);
        // MoveToPoint brings the pointer to the goal's position and applies the red colour.
        Part<PointerMoveUI>(pointer.gameObject, ("pointer", pointer.transform), ("color", Color.red), ("moveToPoint", goal)).MoveToPoint();
        Frames(31);
        Assert.True(pointer.transform.position == goal.position && pointer.color == Color.red);

        Transform environment = Point(0f, 0f);
        var tutorial = Part<TutorialStateTween>(new GameObject("Tutorial"), ("enviroment", environment), ("enviromentTarget", Point(0f, 5f)), ("ease", Ease.Linear));
        // One frame lets the component start before the tween is played.
        Frames(1);
        tutorial.StartTween();
        Frames(61);
        Assert.Equal(5f, environment.position.y);
        // Resetting plays the tween back; with the linear ease it is at the halfway height 2.5
        // after 60 frames and back at 0 after 61 more.
        tutorial.ResetTween();
        Frames(60);
        Assert.Equal(2.5f, environment.position.y, 1);
        Frames(61);
        Assert.Equal(0f, environment.position.y);
    }

    [Fact]
    public void MaterialsFollowTheGridToggleAndTheFieldsRestore()
    {
        Level.Basics();
        var grid = new Material();
        var toggle = Part<ShangeGridShaderActive>(new GameObject("Grid"), ("gridShader", grid));
        // Each ToggleShader call flips _IsOn on the given material between 1 and 0.
        toggle.ToggleShader();
        Assert.Equal(1f, grid.GetFloat("_IsOn"));
        toggle.ToggleShader();
        Assert.Equal(0f, grid.GetFloat("_IsOn"));

        GameObject shield = Level.Box("Field", Vector3.zero, Vector3.one);
        shield.AddComponent<Renderer>().sharedMaterial = new Material();
        var field = shield.AddComponent<DesAlfObject>();
        field.dissolveTime = 0.5f;
        Frames(1);
        Material material = shield.GetComponent<Renderer>().sharedMaterial;
        // Disabling the collider first shows that StartResAlf re-enables it at once.
        shield.GetComponent<Collider>().enabled = false;
        field.StartResAlf();
        Assert.True(shield.GetComponent<Collider>().enabled);
        // Over the half-second dissolve time, _DesAlf_state rises through the middle range,
        // settles at 1.1 and plays the shield restore sound.
        Frames(40);
        Assert.InRange(material.GetFloat("_DesAlf_state"), 0.1f, 0.9f);
        Frames(30);
        Assert.Equal(1.1f, material.GetFloat("_DesAlf_state"));
        Assert.Contains(StandIn.Sounds, s => s.Path == "event:/SFX/ShieldRestore");
        material.SetFloat("_DesAlf_state", 0f);
        // ActivateField sets 1.1 immediately rather than animating.
        field.ActivateField();
        Assert.Equal(1.1f, material.GetFloat("_DesAlf_state"));
    }

    [Fact]
    public void SoundPartsPlayTheirEventsAndTheLoggerWrites()
    {
        Level.Basics();
        // The looping event starts paused. ResumePlaying and PausePlaying flip that state, and
        // destroying the owner stops the event.
        var loop = Part<ControlLoopingSound>(new GameObject("Loop"), ("loopingEvent", Level.Sound("event:/SFX/Hum")));
        // The last entry in StandIn.Sounds is the most recently created event.
        EventInstance hum = StandIn.Sounds[^1];
        hum.getPaused(out bool paused);
        Assert.True(paused);
        loop.ResumePlaying();
        hum.getPaused(out paused);
        Assert.False(paused);
        loop.PausePlaying();
        hum.getPaused(out paused);
        Assert.True(paused);
        Object.Destroy(loop.gameObject);
        Frames(1);
        hum.getPlaybackState(out PLAYBACK_STATE state);
        Assert.Equal(PLAYBACK_STATE.STOPPED, state);

        Part<SoundEmitter>(new GameObject("Emitter"), ("fmodEvent", Level.Sound("event:/UI/Click"))).PlaySound();
        // The emitter is expected to play at the main camera's position.
        Assert.Equal(Camera.main.transform.position, StandIn.Sounds[^1].Position);

        // Console output is captured in a StringWriter. Standard output is then reset to an
        // auto-flushing writer, so later output is not left in a buffer.
        var console = new StringWriter();
        System.Console.SetOut(console);
        ConsoleLogger.Log("logged");
        System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Equal("logged", console.ToString().Trim());
    }
}
