/*
 * Freeze tower with the same hit as the first Freeze tower, damage then stun, but every
 * upgrade-level lookup uses the FreezTower2 card, so its fire interval, range and stun time come
 * from that card's lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class FreezeTower2 : TowerGeneral, ITower
{
    private const string TowerName = "Icycle";
    private const TowerManager.TowerRace TowerRace = TowerManager.TowerRace.Freeze;
    private const TowerManager.TowerType TowerType = TowerManager.TowerType.Tower2;
    private const Card.CardName CardName = Card.CardName.FreezTower2;
    private double impactDamage;
    private float stunTime;

    /// <summary>
    /// Read on each access, so an upgrade changes fire interval and range at once, while stunTime
    /// only changes when ComputeDamage runs again.
    /// </summary>
    public int UpgradeLevel => CardManager.Instance.GetCardUpgradeLevel(Card.CardName.FreezTower2);
    public override TowerManager.TowerRace towerRace => TowerManager.TowerRace.Freeze;
    public override TowerManager.TowerType towerType => TowerManager.TowerType.Tower2;
    public override Card.CardName cardName => Card.CardName.FreezTower2;
    public static List<float> FireIntervalList => TowerManager.Instance.GetFireInterval(Card.CardName.FreezTower2);
    public static List<float> RangeList => TowerManager.Instance.GetRange(Card.CardName.FreezTower2);
    public static List<float> StunTimeList => TowerManager.Instance.GetStunTime(Card.CardName.FreezTower2);
    public override double ImpactDamage => impactDamage;
    public override double TotalDamageOverTime => 0;
    public override float FireInterval => FireIntervalList[UpgradeLevel];

    protected override void Awake()
    {
        base.Awake();
    }

    public override void ComputeDamage()
    {
        stunTime = StunTimeList[UpgradeLevel];
        impactDamage = TowerManager.Instance.AllImpactDamages[TowerManager.TowerRace.Freeze][mergeLevel];
    }

    public float GetRange()
    {
        return RangeList[UpgradeLevel];
    }

    public void Hit(Enemy enemy)
    {
        // Skipped for a destroyed enemy.
        if (enemy)
        {
            // Both the damage and the stun are tagged with the Freeze race.
            enemy.Damage(impactDamage, TowerManager.TowerRace.Freeze);
            enemy.Stun(stunTime, TowerManager.TowerRace.Freeze);
        }
    }
}
