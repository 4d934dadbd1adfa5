/*
 * Holds the scene references for the persistent UI and exposes them through a static Instance. It
 * forwards chest actions to ChestManager and shows or hides the discounted shop packages from
 * flags stored in PlayerPrefsManager. It also runs two coroutine effects. A currency burst spawns
 * several CollectableMove pickups that fly to the matching counter. A counting animation steps a
 * text toward a new amount and then shows GameManager's final string. Awake creates the list that
 * the burst coroutine fills, so it must run before any burst.
 */
using System.Collections;
using System.Collections.Generic;
using Doozy.Engine.UI;
using Doozy.Engine.Touchy;
using DG.Tweening;
using GameAnalyticsSDK;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MasterCanvasUIManager : MonoBehaviour
{
    /// <summary>
    /// Number of pickups in each burst. At 8, the spawn phase takes 0.4 s and the release phase
    /// takes up to 0.8 s.
    /// </summary>
    public int PickupEffectCount = 8;

    /// <summary>
    /// The values are set explicitly, so reordering the members does not change their numbers.
    /// </summary>
    public enum PickupType
    {
        Gem = 0,
        Coin = 1,
        Energy = 2
    }


    /// <summary>
    /// Set by the first instance to wake. Later instances still run but cannot be reached through
    /// this field.
    /// </summary>
    public static MasterCanvasUIManager Instance;

    public GameObject masterCanvas;
    public ScrollRect cardsViewScrollRect;
    public ScrollRect shopViewScrollRect;
    public Image autoMergeTimerImage;
    public Image attack2xTimerImage;
    public Image energy2xTimerImage;
    public Image autoMergeTimerProgress;
    public Image attack2xTimerProgress;
    public Image energy2xTimerProgress;
    public Image autoMergeBubbleImage;
    public Image attack2xBubbleImage;
    public Image energy2xBubbleImage;
    public Image autoMergeImage;
    public Image attack2xImage;
    public Image energy2xImage;
    public RTLTextMeshPro autoMergeTimerText;
    public RTLTextMeshPro attack2xTimerText;
    public RTLTextMeshPro energy2xTimerText;
    public RTLTextMeshPro shopCoinAmount;
    public RTLTextMeshPro shopGemAmount;
    public RTLTextMeshPro cardsCoinAmount;
    public RTLTextMeshPro cardsGemAmount;
    public GameObject shopGemAmountIcon;
    public GameObject shopCoinAmountIcon;
    public RTLTextMeshPro currentAreaText;
    public RTLTextMeshPro lastLevelNumberText;
    public Image levelProgressBar;
    public UIView shopView;
    public UIView mainView;
    public UIView chestOpenView;
    
    
    
    
    
    public Button shopViewButton;
    public Button cardsViewButton;
    public Button fightBossButton;
    public Button singleShotCard;
    public Button towerSpawnerCard;
    public Button freezeTower3Card;
    public Button breakTower1Card;
    public Button cardsViewCloseBtn;
    public Button basicChestBuyBtn;
    public Button claimChestBtn;

    public Image buttonFreeChest;
    public Transform chestResultGrid;
    public UIButton openChestButton;
    public GestureListener gestureListener;
    public RTLTextMeshPro textFreeChestRemainingTime;
    public GameObject freeChestTimerBox;
    public GameObject cardUpgradeHint;
    public GameObject freeChestHint;

    public RTLTextMeshPro cardUpgradeHintText;

    public ParticleSystem autoMergeFX;
    public ParticleSystem attack2xFX;
    public ParticleSystem energy2xFX;
    public RTLTextMeshPro[] levelTextList;
    public Image[] levelImageList;
    public Image specialOfferIcon;
    public RTLTextMeshPro specialOfferTimer;
    public Transform shopLootBoxSection;
    public Transform shopSpecialOfferSection;
    public Transform shopSpecialOfferBody;
    public Transform shopDiscountedPackageSection;
    public CollectableMove collectGemPrefab;
    public CollectableMove collectCoinPrefab;
    public CollectableMove collectEnergyPrefab;
    public GameObject discountedPackage1Button;
    public GameObject discountedPackage2Button;
    public GameObject discountedPackage3Button;
    public GameObject discountedPackage4Button;
    public GameObject discountedPackage5Button;
    public GameObject discountedPackage6Button;
    public GameObject menuBox;
    public Animator menuAnim;
    public Button moreButton;
    public Button settingsButton;
    public Button leaderboardButton;
    public Button DEVBTN1;
    public GameObject BreakTowerLockImage;

    public Button dailyRewardButton;

    public Button btn2xTime;
    public Button btnIceBooster;
    public Button btnFireBooster;
    public Image iceBoosterAdImage;
    public Image fireBoosterAdImage;
    public Transform boosterBox;

    public Image attack2xLockImage;
    public Image energy2xLockImage;
    public Image automerageLockImage;
    public Image cardsLockImage;
    public Image shopLockImage;
    
    
    
    /// <summary>
    /// Pickups of the current burst. Each new burst destroys whatever is left in it and clears it
    /// before filling it again.
    /// </summary>
    private List<CollectableMove> collectableList;
    /// <summary>
    /// The running burst, kept so that the next SpawnCurrencyEffect call can stop it.
    /// </summary>
    private Coroutine currencyEffectCoroutine;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        collectableList = new List<CollectableMove>();
        
        
        
        // Applies the stored purchase flags to the shop as soon as the canvas wakes.
        CheckDiscountedPackageAvailability();
        // The developer button is visible only when the market setting is Dev.
        DEVBTN1.gameObject.SetActive(PlayerPrefsManager.MARKET_NAME == PlayerPrefsManager.MarketName.Dev);
        
    }

    public void OpenChestViewOnClick()
    {
        // The three chest handlers only forward to ChestManager, so UI events can target this
        // canvas.
        ChestManager.Instance.OpenChestViewOnClick();
    }


    public void ExecuteOpenChestButtonClick()
    {
         ChestManager.Instance.ExecuteOpenChestButtonClick();
    }

    public void ClaimChest()
    {
        ChestManager.Instance.ClaimChest();
    }

    public void onSpecialOfferIconClicked()
    {
        PointerEventData pointer = new PointerEventData(EventSystem.current);
        // Sends a synthetic click to the shop button, so its own click handlers open the shop the
        // same way a tap would.
        ExecuteEvents.Execute(shopViewButton.gameObject, pointer, ExecuteEvents.pointerClickHandler);
        // Then scrolls the shop to entry 1 through ScrollViewHelper.
        shopView.GetComponent<ScrollViewHelper>().ScrollTo(1);
        // The design event carries the current gem amount as its value.
        GameAnalytics.NewDesignEvent("StarterPack:Click", GameManager.Instance.GemAmount);
    }

    public void SpawnEnergyEffect()
    {
        // Pickups appear 150 units above the cards button's origin, in its local space, and fly to
        // the world position of the energy text.
        SpawnCurrencyEffect(cardsViewButton.transform,
            new Vector3(0, 150, 0),
            GameCanvasUIManager.Instance.energyAmountText.transform.position,
            MasterCanvasUIManager.PickupType.Energy);
    }

    public void SpawnGemEffect(Transform parent)
    {
        // Starts at the parent's origin, with only the random spread added.
        SpawnCurrencyEffect(parent,
            Vector3.zero,
            shopGemAmountIcon.transform.position,
            MasterCanvasUIManager.PickupType.Gem);
    }

    public void SpawnCoinEffect(Transform parent)
    {
        SpawnCurrencyEffect(parent,
            Vector3.zero,
            shopCoinAmountIcon.transform.position,
            MasterCanvasUIManager.PickupType.Coin);
    }

    public void SpawnCurrencyEffect(Transform parent, Vector3 startPosition, Vector3 targetPosition,
        PickupType pickupType)
    {
        // Stays null for any value outside the three listed types.
        CollectableMove pickupPrefab = null;
        switch (pickupType)
        {
            case PickupType.Gem:
                pickupPrefab = collectGemPrefab;
                break;
            case PickupType.Coin:
                pickupPrefab = collectCoinPrefab;
                break;
            case PickupType.Energy:
                pickupPrefab = collectEnergyPrefab;
                break;
        }

        // The last burst's coroutine is stopped too, so it does not go on filling the shared list.
        if (currencyEffectCoroutine != null)
            StopCoroutine(currencyEffectCoroutine);
        // Because the old burst is stopped first, a new burst replaces it instead of running
        // beside it.
        currencyEffectCoroutine = StartCoroutine(_SpawnCurrencyEffect(parent, startPosition, targetPosition,
            pickupPrefab));
    }

    private IEnumerator _SpawnCurrencyEffect(Transform parent, Vector3 start, Vector3 target,
        CollectableMove pickupPrefab)
    {
        // Created once, so every loop iteration reuses the same wait objects.
        WaitForSeconds releaseWait = new WaitForSeconds(.1f);
        WaitForSeconds spawnWait = new WaitForSeconds(.05f);
        for (int i = 0; i < collectableList.Count; i++)
        {
            // Unity's boolean check skips pickups that have already been destroyed, for example on
            // reaching their target.
            if (collectableList[i])
            {
                Destroy(collectableList[i].gameObject);
            }
        }

        collectableList.Clear();

        for (int i = 0; i < PickupEffectCount; i++)
        {
            // Instantiated without keeping its world position, so the start point and random
            // offset are local to parent.
            var pickup = Instantiate(pickupPrefab, parent, false);
            pickup.transform.localScale = Vector3.zero;
            pickup.targetPosition = target;
            // Random.Range with int arguments excludes the upper bound, so each axis offset lies
            // between -60 and 39.
            pickup.transform.localPosition = start +
            new Vector3(Random.Range(-60, 40), Random.Range(-60, 40), 0);
            // Grows from zero to a scale of 2 or 3 over 0.2 s, since the int Range excludes 4.
            pickup.transform.DOScale(Vector3.one * Random.Range(2, 4), .2f);
            collectableList.Add(pickup);
            // Spawns are 0.05 s apart.
            yield return spawnWait;
        }

        for (int i = 0; i < collectableList.Count; i++)
        {
            if (collectableList[i])
            {
                // Enabling the pickup starts CollectableMove's physics steps. Pickups leave one by
                // one, 0.1 s apart, and each shrinks back to scale 1 over one second. Destroyed
                // entries add no wait.
                collectableList[i].enabled = true;
                collectableList[i].transform.DOScale(Vector3.one, 1);
                yield return releaseWait;
            }
        }
    }

    
    public void IncrementalTextAdd(float firstAmount, float lastAmount, RTLTextMeshPro textComponent, PickupType pickupType)
    {
        StartCoroutine(_IncrementalTextAdd(firstAmount, lastAmount, textComponent, pickupType));
    }

    private IEnumerator _IncrementalTextAdd(float firstAmount, float lastAmount, RTLTextMeshPro textComponent,
        PickupType pickupType)
    {
        // A gap of 50 or less, including any decrease, skips the counting and goes straight to the
        // final text.
        if (lastAmount - firstAmount > 50)
        {
            WaitForSeconds wfs = new WaitForSeconds(.1f);
            // For example, going from 100 to 175 gives a step of floor(75 / 20) = 3. The text then
            // counts up to 160 over 2 s, and the final assignment covers the remainder.
            float inc = Mathf.Floor((lastAmount - firstAmount) / 20);
            for (int i = 0; i < 20; i++)
            {
                firstAmount += inc;
                textComponent.text = GameManager.Instance.NumberToDisplayText(firstAmount);
                yield return wfs;
            }
        }

        // The final text is GameManager's current string, not lastAmount, so it shows the stored
        // balance even when the two differ.
        switch (pickupType)
        {
            case PickupType.Gem:
                textComponent.text = GameManager.Instance.GemAmountStr;
                break;
            case PickupType.Coin:
                textComponent.text = GameManager.Instance.CoinAmountStr;
                break;
            case PickupType.Energy:
                textComponent.text = GameManager.Instance.EnergyAmountStr;
                break;
        }
    }

    public void CheckDiscountedPackageAvailability()
    {
        // Only packages 4 to 6 are checked here, and the first three buttons are left untouched.
        discountedPackage4Button.SetActive(!PlayerPrefsManager.Instance.Package4FirstBuyIsDone);
        discountedPackage5Button.SetActive(!PlayerPrefsManager.Instance.Package5FirstBuyIsDone);
        discountedPackage6Button.SetActive(!PlayerPrefsManager.Instance.Package6FirstBuyIsDone);
        
        // The whole section is hidden only once all three of these first buys are done.
        if (PlayerPrefsManager.Instance.Package4FirstBuyIsDone && PlayerPrefsManager.Instance.Package5FirstBuyIsDone &&
            PlayerPrefsManager.Instance.Package6FirstBuyIsDone)
        {
            shopDiscountedPackageSection.gameObject.SetActive(false);
        }
    }

    public void DiscountedPackageBought(IABManager.ProductEnum product)
    {
        switch (product)
        {
            case IABManager.ProductEnum.Package1Discounted:
                // Each case stores the first-buy flag and hides only that package's button. The
                // section itself is hidden only by CheckDiscountedPackageAvailability.
                PlayerPrefsManager.Instance.Package1FirstBuyIsDone = true;
                discountedPackage1Button.SetActive(false);
                break;
            case IABManager.ProductEnum.Package2Discounted:
                PlayerPrefsManager.Instance.Package2FirstBuyIsDone = true;
                discountedPackage2Button.SetActive(false);
                break;
            case IABManager.ProductEnum.Package3Discounted:
                PlayerPrefsManager.Instance.Package3FirstBuyIsDone = true;
                discountedPackage3Button.SetActive(false);
                break;
            case IABManager.ProductEnum.Package4Discounted:
                PlayerPrefsManager.Instance.Package4FirstBuyIsDone = true;
                discountedPackage4Button.SetActive(false);
                break;
            case IABManager.ProductEnum.Package5Discounted:
                PlayerPrefsManager.Instance.Package5FirstBuyIsDone = true;
                discountedPackage5Button.SetActive(false);
                break;
            case IABManager.ProductEnum.Package6Discounted:
                PlayerPrefsManager.Instance.Package6FirstBuyIsDone = true;
                discountedPackage6Button.SetActive(false);
                break;
        }
    }

    public void UnlockAllCards()
    {
        // Delegates entirely to ChestManager.OpenDevChest.
        ChestManager.Instance.OpenDevChest();
    }
}
