/*
 * Runs at startup: it initializes analytics, picks English or Persian by market, downloads a
 * remote JSON config and checks Firebase dependencies. FetchData starts the download coroutine,
 * whose callback passes the text to OnValueFetched. That method parses the text, stores the server
 * address, ad intervals and tower setting in PlayerPrefsManager, and returns true only when it
 * shows the mandatory update popup. Every other outcome, including a failed download or bad JSON,
 * loads the _Map scene through LevelManager. OnUpdateButtonClicked opens the store page that
 * matches the build's market.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

using Firebase;
using Firebase.Analytics;

using GameAnalyticsSDK;

using Doozy.Engine.UI;

public class LoaderManager : MonoBehaviour
{
    CafeIntent cafeintent;
    [HideInInspector] public FirebaseApp firebaseApp;
    [HideInInspector] public bool isFirebaseReady = false;

    void Start()
    {
        // OnUpdateButtonClicked needs this for the store intent; it is null if the component is
        // missing from this GameObject.
        cafeintent = GetComponent<CafeIntent>();

        GameAnalytics.Initialize();
        
        // Test and Google_International builds use English, and every other market gets Persian.
        I2.Loc.LocalizationManager.CurrentLanguage = (PlayerPrefsManager.MARKET_NAME == PlayerPrefsManager.MarketName.Test || PlayerPrefsManager.MARKET_NAME == PlayerPrefsManager.MarketName.Google_International) ? "English" : "Persian";

        FetchData();

        FireBaseCheckForGPS();
    }

    public void FetchData()
    {
        Debug.Log("Fetching data...");

        StartCoroutine(_GetConfig((isConnected, configStr) =>
        {
            if (isConnected)
            {
                // A false result means no update popup was shown, so the player goes on to the
                // map.
                if (OnValueFetched(configStr) == false)
                {
                    LevelManager.Instance.SceneFaderOnlyOut("_Map");
                }
            }
            else
            {
                LevelManager.Instance.SceneFaderOnlyOut("_Map");

                Debug.Log("Connection Failed");
            }
        }));
    }

    private IEnumerator _GetConfig(System.Action<bool, string> action)
    {
        string url = "https://api.gameconfig.example/elements/" + PlayerPrefsManager.CONFIG_FILE_NAME + ".json";

        WWW www = new WWW(url);

        Debug.Log("URL: " + url);

        // This waits until the request finishes, whether it succeeded or failed.
        yield return www;
        Debug.Log("___IsDone: " + www.isDone);
        Debug.Log("___Bytes downloaded: " + www.bytesDownloaded);

        // Any non-empty response counts as connected; otherwise the callback gets false and an
        // empty string.
        if (www.isDone && www.bytesDownloaded > 0)
        {
            action(true, www.text);
        }
        else
        {
            action(false, "");
        }
        // The callback has already received the text as a string before the request is disposed.
        www.Dispose();
    }

    bool OnValueFetched(string configJsonStr)
    {
        Debug.Log("STR: " + configJsonStr);
        // A parse exception and a null result both return false, which sends the player to the
        // map.
        JSONNode config = null;
        try
        {
            config = JSON.Parse(configJsonStr);
        }
        catch (System.Exception)
        {
            Debug.Log("MelneTo: Exception on parsing json");
            return false;
        }

        if (config == null)
        {
            Debug.Log("MelneTo: config is Null");
            return false;
        }

        // These defaults apply when a key is absent. An update version of 0 never forces an
        // update, and the server address and port keep their built-in values.
        int mandatoryUpdateVersion = 0;

        string nakamaServerIP = "203.0.113.10";
        int nakamaServerPort = 7350;

        int mandatoryAdInterval = 0;

        // Each key is read only if present. AdRewardInterval and DeleteTowersAtAreaStart stay
        // untouched when missing, while the server and mandatory-ad values are always written
        // below, defaults included.
        if (config["MandatoryUpdateVersion"] != null)
        {
            mandatoryUpdateVersion = config["MandatoryUpdateVersion"].AsInt;
        }

        if (config["NakamaServerIP"] != null)
        {
            nakamaServerIP = config["NakamaServerIP"];
        }

        if (config["NakamaServerPort"] != null)
        {
            nakamaServerPort = config["NakamaServerPort"].AsInt;
        }

        if (config["MandatoryAdInterval"] != null)
        {
            mandatoryAdInterval = config["MandatoryAdInterval"].AsInt;
        }

        // Temporary Reward Time Interval Using Remote Config
        if (config["AdRewardInterval"] != null)
        {
            PlayerPrefsManager.Instance.AdRewardInterval = config["AdRewardInterval"].AsInt;
        }

        // Special Area Towers
        if (config["DeleteTowersAtAreaStart"] != null)
        {
            PlayerPrefsManager.Instance.DeleteTowersAtAreaStart = config["DeleteTowersAtAreaStart"].AsBool;
        }

        Debug.Log("MandatoryUpdateVersion: " + mandatoryUpdateVersion);
        Debug.Log("Mandatory Ad Interval: " + mandatoryAdInterval);
        PlayerPrefsManager.Instance.NakamaServerIP = nakamaServerIP;
        PlayerPrefsManager.Instance.NakamaServerPort = nakamaServerPort;

        PlayerPrefsManager.Instance.MandatoryAdInterval = mandatoryAdInterval;

        Debug.Log("MelneTo: App VersionCode is: " + PlayerPrefsManager.VERSON_CODE);
        // Example: VERSON_CODE 40 with MandatoryUpdateVersion 42 shows the popup and returns true,
        // so no scene is loaded; a version code of 42 or more returns false. Test builds never
        // force an update.
        if (PlayerPrefsManager.VERSON_CODE < mandatoryUpdateVersion && PlayerPrefsManager.MARKET_NAME != PlayerPrefsManager.MarketName.Test)
        {
            UIPopup popup = UIPopup.GetPopup($"UpdatePopup");
            popup.Data.SetButtonsCallbacks(OnUpdateButtonClicked);
            UIPopupManager.ShowPopup(popup, false, false);

            GameAnalytics.NewDesignEvent("UpdateGame:" + PlayerPrefsManager.VERSON_CODE, 1f);
        }
        else
        {
            return false;
        }

        return true;
    }

    void FireBaseCheckForGPS()
    {
        // This runs alongside the config download, and isFirebaseReady stays false if the
        // dependencies cannot be resolved.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
         {
             var dependencyStatus = task.Result;
             if (dependencyStatus == Firebase.DependencyStatus.Available)
             {
                 // Create and hold a reference to your FirebaseApp,
                 // where app is a Firebase.FirebaseApp property of your application class.
                 firebaseApp = Firebase.FirebaseApp.DefaultInstance;
                 isFirebaseReady = true;
                 // Set a flag here to indicate whether Firebase is ready to use by your app.
                 Debug.Log("MelneTo: Firebase is ready to use.");
                 FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventAppOpen);
             }
             else
             {
                 UnityEngine.Debug.LogError(System.String.Format(
                   "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                 // Firebase Unity SDK is not safe to use here.
             }
         });
    }

    public void OnUpdateButtonClicked()
    {
        // The Bazaar market with the CafeBazaar store uses the native intent, while other markets
        // open a store URI. A build matching none of the branches does nothing.
        if (PlayerPrefsManager.MARKET_NAME == PlayerPrefsManager.MarketName.Bazaar && PlayerPrefsManager.STORE == PlayerPrefsManager.StoreEnum.CafeBazaar)
        {
            cafeintent.OpenAPP(Application.identifier);
        }
        else if (PlayerPrefsManager.MARKET_NAME == PlayerPrefsManager.MarketName.Myket)
        {
            Application.OpenURL("myket://download/" + Application.identifier);
        }
        else if (PlayerPrefsManager.MARKET_NAME == PlayerPrefsManager.MarketName.Google_International || PlayerPrefsManager.STORE == PlayerPrefsManager.StoreEnum.Direct)
        {
            Application.OpenURL("market://details?id=" + Application.identifier);
        }
    }
}
