using System.Collections;
using System.Collections.Generic;
using Doozy.Engine.UI;
using GameAnalyticsSDK;
using Google.Play.Common;
using Google.Play.Review;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sends the player to the review flow of whichever store this build targets.
/// </summary>
public class RateUs : MonoBehaviour
{
    private CafeIntent cafeIntent;

    private ReviewManager reviewManager;
    private PlayReviewInfo playReviewInfo;


    // Start is called before the first frame update
    void Start()
    {
        cafeIntent = this.GetComponent<CafeIntent>();
    }


    public void OnYesButtonClicked()
    {
        // Market checks run in order, so the first matching store wins; a build matching none of
        // them only records the analytics event.
        if (PlayerPrefsManager.MARKET_NAME == PlayerPrefsManager.MarketName.Bazaar &&
            PlayerPrefsManager.STORE == PlayerPrefsManager.StoreEnum.CafeBazaar)
        {
            cafeIntent.Like(Application.identifier);
        }
        else if (PlayerPrefsManager.MARKET_NAME == PlayerPrefsManager.MarketName.Myket)
        {
            Application.OpenURL("myket://comment?id=" + Application.identifier);
        }
        else if (PlayerPrefsManager.MARKET_NAME == PlayerPrefsManager.MarketName.Google_International ||
                 PlayerPrefsManager.STORE == PlayerPrefsManager.StoreEnum.Direct)
        {
            StartCoroutine(_RequestReviews());
        }

        GameAnalytics.NewDesignEvent("RateUs:Yes", GameManager.Instance.CurrentLevelNumber);
    }

    public void OnNoButtonClicked()
    {
        GameAnalytics.NewDesignEvent("RateUs:No", GameManager.Instance.CurrentLevelNumber);
    }

    /// <summary>
    /// Coroutine for the Google Play in-app review; each operation must finish before the next step
    /// uses its result.
    /// </summary>
    IEnumerator _RequestReviews()
    {
        Debug.Log("RequestReviews...");
        // Created on every request rather than reused.
        reviewManager = new ReviewManager();

        // Create InAppReview info object
        var requestFlowOperation = reviewManager.RequestReviewFlow();
        yield return requestFlowOperation;
        if (requestFlowOperation.Error != ReviewErrorCode.NoError)
        {
            Debug.Log("Request Reviews Error: " + requestFlowOperation.Error);
            yield break;
        }
        Debug.Log("Request Reviews No Error. Requesting Flow Operation");

        // The review info from a request is used for one launch, then cleared after it.
        playReviewInfo = requestFlowOperation.GetResult();

        // Launch PopUp
        var launchFlowOperation = reviewManager.LaunchReviewFlow(playReviewInfo);
        yield return launchFlowOperation;
        playReviewInfo = null; // Reset the object
        if (launchFlowOperation.Error != ReviewErrorCode.NoError)
        {
            Debug.Log("Flow Operation Error: " + launchFlowOperation.Error);
            yield break;
        }
        // The flow has finished. The API does not indicate whether the user
        // reviewed or not, or even whether the review dialog was shown. Thus, no
        // matter the result, we continue our app flow.
    }
}
