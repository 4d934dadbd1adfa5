// Test helper: each test boots the game from the start program's own scenes in a fresh data folder and drives the
// player loop by frames.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected readonly List<string> Log = new List<string>();
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected Play()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        // Offline: the game's hosts are sent to a closed port on this machine, so requests fail at once.
        Environment.SetEnvironmentVariable("GAME_HOSTS", "api.gameconfig.example=127.0.0.1:9,api.time-service.example=127.0.0.1:9,www.google.com=127.0.0.1:9");
        Debug.Sink = line => { lock (Log) Log.Add(line); };
        EngineLoop.Reset();
    }

    /// <summary>Starts the game as the start program does (Loader scene), optionally again after a quit.</summary>
    protected void Start()
    {
        EngineLoop.Reset();
        Game.Boot();
    }

    /// <summary>Runs frames until the condition holds; fails after the given game seconds.</summary>
    protected void RunUntil(Func<bool> condition, float seconds = 60f)
    {
        int frame = 0;
        for (float t = 0; t < seconds; t += Program.FrameTime)
        {
            if (condition()) return;
            EngineLoop.Frame(Program.FrameTime);
            // Web requests finish in real time: give them a moment now and then.
            if (++frame % 25 == 0) System.Threading.Thread.Sleep(2);
        }
        Assert.True(condition(), "timed out after " + seconds + " s; last log: " + string.Join("\n", Log.GetRange(Math.Max(0, Log.Count - 15), Math.Min(15, Log.Count))));
    }

    protected void Run(float seconds) { EngineLoop.Run(seconds, Program.FrameTime); }

    /// <summary>Boots to the map, then loads the current area as the map's start button does.</summary>
    protected void StartArea()
    {
        Start();
        RunUntil(() => UnityEngine.Object.FindObjectOfType<MapManager>() != null, 30);
        Run(0.1f);
        Commands.Call("MapManager.LoadCurrentArea");
        RunUntil(() => GameManager.Instance != null, 30);
    }

    protected void Quit()
    {
        EngineLoop.Quit();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Debug.Sink = Console.WriteLine;
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
