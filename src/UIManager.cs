/*
 * Drives the main game HUD: it restores the timed boosters (auto-merge, 2x attack, 2x energy) from
 * stored Unix end timestamps, runs their countdowns along with the free chest, special offer and
 * mandatory-ad timers, and shows or locks HUD items by the current level number. Init turns the
 * stored end timestamps into remaining seconds. The _Timer coroutine counts each running timer
 * down once per second and resets its HUD pieces when it reaches zero. The Active* methods extend
 * a timer and write the new end timestamp back so a later Init can restore it. Popups are fetched
 * by name through Doozy's UIPopupManager, and the booster or offer kind is recorded first so the
 * popup can read it through the public properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Doozy.Engine;
using UnityEngine.UI;
using UnityEngine.Events;
using Doozy.Engine.Nody;
using Doozy.Engine.UI;
using RTLTMPro;
using I2.Loc;
using GameAnalyticsSDK;
using DG.Tweening;
using EasyMobile;

/// <summary>
/// Scene singleton that owns the booster, offer and menu state. Almost every HUD object it touches
/// lives on MasterCanvasUIManager.Instance.
/// </summary>
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake by the first instance only; a later instance leaves it pointing at the
    /// first.
    /// </summary>
    public static UIManager Instance;

    public Sprite gemPackSprite;

    public Sprite coinPackSprite;

    public Sprite energySprite;

    public Sprite gemSprite;

    public Sprite coinSprite;

    public Sprite attack2xSprite;

    public Sprite energy2xSprite;

    public Sprite energySpecialOfferSprite;

    public Sprite autoMergeSprite;

    public Sprite basicChestSprite;

    public Sprite powerChestSprite;

    public Sprite ultraChestSprite;

    public GameObject shopSpecialOfferBoxPrefab;

    public Sprite generalLevelBox, greenLevelBox, redLevelBox, blueLevelBox, brownLevelBox, grayLevelBox;

    public GameObject openMenu, closeMenu;

    public Sprite activeDailyReward;
    public Sprite inactiveDailyReward;

    /// <summary>
    /// AutoMerge, Attack2x and Energy2x are the timed boosters that IsBoosterFull checks.
    /// ReduceBossHealth and LevelFail only tell a popup which mode it was opened in.
    /// </summary>
    public enum BoosterType
    {
        AutoMerge,
        Attack2x,
        Energy2x,
        ReduceBossHealth,
        LevelFail
    }

    /// <summary>
    /// Picked at random in ShowLevelFailSpecialOffer and read by the level-fail popup through
    /// FailLevelSpecialOffer.
    /// </summary>
    public enum FailLevelSpecialOfferType
    {
        Energy,
        AutoMerge,
        Attack2x,
        Energy2x,
        Coin
    }

    /// <summary>
    /// Seconds left on auto-merge. Init derives it from the stored end timestamp and clamps it at
    /// 0, _Timer decrements it, and ActiveAutoMerge extends it.
    /// </summary>
    [HideInInspector]
    public int autoMergeTimeRemaining;
    [HideInInspector]
    public int attack2xTimeRemaining;
    [HideInInspector]
    public int energy2xTimeRemaining;
    /// <summary>
    /// Seconds until showMandatoryAd is raised. It starts at the stored interval and is restarted
    /// by ResetMandatoryAdTimeRemaining.
    /// </summary>
    [HideInInspector]
    public int mandatoryAdTimeRemaining;
    /// <summary>
    /// The *IsRunning flags decide whether _Timer processes a timer on a tick. InitLevel clears the
    /// booster flags on levels where the booster is locked, so those countdowns freeze there.
    /// </summary>
    [HideInInspector]
    public bool autoMergeTimeIsRunning;
    [HideInInspector]
    public bool attack2xTimeIsRunning;
    [HideInInspector]
    public bool energy2xTimeIsRunning;
    [HideInInspector]
    public bool mandatoryAdTimeIsRunning;
    [HideInInspector]
    public int freeChestTimeRemaining;
    [HideInInspector]
    public bool freeChestTimeIsRunning;
    /// <summary>
    /// When true and specialOfferTimeRemaining is 0, the next tick asks SpecialOfferManager for the
    /// lowest remaining offer time.
    /// </summary>
    [HideInInspector]
    public bool specialofferTimeIsRunnig;
    [HideInInspector]
    public int specialOfferTimeRemaining;
    /// <summary>
    /// Cached so the endless timer loop reuses one wait object instead of allocating one per
    /// second.
    /// </summary>
    [HideInInspector]
    public WaitForSeconds oneSecondDelay;
    /// <summary>
    /// Set to true whenever the mandatory-ad countdown sits at 0. This class never sets it back to
    /// false; ResetMandatoryAdTimeRemaining only restarts the countdown.
    /// </summary>
    [HideInInspector]
    public bool showMandatoryAd;

    /// <summary>
    /// Kept in fields because button callbacks hide them later. settingsPopup must have been shown
    /// by ShowSettingsPopup before ChangeUsernameInSettingsPopup can use it.
    /// </summary>
    UIPopup boosterPopup, gemOfferPopup, exitPopup, settingsPopup;
    /// <summary>
    /// Starts true (menu hidden). ToggleMenuShow flips it and CloseMenu forces it back to true.
    /// </summary>
    bool isMenuHide = true;
    /// <summary>
    /// Written by every popup-opening method before the popup is shown. The Active* methods also
    /// use it as the analytics item id.
    /// </summary>
    BoosterType currentBooster;
    FailLevelSpecialOfferType failLevelSpecialOffer;
    /// <summary>
    /// Indexed directly by SpecialOffer.ID, so IDs must fall in 0..49. It marks offers whose popup
    /// CheckForSpecialOffer already showed, so ShowSpecialOfferPopups skips them. It lives in
    /// memory only.
    /// </summary>
    bool[] isSpecialOfferPopupShown;
    public BoosterType CurrentBooster
    {
        get
        {
            return currentBooster;
        }
    }

    public FailLevelSpecialOfferType FailLevelSpecialOffer
    {
        get
        {
            return failLevelSpecialOffer;
        }
    }

    Animator energy2xAnim, attack2xAnim, autoMergeAnim;

    /// <summary>
    /// Reads the three booster animators from MasterCanvasUIManager, so that singleton must already
    /// be assigned when this Awake runs.
    /// </summary>
    void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }

        // special offer popup count can modify in future.
        // assume that player can buy all special offer
        isSpecialOfferPopupShown = new bool[50];
        // One WaitForSeconds object, reused by every tick of _Timer.
        oneSecondDelay = new WaitForSeconds(1.0f);
        energy2xAnim = MasterCanvasUIManager.Instance.energy2xImage.GetComponent<Animator>();
        attack2xAnim = MasterCanvasUIManager.Instance.attack2xImage.GetComponent<Animator>();
        autoMergeAnim = MasterCanvasUIManager.Instance.autoMergeImage.GetComponent<Animator>();
    }


    /// <summary>
    /// On resume, remaining times are rebuilt from the stored timestamps and the level gating is
    /// reapplied. Time that passed while the app was in the background is therefore subtracted even
    /// though the coroutine was not ticking.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        Debug.Log("==> UIManager OnApplicationPause: " + pause);

        if (!pause)
        {
            Init();
            InitLevel();
        }
    }

    /// <summary>
    /// Order matters here. The mandatory-ad countdown is seeded first, Init fills the other timers,
    /// and only then does the single _Timer loop start. Special offers and the fire/ice button
    /// states are restored afterwards.
    /// </summary>
    void Start()
    {
        mandatoryAdTimeRemaining = PlayerPrefsManager.Instance.MandatoryAdInterval;
        Init();
        // This is the only place _Timer is started, so exactly one countdown loop runs per
        // instance.
        StartCoroutine(_Timer());
        ShowSpecialOfferPopups();
        CheckForActiveBoostersAtGameStart();
    }

    /// <summary>
    /// The back key opens the quit dialog only when the main view is showing, no popup is queued
    /// and play is not paused. This stops it from stacking on other dialogs.
    /// </summary>
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape) && UIView.IsViewVisible("General", "Main") && UIPopupManager.QueueIsEmpty && !GameManager.Instance.IsPlayPaused)
        {
            ShowExitPopup();
        }
    }

    /// <summary>
    /// Remaining time is the stored end timestamp minus now, clamped at 0. For example, an end
    /// timestamp 600 s in the future gives 600, and one 50 s in the past gives 0. Init also resets
    /// the gameplay multipliers to match. It does not start the booster countdowns; InitLevel
    /// decides that.
    /// </summary>
    void Init()
    {
        Debug.Log("===> Init()");

        // Current Unix time in whole seconds. TotalSeconds is truncated by the int cast.
        int currentTimestamp = (int)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;

        autoMergeTimeRemaining = PlayerPrefsManager.Instance.AutoMergeEndTimestamp - currentTimestamp;
        attack2xTimeRemaining = PlayerPrefsManager.Instance.Attack2xEndTimestamp - currentTimestamp;
        energy2xTimeRemaining = PlayerPrefsManager.Instance.Energy2xEndTimestamp - currentTimestamp;

        autoMergeTimeRemaining = autoMergeTimeRemaining < 0 ? 0 : autoMergeTimeRemaining;
        attack2xTimeRemaining = attack2xTimeRemaining < 0 ? 0 : attack2xTimeRemaining;
        energy2xTimeRemaining = energy2xTimeRemaining < 0 ? 0 : energy2xTimeRemaining;

        GameManager.Instance.AutoMerge = autoMergeTimeRemaining > 0 ? true : false;
        // Attack and energy multipliers are set purely from whether time remains, so an expired
        // booster is switched off even if it was on before the pause.
        Enable2xAttackSpeed(attack2xTimeRemaining > 0 ? true : false);
        Enable2xEnergy(energy2xTimeRemaining > 0 ? true : false);

        // An interval of 0 or less leaves the mandatory-ad countdown off. This method never turns
        // it off once it is on.
        if (PlayerPrefsManager.Instance.MandatoryAdInterval > 0)
        {
            mandatoryAdTimeIsRunning = true;
        }
        // Forced on so that the next tick, with specialOfferTimeRemaining at 0, refreshes the
        // offer time from SpecialOfferManager.
        specialofferTimeIsRunnig = true;
        ComputeFreeChestTimeRemaining();

        // The tower lock image stays visible while the current area is below 6.
        MasterCanvasUIManager.Instance.BreakTowerLockImage.gameObject.SetActive(
            GameManager.Instance.CurrentArea < 6);
    }

    /// <summary>
    /// Endless once-per-second loop. Each running timer first shows its current value and then
    /// decrements it. When it is already at 0, the loop restores that feature's idle HUD state and
    /// stops processing that timer until something sets its flag again.
    /// </summary>
    IEnumerator _Timer()
    {
        Debug.Log("===> _Timer()");

        while (true)
        {
            // When the countdown ends, the free chest button comes back. Its hint is shown only if
            // the shop button is visible in the hierarchy.
            if (freeChestTimeIsRunning)
            {
                if (freeChestTimeRemaining > 0)
                {
                    MasterCanvasUIManager.Instance.textFreeChestRemainingTime.text =
                        GetTimeString(freeChestTimeRemaining);
                    freeChestTimeRemaining -= 1;
                }
                else
                {
                    MasterCanvasUIManager.Instance.buttonFreeChest.gameObject.SetActive(true);
                    MasterCanvasUIManager.Instance.freeChestHint.SetActive(
                        MasterCanvasUIManager.Instance.shopViewButton.gameObject.activeInHierarchy);
                    MasterCanvasUIManager.Instance.freeChestTimerBox.SetActive(false);
                    freeChestTimeRemaining = 0;
                    freeChestTimeIsRunning = false;
                }
            }

            if (autoMergeTimeIsRunning)
            {
                if (autoMergeTimeRemaining > 0)
                {
                    MasterCanvasUIManager.Instance.autoMergeTimerText.text = GetTimeString(autoMergeTimeRemaining);
                    // The bar treats one hour as full. For example, 900 s (one 15-minute purchase)
                    // fills 0.25. IsBoosterFull blocks buying above 2700 s, so with multiplier 1 a
                    // purchase tops out at 3600 s, a fill of 1.0.
                    MasterCanvasUIManager.Instance.autoMergeTimerProgress.fillAmount = (float)autoMergeTimeRemaining / 3600;
                    autoMergeTimeRemaining -= 1; 
                }
                else
                {
                    // On expiry the gameplay effect is turned off, and the buy bubble replaces the
                    // timer image.
                    GameManager.Instance.AutoMerge = false;
                    MasterCanvasUIManager.Instance.autoMergeBubbleImage.gameObject.SetActive(true);
                    MasterCanvasUIManager.Instance.autoMergeTimerImage.gameObject.SetActive(false);
                    // The animator follows the timer image's visibility, which was just hidden, so
                    // this stops the active animation.
                    autoMergeAnim.SetBool("Active", MasterCanvasUIManager.Instance.autoMergeTimerImage.gameObject.activeInHierarchy);
                    autoMergeTimeRemaining = 0;
                    autoMergeTimeIsRunning = false;
                }
            }

            if (attack2xTimeIsRunning)
            {
                if (attack2xTimeRemaining > 0)
                {
                    MasterCanvasUIManager.Instance.attack2xTimerText.text = GetTimeString(attack2xTimeRemaining);
                    MasterCanvasUIManager.Instance.attack2xTimerProgress.fillAmount = (float)attack2xTimeRemaining / 3600;
                    attack2xTimeRemaining -= 1; 
                }
                else
                {
                    Enable2xAttackSpeed(false);
                    MasterCanvasUIManager.Instance.attack2xBubbleImage.gameObject.SetActive(true);
                    MasterCanvasUIManager.Instance.attack2xTimerImage.gameObject.SetActive(false);
                    attack2xAnim.SetBool("Active", MasterCanvasUIManager.Instance.attack2xTimerImage.gameObject.activeInHierarchy);
                    attack2xTimeRemaining = 0;
                    attack2xTimeIsRunning = false;
                }
            }

            if (energy2xTimeIsRunning)
            {
                if (energy2xTimeRemaining > 0)
                {
                    MasterCanvasUIManager.Instance.energy2xTimerText.text = GetTimeString(energy2xTimeRemaining);
                    MasterCanvasUIManager.Instance.energy2xTimerProgress.fillAmount = (float)energy2xTimeRemaining / 3600;
                    energy2xTimeRemaining -= 1; 
                }
                else
                {
                    Enable2xEnergy(false);
                    MasterCanvasUIManager.Instance.energy2xBubbleImage.gameObject.SetActive(true);
                    MasterCanvasUIManager.Instance.energy2xTimerImage.gameObject.SetActive(false);
                    energy2xAnim.SetBool("Active", MasterCanvasUIManager.Instance.energy2xTimerImage.gameObject.activeInHierarchy);
                    energy2xTimeRemaining = 0;
                    energy2xTimeIsRunning = false;
                }
            }

            // When the shown offer runs out, the loop asks for the next lowest remaining offer
            // time. If none is positive, EnableSpecialOfferIcon(false) hides the icon and also
            // clears this flag, which ends the polling.
            if (specialofferTimeIsRunnig)
            {
                if (specialOfferTimeRemaining > 0)
                {
                    MasterCanvasUIManager.Instance.specialOfferTimer.text = GetTimeString(specialOfferTimeRemaining);
                    specialOfferTimeRemaining -= 1; 
                }
                else
                {
                    specialOfferTimeRemaining = SpecialOfferManager.Instance.GetSpecialOfferWithLowestTime();
                    if (specialOfferTimeRemaining <= 0)
                    {
                        EnableSpecialOfferIcon(false);
                    }
                }
            }

            // The counter stays at 0 after reaching it, so showMandatoryAd is raised on every tick
            // until ResetMandatoryAdTimeRemaining refills it.
            if (mandatoryAdTimeIsRunning)
            {
                if(mandatoryAdTimeRemaining > 0)
                {
                    mandatoryAdTimeRemaining -= 1; 
                }
                else
                {
                    showMandatoryAd = true;
                }
            }
            // WaitForSeconds uses scaled time, so while Time.timeScale is 2 each tick takes half a
            // real second.
            yield return oneSecondDelay;
        }
    }

    /// <summary>
    /// Restarts the countdown from the stored interval. It does not clear showMandatoryAd.
    /// </summary>
    public void ResetMandatoryAdTimeRemaining()
    {
        mandatoryAdTimeRemaining = PlayerPrefsManager.Instance.MandatoryAdInterval;
    }

    /// <summary>
    /// Shows the number of upgradable cards as a badge and hides the badge when the count is 0.
    /// </summary>
    public void CheckIfCardIsUpgradable()
    {
        int upgradableCardNum = CardManager.Instance.GetUpgradableCardNum();
        MasterCanvasUIManager.Instance.cardUpgradeHintText.text = upgradableCardNum.ToString();
        MasterCanvasUIManager.Instance.cardUpgradeHint.SetActive(upgradableCardNum > 0);
    }

    void INIT_TEST_IN_UNITY_EDITOR(bool active)
    {
    }

    /// <summary>
    /// Applies level gating to the HUD. Attack/energy unlock at level 17, auto-merge at 25, cards
    /// at 9 and the shop at 15. Unlocked boosters show either their buy bubble or their running
    /// timer and get their countdown turned on.
    /// </summary>
    public void InitLevel()
    {
        Debug.Log("===> InitLevel()");

        // The attack/energy icons are hidden only below level 17 and only while the attack2x icon
        // is not already active in the hierarchy. An icon that is already visible sends the code
        // to the unlocked branch.
        if (GameManager.Instance.CurrentLevelNumber < 17 && !MasterCanvasUIManager.Instance.attack2xImage.gameObject.activeInHierarchy)
        {
            MasterCanvasUIManager.Instance.attack2xImage.gameObject.SetActive(false);
            MasterCanvasUIManager.Instance.attack2xBubbleImage.gameObject.SetActive(false);
            MasterCanvasUIManager.Instance.energy2xImage.gameObject.SetActive(false);
            MasterCanvasUIManager.Instance.energy2xBubbleImage.gameObject.SetActive(false);
            attack2xTimeIsRunning = false;
            energy2xTimeIsRunning = false;
        }
        else
        {
            MasterCanvasUIManager.Instance.attack2xImage.gameObject.SetActive(true);
            MasterCanvasUIManager.Instance.energy2xImage.gameObject.SetActive(true);
            // The bubble and the timer image are mutually exclusive, chosen from the multiplier
            // GameManager currently holds.
            MasterCanvasUIManager.Instance.attack2xBubbleImage.gameObject.SetActive(!Is2xAttackSpeedActive());
            MasterCanvasUIManager.Instance.attack2xTimerImage.gameObject.SetActive(Is2xAttackSpeedActive());
            attack2xAnim.SetBool("Active", MasterCanvasUIManager.Instance.attack2xTimerImage.gameObject.activeInHierarchy);
            MasterCanvasUIManager.Instance.energy2xBubbleImage.gameObject.SetActive(!Is2xEnergyActive());
            MasterCanvasUIManager.Instance.energy2xTimerImage.gameObject.SetActive(Is2xEnergyActive());
            energy2xAnim.SetBool("Active", MasterCanvasUIManager.Instance.energy2xTimerImage.gameObject.activeInHierarchy);
            // Turning the countdowns on lets _Timer expire them. A booster with 0 s left simply
            // takes the expiry branch on the next tick.
            attack2xTimeIsRunning = true;
            energy2xTimeIsRunning = true;
        }

        if (GameManager.Instance.CurrentLevelNumber < 25)
        {
            MasterCanvasUIManager.Instance.autoMergeImage.gameObject.SetActive(false);
            MasterCanvasUIManager.Instance.autoMergeBubbleImage.gameObject.SetActive(false);
            autoMergeTimeIsRunning = false;
        }
        else
        {
            MasterCanvasUIManager.Instance.autoMergeImage.gameObject.SetActive(true);
            // Auto-merge uses GameManager.AutoMerge directly, where attack/energy use the
            // multiplier checks.
            MasterCanvasUIManager.Instance.autoMergeBubbleImage.gameObject.SetActive(!GameManager.Instance.AutoMerge);
            MasterCanvasUIManager.Instance.autoMergeTimerImage.gameObject.SetActive(GameManager.Instance.AutoMerge);
            autoMergeAnim.SetBool("Active", MasterCanvasUIManager.Instance.autoMergeTimerImage.gameObject.activeInHierarchy);
            autoMergeTimeIsRunning = true;
        }
        // The menu box is only ever switched on here, and never for the Test market build.
        if (GameManager.Instance.CurrentLevelNumber > 4 && PlayerPrefsManager.MARKET_NAME != PlayerPrefsManager.MarketName.Test)
        {
            MasterCanvasUIManager.Instance.menuBox.SetActive(true);
        }
        
        MasterCanvasUIManager.Instance.boosterBox.gameObject.SetActive(GameManager.Instance.CurrentLevelNumber > 8);

        MasterCanvasUIManager.Instance.attack2xLockImage.gameObject.SetActive(GameManager.Instance.CurrentLevelNumber < 17);
        MasterCanvasUIManager.Instance.energy2xLockImage.gameObject.SetActive(GameManager.Instance.CurrentLevelNumber < 17);
        MasterCanvasUIManager.Instance.automerageLockImage.gameObject.SetActive(GameManager.Instance.CurrentLevelNumber < 25);
        MasterCanvasUIManager.Instance.cardsLockImage.gameObject.SetActive(GameManager.Instance.CurrentLevelNumber < 9);
        // The shop lock shows only if both the current level is below 15 and the last passed level
        // is below 14. Having passed level 14 unlocks it even when replaying an earlier level.
        MasterCanvasUIManager.Instance.shopLockImage.gameObject.SetActive(GameManager.Instance.CurrentLevelNumber < 15 && PlayerPrefsManager.Instance.LastPassedLevel < 14);

        INIT_TEST_IN_UNITY_EDITOR(false);
        // Special offers are checked after the HUD is gated, then the fire/ice boosters get their
        // unlock-level refresh.
        CheckForSpecialOffer();
        CheckForUnlockBoostersAtLevelStart();
    }

    /// <summary>
    /// Runs from level 22 on. It starts any special offer tied to the current area once the player
    /// is past its first level, then shows the offer icon if any offer still has time left.
    /// </summary>
    void CheckForSpecialOffer()
    {
        if(GameManager.Instance.CurrentLevelNumber < 22)
        {
            return;
        }

        int currentTimestamp = (int)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;

        foreach (SpecialOffer specialOffer in SpecialOfferManager.Instance.specialOfferList)
        {
            // A started starter pack whose stored offer end timestamp is 0 is skipped.
            if(specialOffer.OfferType == SpecialOffer.SpecialOfferType.StarterPack && PlayerPrefsManager.Instance.SpecialOfferEndTimestamp == 0 && PlayerPrefsManager.Instance.StarterPackStarted)
            {
                continue;
            }

            // After a first purchase, every offer is skipped, including the icon check below.
            if(PlayerPrefsManager.Instance.FirstPurchase)
            {
                continue;
            }

            // start special offer if specialofffer area == current area, and special offer has not started yet
            if (specialOffer.AreaNumber == GameManager.Instance.CurrentArea && !specialOffer.Started && GameManager.Instance.CurrentLevelNumberInArea > 1)
            {
                // Started keeps the offer from starting again. The end time is fixed now, so
                // ActiveDuration counts from this moment. For example, a duration of 86400 s ends
                // one day from now.
                specialOffer.Started = true;
                // equation was current timestamp + special offer active duration
                specialOffer.EndTimestamp = currentTimestamp + specialOffer.ActiveDuration;
                specialOffer.IsRunning = true;
                // Marking it shown here keeps ShowSpecialOfferPopups from popping the same offer
                // up again this session.
                isSpecialOfferPopupShown[specialOffer.ID] = true;
                ShowSpecialOfferPopup(specialOffer);
                AddSpecialOfferToShop(specialOffer);
                // Tells LevelManager a special offer popup is up; ShowSpecialOfferPopups shows no
                // further popup once this is set.
                LevelManager.Instance.specialOfferPopupIsShown = true;
                SpecialOfferManager.Instance.Save();

                GameAnalytics.NewDesignEvent(specialOffer.OfferType.ToString() + ":Start", specialOffer.ID);
            }
            // This covers offers started earlier as well. Each call to
            // EnableSpecialOfferIcon(true) also resets the HUD countdown to the manager's lowest
            // remaining time.
            if (specialOffer.GetRemainingTime() > 0)
            {
                EnableSpecialOfferIcon(true);
                specialOffer.IsRunning = true;
            }

        }
    }

    /// <summary>
    /// Adds one second, then splits into hours, minutes and seconds. For example, 125 becomes 126,
    /// giving "00:02:06", and 3599 becomes 3600, giving "01:00:00". Hours are not wrapped at 24:
    /// 90000 gives "25:00:01".
    /// </summary>
    public string GetTimeString(float timeToDisplay)
    {
        timeToDisplay += 1;
        float hours = Mathf.FloorToInt(timeToDisplay / 3600);
        timeToDisplay %= 3600;
        float minutes = Mathf.FloorToInt(timeToDisplay / 60);
        float seconds = Mathf.FloorToInt(timeToDisplay % 60);

        return string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
    }

    /// <summary>
    /// The free chest unlocks 4 hours after it was last opened. For example, if it was opened 3600
    /// s ago, 14400 − 3600 = 10800 s remain. At 0 this method leaves the UI as is, and the next
    /// tick of _Timer shows the button.
    /// </summary>
    void ComputeFreeChestTimeRemaining()
    {
        int currentTimestamp = (int)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;
		freeChestTimeRemaining = PlayerPrefsManager.Instance.LastOpenFreeChestTimestamp + 4 * 3600 /* hours to second */ - currentTimestamp;
        freeChestTimeRemaining = freeChestTimeRemaining < 0 ? 0 : freeChestTimeRemaining;

        if (freeChestTimeRemaining > 0)
        {
            MasterCanvasUIManager.Instance.buttonFreeChest.gameObject.SetActive(false);
            MasterCanvasUIManager.Instance.freeChestHint.SetActive(false);
            MasterCanvasUIManager.Instance.freeChestTimerBox.SetActive(true);
        }
        // Always set, even with 0 remaining, so _Timer runs the unlock branch once and then stops.
        freeChestTimeIsRunning = true;
    }

    /// <summary>
    /// Only flips the gameplay flag. The icons and the end timestamp are handled by ActiveAutoMerge
    /// and _Timer.
    /// </summary>
    public void EnableAutoMerge(bool value)
    {
        GameManager.Instance.AutoMerge = value;
    }

    public void Enable2xAttackSpeed(bool active)
    {
        // The "2x" attack booster applies a 1.5 speed multiplier. Is2xAttackSpeedActive tests for
        // this exact value.
        GameManager.Instance.SpeedMultiplier = active ? 1.5f : 1f;
    }

    /// <summary>
    /// Keeps the icon, the shop offer section and the countdown in step. Disabling zeroes the time
    /// and stops polling; enabling loads the lowest remaining offer time.
    /// </summary>
    public void EnableSpecialOfferIcon(bool isEnabled)
    {
        specialOfferTimeRemaining = isEnabled ? SpecialOfferManager.Instance.GetSpecialOfferWithLowestTime() : 0;
        specialofferTimeIsRunnig = isEnabled;
        MasterCanvasUIManager.Instance.specialOfferIcon.gameObject.SetActive(isEnabled);
        MasterCanvasUIManager.Instance.shopSpecialOfferSection.gameObject.SetActive(isEnabled);
    }

    /// <summary>
    /// Exact float comparison with 1.5f, the value Enable2xAttackSpeed writes. Any other multiplier
    /// reads as inactive.
    /// </summary>
    bool Is2xAttackSpeedActive()
    {
        if (GameManager.Instance.SpeedMultiplier != 1.5f)
        {
            return false;
        }
        return true;
    }

    public void Enable2xEnergy(bool active)
    {
        GameManager.Instance.EnergyMultiplier = active ? 2 : 1;
    }

    /// <summary>
    /// Active only when the multiplier is exactly 2, the value Enable2xEnergy(true) writes.
    /// </summary>
    bool Is2xEnergyActive()
    {
        if (GameManager.Instance.EnergyMultiplier != 2)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Ignored while more than 45 minutes remain. currentBooster is set before the shared
    /// BoosterPopup is shown so the popup can read which booster to sell.
    /// </summary>
    public void OnAutoMergeClicked()
    {
        if(IsBoosterFull(BoosterType.AutoMerge))
        {
            return;
        }
        currentBooster = BoosterType.AutoMerge;
        boosterPopup = UIPopupManager.GetPopup("BoosterPopup");
        UIPopupManager.ShowPopup(boosterPopup, true, false);
    }

    /// <summary>
    /// Same flow as OnAutoMergeClicked, for 2x attack.
    /// </summary>
    public void On2xAttackClicked()
    {
        if(IsBoosterFull(BoosterType.Attack2x))
        {
            return;
        }
        currentBooster = BoosterType.Attack2x;
        boosterPopup = UIPopupManager.GetPopup("BoosterPopup");
        UIPopupManager.ShowPopup(boosterPopup, true, false);
    }

    /// <summary>
    /// Same flow, for 2x energy.
    /// </summary>
    public void On2xEnergyClicked()
    {
        if(IsBoosterFull(BoosterType.Energy2x))
        {
            return;
        }
        currentBooster = BoosterType.Energy2x;
        boosterPopup = UIPopupManager.GetPopup("BoosterPopup");
        UIPopupManager.ShowPopup(boosterPopup, true, false);
    }

    /// <summary>
    /// Has no fullness check because ReduceBossHealth is not a timed booster. It uses its own
    /// popup.
    /// </summary>
    public void ShowReduceBossHealthPopup()
    {
        currentBooster = BoosterType.ReduceBossHealth;
        boosterPopup = UIPopupManager.GetPopup("ReduceBossHealthPopup");
        UIPopupManager.ShowPopup(boosterPopup, true, false);
    }

    /// <summary>
    /// Builds the candidate offers. Energy is always included; auto-merge is added only above level
    /// 24 and when not full; attack and energy 2x are added when not full. Range(0, 100) gives
    /// 0..99, so values below 10 give a 10% chance of Coin. Otherwise the offer is drawn uniformly
    /// from the candidates. With all boosters full, the list holds only Energy. The list is never
    /// empty, so Range(0, Count) is valid.
    /// </summary>
    public void ShowLevelFailSpecialOffer()
    {
        List<FailLevelSpecialOfferType> notFullBoosters = new List<FailLevelSpecialOfferType>();
        notFullBoosters.Add(FailLevelSpecialOfferType.Energy);
        if(!IsBoosterFull(BoosterType.AutoMerge) && GameManager.Instance.CurrentLevelNumber > 24)
        {
            notFullBoosters.Add(FailLevelSpecialOfferType.AutoMerge);
        }
        if(!IsBoosterFull(BoosterType.Attack2x))
        {
            notFullBoosters.Add(FailLevelSpecialOfferType.Attack2x);
        }
        if(!IsBoosterFull(BoosterType.Energy2x))
        {
            notFullBoosters.Add(FailLevelSpecialOfferType.Energy2x);
        }
        int randomNum = UnityEngine.Random.Range(0, 100);
        if(randomNum < 10)
        {
            failLevelSpecialOffer = FailLevelSpecialOfferType.Coin;
        }
        else
        {
            randomNum = UnityEngine.Random.Range(0, notFullBoosters.Count);
            failLevelSpecialOffer = notFullBoosters[randomNum];
        }
        currentBooster = BoosterType.LevelFail;
        boosterPopup = UIPopupManager.GetPopup("LevelFailPopup");
        UIPopupManager.ShowPopup(boosterPopup, true, false);
    }

    /// <summary>
    /// A booster counts as full when more than 2700 s (45 minutes) remain. For example, 2700 s is
    /// not full and 2701 s is. This keeps one 15-minute purchase from passing an hour. Non-timed
    /// types always return false.
    /// </summary>
    public bool IsBoosterFull(BoosterType type)
    {
        switch (type)
        {
            case BoosterType.AutoMerge:
                if(autoMergeTimeRemaining > (3600 - 15 * 60))
                {
                    return true;
                }
                break;
            case BoosterType.Attack2x:
                if(attack2xTimeRemaining > (3600 - 15 * 60))
                {
                    return true;
                }
                break;
            case BoosterType.Energy2x:
                if(energy2xTimeRemaining > (3600 - 15 * 60))
                {
                    return true;
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Turns auto-merge on and swaps the bubble for the timer. Optionally it charges the booster
    /// gem price, refreshes the passed gem label and reports the spend to three analytics services.
    /// It then extends the remaining time and persists the new end timestamp.
    /// </summary>
    public void ActiveAutoMerge(bool decreaseGem, RTLTextMeshPro gemAmountText = null, float multiplier = 1)
    {
        int currentTimestamp = (int)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;

        EnableAutoMerge(true);
        MasterCanvasUIManager.Instance.autoMergeBubbleImage.gameObject.SetActive(false);
        MasterCanvasUIManager.Instance.autoMergeTimerImage.gameObject.SetActive(true);
        autoMergeAnim.SetBool("Active", MasterCanvasUIManager.Instance.autoMergeTimerImage.gameObject.activeInHierarchy);
        if(decreaseGem)
        {
            GameManager.Instance.GemAmount -= PlayerPrefsManager.Instance.BoosterGemPrice;
            if(gemAmountText != null)
            {
                gemAmountText.text = GameManager.Instance.NumberToDisplayText(GameManager.Instance.GemAmount);
            }

            GameAnalytics.NewResourceEvent(
			GAResourceFlowType.Sink, 
			"Gem", 
			PlayerPrefsManager.Instance.BoosterGemPrice, 
			item_type: "Booster", 
			item_id: CurrentBooster.ToString()); 

            MetrixManager.NewResourceEvent(GAResourceFlowType.Sink, "Gem", PlayerPrefsManager.Instance.BoosterGemPrice, gaItemTye: "Booster", gaItemId: CurrentBooster.ToString());
            AppsFlyerManager.NewResourceEvent(GAResourceFlowType.Sink, "Gem", PlayerPrefsManager.Instance.BoosterGemPrice, item_type: "Booster", item_id: CurrentBooster.ToString());
        }
        // Adds 15 minutes scaled by multiplier, truncated to whole seconds. For example, with 300
        // s left and multiplier 1.5, 300 + 1350 = 1650, and the stored end becomes now + 1650.
        autoMergeTimeRemaining += (int)(15 * 60 * multiplier);
        // Persisting now + remaining is what lets Init rebuild the timer after a pause or restart.
        PlayerPrefsManager.Instance.AutoMergeEndTimestamp = currentTimestamp + autoMergeTimeRemaining;
        autoMergeTimeIsRunning = true;
    }

    /// <summary>
    /// Same sequence as ActiveAutoMerge, but it sets the attack multiplier and its timestamp.
    /// </summary>
    public void Active2xAttack(bool decreaseGem, RTLTextMeshPro gemAmountText = null, float multiplier = 1)
    {
        int currentTimestamp = (int)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;

        Enable2xAttackSpeed(true);
        MasterCanvasUIManager.Instance.attack2xBubbleImage.gameObject.SetActive(false);
        MasterCanvasUIManager.Instance.attack2xTimerImage.gameObject.SetActive(true);
        attack2xAnim.SetBool("Active", MasterCanvasUIManager.Instance.attack2xTimerImage.gameObject.activeInHierarchy);
        if(decreaseGem)
        {
            GameManager.Instance.GemAmount -= PlayerPrefsManager.Instance.BoosterGemPrice;
            if(gemAmountText != null)
            {
                gemAmountText.text = GameManager.Instance.NumberToDisplayText(GameManager.Instance.GemAmount);
            }

            GameAnalytics.NewResourceEvent(
			GAResourceFlowType.Sink, 
			"Gem", 
			PlayerPrefsManager.Instance.BoosterGemPrice, 
			item_type: "Booster", 
			item_id: CurrentBooster.ToString()); 

            MetrixManager.NewResourceEvent(GAResourceFlowType.Sink, "Gem", PlayerPrefsManager.Instance.BoosterGemPrice, gaItemTye: "Booster", gaItemId: CurrentBooster.ToString());
            AppsFlyerManager.NewResourceEvent(GAResourceFlowType.Sink, "Gem", PlayerPrefsManager.Instance.BoosterGemPrice, item_type: "Booster", item_id: CurrentBooster.ToString());
        }
        attack2xTimeRemaining += (int)(15 * 60 * multiplier);
        PlayerPrefsManager.Instance.Attack2xEndTimestamp = currentTimestamp + attack2xTimeRemaining;
        attack2xTimeIsRunning = true;
    }

    /// <summary>
    /// Same sequence as ActiveAutoMerge, but it sets the energy multiplier and its timestamp.
    /// </summary>
    public void Active2xEnergy(bool decreaseGem, RTLTextMeshPro gemAmountText = null, float multiplier = 1)
    {
        int currentTimestamp = (int)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;
    
        Enable2xEnergy(true);
        MasterCanvasUIManager.Instance.energy2xBubbleImage.gameObject.SetActive(false);
        MasterCanvasUIManager.Instance.energy2xTimerImage.gameObject.SetActive(true);
        energy2xAnim.SetBool("Active", MasterCanvasUIManager.Instance.energy2xTimerImage.gameObject.activeInHierarchy);
        if(decreaseGem)
        {
            GameManager.Instance.GemAmount -= PlayerPrefsManager.Instance.BoosterGemPrice;
            if(gemAmountText != null)
            {
                gemAmountText.text = GameManager.Instance.NumberToDisplayText(GameManager.Instance.GemAmount);
            }

            GameAnalytics.NewResourceEvent(
			GAResourceFlowType.Sink, 
			"Gem", 
			PlayerPrefsManager.Instance.BoosterGemPrice, 
			item_type: "Booster", 
			item_id: CurrentBooster.ToString()); 

            MetrixManager.NewResourceEvent(GAResourceFlowType.Sink, "Gem", PlayerPrefsManager.Instance.BoosterGemPrice, gaItemTye: "Booster", gaItemId: CurrentBooster.ToString());
            AppsFlyerManager.NewResourceEvent(GAResourceFlowType.Sink, "Gem", PlayerPrefsManager.Instance.BoosterGemPrice, item_type: "Booster", item_id: CurrentBooster.ToString());
        }
        energy2xTimeRemaining += (int)(15 * 60 * multiplier);
        PlayerPrefsManager.Instance.Energy2xEndTimestamp = currentTimestamp + energy2xTimeRemaining;
        energy2xTimeIsRunning = true;
    }

    /// <summary>
    /// Reuses the generic YesNoPopup, moved under the main view. Callbacks are matched to buttons
    /// by array order: the first button buys and the second cancels.
    /// </summary>
    public void ShowBuyGemOfferPopup()
    {
        gemOfferPopup = UIPopupManager.GetPopup("YesNoPopup");
        gemOfferPopup.transform.SetParent(MasterCanvasUIManager.Instance.mainView.transform);
        gemOfferPopup.Data.SetLabelsTexts(ScriptLocalization.Buy_gem, ScriptLocalization.Not_enough_Gem, ScriptLocalization.Buy_gem, ScriptLocalization.Cancel);
        
        gemOfferPopup.Data.SetButtonsCallbacks(new UnityAction[]{
            OnBuyGemClicked,
            OnCancelBuyGem
        });
        UIPopupManager.ShowPopup(gemOfferPopup, false, false);
    }

    /// <summary>
    /// Sends a synthetic pointer click to the shop button so its normal click handlers open the
    /// shop. It then scrolls to the top and hides the loot box and special offer sections before
    /// closing the prompt.
    /// </summary>
    public void OnBuyGemClicked()
    {
        UnityEngine.EventSystems.PointerEventData pointer = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        UnityEngine.EventSystems.ExecuteEvents.Execute(MasterCanvasUIManager.Instance.shopViewButton.gameObject, pointer, UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);

        MasterCanvasUIManager.Instance.shopView.GetComponent<ScrollViewHelper>().ScrollTo(0);

        MasterCanvasUIManager.Instance.shopLootBoxSection.gameObject.SetActive(false);
        MasterCanvasUIManager.Instance.shopSpecialOfferSection.gameObject.SetActive(false);

        // gemOfferPopup is set by ShowBuyGemOfferPopup, which must run first.
        gemOfferPopup.Hide();
    }

    public void OnCancelBuyGem()
    {
        gemOfferPopup.Hide();
    }

    /// <summary>
    /// Every running offer whose popup was not already shown this session gets a shop box. At most
    /// one popup appears, guarded by the LevelManager flag. An exception is logged rather than
    /// rethrown, and any offers after it in the list are skipped.
    /// </summary>
    public void ShowSpecialOfferPopups()
    {
        try
        {
            foreach (SpecialOffer specialOffer in SpecialOfferManager.Instance.specialOfferList)
            {
                if (specialOffer.GetRemainingTime() > 0 && !isSpecialOfferPopupShown[specialOffer.ID])
                {
                    if (!LevelManager.Instance.specialOfferPopupIsShown)
                    {
                        ShowSpecialOfferPopup(specialOffer);
                        LevelManager.Instance.specialOfferPopupIsShown = true;
                    }
                    AddSpecialOfferToShop(specialOffer);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("[ShowSpecialOfferPopups()] [MSG]=> " + e.Message + " [Source]=>" + e.Source + "[Trace]=>" + e.StackTrace);
        }
    }

    /// <summary>
    /// The popup's SpecialOfferPopup component is filled in before the popup is shown.
    /// </summary>
    public void ShowSpecialOfferPopup(SpecialOffer specialOffer)
    {
        UIPopup popup = UIPopupManager.GetPopup("SpecialOfferPopup");
		popup.GetComponent<SpecialOfferPopup>().InitSpecialOfferPopup(specialOffer);
		UIPopupManager.ShowPopup(popup, true, false);
    }

    /// <summary>
    /// Each call instantiates a new box under the shop's special offer body and initializes it with
    /// the same component the popup uses. Nothing here removes existing boxes.
    /// </summary>
    public void AddSpecialOfferToShop(SpecialOffer specialOffer)
    {
        GameObject specialOfferPopup = Instantiate(shopSpecialOfferBoxPrefab, MasterCanvasUIManager.Instance.shopSpecialOfferBody, false);
        specialOfferPopup.GetComponent<SpecialOfferPopup>().InitSpecialOfferPopup(specialOffer);
    }

    /// <summary>
    /// Zeroing the countdown makes the next tick ask SpecialOfferManager for the next lowest offer,
    /// or hide the icon if none is left.
    /// </summary>
    public void SpecialOfferBought()
    {
        specialOfferTimeRemaining = 0;
    }

    /// <summary>
    /// The label order puts No first and Yes second. The callbacks follow the same order, so the
    /// first button cancels and the second quits.
    /// </summary>
    public void ShowExitPopup()
    {
        exitPopup = UIPopupManager.GetPopup("YesNoPopup");
        exitPopup.transform.SetParent(MasterCanvasUIManager.Instance.mainView.transform);
        exitPopup.Data.SetLabelsTexts(ScriptLocalization.Quit, ScriptLocalization.Are_you_sure_you_want_to_quit, ScriptLocalization.No, ScriptLocalization.Yes);
        
        exitPopup.Data.SetButtonsCallbacks(new UnityAction[]{
            OnCancelExitAppClicked,
            OnExitAppClicked
        });
        UIPopupManager.ShowPopup(exitPopup);
    }

    public void OnExitAppClicked()
    {
        Application.Quit();
    }

    public void OnCancelExitAppClicked()
    {
        exitPopup.Hide();
    }

    /// <summary>
    /// Shows the idle popup with a fixed energy amount.
    /// </summary>
    public void ShowIdlePopup()
    {
        UIPopup popup = UIPopup.GetPopup("IdlePopup");
        popup.GetComponent<IdlePopup>().SetEnergyAmount(1000);
        UIPopupManager.ShowPopup(popup);
    }

    public void ShowLeaderboardPopup()
    {
        UIPopup popup = UIPopupManager.GetPopup("LeaderboardPopup");
        UIPopupManager.ShowPopup(popup);
    }

    /// <summary>
    /// The instance is stored so ChangeUsernameInSettingsPopup can update its name label later.
    /// </summary>
    public void ShowSettingsPopup()
    {
        settingsPopup = UIPopupManager.GetPopup("SettingsPopup");
        UIPopupManager.ShowPopup(settingsPopup);
    }

    public void ShowChangeNamePopup()
    {
        UIPopup popup = UIPopupManager.GetPopup("ChangeNamePopup");
        UIPopupManager.ShowPopup(popup, false);
    }

    /// <summary>
    /// Requires ShowSettingsPopup to have run first; otherwise settingsPopup is unset.
    /// </summary>
    public void ChangeUsernameInSettingsPopup(string name)
    {
        settingsPopup.GetComponent<SettingsPopup>().ChangeNameLabel(name);
    }

    /// <summary>
    /// Fires the animation trigger for the current state, then flips it. While the menu is shown,
    /// the close button is visible and the open button is hidden.
    /// </summary>
    public void ToggleMenuShow()
    {
        if(isMenuHide)
        {
            MasterCanvasUIManager.Instance.menuAnim.SetTrigger("ShowMenu");
		}
        else
        {
            MasterCanvasUIManager.Instance.menuAnim.SetTrigger("HideMenu");
        }
		openMenu.SetActive(!isMenuHide);
		closeMenu.SetActive(isMenuHide);
		isMenuHide = !isMenuHide;
    }

    /// <summary>
    /// Does nothing when the menu is already hidden, so the hide trigger is not queued twice.
    /// </summary>
    public void CloseMenu()
    {
        if (!isMenuHide)
        {
            MasterCanvasUIManager.Instance.menuAnim.SetTrigger("HideMenu");
            openMenu.SetActive(true);
            closeMenu.SetActive(false);
            isMenuHide = true;
        }
    }

    /// <summary>
    /// The card and the target race/type are handed to the popup component before it is shown, for
    /// it to act on.
    /// </summary>
    public void ShowReplaceActiveRacePopup(Card card, TowerManager.TowerRace newTowerRace, TowerManager.TowerType newTowerType)
    {
        UIPopup popup = UIPopupManager.GetPopup("ReplaceRacePopup");
		ReplaceRacePopup replaceRacePopup = popup.GetComponent<ReplaceRacePopup>();
		replaceRacePopup.currentCard = card;
		replaceRacePopup.newTowerRace = newTowerRace;
		replaceRacePopup.newTowerType = newTowerType;
		UIPopupManager.ShowPopup(popup, false, true);
    }

    /// <summary>
    /// Returns the popup so the caller can dismiss it later, for example through HidePopup.
    /// </summary>
    public static UIPopup ShowMessagePopup(string title, string message)
    {
        UIPopup popup = UIPopup.GetPopup("IconMessagePopup");
        popup.Data.SetLabelsTexts(title, message);
        UIPopupManager.ShowPopup(popup);
        return popup;
    }

    public void HidePopup(UIPopup popup)
    {
        popup.Hide();
    }

    /// <summary>
    /// Locked only while both the current level is below 19 and the last passed level is below 18.
    /// Having passed level 18 unlocks it even on earlier levels.
    /// </summary>
    public void OpenDailyRewardPanel()
    {
        if(GameManager.Instance.CurrentLevelNumber < 19 && PlayerPrefsManager.Instance.LastPassedLevel < 18) {
            UIHelper.Notify("Unlock in level 19", UIHelper.PopupMode.WithSlideUp);
        } else {
            DailyRewardManager.instance.OpenRewardPopup();
        }
    }

    public void SetDailyRewardButtonActive(bool active)
    {
    }

    public ParticleSystem iceBoosterVFX;
    public ParticleSystem fireBoosterVFX;

    public Sprite iceBoosterEnabledSprite, iceBoosterDisabledSprite;
    public Sprite fireBoosterEnabledSprite, fireBoosterDisabledSprite;
    public Sprite x2SpeedEnabledSprite, x2SpeedDisabledSprite;
    public Sprite dailyRewardEnabledSprite, dailyRewardDisabledSprite;

    /// <summary>
    /// Level thresholds for the ice and fire boosters, shared by the click handlers and both
    /// refresh methods.
    /// </summary>
    const int ICE_BOOSTER_UNLOCK_LEVEL = 37;
    const int FIRE_BOOSTER_UNLOCK_LEVEL = 33;

    /// <summary>
    /// The sprite, the animator flag and the button's enabled state all follow one value, so a
    /// disabled button also shows the disabled sprite.
    /// </summary>
    public void Active2xTime(bool active)
    {
        MasterCanvasUIManager.Instance.btn2xTime.image.sprite = active ? x2SpeedEnabledSprite : x2SpeedDisabledSprite;
        MasterCanvasUIManager.Instance.btn2xTime.GetComponent<Animator>().SetBool("Active", active);
        MasterCanvasUIManager.Instance.btn2xTime.enabled = active;
    }

    /// <summary>
    /// Doubles Time.timeScale for the whole game and then disables the button. Nothing in this
    /// class sets timeScale back.
    /// </summary>
    public void OnActive2xTimeButtonClicked()
    {
        Time.timeScale = 2;
        Active2xTime(false); // To make it available one time
    }

    bool x2SpeedIsActive = false;
    /// <summary>
    /// Works in three stages. Below the unlock level it only notifies. If no charge is armed, it
    /// plays a rewarded ad whose callback arms the button. If a charge is armed, it plays the
    /// effect, damages and poisons every spawned enemy, and uses up the charge.
    /// </summary>
    public void OnFireBoosterButtonClicked()
    {
        if (GameManager.Instance.CurrentLevelNumber < FIRE_BOOSTER_UNLOCK_LEVEL)
        {
            UIHelper.Notify(ScriptLocalization.Unlock_in_level + " " + FIRE_BOOSTER_UNLOCK_LEVEL.ToString(), UIHelper.PopupMode.WithSlideUp);
            return;
        }
        if (PlayerPrefsManager.Instance.IsFireBoosterActive == false)
        {
            AdManager.Instance.ShowAd(OnFireBoosterAdReward, AdManager.RewardType.Booster);
            return;
        }

        Instantiate(fireBoosterVFX);

        CameraShake.Shake(0.3f, 0.1f);
        // The enemy collection is copied first because enemies killed by Damage may leave
        // spawnedEnemies while this loop is running.
        GameObject[] enemies = new GameObject[EnemySpawner.Instance.spawnedEnemies.Count];
        EnemySpawner.Instance.spawnedEnemies.CopyTo(enemies);;
        for (int i = 0; i < enemies.Length; i++)
        {
            // Unity's bool conversion treats destroyed GameObjects as false, so entries destroyed
            // since the copy are skipped.
            if(enemies[i])
            {
                Enemy enemy = enemies[i].GetComponent<Enemy>();
                enemy.Damage(TowerManager.Instance.AllImpactDamages[TowerManager.TowerRace.Freeze][GameManager.Instance.TowerSpawnerLevel * 3], TowerManager.TowerRace.Poison);
                enemy.Poisoned(TowerManager.Instance.AllDamagesOverTime[TowerManager.TowerRace.Poison][GameManager.Instance.TowerSpawnerLevel * 3] / 5d, 10, 0.5f, TowerManager.TowerRace.Poison);
            }
        }

        UpdateFireBoosterButton(false);
    }

    /// <summary>
    /// Same three stages as the fire booster, but the burst damages and slows every spawned enemy.
    /// </summary>
    public void OnIceBoosterButtonClicked()
    {
        if (GameManager.Instance.CurrentLevelNumber < ICE_BOOSTER_UNLOCK_LEVEL)
        {
            UIHelper.Notify(ScriptLocalization.Unlock_in_level + " " + ICE_BOOSTER_UNLOCK_LEVEL.ToString(), UIHelper.PopupMode.WithSlideUp);
            return;
        }
        if(PlayerPrefsManager.Instance.IsIceBoosterActive == false)
        {
            AdManager.Instance.ShowAd(OnIceBoosterAdReward, AdManager.RewardType.Booster);
            return;
        }

        Instantiate(iceBoosterVFX);
        
        CameraShake.Shake(0.3f, 0.1f);
        GameObject[] enemies = new GameObject[EnemySpawner.Instance.spawnedEnemies.Count];
        EnemySpawner.Instance.spawnedEnemies.CopyTo(enemies);;
        for (int i = 0; i < enemies.Length; i++)
        {
            if(enemies[i])
            {
                Enemy enemy = enemies[i].GetComponent<Enemy>();
                enemy.Damage(TowerManager.Instance.AllImpactDamages[TowerManager.TowerRace.Freeze][GameManager.Instance.TowerSpawnerLevel * 3], TowerManager.TowerRace.Freeze);
                enemy.Slow(5);
            }
        }
        UpdateIceBoosterButton(false);
    }

    /// <summary>
    /// The reward type is ignored; a completed ad simply arms the booster and persists that state.
    /// </summary>
    void OnFireBoosterAdReward(AdManager.RewardType type)
    {
        UpdateFireBoosterButton(true);
    }

    void OnIceBoosterAdReward(AdManager.RewardType type)
    {
        UpdateIceBoosterButton(true);
    }

    /// <summary>
    /// Persists the armed state and sets the button sprite. The ad badge is shown only when the
    /// booster is not armed.
    /// </summary>
    void UpdateFireBoosterButton(bool isActive)
    {
        PlayerPrefsManager.Instance.IsFireBoosterActive = isActive;
        MasterCanvasUIManager.Instance.btnFireBooster.image.sprite = isActive ? fireBoosterEnabledSprite : fireBoosterDisabledSprite;
        MasterCanvasUIManager.Instance.fireBoosterAdImage.gameObject.SetActive(!isActive);
    }

    void UpdateIceBoosterButton(bool isActive)
    {
        PlayerPrefsManager.Instance.IsIceBoosterActive = isActive;
        MasterCanvasUIManager.Instance.btnIceBooster.image.sprite = isActive ? iceBoosterEnabledSprite : iceBoosterDisabledSprite;
        MasterCanvasUIManager.Instance.iceBoosterAdImage.gameObject.SetActive(!isActive);
    }

    /// <summary>
    /// Restores the fire/ice button looks from saved state, but only for boosters unlocked at the
    /// current level. Below that, the buttons keep their scene defaults.
    /// </summary>
    public void CheckForActiveBoostersAtGameStart()
    {
        if(GameManager.Instance.CurrentLevelNumber >= FIRE_BOOSTER_UNLOCK_LEVEL)
        {
            UpdateFireBoosterButton(PlayerPrefsManager.Instance.IsFireBoosterActive);
        }
        if(GameManager.Instance.CurrentLevelNumber >= ICE_BOOSTER_UNLOCK_LEVEL)
        {
            UpdateIceBoosterButton(PlayerPrefsManager.Instance.IsIceBoosterActive);
        }
    }

    /// <summary>
    /// Runs only on the exact unlock level. It only switches the sprite to enabled when a charge is
    /// already stored and never disables it.
    /// </summary>
    public void CheckForUnlockBoostersAtLevelStart()
    {
        if(GameManager.Instance.CurrentLevelNumber == FIRE_BOOSTER_UNLOCK_LEVEL)
        {
            if(PlayerPrefsManager.Instance.IsFireBoosterActive)
            {
                MasterCanvasUIManager.Instance.btnFireBooster.image.sprite = fireBoosterEnabledSprite;
            }
        }
        if(GameManager.Instance.CurrentLevelNumber == ICE_BOOSTER_UNLOCK_LEVEL)
        {
            if(PlayerPrefsManager.Instance.IsIceBoosterActive)
            {
                MasterCanvasUIManager.Instance.btnIceBooster.image.sprite = iceBoosterEnabledSprite;
            }
        }
    }

    /// <summary>
    /// The level in the message is a literal. The threshold that shows this lock is in InitLevel,
    /// so the two are edited separately.
    /// </summary>
    public void OnEnergy2xLockButtonClicked()
    {
        UIHelper.Notify(ScriptLocalization.Unlock_in_level + " 18", UIHelper.PopupMode.WithSlideUp);
    }

    public void OnAttack2xLockButtonClicked()
    {
        UIHelper.Notify(ScriptLocalization.Unlock_in_level + " 18", UIHelper.PopupMode.WithSlideUp);
    }

    /// <summary>
    /// The message level is a literal, separate from the auto-merge threshold in InitLevel.
    /// </summary>
    public void OnAutoMergeLockButtonClicked()
    {
        UIHelper.Notify(ScriptLocalization.Unlock_in_level + " 26", UIHelper.PopupMode.WithSlideUp);
    }

    /// <summary>
    /// The message level is a literal, separate from the cards lock threshold in InitLevel.
    /// </summary>
    public void OnCardsLockButtonClicked()
    {
        UIHelper.Notify(ScriptLocalization.Unlock_in_level + " 9", UIHelper.PopupMode.WithSlideUp);
    }

    /// <summary>
    /// The message level is a literal, separate from the two-part shop lock condition in InitLevel.
    /// </summary>
    public void OnShopLockButtonClicked()
    {
        UIHelper.Notify(ScriptLocalization.Unlock_in_level + " 15", UIHelper.PopupMode.WithSlideUp);
    }
}
