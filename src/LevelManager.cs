/*
 * Keeps one manager alive across scenes to run scene transitions, track total play time and record
 * pause timestamps. Transitions use a fader panel, a splash image and a progress bar.
 * SceneFaderInOut or SceneFaderOnlyOut start a coroutine that loads the scene asynchronously. When
 * any scene other than Loader finishes loading, the sceneLoaded callback hides the splash and
 * plays the fade-out. Play time is read from PlayerPrefsManager in Start and added to every frame.
 * It is saved on pause and at each newly reached whole minute, which is also sent as a timed
 * analytics event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

using RTLTMPro;

public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance;

    public GameObject sceneFaderPanel;
    public Image splashImage;
    public Image progressBar;
    public RTLTextMeshPro progressText;

    [HideInInspector] public bool specialOfferPopupIsShown = false;

    AsyncOperation loadingOperation;

    float userPlayedTime;
    int appsFlyerSentMinutes;

    [HideInInspector]
    public string metrixUserID = "";

    [HideInInspector]
    public bool checkForIdle = false;

    void Awake()
    {
        // A later copy of this object destroys itself, so Instance and its serialized UI
        // references stay those of the first one.
        MakeSingleton();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }
    
    void OnApplicationPause(bool pause)
    {
        Debug.Log("==> LevelManager OnApplicationPause: " + pause);
        if (pause == true)
        {
            // Whole seconds since the Unix epoch in UTC, cast to int. It is saved together with
            // the played seconds before the app goes to the background.
            int timestamp = (int)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
            PlayerPrefsManager.Instance.GamePausedTimestamp = timestamp;
            PlayerPrefsManager.Instance.UserPlayedSec = (int)userPlayedTime;
        }
        else
        {
            // This is set on every resume, and nothing in this class clears it.
            checkForIdle = true;
        }
    }

    void OnApplicationQuit()
    {
        int timestamp = (int)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
        PlayerPrefsManager.Instance.GamePausedTimestamp = timestamp;
    }

    void Start()
    {
        if (PlayerPrefsManager.PUBLISHER != PlayerPrefsManager.PublisherEnum.Telrodex)
        {
            ir.metrix.unity.Metrix.SetUserIdListener(MetrixUserIdListener);
            ir.metrix.unity.Metrix.NewEvent("pmxez");
            ir.metrix.unity.Metrix.SetStore(PlayerPrefsManager.MARKET_NAME.ToString());
        }

        userPlayedTime = PlayerPrefsManager.Instance.UserPlayedSec;
        appsFlyerSentMinutes = PlayerPrefsManager.Instance.AppsFlyerSentMinutes;
    }

    void Update()
    {
        // Once a count above 59 minutes has been reported, Update returns at once. From then on
        // play time is no longer accumulated or saved here.
        if (appsFlyerSentMinutes > 59)
        {
            return;
        }

        userPlayedTime += Time.deltaTime;
        // The check runs only every 100 frames. Example: userPlayedTime of 185 s gives 3 whole
        // minutes. If 2 was the last count, 3 is saved with the seconds and sent as "3". A jump of
        // several minutes between checks sends only the latest count.
        if (Time.frameCount % 100 == 0)
        {
            if (((int)userPlayedTime / 60) > appsFlyerSentMinutes)
            {
                appsFlyerSentMinutes = (int)userPlayedTime / 60;
                PlayerPrefsManager.Instance.AppsFlyerSentMinutes = appsFlyerSentMinutes;
                PlayerPrefsManager.Instance.UserPlayedSec = (int)userPlayedTime;
                AppsFlyerManager.NewTimeEvent(appsFlyerSentMinutes.ToString());
            }
        }
    }

    void MetrixUserIdListener(string metrixUserId)
    {
        metrixUserID = metrixUserId;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    void MakeSingleton()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    System.Collections.IEnumerator _SceneFaderInOut(string level)
    {
        // The canvas camera is set again because Camera.main may now be the camera of a different
        // scene.
        sceneFaderPanel.GetComponentInParent<Canvas>().worldCamera = Camera.main;
        sceneFaderPanel.SetActive(true);
        sceneFaderPanel.GetComponent<Animator>().SetTrigger("FadeIn");

        // This gives the FadeIn animation time to cover the screen before the splash takes its
        // place.
        yield return new WaitForSeconds(0.8f);

        splashImage.gameObject.SetActive(true);

        sceneFaderPanel.SetActive(false);

        yield return new WaitForSeconds(0.2f);

        loadingOperation = SceneManager.LoadSceneAsync(level);

        while (!loadingOperation.isDone)
        {
            yield return new WaitForSeconds(0.1f);

            // Async loading progress stays at 0.9 until activation, so dividing by 0.9 lets the
            // bar reach full. For example, 0.45 shows 50%, and Clamp01 caps the final 1.0 at 100%.
            float progress = Mathf.Clamp01(loadingOperation.progress / 0.9f);

            progressBar.fillAmount = progress;
            progressText.text = Mathf.Round(progress * 100).ToString() + "%";


        }
    }

    System.Collections.IEnumerator _SceneFaderOnlyOut(string level)
    {
        sceneFaderPanel.GetComponentInParent<Canvas>().worldCamera = Camera.main;

        // Same as the in-out path but without the fade-in, so the splash appears at once.
        splashImage.gameObject.SetActive(true);

        sceneFaderPanel.SetActive(false);

        yield return new WaitForSeconds(0.2f);

        loadingOperation = SceneManager.LoadSceneAsync(level);

        while (!loadingOperation.isDone)
        {
            yield return new WaitForSeconds(0.1f);

            float progress = Mathf.Clamp01(loadingOperation.progress / 0.9f);

            progressBar.fillAmount = progress;
            progressText.text = Mathf.Round(progress * 100).ToString() + "%";


        }
    }

    public void SceneFaderInOut(string level)
    {
        StartCoroutine(_SceneFaderInOut(level));
    }

    public void SceneFaderOnlyOut(string level)
    {
        StartCoroutine(_SceneFaderOnlyOut(level));
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        Debug.Log("Loading of scene finished: " + scene.name);
        // The Loader scene gets no fade-out here, so the fader and splash are left as they are.
        if(scene.name == "Loader")
            return;
            
        // Camera.main now belongs to the newly loaded scene.
        sceneFaderPanel.GetComponentInParent<Canvas>().worldCamera = Camera.main;
        sceneFaderPanel.SetActive(true);
        splashImage.gameObject.SetActive(false);
        sceneFaderPanel.GetComponent<Animator>().SetTrigger("FadeOut");
    }
}
