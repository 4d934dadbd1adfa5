// Stand-in for the Appodeal ad SDK (AppodealAds.Unity.Api, AppodealAds.Unity.Common): initialize
// caches one ad of each asked type, a shown rewarded video opens, finishes (the reward), closes
// and is cached again. Callbacks arrive on the engine thread on later frames; each step is written
// to the log.
using System.Collections.Generic;
using AppodealAds.Unity.Common;
using StubsInternal;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool isPrecache);
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int REWARDED_VIDEO = 2;

        // The reward a finished rewarded video reports, as set up for the app.
        private const double RewardAmount = 1;
        private const string RewardName = "Reward";

        private static bool initialized;
        private static int cachingTypes;
        private static readonly HashSet<int> loaded = new HashSet<int>();
        private static IRewardedVideoAdListener rewardedListener;

        /// <summary>
        /// The key is only written to the log and hasConsent is ignored, and ads load on a later
        /// frame with no network; the real SDK sends the key and consent with its ad requests.
        /// </summary>
        public static void initialize(string appKey, int adTypes, bool hasConsent)
        {
            Log("Initialize " + appKey + " types " + adTypes);
            initialized = true;
            cachingTypes |= adTypes;
            foreach (int adType in new int[] { INTERSTITIAL, REWARDED_VIDEO })
            {
                if ((adTypes & adType) != 0)
                {
                    Cache(adType);
                }
            }
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedListener = listener;
        }

        public static bool canShow(int adType)
        {
            return initialized && loaded.Contains(adType);
        }

        public static bool show(int adType)
        {
            if (!canShow(adType))
            {
                Log("Show " + Name(adType) + ": nothing loaded");
                return false;
            }
            loaded.Remove(adType);
            Log("Show " + Name(adType));
            if (adType == REWARDED_VIDEO)
            {
                LaterFrame.Run(() =>
                {
                    Log("Rewarded video shown");
                    LaterFrame.Run(() =>
                    {
                        Log("Rewarded video finished: " + RewardAmount + " " + RewardName);
                        LaterFrame.Run(() =>
                        {
                            Log("Rewarded video closed");
                            Cache(REWARDED_VIDEO);
                            // Finished is always true here, since every shown video plays to its
                            // end; the real SDK passes false when the player closes the video
                            // early.
                            rewardedListener?.onRewardedVideoClosed(true);
                        });
                        rewardedListener?.onRewardedVideoFinished(RewardAmount, RewardName);
                    });
                    rewardedListener?.onRewardedVideoShown();
                });
            }
            return true;
        }

        private static void Cache(int adType)
        {
            if ((cachingTypes & adType) == 0)
            {
                return;
            }
            LaterFrame.Run(() =>
            {
                loaded.Add(adType);
                Log(Name(adType) + " loaded");
                if (adType == REWARDED_VIDEO)
                {
                    rewardedListener?.onRewardedVideoLoaded(false);
                }
            });
        }

        private static string Name(int adType)
        {
            return adType == REWARDED_VIDEO ? "rewarded video" : adType == INTERSTITIAL ? "interstitial" : "ad type " + adType;
        }

        private static void Log(string line)
        {
            UnityEngine.Debug.Log("[Appodeal] " + line);
        }
    }
}
