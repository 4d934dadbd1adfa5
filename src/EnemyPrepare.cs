/*
 * Marks enemies detectable when they enter this object's trigger.
 */
using UnityEngine;

public class EnemyPrepare : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D target)
    {
        if (target.tag == "Enemy")
        {
            target.GetComponent<Enemy>().IsDetectable = true;
        }
    }
}
