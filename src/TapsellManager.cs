using System;
using UnityEngine;
using TapsellPlusSDK;

/// <summary>
/// Plain class, not a MonoBehaviour; constructing it initialises Tapsell Plus, and one ad id is
/// held in a static field shared by all instances.
/// </summary>
public class TapsellManager
{
    public System.Action AdRewardEvent;
    public System.Action<string, bool> RequestErrorEvent;
    public System.Action InterstitialOpenedEvent;

    //App key is generated when you create an app in panel
    private const string APP_KEY = "YOUR_TAPSELL_APP_KEY";

    //Zone ids are generated when you create each ad format panel
    private const string DEFAULT_ZONE_ID = "YOUR_TAPSELL_ZONE_ID";
    private const string INTERSTITIAL_ZONE_ID = "YOUR_TAPSELL_INTERSTITIAL_ZONE_ID";

    /// <summary>
    /// Holds the id of the last loaded rewarded ad; null or empty means none is ready.
    /// </summary>
    private static string _responseId;


    private bool isCached;

    private AdRequestResult adRequestResult;

    public TapsellManager()
    {
        InitTapsell();
        isCached = true;
    }

    public void InitTapsell()
    {
        TapsellPlus.Initialize(APP_KEY,
            adNetworkName => { Debug.Log(adNetworkName + " Initialized Successfully."); },
            error => { Debug.Log(error.ToString()); });
    }

    public enum AdType
    {
        Default
    }
    public enum AdRequestResult
    {
        Available,
        NoAvailable,
        Error,
        NoNetwork,
        Expire
    }

    //user should send the type of the ad she wants to request so we can fill obj with Zone_id
    public void RequestAd(AdType adType, bool isCached = true)
    {
        Debug.Log("Tapsell ad requested");
        this.isCached = isCached;
        TapsellPlus.RequestRewardedVideoAd(GetZoneID(adType), onRequestResponseAction, onRequestErrorAction);
    }
    //in this method we map AdType to Zone id
    private string GetZoneID(AdType type)
    {
        return DEFAULT_ZONE_ID;
    }

    //call this in requestAd if ad request is success
    void onRequestResponseAction(TapsellPlusAdModel adModel)
    {
        Debug.Log("ResponseID: " + adModel.responseId);
        _responseId = adModel.responseId;
        adRequestResult = AdRequestResult.Available;
    }

    //call this in requestAd event if ad request request is failed
    void onRequestErrorAction(TapsellPlusRequestError error)
    {
        Debug.Log("Ad Request Error: " + error.message);
        adRequestResult = AdRequestResult.Error;
        // Only a request made with isCached false reports its error to the game.
        if (!isCached)
            RequestErrorEvent?.Invoke(error.message, isCached);
    }

    public bool ShowAd()
    {
        // With no loaded ad, a new preload is started and false is returned, so the caller has to
        // try again later.
        if (string.IsNullOrEmpty(_responseId))
        {
            RequestAd(AdType.Default);
            return false;
        }

        TapsellPlus.ShowRewardedVideoAd(_responseId,
            tapsellPlusAdModel =>
            {
                Debug.Log("onOpenAd " + tapsellPlusAdModel.zoneId);
            },
            onAdReward,
            tapsellPlusAdModel =>
            {
                Debug.Log("onCloseAd " + tapsellPlusAdModel.zoneId);
                _responseId = "";

                RequestAd(AdType.Default);
            },
            error =>
            {
                Debug.Log("onShowError " + error.errorMessage);
            });
        // Cleared at once after the show call so the same ad cannot be shown twice; closing the ad
        // starts the next request.
        _responseId = "";

        return true;
    }

    /// <summary>
    /// Requests an interstitial and shows it as soon as it is filled.
    /// </summary>
    public void ShowInterstitialAd()
    {
        TapsellPlus.RequestInterstitialAd(INTERSTITIAL_ZONE_ID,
            adModel => TapsellPlus.ShowInterstitialAd(adModel.responseId,
                tapsellPlusAdModel =>
                {
                    Debug.Log("onOpenAd " + tapsellPlusAdModel.zoneId);
                    InterstitialOpenedEvent?.Invoke();
                },
                tapsellPlusAdModel => Debug.Log("onCloseAd " + tapsellPlusAdModel.zoneId),
                error => Debug.Log("onShowError " + error.errorMessage)),
            error => Debug.Log("Interstitial Request Error: " + error.message));
    }

    void onAdReward(TapsellPlusAdModel adModel)
    {
        Debug.Log("onFinished, adId:" + adModel.responseId + ", zoneId:" + adModel.zoneId);

        AdRewardEvent?.Invoke();

    }
}
