/*
 * Keeps one persistent instance that listens for GameAnalytics remote config updates and copies
 * the BossInterval value into the stored enemy health reducer interval.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class GameAnalyticsManager : MonoBehaviour
{
    public static GameAnalyticsManager Instance;

    void Awake()
    {
        MakeSingleton();
        Debug.Log("========MELNETO: GA: Previous EnemyHealthReducerInterval: " + PlayerPrefsManager.Instance.EnemyHealthReducerIntervalInSecond);
        GameAnalytics.OnRemoteConfigsUpdatedEvent += RemoteConfigUpdated;
    }

    void OnDestroy()
    {
        // A duplicate subscribes in Awake before being destroyed, so this removal also clears its
        // handler.
        GameAnalytics.OnRemoteConfigsUpdatedEvent -= RemoteConfigUpdated;
    }

    void MakeSingleton()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(gameObject);
    }

    private void RemoteConfigUpdated()
    {
        if (GameAnalytics.IsRemoteConfigsReady())
        {
            // Uses "300" when the key is absent; int.Parse throws if the value is not an integer.
            PlayerPrefsManager.Instance.EnemyHealthReducerIntervalInSecond = int.Parse(GameAnalytics.GetRemoteConfigsValueAsString("BossInterval", "300"));
            Debug.Log("========MELNETO: GA: New EnemyHealthReducerInterval: " + PlayerPrefsManager.Instance.EnemyHealthReducerIntervalInSecond);
        }
    }
}
