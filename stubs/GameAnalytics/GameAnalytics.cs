// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): every event is written to the log.
// The remote configs are the string values of the JSON file named by the environment variable
// GAME_GA_REMOTE_CONFIGS, e.g. {"BossInterval":"120"}: after Initialize they are ready and
// OnRemoteConfigsUpdatedEvent is raised once, on a later frame. Without the variable they never get ready.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using StubsInternal;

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
        public static event Action OnRemoteConfigsUpdatedEvent;

        private static bool initialized;

        // Null until the configs are received.
        private static Dictionary<string, string> remoteConfigs;

        public static void Initialize()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            Write("Initialized");
            string path = Environment.GetEnvironmentVariable("GAME_GA_REMOTE_CONFIGS");
            if (!string.IsNullOrEmpty(path))
            {
                Dictionary<string, string> configs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
                LaterFrame.Run(() =>
                {
                    remoteConfigs = configs;
                    Write("Remote configs " + string.Join(", ", configs.Keys));
                    OnRemoteConfigsUpdatedEvent?.Invoke();
                });
            }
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
            return remoteConfigs != null;
        }

        public static string GetRemoteConfigsValueAsString(string key, string defaultValue)
        {
            // A key the configs lack answers its default.
            string value;
            return remoteConfigs != null && remoteConfigs.TryGetValue(key, out value) ? value : defaultValue;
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
