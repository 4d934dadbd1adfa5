/*
 * Freeze tower that damages one enemy and then slows it rather than stunning it. The value passed
 * to Slow is held in stunTime and read from StunTimeList for this card's upgrade level;
 * ComputeDamage must cache it and the impact damage before hits land.
 */
using System.Collections.Generic;
using UnityEngine;

public class FreezeTower3 : TowerGeneral, ITower
{
    private const string TowerName = "Slow";
    private const TowerManager.TowerRace TowerRace = TowerManager.TowerRace.Freeze;
    private const TowerManager.TowerType TowerType = TowerManager.TowerType.Tower3;
    private const Card.CardName CardName = Card.CardName.FreezTower3;
    private double impactDamage;
    private float stunTime;

    public int UpgradeLevel => CardManager.Instance.GetCardUpgradeLevel(Card.CardName.FreezTower3);
    public override TowerManager.TowerRace towerRace => TowerManager.TowerRace.Freeze;
    public override TowerManager.TowerType towerType => TowerManager.TowerType.Tower3;
    public override Card.CardName cardName => Card.CardName.FreezTower3;
    public static List<float> FireIntervalList => TowerManager.Instance.GetFireInterval(Card.CardName.FreezTower3);
    public static List<float> RangeList => TowerManager.Instance.GetRange(Card.CardName.FreezTower3);
    public static List<float> StunTimeList => TowerManager.Instance.GetStunTime(Card.CardName.FreezTower3);
    public override double ImpactDamage => impactDamage;
    public override double TotalDamageOverTime => 0;
    public override float FireInterval => FireIntervalList[UpgradeLevel];

    protected override void Awake()
    {
        base.Awake();
    }

    public override void ComputeDamage()
    {
        // Filled from the stun-time list even though Hit passes it to Slow.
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
            // Slow takes only this value, with no race tag, unlike Stun in the other Freeze
            // towers.
            enemy.Slow(stunTime);
        }
    }
}
