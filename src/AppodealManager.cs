/*
 * Shows rewarded video through the Appodeal SDK, which Awake initializes only for the Telrodex
 * publisher, with this component registered as the rewarded listener. SDK callbacks are queued
 * through UnityMainThreadDispatcher before they raise the public events, so subscribers run on the
 * main thread. Interstitial show requests do nothing here.
 */
using System;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

public class AppodealManager : MonoBehaviour, IRewardedVideoAdListener
{
    public System.Action<string, bool> OnRewardedAdFailedToLoad;
    public System.Action<string, bool> OnRewardedAdFailedToShow;
    public System.Action OnRewardedAdNotCompleted;
    public System.Action OnRewardedAdReward;

    public enum AdTypeEnum
    {
        Banner,
        Interstitial,
        RewardedVideo,
        RewardedInterstitial
    }

    private void Awake()
    {
        if (PlayerPrefsManager.PUBLISHER == PlayerPrefsManager.PublisherEnum.Telrodex)
        {
            Appodeal.initialize("YOUR_APPODEAL_APP_KEY", Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO, false);
            Appodeal.setRewardedVideoCallbacks(this);
        }
    }

    public bool ShowAd(AdTypeEnum adType)
    {
        switch (adType)
        {
            case AdTypeEnum.Interstitial:
                ShowInterstitialVideo();
                // Interstitials always report false, since ShowInterstitialVideo has an empty
                // body.
                return false;
            case AdTypeEnum.RewardedVideo:
                return ShowRewardAd();
            default:
                return false;
        }
    }

    private bool ShowRewardAd()
    {
        // Returns true only when the SDK reports that a rewarded video can show; nothing is
        // requested when it cannot.
        if (Appodeal.canShow(Appodeal.REWARDED_VIDEO))
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO);
            return true;
        }
        else
            return false;
    }

    void ShowInterstitialVideo()
    { }


    public void onRewardedVideoLoaded(bool isPrecache)
    {
        print("Appodeal: Video loaded");
    }

    public void onRewardedVideoFailedToLoad()
    {
        print("Appodeal: Video failed");
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            // Load failures always report the cached flag as true, and show failures report false;
            // both messages are fixed strings.
            OnRewardedAdFailedToLoad?.Invoke("Failed to load", true);
        });
    }

    public void onRewardedVideoShowFailed()
    {
        print("Appodeal: Video show failed");
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            OnRewardedAdFailedToShow?.Invoke("Failed to show", false);
        });
    }

    public void onRewardedVideoShown()
    {
        print("Appodeal: Video shown");
    }

    public void onRewardedVideoClicked()
    {
        print("Appodeal: Video clicked");
    }
    public void onRewardedVideoClosed(bool finished)
    {
        print("Appodeal: Video closed");
        // A close without finishing raises OnRewardedAdNotCompleted; a finished close raises
        // nothing here, because the reward comes from onRewardedVideoFinished.
        if (!finished)
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                OnRewardedAdNotCompleted?.Invoke();
            });
    }

    public void onRewardedVideoFinished(double amount, string name)
    {
        print("Appodeal: Video finished. Give user the reward.");
        // The SDK's amount and name are ignored; listeners only learn that a reward was earned.
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            OnRewardedAdReward?.Invoke();
        });
    }

    public void onRewardedVideoExpired()
    {
        print("Appodeal: Video expired");
    }
}
