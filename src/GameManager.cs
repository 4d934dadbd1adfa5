using UnityEngine;
using Doozy.Engine;
using Doozy.Engine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine.UI;
using System;
using RTLTMPro;
#if UNITY_ANDROID
using Unity.Notifications.Android;
using Google.Play.Review;
using Google.Play.Common;
#endif
using UnityEngine.Networking;
using UnityEngine.Purchasing;
public class GameManager : MonoBehaviour
{

    public static GameManager Instance;
    public bool IsPlayPaused { get; set; }

    public bool LevelEnded { get; set; }
    public System.Action GemAmountChangedEvent;
    public System.Action CoinAmountChangedEvent;
    public bool FirstRun;
    public enum LevelType : int
    {
        Normal,
        Boss
    }

    int currentLevelNumber;
    int coinAmount;
    int gemAmount;
    int energyAmount;
    int currentArea;
    int energyMultiplier;
    float speedMultiplier;


    Tower selectedTower;
    Transform PreviousTowerPosition;
    Toast tost;
    List<List<int>> enemyKillingRewardList;
    List<List<int>> towerSpawnerCostList;
    List<int> numberOfLevelsInArea;

    int towerSpawnerCost;
    int enemyKillingReward;
    int tempAreaNumber;
    int sumOfPreviousAreaLevels;
    bool firstInit;
    bool autoMerge;
    int numberOfLevelFail;
    GameObject pauserObject;



    public int CurrentArea
    {
        get { return currentArea; }
        set
        {
            currentArea = value;
            PlayerPrefsManager.Instance.CurrentArea = value;
            MasterCanvasUIManager.Instance.currentAreaText.text = I2.Loc.ScriptLocalization.Area + " " + value.ToString();
            LastTotalLevelNumber=0;
            for(int i = 0; i < value;i++)
            {
                LastTotalLevelNumber+= numberOfLevelsInArea[i + 1];
            }
            MasterCanvasUIManager.Instance.lastLevelNumberText.text = LastTotalLevelNumber.ToString();
        }
    }

    public int CurrentRoundNumberInArea { get; set; }
    public int CurrentLevelNumber
    {
        get { return currentLevelNumber; }
        set
        {
            currentLevelNumber = value;
            PlayerPrefsManager.Instance.CurrentLevel = value;
            int levelInArea = value;
            sumOfPreviousAreaLevels = 0;
            for (int i = 1; levelInArea > numberOfLevelsInArea[i]; levelInArea -= numberOfLevelsInArea[i], i++) {
                sumOfPreviousAreaLevels += numberOfLevelsInArea[i];
            }
            CurrentLevelNumberInArea = levelInArea;
            CalculateAreaNumber();
        }
    }

    void Awake()
    {
        if (!Instance) Instance = this;
        Input.multiTouchEnabled = false;
    }

    void OnEnable()
    {
        if (PlayerPrefsManager.Instance.VersionCode < PlayerPrefsManager.VERSON_CODE)
            FirstRun = true;
        print("GameManger FirstRun: "+FirstRun);
        LoadGameplayBaseValues();
        CurrentLevelNumber = PlayerPrefsManager.Instance.CurrentLevel;
        EnergyAmount = PlayerPrefsManager.Instance.EnergyAmount;
        CoinAmount = PlayerPrefsManager.Instance.CoinAmount;
        GemAmount = PlayerPrefsManager.Instance.GemAmount;
        SpeedMultiplier = PlayerPrefsManager.Instance.SpeedMultiplier;
        EnergyMultiplier = PlayerPrefsManager.Instance.EnergyMultiplier;
        CurrentArea = PlayerPrefsManager.Instance.CurrentArea;
        AutoMerge = PlayerPrefsManager.Instance.AutoMerge;

        ShowFightBossTutorial = false;
        LevelEnded = true;
        CalculateRoundNumber();
        CardManager.Instance.Init();
        PositionManager.Instance.Init();
        TowerManager.Instance.Init();
        ChestManager.Instance.Init();
        EnemySpawner.Instance.Init();
        SpecialOfferManager.Instance.Init();
        CalculateAreaNumber();
        tempAreaNumber = CurrentArea;
        TowerSpawnerLevel = CardManager.Instance.GetTowerSpawnerLevel();
        UIManager.Instance.CheckIfCardIsUpgradable();
        InitLevel();
    }

    void Start()
    {

        BossFightHasShownToUser = false;
        fightBossButtonClicked = false;

        MasterCanvasUIManager.Instance.shopViewButton.gameObject.SetActive(PlayerPrefsManager.Instance.ShowShopViewButton || CurrentLevelNumber > 20);

        MasterCanvasUIManager.Instance.cardsViewButton.gameObject.SetActive(PlayerPrefsManager.Instance.ShowCardViewButton || CurrentLevelNumber > 20);


        if (PlayerPrefsManager.Instance.VersionCode < 7 && CurrentLevelNumber > 20 && CurrentLevelNumber < 51)
        {
            GemAmount += 400;
            EnergyAmount += 1000;
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Gem", 400f, "Reward", CurrentLevelNumber.ToString());
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Energy", 1000, "Reward", CurrentLevelNumber.ToString());

            MetrixManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Gem", 400, "Reward", CurrentLevelNumber.ToString());
            MetrixManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Energy", 1000, "Reward", CurrentLevelNumber.ToString());

            AppsFlyerManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Gem", 400, "Reward", CurrentLevelNumber.ToString());
            AppsFlyerManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Energy", 1000, "Reward", CurrentLevelNumber.ToString());

            UIPopup popup = UIPopup.GetPopup("IconMessagePopup");
            popup.Data.SetLabelsTexts(I2.Loc.ScriptLocalization.Reward_for_update,  "400 " + I2.Loc.ScriptLocalization.Gem + "\n\r1000 " + I2.Loc.ScriptLocalization.Energy);
            popup.Data.SetImagesSprites(TutorialManager.Instance.gemSprite);
            popup.Data.Images[0].SetNativeSize();
            popup.Data.Images[0].transform.localScale *= 2f;
            UIPopupManager.ShowPopup(popup);
        }

        if (currentLevelNumber == 2 && EnergyAmount < 16) {
            EnergyAmount = 16;
        }
        PlayerPrefsManager.Instance.VersionCode = PlayerPrefsManager.VERSON_CODE;
        LevelStart();

        if (firstInit) {
            SaveGameplayBaseValues();
        }

    }

    public void CreateTower() {
        TowerManager.Instance.CreateTower();
    }

    void CalculateRoundNumber()
    {
        CurrentRoundNumberInArea = Mathf.CeilToInt(CurrentLevelNumberInArea / 4f);
    }

    void CalculateAreaNumber()
    {
        int tempLevelNumber = CurrentLevelNumber;
        int area = 0;
        while(tempLevelNumber > 0)
        {
            tempLevelNumber -= numberOfLevelsInArea[area + 1];
            area++;
        }
        CurrentArea = area;
    }

    public int GetLevelCount(int areaNumber) {
        return numberOfLevelsInArea.Where((x, i) => i <= areaNumber).Sum();
    }

    public void UpgradeBaseFragment() {
        TowerSpawnerLevel = CardManager.Instance.GetTowerSpawnerLevel();
    }

    public void ReduceEnergy()
    {
        EnergyAmount = EnergyAmount - TowerSpawnerCost;
        GamePlaySinkEnergy += TowerSpawnerCost;
    }

    public void Add2000Gem() {
        GemAmount += 2000;
    }
    public void AddEnergy(int value, bool save) {

        EnergyAmount = EnergyAmount + value;
        if (save) {
            PlayerPrefsManager.Instance.EnergyAmount = EnergyAmount;
        }
    }

    public void AddEnergy(int value, string gaItemTye, string gaItemId)
    {
        EnergyAmount = EnergyAmount + value;
        PlayerPrefsManager.Instance.EnergyAmount = EnergyAmount;
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Energy", value, gaItemTye, gaItemId);
        MetrixManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Energy", value, gaItemTye, gaItemId);
        AppsFlyerManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Energy", value, gaItemTye, gaItemId);
    }

    public void AddGem(int value, string gaItemTye, string gaItemId)
    {
        GemAmount += value;
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Gem", value, gaItemTye, gaItemId);
        MetrixManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Gem", value, gaItemTye, gaItemId);
        AppsFlyerManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Gem", value, gaItemTye, gaItemId);
    }

    public void DecreaseGem(int value, string gaItemTye, string gaItemId)
    {
        GemAmount -= value;
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Gem", value, gaItemTye, gaItemId);
        MetrixManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Gem", value, gaItemTye, gaItemId);
        AppsFlyerManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Gem", value, gaItemTye, gaItemId);
    }

    public void AddCoin(int value, string gaItemTye, string gaItemId)
    {
        CoinAmount += value;
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Coin", value, gaItemTye, gaItemId);
        MetrixManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Coin", value, gaItemTye, gaItemId);
        AppsFlyerManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Coin", value, gaItemTye, gaItemId);
    }

    public void DecreaseCoin(int value, string gaItemTye, string gaItemId)
    {
        CoinAmount -= value;
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Coin", value, gaItemTye, gaItemId);
        MetrixManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Coin", value, gaItemTye, gaItemId);
        AppsFlyerManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Coin", value, gaItemTye, gaItemId);
    }

    public string GemAmountStr
    {
        get
        {
            return NumberToDisplayText(GemAmount);
        }

    }
        public string CoinAmountStr
    {
        get
        {
            return NumberToDisplayText(CoinAmount);
        }

    }

    public string EnergyAmountStr
    {
        get
        {
            return NumberToDisplayText(EnergyAmount);
        }
    }


    public  int TowerSpawnerCost
    {
        get
        {
            return towerSpawnerCost;
        }
        set
        {
            towerSpawnerCost = value;
            GameCanvasUIManager.Instance.towerSpawnerCostText.text = value.ToString();
        }
    }

    public  int TowerSpawnerLevel
    {
        get
        {
            return CardManager.Instance.GetTowerSpawnerLevel();
        }
        set
        {
            GameCanvasUIManager.Instance.towerSpawnerLevelText.text = value.ToString();
        }
    }

    public float SpeedMultiplier
    {
        get
        {
            return speedMultiplier;
        }
        set
        {
            PlayerPrefsManager.Instance.SpeedMultiplier = value;
            speedMultiplier = value;
        }
    }

    public int EnergyMultiplier
    {
        get
        {
            return energyMultiplier;
        }
        set
        {
            PlayerPrefsManager.Instance.EnergyMultiplier = value;
            energyMultiplier = value;
        }
    }

    public int EnergyCardAmount
    {
        get
        {
            return TowerSpawnerCost * 20;
        }
    }

    public int EnergyAmount
    {
        get { return energyAmount; }
        set
        {
            energyAmount = value;
            GameCanvasUIManager.Instance.energyAmountText.text = NumberToDisplayText(value);

        }
    }

    public int CoinAmount
    {
        get { return coinAmount; }
        set
        {
            int currentValue = coinAmount;
            coinAmount = value;
            MasterCanvasUIManager.Instance.cardsCoinAmount.text = NumberToDisplayText(value);
            MasterCanvasUIManager.Instance.IncrementalTextAdd(currentValue, value, MasterCanvasUIManager.Instance.shopCoinAmount, MasterCanvasUIManager.PickupType.Coin);
            PlayerPrefsManager.Instance.CoinAmount = value;
            if(CoinAmountChangedEvent != null)
            {
                CoinAmountChangedEvent.Invoke();
            }
        }
    }

    public int GemAmount
    {
        get { return gemAmount; }
        set
        {
            int currentValue = gemAmount;
            gemAmount = value;
            MasterCanvasUIManager.Instance.cardsGemAmount.text = NumberToDisplayText(value);
            MasterCanvasUIManager.Instance.IncrementalTextAdd(currentValue, value, MasterCanvasUIManager.Instance.shopGemAmount, MasterCanvasUIManager.PickupType.Gem);
            PlayerPrefsManager.Instance.GemAmount = value;
            if (GemAmountChangedEvent != null)
            {
                GemAmountChangedEvent.Invoke();
            }
        }
    }

    public GameManager.LevelType CurrentLevelType
    {
        get
        {
            if (CurrentLevelNumberInArea % PlayerPrefsManager.BossLevelMultiple == 0 || CurrentLevelNumber == LastTotalLevelNumber)
                return LevelType.Boss;
            else
                return LevelType.Normal;

        }
        
    }

    public GameManager.LevelType NextLevelType
    {
        get
        {
            if ((CurrentLevelNumberInArea+1) % PlayerPrefsManager.BossLevelMultiple == 0 || (CurrentLevelNumber+1) == LastTotalLevelNumber)
                return LevelType.Boss;
            else
                return LevelType.Normal;

        }

    }

    public int CurrentLevelNumberInArea { get; set; }

    public int LastTotalLevelNumber { get; set; }

    public bool BossLevelFailed
    {
        get
        {
            return PlayerPrefsManager.Instance.BossLevelFailed;
        }
        set
        {
            if (value)
                PlayerPrefsManager.Instance.FailedBossLevelNumber = CurrentLevelNumber;
            PlayerPrefsManager.Instance.BossLevelFailed = value;
        }
    }



    public bool AutoMerge
    {
        get
        {
            return autoMerge;
        }
        set
        {
            autoMerge = value;
            PlayerPrefsManager.Instance.AutoMerge = value;
        }
    }

    public int GamePlaySourceEnergy {
        get;set;
    }

    public int GamePlaySinkEnergy {
        get;set;
    }

    public bool ShowFightBossTutorial { get; set; }

    public bool BossFightHasShownToUser { get; set; }

    public void SetTrashActive(bool active) {
        if (CurrentLevelNumber < 5) return;
        if (active)
        {
            GameCanvasUIManager.Instance.trashGameObject.SetActive(true);
            GameCanvasUIManager.Instance.towerSpawnerButton.SetActive(false);
            return;
        }
        if (PositionManager.Instance.IsMergePositionsFull())
        {
            GameCanvasUIManager.Instance.trashGameObject.SetActive(true);
            GameCanvasUIManager.Instance.towerSpawnerButton.SetActive(false);
            return;
        }
        GameCanvasUIManager.Instance.trashGameObject.SetActive(false);
        GameCanvasUIManager.Instance.towerSpawnerButton.SetActive(true);
    }

    public void SpawnEnemies()
    {
        EnemySpawner.Instance.Spawn();
    }
  
    
    public string NumberToDisplayText( double num)
    {

        if(num < 1000)
        {
            return num.ToString("0");
        }
        else if (num < 1000000)
        {
            return (num / 1000).ToString("0.##") + "K";
        }
        else if (num < 1000000000)
        {
            return (num / 1000000).ToString("0.##") + "M";
        } else if (num < 1e+12)
        {
            return (num / 1000000000).ToString("0.##") + "B";
        }
        else if (num < 1e+15)
        {
            return (num / 1e+12).ToString("0.##") + "T";
        } else if (num < 1e+18)
        {
            return (num / 1e+15).ToString("0.##") + "Qd";
        } else if (num < 1e+21)
        {
            return (num / 1e+18).ToString("0.##") + "Qt";
        } else if (num < 1e+24)
        {
            return (num / 1e+21).ToString("0.##") + "Sx";
        }
        else if (num < 1e+27)
        {
            return (num / 1e+24).ToString("0.##") + "Sp";
        }
        else if (num < 1e+30)
        {
            return (num / 1e+27).ToString("0.##") + "Oct";
        }
        else if (num < 1e+33)
        {
            return (num / 1e+30).ToString("0.##") + "Non";
        }
        else if (num < 1e+36)
        {
            return (num / 1e+33).ToString("0.##") + "Dec";
        }
        else if (num < 1e+39)
        {
            return (num / 1e+36).ToString("0.##") + "Und";
        }
        else if (num < 1e+42)
        {
            return (num / 1e+39).ToString("0.##") + "Dud";
        }
        else if (num < 1e+45)
        {
            return (num / 1e+42).ToString("0.##") + "Trd";
        }
        else if (num < 1e+48)
        {
            return (num / 1e+45).ToString("0.##") + "Qad";
        }
        else if (num < 1e+51)
        {
            return (num / 1e+48).ToString("0.##") + "Qud";
        }
        else if (num < 1e+54)
        {
            return (num / 1e+51).ToString("0.##") + "Sxd";
        }
        else if (num < 1e+57)
        {
            return (num / 1e+54).ToString("0.##") + "Spd";
        }
        else if (num < 1e+60)
        {
            return (num / 1e+57).ToString("0.##") + "Ocd";
        }
        else if (num < 1e+63)
        {
            return (num / 1e+60).ToString("0.##") + "Nod";
        }
        else if (num < 1e+66)
        {
            return (num / 1e+63).ToString("0.##") + "Vig";
        }
        else if (num < 1e+69)
        {
            return (num / 1e+66).ToString("0.##") + "Unv";
        }
        else if (num < 1e+72)
        {
            return (num / 1e+69).ToString("0.##") + "Duv";
        }
        else if (num < 1e+75)
        {
            return (num / 1e+72).ToString("0.##") + "Trv";
        }
        else if (num < 1e+78)
        {
            return (num / 1e+75).ToString("0.##") + "Qav";
        }
        else if (num < 1e+81)
        {
            return (num / 1e+78).ToString("0.##") + "Quv";
        }
        else if (num < 1e+84)
        {
            return (num / 1e+81).ToString("0.##") + "Sxv";
        }
        else if (num < 1e+87)
        {
            return (num / 1e+84).ToString("0.##") + "Spv";
        }
        else if (num < 1e+90)
        {
            return (num / 1e+87).ToString("0.##") + "Ocv";
        }
        else if (num < 1e+93)
        {
            return (num / 1e+90).ToString("0.##") + "Nov";
        }
        else if (num < 1e+96)
        {
            return (num / 1e+93).ToString("0.##") + "Tri";
        }
        else if (num < 1e+99)
        {
            return (num / 1e+96).ToString("0.##") + "Unt";
        }
        else if (num < 1e+102)
        {
            return (num / 1e+99).ToString("0.##") + "Dut";
        }
        else if (num < 1e+105)
        {
            return (num / 1e+102).ToString("0.##") + "Trt";
        }
        else if (num < 1e+108)
        {
            return (num / 1e+105).ToString("0.##") + "Qat";
        }
        else if (num < 1e+111)
        {
            return (num / 1e+108).ToString("0.##") + "Qut";
        }
        else if (num < 1e+114)
        {
            return (num / 1e+111).ToString("0.##") + "Sxt";
        }
        else if (num < 1e+117)
        {
            return (num / 1e+114).ToString("0.##") + "Spt";
        }
        else if (num < 1e+120)
        {
            return (num / 1e+117).ToString("0.##") + "Octt";
        }
        else if (num < 1e+123)
        {
            return (num / 1e+120).ToString("0.##") + "Not";
        }
        else if (num < 1e+126)
        {
            return (num / 1e+123).ToString("0.##") + "Qag";
        }
        else if (num < 1e+129)
        {
            return (num / 1e+126).ToString("0.##") + "Unqa";
        }
        else if (num < 1e+132)
        {
            return (num / 1e+129).ToString("0.##") + "Duqa";
        }
        else if (num < 1e+135)
        {
            return (num / 1e+132).ToString("0.##") + "Trqa";
        }
        else if (num < 1e+138)
        {
            return (num / 1e+135).ToString("0.##") + "Qaqa";
        }
        else if (num < 1e+141)
        {
            return (num / 1e+138).ToString("0.##") + "Quqa";
        }
        else if (num < 1e+144)
        {
            return (num / 1e+141).ToString("0.##") + "Sxqa";
        }
        else if (num < 1e+147)
        {
            return (num / 1e+144).ToString("0.##") + "Spqa";
        }
        else if (num < 1e+150)
        {
            return (num / 1e+147).ToString("0.##") + "Ocqa";
        }
        else if (num < 1e+153)
        {
            return (num / 1e+150).ToString("0.##") + "Noqa";
        }
        else if (num < 1e+156)
        {
            return (num / 1e+153).ToString("0.##") + "Qug";
        }
        else if (num < 1e+159)
        {
            return (num / 1e+156).ToString("0.##") + "Unqu";
        }
        else if (num < 1e+162)
        {
            return (num / 1e+159).ToString("0.##") + "Duqu";
        }
        else if (num < 1e+165)
        {
            return (num / 1e+162).ToString("0.##") + "Trqu";
        }
        else if (num < 1e+168)
        {
            return (num / 1e+165).ToString("0.##") + "Qaqu";
        }
        else if (num < 1e+171)
        {
            return (num / 1e+168).ToString("0.##") + "Ququ";
        }
        else if (num < 1e+174)
        {
            return (num / 1e+171).ToString("0.##") + "Sxqu";
        }
        else if (num < 1e+177)
        {
            return (num / 1e+174).ToString("0.##") + "Spqu";
        }
        else if (num < 1e+180)
        {
            return (num / 1e+177).ToString("0.##") + "Ocqu";
        }
        else if (num < 1e+183)
        {
            return (num / 1e+180).ToString("0.##") + "Noqu";
        }
        else if (num < 1e+186)
        {
            return (num / 1e+183).ToString("0.##") + "Seg";
        }
        else if (num < 1e+189)
        {
            return (num / 1e+186).ToString("0.##") + "Unse";
        }
        else if (num < 1e+192)
        {
            return (num / 1e+189).ToString("0.##") + "Duse";
        }
        else if (num < 1e+195)
        {
            return (num / 1e+192).ToString("0.##") + "Trse";
        }
        else if (num < 1e+198)
        {
            return (num / 1e+195).ToString("0.##") + "Qase";
        }
        else if (num < 1e+201)
        {
            return (num / 1e+198).ToString("0.##") + "Quse";
        }
        else if (num < 1e+204)
        {
            return (num / 1e+201).ToString("0.##") + "Sxse";
        }
        else if (num < 1e+207)
        {
            return (num / 1e+204).ToString("0.##") + "Spse";
        }
        else if (num < 1e+210)
        {
            return (num / 1e+207).ToString("0.##") + "Ocse";
        }
        else if (num < 1e+213)
        {
            return (num / 1e+210).ToString("0.##") + "Nose";
        }
        else if (num < 1e+216)
        {
            return (num / 1e+213).ToString("0.##") + "Spg";
        }
        else if (num < 1e+219)
        {
            return (num / 1e+216).ToString("0.##") + "Unsp";
        }
        else if (num < 1e+222)
        {
            return (num / 1e+219).ToString("0.##") + "Dusp";
        }
        else if (num < 1e+225)
        {
            return (num / 1e+222).ToString("0.##") + "Trsp";
        }
        else if (num < 1e+228)
        {
            return (num / 1e+225).ToString("0.##") + "Qasp";
        }
        else if (num < 1e+231)
        {
            return (num / 1e+228).ToString("0.##") + "Qusp";
        }
        else if (num < 1e+234)
        {
            return (num / 1e+231).ToString("0.##") + "Sxsp";
        }
        else if (num < 1e+237)
        {
            return (num / 1e+234).ToString("0.##") + "Spsp";
        }
        else if (num < 1e+240)
        {
            return (num / 1e+237).ToString("0.##") + "Ocsp";
        }
        else if (num < 1e+243)
        {
            return (num / 1e+240).ToString("0.##") + "Nosp";
        }
        else if (num < 1e+246)
        {
            return (num / 1e+243).ToString("0.##") + "Ocg";
        }
        else if (num < 1e+249)
        {
            return (num / 1e+246).ToString("0.##") + "Uno";
        }
        else if (num < 1e+252)
        {
            return (num / 1e+249).ToString("0.##") + "Duo";
        }
        else if (num < 1e+255)
        {
            return (num / 1e+252).ToString("0.##") + "Tro";
        }
        else if (num < 1e+258)
        {
            return (num / 1e+255).ToString("0.##") + "Qao";
        }
        else if (num < 1e+261)
        {
            return (num / 1e+258).ToString("0.##") + "Quo";
        }
        else if (num < 1e+264)
        {
            return (num / 1e+261).ToString("0.##") + "Sxo";
        }
        else if (num < 1e+267)
        {
            return (num / 1e+264).ToString("0.##") + "Spo";
        }
        else if (num < 1e+270)
        {
            return (num / 1e+267).ToString("0.##") + "Oco";
        }
        else if (num < 1e+273)
        {
            return (num / 1e+270).ToString("0.##") + "Noo";
        }
        else
        {
            return (num).ToString("0.##") + "Zil";
        }


    }

    void UpdageLevelNumbersUI() {
        int levelInArea;
        for (int i = 0; i < MasterCanvasUIManager.Instance.levelImageList.Length; i++)
        {
            MasterCanvasUIManager.Instance.levelImageList[i].gameObject.SetActive(i > MasterCanvasUIManager.Instance.levelImageList.Length - (numberOfLevelsInArea[CurrentArea] -((CurrentRoundNumberInArea-1)*4)) - 1);
            MasterCanvasUIManager.Instance.levelImageList[i].color =new Color(MasterCanvasUIManager.Instance.levelImageList[i].color.r, MasterCanvasUIManager.Instance.levelImageList[i].color.g, MasterCanvasUIManager.Instance.levelImageList[i].color.b,0.43f);
            MasterCanvasUIManager.Instance.levelTextList[i].color = new Color(MasterCanvasUIManager.Instance.levelTextList[i].color.r, MasterCanvasUIManager.Instance.levelTextList[i].color.g, MasterCanvasUIManager.Instance.levelTextList[i].color.b, 0.43f);
        }

        levelInArea = (CurrentRoundNumberInArea-1) * 4;
        levelInArea += sumOfPreviousAreaLevels;
        for (int i = 0; i < MasterCanvasUIManager.Instance.levelImageList.Length; i++)
        {
            if (MasterCanvasUIManager.Instance.levelImageList[i].IsActive()) {
                MasterCanvasUIManager.Instance.levelTextList[i].text =(++levelInArea).ToString(); 
                if(i < MasterCanvasUIManager.Instance.levelImageList.Length-1)MasterCanvasUIManager.Instance.levelImageList[i].sprite = GetLevelBoxSprite(levelInArea);
            }
        }


        levelInArea = (CurrentRoundNumberInArea-1) * 4;
        for (int i = 0; i < MasterCanvasUIManager.Instance.levelImageList.Length; i++)
        {
            if (MasterCanvasUIManager.Instance.levelImageList[i].IsActive()) {
                if (CurrentLevelNumberInArea == ++levelInArea) {
                    MasterCanvasUIManager.Instance.levelImageList[i].color =new Color(MasterCanvasUIManager.Instance.levelImageList[i].color.r, MasterCanvasUIManager.Instance.levelImageList[i].color.g, MasterCanvasUIManager.Instance.levelImageList[i].color.b,1f);
                    MasterCanvasUIManager.Instance.levelTextList[i].color = new Color(MasterCanvasUIManager.Instance.levelTextList[i].color.r, MasterCanvasUIManager.Instance.levelTextList[i].color.g, MasterCanvasUIManager.Instance.levelTextList[i].color.b, 1f);
                    break;
                }
            }
        }


        MasterCanvasUIManager.Instance.levelProgressBar.fillAmount = (float)CurrentLevelNumberInArea / numberOfLevelsInArea[CurrentArea];
        MasterCanvasUIManager.Instance.fightBossButton.gameObject.SetActive(BossLevelFailed);

        if (BossLevelFailed && !PlayerPrefsManager.Instance.BossFightIntroduced && TutorialManager.Instance != null)
        {
            TutorialManager.Instance.ShowFightBossTutorial(true);
            PlayerPrefsManager.Instance.BossFightIntroduced = true;
        }

    }

    private Sprite GetLevelBoxSprite(int levelNumber) {
        switch ( EnemySpawner.Instance.GetCurrentLevelEnemyType(levelNumber))
        {
            case EnemySpawner.EnemyType.Green:
                return UIManager.Instance.greenLevelBox;
            case EnemySpawner.EnemyType.Red:
                return UIManager.Instance.redLevelBox;
            case EnemySpawner.EnemyType.Blue:
                return UIManager.Instance.blueLevelBox;
            case EnemySpawner.EnemyType.Brown:
                return UIManager.Instance.brownLevelBox;
            case  EnemySpawner.EnemyType.Shield:
                return UIManager.Instance.grayLevelBox;
            default:
                return UIManager.Instance.generalLevelBox;
        }
    }

    void InitLevel()
    {

        PositionManager.Instance.InitLevelStart();
        CalculateRoundNumber();
        TowerSpawnerCost = towerSpawnerCostList[CurrentArea][CurrentRoundNumberInArea];
        enemyKillingReward = enemyKillingRewardList[CurrentArea][CurrentRoundNumberInArea];
        if (CurrentLevelNumberInArea == 1 && PlayerPrefsManager.Instance.LastPassedLevel < currentLevelNumber && energyAmount > TowerSpawnerCost * 20) {
            EnergyAmount = TowerSpawnerCost * 10;
        }


        CheckForIdle();
        PlayerPrefsManager.Instance.EnergyAmount = EnergyAmount;
        UpdageLevelNumbersUI();
        UIManager.Instance.InitLevel();
        RateUsManager();
    }

    public void LevelStart()
    {
        if (!LevelEnded)
        {
            return;
        }
        LevelEnded = false;
        Time.timeScale = 1;
        UIManager.Instance.Active2xTime(false);
        GamePlaySinkEnergy = GamePlaySourceEnergy = 0;
        StartCoroutine(_LevelStart());

    }

  
    IEnumerator _LevelStart()
    {
        yield return new WaitForSeconds(1f);
        if (CurrentLevelNumber > 18 || PlayerPrefsManager.Instance.LastPassedLevel > 17)
        {
            DailyRewardManager.instance.CheckDailyRewardStatus();
            MasterCanvasUIManager.Instance.dailyRewardButton.image.sprite = UIManager.Instance.dailyRewardEnabledSprite;
        }else if (PlayerPrefsManager.Instance.LastPassedLevel < 18)
        {
            MasterCanvasUIManager.Instance.dailyRewardButton.image.sprite = UIManager.Instance.dailyRewardDisabledSprite;
        }
        UIManager.Instance.Active2xTime(true);
        if (fightBossButtonClicked && BossLevelFailed) {
            fightBossButtonClicked = false;
            yield break;
        }
        if(CurrentLevelNumber > PlayerPrefsManager.Instance.LastPassedLevel)
        {
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Level " + currentLevelNumber.ToString());

            MetrixManager.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Level " + currentLevelNumber.ToString());

            AppsFlyerManager.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Level " + currentLevelNumber.ToString());
        }

        TutorialManager.Instance.InitLevel();
        if (currentArea == tempAreaNumber)
        {
            ChestManager.Instance.AreaStartChest();
        }

        InitLevel();
        CheckForFightBossTutorial();
        if (CurrentLevelType != LevelType.Boss || !BossLevelFailed)
            SpawnEnemies();

        if (UIManager.Instance.showMandatoryAd && !IsPlayPaused && CurrentLevelNumber > 16)
        {
            print("ShowMandatoryAd is true.");
            AdManager.Instance.ShowInterstitialAd();
        }

    }

    public void LevelPassed() {


        if (LevelEnded) {
            return;
        }
        LevelEnded = true;
        StartCoroutine(_LevelPassed());

    }
    IEnumerator _LevelPassed()
    {
        UIHelper.Notify(I2.Loc.ScriptLocalization.Well_Done, UIHelper.PopupMode.WithSlideUp);

        if (CurrentLevelType == LevelType.Boss)
        {
            AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.levelPassed);
            PlayerPrefsManager.Instance.AIHeathReduceFactor = 1f;
            PlayerPrefsManager.Instance.LastBossFailRemainigHealthRatio = 0f;
        }
        yield return new WaitForSeconds(1f);
     

        SaveProcess();
        if (CurrentLevelNumber > PlayerPrefsManager.Instance.LastPassedLevel)
        {
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Level " + currentLevelNumber.ToString());

            MetrixManager.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Level " + currentLevelNumber.ToString());

            AppsFlyerManager.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Level " + currentLevelNumber.ToString());
            PlayerPrefsManager.Instance.LastPassedLevel = CurrentLevelNumber;
        }

        if (fightBossButtonClicked && BossLevelFailed) {
            fightBossButtonClicked = false;
            yield break;
        }

        if (CurrentLevelType == LevelType.Boss && !BossLevelFailed && CurrentLevelNumber > 4)
        {
            ChestManager.Instance.BossChest();
            yield return new WaitForSeconds(2f);
        }

        fightBossButtonClicked = false;

        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Energy", GamePlaySourceEnergy, "GamePlay", CurrentLevelNumber.ToString());
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Energy", GamePlaySinkEnergy, "GamePlay", CurrentLevelNumber.ToString());

        MetrixManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Energy", GamePlaySourceEnergy, "GamePlay", CurrentLevelNumber.ToString());
        MetrixManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Energy", GamePlaySinkEnergy, "GamePlay", CurrentLevelNumber.ToString());

        AppsFlyerManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Energy", GamePlaySourceEnergy, "GamePlay", CurrentLevelNumber.ToString());
        AppsFlyerManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Energy", GamePlaySinkEnergy, "GamePlay", CurrentLevelNumber.ToString());

        if (NextLevelType != LevelType.Boss || !BossLevelFailed) {
            CurrentLevelNumber = CurrentLevelNumber + 1;
        }
        CheckIfNewAreaShouldOpen();
        LevelStart();
    }

   
        void LevelFailSpecialOffer()
    {
        if (CurrentLevelNumber < 15)
            return;

        if (CurrentLevelType == LevelType.Boss)
        {
            if (EnemySpawner.Instance.GetRemainingEnemiesHealthRatio() < 0.25f && PlayerPrefsManager.Instance.BossFightIntroduced)
            {
                UIManager.Instance.ShowReduceBossHealthPopup();
                return;
            }
        }
        else
        {
            // We don't want to show the popup all the time
            numberOfLevelFail++;
            if (numberOfLevelFail > 2)
            {
                numberOfLevelFail = 0;
                if (UnityEngine.Random.Range(0, 100) > 20)
                    UIManager.Instance.ShowLevelFailSpecialOffer();
            }
        }
    }


    public void LevelFailed()
    {
        if (LevelEnded)
        {
            return;
        }

        LevelFailSpecialOffer();

        SaveProcess();
        fightBossButtonClicked = false;

        LevelEnded = true;
        UIHelper.Notify(I2.Loc.ScriptLocalization.Boom, UIHelper.PopupMode.WithSlideUp);

        CameraShake.Shake(0.3f, 0.1f);
        AudioManager.Instance.highAudioSource.PlayOneShot(AudioManager.Instance.levelFailed);

        if (CurrentLevelNumber > PlayerPrefsManager.Instance.LastPassedLevel)
        {
            GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "Level " + currentLevelNumber.ToString());

            MetrixManager.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "Level " + currentLevelNumber.ToString());

            AppsFlyerManager.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "Level " + currentLevelNumber.ToString());
        }

        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Energy", GamePlaySourceEnergy, "GamePlay", CurrentLevelNumber.ToString());
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Energy", GamePlaySinkEnergy, "GamePlay", CurrentLevelNumber.ToString());

        MetrixManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Energy", GamePlaySourceEnergy, "GamePlay", CurrentLevelNumber.ToString());
        MetrixManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Energy", GamePlaySinkEnergy, "GamePlay", CurrentLevelNumber.ToString());

        AppsFlyerManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Energy", GamePlaySourceEnergy, "GamePlay", CurrentLevelNumber.ToString());
        AppsFlyerManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Energy", GamePlaySinkEnergy, "GamePlay", CurrentLevelNumber.ToString());

        if (CurrentLevelType == LevelType.Boss)
        {
            BossLevelFailed = true;
            PlayerPrefsManager.Instance.LastBossFailRemainigHealthRatio = EnemySpawner.Instance.GetRemainingEnemiesHealthRatio();
            int currentTimestampInSecond = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            if (PlayerPrefsManager.Instance.LastBossFailTimestamp + PlayerPrefsManager.Instance.EnemyHealthReducerIntervalInSecond + 40 < currentTimestampInSecond)
            {
                PlayerPrefsManager.Instance.LastBossFailTimestamp = currentTimestampInSecond;
            }
        }

        if (CurrentLevelNumberInArea > ((CurrentRoundNumberInArea -1) * 4+1))
        {
            if(NextLevelType != LevelType.Boss || CurrentLevelNumber != PlayerPrefsManager.Instance.LastPassedLevel)
            CurrentLevelNumber = CurrentLevelNumber - 1;
        }
        LevelStart();

    }

    public void CheckIfNewAreaShouldOpen()
    {

        if (CurrentArea > tempAreaNumber)
        {
            PausePlay();
            
            if (PlayerPrefsManager.Instance.DeleteTowersAtAreaStart) {
                TowerManager.Instance.DeleteTowersInPositions();
            }
            LevelManager.Instance.SceneFaderInOut("_Map");
        }
    }


    public void RewardForKillingEnemy() {
        int amount = enemyKillingReward * EnergyMultiplier;
        AddEnergy(amount, false);
        GamePlaySourceEnergy += amount;
        UIHelper.PopupText(amount.ToString(), new Vector2(GameCanvasUIManager.Instance.energyAmountText.transform.position.x,
            GameCanvasUIManager.Instance.energyAmountText.transform.position.y + 0.3f), new Color(0.15f, 0.45f, 0), UIHelper.PopupMode.ZoomOutIn);
    }

    public void RewardForKillingBoss()
    {
        int amount = (TowerSpawnerCost * 10) * EnergyMultiplier;
        AddEnergy(amount, false);
        GamePlaySourceEnergy += amount;
        UIHelper.PopupText(amount.ToString(), new Vector2(GameCanvasUIManager.Instance.energyAmountText.transform.position.x, 
            GameCanvasUIManager.Instance.energyAmountText.transform.position.y + 0.3f), new Color(0.15f, 0.45f, 0), UIHelper.PopupMode.ZoomOutIn);

    }


#region Time

public void PausePlay()
    {
        IsPlayPaused = true;
    }

    public void ResumePlay(GameObject resumeCaller = null)
    {
        foreach (UIView uiView in UIView.VisibleViews) {
            if (uiView!=MasterCanvasUIManager.Instance.mainView) return;
        }
        bool onlyViewClosed=false, onlyPopupClosed=false;
        if (resumeCaller != null && resumeCaller.GetComponent<UIPopup>() != null) onlyPopupClosed = true;
        else if (resumeCaller != null && resumeCaller.GetComponent<UIView>() != null) onlyViewClosed = true;

        if (UIPopup.VisiblePopups.Count > 1 || onlyViewClosed && UIPopup.VisiblePopups.Count == 1 ||
            onlyPopupClosed && UIPopup.VisiblePopups.Count == 1 && UIPopup.VisiblePopups[0] != resumeCaller.GetComponent<UIPopup>())
            return;
        TowerManager.Instance.ReplaceTowersWithActiveOnesAndUpgradeMergeLevel();
        IsPlayPaused = false;
        UIManager.Instance.CheckIfCardIsUpgradable();
    }
    #endregion

#region CheckForFightBossTutorial
    /// Show fight boss tutorial if both are true : 
    /// 1- the user hasn't seft the boss with less than 80% of its health in this play (BossFightHasShownToUser is false) 
    /// 2- the user is able to kill the boss with normal (not magic or fireball ... ) tower power 

    bool fightBossButtonClicked;

    public void FightBoss() {
        fightBossButtonClicked = true;
        MasterCanvasUIManager.Instance.fightBossButton.gameObject.SetActive(false);
        EnemySpawner.Instance.DontSpawnEnemies();
        EnemySpawner.Instance.RemainingEnemyHealth = 0;
        CurrentLevelNumber = PlayerPrefsManager.Instance.FailedBossLevelNumber;
        StartCoroutine(_FightBoss());
    }

    IEnumerator _FightBoss() {
        yield return new WaitForSeconds(0.6f);
        EnemySpawner.Instance.DestroyAllEnemies();
        yield return new WaitForSeconds(0.4f);
        BossLevelFailed = false;
        LevelEnded = true;
        LevelStart();
    }


    void CheckForFightBossTutorial()
    {
        if (!BossFightHasShownToUser && BossLevelFailed)
        {
            double currentBossHealth = EnemySpawner.Instance.GetBossHealth(PlayerPrefsManager.Instance.FailedBossLevelNumber);
            if (currentBossHealth > 0 && TowerManager.Instance.GetPowerOfTowersInFirePosition() *3*SpeedMultiplier > currentBossHealth * 0.8f)
            {
                ShowFightBossTutorial = true;
            }
            else
            {
                ShowFightBossTutorial = false;
            }
        } else {
            ShowFightBossTutorial = false;
        }
    }
#endregion


    void CheckForIdle()
    {
        if (LevelManager.Instance.checkForIdle&&CurrentLevelNumber>15)
        {
             int currentTimestampInSecond = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            LevelManager.Instance.checkForIdle = false;
            int timeOfffline = (currentTimestampInSecond - PlayerPrefsManager.Instance.GamePausedTimestamp) / 60;
            timeOfffline =  timeOfffline > 1440 ? 1440 : timeOfffline;
            if (timeOfffline > 5)
            {
                int energyAmount = (TowerSpawnerCost * 100 * timeOfffline) / 1440;
                AddEnergy(energyAmount, "Reward", "Idle");
                UIPopup popup = UIPopup.GetPopup("IdlePopup");
                popup.GetComponent<IdlePopup>().SetEnergyAmount(energyAmount);
                UIPopupManager.ShowPopup(popup);
            }
        }
    }

    public void OpenRateusPopup()
    {
        UIPopupManager.ShowPopup(UIPopup.GetPopup("RateUsPopup"));
    }

    void RateUsManager()
    {
        if (!PlayerPrefsManager.Instance.IsUserRatedUs && PlayerPrefsManager.MARKET_NAME != PlayerPrefsManager.MarketName.Test)
        {
            switch(PlayerPrefsManager.Instance.RateUsShownInLevelNumber)
            {
                case 0:
                    if (currentLevelNumber > 20)
                        StartCoroutine(_CheckInternetAccess((isConnected, res) =>
                        {
                    
                            if (isConnected && UIView.IsViewVisible("General", "Main") && UIPopupManager.QueueIsEmpty)
                            {
                                UIPopupManager.ShowPopup(UIPopup.GetPopup("RateUsPopup"));
                                PlayerPrefsManager.Instance.RateUsShownInLevelNumber = 20;

                            }
                        
                        }));
                    break;
                case 20:
                 
                    if (currentLevelNumber > 55)
                        StartCoroutine(_CheckInternetAccess((isConnected, res) =>
                        {

                            if (isConnected && UIView.IsViewVisible("General", "Main") && UIPopupManager.QueueIsEmpty)
                            {
                                UIPopupManager.ShowPopup(UIPopup.GetPopup("RateUsPopup"));
                                PlayerPrefsManager.Instance.RateUsShownInLevelNumber = 55;
                            }

                        }));
                    break;
            }
        }

    }

    public void CleanMemory()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public void SendScore() {
        NakamaManager.Instance.SendLeaderboardScore();
    }

    IEnumerator _CheckInternetAccess(Action<bool, string> action)
    {
        string url = "https://www.google.com/";
        UnityWebRequest www = UnityWebRequest.Get(url);

        yield return www.SendWebRequest();


        if (www.isNetworkError || www.isHttpError)
        {

            action(false, "");
        }
        else
        {

            action(true, www.downloadHandler.text);
        }
        www.Dispose();

    }

    public void SaveProcess()
    {
        TowerManager.Instance.SaveTowersPosition();
        CardManager.Instance.SaveCardsState();
        TowerManager.Instance.SaveTowersState();
        SpecialOfferManager.Instance.Save();
    }

    private void LoadGameplayBaseValues() {

        if (ES3.KeyExists("TowerSpawnerCost"))
        {
            towerSpawnerCostList = ES3.Load<List<List<int>>>("TowerSpawnerCost");
        }
        else
        {
            towerSpawnerCostList = null;
        }

        if (ES3.KeyExists("EnemyKillingReward"))
        {
            enemyKillingRewardList = ES3.Load<List<List<int>>>("EnemyKillingReward");
        }
        else
        {
            enemyKillingRewardList = null;
        }

        if (ES3.KeyExists("NumberOfLevelsInArea"))
        {
            numberOfLevelsInArea = ES3.Load<List<int>>("NumberOfLevelsInArea");
        }
        else
        {
            numberOfLevelsInArea = null;
        }

        if (towerSpawnerCostList == null || towerSpawnerCostList.Count == 0 || FirstRun)
        {
            towerSpawnerCostList = new List<List<int>>()
            {
                new List<int>(),
                new List<int>()
                { 0,4,5,6,6,8,9,10,12,14,16,18,21,24},
                new List<int>()
                { 0,6,8,9,10,12,14,16,19,22,26,30,35,41},
                new List<int>()
                { 0,4,5,6,7,8,10,12,14,16,19,22,26,30,36,42,49,57,67,78},
                new List<int>()
                { 0,7,8,9,11,13,16,19,22,26,31,37,43,51,60,71,84,100,118,139},
                new List<int>()
                { 0,8,9,11,14,16,19,23,28,33,39,47,56,67,79,95,113,134,160,190,227,270,321,382,455,541},
                new List<int>()
                { 0,91,105,121,139,160,185,212,244,281,323,372,428,492},
                new List<int>()
                { 0,103,119,136,157,181,208,239,275,316,364,418,481,553},
                new List<int>()
                { 0,103,119,136,157,181,208,239,275,316,364,418,481,553,636,732,842,968,1110,1280}

            };
            
            firstInit = true;
        }

        if (enemyKillingRewardList == null || enemyKillingRewardList.Count == 0 || FirstRun)
        {
            enemyKillingRewardList = new List<List<int>>()
            {
                new List<int>(),
                new List<int>()
                { 0,2,2,2,2,2,2,3,3,3,4,4,4,5},
                new List<int>()
                { 0,1,2,2,2,2,3,3,3,4,4,5,5,6},
                new List<int>()
                { 0,1,2,2,2,2,3,3,3,4,4,5,5,6,7,8,9,10,11,13},
                new List<int>()
                { 0,1,2,2,2,3,3,3,4,4,5,5,6,7,8,9,10,11,13,15},
                new List<int>()
                { 0,1,2,2,2,3,3,3,4,4,5,6,6,7,8,10,11,13,15,17,20,23,26,31,36,41},
                new List<int>()
                { 0,8,18,19,20,22,23,25,27,30,32,35,39,42},
                new List<int>()
                { 0,9,20,21,23,24,26,28,31,33,36,40,44,48},
                new List<int>()
                { 0,9,20,21,23,24,26,28,31,33,36,40,44,48,52,58,64,70,78,86}

            };

            firstInit = true;
        }


        if (numberOfLevelsInArea == null || numberOfLevelsInArea.Count == 0 || FirstRun)
            {
            numberOfLevelsInArea = new List<int>()
        {
            0, 50, 50, 75, 75, 100, 50, 50, 75, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100
        };

            if (PlayerPrefsManager.MARKET_NAME == PlayerPrefsManager.MarketName.Dev)
            { numberOfLevelsInArea = new List<int>()
            {
                0,32,12,12,12,12,12,12,12,100,100,100,100,100,100,100,100,100,100,100,100
            };
            }

            firstInit = true;

        }

    }

    public void SaveGameplayBaseValues()
    {
        try
        {
            if (towerSpawnerCostList != null)
            { ES3.Save<List<List<int>>>("TowerSpawnerCost", towerSpawnerCostList); }

            if (enemyKillingRewardList != null)
            { ES3.Save<List<List<int>>>("EnemyKillingReward", enemyKillingRewardList); }

            if (numberOfLevelsInArea != null)
            { ES3.Save<List<int>>("NumberOfLevelsInArea", numberOfLevelsInArea); }
        }
        catch(Exception ex)
        {
            Debug.LogError("SaveGamePlayBaseValues Exception: "+ ex);
        }


    }
}
