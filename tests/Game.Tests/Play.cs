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
        // The language of a new device, until the game sets its own.
        I2.Loc.LocalizationManager.CurrentLanguage = "English";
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
        for (float t = 0; t < seconds; t += Program.FrameTime)
        {
            if (condition()) return;
            // Web requests finish in real time: game time waits for them.
            while (UnityEngine.Networking.Http.Pending > 0) System.Threading.Thread.Sleep(1);
            EngineLoop.Frame(Program.FrameTime);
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
        // The level starts a second after the scene (its fire slots open then).
        Run(1.5f);
    }

    /// <summary>Starts at a saved level (as a player who reached it), in area 1 unless told.</summary>
    protected void StartAreaAt(int level, int area = 1)
    {
        PlayerPrefs.SetInt("CL", level);
        PlayerPrefs.SetInt("Area", area);
        PlayerPrefs.SetInt("LPlevel", level - 1);
        PlayerPrefs.SetInt("VCode", PlayerPrefsManager.VERSON_CODE);
        PlayerPrefs.Save();
        StartArea();
    }

    /// <summary>Waits for the level's wave to be on the road.</summary>
    protected Enemy FirstEnemy()
    {
        RunUntil(() => EnemySpawner.Instance.spawnedEnemies.Count > 0);
        return EnemySpawner.Instance.spawnedEnemies[0].GetComponent<Enemy>();
    }

    /// <summary>A tower of the given kind put on a fire slot, as the drop handler puts it.</summary>
    protected UITower TowerInFireSlot(string race, int type, int slot, int mergeLevel = 1)
    {
        var prefab = (GameObject)Resources.Load("Prefabs/Towers/" + race + "/Tower" + type);
        UITower tower = UnityEngine.Object.Instantiate(prefab, GameCanvasUIManager.Instance.fireArea.GetChild(slot), false).GetComponent<UITower>();
        tower.MergeLevel = mergeLevel;
        tower.SetRange();
        tower.InitializedInFirePosition();
        return tower;
    }

    protected static UITower TowerIn(string slot)
    {
        string[] parts = slot.Split('/');
        Transform area = parts[0] == "merge" ? GameCanvasUIManager.Instance.mergeArea : GameCanvasUIManager.Instance.fireArea;
        Transform s = area.GetChild(int.Parse(parts[1]));
        return s.childCount > 0 ? s.GetChild(0).GetComponent<UITower>() : null;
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
