/*
 * Poison tower whose hit deals immediate impact damage and then calls Infect on the target with a
 * per-tick amount, six ticks, a 0.5 s spacing and a splash radius. Impact and damage over time
 * come from the Poison tables by merge level, and the splash radius from the card's upgrade level;
 * ComputeDamage caches all three and must run before hits.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoisonTower4 : TowerGeneral, ITower
{
    public const string TowerName = "Infect";
    public const TowerManager.TowerRace TowerRace = TowerManager.TowerRace.Poison;
    public const TowerManager.TowerType TowerType = TowerManager.TowerType.Tower4;
    private const Card.CardName CardName = Card.CardName.PoisonTower4;
    /// <summary>
    /// Six ticks, the most of the Poison towers, so each tick gets a sixth of the total.
    /// </summary>
    public const int DamageCount = 6;
    private const float DamageIntervalSec = 0.5f;
    private double impactDamage;
    private double damageOverTime;
    private float splashRadius;

    public int UpgradeLevel => CardManager.Instance.GetCardUpgradeLevel(Card.CardName.PoisonTower4);
    public override TowerManager.TowerRace towerRace => TowerManager.TowerRace.Poison;
    public override TowerManager.TowerType towerType => TowerManager.TowerType.Tower4;
    public override Card.CardName cardName => Card.CardName.PoisonTower4;
    public static List<float> FireIntervalList => TowerManager.Instance.GetFireInterval(Card.CardName.PoisonTower4);
    public static List<float> RangeList => TowerManager.Instance.GetRange(Card.CardName.PoisonTower4);

    public static List<float> SplashRadiusList =>
        TowerManager.Instance.GetSplashRadius(Card.CardName.PoisonTower4);

    public override double ImpactDamage => impactDamage;
    public override double TotalDamageOverTime => TowerManager.Instance.AllDamagesOverTime[TowerManager.TowerRace.Poison][mergeLevel];
    public override float FireInterval => FireIntervalList[UpgradeLevel];

    protected override void Awake()
    {
        base.Awake();
    }

    public override void ComputeDamage()
    {
        splashRadius = SplashRadiusList[UpgradeLevel];
        impactDamage = TowerManager.Instance.AllImpactDamages[TowerManager.TowerRace.Poison][mergeLevel];
        // A total of 60 becomes 10 per tick, while TotalDamageOverTime still reports 60.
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
            enemy.Damage(impactDamage, TowerManager.TowerRace.Poison);
            // Unlike the other Poison towers, this uses Infect rather than Poisoned and passes the
            // splash radius but no race tag.
            enemy.Infect(damageOverTime, DamageCount, DamageIntervalSec, splashRadius);
        }
    }
}
