/// <summary>
/// What UITower and the firing Tower need from a tower class: its merge level, its hit, its range
/// and its fire interval. TowerGeneral supplies SetMergeLevel and FireInterval.
/// </summary>
public interface ITower
{
    float FireInterval { get; }

    void SetMergeLevel(int mergeLevel);

    void Hit(Enemy enemy);

    float GetRange();
}
