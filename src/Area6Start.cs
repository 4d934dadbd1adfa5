/*
 * Its only behavior is LevelStarted, which triggers the chest manager's area-start chest.
 */
using UnityEngine;

public class Area6Start : MonoBehaviour
{


    void Awake()
    {
    }

    void Start()
    {

    }

    void LevelStarted()
    {
        ChestManager.Instance.AreaStartChest();
    }
}
