/*
 * Boots offline from the loader to the map, where a failed connection is logged. It then loads the
 * current area and checks that level 1's first wave spawns and moves.
 */
using System.Linq;
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void LoaderGoesToTheMapOfflineThenTheAreaSpawnsTheFirstWave()
    {
        Start();
        RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "_Map", 30);
        Assert.Contains(Log, l => l.Contains("Connection Failed"));
        Run(0.5f);
        Assert.Contains("Progress: 1/50", Commands.Screen());
        // Counts lock labels by splitting the screen text: exactly seven areas are shown as
        // locked.
        Assert.Equal(7, Commands.Screen().Split("Lock: Locked").Length - 1);

        Commands.Call("MapManager.LoadCurrentArea");
        RunUntil(() => GameManager.Instance != null);
        Assert.Equal(1, GameManager.Instance.CurrentLevelNumber);
        RunUntil(() => Commands.Screen().Contains(I2.Loc.ScriptLocalization.Wave + " 1"), 30);
        RunUntil(() => EnemySpawner.Instance.spawnedEnemies.Count > 0);
        UnityEngine.Vector3 start = EnemySpawner.Instance.spawnedEnemies[0].transform.position;
        Run(1);
        Assert.NotEqual(start, EnemySpawner.Instance.spawnedEnemies[0].transform.position);
    }
}
