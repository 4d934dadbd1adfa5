/*
 * Single-target Break tower: ComputeDamage caches the impact damage for the current merge level,
 * and Hit deals that cached amount to one enemy. Fire interval and range are fetched again on each
 * read, indexed by the card's upgrade level, so an upgrade takes effect without recomputing.
 */
using System.Collections.Generic;
using UnityEngine;

public class BreakTower1 : TowerGeneral, ITower
{
    private const string TowerName = "Break";
    private const TowerManager.TowerRace TowerRace = TowerManager.TowerRace.Break;
    private const TowerManager.TowerType TowerType = TowerManager.TowerType.Tower1;
    private const Card.CardName CardName = Card.CardName.BreakTower1;
    private double impactDamage;

    public int UpgradeLevel => CardManager.Instance.GetCardUpgradeLevel(Card.CardName.BreakTower1);
    public override TowerManager.TowerRace towerRace => TowerManager.TowerRace.Break;
    public override TowerManager.TowerType towerType => TowerManager.TowerType.Tower1;
    public override Card.CardName cardName => Card.CardName.BreakTower1;

    public static List<float> InitialImpactDamageList =>
        TowerManager.Instance.GetImpactDamage(Card.CardName.BreakTower1);

    public static List<float> FireIntervalList => TowerManager.Instance.GetFireInterval(Card.CardName.BreakTower1);
    public static List<float> RangeList => TowerManager.Instance.GetRange(Card.CardName.BreakTower1);
    public override double ImpactDamage => impactDamage;

    public override double TotalDamageOverTime => 0;
    public override float FireInterval => FireIntervalList[UpgradeLevel];

    protected override void Awake()
    {
        base.Awake();
    }

    public override void ComputeDamage()
    {
        // The table is keyed only by race and merge level. Until this runs, impactDamage is 0 and
        // hits deal nothing, and after a merge it must run again.
        impactDamage = TowerManager.Instance.AllImpactDamages[TowerManager.TowerRace.Break][mergeLevel];
    }

    public float GetRange()
    {
        return RangeList[UpgradeLevel];
    }

    public void Hit(Enemy enemy)
    {
        // False for a destroyed enemy as well as for null, so a target killed before the hit lands
        // is skipped.
        if (enemy)
        {
            enemy.Damage(impactDamage, TowerManager.TowerRace.Break);
        }
    }
}
