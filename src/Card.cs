/*
 * Shows one collectible card in a deck or chest screen and drives its upgrade flow. Persistent
 * card data lives in CardManager.Instance.AllCardsState, keyed by cardName; this component reads
 * and changes it through small wrapper methods. Start caches the state, draws the card and
 * subscribes UpdateUI to ActiveCardChangedAction, so every card redraws when the active tower
 * changes. ShowPropertiesPopup fetches a shared Doozy popup, one for tower cards and one for the
 * rest, and stores it. Because of that, UpdatePropertiesPopupUI and DoUpgrade depend on
 * ShowPropertiesPopup having run first. DoUpgrade spends coins and cards, raises the level,
 * refreshes the popup and then the card.
 */
using Doozy.Engine.UI;
using GameAnalyticsSDK;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Card : MonoBehaviour
{
    /// <summary>
    /// The first four values mark tower cards, as checked in Awake and UpdateUI. The type is also
    /// the key into CardManager's maxUpgradeLevel and upgradeRequiredCards tables.
    /// </summary>
    public enum CardType
    {
        CommonTower = 0,
        RareTower,
        EpicTower,
        LegendaryTower,
        TowerSpawner,
        TowerSpot,
        Energy,
        Gem,
        Coin
    }
    /// <summary>
    /// The value's name is used as a translation key in the popup and feeds GetPowerX and the text
    /// color. Legendary cards cap the previewed total level at 10 instead of 20.
    /// </summary>
    public enum Rarity
    {
        Common,
        Rare,
        Epic,
        Legendary
    }

    /// <summary>
    /// Keys this card's entry in AllCardsState. Its ToString also becomes the item id in the
    /// analytics events, so renaming a value changes the reported id.
    /// </summary>
    public enum CardName
    {
        Energy,
        Coin,
        Gem5,
        Gem20,
        Gem50,
        SingleTargetTower1,
        SingleTargetTower2,
        SingleTargetTower3,
        SingleTargetTower4,
        PoisonTower1,
        PoisonTower2,
        PoisonTower3,
        PoisonTower4,
        FreezTower1, 
        FreezTower2,
        FreezTower3,
        FreezTower4,
        SplashTower1,
        SplashTower2,
        SplashTower3,
        SplashTower4,
        TowerSpawner,
        TowerSpot,
        BreakTower1,
        BreakTower2,
        BreakTower3,
        BreakTower4
    }
    
    public CardType cardType;
    public TowerManager.TowerRace towerRace;
    public TowerManager.TowerType towerType;
    public Rarity cardRarity;
    public CardName cardName;
    /// <summary>
    /// A localization key, not display text; it goes through LocalizationManager.GetTranslation.
    /// </summary>
    public string cardNameI2Key;
    /// <summary>
    /// Also a translation key, resolved when the properties popup is filled.
    /// </summary>
    public string cardDescription;
    /// <summary>
    /// These mark the card as shown during chest opening, in chest results or in race replacement.
    /// Each disables its button and hides the lock fade and the active marker. Awake resets only
    /// the first two.
    /// </summary>
    [HideInInspector] public bool chestOpenCardUI, chestResultCardUI, RaceReplacementCardUI;

    [HideInInspector] public TextMeshProUGUI title;
    [HideInInspector] public Image icon;
    [HideInInspector] public Image progressBar;
    [HideInInspector] public GameObject progressBarGreen;
    [HideInInspector] public GameObject progressBarYellow;
    [HideInInspector] public TextMeshProUGUI progressText;
    [HideInInspector] public TextMeshProUGUI cardNumText;
    [HideInInspector] public TextMeshProUGUI cardValue;
    [HideInInspector] public Image newImage;
    [HideInInspector] public string prefabPath;
    /// <summary>
    /// When set, ShowPropertiesPopup hides the use and upgrade buttons so the popup is read-only.
    /// </summary>
    [HideInInspector] public bool chestModePropertiesUI;
    /// <summary>
    /// Resources path prefix; the preview prefab is loaded from prefix + race + "/" + type.
    /// </summary>
    private const string TowersPrefabPath = "Prefabs/Towers/";

    /// <summary>
    /// Cached in Start. UpdateUI reads isMaxUpgrade from it, so UpdateUI must not run before Start.
    /// </summary>
    private CardState cardState;
    private Image activeBorder;
    private TextMeshProUGUI activeText;
    private TextMeshProUGUI levelText;
    private Image mainBG;

    /// <summary>
    /// Set once in Awake from cardType; it chooses which of the two popups and label layouts to
    /// use.
    /// </summary>
    private bool isTowerCard;
    /// <summary>
    /// OnEnable can fire before Start on first activation, when cardState is still unset; this flag
    /// blocks that early refresh.
    /// </summary>
    private bool isGameStarted;
    private GameObject fadeImage;
    private GameObject upgradeArrow;

    private CardPropertiesPopup cardPropertiesPopup;
    /// <summary>
    /// Built once in Awake, these delegates are handed to the popup's buttons on every refresh.
    /// </summary>
    private UnityAction UpgradeButtonClickEvent;
    private UnityAction SetCardActiveButtonClickEvent;
    private UIPopup towerCardPropertiesPopup;
    private UIPopup otherCardPropertiesPopup;

    /// <summary>
    /// Gained cards over the cards needed for the next level, e.g. 7 gained and 10 required gives
    /// "7/10".
    /// </summary>
    public string ProgressTextValue
    {
        get
        {
            return GetGainedCards().ToString() + "/" + GetUpgradeRequiredCard().ToString();
        }
    }

    /// <summary>
    /// The cast avoids integer division: 7/10 gives 0.7. The value can go above 1, e.g. 15/10 gives
    /// 1.5, and any value of 1 or more lights the upgrade hints.
    /// </summary>
    public float ProgressValue
    {
        get
        {
            return (float)GetGainedCards() / GetUpgradeRequiredCard();
        }
    }

    /// <summary>
    /// Child widgets are found by name, so these names must match the card prefab's hierarchy.
    /// </summary>
    private void Awake()
    {
        chestOpenCardUI = chestResultCardUI = false;
        title = transform.FindDeepChild("Title").GetComponent<TextMeshProUGUI>();
        icon = transform.FindDeepChild("Image").GetComponent<Image>();
        cardNumText = transform.FindDeepChild("CardNum").GetComponent<TextMeshProUGUI>();
        activeBorder = GetComponent<Image>();
        activeText = transform.FindDeepChild("TextActive").GetComponent<TextMeshProUGUI>();
        mainBG = transform.FindDeepChild("MainBG").GetComponent<Image>();
        fadeImage = transform.FindDeepChild("ImageFade").gameObject;
        newImage = transform.FindDeepChild("ImageNew").GetComponent<Image>();
        progressBar = transform.FindDeepChild("Bar").GetComponent<Image>();
        progressBarGreen = transform.FindDeepChild("BarGreen").gameObject;
        progressBarYellow = transform.FindDeepChild("BarYellow").gameObject;
        progressText = gameObject.transform.FindDeepChild("TextBar").GetComponent<TextMeshProUGUI>();
        cardValue = transform.FindDeepChild("Value").GetComponent<TextMeshProUGUI>();
        levelText = transform.FindDeepChild("TextLevel").GetComponent<TextMeshProUGUI>();
        upgradeArrow = transform.FindDeepChild("UpgradeArrow").gameObject;
        UpgradeButtonClickEvent = OnUpgradeButtonClicked;
        SetCardActiveButtonClickEvent = OnSetCardActive;

        // Any of the four tower rarities counts as a tower card.
        if(cardType == CardType.CommonTower || cardType == CardType.RareTower || cardType == CardType.EpicTower || cardType == CardType.LegendaryTower)
        {
            isTowerCard = true;
        }
        else
        {
            isTowerCard = false;
        }
    }

    private void Start()
    {
        // Reads the saved state for this card name; the entry must already exist in the
        // dictionary.
        cardState = CardManager.Instance.AllCardsState[cardName];
        UpdateUI();
        isGameStarted = true;
        // Subscribes after the first draw; OnDestroy removes the same handler.
        CardManager.Instance.ActiveCardChangedAction += UpdateUI;
    }

    private void OnDestroy()
    {
        CardManager.Instance.ActiveCardChangedAction -= UpdateUI;
    }

    private void OnEnable()
    {
        if (isGameStarted)
        {
            UpdateUI();
        }
    }

    /// <summary>
    /// Multiplier for the current level: (level - 1) * powerX. For example, level 3 with powerX 2
    /// gives "x4", while level 1 gives 0 and falls back to "x1".
    /// </summary>
    private string GetCurrentPowerX()
    {
        int powerValue = (CardManager.Instance.GetCardUpgradeLevel(cardName) - 1) * CardManager.Instance.GetPowerX(cardRarity);
        if(powerValue != 0)
        {
            return "x" + powerValue.ToString(); 
        }

        return "x1";
    }

    /// <summary>
    /// Multiplier for the next step: level * powerX. For example, level 3 with powerX 2 gives "x6".
    /// </summary>
    private string GetNextPowerX()
    {
        return "x" + (CardManager.Instance.GetCardUpgradeLevel(cardName) * CardManager.Instance.GetPowerX(cardRarity)).ToString();
    }

    /// <summary>
    /// Tower power at the level that would be reached by spending every gained card (see
    /// GetCardTotalUpgradeLevel).
    /// </summary>
    private int GetTotalUpgradePowerValue()
    {
        return TowerManager.Instance.GetPower(cardName, GetCardTotalUpgradeLevel());
    }

    private int GetPowerValue()
    {
        return TowerManager.Instance.GetPower(cardName);
    }

    /// <summary>
    /// Simulates repeated upgrades using card counts only; coins are ignored. For example, at level
    /// 2 with 25 cards, where levels 2 and 3 need 10 and 20: 25≥10 leaves 15 at level 3, 15&lt;20
    /// stops, giving 3. The result is then capped at 10 for Legendary and 20 otherwise.
    /// </summary>
    private int GetCardTotalUpgradeLevel()
    {
        int remainingCard = GetGainedCards();
        int cardUpgradeLevel = CardManager.Instance.GetCardUpgradeLevel(cardName);

        while(remainingCard >= GetUpgradeRequiredCard(cardUpgradeLevel))
        {
            remainingCard -= GetUpgradeRequiredCard(cardUpgradeLevel);
            cardUpgradeLevel++;
        }

        if(cardRarity == Rarity.Legendary && cardUpgradeLevel > 10)
        {
            cardUpgradeLevel = 10;
        }
        else if(cardUpgradeLevel > 20)
        {
            cardUpgradeLevel = 20;
        }

        return cardUpgradeLevel;
    }

    /// <summary>
    /// Costs are read before LevelUp because both depend on the current level. The same coin amount
    /// is reported to analytics afterwards. Nothing happens unless both cards and coins suffice.
    /// </summary>
    public void DoUpgrade()
    {
        int upgradeRequiredCard = GetUpgradeRequiredCard();
        int upgradeRequiredCoin = GetUpgradeRequiredCoin();
        if (GetGainedCards() >= upgradeRequiredCard && GameManager.Instance.CoinAmount >= upgradeRequiredCoin)
        {
            GameManager.Instance.CoinAmount -= upgradeRequiredCoin;
            SubtractCard(upgradeRequiredCard);

            LevelUp();

            // Two card names have extra side effects: TowerSpawner upgrades the base, and
            // TowerSpot unlocks the next merge position and turns the trash off.
            if(cardName == CardName.TowerSpawner)
            {
                GameManager.Instance.UpgradeBaseFragment();
            }
            else if(cardName == CardName.TowerSpot)
            {
                PositionManager.Instance.UnlockNextMergePosition();
                GameManager.Instance.SetTrashActive(false);
            }

            // Needs the popup fields that ShowPropertiesPopup sets; upgrades are only reached
            // through its button.
            UpdatePropertiesPopupUI();

            if (isTowerCard)
            {
                towerCardPropertiesPopup.GetComponent<CardPropertiesPopup>().UpdateUpgradeParamUI(true);
            }

            UpdateUI();
            
            AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.cardUpgrade);
            cardPropertiesPopup.upgradeFX.Play();

            // The same coin sink is sent to three analytics services with identical arguments.
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Coin", upgradeRequiredCoin, "CardUpgrade", cardName.ToString());
            MetrixManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Coin", upgradeRequiredCoin, "CardUpgrade", cardName.ToString());
            AppsFlyerManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Coin", upgradeRequiredCoin, "CardUpgrade", cardName.ToString());
        }
    }

    /// <summary>
    /// Redraws the card from current state; it is called on Start, on OnEnable, after upgrades and
    /// on every active-card change.
    /// </summary>
    public void UpdateUI()
    {
        // Special display contexts and locked cards make the card unclickable.
        if(chestResultCardUI || chestOpenCardUI || RaceReplacementCardUI || GetCardLockState())
        {
            GetComponent<UIButton>().enabled = false;
        }
        else
        {
            GetComponent<UIButton>().enabled = true;
        }

        // The lock fade only shows in the normal deck view.
        if (chestResultCardUI || chestOpenCardUI || RaceReplacementCardUI)
        {
            fadeImage.SetActive(false);
        }
        else
        {
            fadeImage.SetActive(GetCardLockState());
        }
       

        cardNumText.gameObject.SetActive(chestResultCardUI || chestOpenCardUI);

        progressBar.fillAmount = ProgressValue;
        progressText.text = ProgressTextValue;
        // The green bar and the arrow both need enough cards to upgrade and a level below the
        // maximum.
        progressBarGreen.SetActive(ProgressValue >= 1 && !cardState.isMaxUpgrade);
        upgradeArrow.SetActive(ProgressValue >= 1 && !cardState.isMaxUpgrade);

        if (cardType == CardType.CommonTower || cardType == CardType.RareTower || cardType == CardType.EpicTower || cardType == CardType.LegendaryTower)
        {
            // With enough cards, a tower card previews its power at the fully spent level in
            // green; otherwise it shows the current power in its rarity color.
            if (GetGainedCards() >= GetUpgradeRequiredCard())
            {
                levelText.text = GameManager.Instance.NumberToDisplayText(GetTotalUpgradePowerValue());
                levelText.color = new UnityEngine.Color(113f/255, 210f/255, 34f/255);
            }
            else
            {
                levelText.text = GameManager.Instance.NumberToDisplayText(GetPowerValue());
                levelText.color = GetCardTextColor();
            }
        }
        else
        {
            // Non-tower cards show their upgrade level instead of a power number.
            levelText.text = CardManager.Instance.GetCardUpgradeLevel(cardName).ToString();
        }

        // Must come after the progress text is set above so that "Max" replaces the count.
        if (cardState.isMaxUpgrade)
        {
            progressBarYellow.gameObject.SetActive(true);
            progressText.text = ScriptLocalization.Max;
        }

        // The active border and label appear only for tower cards whose race and type TowerManager
        // reports active, and only in the normal view.
        if (TowerManager.Instance.IsTowerActive(towerRace, towerType) && !chestResultCardUI && !chestOpenCardUI && !RaceReplacementCardUI)
        {
            if (cardType == CardType.CommonTower || cardType == CardType.RareTower || cardType == CardType.EpicTower || cardType == CardType.LegendaryTower)
            {
                activeBorder.enabled = true;
                activeText.gameObject.SetActive(true);
            }
            else
            {
                activeBorder.enabled = false;
                activeText.gameObject.SetActive(false);
            }
        }
        else
        {
            activeBorder.enabled = false;
            activeText.gameObject.SetActive(false);
        }
        

        // In race replacement the card's Button and CanvasGroup components are turned off.
        if (RaceReplacementCardUI)
        {
            GetComponent<Button>().enabled = false;
            GetComponent<CanvasGroup>().enabled = false;
        }
    }

    /// <summary>
    /// Fills the stored popup for this card. SetLabelsTexts is positional, so the argument order
    /// must match the popup's label order; ProgressTextValue fills two labels.
    /// </summary>
    public void UpdatePropertiesPopupUI()
    {
        if (isTowerCard)
        {
            towerCardPropertiesPopup.Data.SetLabelsTexts
            (
                LocalizationManager.GetTranslation(cardRarity.ToString()),
                LocalizationManager.GetTranslation(cardNameI2Key),
                CardManager.Instance.GetCardUpgradeLevel(cardName).ToString(),
                ProgressTextValue, ProgressTextValue,
                GetUpgradeRequiredCoin().ToString(),
                GameManager.Instance.NumberToDisplayText(GetPowerValue()),
                LocalizationManager.GetTranslation(cardDescription),
                GameManager.Instance.NumberToDisplayText(GameManager.Instance.CoinAmount),
                ScriptLocalization.Level_abb + CardManager.Instance.GetCardUpgradeLevel(cardName).ToString(),
                ScriptLocalization.Level_abb + GetCardTotalUpgradeLevel().ToString(),
                GameManager.Instance.NumberToDisplayText(GetTotalUpgradePowerValue())
            );

            // The shared popup gets a tower preview only while its image slot has no child, so
            // reopening does not stack copies.
            if(towerCardPropertiesPopup.Data.Images[0].transform.childCount == 0)
            {
                GameObject tower = Instantiate((GameObject)Resources.Load(TowersPrefabPath + towerRace.ToString() + "/" + towerType.ToString()), towerCardPropertiesPopup.Data.Images[0].transform.position, Quaternion.identity);
                // The demo flag is set on the preview's drag handler; MergeImage is hidden below.
                tower.GetComponent<UITowerDragHandler>().demo = true;
                tower.transform.SetParent(towerCardPropertiesPopup.Data.Images[0].transform);
                tower.transform.localScale = new UnityEngine.Vector3(2.5f, 2.5f, 2.5f);
                tower.transform.localPosition = UnityEngine.Vector3.zero;
                tower.transform.rotation = Quaternion.identity;
                tower.transform.FindDeepChild("MergeImage").gameObject.SetActive(false);
            }

            // Images[5] and [6] show only when an upgrade is affordable in cards and the card is
            // not maxed.
            bool isEnoughCard = GetGainedCards() >= GetUpgradeRequiredCard();

            towerCardPropertiesPopup.Data.Images[0].sprite = icon.sprite;
            towerCardPropertiesPopup.Data.Images[0].SetNativeSize();
            towerCardPropertiesPopup.Data.Images[1].fillAmount = ProgressValue;
            towerCardPropertiesPopup.Data.Images[5].gameObject.SetActive(isEnoughCard && !cardState.isMaxUpgrade);
            towerCardPropertiesPopup.Data.Images[6].gameObject.SetActive(isEnoughCard && !cardState.isMaxUpgrade);
            // Labels[4] (cards) and Labels[5] (coins) turn red when their requirement is not met,
            // and yellow otherwise.
            towerCardPropertiesPopup.Data.Labels[4].GetComponent<TextMeshProUGUI>().color = !isEnoughCard ? UnityEngine.Color.red : UnityEngine.Color.yellow;
            towerCardPropertiesPopup.Data.Labels[5].GetComponent<TextMeshProUGUI>().color = GetUpgradeRequiredCoin() > GameManager.Instance.CoinAmount ? UnityEngine.Color.red : UnityEngine.Color.yellow;
            towerCardPropertiesPopup.Data.SetButtonsCallbacks(UpgradeButtonClickEvent, SetCardActiveButtonClickEvent);

            // An active tower shows the "is active" text instead of the Use button.
            bool isTowerActive = TowerManager.Instance.IsTowerActive(towerRace, towerType);
            towerCardPropertiesPopup.transform.FindDeepChild("TextIsActive").gameObject.SetActive(isTowerActive);
            towerCardPropertiesPopup.transform.FindDeepChild("ButtonUse").gameObject.SetActive(!isTowerActive);

            towerCardPropertiesPopup.Data.Images[2].gameObject.SetActive(ProgressValue >= 1 && !cardState.isMaxUpgrade);
            towerCardPropertiesPopup.transform.FindDeepChild("UpgradeArrow").gameObject.SetActive(ProgressValue >= 1 && !cardState.isMaxUpgrade);
            // At max level, the upgrade button (Buttons[0]) is hidden and Labels[3] shows "Max".
            if (cardState.isMaxUpgrade)
            {
                towerCardPropertiesPopup.Data.Images[3].gameObject.SetActive(true);
                towerCardPropertiesPopup.Data.Buttons[0].gameObject.SetActive(false);
                towerCardPropertiesPopup.Data.Labels[3].GetComponent<TextMeshProUGUI>().text = ScriptLocalization.Max;
                towerCardPropertiesPopup.Data.Images[4].gameObject.SetActive(true);
            }
        }
        else
        {
            // The non-tower layout has fewer labels and no power values, so the argument order
            // differs from the tower branch.
            otherCardPropertiesPopup.Data.SetLabelsTexts
            (
                LocalizationManager.GetTranslation(cardRarity.ToString()),
                LocalizationManager.GetTranslation(cardNameI2Key),
                CardManager.Instance.GetCardUpgradeLevel(cardName).ToString(),
                ProgressTextValue, ProgressTextValue,
                GetUpgradeRequiredCoin().ToString(),
                LocalizationManager.GetTranslation(cardDescription),
                GameManager.Instance.NumberToDisplayText(GameManager.Instance.CoinAmount)
            );

            otherCardPropertiesPopup.Data.Images[0].sprite = icon.sprite;
            otherCardPropertiesPopup.Data.Images[0].SetNativeSize();
            otherCardPropertiesPopup.Data.Images[1].fillAmount = ProgressValue;
            otherCardPropertiesPopup.Data.Labels[4].GetComponent<TextMeshProUGUI>().color = GetUpgradeRequiredCard() > GetGainedCards() ? UnityEngine.Color.red : UnityEngine.Color.yellow;
            otherCardPropertiesPopup.Data.Labels[5].GetComponent<TextMeshProUGUI>().color = GetUpgradeRequiredCoin() > GameManager.Instance.CoinAmount ? UnityEngine.Color.red : UnityEngine.Color.yellow;
            otherCardPropertiesPopup.Data.SetButtonsCallbacks(UpgradeButtonClickEvent, SetCardActiveButtonClickEvent);
            
            otherCardPropertiesPopup.Data.Images[2].gameObject.SetActive(ProgressValue >= 1 && !cardState.isMaxUpgrade);
            otherCardPropertiesPopup.transform.FindDeepChild("UpgradeArrow").gameObject.SetActive(ProgressValue >= 1 && !cardState.isMaxUpgrade);
            if (cardState.isMaxUpgrade)
            {
                otherCardPropertiesPopup.Data.Images[3].gameObject.SetActive(true);
                otherCardPropertiesPopup.Data.Buttons[0].gameObject.SetActive(false);
                otherCardPropertiesPopup.Data.Labels[3].GetComponent<TextMeshProUGUI>().text = ScriptLocalization.Max;
                otherCardPropertiesPopup.Data.Images[4].gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Must run after UpdatePropertiesPopupUI, which can re-enable the Use button.
    /// </summary>
    private void PrepareChestPropertiesUI()
    {
        if (isTowerCard)
        {
            towerCardPropertiesPopup.transform.FindDeepChild("TextIsActive").gameObject.SetActive(false);
            towerCardPropertiesPopup.transform.FindDeepChild("ButtonUse").gameObject.SetActive(false);
            towerCardPropertiesPopup.transform.FindDeepChild("ButtonUpgrade").gameObject.SetActive(false);
        }
        else
        {
            otherCardPropertiesPopup.transform.FindDeepChild("ButtonUpgrade").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// After an upgrade, damage and fire range are recomputed for this card name.
    /// </summary>
    private void OnUpgradeButtonClicked()
    {
        DoUpgrade();
        TowerManager.Instance.ComputeTowerDamage(cardName);
        TowerManager.Instance.SetFireRange(cardName);
    }

    /// <summary>
    /// If the race is not active and four active prefabs exist already, the user is asked which one
    /// to replace. Otherwise the tower is activated, and ActiveCardChangedAction redraws every
    /// subscribed card, this one included.
    /// </summary>
    private void OnSetCardActive()
    {
        if (!TowerManager.Instance.IsActiveRace(towerRace) && TowerManager.Instance.ActiveTowersPrefabDic.Count == 4)
        {
            UIManager.Instance.ShowReplaceActiveRacePopup(this, towerRace, towerType);
            return;
        }

        TowerManager.Instance.ChangeActiveTower(towerRace, towerType);
        UpdatePropertiesPopupUI();
        UpdateUI();
        CardManager.Instance.ActiveCardChangedAction();
        TowerManager.Instance.ComputeTowerDamage(cardName);
    }
    
    /// <summary>
    /// Fetches the popup each time and stores the references that DoUpgrade and
    /// UpdatePropertiesPopupUI use later.
    /// </summary>
    public void ShowPropertiesPopup()
    {
        if (isTowerCard)
        {
            towerCardPropertiesPopup = UIPopup.GetPopup("TowerCardPropertiesPopup");
            cardPropertiesPopup = towerCardPropertiesPopup.GetComponent<CardPropertiesPopup>();
            UpdatePropertiesPopupUI();
            if (chestModePropertiesUI)
            {
                PrepareChestPropertiesUI();
            }

            // Only tower cards initialise the popup's own component and its upgrade parameters.
            towerCardPropertiesPopup.GetComponent<CardPropertiesPopup>().Init(cardName, towerRace, towerType, cardType);
            towerCardPropertiesPopup.GetComponent<CardPropertiesPopup>().UpdateUpgradeParamUI(false);
            UIPopupManager.ShowPopup(towerCardPropertiesPopup, false);

        }
        else
        {
            otherCardPropertiesPopup = UIPopup.GetPopup("OtherCardPropertiesPopup");
            cardPropertiesPopup = otherCardPropertiesPopup.GetComponent<CardPropertiesPopup>();
            UpdatePropertiesPopupUI();
            if(chestModePropertiesUI)
            {
                PrepareChestPropertiesUI();
            }

            UIPopupManager.ShowPopup(otherCardPropertiesPopup, false);
        }
    }

    public void UnlockCard()
    {
        CardManager.Instance.AllCardsState[cardName].isLocked = false;
    }

    /// <summary>
    /// Cards needed from the current level; the overload below takes any level for the simulation
    /// in GetCardTotalUpgradeLevel.
    /// </summary>
    public int GetUpgradeRequiredCard()
    {
        return CardManager.Instance.GetUpgradeRequiredCard(cardName);
    }
    public int GetUpgradeRequiredCard(int currentUpgradeLevel)
    {
        return CardManager.Instance.GetUpgradeRequiredCard(cardName, currentUpgradeLevel);
    }

    public int GetUpgradeRequiredCoin()
    {
        return CardManager.Instance.GetUpgradeRequiredCoin(cardName);
    }

    public int GetGainedCards()
    {
        return CardManager.Instance.AllCardsState[cardName].gainedCards;
    }

    public bool IsCardLocked()
    {
        return CardManager.Instance.AllCardsState[cardName].isLocked;
    }

    public bool IsCardActive()
    {
        return CardManager.Instance.AllCardsState[cardName].isActive;
    }

    public bool IsTowerActive()
    {
        return TowerManager.Instance.IsTowerActive(towerRace, towerType);
    }

    /// <summary>
    /// Raises the level by one and marks the card maxed once it reaches maxUpgradeLevel for its
    /// type. With a max of 20, going from 19 to 20 sets the flag. Damage values are then rebuilt
    /// and the state is saved.
    /// </summary>
    public void LevelUp()
    {
        CardManager.Instance.AllCardsState[cardName].upgradeLevel++;
        CardManager.Instance.AllCardsState[cardName].isMaxUpgrade = CardManager.Instance.AllCardsState[cardName].upgradeLevel >= CardManager.Instance.maxUpgradeLevel[cardType];

        TowerManager.Instance.InitDamageValues();
        CardManager.Instance.SaveCardsState();
    }

    public bool GetCardLockState()
    {
        return CardManager.Instance.AllCardsState[cardName].isLocked;
    }

    /// <summary>
    /// Changes the count without clamping or saving; saving happens elsewhere, e.g. in LevelUp.
    /// </summary>
    public void AddCard(int cardNum)
    {
        CardManager.Instance.AllCardsState[cardName].gainedCards += cardNum;
    }

    public void SubtractCard(int cardNum)
    {
        CardManager.Instance.AllCardsState[cardName].gainedCards -= cardNum;
    }

    /// <summary>
    /// Sums the table entries after the current level and ignores cards already gained. For
    /// example, at level 2 with [0,2,4,10,20], indices 3 and 4 give 30.
    /// </summary>
    public int GetRemainingRequiredCardsToMax()
    {
        var requiredCardsPerLevel = CardManager.Instance.upgradeRequiredCards[cardType];

        int remainingRequiredCards = 0;
        for (int i = CardManager.Instance.GetCardUpgradeLevel(cardName) + 1; i < requiredCardsPerLevel.Count; i++)
        {
            remainingRequiredCards += requiredCardsPerLevel[i];
        }

        return remainingRequiredCards;
    }

    /// <summary>
    /// Rarity tint for the power text; unknown values fall back to the Common color.
    /// </summary>
    private Color GetCardTextColor()
    {
        switch (cardRarity)
        {
            case Rarity.Common:
                return new Color(208f / 255, 215f / 255, 225f / 255);
            case Rarity.Rare:
                return new Color(219f / 255, 231f / 255, 239f / 255);
            case Rarity.Epic:
                return new Color(228f / 255, 213f / 255, 236f / 255); 
            case Rarity.Legendary:
                return new Color(238f / 255, 228f / 255, 209f / 255); 
            default:
                return new Color(208f / 255, 215f / 255, 225f / 255);
        }
    }
}
