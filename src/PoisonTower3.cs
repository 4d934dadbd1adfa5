/*
 * Poison tower that damages the target directly and leaves a small, lasting trap at its position.
 * Hit applies the cached impact damage and spawns a trap collider of size 0.1 with a destroyDelay
 * of 3, tagged with this card name; TrapHit then poisons each enemy it receives with three ticks
 * one second apart. ComputeDamage caches both damage values and must run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoisonTower3 : TowerGeneral, ITower, ITrap
{
    public const string TowerName = "Acid";
    public const TowerManager.TowerRace TowerRace = TowerManager.TowerRace.Poison;
    public const TowerManager.TowerType TowerType = TowerManager.TowerType.Tower3;
    private const Card.CardName CardName = Card.CardName.PoisonTower3;
    public const int DamageCount = 3;
    private const float DamageIntervalSec = 1f;
    private Coroutine poisonCoroutine;
    private double impactDamage;
    private double damageOverTime;

    public int UpgradeLevel => CardManager.Instance.GetCardUpgradeLevel(Card.CardName.PoisonTower3);
    public override TowerManager.TowerRace towerRace => TowerManager.TowerRace.Poison;
    public override TowerManager.TowerType towerType => TowerManager.TowerType.Tower3;
    public override Card.CardName cardName => Card.CardName.PoisonTower3;
    public static List<float> FireIntervalList => TowerManager.Instance.GetFireInterval(Card.CardName.PoisonTower3);
    public static List<float> RangeList => TowerManager.Instance.GetRange(Card.CardName.PoisonTower3);
    public override double ImpactDamage => impactDamage;
    public override double TotalDamageOverTime => TowerManager.Instance.AllDamagesOverTime[TowerManager.TowerRace.Poison][mergeLevel];
    public override float FireInterval => FireIntervalList[UpgradeLevel];

    protected override void Awake()
    {
        base.Awake();
    }

    public override void ComputeDamage()
    {
        impactDamage = TowerManager.Instance.AllImpactDamages[TowerManager.TowerRace.Poison][mergeLevel];
        // A total of 30 gives 10 per tick over the 3 ticks.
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
            var trapCollider = Object.Instantiate(Resources.Load<TrapCollider>("Prefabs/Towers/Projectiles/TrapCollider"),
                enemy.transform.position, Quaternion.identity);
            trapCollider.trap = this;
            // Unlike the other trap towers, this one also passes its card name to the collider.
            trapCollider.cardName = cardName;
            // A much larger destroyDelay than the 0.05 and 0.1 used by the other traps.
            trapCollider.destroyDelay = 3;
            trapCollider.SetTrapSize(0.1f);
            trapCollider.Activate();
        }
    }
    public void TrapHit(Enemy enemy)
    {
        if (enemy)
        {
            // Impact damage is not repeated here; enemies reached through the trap are only
            // poisoned.
            enemy.Poisoned(damageOverTime, DamageCount, DamageIntervalSec, TowerManager.TowerRace.Poison);
        }
    }
}
