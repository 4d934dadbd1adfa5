/*
 * Fires the "Attack" animator trigger on one of three assigned tower objects; each public method
 * targets one tower, and each tower must carry an Animator component.
 */
using UnityEngine;

public class ShieldEnemyIntroPopup : MonoBehaviour
{

    public GameObject tower1;
    public GameObject tower2;
    public GameObject tower3;
    // Use this for initialization
    void Start()
    {

    }

    public void AttackTower1()
    {
        tower1.GetComponent<Animator>().SetTrigger("Attack");
    }

    public void AttackTower2()
    {
        tower2.GetComponent<Animator>().SetTrigger("Attack");
    }

    public void AttackTower3()
    {
        tower3.GetComponent<Animator>().SetTrigger("Attack");
    }
}
