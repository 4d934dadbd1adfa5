// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): every event is written to the log.
// No remote configs are ever fetched, so IsRemoteConfigsReady stays false and
// OnRemoteConfigsUpdatedEvent is never raised.
using System;
using System.Globalization;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Source,
        Sink
    }

    public enum GAProgressionStatus
    {
        Start,
        Complete,
        Fail
    }

    public enum GAAdAction
    {
        RewardReceived,
        FailedShow
    }

    public enum GAAdType
    {
        RewardedVideo
    }

    public static class GameAnalytics
    {
#pragma warning disable 0067
        public static event Action OnRemoteConfigsUpdatedEvent;
#pragma warning restore 0067

        private static bool initialized;

        public static void Initialize()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            Write("Initialized");
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Write("Design " + eventName + " " + Number(eventValue));
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string item_type, string item_id)
        {
            Write("Resource " + flowType + " " + currency + " " + Number(amount) + " " + item_type + " " + item_id);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Write("Progression " + progressionStatus + " " + progression01);
        }

        public static void NewAdEvent(GAAdAction adAction, GAAdType adType, string adSdkName, string adPlacement)
        {
            Write("Ad " + adAction + " " + adType + " " + adSdkName + " " + adPlacement);
        }

        public static bool IsRemoteConfigsReady()
        {
            return false;
        }

        public static string GetRemoteConfigsValueAsString(string key, string defaultValue)
        {
            // No configs are ever received, so every key answers its default.
            return defaultValue;
        }

        private static string Number(float value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private static void Write(string line)
        {
            UnityEngine.Debug.Log("[GameAnalytics] " + line);
        }
    }
}
