/*
 * Loads and shows AdMob rewarded and interstitial ads, and only when the publisher setting is
 * Telrodex. Start configures the SDK and starts a once-per-second timer, and the initialization
 * callback requests a pool of three rewarded ads and one interstitial. A show call uses a loaded
 * ad; if none is ready, it re-requests at most about every 90 seconds, while load-failure handlers
 * retry up to five times in a row. SDK callbacks are moved onto Unity's update loop through
 * MobileAdsEventExecutor before they change state or raise the public events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
    /// <summary>
    /// Raised from the update loop; the bool on the two failure events is the rewarded cached flag
    /// at the moment of failure.
    /// </summary>
    public System.Action<string, bool> OnRewardedAdFailedToLoad;
    public System.Action<string, bool> OnRewardedAdFailedToShow;
    public System.Action OnRewardedAdNotCompleted;
    public System.Action OnRewardedAdReward;

    public System.Action OnInterstitialAdOpened;

    private const string ADUNIT_BANNER = "YOUR_ADMOB_BANNER_AD_UNIT_ID";

    private const string ADUNIT_INTERSTITIAL = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";

    private const string ADUNIT_REWARDED = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

    private const string ADUNIT_REWARDED_INTERSTITIAL = "YOUR_ADMOB_REWARDED_INTERSTITIAL_AD_UNIT_ID";

    private const string ADUNIT_TEST_BANNER = "ca-app-pub-3940256099942544/6300978111";

    private const string ADUNIT_TEST_INTER = "ca-app-pub-3940256099942544/1033173712";

    private const string ADUNIT_TEST_REWARD = "ca-app-pub-3940256099942544/5224354917";

    public enum AdTypeEnum
    {
        Banner,
        Interstitial,
        RewardedVideo,
        RewardedInterstitial
    }

    private InterstitialAd interstitialBanner;

    private InterstitialAd interstitialVideo;

    /// <summary>
    /// Pool of rewarded ads, sized to three in Awake; a null slot is empty and is refilled on the
    /// next rewarded request.
    /// </summary>
    private RewardedAd[] rewardedAd;

    private bool interBannerCached;

    private bool interVideoCached;

    private bool rewardedVideoCached;

    /// <summary>
    /// Set by the reward callback and cleared by each rewarded request; the close handler reads it
    /// to decide whether to raise OnRewardedAdNotCompleted.
    /// </summary>
    private bool rewardedVideoCompleteView;

    private WaitForSeconds oneSecondDelay;

    /// <summary>
    /// Seconds since the last throttled rewarded request; starting at 100 lets the first show
    /// attempt request at once, since the gate needs more than 90.
    /// </summary>
    private int rewardedAdRequestTimer = 100;

    private int interstitialAdRequestTimer = 100;

    /// <summary>
    /// Consecutive rewarded load failures; retries stop at 5, and the count is reset by a
    /// successful load or by a throttled request from ShowRewardAd.
    /// </summary>
    private int rewardedAdFailCounter;

    private int interstitialVideoFailCounter;

    private void Awake()
    {
        rewardedAd = new RewardedAd[3];
    }

    private void Start()
    {
        // For any other publisher, nothing here runs: no timer, no SDK setup and no initial
        // requests.
        if (PlayerPrefsManager.PUBLISHER == PlayerPrefsManager.PublisherEnum.Telrodex)
        {
            // Cached flags start true, so loaded ads are held until a show call instead of being
            // shown when they arrive.
            interBannerCached = true;
            interVideoCached = true;
            rewardedVideoCached = true;
            rewardedVideoCompleteView = false;
            oneSecondDelay = new WaitForSeconds(1f);
            StartCoroutine(_AdRequestTimer());
            List<string> testDeviceIds = new List<string>
            {
                "SIMULATOR",
                "YOUR_TEST_DEVICE_ID"
            };
            MobileAds.SetRequestConfiguration(new RequestConfiguration.Builder()
                .SetTestDeviceIds(testDeviceIds).build());
            MobileAds.Initialize(HandleInitCompleteAction);
        }
    }

    private IEnumerator _AdRequestTimer()
    {
        // Runs for the life of this component; each counter grows by one per second, so a value
        // above 90 means more than about 90 seconds since its last reset.
        while (true)
        {
            rewardedAdRequestTimer++;
            interstitialAdRequestTimer++;


            yield return oneSecondDelay;
        }
    }

    private void HandleInitCompleteAction(InitializationStatus initstatus)
    {
        Debug.Log("Admob initialized.");
        // The initialization callback may arrive off the main thread, so the first requests are
        // queued for Unity's update loop.
        MobileAdsEventExecutor.ExecuteInUpdate(delegate
        {
            RequestAd(AdTypeEnum.RewardedVideo);
            RequestAd(AdTypeEnum.Interstitial);
        });
    }

    private string GetAdUnitId(AdTypeEnum adType)
    {
        return adType switch
        {
            AdTypeEnum.Banner => ADUNIT_BANNER,
            AdTypeEnum.Interstitial => ADUNIT_INTERSTITIAL,
            AdTypeEnum.RewardedVideo => ADUNIT_REWARDED,
            AdTypeEnum.RewardedInterstitial => ADUNIT_REWARDED_INTERSTITIAL,
            _ => "",
        };
    }

    private void RequestAd(AdTypeEnum adType, bool isCached = true)
    {
        // Banner only records the flag and loads nothing, and RewardedInterstitial has no case, so
        // neither starts a request.
        switch (adType)
        {
            case AdTypeEnum.Banner:
                {
                    interBannerCached = isCached;
                    break;
                }
            case AdTypeEnum.Interstitial:
                {
                    interVideoCached = isCached;
                    _RequestInterstitialVideo();
                    break;
                }
            case AdTypeEnum.RewardedVideo:
                {
                    // With isCached false, the loaded handler shows the rewarded ad as soon as it
                    // arrives. Clearing the completion flag starts each rewarded cycle as not yet
                    // rewarded.
                    rewardedVideoCached = isCached;
                    rewardedVideoCompleteView = false;
                    _RequestAndLoadRewardAdVideo();
                    break;
                }
        }
    }

    public bool ShowAd(AdTypeEnum adType)
    {
        switch (adType)
        {
            // The interstitial's own result is dropped, so callers get false here even when one
            // was shown; only the rewarded path reports success.
            case AdTypeEnum.Interstitial:
                ShowInterstitialVideo();
                return false;
            case AdTypeEnum.RewardedVideo:
                return ShowRewardAd();
            default:
                return false;
        }
    }

    private bool ShowRewardAd()
    {
        // Shows the first loaded slot and nulls it so the same ad object is never shown twice;
        // unloaded slots are skipped.
        for (int i = 0; i < rewardedAd.Length; i++)
        {
            if (rewardedAd[i] != null && rewardedAd[i].IsLoaded())
            {
                rewardedAd[i].Show();
                rewardedAd[i] = null;
                return true;
            }
        }

        print("Reward based video ad is not ready yet");

        // Throttle: with the timer at 95 a request fires and resets it to 0, so another attempt 30
        // seconds later sees 30 and requests nothing. Zeroing the fail counter also re-arms the
        // five load retries.
        if (rewardedAdRequestTimer > 90)
        {
            print("Request new rewarded ad.");
            rewardedAdRequestTimer = 0;
            rewardedAdFailCounter = 0;
            RequestAd(AdTypeEnum.RewardedVideo);
        }

        return false;
    }

    private bool ShowInterstitialVideo()
    {
        if (interstitialVideo != null && interstitialVideo.IsLoaded())
        {
            interstitialVideo.Show();
            // The interstitial is single-use; the close handler destroys it and then requests the
            // next one.
            interstitialVideo = null;
            AppsFlyerManager.NewInterstitialAdStartEvent();
            return true;
        }
        else
            print("Interstitial video ad is not ready yet");


        if (interstitialAdRequestTimer > 90)
        {
            print("Request new Interstitial ad.");
            interstitialAdRequestTimer = 0;
            interstitialVideoFailCounter = 0;
            RequestAd(AdTypeEnum.Interstitial);
        }

        return false;
    }

    private void _RequestAndLoadRewardAdVideo()
    {
        // Loaded slots are kept; empty or not-yet-loaded slots get a new ad, so one call can start
        // up to three loads, including replacing a load still in progress.
        for (int i = 0; i < rewardedAd.Length; i++)
            if (rewardedAd[i] == null || (rewardedAd[i] != null && !rewardedAd[i].IsLoaded()))
                rewardedAd[i] = CreateAndLoadRewardedAd();
    }

    private RewardedAd CreateAndLoadRewardedAd()
    {
        RewardedAd retVal = new RewardedAd(GetAdUnitId(AdTypeEnum.RewardedVideo));

        retVal.OnAdLoaded += HandleRewardAdLoaded;
        retVal.OnAdFailedToLoad += HandleRewardAdFailedToLoad;
        retVal.OnAdOpening += HandleRewardAdoOpened;
        retVal.OnAdFailedToShow += HandleRewardedAdFailedToShow;
        retVal.OnUserEarnedReward += HandleRewardAdRewarded;
        retVal.OnAdClosed += HandleRewardAdClosed;

        AdRequest adRequest = new AdRequest.Builder().Build();
        retVal.LoadAd(adRequest);

        return retVal;
    }

    #region Rewarded Video Region

    private void _RequestInterstitialVideo()
    {
        interstitialVideo?.Destroy();
        interstitialVideo = new InterstitialAd(GetAdUnitId(AdTypeEnum.Interstitial));
        interstitialVideo.OnAdLoaded += HandleInterstitialVideoLoaded;
        interstitialVideo.OnAdFailedToLoad += HandleInterstitialVideoFailedToLoad;
        interstitialVideo.OnAdOpening += HandleInterstitialVideoOpened;
        interstitialVideo.OnAdClosed += HandleInterstitialVideoClosed;
        AdRequest adRequest = new AdRequest.Builder().Build();
        interstitialVideo.LoadAd(adRequest);
    }

    public void HandleInterstitialBannerLoaded(object sender, EventArgs args)
    {
        // ShowAd has no Banner case, so this path returns false without showing anything.
        if (!interBannerCached)
            ShowAd(AdTypeEnum.Banner);
    }

    public void HandleInterstitialBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    { }

    public void HandleInterstitialBannerOpened(object sender, EventArgs args)
    { }

    public void HandleInterstitialBannerClosed(object sender, EventArgs args)
    {
        RequestAd(AdTypeEnum.Banner);
    }

    public void HandleInterstitialBannerLeftApplication(object sender, EventArgs args)
    { }

    public void HandleInterstitialVideoLoaded(object sender, EventArgs args)
    {
        interstitialVideoFailCounter = 0;
    }

    public void HandleInterstitialVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("Failed to load interstitial video.");
        MobileAdsEventExecutor.ExecuteInUpdate(() =>
        {
            // Retries while there have been fewer than five failures in a row; after the fifth,
            // loading stops until ShowInterstitialVideo passes its gate and zeroes the counter.
            // Resetting the timer keeps that gate from firing a second request right away.
            if (interstitialVideoFailCounter < 5)
            {
                print("Request new Interstitial video.");
                interstitialVideoFailCounter++;
                interstitialAdRequestTimer = 0;
                RequestAd(AdTypeEnum.Interstitial);
            }
        });
    }

    public void HandleInterstitialVideoOpened(object sender, EventArgs args)
    {
        MobileAdsEventExecutor.ExecuteInUpdate(() =>
        {
            OnInterstitialAdOpened?.Invoke();
        });
    }

    public void HandleInterstitialVideoClosed(object sender, EventArgs args)
    {
        // The closed ad (the sender) is destroyed before a replacement is requested; the field was
        // already nulled when the ad was shown, so the new ad is not touched.
        MobileAdsEventExecutor.ExecuteInUpdate(() =>
        {
            ((InterstitialAd)sender).Destroy();
            RequestAd(AdTypeEnum.Interstitial);
        });
    }

    public void HandleInterstitialVideoLeftApplication(object sender, EventArgs args)
    { }

    public void HandleRewardAdLoaded(object sender, EventArgs args)
    {
        rewardedAdFailCounter = 0;
        print("HandleRewardBasedVideoLoaded event received. isCached: " + rewardedVideoCached);
        // With cached false, the ad is shown as soon as it loads, on the update loop.
        if (!rewardedVideoCached)
        {
            MobileAdsEventExecutor.ExecuteInUpdate(() =>
            {
                ShowAd(AdTypeEnum.RewardedVideo);
            });
        }

    }

    public void HandleRewardAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("Failed to load Rewarded video.");
        MobileAdsEventExecutor.ExecuteInUpdate(() =>
        {
            // Each retry re-runs the whole pool refill. The listener event is raised on every
            // failure, including after retries stop.
            if (rewardedAdFailCounter < 5)
            {
                print("Request new ad.");
                rewardedAdRequestTimer = 0;
                rewardedAdFailCounter++;
                RequestAd(AdTypeEnum.RewardedVideo);
            }
            OnRewardedAdFailedToLoad?.Invoke(args.Message, rewardedVideoCached);
        });
    }

    public void HandleRewardAdoOpened(object sender, EventArgs args)
    {
    }

    public void HandleRewardAdClosed(object sender, EventArgs args)
    {
        for (int i = 0; i < rewardedAd.Length; i++)
            if (rewardedAd[i] == (RewardedAd)sender)
            {
                rewardedAd[i] = null;
                Debug.Log("Rewarded ad set to null : " + i);
            }
        MobileAdsEventExecutor.ExecuteInUpdate(() =>
        {
            // The completion flag is read before RequestAd clears it; in the other order every
            // close would count as not completed.
            if (!rewardedVideoCompleteView)
                OnRewardedAdNotCompleted?.Invoke();
            RequestAd(AdTypeEnum.RewardedVideo);
        });
    }

    public void HandleRewardAdRewarded(object sender, Reward args)
    {
        // If this arrives before the close event, the close handler sees a completed view and
        // skips OnRewardedAdNotCompleted.
        rewardedVideoCompleteView = true;

        for (int i = 0; i < rewardedAd.Length; i++)
            if (rewardedAd[i] == (RewardedAd)sender)
            {
                rewardedAd[i] = null;
                Debug.Log("Rewarded ad set to null : " + i);
            }
        MobileAdsEventExecutor.ExecuteInUpdate(() =>
        {
            // Exceptions thrown by reward listeners are swallowed, so they do not escape the
            // update-loop callback.
            try
            {
                OnRewardedAdReward?.Invoke();
            }
            catch (Exception)
            { }
        });
    }


    public void HandleRewardedAdFailedToShow(object sender, AdErrorEventArgs args)
    {
        MobileAdsEventExecutor.ExecuteInUpdate(() =>
        {
            OnRewardedAdFailedToShow?.Invoke(args.Message, rewardedVideoCached);
        });

        print("HandleRewardedAdFailedToShow event received with message: "
                             + args.Message);
    }

    #endregion Rewarded Video Region
}
