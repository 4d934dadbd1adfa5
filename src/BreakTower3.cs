/*
 * Area Break tower: Hit spawns a short-lived trap collider at the target's position, sized by the
 * splash radius, and damage is dealt through TrapHit for each enemy handed to it. ComputeDamage
 * must run first, because the splash radius and the impact damage are both cached there and read
 * by Hit and TrapHit.
 */
using System.Collections.Generic;
using UnityEngine;

public class BreakTower3 : TowerGeneral, ITower, ITrap
{
    private const string TowerName = "Fracture";
    private const TowerManager.TowerRace TowerRace = TowerManager.TowerRace.Break;
    private const TowerManager.TowerType TowerType = TowerManager.TowerType.Tower3;
    private const Card.CardName CardName = Card.CardName.BreakTower3;
    private double impactDamage;
    private float splashRadius;

    public int UpgradeLevel => CardManager.Instance.GetCardUpgradeLevel(Card.CardName.BreakTower3);
    public override TowerManager.TowerRace towerRace => TowerManager.TowerRace.Break;
    public override TowerManager.TowerType towerType => TowerManager.TowerType.Tower3;
    public override Card.CardName cardName => Card.CardName.BreakTower3;
    public static List<float> FireIntervalList => TowerManager.Instance.GetFireInterval(Card.CardName.BreakTower3);
    public static List<float> RangeList => TowerManager.Instance.GetRange(Card.CardName.BreakTower3);

    public static List<float> SplashRadiusList =>
        TowerManager.Instance.GetSplashRadius(Card.CardName.BreakTower3);

    public override double ImpactDamage => impactDamage;
    public override double TotalDamageOverTime => 0;
    public override float FireInterval => FireIntervalList[UpgradeLevel];

    protected override void Awake()
    {
        base.Awake();
    }

    public override void ComputeDamage()
    {
        // Splash radius follows the card's upgrade level, while damage follows the tower's merge
        // level; for example, merge level 2 with upgrade level 0 reads AllImpactDamages[Break][2]
        // and SplashRadiusList[0].
        splashRadius = SplashRadiusList[UpgradeLevel];
        impactDamage = TowerManager.Instance.AllImpactDamages[TowerManager.TowerRace.Break][mergeLevel];
    }

    public float GetRange()
    {
        return RangeList[UpgradeLevel];
    }

    public void Hit(Enemy enemy)
    {
        var trapCollider = Object.Instantiate(Resources.Load<TrapCollider>("Prefabs/Towers/Projectiles/TrapCollider"),
            enemy.transform.position, Quaternion.identity);
        // Giving the collider this tower as its trap links it to TrapHit; its destroyDelay of 0.05
        // is the shortest of the trap towers.
        trapCollider.trap = this;
        trapCollider.destroyDelay = 0.05f;
        trapCollider.SetTrapSize(splashRadius);
        trapCollider.Activate();
    }

    public void TrapHit(Enemy enemy)
    {
        if (enemy)
        {
            enemy.Damage(impactDamage, TowerManager.TowerRace.Break);
        }
    }
}
