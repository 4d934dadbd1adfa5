/*
 * Area Freeze tower: Hit places a trap collider sized by the splash radius at the target, and
 * TrapHit gives each enemy it receives impact damage, a stun and five damage-over-time ticks one
 * second apart. ComputeDamage caches stun time and splash radius from the card's upgrade level and
 * both damage values from the merge level, and must run before Hit, which reads the cached radius.
 */
using System.Collections.Generic;
using UnityEngine;

public class FreezeTower4 : TowerGeneral, ITower, ITrap
{
    private const string TowerName = "Frost";
    private const TowerManager.TowerRace TowerRace = TowerManager.TowerRace.Freeze;
    private const TowerManager.TowerType TowerType = TowerManager.TowerType.Tower4;
    private const Card.CardName CardName = Card.CardName.FreezTower4;
    /// <summary>
    /// Count of ticks the damage-over-time total is split into; with DamageIntervalSec of 1 they
    /// come one second apart.
    /// </summary>
    public const int DamageCount = 5;
    private const float DamageIntervalSec = 1f;
    private double impactDamage;
    private double damageOverTime;
    private float stunTime;
    private float splashRadius;


    public int UpgradeLevel => CardManager.Instance.GetCardUpgradeLevel(Card.CardName.FreezTower4);
    public override TowerManager.TowerRace towerRace => TowerManager.TowerRace.Freeze;
    public override TowerManager.TowerType towerType => TowerManager.TowerType.Tower4;
    public override Card.CardName cardName => Card.CardName.FreezTower4;
    public static List<float> FireIntervalList => TowerManager.Instance.GetFireInterval(Card.CardName.FreezTower4);
    public static List<float> RangeList => TowerManager.Instance.GetRange(Card.CardName.FreezTower4);

    public static List<float> SplashRadiusList =>
        TowerManager.Instance.GetSplashRadius(Card.CardName.FreezTower4);

    public static List<float> StunTimeList => TowerManager.Instance.GetStunTime(Card.CardName.FreezTower4);

    public override double ImpactDamage => impactDamage;
    /// <summary>
    /// Full total from the table, not the cached per-tick share.
    /// </summary>
    public override double TotalDamageOverTime => TowerManager.Instance.AllDamagesOverTime[TowerManager.TowerRace.Freeze][mergeLevel];
    public override float FireInterval => FireIntervalList[UpgradeLevel];

    protected override void Awake()
    {
        base.Awake();
    }

    public override void ComputeDamage()
    {
        stunTime = StunTimeList[UpgradeLevel];
        splashRadius = SplashRadiusList[UpgradeLevel];
        impactDamage = TowerManager.Instance.AllImpactDamages[TowerManager.TowerRace.Freeze][mergeLevel];
        // Per-tick amount: a Freeze total of 50 at this merge level becomes 10 per tick.
        damageOverTime = TowerManager.Instance.AllDamagesOverTime[TowerManager.TowerRace.Freeze][mergeLevel] / DamageCount;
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
        trapCollider.destroyDelay = 0.1f;
        trapCollider.SetTrapSize(splashRadius);
        trapCollider.Activate();
    }

    public void TrapHit(Enemy enemy)
    {
        enemy.Damage(impactDamage, TowerManager.TowerRace.Freeze);
        // Stun and poison start from the same call as the damage, so an enemy inside the trap is
        // damaged, stunned and poisoned at once.
        enemy.Stun(stunTime, TowerManager.TowerRace.Freeze);
        enemy.Poisoned(damageOverTime, DamageCount, DamageIntervalSec, TowerManager.TowerRace.Freeze);
    }
}
