/*
 * Sends resource and progression analytics to Metrix as custom events with string properties, and
 * only when the publisher is not Telrodex. Both methods add the current level number from
 * GameManager and the user id from LevelManager, so those singletons must exist when either is
 * called.
 */
using System.Collections.Generic;
using GameAnalyticsSDK;
using ir.metrix.unity;
using UnityEngine;

public class MetrixManager : MonoBehaviour
{
    public static void NewResourceEvent(GAResourceFlowType flowType, string currency, int value, string gaItemTye, string gaItemId)
    {
        if (PlayerPrefsManager.PUBLISHER != PlayerPrefsManager.PublisherEnum.Telrodex)
        {
            // Each key is added once per call, so Dictionary.Add never meets a duplicate; every
            // value is converted to a string first.
            Dictionary<string, string> eventProperties = new Dictionary<string, string>();
            eventProperties.Add("FlowType", flowType.ToString());
            eventProperties.Add("Currency", currency);
            eventProperties.Add("Amount", value.ToString());
            eventProperties.Add("ItemType", gaItemTye);
            eventProperties.Add("ItemID", gaItemId);
            eventProperties.Add("LevelNumber", GameManager.Instance.CurrentLevelNumber.ToString());
            eventProperties.Add("MetrixUserID", LevelManager.Instance.metrixUserID);
            Metrix.NewEvent("buypn", eventProperties);
        }
    }

    public static void NewProgressionEvent(GAProgressionStatus progressionSatus, string progression01, int score = 0)
    {
        if (PlayerPrefsManager.PUBLISHER != PlayerPrefsManager.PublisherEnum.Telrodex)
        {
            Dictionary<string, string> eventProperties = new Dictionary<string, string>();
            // Enum values are sent by their ToString names, and score is 0 when the caller omits
            // it.
            eventProperties.Add("ProgressionSatus", progressionSatus.ToString());
            eventProperties.Add("Progression01", progression01);
            eventProperties.Add("Score", score.ToString());
            eventProperties.Add("LevelNumber", GameManager.Instance.CurrentLevelNumber.ToString());
            eventProperties.Add("MetrixUserID", LevelManager.Instance.metrixUserID);
            Metrix.NewEvent("vaivp", eventProperties);
        }
    }
}
