// Stand-in for Google Mobile Ads (GoogleMobileAds.Api, GoogleMobileAds.Common): initialize
// succeeds, every load is filled, a shown rewarded ad opens, earns its reward and closes, a shown
// interstitial opens and closes. Events arrive on the engine thread on later frames; each step is
// written to the log.
using System;
using System.Collections.Generic;
using StubsInternal;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Carries nothing in this stub, unlike the SDK's InitializationStatus, which gives each
    /// mediation adapter's status through getAdapterStatusMap.
    /// </summary>
    public class InitializationStatus
    {
        internal InitializationStatus()
        {
        }
    }

    public class RequestConfiguration
    {
        internal readonly List<string> testDeviceIds;

        private RequestConfiguration(List<string> testDeviceIds)
        {
            this.testDeviceIds = testDeviceIds;
        }

        public class Builder
        {
            private List<string> testDeviceIds = new List<string>();

            public Builder SetTestDeviceIds(List<string> ids)
            {
                testDeviceIds = new List<string>(ids);
                return this;
            }

            public RequestConfiguration build()
            {
                return new RequestConfiguration(testDeviceIds);
            }
        }
    }

    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; }
    }

    public class AdErrorEventArgs : EventArgs
    {
        public string Message { get; internal set; }
    }

    /// <summary>
    /// Empty in this stub, unlike the SDK's Reward, which holds the reward's Type and Amount.
    /// </summary>
    public class Reward : EventArgs
    {
    }

    public static class MobileAds
    {
        public static void SetRequestConfiguration(RequestConfiguration configuration)
        {
            Log("Request configuration: test devices " + string.Join(", ", configuration.testDeviceIds));
        }

        public static void Initialize(Action<InitializationStatus> onComplete)
        {
            Log("Initialize");
            LaterFrame.Run(() =>
            {
                Log("Initialized");
                onComplete(new InitializationStatus());
            });
        }

        internal static void Log(string line)
        {
            UnityEngine.Debug.Log("[GoogleMobileAds] " + line);
        }
    }

    public class InterstitialAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
#pragma warning disable 0067
        // Every load is filled, so this is never raised.
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore 0067
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        private readonly string adUnitId;
        private bool loaded;
        private bool destroyed;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        /// <summary>
        /// The request is ignored in this stub, unlike the SDK, where its settings go out with the
        /// load.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            MobileAds.Log("Load interstitial " + adUnitId);
            LaterFrame.Run(() =>
            {
                if (destroyed)
                {
                    return;
                }
                loaded = true;
                MobileAds.Log("Interstitial loaded " + adUnitId);
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded && !destroyed;
        }

        public void Show()
        {
            if (!IsLoaded())
            {
                MobileAds.Log("Show interstitial " + adUnitId + ": not loaded");
                return;
            }
            loaded = false;
            MobileAds.Log("Show interstitial " + adUnitId);
            // A show already started plays to its end even if the ad object is destroyed meanwhile.
            LaterFrame.Run(() =>
            {
                MobileAds.Log("Interstitial opened " + adUnitId);
                LaterFrame.Run(() =>
                {
                    MobileAds.Log("Interstitial closed " + adUnitId);
                    OnAdClosed?.Invoke(this, EventArgs.Empty);
                });
                OnAdOpening?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }

    public class RewardedAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
#pragma warning disable 0067
        // Every load is filled, so this is never raised.
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore 0067
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<AdErrorEventArgs> OnAdFailedToShow;
        public event EventHandler<Reward> OnUserEarnedReward;
        public event EventHandler<EventArgs> OnAdClosed;

        private readonly string adUnitId;
        private bool loaded;

        public RewardedAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        /// <summary>
        /// The request is ignored here too.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            MobileAds.Log("Load rewarded " + adUnitId);
            LaterFrame.Run(() =>
            {
                loaded = true;
                MobileAds.Log("Rewarded loaded " + adUnitId);
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                MobileAds.Log("Show rewarded " + adUnitId + ": not loaded");
                LaterFrame.Run(() => OnAdFailedToShow?.Invoke(this, new AdErrorEventArgs { Message = "The ad is not loaded." }));
                return;
            }
            // An ad is shown once.
            loaded = false;
            MobileAds.Log("Show rewarded " + adUnitId);
            LaterFrame.Run(() =>
            {
                MobileAds.Log("Rewarded opened " + adUnitId);
                LaterFrame.Run(() =>
                {
                    MobileAds.Log("Rewarded reward earned " + adUnitId);
                    LaterFrame.Run(() =>
                    {
                        MobileAds.Log("Rewarded closed " + adUnitId);
                        OnAdClosed?.Invoke(this, EventArgs.Empty);
                    });
                    OnUserEarnedReward?.Invoke(this, new Reward());
                });
                OnAdOpening?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}

namespace GoogleMobileAds.Common
{
    public static class MobileAdsEventExecutor
    {
        // Runs action on the engine thread in a later frame's update.
        public static void ExecuteInUpdate(Action action)
        {
            LaterFrame.Run(action);
        }
    }
}
