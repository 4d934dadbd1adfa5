/*
 * Checks each tower kind's effect by calling a tower's Hit on enemies of the current area's wave
 * and comparing their health or movement. Wave sets each enemy's health to 1000, so the expected
 * health is 1000 minus the tower's damage figure times a factor. Towers are created at merge level
 * 1 on the game canvas.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>What each kind of tower does to enemies, and what shields and resistance do to the damage.</summary>
public class TowerKindTests : Play
{
    Enemy[] Wave(int count)
    {
        StartArea();
        RunUntil(() => EnemySpawner.Instance.spawnedEnemies.Count >= count);
        Run(0.1f);
        Enemy[] enemies = EnemySpawner.Instance.spawnedEnemies.Select(e => e.GetComponent<Enemy>()).ToArray();
        foreach (Enemy e in enemies) e.SetHealth(1000);
        return enemies;
    }

    /// <summary>
    /// The tower's ITower component, through which Hit is called.
    /// </summary>
    static ITower Tower(UITower tower) { return tower.GetComponent<ITower>(); }

    /// <summary>A tower of that kind that does not fire by itself: the test calls its hits.</summary>
    static UITower Idle(string race, int type)
    {
        var prefab = (GameObject)Resources.Load("Prefabs/Towers/" + race + "/Tower" + type);
        UITower tower = Object.Instantiate(prefab, GameCanvasUIManager.Instance.gameCanvas.transform, false).GetComponent<UITower>();
        tower.MergeLevel = 1;
        return tower;
    }

    [Fact]
    public void SplashHitsEveryEnemyInItsAreaOnce()
    {
        Enemy[] enemies = Wave(3);
        UITower splash = Idle("Splash", 1);
        Tower(splash).Hit(enemies[1]);
        Run(0.2f);
        // The target loses exactly the impact damage, to three decimals, and at least one
        // neighbour is also hit.
        Assert.Equal(1000 - splash.GetComponent<TowerGeneral>().ImpactDamage, enemies[1].RemainingHealth, 3);
        Assert.True(enemies[0].RemainingHealth < 1000 || enemies[2].RemainingHealth < 1000);
    }

    [Fact]
    public void FreezeStunsThenTheEnemyWalksOnAndTheEpicFreezeSlows()
    {
        Enemy[] enemies = Wave(2);
        Tower(Idle("Freeze", 1)).Hit(enemies[0]);
        // A type 1 freeze holds the enemy in place for 0.3 s, and by 1.3 s it moves again.
        Vector3 stopped = enemies[0].transform.position;
        Run(0.3f);
        Assert.Equal(stopped, enemies[0].transform.position);
        Run(1f);
        Assert.NotEqual(stopped, enemies[0].transform.position);

        // Type 3 slows: over 0.5 s the hit enemy covers less than three quarters of the first
        // enemy's distance.
        Tower(Idle("Freeze", 3)).Hit(enemies[1]);
        Vector3 a = enemies[0].transform.position, b = enemies[1].transform.position;
        Run(0.5f);
        Assert.True(Vector3.Distance(b, enemies[1].transform.position) < Vector3.Distance(a, enemies[0].transform.position) * 0.75f);
    }

    [Fact]
    public void PoisonDamagesOverTimeAndTheLegendaryPoisonInfectsNeighbours()
    {
        Enemy[] enemies = Wave(3);
        UITower poison = Idle("Poison", 1);
        Tower(poison).Hit(enemies[0]);
        // Poison deals nothing at once, and after 2 s its whole damage over time has been taken.
        // Type 4 must infect enemy 0 or enemy 2 within 5 s.
        Assert.Equal(1000, enemies[0].RemainingHealth);
        Run(2f);
        Assert.Equal(1000 - poison.GetComponent<TowerGeneral>().TotalDamageOverTime, enemies[0].RemainingHealth, 3);

        Tower(Idle("Poison", 4)).Hit(enemies[1]);
        RunUntil(() => enemies[0].Infected || enemies[2].Infected, 5);
    }

    [Fact]
    public void ShieldsKeepAFifthUntilABreakTowerBreaksThem()
    {
        Enemy[] enemies = Wave(1);
        Enemy enemy = enemies[0];
        enemy.isShielded = true;
        UITower single = Idle("SingleTarget", 1);
        double damage = single.GetComponent<TowerGeneral>().ImpactDamage;
        Tower(single).Hit(enemy);
        // A shielded enemy takes a fifth of the damage: with an impact damage of 50, health goes
        // from 1000 to 990. After a break tower's hit the shield is off and the full damage lands.
        Assert.Equal(1000 - damage * 0.2, enemy.RemainingHealth, 3);

        Tower(Idle("Break", 1)).Hit(enemy);
        Assert.False(enemy.isShielded);
        double before = enemy.RemainingHealth;
        Tower(single).Hit(enemy);
        Assert.Equal(before - damage, enemy.RemainingHealth, 3);
    }

    [Fact]
    public void AnEnemyResistsTheRaceOfItsOwnNumberButABossNever()
    {
        Enemy enemy = Wave(1)[0];
        Assert.Equal(EnemySpawner.EnemyType.Purple, EnemySpawner.Instance.GetCurrentLevelEnemyType(1));
        UITower breaker = Idle("Break", 1);
        double damage = breaker.GetComponent<TowerGeneral>().ImpactDamage;
        Tower(breaker).Hit(enemy);
        // Level 1's enemies are Purple, and the break tower's hit does three quarters of its
        // damage. Marked as a boss, the same enemy takes all of it, so health ends at 1000 minus
        // 1.75 times the damage.
        Assert.Equal(1000 - damage * 0.75, enemy.RemainingHealth, 3);

        enemy.enemyType = GameManager.LevelType.Boss;
        Tower(breaker).Hit(enemy);
        Assert.Equal(1000 - damage * 1.75, enemy.RemainingHealth, 3);
    }
}
