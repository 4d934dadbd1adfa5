/*
 * Turns game events into string-keyed dictionaries and sends each one to AppsFlyer under a fixed
 * event name. Each method builds a new dictionary, fills it with fixed keys and the caller's
 * values, turning enums and numbers into text with ToString, and sends it at once. The methods
 * share no state and can be called in any order.
 */
using System.Collections.Generic;
using AppsFlyerSDK;
using GameAnalyticsSDK;

/// <summary>
/// Sends GameAnalytics-style events to AppsFlyer.
/// </summary>
public static class AppsFlyerManager
{
    public static void NewResourceEvent(GAResourceFlowType flowType, string currency, int value, string item_type, string item_id)
    {
        // Each key is added only once, so Dictionary.Add never meets a duplicate here. Null
        // strings for currency or the item fields are stored as null values.
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues.Add("FlowType", flowType.ToString());
        eventValues.Add("Currency", currency);
        // The amount goes out as text, for example 250 becomes "250", because every AppsFlyer
        // event value here is a string.
        eventValues.Add("Amount", value.ToString());
        eventValues.Add("ItemType", item_type);
        eventValues.Add("ItemID", item_id);
        AppsFlyer.sendEvent("resource", eventValues);
    }

    public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
    {
        // The status enum is sent by its member name, not its number.
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues.Add("ProgressionStatus", progressionStatus.ToString());
        eventValues.Add("Progression01", progression01);
        AppsFlyer.sendEvent("progression", eventValues);
    }

    /// <summary>
    /// Minutes of play so far, sent once for each whole minute.
    /// </summary>
    public static void NewTimeEvent(string minutes)
    {
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues.Add("Minutes", minutes);
        AppsFlyer.sendEvent("play_time", eventValues);
    }

    public static void NewRewardedAdFinishEvent(string rewardType)
    {
        Dictionary<string, string> eventValues = new Dictionary<string, string>();
        eventValues.Add("RewardType", rewardType);
        AppsFlyer.sendEvent("rewarded_ad_finish", eventValues);
    }

    public static void NewInterstitialAdStartEvent()
    {
        // An empty dictionary is passed rather than none, so the event carries no values.
        AppsFlyer.sendEvent("interstitial_ad_start", new Dictionary<string, string>());
    }
}
