/*
 * Exercises level play end to end through the Play base class. Each test starts an area,
 * optionally at a given level, and drives the game by command name and by drags between slot paths
 * such as "merge/0", "fire/0" and "trash". Simulated time is advanced with Run or RunUntil before
 * the test checks the GameManager, EnemySpawner, PlayerPrefsManager and MasterCanvasUIManager
 * singletons. Within each test the order of steps matters: towers must be created before they are
 * dragged, and time must pass before merges, deletions and level changes take effect. The restart
 * test relies on Quit and a fresh StartArea bringing back saved progress.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Level play and towers from the start: create, drag, fire, merge, trash, fail, boss, save.</summary>
public class TowerTests : Play
{
    [Fact]
    public void SpawnerTakesTheCostAndPutsALevelOneTowerOnAMergeSlotOnlyWhenAffordable()
    {
        StartArea();
        // A fresh area gives 16 energy, and the next assertion shows a tower costs 4, so 16
        // becomes 12.
        Assert.Equal(16, GameManager.Instance.EnergyAmount);
        Commands.Call("GameManager.CreateTower");
        Assert.Equal(12, GameManager.Instance.EnergyAmount);
        Assert.Equal(1, TowerIn("merge/0").MergeLevel);

        // Three is below the cost of 4, so this call must leave both the energy and slot merge/1
        // unchanged.
        GameManager.Instance.EnergyAmount = 3;
        Commands.Call("GameManager.CreateTower");
        Assert.Equal(3, GameManager.Instance.EnergyAmount);
        Assert.Null(TowerIn("merge/1"));
    }

    [Fact]
    public void ATowerInAFireSlotKillsTheWavePaysForKillsAndPassesTheLevel()
    {
        StartArea();
        Commands.Call("GameManager.CreateTower");
        Commands.Drag("merge/0", "fire/0");
        Assert.True(TowerIn("fire/0").doFire);
        // The first enemy is captured before any time runs, so the test can wait until that enemy
        // is gone.
        Enemy first = FirstEnemy();
        int energy = GameManager.Instance.EnergyAmount;
        RunUntil(() => first == null);
        // The check uses at least, not equal, because other kills in the same run may add more
        // than the 2 energy paid for this one.
        Assert.True(GameManager.Instance.EnergyAmount >= energy + 2);
        RunUntil(() => GameManager.Instance.CurrentLevelNumber == 2, 120);
        RunUntil(() => Commands.Screen().Contains(I2.Loc.ScriptLocalization.Wave + " 2"), 10);
    }

    [Fact]
    public void KillingTheEnemiesOnTheRoadBeforeTheWaveHasSpawnedDoesNotPassTheLevel()
    {
        StartArea();
        // A huge hit kills the road enemy outright, but the level must not end while the wave
        // still has enemies to spawn.
        FirstEnemy().Damage(1e9, TowerManager.TowerRace.SingleTarget);
        Run(1);
        Assert.False(GameManager.Instance.LevelEnded);
        Assert.NotEmpty(EnemySpawner.Instance.spawnedEnemies);
        Assert.Equal(1, GameManager.Instance.CurrentLevelNumber);
    }

    [Fact]
    public void EqualTowersMergeOthersSwapAndTheTrashDeletes()
    {
        StartAreaAt(5);
        GameManager.Instance.AddEnergy(100, false);
        for (int i = 0; i < 6; i++) Commands.Call("GameManager.CreateTower");
        UITower[] towers = Enumerable.Range(0, 6).Select(i => TowerIn("merge/" + i)).ToArray();
        // a is the first slot whose race occurs more than once. With races X, Y, X it is 0, and b
        // becomes 2, because Range(a + 1, 5 - a) covers slots a + 1 through 5.
        int a = Enumerable.Range(0, 6).First(i => towers.Count(t => t.towerRace == towers[i].towerRace) > 1);
        int b = Enumerable.Range(a + 1, 5 - a).First(i => towers[i].towerRace == towers[a].towerRace);
        // The sum of impact and over-time damage is the baseline that the merged tower must
        // exceed.
        double damage = towers[a].GetComponent<TowerGeneral>().ImpactDamage + towers[a].GetComponent<TowerGeneral>().TotalDamageOverTime;

        Commands.Drag("merge/" + a, "merge/" + b);
        Run(0.1f);
        Assert.Null(TowerIn("merge/" + a));
        TowerGeneral merged = TowerIn("merge/" + b).GetComponent<TowerGeneral>();
        Assert.Equal(2, merged.GetMergeLevel());
        Assert.True(merged.ImpactDamage + merged.TotalDamageOverTime > damage);

        // The chosen slot holds a different race, so this drag swaps the towers instead of merging
        // them, and the level-2 and level-1 towers trade places.
        int other = Enumerable.Range(1, 5).First(i => i != b && towers[i].towerRace != towers[b].towerRace);
        Commands.Drag("merge/" + b, "merge/" + other);
        Assert.Equal(2, TowerIn("merge/" + other).MergeLevel);
        Assert.Equal(1, TowerIn("merge/" + b).MergeLevel);

        Commands.Drag("merge/" + other, "trash");
        Run(0.1f);
        Assert.Null(TowerIn("merge/" + other));
    }

    [Fact]
    public void AnEnemyAtTheEndFailsTheLevelAndAFailedLevelStepsBack()
    {
        StartAreaAt(3);
        Assert.Equal(GameManager.LevelType.Normal, GameManager.Instance.CurrentLevelType);
        // With no towers, enemies reach the end. The log line and the level number dropping from 3
        // to 2 show that a failed level steps back one level.
        RunUntil(() => Log.Any(l => l.Contains("Progression Fail Level 3")), 120);
        Assert.Equal(2, GameManager.Instance.CurrentLevelNumber);
    }

    [Fact]
    public void AFailedBossShowsFightBossAndFightBossReplaysIt()
    {
        StartAreaAt(4);
        Assert.Equal(GameManager.LevelType.Boss, GameManager.Instance.CurrentLevelType);
        Enemy boss = FirstEnemy();
        Assert.Equal(GameManager.LevelType.Boss, boss.enemyType);
        RunUntil(() => GameManager.Instance.BossLevelFailed, 120);
        // The extra 1.5 seconds gives the fight-boss button time to appear.
        Run(1.5f);
        Assert.True(MasterCanvasUIManager.Instance.fightBossButton.gameObject.activeSelf);
        Assert.Empty(EnemySpawner.Instance.spawnedEnemies);

        MasterCanvasUIManager.Instance.fightBossButton.Press();
        Assert.Equal(4, GameManager.Instance.CurrentLevelNumber);
        RunUntil(() => EnemySpawner.Instance.spawnedEnemies.Count > 0);
        Assert.Equal(GameManager.LevelType.Boss, FirstEnemy().enemyType);
        Assert.False(GameManager.Instance.BossLevelFailed);
        // A boss's health is that of the level asked for.
        Assert.True(EnemySpawner.Instance.GetBossHealth(8) > EnemySpawner.Instance.GetBossHealth(4));
    }

    [Fact]
    public void PassingTheAreasLastLevelLoadsTheMapAtTheNextArea()
    {
        StartAreaAt(50);
        TowerInFireSlot("SingleTarget", 4, 0, 30);
        RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "_Map", 120);
        // Passing level 50 must save the next area, 2, and level 51.
        Assert.Equal(2, PlayerPrefsManager.Instance.CurrentArea);
        Assert.Equal(51, PlayerPrefsManager.Instance.CurrentLevel);
    }

    [Fact]
    public void LevelCurrenciesSlotsAndTowersComeBackAfterARestart()
    {
        StartArea();
        Commands.Call("GameManager.CreateTower");
        Commands.Call("GameManager.CreateTower");
        Commands.Drag("merge/0", "fire/0");
        TowerManager.TowerRace race = TowerIn("fire/0").towerRace;
        GameManager.Instance.AddGem(25, "Test", "Test");
        RunUntil(() => GameManager.Instance.CurrentLevelNumber == 2, 120);
        // Energy is read from saved progress before Quit, so the restart is compared against the
        // value that was stored.
        int energy = PlayerPrefsManager.Instance.EnergyAmount;
        Quit();

        StartArea();
        Assert.Equal(2, GameManager.Instance.CurrentLevelNumber);
        Assert.Equal(energy, GameManager.Instance.EnergyAmount);
        Assert.Equal(25, GameManager.Instance.GemAmount);
        Assert.Equal(race, TowerIn("fire/0").towerRace);
        Assert.True(TowerIn("fire/0").doFire);
        Assert.NotNull(TowerIn("merge/1"));
    }
}
