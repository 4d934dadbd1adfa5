using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Firing part of a tower prefab (beside UITower, the tower class and the range CircleCollider2D):
/// while the tower stands in a fire slot it hits the first detectable enemy inside its range once
/// every FireInterval, shortened by the attack booster (divided by GameManager.SpeedMultiplier).
/// </summary>
public class Tower : MonoBehaviour
{
    private UITower uiTower;
    private ITower itower;
    private readonly List<Enemy> enemiesInRange = new List<Enemy>();
    private float timeSinceLastHit;

    private void Awake()
    {
        uiTower = GetComponent<UITower>();
        itower = GetComponent<ITower>();
    }

    /// <summary>
    /// The timer keeps running while nothing is in range, so a ready tower fires at the first
    /// enemy that becomes detectable. Nothing happens while play is paused.
    /// </summary>
    private void Update()
    {
        if (!uiTower.doFire || GameManager.Instance.IsPlayPaused)
            return;

        timeSinceLastHit += Time.deltaTime;
        if (timeSinceLastHit < itower.FireInterval / GameManager.Instance.SpeedMultiplier)
            return;

        // Destroyed enemies leave the list; the oldest entry has walked furthest into the range.
        enemiesInRange.RemoveAll(enemy => !enemy);
        Enemy target = enemiesInRange.Find(enemy => enemy.IsDetectable);
        if (target == null)
            return;

        timeSinceLastHit = 0;
        itower.Hit(target);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Enemy"))
            enemiesInRange.Add(other.GetComponent<Enemy>());
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        enemiesInRange.RemoveAll(enemy => !enemy || enemy.gameObject == other.gameObject);
    }
}
