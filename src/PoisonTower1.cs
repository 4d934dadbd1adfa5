/*
 * Poison tower that deals no impact damage: Hit only starts five poison ticks 0.3 s apart on the
 * target, each worth a fifth of the Poison damage-over-time total for the current merge level.
 * ComputeDamage caches that per-tick amount, so it must run before hits.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoisonTower1 : TowerGeneral, ITower
{
    public const string TowerName = "Poison";
    public const TowerManager.TowerRace TowerRace = TowerManager.TowerRace.Poison;
    public const TowerManager.TowerType TowerType = TowerManager.TowerType.Tower1;
    private const Card.CardName CardName = Card.CardName.PoisonTower1;
    public const int DamageCount = 5;
    private const float DamageIntervalSec = 0.3f;
    private Coroutine poisonCoroutine;
    private double impactDamage;
    private double damageOverTime;

    public int UpgradeLevel => CardManager.Instance.GetCardUpgradeLevel(Card.CardName.PoisonTower1);
    public override TowerManager.TowerRace towerRace => TowerManager.TowerRace.Poison;
    public override TowerManager.TowerType towerType => TowerManager.TowerType.Tower1;
    public override Card.CardName cardName => Card.CardName.PoisonTower1;
    public static List<float> FireIntervalList => TowerManager.Instance.GetFireInterval(Card.CardName.PoisonTower1);
    public static List<float> RangeList => TowerManager.Instance.GetRange(Card.CardName.PoisonTower1);
    public override double ImpactDamage => impactDamage;
    public override double TotalDamageOverTime => TowerManager.Instance.AllDamagesOverTime[TowerManager.TowerRace.Poison][mergeLevel];
    public override float FireInterval => FireIntervalList[UpgradeLevel];

    protected override void Awake()
    {
        base.Awake();
    }

    public override void ComputeDamage()
    {
        // Forced to 0, so ImpactDamage reports 0 for this tower even though the other Poison
        // towers read AllImpactDamages.
        impactDamage = 0;
        // A total of 25 becomes 5 per tick, while TotalDamageOverTime still reports the full 25.
        damageOverTime =TowerManager.Instance.AllDamagesOverTime[TowerManager.TowerRace.Poison][mergeLevel] / DamageCount;
    }

    public float GetRange()
    {
        return RangeList[UpgradeLevel];
    }

    /// <summary>
    /// Passes the per-tick share, the tick count and the spacing, so the target takes the full
    /// total across the five ticks.
    /// </summary>
    public void Hit(Enemy enemy)
    {
        // Skips destroyed enemies, like the other towers.
        if (enemy)
            enemy.Poisoned(damageOverTime, DamageCount, DamageIntervalSec, TowerManager.TowerRace.Poison);
    }
}
