/// <summary>
/// Owner of a TrapCollider: called once for each enemy that enters the trap.
/// </summary>
public interface ITrap
{
    void TrapHit(Enemy enemy);
}
