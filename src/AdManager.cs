/*
 * Sends rewarded and interstitial ad requests to one of two ad providers, picked by the configured
 * publisher, and turns provider callbacks into in-game rewards. Start connects the chosen
 * provider's error and reward callbacks to the handlers here, so ShowAd depends on Start having
 * run. ShowAd stores the caller's callback and reward type in fields, and the reward handler later
 * passes that stored type back. In the Test market the reward is granted at once and no ad is
 * shown.
 */
using System;
using Doozy.Engine.UI;
using I2.Loc;
using UnityEngine;
using UnityEngine.Serialization;
using Random = System.Random;

public class AdManager : MonoBehaviour
{
    public static AdManager Instance;
    
    public enum RewardType { Default, AutoMerge, Attack2x, Energy2x, DoubleEnergy, BossHealthReduce, LevelFail, Bundle, Booster }
    
    /// <summary>
    /// Callback for the latest ShowAd request. Each ShowAd call overwrites it.
    /// </summary>
    private Action<RewardType> AdRewardEvent;
    private TapsellManager tapsellManager;
    private UIPopup popupMessage;
    private RewardType rewardType;
    private AppodealManager appodealManager;

    void Awake()
    {
        // The first instance survives scene loads and any later copy is destroyed, so one object
        // keeps the provider callbacks.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
        appodealManager = GetComponent<AppodealManager>();
    }
    
    void Start ()
    {
        if (PlayerPrefsManager.PUBLISHER == PlayerPrefsManager.PublisherEnum.Aldetix)
        {
            tapsellManager = new TapsellManager();
            tapsellManager.RequestErrorEvent = HandleAdError;
            tapsellManager.AdRewardEvent = HandleAdReward;
            tapsellManager.InterstitialOpenedEvent = HandleMandatoryAdOpened;
            // Requests a default ad up front so one may be ready when ShowAd runs.
            tapsellManager.RequestAd(TapsellManager.AdType.Default, true);
        }
        else if (PlayerPrefsManager.PUBLISHER == PlayerPrefsManager.PublisherEnum.Telrodex)
        {
            appodealManager.OnRewardedAdFailedToLoad += HandleAdError;
            appodealManager.OnRewardedAdFailedToShow += HandleAdError;
            appodealManager.OnRewardedAdReward += HandleAdReward;
        }
    }

    public void ShowAd(Action<RewardType> onAdReward, RewardType rewardType)
    {
        AdRewardEvent = onAdReward;
        this.rewardType = rewardType;
        if (PlayerPrefsManager.MARKET_NAME == PlayerPrefsManager.MarketName.Test)
        {
            HandleAdReward();
        }
        else
        {
            if (PlayerPrefsManager.PUBLISHER == PlayerPrefsManager.PublisherEnum.Aldetix)
            {
                // A false return means no ad was ready, so the user is notified and no reward
                // callback fires.
                if (!tapsellManager.ShowAd()) UIHelper.Notify(ScriptLocalization.Ad_not_ready_yet, UIHelper.PopupMode.WithSlideUp);
            }
            else if (PlayerPrefsManager.PUBLISHER == PlayerPrefsManager.PublisherEnum.Telrodex)
            {
                if (!appodealManager.ShowAd(AppodealManager.AdTypeEnum.RewardedVideo))
                    UIHelper.Notify(ScriptLocalization.Ad_not_ready_yet, UIHelper.PopupMode.WithSlideUp);
            }
        }
    }
    
    public void ShowInterstitialAd()
    {
        if (PlayerPrefsManager.PUBLISHER == PlayerPrefsManager.PublisherEnum.Aldetix)
        {
            tapsellManager.ShowInterstitialAd();
        }
        else if (PlayerPrefsManager.PUBLISHER == PlayerPrefsManager.PublisherEnum.Telrodex)
        {
            print("SHOW M1 Interstitial ad.");
        }

    }

    /// <summary>
    /// Closes any open message popup, hands the stored reward type to the caller's callback, then
    /// logs the reward to both analytics services.
    /// </summary>
    private void HandleAdReward()
    {
        CloseMessage();
        AdRewardEvent?.Invoke(rewardType);
        GameAnalyticsSDK.GameAnalytics.NewAdEvent(GameAnalyticsSDK.GAAdAction.RewardReceived,
            GameAnalyticsSDK.GAAdType.RewardedVideo, PlayerPrefsManager.PUBLISHER.ToString(), rewardType.ToString());
        AppsFlyerManager.NewRewardedAdFinishEvent(rewardType.ToString());
    }

    private void HandleNoAdAvailable()
    {
        GameAnalyticsSDK.GameAnalytics.NewAdEvent(GameAnalyticsSDK.GAAdAction.FailedShow, GameAnalyticsSDK.GAAdType.RewardedVideo, PlayerPrefsManager.PUBLISHER.ToString(), "default");
        ShowMessage(ScriptLocalization.Ad_not_ready_yet);
    }
    
    /// <summary>
    /// The user sees an error notice only when isCached is false. Other errors stay silent.
    /// </summary>
    private void HandleAdError(string messge, bool isCached)
    {
        if (isCached == false)
        {
            UIHelper.Notify(ScriptLocalization.Add_error, UIHelper.PopupMode.WithSlideUp);
        }
    }

    private void HandleNoNetwork()
    {
        UIHelper.Notify(ScriptLocalization.No_internet_access, UIHelper.PopupMode.WithSlideUp);
    }
    private void HandleNotCompleteViewed()
    {
        UIHelper.Notify(ScriptLocalization.No_complete_view, UIHelper.PopupMode.WithSlideUp);
    }
    
    /// <summary>
    /// Runs when the provider opens an interstitial. It clears UIManager's mandatory-ad flag and
    /// resets its remaining time.
    /// </summary>
    private void HandleMandatoryAdOpened()
    {
        print("Mandatory Ad Opened. Reset parameters.");
        UIManager.Instance.showMandatoryAd = false;
        UIManager.Instance.ResetMandatoryAdTimeRemaining();
    }

    /// <summary>
    /// The popup is kept in a field so that CloseMessage can hide it when a reward arrives.
    /// </summary>
    private void ShowMessage(string message, string title = "")
    {
        popupMessage = UIPopup.GetPopup("MessagePopup");
        popupMessage.Data.SetLabelsTexts(title, message);
        UIPopupManager.ShowPopup(popupMessage, true, false);
    }
    private void CloseMessage()
    {
        // Stays null until ShowMessage has run, so before then there is nothing to hide.
        if (popupMessage != null)
        {
            popupMessage.Hide(false);
        }
    }
}
