using System.Collections.Generic;
using System.Linq;
using GameAnalyticsSDK;

/// <summary>
/// Sends GameAnalytics-style events to AppsFlyer. There is no AppsFlyer SDK here, so each event is
/// written to the log with its name and values, as the other analytics stand-ins do.
/// </summary>
public static class AppsFlyerManager
{
    public static void NewResourceEvent(GAResourceFlowType flowType, string currency, int value, string item_type, string item_id)
    {
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues.Add("FlowType", flowType.ToString());
        eventValues.Add("Currency", currency);
        eventValues.Add("Amount", value.ToString());
        eventValues.Add("ItemType", item_type);
        eventValues.Add("ItemID", item_id);
        SendEvent("resource", eventValues);
    }

    public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
    {
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues.Add("ProgressionStatus", progressionStatus.ToString());
        eventValues.Add("Progression01", progression01);
        SendEvent("progression", eventValues);
    }

    /// <summary>
    /// Minutes of play so far, sent once for each whole minute.
    /// </summary>
    public static void NewTimeEvent(string minutes)
    {
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues.Add("Minutes", minutes);
        SendEvent("play_time", eventValues);
    }

    public static void NewRewardedAdFinishEvent(string rewardType)
    {
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues.Add("RewardType", rewardType);
        SendEvent("rewarded_ad_finish", eventValues);
    }

    public static void NewInterstitialAdStartEvent()
    {
        SendEvent("interstitial_ad_start", new Dictionary<string, string>());
    }

    static void SendEvent(string eventName, Dictionary<string, string> eventValues)
    {
        string text = string.Join(", ", eventValues.Select(pair => pair.Key + "=" + pair.Value));
        UnityEngine.Debug.Log("[AppsFlyer] Event " + eventName + " {" + text + "}");
    }
}
