// Stand-in for the Tapsell Plus ad SDK (TapsellPlusSDK): initialize succeeds, every rewarded or
// interstitial request is filled, a shown rewarded ad opens, rewards and closes, and a shown
// interstitial opens and closes. Callbacks arrive on the engine thread on later frames; each step
// is written to the log.
using System;
using System.Collections.Generic;
using StubsInternal;

namespace TapsellPlusSDK
{
    public class TapsellPlusAdModel
    {
        public string responseId;
        public string zoneId;
    }

    public class TapsellPlusRequestError
    {
        public string message;
    }

    public class TapsellPlusErrorModel
    {
        public string errorMessage;
    }

    // Initialisation never fails here, so no error is ever made.
    public class TapsellPlusAdNetworkError
    {
    }

    public static class TapsellPlus
    {
        private const string NetworkName = "Tapsell";

        private static bool initialized;

        // Loaded and not yet shown ads: response id -> zone id.
        private static readonly Dictionary<string, string> loadedAds = new Dictionary<string, string>();

        public static void Initialize(string appKey, Action<string> onSuccess, Action<TapsellPlusAdNetworkError> onError)
        {
            Log("Initialize " + appKey);
            LaterFrame.Run(() =>
            {
                initialized = true;
                Log("Initialized " + NetworkName);
                onSuccess(NetworkName);
            });
        }

        public static void RequestRewardedVideoAd(string zoneId, Action<TapsellPlusAdModel> onResponse, Action<TapsellPlusRequestError> onError)
        {
            Request("rewarded", zoneId, onResponse, onError);
        }

        public static void RequestInterstitialAd(string zoneId, Action<TapsellPlusAdModel> onResponse, Action<TapsellPlusRequestError> onError)
        {
            Request("interstitial", zoneId, onResponse, onError);
        }

        private static void Request(string kind, string zoneId, Action<TapsellPlusAdModel> onResponse, Action<TapsellPlusRequestError> onError)
        {
            Log("Request " + kind + " " + zoneId);
            LaterFrame.Run(() =>
            {
                if (!initialized)
                {
                    Log("Request failed " + zoneId + ": not initialized");
                    onError(new TapsellPlusRequestError { message = "Tapsell Plus is not initialized" });
                    return;
                }
                string responseId = Guid.NewGuid().ToString("N");
                loadedAds[responseId] = zoneId;
                Log("Filled " + zoneId + " " + responseId);
                onResponse(new TapsellPlusAdModel { responseId = responseId, zoneId = zoneId });
            });
        }

        public static void ShowInterstitialAd(string responseId, Action<TapsellPlusAdModel> onOpen, Action<TapsellPlusAdModel> onClose,
            Action<TapsellPlusErrorModel> onError)
        {
            Show(responseId, onOpen, null, onClose, onError);
        }

        public static void ShowRewardedVideoAd(string responseId, Action<TapsellPlusAdModel> onOpen, Action<TapsellPlusAdModel> onReward,
            Action<TapsellPlusAdModel> onClose, Action<TapsellPlusErrorModel> onError)
        {
            Show(responseId, onOpen, onReward, onClose, onError);
        }

        /// <summary>Plays a loaded ad: open, then the reward (rewarded ads only), then close, a frame apart.</summary>
        private static void Show(string responseId, Action<TapsellPlusAdModel> onOpen, Action<TapsellPlusAdModel> onReward,
            Action<TapsellPlusAdModel> onClose, Action<TapsellPlusErrorModel> onError)
        {
            string zoneId;
            if (responseId == null || !loadedAds.TryGetValue(responseId, out zoneId))
            {
                Log("Show failed: no loaded ad " + responseId);
                LaterFrame.Run(() => onError(new TapsellPlusErrorModel { errorMessage = "No loaded ad for response id " + responseId }));
                return;
            }
            // An ad is shown once.
            loadedAds.Remove(responseId);
            TapsellPlusAdModel model = new TapsellPlusAdModel { responseId = responseId, zoneId = zoneId };
            Log("Show " + (onReward != null ? "rewarded " : "interstitial ") + zoneId + " " + responseId);
            Action close = () =>
            {
                Log("Closed " + zoneId);
                onClose(model);
            };
            // Each step queues the next before calling the game, as the ad plays on regardless of
            // what the game's callback does.
            LaterFrame.Run(() =>
            {
                Log("Opened " + zoneId);
                LaterFrame.Run(() =>
                {
                    if (onReward == null)
                    {
                        close();
                        return;
                    }
                    Log("Reward " + zoneId);
                    LaterFrame.Run(close);
                    onReward(model);
                });
                onOpen(model);
            });
        }

        private static void Log(string line)
        {
            UnityEngine.Debug.Log("[TapsellPlus] " + line);
        }
    }
}
