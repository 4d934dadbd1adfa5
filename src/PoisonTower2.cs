/*
 * Poison tower that hits one enemy in two ways: Hit deals immediate impact damage and then starts
 * three poison ticks 0.3 s apart. Both amounts come from the Poison tables at the current merge
 * level and are cached by ComputeDamage, which must run before the first hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoisonTower2 : TowerGeneral, ITower
{
    public const string TowerName = "Spitter";
    public const TowerManager.TowerRace TowerRace = TowerManager.TowerRace.Poison;
    public const TowerManager.TowerType TowerType = TowerManager.TowerType.Tower2;
    private const Card.CardName CardName = Card.CardName.PoisonTower2;
    /// <summary>
    /// Three ticks rather than the first Poison tower's five, so each tick carries a larger share
    /// of the same per-merge-level total.
    /// </summary>
    public const int DamageCount = 3;
    private const float DamageIntervalSec = 0.3f;
    private Coroutine poisonCoroutine;
    private double impactDamage;
    private double damageOverTime;

    public int UpgradeLevel => CardManager.Instance.GetCardUpgradeLevel(Card.CardName.PoisonTower2);
    public override TowerManager.TowerRace towerRace => TowerManager.TowerRace.Poison;
    public override TowerManager.TowerType towerType => TowerManager.TowerType.Tower2;
    public override Card.CardName cardName => Card.CardName.PoisonTower2;
    public static List<float> FireIntervalList => TowerManager.Instance.GetFireInterval(Card.CardName.PoisonTower2);
    public static List<float> RangeList => TowerManager.Instance.GetRange(Card.CardName.PoisonTower2);
    public override double ImpactDamage => impactDamage;
    public override double TotalDamageOverTime => TowerManager.Instance.AllDamagesOverTime[TowerManager.TowerRace.Poison][mergeLevel];
    public override float FireInterval => FireIntervalList[UpgradeLevel];

    protected override void Awake()
    {
        base.Awake();
    }

    public override void ComputeDamage()
    {
        impactDamage = TowerManager.Instance.AllImpactDamages[TowerManager.TowerRace.Poison][mergeLevel];
        // Per-tick share: a total of 30 gives 10 for each of the 3 ticks.
        damageOverTime =TowerManager.Instance.AllDamagesOverTime[TowerManager.TowerRace.Poison][mergeLevel] / DamageCount;
    }

    public float GetRange()
    {
        return RangeList[UpgradeLevel];
    }

    public void Hit(Enemy enemy)
    {
        if (enemy)
        {
            // Impact damage comes first, then poison; both are skipped if the enemy was destroyed.
            enemy.Damage(impactDamage, TowerManager.TowerRace.Poison);
            enemy.Poisoned(damageOverTime, DamageCount, DamageIntervalSec, TowerManager.TowerRace.Poison);
        }
    }
}
