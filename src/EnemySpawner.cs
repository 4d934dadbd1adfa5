/*
 * Spawns each level's normal enemies or its boss, tracks them until they are killed, and keeps the
 * per-level enemy health and enemy type tables those spawns read. Init must run before any spawn:
 * Load fills both tables from ES3 storage or from built-in defaults, and ComputeHealth and
 * GetCurrentLevelEnemyType index straight into them by level number. Spawn picks a coroutine by
 * the GameManager level type; the coroutine waits, clears earlier enemies, then fills
 * spawnedEnemies, which EnemyKilled drains until an empty list with no wave still spawning reports
 * the level as passed. Boss health is derived from the previous level's entry, scaled by a
 * one-shot reduction and a persisted factor that ComputeAIHealthReducerFactor lowers after recent
 * boss failures, and the total is kept as the denominator of GetRemainingEnemiesHealthRatio.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class EnemySpawner : MonoBehaviour
{
    /// <summary>
    /// Seconds both spawn coroutines wait before clearing old enemies and starting the new level;
    /// the short converts implicitly to the float WaitForSeconds takes.
    /// </summary>
    private const short startLevelDelay = 3;
    
    /// <summary>
    /// Inspector entries whose count replaces the computed wave size for one level; Awake copies
    /// them into enemyCountExceptionDic.
    /// </summary>
    [SerializeField]
    public EnemyCount[] enemyCountException;
    /// <summary>
    /// Inspector pairs of enemy type and prefab; Awake copies them into enemiesPrefabDic, which
    /// every normal spawn reads.
    /// </summary>
    [SerializeField]
    public EnemyPrefab[] enemiesPrefab;
    /// <summary>
    /// Instantiated once per boss level by _SpawnBoss, with its health set from ComputeBossHealth.
    /// </summary>
    public GameObject bossPrefab;
    /// <summary>
    /// Seconds waited before each normal enemy is created, so a wave of 16 at 0.5 seconds takes
    /// about 8 seconds after the start delay and any pause.
    /// </summary>
    public float spawnDelay = 0.5f;
    /// <summary>
    /// Base wave size; Spawn, ComputeBossHealth and GetBossHealth all add half of the area round
    /// number minus one to it.
    /// </summary>
    public int defaultEnemyCount = 16;
    public Transform Road;

    /// <summary>
    /// Live enemies of the current level; EnemyKilled removes from it and treats an empty list as
    /// the level cleared, and the health sums iterate it.
    /// </summary>
    public List<GameObject> spawnedEnemies;

    /// <summary>
    /// Handle kept so DontSpawnEnemies can stop whichever spawn coroutine Spawn last started.
    /// </summary>
    private Coroutine enemySpawnerCoroutine;
    // True while a normal wave still has enemies to spawn, so killing those on the road does not
    // pass the level.
    private bool waveSpawning;


    /// <summary>
    /// Level number to wave size override, built in Awake; Add throws on a duplicate level in the
    /// inspector array.
    /// </summary>
    private Dictionary<int, int> enemyCountExceptionDic;
    /// <summary>
    /// Enemy type to prefab, built in Awake; Add throws on a duplicate type, and a normal spawn
    /// whose type has no entry throws on lookup.
    /// </summary>
    private Dictionary<EnemyType, GameObject> enemiesPrefabDic;

    /// <summary>
    /// Set and cleared within one Spawn call, so it only turns away a call made while that same
    /// call is starting its coroutine.
    /// </summary>
    private bool isSpawning;
    /// <summary>
    /// Spawn sets this true; the normal wave loop tests it before each enemy and stops spawning
    /// once it is false, and nothing in this class sets it false.
    /// </summary>
    public bool SpawnerRunning { get; set; }
    
    /// <summary>
    /// Cached reciprocal of growthFactor from Start; a zero growth factor gives infinity in float
    /// division.
    /// </summary>
    private float inverseGrowthFactor;
    private float initEnemyHealth;
    private float growthFactor;
    private int dPG;

    /// <summary>
    /// Exposes the sum last stored by ComputeRemainingEnemiesHealth; a set here is overwritten by
    /// the next call to that method.
    /// </summary>
    public double RemainingEnemyHealth
    {
        get => remainingEnemyHealth;
        set => remainingEnemyHealth = value;
    }

    /// <summary>
    /// Writing through this property also stores the value in PlayerPrefsManager, while Start loads
    /// the field directly without writing it back.
    /// </summary>
    public int DPG
    {
        get => dPG;
        set
        {
            dPG = value;
            PlayerPrefsManager.Instance.DPG = value;
        }
    }

    /// <summary>
    /// Running sum rebuilt from zero on every ComputeRemainingEnemiesHealth call.
    /// </summary>
    private double remainingEnemyHealth;
    /// <summary>
    /// Total health of the current boss, written by ComputeBossHealth and GetBossHealth and read as
    /// the denominator of the remaining health ratio.
    /// </summary>
    private double accumulativeEnemyHealth;
    /// <summary>
    /// Multiplier of 1 or 0.75 used by the next boss health computation only, since both boss
    /// methods reset it to 1 after use.
    /// </summary>
    private float bossHealthReduceFactor = 1;
    /// <summary>
    /// Indexed by level number, with entry 0 as a leading 0; Load fills it and ComputeHealth reads
    /// it.
    /// </summary>
    private double[] EnemiesHeathList;
    /// <summary>
    /// Indexed by level number; the normal wave loop reads it through GetCurrentLevelEnemyType to
    /// pick each enemy's prefab.
    /// </summary>
    private EnemyType[] EnemiesTypeList;
    /// <summary>
    /// Static handle to the first spawner that ran Awake; the boss methods read defaultEnemyCount
    /// through it.
    /// </summary>
    public static EnemySpawner Instance;

    /// <summary>
    /// Builds the lookup dictionaries from the inspector arrays; it runs before Start, so the
    /// dictionaries exist before any level starts.
    /// </summary>
    private void Awake()
    {
        // Only the first instance claims Instance; a later spawner still builds its own
        // dictionaries but is never reached through the static handle.
        if (!Instance)
            Instance = this;

        enemyCountExceptionDic = new Dictionary<int, int>();
        enemiesPrefabDic = new Dictionary<EnemyType, GameObject>();
        spawnedEnemies = new List<GameObject>();

        for (var i = 0; i < enemyCountException.Length; i++)
        {
            enemyCountExceptionDic.Add(enemyCountException[i].level, enemyCountException[i].count);
        }

        for (var i = 0; i < enemiesPrefab.Length; i++)
        {
            enemiesPrefabDic.Add(enemiesPrefab[i].enemyType, enemiesPrefab[i].enemyPrefab);
        }
    }

    /// <summary>
    /// Caches growth and health settings and the DPG value from PlayerPrefsManager; it needs
    /// PlayerPrefsManager.Instance to exist by the time Start runs.
    /// </summary>
    void Start()
    {
        growthFactor = PlayerPrefsManager.Instance.GrowthFactor;
        // Computed once here, so later changes to the stored growth factor are not seen until the
        // next Start.
        inverseGrowthFactor = 1 / growthFactor;
        initEnemyHealth = PlayerPrefsManager.Instance.InitialEnemyHealth;
        dPG = PlayerPrefsManager.Instance.DPG;
    }

    /// <summary>
    /// Starts the boss coroutine on boss levels and the wave coroutine otherwise, storing the
    /// handle so DontSpawnEnemies can stop it.
    /// </summary>
    public void Spawn()
    {
        // Set before the isSpawning guard, so even a turned-away call leaves SpawnerRunning true.
        SpawnerRunning = true;
        if (isSpawning)
            return;
        isSpawning = true;
        if (GameManager.Instance.CurrentLevelType == GameManager.LevelType.Boss)
        {
            enemySpawnerCoroutine = StartCoroutine(_SpawnBoss(GameManager.Instance.CurrentLevelNumber));
        }
        else
        {
            // Wave size grows by one for every two rounds in the area: with the default 16, round
            // 1 or 2 gives 16, round 3 gives 17 and round 5 gives 18.
            int enemyCount = defaultEnemyCount;
            enemyCount += (GameManager.Instance.CurrentRoundNumberInArea - 1) / 2;
            // An override replaces the computed size outright rather than adding to it, so a level
            // listed with count 10 spawns 10 in any round.
            if (enemyCountExceptionDic.ContainsKey(GameManager.Instance.CurrentLevelNumber))
            {
                enemyCount = enemyCountExceptionDic[GameManager.Instance.CurrentLevelNumber];
            }
            // StartCoroutine runs the coroutine up to its first yield, the start delay, before
            // returning here, so the handle is set before isSpawning is cleared.
            enemySpawnerCoroutine = StartCoroutine(_SpawnNormalEnemy(GameManager.Instance.CurrentLevelNumber, enemyCount));
        }
        isSpawning = false;
    }



    /// <summary>
    /// Waits the start delay, clears old enemies, waits out any pause, then creates enemyCount
    /// enemies one per spawnDelay, all with the health computed once before the loop; waveSpawning
    /// stays true for the whole loop so kills cannot pass the level early. The levelNumber argument
    /// is not read; level and type come from GameManager at each use.
    /// </summary>
    private IEnumerator _SpawnNormalEnemy(int levelNumber, int enemyCount)
    {
        yield return new WaitForSeconds(startLevelDelay);
        // Clearing happens after the delay, so enemies left from the previous level stay on screen
        // for the first three seconds.
        DestroyAllEnemies();
        spawnedEnemies.Clear();

        // Polls once per second, so play can resume up to a second before the wave announcement
        // shows.
        while (GameManager.Instance.IsPlayPaused)
        {
            yield return new WaitForSeconds(1);
        }

        UIHelper.Notify(I2.Loc.ScriptLocalization.Wave + " " + GameManager.Instance.CurrentLevelNumber, UIHelper.PopupMode.WithSlideUp);

        // Reset before spawning so EnemyKilled, which returns early while LevelEnded is true,
        // counts kills in this wave.
        GameManager.Instance.LevelEnded = false;

        // Called with no argument, so it reads the entry for the current level number; every enemy
        // in the wave gets this same value.
        double enemyHealth = ComputeHealth();

        // IDs start at 1 and rise per spawn; the boss alone uses 0.
        int index = 1;
        waveSpawning = true;
        // The post-decrement tests the old value, so a count of 16 runs the body 16 times; the
        // SpawnerRunning test lets outside code stop the wave between enemies.
        while (enemyCount-- > 0 && SpawnerRunning)
        {
            // The pause check comes before the spawnDelay wait, so a pause that begins during that
            // wait does not hold back the enemy that follows it.
            if (GameManager.Instance.IsPlayPaused)
            {
                // Gives back the count the loop test just took, so a paused pass does not use up
                // one of the wave's enemies.
                enemyCount++;
                yield return new WaitForSeconds(0.2f);
                continue;
            }

            yield return new WaitForSeconds(spawnDelay);

            // The type is looked up per enemy from the current level number, so every enemy in one
            // wave gets the same type unless the level number changes mid-wave.
            var enemy = Instantiate(enemiesPrefabDic[GetCurrentLevelEnemyType(GameManager.Instance.CurrentLevelNumber)]).GetComponent<Enemy>();
            enemy.SetHealth(enemyHealth);
            // worldPositionStays false keeps the prefab's local layout under the enemies parent
            // instead of preserving its world position.
            enemy.gameObject.transform.SetParent(GameCanvasUIManager.Instance.enemiesParent, false);
            enemy.ID = index++;
            spawnedEnemies.Add(enemy.gameObject);
        }
        // Cleared after the last spawn or once SpawnerRunning turns false; if the coroutine is
        // stopped instead, DontSpawnEnemies clears it.
        waveSpawning = false;
    }


    /// <summary>
    /// Same delay, clearing, pause wait and announcement as the normal wave, then a single boss
    /// with ID 0; it never sets waveSpawning, so killing the boss can pass the level at once. The
    /// levelNumber argument is not read.
    /// </summary>
    private IEnumerator _SpawnBoss(int levelNumber)
    {
        yield return new WaitForSeconds(startLevelDelay);

        DestroyAllEnemies();
        spawnedEnemies.Clear();

        while (GameManager.Instance.IsPlayPaused)
        {
            yield return new WaitForSeconds(1);
        }

        UIHelper.Notify(I2.Loc.ScriptLocalization.Wave +" "+ GameManager.Instance.CurrentLevelNumber, UIHelper.PopupMode.WithSlideUp);

        GameManager.Instance.LevelEnded = false;

        Enemy enemy = Instantiate(bossPrefab).GetComponent<Enemy>();
        // Evaluated while spawning, so any ReduceBossHeath call made before this point lowers the
        // boss, and this call resets the one-shot factor.
        enemy.SetHealth(ComputeBossHealth());
        enemy.gameObject.transform.SetParent(GameCanvasUIManager.Instance.enemiesParent, false);
        enemy.ID = 0;
        spawnedEnemies.Add(enemy.gameObject);
    }

    /// <summary>
    /// Returns the boss total as the previous level's per-enemy health times the default wave size
    /// times 0.75, times the one-shot factor and the persisted AI factor. For current level 6 in
    /// round 1 with entry 5 equal to 25: 25 times 16 times 0.75 is 300, or 225 after
    /// ReduceBossHeath. It may lower the persisted factor first and stores the result for
    /// GetRemainingEnemiesHealthRatio.
    /// </summary>
    public double ComputeBossHealth(int level = 0)
    {
        // Wave size overrides from enemyCountExceptionDic are not applied here, only the default
        // plus the round bonus.
        int enemyCount = Instance.defaultEnemyCount;
        enemyCount += (GameManager.Instance.CurrentRoundNumberInArea - 1) / 2;
        // A level of 0 means the current level; any other value is used as given.
        level = level == 0 ? GameManager.Instance.CurrentLevelNumber : level;
        // For level 1 this passes 0, which ComputeHealth treats as the current level, so the
        // lookup reads the current level's entry instead of entry 0.
        var health = ComputeHealth(level - 1);
        accumulativeEnemyHealth = health * enemyCount * 0.75 * bossHealthReduceFactor;
        // Reset right after use, so a ReduceBossHeath call affects one boss computation and no
        // more.
        bossHealthReduceFactor = 1;
        // to consider AI Ability
        Debug.Log("=> DDA | LevelNumber: " + GameManager.Instance.CurrentLevelNumber + " | TotalBossHealthBeforeAI: " +
                  accumulativeEnemyHealth);

        // Runs before the multiply below, so a reduction it makes to the persisted factor already
        // applies to this boss.
        ComputeAIHealthReducerFactor();
        accumulativeEnemyHealth *= PlayerPrefsManager.Instance.AIHeathReduceFactor;

        Debug.Log("=> DDA | LevelNumber: " + GameManager.Instance.CurrentLevelNumber + " | TotalBossHealth==>AfterAI: " +
                  accumulativeEnemyHealth);
        return accumulativeEnemyHealth;
    }


    /// <summary>
    /// Same formula as ComputeBossHealth but without running ComputeAIHealthReducerFactor, so it
    /// reads the persisted factor unchanged. It still overwrites accumulativeEnemyHealth and uses
    /// up any pending ReduceBossHeath reduction.
    /// </summary>
    public double GetBossHealth(int level = 0)
    {
        int enemyCount = Instance.defaultEnemyCount;
        enemyCount += (GameManager.Instance.CurrentRoundNumberInArea - 1) / 2;
        level = level == 0 ? GameManager.Instance.CurrentLevelNumber : level;
        var health = ComputeHealth(level - 1);
        accumulativeEnemyHealth = health * enemyCount * 0.75 * bossHealthReduceFactor * PlayerPrefsManager.Instance.AIHeathReduceFactor;
        bossHealthReduceFactor = 1;
        Debug.Log("TotalBossHealth: " + accumulativeEnemyHealth);
        return accumulativeEnemyHealth;
    }

    /// <summary>
    /// Negative levels also fall back to the current level, and a level past the end of the table
    /// throws IndexOutOfRangeException.
    /// </summary>
    private double ComputeHealth(int level = 0)
    {
        // The value is the entry at the given level, or at the current level number when none is
        // given. Index 0 is the leading 0 entry, so level n reads element n.
        return EnemiesHeathList[level > 0 ? level : GameManager.Instance.CurrentLevelNumber];
    }


    /// <summary>
    /// Arms a 0.75 multiplier for the next ComputeBossHealth or GetBossHealth call, which then
    /// resets it to 1; calling it twice still gives 0.75, not 0.5625.
    /// </summary>
    public void ReduceBossHeath()
    {
        bossHealthReduceFactor = 0.75f;
    }

    /// <summary>
    /// Sums RemainingHealth over every tracked enemy, giving 0 for an empty list, and stores the
    /// sum in the field behind RemainingEnemyHealth.
    /// </summary>
    public double ComputeRemainingEnemiesHealth()
    {
        remainingEnemyHealth = 0;
        foreach (var enemy in spawnedEnemies)
        {
            // Assumes each tracked object carries an Enemy component, as both spawn coroutines add
            // only objects taken from one.
            var enemyScript = enemy.GetComponent<Enemy>();
            remainingEnemyHealth += enemyScript.RemainingHealth;
        }
        return remainingEnemyHealth;
    }

    /// <summary>
    /// Fraction of boss health still standing: with a stored total of 300 and 120 left, it returns
    /// 0.4. The denominator is whatever the last boss computation stored, and while it is still 0
    /// the double division gives infinity or NaN.
    /// </summary>
    public float GetRemainingEnemiesHealthRatio()
    {
        var remainingHealth = ComputeRemainingEnemiesHealth();
        return (float) (remainingHealth / accumulativeEnemyHealth);
    }

    /// <summary>
    /// Lowers the persisted AIHeathReduceFactor by a step chosen from how much health the last
    /// failed boss had left, but only once the last failure is older than the configured interval.
    /// </summary>
    private void ComputeAIHealthReducerFactor()
    {
        // A negative interval turns the whole adjustment off.
        int enemyHealthReducerIntervalInSecond = PlayerPrefsManager.Instance.EnemyHealthReducerIntervalInSecond;

        // if is disable
        if (enemyHealthReducerIntervalInSecond < 0)
            return;

        int lastBossFailTimestamp = PlayerPrefsManager.Instance.LastBossFailTimestamp;
        // Seconds since the Unix epoch in UTC, truncated to int to compare with the stored failure
        // timestamp.
        int currentTimestamp = (int) (DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
        var lastFailBossRemainingHealthRatio = PlayerPrefsManager.Instance.LastBossFailRemainigHealthRatio;

        Debug.Log("==>Last fail boss remaining health ratio: " + lastFailBossRemainingHealthRatio);

        // if last bossFail is long enough
        if (lastBossFailTimestamp + enemyHealthReducerIntervalInSecond < currentTimestamp)
        {
            // Tests run from the highest threshold down and the first match wins: a ratio of 0.35
            // takes 0.07 off, so a factor of 1.0 becomes 0.93, and a ratio under 0.15 changes
            // nothing.
            if (lastFailBossRemainingHealthRatio >= 0.4f)
            {
                // Nothing in this method records that a step was taken, so each later call
                // subtracts again while the same stored failure still meets these conditions.
                PlayerPrefsManager.Instance.AIHeathReduceFactor -= 0.1f;
            }
            else if (lastFailBossRemainingHealthRatio >= 0.3f)
            {
                PlayerPrefsManager.Instance.AIHeathReduceFactor -= 0.07f;
            }
            else if (lastFailBossRemainingHealthRatio >= 0.25f)
            {
                PlayerPrefsManager.Instance.AIHeathReduceFactor -= 0.05f;
            }
            else if (lastFailBossRemainingHealthRatio >= 0.15f)
            {
                PlayerPrefsManager.Instance.AIHeathReduceFactor -= 0.04f;
            }
        }
    }

    /// <summary>
    /// Destroys every tracked enemy object and empties the list; the Unity bool test skips entries
    /// already destroyed, and Destroy removes the objects at the end of the frame.
    /// </summary>
    public void DestroyAllEnemies()
    {
        for (int i = 0; i < spawnedEnemies.Count; i++)
        {
            if (spawnedEnemies[i])
                Destroy(spawnedEnemies[i]);
        }

        spawnedEnemies.Clear();
    }

    /// <summary>
    /// Rewards the kill by level type, removes and destroys the enemy, plays the kill sound, and
    /// passes the level once the list is empty and no wave is still spawning.
    /// </summary>
    public void EnemyKilled(GameObject enemyObj)
    {
        // Kills after the level has ended, or on the last level number, return here before
        // removal, so the enemy stays in spawnedEnemies and is not destroyed by this call.
        if (GameManager.Instance.LevelEnded)
            return;
        if (GameManager.Instance.CurrentLevelNumber == PlayerPrefsManager.LastLevelNumber)
            return;
        if (GameManager.Instance.CurrentLevelType == GameManager.LevelType.Normal)
        {
            GameManager.Instance.RewardForKillingEnemy();
        }
        else
        {
            GameManager.Instance.RewardForKillingBoss();
        }
        // Removal comes before the emptiness test, so the last kill sees a count of 0.
        spawnedEnemies.Remove(enemyObj);
        // enemyObj is already a GameObject, so .gameObject returns the same object.
        Destroy(enemyObj.gameObject);
        AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.enemyKill);

        // The count is checked after removal, and an empty list means the wave or boss is cleared
        // once the wave has spawned all its enemies.
        if (spawnedEnemies.Count < 1 && !waveSpawning)
        {
            GameManager.Instance.LevelPassed();
        }
    }

    /// <summary>
    /// Stops the running spawn coroutine and clears waveSpawning so killing the enemies already on
    /// the road can still pass the level; spawned enemies and SpawnerRunning are left as they are.
    /// </summary>
    public void DontSpawnEnemies()
    {
        if(enemySpawnerCoroutine!=null)
            StopCoroutine(enemySpawnerCoroutine);
        waveSpawning = false;
    }

    /// <summary>
    /// Must run before the first Spawn, since the health and type tables stay null until Load fills
    /// them and the spawn paths index into them.
    /// </summary>
    public void Init()
    {

        Load();
    }


    /// <summary>
    /// Direct index by level number with no bounds check, so a level past the end of the type table
    /// throws.
    /// </summary>
    public EnemyType GetCurrentLevelEnemyType(int levelNumber)
    {
        return EnemiesTypeList[levelNumber];
    }


    /// <summary>
    /// Reads both tables from ES3 and replaces each with its built-in default when it is missing,
    /// empty or this is a first run; each rebuilt table is saved at once so the next run loads it.
    /// The two tables are checked on their own, so one can come from storage while the other is
    /// rebuilt.
    /// </summary>
    private void Load()
    {
        // KeyExists is tested first so a missing key yields null rather than a failed load.
        EnemiesHeathList = ES3.KeyExists("EnemiesHealthList") ? ES3.Load<double[]>("EnemiesHealthList") : null;
        EnemiesTypeList = ES3.KeyExists("EnemiesTypeList") ? ES3.Load<EnemyType[]>("EnemiesTypeList") : null;

        // FirstRun forces the defaults even when a saved table exists, overwriting whatever was
        // stored.
        if (EnemiesHeathList == null || EnemiesHeathList.Length == 0 || GameManager.Instance.FirstRun)
        {
            Debug.Log("EnemiesHeathList FirstRun: "+ GameManager.Instance.FirstRun);
            // Entry 0 is the leading 0 that ComputeHealth's indexing expects; entry n is the
            // health given to each normal enemy of level n, so level 5 reads 25.
            EnemiesHeathList = new double[] { 0,
            6, 6, 6, 6,
            25, 30, 35, 35, 35,
            40, 45, 45, 45,
            80, 90, 90, 94.6,
            132, 172, 224, 172, 224,
            269, 322, 248, 322, 387,
            464, 357, 464, 557, 668,
            514, 668,802, 962, 740,
            962, 1150, 1390, 1070, 1490,
            1790, 2150, 1650, 2310, 2780,
            3330, 2560, 3330, 1030, 1280,
            1600, 2000, 1540, 2000, 2500,
            3130, 2410, 3250, 4060, 5080,
            3910, 4690, 5860, 7320, 5630,
            7320, 9160, 11400, 8800, 11400,
            14300, 17900, 13800, 17600, 22000,
            27500, 21200, 26900, 33600, 42000,
            32300, 40700, 50100, 61600, 47400,
            56800, 69300, 84600, 65100, 84600,
            103000, 126000, 96900, 128000, 160000,
            200000, 154000, 200000, 61500, 79900,
            104000, 135000, 104000, 147000, 192000,
            249000, 192000, 277000, 360000, 468000,
            360000, 526000, 684000, 889000, 684000,
            988000, 1280000.00, 1670000.00, 1280000.00, 1840000.00,
            2390000.00, 3100000.00, 2390000.00, 3390000.00, 4400000.00,
            5720000.00, 4400000.00, 6200000.00, 8060000.00, 10500000.00,
            8060000.00, 11300000.00, 14700000.00, 19100000.00, 14700000.00,
            20400000.00, 26600000.00, 34500000.00, 26600000.00, 36800000.00,
            47900000.00, 62200000.00, 47900000.00, 66100000.00, 85900000.00,
            112000000.00, 85900000.00, 118000000.00, 154000000.00, 200000000.00,
            154000000.00, 211000000.00, 274000000.00, 357000000.00, 274000000.00,
            375000000.00, 488000000.00, 634000000.00, 488000000.00, 666000000.00,
            866000000.00, 1130000000.00, 866000000.00, 1180000000.00, 1530000000.00,
            1990000000.00, 1530000000.00, 2080000000.00, 2710000000.00, 3520000000.00,
            2710000000.00, 3670000000.00, 4780000000.00, 1470000000.00, 1910000000.00,
            2480000000.00, 3230000000.00, 2480000000.00, 3770000000.00, 4900000000.00,
            6370000000.00, 4900000000.00, 7280000000.00, 9460000000.00, 12300000000.00,
            9460000000.00, 13800000000.00, 18000000000.00, 23400000000.00, 18000000000.00,
            26000000000.00, 33800000000.00, 43900000000.00, 33800000000.00, 48300000000.00,
            62800000000.00, 81600000000.00, 62800000000.00, 89000000000.00, 116000000000.00,
            150000000000.00, 116000000000.00, 163000000000.00, 212000000000.00, 276000000000.00,
            212000000000.00, 297000000000.00, 386000000000.00, 501000000000.00, 386000000000.00,
            537000000000.00, 698000000000.00, 908000000000.00, 698000000000.00, 968000000000.00,
            1260000000000.00, 1640000000000.00, 1260000000000.00, 1740000000000.00, 2260000000000.00,
            2940000000000.00, 2260000000000.00, 3110000000000.00, 4050000000000.00, 5260000000000.00,
            4050000000000.00, 5550000000000.00, 7220000000000.00, 9380000000000.00, 7220000000000.00,
            9870000000000.00, 12800000000000.00, 16700000000000.00, 12800000000000.00, 17500000000000.00,
            22800000000000.00, 29600000000000.00, 22800000000000.00, 31000000000000.00, 40300000000000.00,
            52400000000000.00, 40300000000000.00, 54800000000000.00, 71300000000000.00, 92600000000000.00,
            71300000000000.00, 96700000000000.00, 126000000000000.00, 38700000000000.00, 50300000000000.00,
            65300000000000.00, 84900000000000.00, 65300000000000.00, 103000000000000.00, 133000000000000.00,
            173000000000000.00, 133000000000000.00, 203000000000000.00, 264000000000000.00, 344000000000000.00,
            264000000000000.00, 394000000000000.00, 513000000000000.00, 666000000000000.00, 513000000000000.00,
            752000000000000.00, 977000000000000.00, 1270000000000000.00, 977000000000000.00, 1410000000000000.00,
            1840000000000000.00, 2390000000000000.00, 1840000000000000.00, 2630000000000000.00, 3430000000000000.00,
            4450000000000000.00, 3430000000000000.00, 4870000000000000.00, 6320000000000000.00, 8220000000000000.00,
            6320000000000000.00, 8920000000000000.00, 11600000000000000.00, 15100000000000000.00, 11600000000000000.00,
            16300000000000000.00, 21100000000000000.00, 27500000000000000.00, 21100000000000000.00, 29500000000000000.00,
            38300000000000000.00, 49800000000000000.00, 38300000000000000.00, 53100000000000000.00, 69100000000000000.00,
            89800000000000000.00, 69100000000000000.00, 95500000000000000.00, 124000000000000000.00, 161000000000000000.00,
            124000000000000000.00, 171000000000000000.00, 222000000000000000.00, 289000000000000000.00, 222000000000000000.00,
            305000000000000000.00, 397000000000000000.00, 516000000000000000.00, 397000000000000000.00, 543000000000000000.00,
            706000000000000000.00, 918000000000000000.00, 706000000000000000.00, 964000000000000000.00, 1250000000000000000.00,
            1630000000000000000.00, 1250000000000000000.00, 1710000000000000000.00, 2220000000000000000.00, 2890000000000000000.00,
            2220000000000000000.00, 3020000000000000000.00, 3930000000000000000.00, 5100000000000000000.00, 3930000000000000000.00,
            5330000000000000000.00, 6920000000000000000.00, 9000000000000000000.00, 6920000000000000000.00, 9380000000000000000.00,
            12200000000000000000.00, 15900000000000000000.00, 12200000000000000000.00, 16500000000000000000.00, 21400000000000000000.00,
            27900000000000000000.00, 21400000000000000000.00, 29000000000000000000.00, 37600000000000000000.00, 48900000000000000000.00,
            37600000000000000000.00, 50800000000000000000.00, 66000000000000000000.00, 85800000000000000000.00, 66000000000000000000.00,
            88900000000000000000.00, 116000000000000000000.00, 150000000000000000000.00, 46200000000000000000.00, 60100000000000000000.00,
            78100000000000000000.00, 102000000000000000000.00, 78100000000000000000.00, 106000000000000000000.00, 137000000000000000000.00,
            179000000000000000000.00, 137000000000000000000.00, 208000000000000000000.00, 271000000000000000000.00, 352000000000000000000.00,
            271000000000000000000.00, 403000000000000000000.00, 523000000000000000000.00, 681000000000000000000.00, 523000000000000000000.00,
            766000000000000000000.00, 995000000000000000000.00, 1290000000000000000000.00, 995000000000000000000.00, 1440000000000000000000.00,
            1870000000000000000000.00, 2430000000000000000000.00, 1870000000000000000000.00, 2670000000000000000000.00, 3470000000000000000000.00,
            4520000000000000000000.00, 3470000000000000000000.00, 4930000000000000000000.00, 6410000000000000000000.00, 8330000000000000000000.00,
            6410000000000000000000.00, 9020000000000000000000.00, 11700000000000000000000.00, 15200000000000000000000.00, 11700000000000000000000.00,
            16400000000000000000000.00, 21300000000000000000000.00, 27700000000000000000000.00, 21300000000000000000000.00, 29700000000000000000000.00,
            38600000000000000000000.00, 50200000000000000000000.00, 38600000000000000000000.00, 53600000000000000000000.00, 69700000000000000000000.00,
            90600000000000000000000.00, 6.97e+22, 9.06e+22, 4.71e+22, 6.12e+22, 4.71e+22, 6.12e+22, 7.96e+22, 1.23e+23, 9.45e+22, 1.23e+23, 1.6e+23, 2.4e+23, 1.85e+23, 2.4e+23, 3.13e+23, 4.62e+23,
            3.55e+23, 4.62e+23, 6e+23, 8.74e+23, 6.72e+23, 8.74e+23, 1.14e+24, 1.64e+24, 1.26e+24, 1.64e+24, 2.13e+24, 3.03e+24, 2.33e+24,
            3.03e+24, 3.94e+24, 5.57e+24, 4.29e+24, 5.57e+24, 7.25e+24, 1.02e+25, 7.83e+24, 1.02e+25, 1.32e+25, 1.85e+25, 1.42e+25, 1.85e+25,
            2.41e+25, 3.35e+25, 2.57e+25, 3.35e+25, 4.35e+25, 6.02e+25, 4.63e+25, 6.02e+25, 7.83e+25, 1.02e+26, 3.13e+25, 4.98e+25, 6.48e+25,
            8.42e+25, 6.48e+25, 9.83e+25, 1.28e+26, 1.66e+26, 1.28e+26, 1.9e+26, 2.47e+26, 3.21e+26, 2.47e+26, 3.61e+26, 4.69e+26, 6.1e+26,
            4.69e+26, 6.78e+26, 8.81e+26, 1.15e+27, 8.81e+26, 1.26e+27, 1.64e+27, 2.13e+27, 1.64e+27, 2.32e+27, 3.02e+27, 3.93e+27, 3.02e+27,
            4.25e+27, 5.53e+27, 7.19e+27, 5.53e+27, 7.74e+27, 1.01e+28, 1.31e+28, 1.01e+28, 1.4e+28, 1.82e+28, 2.37e+28, 1.82e+28, 2.53e+28,
            3.28e+28, 4.27e+28, 3.28e+28, 4.54e+28, 5.9e+28, 7.67e+28, 5.9e+28, 8.12e+28, 1.06e+29, 1.37e+29, 1.06e+29, 1.45e+29, 1.88e+29,
            2.45e+29, 1.88e+29, 2.58e+29, 3.35e+29, 4.35e+29, 3.35e+29, 4.57e+29, 5.94e+29, 7.73e+29, 5.94e+29, 8.09e+29, 1.05e+30, 1.37e+30,
            1.05e+30, 1.43e+30, 1.86e+30, 2.42e+30, 1.86e+30, 2.52e+30, 3.28e+30};

            // Saved right away so later runs load this table instead of rebuilding it.
            SaveEnemiesHealth();
        }


        if (EnemiesTypeList == null || EnemiesTypeList.Length == 0 || GameManager.Instance.FirstRun)
        {
            Debug.Log("EnemiesTypeList FirstRun: " + GameManager.Instance.FirstRun);
            // Entry n is the enemy type spawned on normal level n; every type listed needs a
            // prefab in enemiesPrefab or that level's spawn throws.
            EnemiesTypeList = new EnemyType[]
            {
            EnemyType.Green,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Green, EnemyType.Green, EnemyType.Purple, EnemyType.Green, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Green, EnemyType.Purple, EnemyType.Green,
            EnemyType.Purple, EnemyType.Green, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Green, EnemyType.Purple, EnemyType.Green, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Red, EnemyType.Red, EnemyType.Purple, EnemyType.Green,
            EnemyType.Blue, EnemyType.Red, EnemyType.Purple, EnemyType.Green, EnemyType.Purple,
            EnemyType.Brown, EnemyType.Purple, EnemyType.Purple, EnemyType.Blue, EnemyType.Blue,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Red, EnemyType.Blue, EnemyType.Purple,
            EnemyType.Brown, EnemyType.Brown, EnemyType.Green, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Red, EnemyType.Purple, EnemyType.Purple, EnemyType.Red, EnemyType.Green,
            EnemyType.Blue, EnemyType.Purple, EnemyType.Green, EnemyType.Brown, EnemyType.Blue,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Green, EnemyType.Red, EnemyType.Purple,
            EnemyType.Brown, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Red, EnemyType.Green, EnemyType.Purple, EnemyType.Green,
            EnemyType.Blue, EnemyType.Red, EnemyType.Purple, EnemyType.Red, EnemyType.Brown,
            EnemyType.Brown, EnemyType.Purple, EnemyType.Purple, EnemyType.Blue, EnemyType.Blue,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Red, EnemyType.Blue, EnemyType.Purple,
            EnemyType.Brown, EnemyType.Brown, EnemyType.Green, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Red, EnemyType.Purple, EnemyType.Purple, EnemyType.Red, EnemyType.Green,
            EnemyType.Blue, EnemyType.Purple, EnemyType.Green, EnemyType.Brown, EnemyType.Blue,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Green, EnemyType.Red, EnemyType.Purple,
            EnemyType.Brown, EnemyType.Purple, EnemyType.Blue, EnemyType.Purple, EnemyType.Blue,
            EnemyType.Brown, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Brown, EnemyType.Purple, EnemyType.Green, EnemyType.Brown, EnemyType.Red,
            EnemyType.Purple, EnemyType.Brown, EnemyType.Red, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Brown, EnemyType.Green, EnemyType.Purple, EnemyType.Blue,
            EnemyType.Green, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Green, EnemyType.Purple, EnemyType.Red, EnemyType.Purple, EnemyType.Green,
            EnemyType.Blue, EnemyType.Red, EnemyType.Purple, EnemyType.Red, EnemyType.Brown,
            EnemyType.Brown, EnemyType.Purple, EnemyType.Purple, EnemyType.Blue, EnemyType.Blue,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Red, EnemyType.Blue, EnemyType.Purple,
            EnemyType.Brown, EnemyType.Brown, EnemyType.Green, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Red, EnemyType.Purple, EnemyType.Purple, EnemyType.Red, EnemyType.Green,
            EnemyType.Blue, EnemyType.Purple, EnemyType.Green, EnemyType.Brown, EnemyType.Blue,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Green, EnemyType.Red, EnemyType.Purple,
            EnemyType.Brown, EnemyType.Purple, EnemyType.Blue, EnemyType.Purple, EnemyType.Blue,
            EnemyType.Brown, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Brown, EnemyType.Purple, EnemyType.Green, EnemyType.Brown, EnemyType.Red,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Brown, EnemyType.Red, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Brown, EnemyType.Green, EnemyType.Purple, EnemyType.Blue,
            EnemyType.Brown, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Green, EnemyType.Red,
            EnemyType.Green, EnemyType.Purple, EnemyType.Green, EnemyType.Blue, EnemyType.Blue,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Red, EnemyType.Blue, EnemyType.Purple,
            EnemyType.Brown, EnemyType.Brown, EnemyType.Green, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Red, EnemyType.Purple, EnemyType.Purple, EnemyType.Red, EnemyType.Green,
            EnemyType.Blue, EnemyType.Purple, EnemyType.Green, EnemyType.Brown, EnemyType.Blue,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Green, EnemyType.Red, EnemyType.Purple,
            EnemyType.Brown, EnemyType.Purple, EnemyType.Blue, EnemyType.Purple, EnemyType.Blue,
            EnemyType.Brown, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Brown, EnemyType.Purple, EnemyType.Green, EnemyType.Brown, EnemyType.Red,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Brown, EnemyType.Red, EnemyType.Purple,
            EnemyType.Purple, EnemyType.Brown, EnemyType.Green, EnemyType.Purple, EnemyType.Blue,
            EnemyType.Brown, EnemyType.Red, EnemyType.Purple, EnemyType.Red, EnemyType.Brown,
            EnemyType.Brown, EnemyType.Purple, EnemyType.Purple, EnemyType.Blue, EnemyType.Blue,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Blue, EnemyType.Red, EnemyType.Purple,
            EnemyType.Brown, EnemyType.Brown, EnemyType.Green, EnemyType.Purple, EnemyType.Brown,
            EnemyType.Red, EnemyType.Purple, EnemyType.Purple, EnemyType.Red, EnemyType.Red,
            EnemyType.Red, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Shield,
            EnemyType.Purple, EnemyType.Green, EnemyType.Shield, EnemyType.Green, EnemyType.Purple,
            EnemyType.Shield, EnemyType.Red, EnemyType.Blue, EnemyType.Purple, EnemyType.Brown,
            EnemyType.Blue, EnemyType.Shield, EnemyType.Purple, EnemyType.Shield, EnemyType.Shield,
            EnemyType.Green, EnemyType.Purple, EnemyType.Shield, EnemyType.Green, EnemyType.Shield,
            EnemyType.Purple, EnemyType.Green, EnemyType.Purple, EnemyType.Shield, EnemyType.Purple,
            EnemyType.Shield, EnemyType.Shield, EnemyType.Green, EnemyType.Purple, EnemyType.Shield,
            EnemyType.Purple, EnemyType.Shield, EnemyType.Purple, EnemyType.Green, EnemyType.Shield,
            EnemyType.Shield, EnemyType.Purple, EnemyType.Shield, EnemyType.Shield, EnemyType.Green,
            EnemyType.Purple, EnemyType.Shield, EnemyType.Shield, EnemyType.Shield, EnemyType.Purple,
            EnemyType.Green, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Shield,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Shield, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Shield, EnemyType.Red, EnemyType.Red, EnemyType.Purple, EnemyType.Green,
            EnemyType.Blue, EnemyType.Shield, EnemyType.Purple, EnemyType.Red, EnemyType.Shield,
            EnemyType.Green, EnemyType.Purple, EnemyType.Shield, EnemyType.Green, EnemyType.Shield,
            EnemyType.Purple, EnemyType.Green, EnemyType.Purple, EnemyType.Shield, EnemyType.Purple,
            EnemyType.Shield, EnemyType.Shield, EnemyType.Green, EnemyType.Purple, EnemyType.Shield,
            EnemyType.Purple, EnemyType.Shield, EnemyType.Purple, EnemyType.Green, EnemyType.Shield,
            EnemyType.Shield, EnemyType.Purple, EnemyType.Shield, EnemyType.Shield, EnemyType.Green,
            EnemyType.Purple, EnemyType.Shield, EnemyType.Shield, EnemyType.Shield, EnemyType.Purple,
            EnemyType.Green, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Shield,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Shield, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Shield, EnemyType.Purple, EnemyType.Red, EnemyType.Purple, EnemyType.Green,
            EnemyType.Blue, EnemyType.Shield, EnemyType.Purple, EnemyType.Red, EnemyType.Shield,
            EnemyType.Green, EnemyType.Purple, EnemyType.Shield, EnemyType.Green, EnemyType.Shield,
            EnemyType.Purple, EnemyType.Green, EnemyType.Purple, EnemyType.Shield, EnemyType.Purple,
            EnemyType.Shield, EnemyType.Shield, EnemyType.Green, EnemyType.Purple, EnemyType.Shield,
            EnemyType.Purple, EnemyType.Shield, EnemyType.Purple, EnemyType.Green, EnemyType.Shield,
            EnemyType.Shield, EnemyType.Purple, EnemyType.Shield, EnemyType.Shield, EnemyType.Green,
            EnemyType.Purple, EnemyType.Shield, EnemyType.Shield, EnemyType.Shield, EnemyType.Purple,
            EnemyType.Green, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Shield,
            EnemyType.Purple, EnemyType.Purple, EnemyType.Shield, EnemyType.Purple, EnemyType.Purple,
            EnemyType.Shield, EnemyType.Purple, EnemyType.Red, EnemyType.Purple, EnemyType.Green,
            EnemyType.Blue, EnemyType.Shield, EnemyType.Purple, EnemyType.Red, EnemyType.Shield,
            EnemyType.Green, EnemyType.Purple, EnemyType.Shield, EnemyType.Green, EnemyType.Shield,
            EnemyType.Purple, EnemyType.Green, EnemyType.Purple, EnemyType.Shield, EnemyType.Purple,
            EnemyType.Shield, EnemyType.Shield, EnemyType.Green, EnemyType.Purple, EnemyType.Shield,
            EnemyType.Purple, EnemyType.Shield, EnemyType.Purple, EnemyType.Green, EnemyType.Shield,
            EnemyType.Shield, EnemyType.Purple, EnemyType.Shield, EnemyType.Shield, EnemyType.Green,
            EnemyType.Purple, EnemyType.Shield, EnemyType.Shield, EnemyType.Shield, EnemyType.Purple,
            EnemyType.Green, EnemyType.Brown, EnemyType.Shield, EnemyType.Purple, EnemyType.Shield,
            EnemyType.Shield, EnemyType.Green, EnemyType.Purple, EnemyType.Shield, EnemyType.Brown,
            EnemyType.Shield, EnemyType.Purple, EnemyType.Green, EnemyType.Blue, EnemyType.Shield,
            EnemyType.Purple, EnemyType.Shield, EnemyType.Shield, EnemyType.Green, EnemyType.Purple,
            EnemyType.Shield, EnemyType.Blue, EnemyType.Shield, EnemyType.Purple, EnemyType.Green,
            EnemyType.Blue, EnemyType.Purple
            };


            // Dev builds replace the table just built with their own, so only one of the two is
            // ever saved.
            if (PlayerPrefsManager.MARKET_NAME == PlayerPrefsManager.MarketName.Dev)
            {
                EnemiesTypeList = new EnemyType[]
                {
                    EnemyType.Green,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Green, EnemyType.Green, EnemyType.Purple, EnemyType.Green, EnemyType.Purple,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Green, EnemyType.Purple, EnemyType.Green,
                    EnemyType.Purple, EnemyType.Green, EnemyType.Green, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Green, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Purple, EnemyType.Green, EnemyType.Purple, EnemyType.Green, EnemyType.Purple,
                    EnemyType.Purple, EnemyType.Red, EnemyType.Red, EnemyType.Purple, EnemyType.Green,
                    EnemyType.Blue, EnemyType.Red, EnemyType.Purple, EnemyType.Green, EnemyType.Purple,
                    EnemyType.Brown, EnemyType.Purple, EnemyType.Purple, EnemyType.Blue, EnemyType.Blue,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Red, EnemyType.Blue, EnemyType.Purple,
                    EnemyType.Brown, EnemyType.Brown, EnemyType.Green, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Red, EnemyType.Purple, EnemyType.Purple, EnemyType.Red, EnemyType.Green,
                    EnemyType.Blue, EnemyType.Purple, EnemyType.Green, EnemyType.Brown, EnemyType.Blue,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Green, EnemyType.Red, EnemyType.Purple,
                    EnemyType.Brown, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Purple, EnemyType.Red, EnemyType.Green, EnemyType.Purple, EnemyType.Shield,
                    EnemyType.Shield, EnemyType.Red, EnemyType.Purple, EnemyType.Red, EnemyType.Shield,
                    EnemyType.Brown, EnemyType.Purple, EnemyType.Purple, EnemyType.Shield, EnemyType.Blue,
                    EnemyType.Shield, EnemyType.Shield, EnemyType.Red, EnemyType.Blue, EnemyType.Shield,
                    EnemyType.Brown, EnemyType.Shield, EnemyType.Green, EnemyType.Shield, EnemyType.Shield,
                    EnemyType.Shield, EnemyType.Purple, EnemyType.Purple, EnemyType.Red, EnemyType.Shield,
                    EnemyType.Blue, EnemyType.Shield, EnemyType.Green, EnemyType.Brown, EnemyType.Blue,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Green, EnemyType.Red, EnemyType.Purple,
                    EnemyType.Brown, EnemyType.Purple, EnemyType.Blue, EnemyType.Purple, EnemyType.Blue,
                    EnemyType.Brown, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Brown, EnemyType.Purple, EnemyType.Green, EnemyType.Shield, EnemyType.Red,
                    EnemyType.Purple, EnemyType.Shield, EnemyType.Red, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Purple, EnemyType.Brown, EnemyType.Shield, EnemyType.Purple, EnemyType.Blue,
                    EnemyType.Green, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Green, EnemyType.Purple, EnemyType.Red, EnemyType.Purple, EnemyType.Green,
                    EnemyType.Blue, EnemyType.Red, EnemyType.Purple, EnemyType.Red, EnemyType.Brown,
                    EnemyType.Brown, EnemyType.Purple, EnemyType.Purple, EnemyType.Blue, EnemyType.Blue,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Red, EnemyType.Blue, EnemyType.Purple,
                    EnemyType.Brown, EnemyType.Brown, EnemyType.Green, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Red, EnemyType.Purple, EnemyType.Purple, EnemyType.Red, EnemyType.Green,
                    EnemyType.Blue, EnemyType.Purple, EnemyType.Green, EnemyType.Brown, EnemyType.Blue,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Green, EnemyType.Red, EnemyType.Purple,
                    EnemyType.Brown, EnemyType.Purple, EnemyType.Blue, EnemyType.Purple, EnemyType.Blue,
                    EnemyType.Brown, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Brown, EnemyType.Purple, EnemyType.Green, EnemyType.Brown, EnemyType.Red,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Brown, EnemyType.Red, EnemyType.Purple,
                    EnemyType.Purple, EnemyType.Brown, EnemyType.Green, EnemyType.Purple, EnemyType.Blue,
                    EnemyType.Brown, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Green, EnemyType.Red,
                    EnemyType.Green, EnemyType.Purple, EnemyType.Green, EnemyType.Blue, EnemyType.Blue,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Red, EnemyType.Blue, EnemyType.Purple,
                    EnemyType.Brown, EnemyType.Brown, EnemyType.Green, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Red, EnemyType.Purple, EnemyType.Purple, EnemyType.Red, EnemyType.Green,
                    EnemyType.Blue, EnemyType.Purple, EnemyType.Green, EnemyType.Brown, EnemyType.Blue,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Green, EnemyType.Red, EnemyType.Purple,
                    EnemyType.Brown, EnemyType.Purple, EnemyType.Blue, EnemyType.Purple, EnemyType.Blue,
                    EnemyType.Brown, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Brown, EnemyType.Purple, EnemyType.Green, EnemyType.Brown, EnemyType.Red,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Brown, EnemyType.Red, EnemyType.Purple,
                    EnemyType.Purple, EnemyType.Brown, EnemyType.Green, EnemyType.Purple, EnemyType.Blue,
                    EnemyType.Brown, EnemyType.Red, EnemyType.Purple, EnemyType.Red, EnemyType.Brown,
                    EnemyType.Brown, EnemyType.Purple, EnemyType.Purple, EnemyType.Blue, EnemyType.Blue,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Blue, EnemyType.Red, EnemyType.Purple,
                    EnemyType.Brown, EnemyType.Brown, EnemyType.Green, EnemyType.Purple, EnemyType.Brown,
                    EnemyType.Red, EnemyType.Purple, EnemyType.Purple, EnemyType.Red, EnemyType.Red,
                    EnemyType.Red, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Shield,
                    EnemyType.Purple, EnemyType.Green, EnemyType.Shield, EnemyType.Green, EnemyType.Purple,
                    EnemyType.Shield, EnemyType.Red, EnemyType.Blue, EnemyType.Purple, EnemyType.Brown,
                    EnemyType.Blue, EnemyType.Shield, EnemyType.Purple, EnemyType.Shield, EnemyType.Shield,
                    EnemyType.Green, EnemyType.Purple, EnemyType.Shield, EnemyType.Green, EnemyType.Shield,
                    EnemyType.Purple, EnemyType.Green, EnemyType.Purple, EnemyType.Shield, EnemyType.Purple,
                    EnemyType.Shield, EnemyType.Shield, EnemyType.Green, EnemyType.Purple, EnemyType.Shield,
                    EnemyType.Purple, EnemyType.Shield, EnemyType.Purple, EnemyType.Green, EnemyType.Shield,
                    EnemyType.Shield, EnemyType.Purple, EnemyType.Shield, EnemyType.Shield, EnemyType.Green,
                    EnemyType.Purple, EnemyType.Shield, EnemyType.Shield, EnemyType.Shield, EnemyType.Purple,
                    EnemyType.Green, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Shield,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Shield, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Shield, EnemyType.Red, EnemyType.Red, EnemyType.Purple, EnemyType.Green,
                    EnemyType.Blue, EnemyType.Shield, EnemyType.Purple, EnemyType.Red, EnemyType.Shield,
                    EnemyType.Green, EnemyType.Purple, EnemyType.Shield, EnemyType.Green, EnemyType.Shield,
                    EnemyType.Purple, EnemyType.Green, EnemyType.Purple, EnemyType.Shield, EnemyType.Purple,
                    EnemyType.Shield, EnemyType.Shield, EnemyType.Green, EnemyType.Purple, EnemyType.Shield,
                    EnemyType.Purple, EnemyType.Shield, EnemyType.Purple, EnemyType.Green, EnemyType.Shield,
                    EnemyType.Shield, EnemyType.Purple, EnemyType.Shield, EnemyType.Shield, EnemyType.Green,
                    EnemyType.Purple, EnemyType.Shield, EnemyType.Shield, EnemyType.Shield, EnemyType.Purple,
                    EnemyType.Green, EnemyType.Purple, EnemyType.Purple, EnemyType.Purple, EnemyType.Shield,
                    EnemyType.Purple, EnemyType.Purple, EnemyType.Shield, EnemyType.Purple, EnemyType.Purple,
                    EnemyType.Shield, EnemyType.Purple, EnemyType.Red, EnemyType.Purple, EnemyType.Green,
                    EnemyType.Blue, EnemyType.Shield, EnemyType.Purple, EnemyType.Red, EnemyType.Shield,
                    EnemyType.Green, EnemyType.Purple, EnemyType.Shield, EnemyType.Green, EnemyType.Shield,
                    EnemyType.Purple, EnemyType.Green, EnemyType.Purple, EnemyType.Shield, EnemyType.Purple,
                    EnemyType.Shield, EnemyType.Shield, EnemyType.Green, EnemyType.Purple, EnemyType.Shield,
                    EnemyType.Purple, EnemyType.Shield, EnemyType.Purple, EnemyType.Green, EnemyType.Shield,
                    EnemyType.Shield, EnemyType.Purple, EnemyType.Shield, EnemyType.Shield, EnemyType.Green,
                    EnemyType.Purple, EnemyType.Shield, EnemyType.Shield, EnemyType.Shield, EnemyType.Purple,
                    EnemyType.Green, EnemyType.Brown, EnemyType.Shield, EnemyType.Purple, EnemyType.Shield,
                    EnemyType.Shield, EnemyType.Green, EnemyType.Purple, EnemyType.Shield, EnemyType.Brown,
                    EnemyType.Shield, EnemyType.Purple, EnemyType.Green, EnemyType.Blue, EnemyType.Shield,
                    EnemyType.Purple, EnemyType.Shield, EnemyType.Shield, EnemyType.Green, EnemyType.Purple,
                    EnemyType.Shield, EnemyType.Blue, EnemyType.Shield, EnemyType.Purple, EnemyType.Green,
                    EnemyType.Blue, EnemyType.Purple
                };
            }
            // Saves whichever table was chosen above.
            SaveEnemiesType();
        }
    }


    /// <summary>
    /// Writes the health table to ES3 when it is set; any exception is logged and not rethrown, so
    /// a failed save leaves the game running with the table in memory.
    /// </summary>
    void SaveEnemiesHealth()
    {
        try
        {
            if (EnemiesHeathList != null)
                ES3.Save<double[]>("EnemiesHealthList", EnemiesHeathList);
        }
        catch (Exception ex)
        {
            Debug.LogError("SaveEnemiesHealthList Exception: " + ex.ToString());
        }
    }

    /// <summary>
    /// Writes the type table to ES3 under its own key, with the same null guard and logged
    /// exceptions as the health save.
    /// </summary>
    void SaveEnemiesType()
    {
        try
        {
            if (EnemiesTypeList != null)
                ES3.Save<EnemyType[]>("EnemiesTypeList", EnemiesTypeList);
        }
        catch (Exception ex)
        {
            Debug.LogError("SaveEnemiesTypeList Exception: " + ex.ToString());
        }
    }

    /// <summary>
    /// Writes both tables, health first; a failure in one is logged inside its method and does not
    /// stop the other.
    /// </summary>
    public void Save()
    {
        SaveEnemiesHealth();
        SaveEnemiesType();
    }

    /// <summary>
    /// Inspector entry mapping a level number to a fixed wave size; two entries with the same level
    /// make Awake throw.
    /// </summary>
    [Serializable]
    public struct EnemyCount
    {
        public int level;
        public int count;
    }

    /// <summary>
    /// Keys of enemiesPrefabDic and entries of the type table; both built-in tables use every
    /// member, so each type listed needs a prefab.
    /// </summary>
    public enum EnemyType
    {
        Green,
        Red,
        Blue,
        Brown,
        Purple,
        Shield
    }

    /// <summary>
    /// Inspector pair linking an enemy type to the prefab spawned for it; two pairs with the same
    /// type make Awake throw.
    /// </summary>
    [Serializable]
    public struct EnemyPrefab
    {
        public GameObject enemyPrefab;
        public EnemyType enemyType;
    }
}
