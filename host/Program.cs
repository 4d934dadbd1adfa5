// The start: does the engine's part for the game's scripts (player loop in real time, scenes, prefabs) and reads typed
// commands that stand in for the player's touches. `--fast` runs frames without waiting for the clock, except while
// a web request is on its way.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    public const float FrameTime = 0.02f;

    public static int Main(string[] args)
    {
        bool fast = Array.IndexOf(args, "--fast") >= 0;
        Game.Boot();

        var lines = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true };
        reader.Start();

        var commands = new Commands();
        bool quit = false;
        Application.Quitting += () => quit = true;
        var clock = Stopwatch.StartNew();
        double frameDue = 0;
        while (!quit)
        {
            if (!commands.Busy)
            {
                if (lines.TryTake(out string line))
                {
                    if (!commands.Run(line)) break;
                    continue;
                }
                if (lines.IsCompleted && fast) break;
            }
            if (!commands.Paused) EngineLoop.Frame(FrameTime);
            commands.Advance(FrameTime);
            if (fast)
            {
                if (UnityEngine.Networking.Http.Pending > 0) Thread.Sleep((int)(FrameTime * 1000));
            }
            else
            {
                frameDue += FrameTime;
                int sleep = (int)((frameDue - clock.Elapsed.TotalSeconds) * 1000);
                if (sleep > 0) Thread.Sleep(sleep);
            }
        }
        EngineLoop.Quit();
        return 0;
    }
}
