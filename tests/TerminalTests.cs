/*
 * Tests terminals that talk to the player through text files on disk. Each test builds a scene,
 * moves the robot or presses keys, then writes the file or deletes files and waits frames for the
 * game to react. Saves and exits reach the tests through a shared events asset, which fills _saved
 * and _exits. Sounds are read back from StandIn.Sounds.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PuzzleElements.Terminal_;
using Text.txt;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class TerminalTests : EngineTest
{
    private const string Border = "************************************";
    /// <summary>
    /// Holds one entry per save event: a list of key/value dictionaries parsed from the file.
    /// </summary>
    private readonly List<List<Dictionary<string, string>>> _saved = new List<List<Dictionary<string, string>>>();
    private int _exits;
    private NewCharacterController _robot;
    private OutsideText _text;

    private static string TextFile => Path.Combine(Directory.GetCurrentDirectory(), "Texts", "0.txt");

    /// <summary>
    /// Subscribes to the events asset before the scene is built, so no save or exit raised during
    /// setup is missed. The two frames after it let the new objects start.
    /// </summary>
    private void TerminalScene(string startText, System.Action<Dictionary<string, string>> onSave, System.Action more = null)
    {
        var global = ScriptableObject.CreateInstance<GlobalTextEventsSO>();
        global.OnSave += _saved.Add;
        global.OnExit += _ => _exits++;
        Scene(() =>
        {
            _robot = RobotOnFloor(new Vector3(-6f, 1f, 0f));
            _text = Level.Terminal(new Vector3(0f, 1f, 0f), startText, onSave, global);
            more?.Invoke();
        });
        Frames(2);
    }

    /// <summary>
    /// Takes the count first, so the wait only passes on a save caused by this write. A write that
    /// raises no save fails the test.
    /// </summary>
    private void Save(string text)
    {
        int saves = _saved.Count;
        File.WriteAllText(TextFile, text);
        Assert.True(FramesUntil(() => _saved.Count > saves));
    }

    [Fact]
    public void TerminalOpensItsTextFileAndAListedPasswordDissolvesTheField()
    {
        DesAlfObject field = null, other = null;
        var material = new Material();
        TerminalScene("Enter password: ", variables => field.GetComponent<DisableForceFieldFromTerminal>().DisableObject(variables), () =>
        {
            GameObject shield = Level.Box("Field", new Vector3(8f, 1.5f, 0f), new Vector3(1f, 3f, 4f));
            shield.AddComponent<Renderer>().sharedMaterial = material;
            field = shield.AddComponent<DesAlfObject>();
            field.dissolveTime = 1f;
            StandIn.Set(shield.AddComponent<DisableForceFieldFromTerminal>(), ("desAlfObject", field), ("password", new[] { "Open", "Sesame" }));
            GameObject twin = Level.Box("Twin", new Vector3(12f, 1.5f, 0f), Vector3.one);
            twin.AddComponent<Renderer>().sharedMaterial = material;
            other = twin.AddComponent<DesAlfObject>();
        });
        // Puts the robot on the terminal, inside its trigger, so pressing E opens the terminal.
        _robot.transform.position = new Vector3(0f, 1f, 0f);
        Frames(2);
        Hold(KeyCode.E, 1);
        // The prompt's trailing space is gone and the text is framed by border lines above and
        // below.
        Assert.Equal(Border + "\nEnter password:\n" + Border, File.ReadAllText(TextFile));
        Assert.Equal(new Vector3(0f, 1f, 0f), StandIn.Sounds.Single(s => s.Path == "event:/SFX/Terminal").Position);
        Assert.True(FramesUntil(() => _exits == 1));

        // The second line's key differs only in case, and the save still yields one entry. Keys
        // and values come back lowercased, and the later value is the one kept.
        Save("Enter password: Open\nEnter Password: Sesame");
        Assert.Equal("sesame", _saved[0].Single()["enter password"]);
        Assert.False(field.GetComponent<Collider>().enabled);
        Frames(30);
        Assert.InRange(field.GetComponent<Renderer>().sharedMaterial.GetFloat("_DesAlf_state"), 0.4f, 0.6f);
        Frames(40);
        // The twin uses the same material object yet must still read 1.1. So dissolving the field
        // must not change the material the twin shares.
        Assert.Equal((-0.1f, 1.1f), (field.GetComponent<Renderer>().sharedMaterial.GetFloat("_DesAlf_state"), other.GetComponent<Renderer>().sharedMaterial.GetFloat("_DesAlf_state")));
        Assert.Contains(StandIn.Sounds, s => s.Path == "event:/SFX/ShieldDissolve");
    }

    [Fact]
    public void OnlyThePlayerInTheTriggerMakesTheTerminalTheInteractable()
    {
        InteractingObject crate = null;
        TerminalScene("Password: ", _ => { }, () =>
        {
            GameObject box = Level.Box("Crate", new Vector3(0f, 0.5f, 0f), new Vector3(1f, 1f, 1f));
            box.AddComponent<Rigidbody>();
            crate = box.AddComponent<InteractingObject>();
        });
        // A non-player interacting must not open the terminal.
        crate.Interact();
        Assert.DoesNotContain(StandIn.Sounds, s => s.Path == "event:/SFX/Terminal");
        // Moves the robot one unit off the terminal but still inside its trigger.
        _robot.transform.position = new Vector3(0f, 1f, 1f);
        Frames(2);
        _robot.GetComponent<InteractingObject>().Interact();
        // Moves the robot back out of the trigger. Its second Interact must play no sound, so
        // exactly one terminal sound is expected.
        _robot.transform.position = new Vector3(-6f, 1f, 0f);
        Frames(2);
        _robot.GetComponent<InteractingObject>().Interact();
        Assert.Single(StandIn.Sounds, s => s.Path == "event:/SFX/Terminal");
    }

    [Fact]
    public void TextWithoutItsFirstKeysFallsBackToTheLastSavedState()
    {
        TerminalScene("Password: ", _ => { });
        _text.Open();
        Save("Password: abc");
        _text.Open();
        // Text without the expected keys still raises a save, but with an empty dictionary.
        Save("nothing to see");
        Assert.Empty(_saved[1].Single());
        _text.Open();
        // Reopening shows the last save that had the keys, not the text without them.
        Assert.Equal(Border + "\nPassword: abc\n" + Border, File.ReadAllText(TextFile));
        _text.FullReset();
        Assert.Equal(Border + "\nPassword: \n" + Border, File.ReadAllText(TextFile));
    }

    /// <summary>
    /// Deletes through an external rm process and blocks until it exits, so the file is gone before
    /// frames advance.
    /// </summary>
    private static void Remove(string path) => Process.Start("rm", path)!.WaitForExit();

    [Fact]
    public void FinalTerminalOpensEachFolderAndDeletingATargetRaisesItsEventOnce()
    {
        var deleted = new Dictionary<string, int>();
        // Builds an event that counts how often it fires under the given name. It lets the test
        // check both that each target fired and how many times.
        UnityEvent Counter(string name)
        {
            var unityEvent = new UnityEvent();
            unityEvent.AddListener(() => deleted[name] = deleted.GetValueOrDefault(name) + 1);
            return unityEvent;
        }
        Scene(() =>
        {
            _robot = RobotOnFloor(new Vector3(0f, 1f, 0f));
            GameObject terminal = Level.Box("FinalTrigger", new Vector3(0f, 1f, 0f), new Vector3(3f, 3f, 3f), true);
            var trigger = terminal.AddComponent<InteractableTrigger>();
            StandIn.Set(terminal.AddComponent<FinalTerminal>(), ("trigger", trigger),
                ("deleteFile", StandIn.Set(terminal.AddComponent<DeleteFile>(), ("targetFileDeleted", Counter("file")))),
                ("deleteHiddenFile", StandIn.Set(terminal.AddComponent<DeleteHiddenFile>(), ("directoryName", "Hidden"), ("targetFileDeleted", Counter("hidden")))),
                ("deleteTrashFile", StandIn.Set(terminal.AddComponent<DeleteTrashFile>(), ("directoryName", "Trash"), ("targetFileDeleted", Counter("trash")))),
                ("deleteRunningFile", StandIn.Set(terminal.AddComponent<DeleteRunningFile>(), ("fileName", "running.exe"), ("targetFileDeleted", Counter("running")))));
        });
        Frames(3);
        // The first press opens the terminal, which must lay out every target file checked below.
        Hold(KeyCode.E, 1);
        string here = Directory.GetCurrentDirectory();
        string[] targets =
        {
            Path.Combine(here, "DontYouDare", "simulation.exe"),
            Path.Combine(here, "Hidden", "Definitely_Definitely_Definitely_not_the_right_folder", "🌞", "simulation.exe"),
            Path.Combine(here, "Trash", "simulation.exe"),
            Path.Combine(here, "running.exe")
        };
        Assert.All(targets, target => Assert.True(File.Exists(target)));
        // The Trash folder holds the target plus five other files.
        Assert.Equal(6, Directory.GetFiles(Path.Combine(here, "Trash")).Length);
        Hold(KeyCode.E, 1);
        // A second press while every target still exists must raise no deletion event within 30
        // frames.
        Assert.False(FramesUntil(() => deleted.Count > 0, 30));

        // Deletes a non-target file from Trash first, so removing a decoy must not count as a
        // deletion.
        Remove(Directory.GetFiles(Path.Combine(here, "Trash")).First(f => !f.EndsWith("/simulation.exe")));
        foreach (string target in targets)
        {
            Remove(target);
        }
        // The five extra frames catch any event that fires again after its target is gone.
        Assert.True(FramesUntil(() => deleted.Count == 4));
        Frames(5);
        Assert.All(deleted.Values, count => Assert.Equal(1, count));
    }
}
