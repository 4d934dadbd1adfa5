/*
 * A splash tower that turns each hit into an area effect. Hit spawns a short-lived circular
 * trigger at the struck enemy's position, and each enemy-tagged collider entering it receives
 * TrapHit. TrapHit deals the damage cached for the Splash race at the merge level. ComputeDamage,
 * run from SetMergeLevel, also caches the splash radius from the card's upgrade level, so both
 * values are 0 until that call.
 */
using UnityEngine;

public class SplashTower1 : TowerGeneral, ITower, ITrap
{

    private const string TowerName = "Splash";
    private const TowerManager.TowerRace TowerRace = TowerManager.TowerRace.Splash;
    private const TowerManager.TowerType TowerType = TowerManager.TowerType.Tower1;
    private const Card.CardName CardName = Card.CardName.SplashTower1;
    public int UpgradeLevel => CardManager.Instance.GetCardUpgradeLevel(Card.CardName.SplashTower1);

    public override TowerManager.TowerRace towerRace => TowerManager.TowerRace.Splash;
    public override TowerManager.TowerType towerType => TowerManager.TowerType.Tower1;
    public override Card.CardName cardName => Card.CardName.SplashTower1;

    //Towers public fields
    public static System.Collections.Generic.List<float> FireIntervalList => TowerManager.Instance.GetFireInterval(Card.CardName.SplashTower1);
    public static System.Collections.Generic.List<float> RangeList => TowerManager.Instance.GetRange(Card.CardName.SplashTower1);
    public static System.Collections.Generic.List<float> SplashRadiusList => TowerManager.Instance.GetSplashRadius(Card.CardName.SplashTower1);
    public override double ImpactDamage => impactDamage;
    public override double TotalDamageOverTime => 0;
    public override float FireInterval => FireIntervalList[UpgradeLevel];

    //Class fields
    double impactDamage;
    float splashRadius;
    protected override void Awake()
    {
        base.Awake();
    }

    public override void ComputeDamage()
    {
        // A snapshot: unlike FireInterval, the radius is not re-read when the upgrade level
        // changes, only on the next ComputeDamage.
        splashRadius = SplashRadiusList[UpgradeLevel];
        impactDamage = TowerManager.Instance.AllImpactDamages[TowerManager.TowerRace.Splash][mergeLevel];
    }

    public float GetRange()
    {
        return RangeList[UpgradeLevel];
    }

    // hit the enemy
    public void Hit(Enemy enemy)
    {
        // The prefab is loaded on every hit, and the enemy must not be null because its position
        // is read before any check.
        TrapCollider collider = Instantiate(Resources.Load<TrapCollider>("Prefabs/Towers/Projectiles/TrapCollider"), 
                                                                        enemy.transform.position, Quaternion.identity);
        collider.trap = this;
        // The trigger lives 0.05 seconds, so only enemies overlapping it during that window take
        // damage.
        collider.destroyDelay = 0.05f;
        collider.SetTrapSize(splashRadius);
        collider.Activate();
    }

    public void TrapHit(Enemy enemy)
    {
        if(enemy)
            enemy.Damage(impactDamage, TowerManager.TowerRace.Splash);
    }

}
