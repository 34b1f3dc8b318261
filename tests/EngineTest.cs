/*
 * Each test gets a reset StandIn state, the stubs/bin folder above the test binaries placed first
 * on PATH, and its own temp folder as the working directory. Scene registers a builder and loads
 * it, and the helpers advance frames, hold keys, read FMOD parameters and make ScriptableObject
 * assets. Dispose deletes the folder and then fails the test if StandIn recorded errors. Parallel
 * runs are turned off because PATH, the working directory and StandIn's state are shared across
 * the whole process.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh engine, a scratch working folder and stubs/bin on PATH, and fails when a
/// game callback threw.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        StandIn.Reset();
        string root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs", "bin")))
        {
            root = Path.GetDirectoryName(root);
        }
        string bin = Path.Combine(root, "stubs", "bin");
        string path = Environment.GetEnvironmentVariable("PATH") ?? "";
        // This check stops PATH from gaining another copy of bin for every test in the run.
        if (!path.Split(Path.PathSeparator).Contains(bin))
        {
            Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
        }
        // _scratch is already set here, because field initializers run before the constructor
        // body.
        Directory.SetCurrentDirectory(_scratch);
    }

    private readonly string _scratch = Directory.CreateTempSubdirectory("robot-").FullName;

    public void Dispose()
    {
        // The errors are copied before Reset and asserted only after the folder is deleted, so a
        // failing test still cleans up.
        var errors = StandIn.Errors.ToList();
        StandIn.Reset();
        Directory.Delete(_scratch, true);
        Assert.Empty(errors);
    }

    protected static void Scene(Action build)
    {
        StandIn.AddScene("Test", build);
        SceneManager.LoadScene("Test");
    }

    protected static void Floor() => Level.Box("Floor", new Vector3(0f, -0.5f, 0f), new Vector3(40f, 1f, 40f));

    /// <summary>The level's camera, sound and music, a floor and the robot, for a scene builder.</summary>
    protected static NewCharacterController RobotOnFloor(Vector3 position)
    {
        Level.Basics();
        Floor();
        return Level.Robot(position);
    }

    protected static float Parameter(string name)
    {
        RuntimeManager.StudioSystem.getParameterByName(name, out float value);
        return value;
    }

    protected static T Asset<T>(params (string Field, object Value)[] fields) where T : ScriptableObject =>
        StandIn.Set(ScriptableObject.CreateInstance<T>(), fields);

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            StandIn.Frame();
        }
    }

    protected static void Hold(KeyCode key, int frames)
    {
        StandIn.Press(key);
        Frames(frames);
        StandIn.Release(key);
    }

    /// <summary>Frames until the condition holds, giving file watchers and processes real time.</summary>
    protected static bool FramesUntil(Func<bool> condition, int maxFrames = 300)
    {
        // Each try sleeps 10 ms and then runs a frame, so 300 tries give outside work about 3 s,
        // and the condition is checked once more after the loop.
        for (int i = 0; i < maxFrames && !condition(); i++)
        {
            Thread.Sleep(10);
            StandIn.Frame();
        }
        return condition();
    }
}
