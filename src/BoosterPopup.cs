/*
 * Shows a purchase popup for the booster named by UIManager.Instance.CurrentBooster and lets the
 * player activate it by watching an ad, by paying gems or, on first use, for free. Awake wires the
 * button handlers and currency texts once. Each enable starts a coroutine that animates the
 * booster bar and then refreshes the booster timer and ad-reward cooldown every second until
 * disable. Watched ads return through onAdReward, which advances a persisted five-step counter,
 * grants gems on the fifth view and activates the booster through ActiveBooster, as the other two
 * buttons do.
 */
using System.Collections;
using System.Collections.Generic;
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.UI;
using RTLTMPro;
using TMPro;

public class BoosterPopup : MonoBehaviour
{
    public UIPopup thisPopup;

    public RTLTextMeshPro boosterPopupTimer;
    public RTLTextMeshPro boosterPopupTitle;
    public RTLTextMeshPro boosterPopupDescription;
    public RTLTextMeshPro gemAmountText;
    public RTLTextMeshPro coinAmountText;
    public RTLTextMeshPro gemCostText;
    public Image boosterPopupProgressBar;
    public Image adRewardProgress;
    public Button freeBoosterBtn;
    public Button showAdBtn;
    public Button payGemBtn;
    public RTLTextMeshPro showAdBtnDescription;
    public RTLTextMeshPro adRewardDesc;
    public RTLTextMeshPro adRewardTimer;

    /// <summary>
    /// Handlers are held as fields so Awake can pass them to the popup as one array.
    /// </summary>
    private UnityEngine.Events.UnityAction AdButtonClickEvent;
    private UnityEngine.Events.UnityAction PayGemButtonClickEvent;
    private UnityEngine.Events.UnityAction FreeBoosterClickEvent;

    /// <summary>
    /// Handle to the timer coroutine, kept so OnDisable can stop it; each StartTimer call replaces
    /// it with the newest coroutine.
    /// </summary>
    private Coroutine mainCoroutine;

    /// <summary>
    /// Seconds left before ad views count toward the reward again. It is seeded from a persisted
    /// end timestamp when the timer coroutine starts, then lowered by one per loop tick, and
    /// onAdReward resets it to AdRewardInterval when a reward is granted.
    /// </summary>
    private int adRewardTimeRemaining;

    private void Awake()
    {
        AdButtonClickEvent = OnAdButtonClicked;
        PayGemButtonClickEvent = OnPayGemButtonClicked;
        FreeBoosterClickEvent = OnFreeBoosterButtonClicked;

        // These subscriptions are removed only in OnDestroy, so the currency texts keep updating
        // while the popup is disabled.
        GameManager.Instance.GemAmountChangedEvent += UpdateGemAmount;
        GameManager.Instance.CoinAmountChangedEvent += UpdateCoinAmount;

        coinAmountText.text = GameManager.Instance.NumberToDisplayText(GameManager.Instance.CoinAmount);
        gemAmountText.text = GameManager.Instance.NumberToDisplayText(GameManager.Instance.GemAmount);
        gemCostText.text = "x" + PlayerPrefsManager.Instance.BoosterGemPrice.ToString();

        // The callbacks go in as one array in the order ad, gem payment, free booster.
        thisPopup.Data.SetButtonsCallbacks(new UnityEngine.Events.UnityAction[] { AdButtonClickEvent, PayGemButtonClickEvent, FreeBoosterClickEvent });

        switch (UIManager.Instance.CurrentBooster)
        {
            case UIManager.BoosterType.AutoMerge:
                boosterPopupTitle.text = I2.Loc.ScriptLocalization.Auto_Merge;
                boosterPopupDescription.text = I2.Loc.ScriptLocalization.Auto_Merge_popup_desc;

                // On first use only the free button is offered; OnFreeBoosterButtonClicked clears
                // this flag and shows the ad and gem buttons again.
                if (PlayerPrefsManager.Instance.AutoMergeFirstTime)
                {
                    freeBoosterBtn.gameObject.SetActive(true);
                    payGemBtn.gameObject.SetActive(false);
                    showAdBtn.gameObject.SetActive(false);
                    showAdBtnDescription.gameObject.SetActive(false);
                }
                break;
            case UIManager.BoosterType.Attack2x:
                boosterPopupTitle.text = I2.Loc.ScriptLocalization.Attack_2x_popup_title;
                boosterPopupDescription.text = I2.Loc.ScriptLocalization.Attack_2x_popup_desc;

                if (PlayerPrefsManager.Instance.Attack2xFirstTime)
                {
                    freeBoosterBtn.gameObject.SetActive(true);
                    payGemBtn.gameObject.SetActive(false);
                    showAdBtn.gameObject.SetActive(false);
                    showAdBtnDescription.gameObject.SetActive(false);
                }
                break;
            // Energy2x has no first-time check, so its buttons keep whatever active state they
            // already have.
            case UIManager.BoosterType.Energy2x:
                boosterPopupTitle.text = I2.Loc.ScriptLocalization.Energy_2x_popup_title;
                boosterPopupDescription.text = I2.Loc.ScriptLocalization.Energy_2x_popup_desc;
                break;
            default:
                break;
        }
    }

    private void OnEnable()
    {
        // Runs on every activation, so reopening the popup replays the bar animation and re-reads
        // the cooldown from its stored timestamp.
        StartTimer();
    }

    private void OnDestroy()
    {
        GameManager.Instance.GemAmountChangedEvent -= UpdateGemAmount;
        GameManager.Instance.CoinAmountChangedEvent -= UpdateCoinAmount;
    }

    private void OnDisable()
    {
        if (mainCoroutine != null)
            StopCoroutine(mainCoroutine);
    }

    public void StartTimer()
    {
        mainCoroutine = StartCoroutine(_StartTimer());
    }

    /// <summary>
    /// Runs in two phases: a short fill animation of the booster bar, then an endless one-second
    /// loop that mirrors the live booster time and counts down the ad cooldown.
    /// </summary>
    private IEnumerator _StartTimer()
    {
        float timeRemaining;
        float totalTime;
        switch (UIManager.Instance.CurrentBooster)
        {
            case UIManager.BoosterType.AutoMerge:
                timeRemaining = UIManager.Instance.autoMergeTimeRemaining;
                // All three boosters use a 900-second base interval; the default case uses 1 so
                // the later divisions stay defined.
                totalTime = 900f;

                adRewardTimeRemaining = PlayerPrefsManager.Instance.AutoMergeAdRewardEndTimestamp - UIHelper.GetCurrentTimestamp();
                // The ad counter runs from 0 to 5, so each view fills a fifth of the bar; three
                // views give 0.6.
                adRewardProgress.fillAmount = PlayerPrefsManager.Instance.AutoMergeAdProgress * 0.2f;
                break;

            case UIManager.BoosterType.Attack2x:
                timeRemaining = UIManager.Instance.attack2xTimeRemaining;
                totalTime = 900f;

                adRewardTimeRemaining = PlayerPrefsManager.Instance.Attack2xAdRewardEndTimestamp - UIHelper.GetCurrentTimestamp();
                adRewardProgress.fillAmount = PlayerPrefsManager.Instance.Attack2xAdProgress * 0.2f;
                break;

            case UIManager.BoosterType.Energy2x:
                timeRemaining = UIManager.Instance.energy2xTimeRemaining;
                totalTime = 900f;

                adRewardTimeRemaining = PlayerPrefsManager.Instance.Energy2xAdRewardEndTimestamp - UIHelper.GetCurrentTimestamp();
                adRewardProgress.fillAmount = PlayerPrefsManager.Instance.Energy2xAdProgress * 0.2f;
                break;
            default:
                timeRemaining = 0;
                totalTime = 1;

                adRewardTimeRemaining = 0;
                break;
        }

        // previousInterval rounds the remaining time up to a whole number of intervals, and
        // fraction comes out as 100 per interval. For 1200 seconds left: Ceil(1200 / 900) = 2,
        // previousInterval = 1800, fraction = 1800 / 9 = 200.
        int previousInterval = (int)(totalTime * Mathf.Ceil(timeRemaining / totalTime));
        float fraction = previousInterval / (totalTime / 100f);
        // A full bar stands for four base intervals, 3600 seconds, both here and in the loop
        // below.
        totalTime *= 4;

        if (timeRemaining > 0)
        {
            boosterPopupTimer.gameObject.SetActive(true);
            boosterPopupTimer.text = UIManager.Instance.GetTimeString(timeRemaining);
        }
        else
            boosterPopupTimer.gameObject.SetActive(false);

        float progress = 0;
        // Steps the bar up by fraction every 0.05 seconds and stops one step short. With 1200 left
        // and fraction 200 it draws 0, 200, 400, 600 and 800 out of 3600, then the line after the
        // loop snaps to 1200 / 3600. Since fraction is 100 per 900-second interval, this takes at
        // most eight steps, about 0.4 seconds, and is skipped when no time is left.
        while (progress < timeRemaining - fraction)
        {
            boosterPopupProgressBar.fillAmount = progress / totalTime;

            progress += fraction;
            yield return new WaitForSeconds(0.05f);
        }
        boosterPopupProgressBar.fillAmount = timeRemaining / totalTime;

        // Re-reads the booster time from UIManager each second so changes made there show up;
        // totalTime stays at 3600 unless the booster type is unknown.
        while (true)
        {
            switch (UIManager.Instance.CurrentBooster)
            {
                case UIManager.BoosterType.AutoMerge:
                    timeRemaining = UIManager.Instance.autoMergeTimeRemaining;
                    break;

                case UIManager.BoosterType.Attack2x:
                    timeRemaining = UIManager.Instance.attack2xTimeRemaining;
                    break;

                case UIManager.BoosterType.Energy2x:
                    timeRemaining = UIManager.Instance.energy2xTimeRemaining;
                    break;
                default:
                    timeRemaining = 0;
                    totalTime = 1;
                    break;
            }

            if (timeRemaining > 0)
            {
                boosterPopupTimer.text = UIManager.Instance.GetTimeString(timeRemaining);
                boosterPopupTimer.gameObject.SetActive(true);
            }
            else
                boosterPopupTimer.gameObject.SetActive(false);

            boosterPopupProgressBar.fillAmount = timeRemaining / totalTime;

            // The cooldown is decremented locally once per tick rather than recomputed from the
            // timestamp, so it follows the coroutine's one-second waits. While it runs, the timer
            // replaces the reward description.
            if (adRewardTimeRemaining > 0)
            {
                adRewardTimer.text = UIManager.Instance.GetTimeString(adRewardTimeRemaining);
                adRewardDesc.gameObject.SetActive(false);
                adRewardTimer.gameObject.SetActive(true);

                adRewardTimeRemaining--;
            }
            else
            {
                adRewardDesc.gameObject.SetActive(true);
                adRewardTimer.gameObject.SetActive(false);
            }

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Callback given to AdManager.ShowAd; it switches on the reward type, not on CurrentBooster,
    /// and its cases differ only in which persisted counter and timestamp they use. A view advances
    /// the counter only when no cooldown is running. On reaching 5, the counter and bar reset, a
    /// cooldown of AdRewardInterval seconds starts in memory and as a persisted end timestamp, and
    /// 50 gems are granted. Example: counter at 4 with no cooldown becomes 5, then 0, and the gem
    /// notice shows. The booster is activated either way.
    /// </summary>
    void onAdReward(AdManager.RewardType rewardType)
    {
        Debug.Log("OnAdReward: RewardType: " + rewardType.ToString());
        switch (rewardType)
        {
            case AdManager.RewardType.AutoMerge:
                if (adRewardTimeRemaining <= 0)
                {
                    PlayerPrefsManager.Instance.AutoMergeAdProgress++;
                    adRewardProgress.fillAmount += 0.2f;
                }

                if (PlayerPrefsManager.Instance.AutoMergeAdProgress >= 5)
                {
                    PlayerPrefsManager.Instance.AutoMergeAdProgress = 0;
                    adRewardProgress.fillAmount = 0;
                    adRewardTimeRemaining = PlayerPrefsManager.Instance.AdRewardInterval;
                    PlayerPrefsManager.Instance.AutoMergeAdRewardEndTimestamp = UIHelper.GetCurrentTimestamp() + PlayerPrefsManager.Instance.AdRewardInterval;

                    GameManager.Instance.AddGem(50, "Reward", "Ad");

                    ShowAdRewardPopup();
                }

                ActiveBooster(false);
                break;

            case AdManager.RewardType.Attack2x:
                if (adRewardTimeRemaining <= 0)
                {
                    PlayerPrefsManager.Instance.Attack2xAdProgress++;
                    adRewardProgress.fillAmount += 0.2f;
                }

                if (PlayerPrefsManager.Instance.Attack2xAdProgress >= 5)
                {
                    PlayerPrefsManager.Instance.Attack2xAdProgress = 0;
                    adRewardProgress.fillAmount = 0;
                    adRewardTimeRemaining = PlayerPrefsManager.Instance.AdRewardInterval;
                    PlayerPrefsManager.Instance.Attack2xAdRewardEndTimestamp = UIHelper.GetCurrentTimestamp() + PlayerPrefsManager.Instance.AdRewardInterval;

                    GameManager.Instance.AddGem(50, "Reward", "Ad");

                    ShowAdRewardPopup();
                }

                ActiveBooster(false);
                break;

            case AdManager.RewardType.Energy2x:
                if (adRewardTimeRemaining <= 0)
                {
                    PlayerPrefsManager.Instance.Energy2xAdProgress++;
                    adRewardProgress.fillAmount += 0.2f;
                }

                if (PlayerPrefsManager.Instance.Energy2xAdProgress >= 5)
                {
                    PlayerPrefsManager.Instance.Energy2xAdProgress = 0;
                    adRewardProgress.fillAmount = 0;
                    adRewardTimeRemaining = PlayerPrefsManager.Instance.AdRewardInterval;
                    PlayerPrefsManager.Instance.Energy2xAdRewardEndTimestamp = UIHelper.GetCurrentTimestamp() + PlayerPrefsManager.Instance.AdRewardInterval;

                    GameManager.Instance.AddGem(50, "Reward", "Ad");

                    ShowAdRewardPopup();
                }

                ActiveBooster(false);
                break;
            default:
                break;
        }
    }

    public void OnAdButtonClicked()
    {
        if (UIManager.Instance.IsBoosterFull(UIManager.Instance.CurrentBooster) == false)
        {
            // Stays Default if CurrentBooster matches none of the three boosters.
            AdManager.RewardType rewardType = AdManager.RewardType.Default;

            switch (UIManager.Instance.CurrentBooster)
            {
                case UIManager.BoosterType.AutoMerge: rewardType = AdManager.RewardType.AutoMerge; break;
                case UIManager.BoosterType.Attack2x: rewardType = AdManager.RewardType.Attack2x; break;
                case UIManager.BoosterType.Energy2x: rewardType = AdManager.RewardType.Energy2x; break;
                default: break;
            }

            AdManager.Instance.ShowAd(onAdReward, rewardType);
        }
        else
        {
            UIHelper.Notify(I2.Loc.ScriptLocalization.Your_booster_is_full, UIHelper.PopupMode.WithSlideUp);
        }
    }

    public void OnPayGemButtonClicked()
    {
        // Unlike the ad button, a full booster makes this do nothing, with no notice.
        if (UIManager.Instance.IsBoosterFull(UIManager.Instance.CurrentBooster) == false)
        {
            // The balance is only compared with the price here; ActiveBooster(true) passes
            // decreaseGem on to UIManager. When the balance is short, the buy-gem offer opens
            // instead.
            if (GameManager.Instance.GemAmount >= PlayerPrefsManager.Instance.BoosterGemPrice)
            {
                ActiveBooster(true);
            }
            else
            {
                UIManager.Instance.ShowBuyGemOfferPopup();
            }
        }
    }

    /// <summary>
    /// Clears the first-time flag so Awake will not offer the free button again, restores the
    /// buttons hidden for first use, and activates at the free multiplier without checking
    /// IsBoosterFull. Energy2x has no flag, so for it only the buttons and activation change.
    /// </summary>
    public void OnFreeBoosterButtonClicked()
    {
        if (UIManager.Instance.CurrentBooster == UIManager.BoosterType.Attack2x)
        {
            PlayerPrefsManager.Instance.Attack2xFirstTime = false;
        }
        else if (UIManager.Instance.CurrentBooster == UIManager.BoosterType.AutoMerge)
        {
            PlayerPrefsManager.Instance.AutoMergeFirstTime = false;
        }
        freeBoosterBtn.gameObject.SetActive(false);
        payGemBtn.gameObject.SetActive(true);
        showAdBtn.gameObject.SetActive(true);
        showAdBtnDescription.gameObject.SetActive(true);


        ActiveBooster(false, true);
    }

    private void ActiveBooster(bool decreaseGem, bool isFreeBooster = false)
    {
        // Maps the payment route to a duration multiplier for UIManager: gems give 4, an ad 1, and
        // the free booster 0.33, which overrides either of the others.
        float timePercentage = decreaseGem ? 4 : 1;
        timePercentage = isFreeBooster ? 0.33f : timePercentage;

        switch (UIManager.Instance.CurrentBooster)
        {
            case UIManager.BoosterType.AutoMerge:
                UIManager.Instance.ActiveAutoMerge(decreaseGem, gemAmountText, timePercentage);
                break;

            case UIManager.BoosterType.Attack2x:
                UIManager.Instance.Active2xAttack(decreaseGem, gemAmountText, timePercentage);
                break;

            case UIManager.BoosterType.Energy2x:
                UIManager.Instance.Active2xEnergy(decreaseGem, gemAmountText, timePercentage);
                break;
            default:
                break;
        }
    }

    public void SetParent()
    {
        thisPopup.transform.SetParent(MasterCanvasUIManager.Instance.mainView.transform);
    }

    void UpdateGemAmount()
    {
        gemAmountText.text = GameManager.Instance.GemAmountStr;
    }

    void UpdateCoinAmount()
    {
        coinAmountText.text = GameManager.Instance.CoinAmountStr;
    }

    void ShowAdRewardPopup()
    {
        // Builds the 50-gem reward notice from the popup registered as "IconMessagePopup", which
        // must carry a PopupIconText component.
        UIPopup notification = UIPopup.GetPopup("IconMessagePopup");
        notification.GetComponent<PopupIconText>().showFX = true;

        notification.Data.SetLabelsTexts(I2.Loc.ScriptLocalization.Reward, I2.Loc.ScriptLocalization.You_got_50_gems);
        notification.Data.SetImagesSprites(UIManager.Instance.gemPackSprite);
        // SetNativeSize sizes the image to its sprite first, then the scale doubles it on screen.
        notification.Data.Images[0].SetNativeSize();
        notification.Data.Images[0].transform.localScale *= 2;

        UIPopupManager.ShowPopup(notification, false, false);
    }
}
