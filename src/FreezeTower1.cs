/*
 * Single-target Freeze tower: Hit deals the impact damage cached for the current merge level and
 * then stuns the enemy for a time taken from the card's upgrade level. ComputeDamage fills both
 * cached values, so it must run before hits, and again after a merge or upgrade.
 */
using System.Collections.Generic;
using UnityEngine;

public class FreezeTower1 : TowerGeneral, ITower
{
    private const string TowerName = "Freeze";
    private const TowerManager.TowerRace TowerRace = TowerManager.TowerRace.Freeze;
    private const TowerManager.TowerType TowerType = TowerManager.TowerType.Tower1;
    /// <summary>
    /// The card enum member is spelled FreezTower1, and every lookup in this class uses it.
    /// </summary>
    private const Card.CardName CardName = Card.CardName.FreezTower1;
    private double impactDamage;
    private float stunTime;

    public int UpgradeLevel => CardManager.Instance.GetCardUpgradeLevel(Card.CardName.FreezTower1);
    public override TowerManager.TowerRace towerRace => TowerManager.TowerRace.Freeze;
    public override TowerManager.TowerType towerType => TowerManager.TowerType.Tower1;
    public override Card.CardName cardName => Card.CardName.FreezTower1;
    public static List<float> FireIntervalList => TowerManager.Instance.GetFireInterval(Card.CardName.FreezTower1);
    public static List<float> RangeList => TowerManager.Instance.GetRange(Card.CardName.FreezTower1);
    public static List<float> StunTimeList => TowerManager.Instance.GetStunTime(Card.CardName.FreezTower1);
    public override double ImpactDamage => impactDamage;
    public override double TotalDamageOverTime => 0;
    public override float FireInterval => FireIntervalList[UpgradeLevel];

    protected override void Awake()
    {
        base.Awake();
    }

    public override void ComputeDamage()
    {
        // Stun time follows the upgrade level, while impact damage follows the merge level; both
        // stay at 0 until this runs.
        stunTime = StunTimeList[UpgradeLevel];
        impactDamage = TowerManager.Instance.AllImpactDamages[TowerManager.TowerRace.Freeze][mergeLevel];
    }

    public float GetRange()
    {
        return RangeList[UpgradeLevel];
    }

    public void Hit(Enemy enemy)
    {
        if (enemy)
        {
            enemy.Damage(impactDamage, TowerManager.TowerRace.Freeze);
            enemy.Stun(stunTime, TowerManager.TowerRace.Freeze);
        }
    }
}
