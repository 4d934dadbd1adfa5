/*
 * A base for tower behaviours. Subclasses supply damage, fire interval and identity. SetMergeLevel
 * stores the merge level and then recomputes the cached damage through ComputeDamage.
 */
using UnityEngine;
public abstract class TowerGeneral : MonoBehaviour
{
    protected int mergeLevel = 0;

    public abstract double ImpactDamage { get; }
    public abstract double TotalDamageOverTime { get; }
    public abstract float FireInterval { get; }
    public abstract TowerManager.TowerRace towerRace { get; }
    public abstract TowerManager.TowerType towerType { get; }
    public abstract Card.CardName cardName { get; }

    public abstract void ComputeDamage();

    protected virtual void Start()
    {
        
    }
    protected virtual void Awake()
    {

    }

    public void SetMergeLevel(int mergeLevel)
    {
        this.mergeLevel = mergeLevel;
        ComputeDamage();
    }

    public int GetMergeLevel()
    {
        return mergeLevel;
    }

    public double GetDPS()
    {
        // For example, 10 damage every 0.5 seconds gives 20. The division is done in double, so a
        // zero interval yields infinity or NaN instead of throwing.
        return (ImpactDamage + TotalDamageOverTime) / FireInterval;
    }

}
