/*
 * Keeps the game's saved state (progress, currencies, timers, one-off flags and tunable balance
 * values) in ZPlayerPrefs. Most properties map one storage key to a typed value: the getter checks
 * HasKey and returns a built-in default, and the setter writes the value straight back. Booleans
 * are stored as 1 or 0, and the one long value is stored as a string. A single instance is kept
 * alive across scenes through the static Instance field. Awake must run before any property is
 * read, because it initializes ZPlayerPrefs and builds the area table that CurrentLevelInArea
 * walks.
 */
using DG.Tweening;
using Firebase.Analytics;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// A scene object that also works as a typed wrapper over encrypted prefs; other code reaches it
/// through Instance. Each key string is the only link to data already saved on a device, so
/// renaming a key makes old saves read back as the default.
/// </summary>
public class PlayerPrefsManager : MonoBehaviour
{
    #region PrivateConstants
    /// <summary>
    /// The four impact damage constants are only fallbacks for the ImpactDamage properties; once a
    /// value is saved under the matching key, the saved value wins and these are ignored.
    /// </summary>
    private const float IMPACT_DAMAGE_COMMON = 1.25f;
    private const float IMPACT_DAMAGE_RARE = 1.4f;
    private const float IMPACT_DAMAGE_EPIC = 1.5f;
    private const float IMPACT_DAMAGE_LEGENDARY = 2.0f;

    /// <summary>
    /// Fallback for UIShowMultiplier, used only until a value is stored under its key.
    /// </summary>
    private const float INIT_UI_SHOW_DAMAGE_MULTIPLIER = 6.65f;

    /// <summary>
    /// Fallback for BoosterGemPrice while no stored price exists.
    /// </summary>
    private const int DEFAULT_BOOSTER_GEM_PRICE = 6;
    /// <summary>
    /// Fallback for LevelFailCoinReward while no stored reward exists.
    /// </summary>
    private const int DEFAULT_LEVEL_FAIL_COIN_REWARD = 25;
    /// <summary>
    /// Fallback for AdRewardInterval, in seconds: 24 × 60 × 60 = 86400, one day.
    /// </summary>
    private const int DEFAULT_AD_REWARD_INTERVAL = 86400;

    /// <summary>
    /// These package amounts are public constants with no stored override, unlike the chest costs
    /// below, so changing them needs a new build.
    /// </summary>
    public const int DEFAULT_PACKAGE1_GEM_AMOUNT = 250;
    public const int DEFAULT_PACKAGE2_GEM_AMOUNT = 500;
    public const int DEFAULT_PACKAGE3_GEM_AMOUNT = 1200;
    public const int DEFAULT_PACKAGE4_GEM_AMOUNT = 2500;
    public const int DEFAULT_PACKAGE5_GEM_AMOUNT = 6500;
    public const int DEFAULT_PACKAGE6_GEM_AMOUNT = 12500;

    /// <summary>
    /// Each price pairs with the amount of the same index; coins per unit of price rise with tier:
    /// 1000/150 ≈ 6.7, 10000/1300 ≈ 7.7, 50000/6000 ≈ 8.3.
    /// </summary>
    public const int DEFAULT_GEM2COIN1_PRICE = 150;
    public const int DEFAULT_GEM2COIN2_PRICE = 1300;
    public const int DEFAULT_GEM2COIN3_PRICE = 6000;

    public const int DEFAULT_GEM2COIN1_AMOUNT = 1000;
    public const int DEFAULT_GEM2COIN2_AMOUNT = 10000;
    public const int DEFAULT_GEM2COIN3_AMOUNT = 50000;

    /// <summary>
    /// Fallbacks for BasicChestCost, PowerChestCost and UltraChestCost; a stored cost under BCC,
    /// PCC or UCC replaces them.
    /// </summary>
    public const int DEFAULT_BASIC_CHEST_COST = 100;
    public const int DEFAULT_POWER_CHEST_COST = 360;
    public const int DEFAULT_ULTRA_CHEST_COST = 900;
    #endregion
    #region PublicConstants
    /// <summary>
    /// These are durations in seconds, while the matching EndTimestamp properties hold absolute end
    /// times as ints.
    /// </summary>
    public const int FreeChestTimeoutSec = 14400; //4h
    public const int AutoMergeTimeoutSec = 900;   //15min
    public const int Attack2xTimeoutSec = 900;    //15min
    public const int Energy2xTimeoutSec = 900;    //15min
    /// <summary>
    /// Attack2xFactor is 1.5f, not 2, while Energy2xFactor is the int 2; callers multiplying by
    /// them get different types.
    /// </summary>
    public const float Attack2xFactor = 1.5f;
    public const int Energy2xFactor = 2;

    public const int ShieldEnemyIntroAreaNumber = 6;

    /// <summary>
    /// The int 10 is widened to 10f when InitialEnemyHealth returns it as a float.
    /// </summary>
    private const int Default_InitEnemyHelath = 10;
    /// <summary>
    /// Fallback for GrowthFactor while no value is stored under GFac.
    /// </summary>
    private const float Default_GrowthFactor = 1.3f;

    /// <summary>
    /// Fallback for DPG while no value is stored under its key.
    /// </summary>
    private const int Default_DPG = 200;

    /// <summary>
    /// 525 equals the sum of areas 1 to 8 in the default area table: 50+50+75+75+100+50+50+75.
    /// </summary>
    public const int LastLevelNumber = 525;
    public const int LeaderboardAreaCount = 10;

    /// <summary>
    /// Declared as short, so arithmetic with it promotes to int.
    /// </summary>
    public const short BossLevelMultiple = 4;

    /// <summary>
    /// A compile-time constant, so any branch guarded by it is fixed when the build is made.
    /// </summary>
    public const bool LOG_APPSFLYER = false;

    #endregion
    /// <summary>
    /// Set by MakeSingleton to the first instance that wakes; it stays null until then, so reading
    /// properties through it before that Awake fails.
    /// </summary>
    public static PlayerPrefsManager Instance;

    /// <summary>
    /// A mutable static holding the build's code, separate from the stored VersionCode property,
    /// which defaults to 0 until something writes it.
    /// </summary>
    [HideInInspector]
    public static int VERSON_CODE = 53;

    [HideInInspector]
    public static string MARKET_TYPE = "Market";

    [HideInInspector]
    public static PublisherEnum PUBLISHER = PublisherEnum.Aldetix;

    [HideInInspector]
    public static MarketName MARKET_NAME = MarketName.Bazaar;

    [HideInInspector]
    public static StoreEnum STORE = StoreEnum.CafeBazaar;

    /// <summary>
    /// Static initializers run in declaration order, so MARKET_NAME is already set here; with
    /// Bazaar neither test matches and the name is "Elements_Bazaar". The name is computed once, so
    /// a later change to MARKET_NAME does not update it.
    /// </summary>
    [HideInInspector]
    public static string CONFIG_FILE_NAME = (MARKET_NAME == MarketName.Google_International ? "ShooterLand_GP" : (MARKET_NAME == MarketName.Myket ? "Elements_Myket" : "Elements_Bazaar"));

    /// <summary>
    /// Walks the area table subtracting whole areas from CurrentLevel until the remainder fits. For
    /// level 120 with the default table: 120 &gt; 50 leaves 70, 70 &gt; 50 leaves 20, 20 ≤ 75
    /// stops, giving level 20 of area 3. CurrentLevel must not exceed the sum of all entries (1725
    /// by default), or the loop indexes past the end of the list. Needs Awake to have filled the
    /// list.
    /// </summary>
    public int CurrentLevelInArea
    {
        get
        {
            int levelInArea = CurrentLevel;
            int sumOfPreviousAreaLevels = 0;
            // The loop stops as soon as the remainder fits in area i, so levelInArea is always between
            // 1 and that area's size for a positive level.
            for (int i = 1; levelInArea > numberOfLevelsInArea[i]; i++)
            {
                levelInArea -= numberOfLevelsInArea[i];
                sumOfPreviousAreaLevels += numberOfLevelsInArea[i];
            }
            Debug.Log("CurrentLevelInArea:::: " + levelInArea.ToString());
            return levelInArea;
        }
    }

    /// <summary>
    /// Index 0 holds a 0 so that index i is area i; the loop in CurrentLevelInArea starts at 1 and
    /// never reads it. The list is null until Awake runs.
    /// </summary>
    [HideInInspector]
    public List<int> numberOfLevelsInArea;

    #region MonoMethods

    /// <summary>
    /// Order matters: the singleton is claimed first, then the UI helper and ZPlayerPrefs are set
    /// up before any getter can be used, and only then is the area table built.
    /// </summary>
    private void Awake()
    {
        MakeSingleton();

        UIHelper.Init();
        // Must run before any ZPlayerPrefs read or write in this class, since every property goes
        // through it.
        ZPlayerPrefs.Initialize("PREFS_PASSWORD_PLACEHOLDER", "PREFS_SALT_PLACEHOLDER");

        // Areas 1 to 20, with 1725 levels in total.
        numberOfLevelsInArea = new List<int>() { 0, 50, 50, 75, 75, 100, 50, 50, 75, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100 };
        // The Dev build replaces the whole list, shrinking areas 1 to 8 to 32 + 7 × 12 = 116
        // levels so later areas are reached sooner; areas 9 to 20 keep 100 each.
        if (MARKET_NAME == MarketName.Dev)
        {            
            numberOfLevelsInArea = new List<int>() { 0, 32, 12, 12, 12, 12, 12, 12, 12, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100, 100 };
        }
    }

    private void Start()
    {
        InitTest();
    }

    /// <summary>
    /// The first instance becomes Instance and survives scene loads through DontDestroyOnLoad; any
    /// later copy destroys its own GameObject so only one manager stays in play.
    /// </summary>
    private void MakeSingleton()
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

    private void InitTest()
    {
    }

    #endregion

    #region PlayerPrefsFunctions
    /// <summary>
    /// After this every getter falls back to its default again, for example CurrentLevel becomes 1
    /// and EnergyAmount 16.
    /// </summary>
    public void DeleteAllPrefs()
    {
        ZPlayerPrefs.DeleteAll();
    }

    public void Save()
    {
        ZPlayerPrefs.Save();
    }

    /// <summary>
    /// Returns 0 for a new player, so step 0 is the starting point of the tutorial.
    /// </summary>
    public int TutorialStep
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("TutStep"))
                return 0;
            return ZPlayerPrefs.GetInt("TutStep");
        }
        set
        {
            ZPlayerPrefs.SetInt("TutStep", value);
        }
    }
    /// <summary>
    /// Defaults to 1, not 0, so CurrentLevelInArea yields level 1 of area 1 on a fresh save.
    /// </summary>
    public int CurrentLevel
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("CL"))
                return 1;
            return ZPlayerPrefs.GetInt("CL");
        }
        set
        {
            ZPlayerPrefs.SetInt("CL", value);
        }
    }
    /// <summary>
    /// Stored on its own key; nothing in this class derives it from CurrentLevel or checks it
    /// against the area table, so callers keep the two in step.
    /// </summary>
    public int CurrentArea
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("Area"))
                return 1;
            return ZPlayerPrefs.GetInt("Area");
        }
        set
        {
            ZPlayerPrefs.SetInt("Area", value);
        }
    }
    /// <summary>
    /// A fresh save starts with 16 energy.
    /// </summary>
    public int EnergyAmount
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("Eng"))
                return 16;
            return ZPlayerPrefs.GetInt("Eng");
        }
        set
        {
            ZPlayerPrefs.SetInt("Eng", value);
        }
    }
    /// <summary>
    /// The coin balance is stored under the key "VolUp"; a new save returns 0.
    /// </summary>
    public int CoinAmount
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("VolUp"))
                return 0;
            return ZPlayerPrefs.GetInt("VolUp");
        }
        set
        {
            ZPlayerPrefs.SetInt("VolUp", value);
        }
    }
    /// <summary>
    /// Returns 0 for a missing key under every market, including Test.
    /// </summary>
    public int GemAmount
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("VolDown"))
                if (MARKET_NAME == MarketName.Test)
                    return 0;
                else
                    return 0;
            return ZPlayerPrefs.GetInt("VolDown");
        }
        set
        {
            ZPlayerPrefs.SetInt("VolDown", value);
        }
    }
    /// <summary>
    /// Float setting defaulting to 1, a neutral factor until something stores another value.
    /// </summary>
    public float SpeedMultiplier
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("SPDMul"))
                return 1;
            return ZPlayerPrefs.GetFloat("SPDMul");
        }
        set
        {
            ZPlayerPrefs.SetFloat("SPDMul", value);
        }
    }
    public int EnergyMultiplier
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("EngMul"))
                return 1;
            return ZPlayerPrefs.GetInt("EngMul");
        }
        set
        {
            ZPlayerPrefs.SetInt("EngMul", value);
        }
    }
    /// <summary>
    /// Every boolean here follows one rule: a missing key gives the default, a stored 1 gives true,
    /// and any other stored number gives false.
    /// </summary>
    public bool HasActiveChest
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("AC_Chest"))
                return false;
            if (ZPlayerPrefs.GetInt("AC_Chest") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("AC_Chest", value ? 1 : 0);
        }
    }
    /// <summary>
    /// Stored as the enum's integer value, so existing saves depend on the member order of
    /// Chest.ChestType; the cast does not check that the number names a defined member.
    /// </summary>
    public Chest.ChestType CurrentChestType
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("Cur_CH"))
                return Chest.ChestType.Free;
            return (Chest.ChestType)ZPlayerPrefs.GetInt("Cur_CH");
        }
        set
        {
            ZPlayerPrefs.SetInt("Cur_CH", (int)value);
        }
    }
    /// <summary>
    /// A missing key returns 0, which lies before any positive timestamp, so the first free chest
    /// counts as long since opened.
    /// </summary>
    public int LastOpenFreeChestTimestamp
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("FCTM"))
                return 0;
            return ZPlayerPrefs.GetInt("FCTM");
        }
        set
        {
            ZPlayerPrefs.SetInt("FCTM", value);
        }
    }
    /// <summary>
    /// All the end timestamps default to 0, which is earlier than any positive time, so a boost
    /// never started reads as already ended.
    /// </summary>
    public int Attack2xEndTimestamp
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("Att2"))
                return 0;
            return ZPlayerPrefs.GetInt("Att2");
        }
        set
        {
            ZPlayerPrefs.SetInt("Att2", value);
        }
    }
    public int Energy2xEndTimestamp
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("En2"))
                return 0;
            return ZPlayerPrefs.GetInt("En2");
        }
        set
        {
            ZPlayerPrefs.SetInt("En2", value);
        }
    }
    public int AutoMergeEndTimestamp
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("AMT"))
                return 0;
            return ZPlayerPrefs.GetInt("AMT");
        }
        set
        {
            ZPlayerPrefs.SetInt("AMT", value);
        }
    }
    public int SpecialOfferEndTimestamp
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("SOET"))
                return 0;
            return ZPlayerPrefs.GetInt("SOET");
        }
        set
        {
            ZPlayerPrefs.SetInt("SOET", value);
        }
    }
    public int Attack2xAdRewardEndTimestamp
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("Att2ADR"))
                return 0;
            return ZPlayerPrefs.GetInt("Att2ADR");
        }
        set
        {
            ZPlayerPrefs.SetInt("Att2ADR", value);
        }
    }
    public int Energy2xAdRewardEndTimestamp
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("En2ADR"))
                return 0;
            return ZPlayerPrefs.GetInt("En2ADR");
        }
        set
        {
            ZPlayerPrefs.SetInt("En2ADR", value);
        }
    }
    public int AutoMergeAdRewardEndTimestamp
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("AMADRT"))
                return 0;
            return ZPlayerPrefs.GetInt("AMADRT");
        }
        set
        {
            ZPlayerPrefs.SetInt("AMADRT", value);
        }
    }
    /// <summary>
    /// Seconds between ad rewards; with no stored value this is one day.
    /// </summary>
    public int AdRewardInterval
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("ADRWINT"))
                return DEFAULT_AD_REWARD_INTERVAL;
            return ZPlayerPrefs.GetInt("ADRWINT");
        }
        set
        {
            ZPlayerPrefs.SetInt("ADRWINT", value);
        }
    }
    public bool StarterPackStarted
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("StPck"))
                return false;
            if (ZPlayerPrefs.GetInt("StPck") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("StPck", value ? 1 : 0);
        }
    }
    /// <summary>
    /// Unlike the other timestamps, a missing key gives int.MaxValue, which compares greater than
    /// any stored int time.
    /// </summary>
    public int GamePausedTimestamp
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("GPT"))
                return int.MaxValue;
            return ZPlayerPrefs.GetInt("GPT");
        }
        set
        {
            ZPlayerPrefs.SetInt("GPT", value);
        }
    }
    public bool BossLevelFailed
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("BossFailed"))
                return false;
            if (ZPlayerPrefs.GetInt("BossFailed") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("BossFailed", value ? 1 : 0);
        }
    }
    /// <summary>
    /// Defaults to 0, a value that no level number takes since levels start at 1.
    /// </summary>
    public int FailedBossLevelNumber
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("FBLNum"))
                return 0;
            return ZPlayerPrefs.GetInt("FBLNum");
        }
        set
        {
            ZPlayerPrefs.SetInt("FBLNum", value);
        }
    }
    /// <summary>
    /// The stored price overrides the constant, so a value written here persists across sessions.
    /// </summary>
    public int BoosterGemPrice
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("BSTGP"))
                return DEFAULT_BOOSTER_GEM_PRICE;
            return ZPlayerPrefs.GetInt("BSTGP");
        }
        set
        {
            ZPlayerPrefs.SetInt("BSTGP", value);
        }
    }
    public int LevelFailCoinReward
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("LFCR"))
                return DEFAULT_LEVEL_FAIL_COIN_REWARD;
            return ZPlayerPrefs.GetInt("LFCR");
        }
        set
        {
            ZPlayerPrefs.SetInt("LFCR", value);
        }
    }
    /// <summary>
    /// The three chest cost properties let a stored value replace the constant prices without a new
    /// build.
    /// </summary>
    public int BasicChestCost
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("BCC"))
                return DEFAULT_BASIC_CHEST_COST;
            return ZPlayerPrefs.GetInt("BCC");
        }
        set
        {
            ZPlayerPrefs.SetInt("BCC", value);
        }
    }
    public int PowerChestCost
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("PCC"))
                return DEFAULT_POWER_CHEST_COST;
            return ZPlayerPrefs.GetInt("PCC");
        }
        set
        {
            ZPlayerPrefs.SetInt("PCC", value);
        }
    }
    public int UltraChestCost
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("UCC"))
                return DEFAULT_ULTRA_CHEST_COST;
            return ZPlayerPrefs.GetInt("UCC");
        }
        set
        {
            ZPlayerPrefs.SetInt("UCC", value);
        }
    }
    public int RateUsShownInLevelNumber
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("RtUs"))
                return 0;
            return ZPlayerPrefs.GetInt("RtUs");
        }
        set
        {
            ZPlayerPrefs.SetInt("RtUs", value);
        }
    }
    public bool IsUserRatedUs
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("UsrRt"))
                return false;
            if (ZPlayerPrefs.GetInt("UsrRt") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("UsrRt", value ? 1 : 0);
        }
    }
    public bool EnemyGreenIntroduced
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("EnGrIn"))
                return false;
            if (ZPlayerPrefs.GetInt("EnGrIn") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("EnGrIn", value ? 1 : 0);
        }
    }
    public bool EnemyRedIntroduced
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("EnReIn"))
                return false;
            if (ZPlayerPrefs.GetInt("EnReIn") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("EnReIn", value ? 1 : 0);
        }
    }
    public bool EnemyBlueIntroduced
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("EnBlIn"))
                return false;
            if (ZPlayerPrefs.GetInt("EnBlIn") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("EnBlIn", value ? 1 : 0);
        }
    }
    public bool EnemyBrownIntroduced
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("EnBrIn"))
                return false;
            if (ZPlayerPrefs.GetInt("EnBrIn") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("EnBrIn", value ? 1 : 0);
        }
    }
    public bool EnemyShieldIntroduced
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("EnShldIn"))
                return false;
            if (ZPlayerPrefs.GetInt("EnShldIn") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("EnShldIn", value ? 1 : 0);
        }
    }
    public bool BossFightIntroduced
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("BsF8In"))
                return false;
            if (ZPlayerPrefs.GetInt("BsF8In") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("BsF8In", value ? 1 : 0);
        }
    }
    public bool Area6StartChestOpened
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("A6SC"))
                return false;
            if (ZPlayerPrefs.GetInt("A6SC") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("A6SC", value ? 1 : 0);
        }
    }
    /// <summary>
    /// Defaults to true while unset; once false is written, the key exists and false is returned
    /// from then on.
    /// </summary>
    public bool Attack2xFirstTime
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("A2xFT"))
                return true;
            if (ZPlayerPrefs.GetInt("A2xFT") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("A2xFT", value ? 1 : 0);
        }
    }
    public bool AutoMergeFirstTime
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("AMFT"))
                return true;
            if (ZPlayerPrefs.GetInt("AMFT") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("AMFT", value ? 1 : 0);
        }
    }
    /// <summary>
    /// Plain int counters starting at 0; nothing here caps or resets them.
    /// </summary>
    public int Attack2xAdProgress
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("A2xAP"))
                return 0;
            return ZPlayerPrefs.GetInt("A2xAP");
        }
        set
        {
            ZPlayerPrefs.SetInt("A2xAP", value);
        }
    }
    public int Energy2xAdProgress
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("E2xAP"))
                return 0;
            return ZPlayerPrefs.GetInt("E2xAP");
        }
        set
        {
            ZPlayerPrefs.SetInt("E2xAP", value);
        }
    }
    public int AutoMergeAdProgress
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("AMAP"))
                return 0;
            return ZPlayerPrefs.GetInt("AMAP");
        }
        set
        {
            ZPlayerPrefs.SetInt("AMAP", value);
        }
    }
    /// <summary>
    /// Defaults to 0 until an interval is written.
    /// </summary>
    public int MandatoryAdInterval
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("MADI"))
                return 0;
            return ZPlayerPrefs.GetInt("MADI");
        }
        set
        {
            ZPlayerPrefs.SetInt("MADI", value);
        }
    }
    public int MandatoryAdEndTimestamp
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("MADET"))
                return 0;
            return ZPlayerPrefs.GetInt("MADET");
        }
        set
        {
            ZPlayerPrefs.SetInt("MADET", value);
        }
    }
    public bool PoisonTowerIntroduced
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("PT_Intro"))
                return false;
            if (ZPlayerPrefs.GetInt("PT_Intro") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("PT_Intro", value ? 1 : 0);
        }
    }
    public bool FreezeTowerIntroduced
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("FRZ_Intro"))
                return false;
            if (ZPlayerPrefs.GetInt("FRZ_Intro") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("FRZ_Intro", value ? 1 : 0);
        }
    }
    public bool SplashTowerIntroduced
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("SP_Intro"))
                return false;
            if (ZPlayerPrefs.GetInt("SP_Intro") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("SP_Intro", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Stored as a float; a missing key gives IMPACT_DAMAGE_COMMON (1.25f).
    /// </summary>
    public float ImpactDamageCommon
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("CommonIDmg"))
                return IMPACT_DAMAGE_COMMON;
            return ZPlayerPrefs.GetFloat("CommonIDmg");
        }
        set
        {
            ZPlayerPrefs.SetFloat("CommonIDmg", value);
        }
    }

    public float ImpactDamageRare
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("RareIDmg"))
                return IMPACT_DAMAGE_RARE;
            return ZPlayerPrefs.GetFloat("RareIDmg");
        }
        set
        {
            ZPlayerPrefs.SetFloat("RareIDmg", value);
        }
    }

    public float ImpactDamageEpic
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("EpicIDmg"))
                return IMPACT_DAMAGE_EPIC;
            return ZPlayerPrefs.GetFloat("EpicIDmg");
        }
        set
        {
            ZPlayerPrefs.SetFloat("EpicIDmg", value);
        }
    }

    public float ImpactDamageLegendary
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("LegIDmg"))
                return IMPACT_DAMAGE_LEGENDARY;
            return ZPlayerPrefs.GetFloat("LegIDmg");
        }
        set
        {
            ZPlayerPrefs.SetFloat("LegIDmg", value);
        }
    }

    /// <summary>
    /// Falls back to 6.65f until a multiplier is stored.
    /// </summary>
    public float UIShowMultiplier
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("UIDmgMult"))
                return INIT_UI_SHOW_DAMAGE_MULTIPLIER;
            return ZPlayerPrefs.GetFloat("UIDmgMult");
        }
        set
        {
            ZPlayerPrefs.SetFloat("UIDmgMult", value);
        }
    }

    /// <summary>
    /// The fallback comes from the localization table at read time and is not saved, so an unset
    /// name follows the current language.
    /// </summary>
    public string PlayerUsername
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("PUN"))
                return I2.Loc.ScriptLocalization.Guest;
            return ZPlayerPrefs.GetString("PUN");
        }
        set
        {
            ZPlayerPrefs.SetString("PUN", value);
        }
    }
    /// <summary>
    /// Empty string while no token has been stored; callers can test for that to know there is no
    /// saved session.
    /// </summary>
    public string NakamaAuthToken
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("NAT"))
                return "";
            return ZPlayerPrefs.GetString("NAT");
        }
        set
        {
            ZPlayerPrefs.SetString("NAT", value);
        }
    }
    /// <summary>
    /// Returns a built-in host string until one is stored under NSIP.
    /// </summary>
    public string NakamaServerIP
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("NSIP"))
                return "203.0.113.10";
            return ZPlayerPrefs.GetString("NSIP");
        }
        set
        {
            ZPlayerPrefs.SetString("NSIP", value);
        }
    }
    /// <summary>
    /// Defaults to 7350 while no port is stored.
    /// </summary>
    public int NakamaServerPort
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("NSPort"))
                return 7350;
            return ZPlayerPrefs.GetInt("NSPort");
        }
        set
        {
            ZPlayerPrefs.SetInt("NSPort", value);
        }
    }
    /// <summary>
    /// Both version properties return 0 on a fresh save, which no real build code uses since
    /// VERSON_CODE is 53.
    /// </summary>
    public int VersionCode
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("VCode"))
                return 0;
            return ZPlayerPrefs.GetInt("VCode");
        }
        set
        {
            ZPlayerPrefs.SetInt("VCode", value);
        }
    }

    public int FirstGameOpenVersionCode
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("FVCode"))
                return 0;
            return ZPlayerPrefs.GetInt("FVCode");
        }
        set
        {
            ZPlayerPrefs.SetInt("FVCode", value);
        }
    }

    public bool AutoMerge
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("ATMG"))
                return false;
            if (ZPlayerPrefs.GetInt("ATMG") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("ATMG", value ? 1 : 0);
        }
    }
    public bool AutoMergeIntroduced
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("ATMGINT"))
                return false;
            if (ZPlayerPrefs.GetInt("ATMGINT") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("ATMGINT", value ? 1 : 0);
        }
    }
    public bool ShowCardViewButton
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("CardView"))
                return false;
            if (ZPlayerPrefs.GetInt("CardView") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("CardView", value ? 1 : 0);
        }
    }
    public bool ShowShopViewButton
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("ShopView"))
                return false;
            if (ZPlayerPrefs.GetInt("ShopView") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("ShopView", value ? 1 : 0);
        }
    }
    /// <summary>
    /// Music and sound default to on; only an explicit stored false turns them off.
    /// </summary>
    public bool IsMusicOn
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("Music"))
                return true;
            if (ZPlayerPrefs.GetInt("Music") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("Music", value ? 1 : 0);
        }
    }
    public bool IsSoundOn
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("Sound"))
                return true;
            if (ZPlayerPrefs.GetInt("Sound") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("Sound", value ? 1 : 0);
        }
    }

    public bool FirstPurchase
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("FPUR"))
                return false;
            if (ZPlayerPrefs.GetInt("FPUR") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("FPUR", value ? 1 : 0);
        }
    }

    public bool IsUserBlocked
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("IUB"))
                return false;
            if (ZPlayerPrefs.GetInt("IUB") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("IUB", value ? 1 : 0);
        }
    }
    public int AppsFlyerSentMinutes
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("AFSM"))
                return 0;
            return ZPlayerPrefs.GetInt("AFSM");
        }
        set
        {
            ZPlayerPrefs.SetInt("AFSM", value);
        }
    }
    public int UserPlayedSec
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("UserPS"))
                return 0;
            return ZPlayerPrefs.GetInt("UserPS");
        }
        set
        {
            ZPlayerPrefs.SetInt("UserPS", value);
        }
    }

    public bool DailyRewardClosed
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("DRC"))
                return false;
            if (ZPlayerPrefs.GetInt("DRC") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("DRC", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Defaults to true, so the daily reward shows until false is written.
    /// </summary>
    public bool ShowDailyReward
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("SDR"))
                return true;
            if (ZPlayerPrefs.GetInt("SDR") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("SDR", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Stored as a decimal string because the value is a long; long.Parse throws a FormatException
    /// if the stored text is not a number.
    /// </summary>
    public long LastDailyRewardClaimedTimestamp
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("LDRCT"))
                return 0;
            return long.Parse(ZPlayerPrefs.GetString("LDRCT", "0"));
        }
        set
        {
            ZPlayerPrefs.SetString("LDRCT", value.ToString());
        }
    }

    /// <summary>
    /// Defaults to 0 before any claim is recorded.
    /// </summary>
    public int LastDailyRewardClaimDay
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("LDRCD"))
                return 0;
            return ZPlayerPrefs.GetInt("LDRCD");
        }
        set
        {
            ZPlayerPrefs.SetInt("LDRCD", value);
        }
    }

    public bool DeleteTowersAtAreaStart
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("DTAAS"))
                return false;
            if (ZPlayerPrefs.GetInt("DTAAS") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("DTAAS", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Both boosters count as active on a fresh save; only a stored false turns one off.
    /// </summary>
    public bool IsIceBoosterActive
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("IceBooster"))
                return true;
            if (ZPlayerPrefs.GetInt("IceBooster") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("IceBooster", value? 1 : 0);
        }
    }

    public bool IsFireBoosterActive
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("FireBooster"))
                return true;
            if (ZPlayerPrefs.GetInt("FireBooster") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("FireBooster", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Neutral default of 1 until a multiplier is stored.
    /// </summary>
    public float StatusMultiplier
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("SMul"))
                return 1;
            return ZPlayerPrefs.GetFloat("SMul");
        }
        set
        {
            ZPlayerPrefs.SetFloat("SMul", value);
        }
    }

    /// <summary>
    /// Returns 10 (the int constant as a float) until a health value is stored under InitEH.
    /// </summary>
    public float InitialEnemyHealth
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("InitEH"))
                return Default_InitEnemyHelath;
            return ZPlayerPrefs.GetFloat("InitEH");
        }
        set
        {
            ZPlayerPrefs.SetFloat("InitEH", value);
        }
    }

    /// <summary>
    /// Falls back to 1.3f until a factor is stored.
    /// </summary>
    public float GrowthFactor
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("GFac"))
                return Default_GrowthFactor;
            return ZPlayerPrefs.GetFloat("GFac");
        }
        set
        {
            ZPlayerPrefs.SetFloat("GFac", value);
        }
    }

    /// <summary>
    /// Int setting defaulting to 200.
    /// </summary>
    public int DPG
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("DPG"))
                return Default_DPG;
            return ZPlayerPrefs.GetInt("DPG");
        }
        set
        {
            ZPlayerPrefs.SetInt("DPG", value);
        }
    }

    /// <summary>
    /// Both level markers default to 0, below the first level number, meaning no level passed or
    /// failed yet.
    /// </summary>
    public int LastPassedLevel
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("LPlevel"))
                return 0;
            return ZPlayerPrefs.GetInt("LPlevel");
        }
        set
        {
            ZPlayerPrefs.SetInt("LPlevel", value);
        }
    }

    public int LastFailedLevel
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("LFlevel"))
                return 0;
            return ZPlayerPrefs.GetInt("LFlevel");
        }
        set
        {
            ZPlayerPrefs.SetInt("LFlevel", value);
        }
    }

    /// <summary>
    /// Defaults to 300 seconds, which is five minutes.
    /// </summary>
    public int EnemyHealthReducerIntervalInSecond
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("EHRI"))
                return 300;
            return ZPlayerPrefs.GetInt("EHRI");
        }
        set
        {
            ZPlayerPrefs.SetInt("EHRI", value);
        }
    }

    /// <summary>
    /// Defaults to 0, earlier than any real fail time.
    /// </summary>
    public int LastBossFailTimestamp
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("LBFT"))
                return 0;
            return ZPlayerPrefs.GetInt("LBFT");
        }
        set
        {
            ZPlayerPrefs.SetInt("LBFT", value);
        }
    }

    /// <summary>
    /// Neutral factor of 1 until a value is stored under AIHRF.
    /// </summary>
    public float AIHeathReduceFactor
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("AIHRF"))
                return 1;
            return ZPlayerPrefs.GetFloat("AIHRF");
        }
        set
        {
            ZPlayerPrefs.SetFloat("AIHRF", value);
        }
    }

    /// <summary>
    /// A ratio defaulting to 0 when no boss fail has been recorded.
    /// </summary>
    public float LastBossFailRemainigHealthRatio
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("LBFRHR"))
                return 0;
            return ZPlayerPrefs.GetFloat("LBFRHR");
        }
        set
        {
            ZPlayerPrefs.SetFloat("LBFRHR", value);
        }
    }

    /// <summary>
    /// The six package flags share one pattern, all false until a 1 is stored under P1FB to P6FB.
    /// </summary>
    public bool Package1FirstBuyIsDone
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("P1FB"))
                return false;
            if (ZPlayerPrefs.GetInt("P1FB") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("P1FB", value ? 1 : 0);
        }
    }

    public bool Package2FirstBuyIsDone
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("P2FB"))
                return false;
            if (ZPlayerPrefs.GetInt("P2FB") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("P2FB", value ? 1 : 0);
        }
    }

    public bool Package3FirstBuyIsDone
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("P3FB"))
                return false;
            if (ZPlayerPrefs.GetInt("P3FB") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("P3FB", value ? 1 : 0);
        }
    }

    public bool Package4FirstBuyIsDone
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("P4FB"))
                return false;
            if (ZPlayerPrefs.GetInt("P4FB") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("P4FB", value ? 1 : 0);
        }
    }

    public bool Package5FirstBuyIsDone
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("P5FB"))
                return false;
            if (ZPlayerPrefs.GetInt("P5FB") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("P5FB", value ? 1 : 0);
        }
    }

    public bool Package6FirstBuyIsDone
    {
        get
        {
            if (!ZPlayerPrefs.HasKey("P6FB"))
                return false;
            if (ZPlayerPrefs.GetInt("P6FB") != 1)
                return false;
            return true;
        }
        set
        {
            ZPlayerPrefs.SetInt("P6FB", value ? 1 : 0);
        }
    }
    #endregion

    #region Enums
    /// <summary>
    /// Picks the config file name and, for Dev, the shorter area table; Test is also checked by
    /// GemAmount.
    /// </summary>
    public enum MarketName
    {
        Bazaar,
        Google_ZP,
        Test,
        Dev,
        Myket,
        Google_International
    }

    /// <summary>
    /// Type of the static STORE setting, which defaults to CafeBazaar.
    /// </summary>
    public enum StoreEnum
    {
        CafeBazaar,
        Myket,
        Direct
    }

    /// <summary>
    /// Type of the static PUBLISHER setting; None is the first member, so default(PublisherEnum) is
    /// None.
    /// </summary>
    public enum PublisherEnum
    {
        None,
        Aldetix,
        Telrodex
    }

    #endregion
}
