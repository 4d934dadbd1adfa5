/*
 * A splash tower that damages and stuns every enemy caught in its area. Hit places a trigger
 * circle on the struck enemy, and each enemy-tagged collider entering it gets TrapHit. TrapHit
 * deals the Splash race damage for the merge level and then stuns the enemy. ComputeDamage, run
 * from SetMergeLevel, caches the radius and stun time from this card's upgrade level together with
 * the damage. Until that call all three values are 0.
 */
using UnityEngine;

public class SplashTower3 : TowerGeneral, ITower, ITrap
{
    private const string TowerName = "Stun";
    private const TowerManager.TowerRace TowerRace = TowerManager.TowerRace.Splash;
    private const TowerManager.TowerType TowerType = TowerManager.TowerType.Tower3;
    private const Card.CardName CardName = Card.CardName.SplashTower3;
    public int UpgradeLevel => CardManager.Instance.GetCardUpgradeLevel(Card.CardName.SplashTower3);

    public override TowerManager.TowerRace towerRace => TowerManager.TowerRace.Splash;
    public override TowerManager.TowerType towerType => TowerManager.TowerType.Tower3;
    public override Card.CardName cardName => Card.CardName.SplashTower3;

    //Towers public fields
    public static System.Collections.Generic.List<float> FireIntervalList => TowerManager.Instance.GetFireInterval(Card.CardName.SplashTower3);
    public static System.Collections.Generic.List<float> RangeList => TowerManager.Instance.GetRange(Card.CardName.SplashTower3);
    public static System.Collections.Generic.List<float> SplashRadiusList => TowerManager.Instance.GetSplashRadius(Card.CardName.SplashTower3);
    public static System.Collections.Generic.List<float> StunTimeList => TowerManager.Instance.GetStunTime(Card.CardName.SplashTower3);

    public override double ImpactDamage => impactDamage;
    public override double TotalDamageOverTime => 0;
    public override float FireInterval => FireIntervalList[UpgradeLevel];

    //Class fields
    double impactDamage;
    float splashRadius;
    float stunTime;
    protected override void Awake()
    {
        base.Awake();
    }

    public override void ComputeDamage()
    {
        splashRadius = SplashRadiusList[UpgradeLevel];
        // Cached like the radius, so an upgrade after the merge does not lengthen stuns until
        // ComputeDamage runs again.
        stunTime = StunTimeList[UpgradeLevel];

        impactDamage = TowerManager.Instance.AllImpactDamages[TowerManager.TowerRace.Splash][mergeLevel];
    }

    public float GetRange()
    {
        return RangeList[UpgradeLevel];
    }

    // hit the enemy
    public void Hit(Enemy enemy)
    {
        // The enemy passed in must not be null, because its position is read to place the circle.
        TrapCollider collider = Instantiate(Resources.Load<TrapCollider>("Prefabs/Towers/Projectiles/TrapCollider")
                                          ,enemy.transform.position, Quaternion.identity);
        collider.trap = this;
        // Enemies entering within the 0.1-second lifetime are the only ones affected.
        collider.destroyDelay = 0.1f;
        collider.SetTrapSize(splashRadius);
        collider.Activate();
    }

    public void TrapHit(Enemy enemy)
    {
        if (enemy)
        {
            // Damage is applied before the stun, and both are tagged with the Splash race.
            enemy.Damage(impactDamage, TowerManager.TowerRace.Splash);
            enemy.Stun(stunTime, TowerManager.TowerRace.Splash);
        }
    }

}
