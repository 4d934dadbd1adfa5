using UnityEngine;

public class TargetEnemyZone : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    void OnTriggerEnter2D(Collider2D target)
    {
        Debug.Log("ENEMY ZONE");
        // The LevelEnded check stops further enemies reaching the zone after a loss from failing
        // the level again.
        if (target.CompareTag("Enemy") && !GameManager.Instance.LevelEnded)
        {
            GameManager.Instance.LevelFailed();
            EnemySpawner.Instance.DestroyAllEnemies();
        }
    }
}
