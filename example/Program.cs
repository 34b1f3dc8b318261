using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// Does the engine's part for one level: reads a command a line (a key and how many frames to hold
/// it, or "wait" and a number of frames), runs the frames in real time and prints what the level did.
/// </summary>
public static class Program
{
    private const float FrameTime = 1f / 60f;
    private static int _frame;

    public static void Main()
    {
        Level.Report = message => Console.WriteLine($"[frame {_frame}] {message}");
        Level.Start();
        var robot = UnityEngine.Object.FindFirstObjectByType<NewCharacterController>();
        Transform door = GameObject.FindFirstObjectByType<MainDoorTerminal>().transform;
        Console.WriteLine($"Level loaded. Robot at {robot.transform.position}, door at {door.position}.");
        Console.WriteLine("Commands: a key (d, a, w, s, space, e, q, escape) and frames to hold it, or wait and frames.");

        string line;
        while (!StandIn.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            int frames = words.Length > 1 && int.TryParse(words[1], out int count) ? count : 1;
            if (words[0] == "wait")
            {
                Run(frames);
            }
            else if (Enum.TryParse(words[0], true, out KeyCode key))
            {
                StandIn.Press(key);
                Run(frames);
                StandIn.Release(key);
            }
            else
            {
                Console.WriteLine($"Unknown command: {line}");
                continue;
            }
            Console.WriteLine($"[frame {_frame}] robot {robot.transform.position} grounded {robot.grounded}, door {door.position}");
        }
    }

    /// <summary>Frames of 1/60 s, each started on its own time, as the engine would.</summary>
    private static void Run(int frames)
    {
        var clock = Stopwatch.StartNew();
        for (int i = 0; i < frames; i++)
        {
            StandIn.Frame(FrameTime);
            _frame++;
            int wait = (int)((i + 1) * FrameTime * 1000f - clock.ElapsedMilliseconds);
            Thread.Sleep(Math.Max(0, wait));
        }
    }
}
