/*
 * Break tower that hits one enemy for the impact damage cached by ComputeDamage, the same
 * per-merge-level value every Break tower reads. Only its card entry differs from the first Break
 * tower: fire interval and range come from the BreakTower2 lists, indexed by that card's upgrade
 * level.
 */
using System.Collections.Generic;
using UnityEngine;

public class BreakTower2 : TowerGeneral, ITower
{
    private const string TowerName = "Blast";
    private const TowerManager.TowerRace TowerRace = TowerManager.TowerRace.Break;
    private const TowerManager.TowerType TowerType = TowerManager.TowerType.Tower2;
    private const Card.CardName CardName = Card.CardName.BreakTower2;
    private double impactDamage;

    /// <summary>
    /// Fetched from CardManager on each access and used as the index into FireIntervalList and
    /// RangeList, so it must stay below their lengths.
    /// </summary>
    public int UpgradeLevel => CardManager.Instance.GetCardUpgradeLevel(Card.CardName.BreakTower2);
    public override Card.CardName cardName => Card.CardName.BreakTower2;
    public override TowerManager.TowerRace towerRace => TowerManager.TowerRace.Break;
    public override TowerManager.TowerType towerType => TowerManager.TowerType.Tower2;

    public static List<float> InitialImpactDamageList =>
        TowerManager.Instance.GetImpactDamage(Card.CardName.BreakTower2);

    public static List<float> FireIntervalList => TowerManager.Instance.GetFireInterval(Card.CardName.BreakTower2);
    public static List<float> RangeList => TowerManager.Instance.GetRange(Card.CardName.BreakTower2);
    public override double ImpactDamage => impactDamage;
    public override double TotalDamageOverTime => 0;
    public override float FireInterval => FireIntervalList[UpgradeLevel];

    protected override void Awake()
    {
        base.Awake();
    }

    public override void ComputeDamage()
    {
        // Cached because Hit reads the field directly; if mergeLevel changes, call this again.
        impactDamage = TowerManager.Instance.AllImpactDamages[TowerManager.TowerRace.Break][mergeLevel];
    }

    public float GetRange()
    {
        return RangeList[UpgradeLevel];
    }

    public void Hit(Enemy enemy)
    {
        if (enemy)
        {
            enemy.Damage(impactDamage, TowerManager.TowerRace.Break);
        }
    }
}
