/*
 * Break tower that combines an area impact with damage over time: Hit places a trap collider sized
 * by the splash radius at the target, and TrapHit gives each enemy it receives the cached impact
 * damage plus five equal poison ticks. ComputeDamage caches all three values and must run before
 * the first hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class BreakTower4 : TowerGeneral, ITower, ITrap
{
    private const string TowerName = "Obliterate";
    private const TowerManager.TowerRace TowerRace = TowerManager.TowerRace.Break;
    private const TowerManager.TowerType TowerType = TowerManager.TowerType.Tower4;
    private const Card.CardName CardName = Card.CardName.BreakTower4;
    /// <summary>
    /// Number of ticks the damage-over-time total is split across; they are applied
    /// DamageIntervalSec apart.
    /// </summary>
    public const int DamageCount = 5;
    private const float DamageIntervalSec = 0.5f;
    private double impactDamage;
    private double damageOverTime;
    private float splashRadius;


    public int UpgradeLevel => CardManager.Instance.GetCardUpgradeLevel(Card.CardName.BreakTower4);
    public override TowerManager.TowerRace towerRace => TowerManager.TowerRace.Break;
    public override TowerManager.TowerType towerType => TowerManager.TowerType.Tower4;
    public override Card.CardName cardName => Card.CardName.BreakTower4;
    public static List<float> FireIntervalList => TowerManager.Instance.GetFireInterval(Card.CardName.BreakTower4);
    public static List<float> RangeList => TowerManager.Instance.GetRange(Card.CardName.BreakTower4);

    public static List<float> SplashRadiusList =>
        TowerManager.Instance.GetSplashRadius(Card.CardName.BreakTower4);

    public override double ImpactDamage => impactDamage;
    /// <summary>
    /// Read live from the table rather than from the cached per-tick value, so it reports the full
    /// total, not one tick.
    /// </summary>
    public override double TotalDamageOverTime => TowerManager.Instance.AllDamagesOverTime[TowerManager.TowerRace.Break][mergeLevel];
    public override float FireInterval => FireIntervalList[UpgradeLevel];

    protected override void Awake()
    {
        base.Awake();
    }

    public override void ComputeDamage()
    {
        splashRadius = SplashRadiusList[UpgradeLevel];
        impactDamage = TowerManager.Instance.AllImpactDamages[TowerManager.TowerRace.Break][mergeLevel];
        // Per-tick share of the total: a total of 100 gives 20 for each of the 5 ticks.
        damageOverTime = TowerManager.Instance.AllDamagesOverTime[TowerManager.TowerRace.Break][mergeLevel] / DamageCount;
    }

    public float GetRange()
    {
        return RangeList[UpgradeLevel];
    }

    public void Hit(Enemy enemy)
    {
        var trapCollider = Object.Instantiate(Resources.Load<TrapCollider>("Prefabs/Towers/Projectiles/TrapCollider"),
            enemy.transform.position, Quaternion.identity);
        trapCollider.trap = this;
        // Twice Fracture's 0.05.
        trapCollider.destroyDelay = 0.1f;
        trapCollider.SetTrapSize(splashRadius);
        trapCollider.Activate();
    }

    public void TrapHit(Enemy enemy)
    {
        enemy.Damage(impactDamage, TowerManager.TowerRace.Break);
        // Poisoned receives the per-tick amount, the tick count and the spacing, so the total
        // arrives as 5 ticks 0.5 s apart.
        enemy.Poisoned(damageOverTime, DamageCount, DamageIntervalSec, TowerManager.TowerRace.Break);
    }
}
