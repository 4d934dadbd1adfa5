/*
 * A single-target tower that applies cached damage to one enemy per Hit. The damage is set by
 * ComputeDamage, which runs when the base class's SetMergeLevel is called, from the SingleTarget
 * race table at the merge level. Fire interval and range are re-read from this card's lists at its
 * current upgrade level each time they are asked for.
 */
using UnityEngine;

public class SingleTargetTower3 : TowerGeneral, ITower
{
    private const string TowerName = "Barrage";
    private const TowerManager.TowerRace TowerRace = TowerManager.TowerRace.SingleTarget;
    private const TowerManager.TowerType TowerType = TowerManager.TowerType.Tower3;
    private const Card.CardName CardName = Card.CardName.SingleTargetTower3;
    public int UpgradeLevel => CardManager.Instance.GetCardUpgradeLevel(Card.CardName.SingleTargetTower3);

    public override TowerManager.TowerRace towerRace => TowerManager.TowerRace.SingleTarget;
    public override TowerManager.TowerType towerType => TowerManager.TowerType.Tower3;
    public override Card.CardName cardName => Card.CardName.SingleTargetTower3;

    //Towers public fields
    public static System.Collections.Generic.List<float> InitialImpactDamageList => TowerManager.Instance.GetImpactDamage(Card.CardName.SingleTargetTower3);
    public static System.Collections.Generic.List<float> FireIntervalList => TowerManager.Instance.GetFireInterval(Card.CardName.SingleTargetTower3);
    public static System.Collections.Generic.List<float> RangeList => TowerManager.Instance.GetRange(Card.CardName.SingleTargetTower3);
    public override double ImpactDamage => impactDamage;
    public override double TotalDamageOverTime => 0;
    /// <summary>
    /// Looked up on every access, so a card upgrade changes the firing rate without recomputing
    /// anything; GetDPS divides by this value.
    /// </summary>
    public override float FireInterval => FireIntervalList[UpgradeLevel];

    //Class fields
    double impactDamage;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void ComputeDamage()
    {
        // Only the merge level selects the value here, and the card upgrade level has no effect on
        // damage.
        impactDamage = TowerManager.Instance.AllImpactDamages[TowerManager.TowerRace.SingleTarget][mergeLevel];
    }

    public float GetRange()
    {
        return RangeList[UpgradeLevel];
    }

    // hit the enemy
    public void Hit(Enemy enemy)
    {
        // Skips null or already destroyed enemies through Unity's object truth check.
        if (enemy)
            enemy.Damage(impactDamage, TowerManager.TowerRace.SingleTarget);
    }
}
