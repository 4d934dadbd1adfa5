using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Owns the towers: which tower type of each race is active, the per-card stat tables by card
/// upgrade level, the race damage tables by merge level, and the towers standing on the merge and
/// fire slots (spawning, merging, replacing, deleting, saving and restoring them).
/// </summary>
public class TowerManager : MonoBehaviour
{
    public static TowerManager Instance;

    /// <summary>
    /// Same order as EnemySpawner.EnemyType: an enemy resists the race with its own number.
    /// </summary>
    public enum TowerRace
    {
        SingleTarget,
        Poison,
        Freeze,
        Splash,
        Break
    }

    /// <summary>
    /// Tower1..Tower4 are the Common, Rare, Epic and Legendary card of a race.
    /// </summary>
    public enum TowerType
    {
        Tower1,
        Tower2,
        Tower3,
        Tower4
    }

    /// <summary>
    /// The tower saved for one slot.
    /// </summary>
    public class TowerPositionState
    {
        public TowerRace towerRace;
        public TowerType towerType;
        public int mergeLevel;

        public JSONNode Serialize()
        {
            return new JSONObject()
            {
                ["towerRace"] = (int)towerRace,
                ["towerType"] = (int)towerType,
                ["mergeLevel"] = mergeLevel
            };
        }
    }

    private const string TowersPrefabPath = "Prefabs/Towers/";
    /// <summary>
    /// Highest card upgrade level (CardManager.maxUpgradeLevel); the per-card lists run 0..20.
    /// </summary>
    private const int MaxCardLevel = 20;
    /// <summary>
    /// New towers come at the spawner level (up to 1000) and the fire booster reads the spawner
    /// level times 3, so the race tables run 0..3000.
    /// </summary>
    private const int MaxMergeLevel = 3000;
    private const float AutoMergeIntervalSec = 1f;

    private const int ImpactStat = 0, DotStat = 1, IntervalStat = 2, RangeStat = 3, SplashStat = 4, StunStat = 5;

    /// <summary>
    /// Card of every tower, race by race, Tower1..Tower4 within a race.
    /// </summary>
    private static readonly Card.CardName[] TowerCards =
    {
        Card.CardName.SingleTargetTower1, Card.CardName.SingleTargetTower2, Card.CardName.SingleTargetTower3, Card.CardName.SingleTargetTower4,
        Card.CardName.PoisonTower1, Card.CardName.PoisonTower2, Card.CardName.PoisonTower3, Card.CardName.PoisonTower4,
        Card.CardName.FreezTower1, Card.CardName.FreezTower2, Card.CardName.FreezTower3, Card.CardName.FreezTower4,
        Card.CardName.SplashTower1, Card.CardName.SplashTower2, Card.CardName.SplashTower3, Card.CardName.SplashTower4,
        Card.CardName.BreakTower1, Card.CardName.BreakTower2, Card.CardName.BreakTower3, Card.CardName.BreakTower4
    };

    /// <summary>
    /// Level 1 stats in TowerCards order: impact damage, total damage over time, fire interval (s),
    /// range (tower-local units, like the range collider), splash radius (world units), stun or
    /// slow time (s). Zero means the tower has no such stat.
    /// </summary>
    private static readonly float[,] BaseStats =
    {
        { 6f, 0f, 0.8f, 250f, 0f, 0f },
        { 12f, 0f, 1.6f, 260f, 0f, 0f },
        { 3.6f, 0f, 0.5f, 240f, 0f, 0f },
        { 9f, 0f, 0.6f, 280f, 0f, 0f },

        { 0f, 15f, 0.8f, 240f, 0f, 0f },
        { 3f, 15f, 1f, 250f, 0f, 0f },
        { 3f, 20f, 1.4f, 250f, 0f, 0f },
        { 4.5f, 30f, 1.5f, 260f, 0.6f, 0f },

        { 6f, 0f, 0.8f, 240f, 0f, 0.5f },
        { 4.5f, 0f, 1.2f, 250f, 0f, 0.7f },
        { 4.5f, 0f, 1f, 260f, 0f, 1.5f },
        { 6f, 9f, 1.5f, 270f, 0.5f, 0.6f },

        { 6f, 0f, 0.8f, 240f, 0.4f, 0f },
        { 6f, 0f, 1.4f, 250f, 0.5f, 0f },
        { 6f, 0f, 1.6f, 250f, 0.5f, 0.4f },
        { 12f, 0f, 2f, 300f, 0.7f, 0f },

        { 6f, 0f, 0.8f, 250f, 0f, 0f },
        { 10.5f, 0f, 1.4f, 260f, 0f, 0f },
        { 7.5f, 0f, 1.4f, 250f, 0.5f, 0f },
        { 9f, 9f, 1.6f, 270f, 0.6f, 0f }
    };

    /// <summary>
    /// Prefab of the active tower of each active race; at most four races are active.
    /// </summary>
    [HideInInspector] public Dictionary<TowerRace, GameObject> ActiveTowersPrefabDic = new Dictionary<TowerRace, GameObject>();
    /// <summary>
    /// Hit damage and total damage over time of a race's towers by merge level, from the race's
    /// active card at its upgrade level; each merge level doubles them.
    /// </summary>
    [HideInInspector] public Dictionary<TowerRace, List<double>> AllImpactDamages = new Dictionary<TowerRace, List<double>>();
    [HideInInspector] public Dictionary<TowerRace, List<double>> AllDamagesOverTime = new Dictionary<TowerRace, List<double>>();
    /// <summary>
    /// Towers by slot index as last saved or restored.
    /// </summary>
    [HideInInspector] public Dictionary<int, TowerPositionState> lastTowerMergePositionsDic = new Dictionary<int, TowerPositionState>();
    [HideInInspector] public Dictionary<int, TowerPositionState> lastTowerFirePositionsDic = new Dictionary<int, TowerPositionState>();

    private Dictionary<TowerRace, TowerType> activeTowers = new Dictionary<TowerRace, TowerType>();
    private float autoMergeTimer;

    private void Awake()
    {
        if (!Instance)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Loads the active towers (Tower1 of the four default races on a fresh save), builds the damage
    /// tables and puts the saved towers back on their slots. Runs after CardManager and
    /// PositionManager are initialised.
    /// </summary>
    public void Init()
    {
        var defaultActiveTowers = new Dictionary<TowerRace, TowerType>()
        {
            [TowerRace.SingleTarget] = TowerType.Tower1,
            [TowerRace.Poison] = TowerType.Tower1,
            [TowerRace.Freeze] = TowerType.Tower1,
            [TowerRace.Splash] = TowerType.Tower1
        };
        activeTowers = ES3.Load<Dictionary<TowerRace, TowerType>>("ActiveTowers", defaultActiveTowers);
        ActiveTowersChanged();

        lastTowerMergePositionsDic = ES3.Load<Dictionary<int, TowerPositionState>>("TowerMergePositions", new Dictionary<int, TowerPositionState>());
        lastTowerFirePositionsDic = ES3.Load<Dictionary<int, TowerPositionState>>("TowerFirePositions", new Dictionary<int, TowerPositionState>());
        RestoreTowers(GameCanvasUIManager.Instance.mergeArea, lastTowerMergePositionsDic);
        RestoreTowers(GameCanvasUIManager.Instance.fireArea, lastTowerFirePositionsDic);
    }

    /// <summary>
    /// While the auto-merge booster is on, two equal towers on merge slots merge once a second.
    /// </summary>
    private void Update()
    {
        if (!GameManager.Instance.AutoMerge || GameManager.Instance.IsPlayPaused || UITowerDragHandler.DraggingTower != null)
            return;
        autoMergeTimer += Time.deltaTime;
        if (autoMergeTimer < AutoMergeIntervalSec)
            return;
        autoMergeTimer = 0;

        List<UITower> towers = GetTowers(GameCanvasUIManager.Instance.mergeArea);
        for (int i = 0; i < towers.Count; i++)
        {
            for (int j = i + 1; j < towers.Count; j++)
            {
                if (towers[i].towerRace == towers[j].towerRace && towers[i].MergeLevel == towers[j].MergeLevel)
                {
                    MergeTowers(towers[j], towers[i]);
                    GameManager.Instance.SetTrashActive(false);
                    return;
                }
            }
        }
    }

    #region Cards and stats

    public Card.CardName GetCardName(TowerRace towerRace, TowerType towerType)
    {
        return TowerCards[(int)towerRace * 4 + (int)towerType];
    }

    /// <summary>
    /// Null for cards that are not towers. Needs no state, so it works before Init.
    /// </summary>
    public TowerRace? GetTowerRace(Card.CardName cardName)
    {
        int index = Array.IndexOf(TowerCards, cardName);
        if (index < 0)
            return null;
        return (TowerRace)(index / 4);
    }

    public List<float> GetImpactDamage(Card.CardName cardName)
    {
        return GetStatList(cardName, GetImpactDamage);
    }

    public List<float> GetFireInterval(Card.CardName cardName)
    {
        return GetStatList(cardName, GetFireInterval);
    }

    public List<float> GetRange(Card.CardName cardName)
    {
        return GetStatList(cardName, GetRange);
    }

    public List<float> GetSplashRadius(Card.CardName cardName)
    {
        return GetStatList(cardName, GetSplashRadius);
    }

    public List<float> GetStunTime(Card.CardName cardName)
    {
        return GetStatList(cardName, GetStunTime);
    }

    /// <summary>
    /// Impact damage as the card shows it: the real hit damage times UIShowMultiplier.
    /// </summary>
    public float GetImpactDamage(Card.CardName cardName, int upgradeLevel)
    {
        return GetStat(cardName, upgradeLevel, ImpactStat) * PlayerPrefsManager.Instance.UIShowMultiplier;
    }

    public float GetDamageOverTime(Card.CardName cardName, int upgradeLevel)
    {
        return GetStat(cardName, upgradeLevel, DotStat) * PlayerPrefsManager.Instance.UIShowMultiplier;
    }

    public float GetFireInterval(Card.CardName cardName, int upgradeLevel)
    {
        return GetStat(cardName, upgradeLevel, IntervalStat);
    }

    public float GetRange(Card.CardName cardName, int upgradeLevel)
    {
        return GetStat(cardName, upgradeLevel, RangeStat);
    }

    public float GetSplashRadius(Card.CardName cardName, int upgradeLevel)
    {
        return GetStat(cardName, upgradeLevel, SplashStat);
    }

    public float GetStunTime(Card.CardName cardName, int upgradeLevel)
    {
        return GetStat(cardName, upgradeLevel, StunStat);
    }

    /// <summary>
    /// Shots per 100 seconds, so a shorter fire interval shows as a higher speed.
    /// </summary>
    public int GetSpeed(Card.CardName cardName, int upgradeLevel)
    {
        float fireInterval = GetFireInterval(cardName, upgradeLevel);
        return fireInterval > 0 ? Mathf.RoundToInt(100f / fireInterval) : 0;
    }

    /// <summary>
    /// Shown damage per second at the given upgrade level; 0 for cards that are not towers.
    /// </summary>
    public int GetPower(Card.CardName cardName, int upgradeLevel)
    {
        float fireInterval = GetFireInterval(cardName, upgradeLevel);
        if (fireInterval <= 0)
            return 0;
        return (int)((GetImpactDamage(cardName, upgradeLevel) + GetDamageOverTime(cardName, upgradeLevel)) / fireInterval);
    }

    public int GetPower(Card.CardName cardName)
    {
        return GetPower(cardName, CardManager.Instance.GetCardUpgradeLevel(cardName));
    }

    /// <summary>
    /// A stat at an upgrade level (0 at level 0 and for cards that are not towers). Damage grows by
    /// the rarity's PlayerPrefsManager.ImpactDamage factor per level, the fire interval shrinks by 3%
    /// per level, range, splash radius and stun time grow by 2% of their level 1 value per level.
    /// </summary>
    private float GetStat(Card.CardName cardName, int upgradeLevel, int stat)
    {
        int index = Array.IndexOf(TowerCards, cardName);
        if (index < 0 || upgradeLevel < 1)
            return 0;
        float value = BaseStats[index, stat];
        int steps = upgradeLevel - 1;
        switch (stat)
        {
            case ImpactStat:
            case DotStat:
                return value * Mathf.Pow(GetRarityFactor((TowerType)(index % 4)), steps);
            case IntervalStat:
                return value * Mathf.Pow(0.97f, steps);
            default:
                return value * (1 + 0.02f * steps);
        }
    }

    private float GetRarityFactor(TowerType towerType)
    {
        switch (towerType)
        {
            case TowerType.Tower1:
                return PlayerPrefsManager.Instance.ImpactDamageCommon;
            case TowerType.Tower2:
                return PlayerPrefsManager.Instance.ImpactDamageRare;
            case TowerType.Tower3:
                return PlayerPrefsManager.Instance.ImpactDamageEpic;
            default:
                return PlayerPrefsManager.Instance.ImpactDamageLegendary;
        }
    }

    private List<float> GetStatList(Card.CardName cardName, Func<Card.CardName, int, float> stat)
    {
        var list = new List<float>();
        for (int level = 0; level <= MaxCardLevel; level++)
        {
            list.Add(stat(cardName, level));
        }
        return list;
    }

    #endregion

    #region Damage

    public void InitDamageValues()
    {
        foreach (TowerRace towerRace in Enum.GetValues(typeof(TowerRace)))
        {
            ComputeRaceDamage(towerRace);
        }
    }

    /// <summary>
    /// Rebuilds the card's race tables and refreshes the damage of that race's towers on the board.
    /// </summary>
    public void ComputeTowerDamage(Card.CardName cardName)
    {
        TowerRace? towerRace = GetTowerRace(cardName);
        if (towerRace == null)
            return;
        ComputeRaceDamage(towerRace.Value);
        foreach (UITower tower in GetBoardTowers())
        {
            if (tower.towerRace == towerRace.Value)
                tower.MergeLevel = tower.MergeLevel;
        }
    }

    public void SetFireRange(Card.CardName cardName)
    {
        foreach (UITower tower in GetBoardTowers())
        {
            if (tower.CardName == cardName)
                tower.SetRange();
        }
    }

    /// <summary>
    /// Real damage (without UIShowMultiplier) of the race's active card, or its Tower1 card while the
    /// race is inactive, doubled with every merge level.
    /// </summary>
    private void ComputeRaceDamage(TowerRace towerRace)
    {
        TowerType towerType;
        if (!activeTowers.TryGetValue(towerRace, out towerType))
            towerType = TowerType.Tower1;
        Card.CardName cardName = GetCardName(towerRace, towerType);
        int upgradeLevel = CardManager.Instance.GetCardUpgradeLevel(cardName);
        double impactDamage = GetStat(cardName, upgradeLevel, ImpactStat);
        double damageOverTime = GetStat(cardName, upgradeLevel, DotStat);

        var impactDamages = new List<double>();
        var damagesOverTime = new List<double>();
        for (int mergeLevel = 0; mergeLevel <= MaxMergeLevel; mergeLevel++)
        {
            double factor = Math.Pow(2, mergeLevel - 1);
            impactDamages.Add(impactDamage * factor);
            damagesOverTime.Add(damageOverTime * factor);
        }
        AllImpactDamages[towerRace] = impactDamages;
        AllDamagesOverTime[towerRace] = damagesOverTime;
    }

    /// <summary>
    /// Damage per second of the towers on fire slots.
    /// </summary>
    public double GetPowerOfTowersInFirePosition()
    {
        double power = 0;
        foreach (UITower tower in GetTowers(GameCanvasUIManager.Instance.fireArea))
        {
            power += tower.GetComponent<TowerGeneral>().GetDPS();
        }
        return power;
    }

    #endregion

    #region Active towers

    public bool IsActiveRace(TowerRace towerRace)
    {
        return activeTowers.ContainsKey(towerRace);
    }

    public bool IsTowerActive(TowerRace towerRace, TowerType towerType)
    {
        TowerType activeType;
        return activeTowers.TryGetValue(towerRace, out activeType) && activeType == towerType;
    }

    public Dictionary<TowerRace, TowerType> GetActiveTowers()
    {
        return activeTowers;
    }

    /// <summary>
    /// Makes the type the active tower of its race (adding the race if it was not active). Board
    /// towers of the race change type when play resumes (ReplaceTowersWithActiveOnesAndUpgradeMergeLevel).
    /// </summary>
    public void ChangeActiveTower(TowerRace towerRace, TowerType towerType)
    {
        activeTowers[towerRace] = towerType;
        ActiveTowersChanged();
    }

    /// <summary>
    /// Replaces an active race by another; the old race's towers on the board become towers of the
    /// new one at the same merge level.
    /// </summary>
    public void ChangeActiveTower(TowerRace currentRace, TowerRace newRace, TowerType newType)
    {
        activeTowers.Remove(currentRace);
        activeTowers[newRace] = newType;
        ActiveTowersChanged();
        foreach (UITower tower in GetBoardTowers())
        {
            if (tower.towerRace == currentRace)
                ReplaceTower(tower, newRace, newType);
        }
    }

    private void ActiveTowersChanged()
    {
        ActiveTowersPrefabDic = new Dictionary<TowerRace, GameObject>();
        foreach (KeyValuePair<TowerRace, TowerType> pair in activeTowers)
        {
            ActiveTowersPrefabDic.Add(pair.Key, Resources.Load<GameObject>(TowersPrefabPath + pair.Key + "/" + pair.Value));
        }
        InitDamageValues();
        SaveTowersState();
    }

    #endregion

    #region Board

    /// <summary>
    /// The spawner button: for TowerSpawnerCost energy, a random active race's tower at the spawner
    /// level goes on the first free merge slot. Without the energy or a free slot nothing happens.
    /// </summary>
    public void CreateTower()
    {
        if (GameManager.Instance.EnergyAmount < GameManager.Instance.TowerSpawnerCost)
            return;
        Transform mergeArea = GameCanvasUIManager.Instance.mergeArea;
        for (int i = 0; i < mergeArea.childCount; i++)
        {
            if (PositionManager.Instance.IsMergePositionAvailable(i) && mergeArea.GetChild(i).childCount == 0)
            {
                GameManager.Instance.ReduceEnergy();
                var races = new List<TowerRace>(activeTowers.Keys);
                TowerRace towerRace = races[UnityEngine.Random.Range(0, races.Count)];
                SpawnTower(towerRace, activeTowers[towerRace], GameManager.Instance.TowerSpawnerLevel, mergeArea.GetChild(i));
                // Shows the trash instead of the spawner once the merge slots are full.
                GameManager.Instance.SetTrashActive(false);
                return;
            }
        }
    }

    /// <summary>
    /// Clears every slot and saves the empty board.
    /// </summary>
    public void DeleteTowersInPositions()
    {
        foreach (UITower tower in GetBoardTowers())
        {
            RemoveTower(tower);
        }
        SaveTowersPosition();
    }

    /// <summary>
    /// Called when play resumes after the cards view or a popup: towers whose type is no longer the
    /// active one of their race become the active type, and every tower takes its damage and range
    /// again from the current card levels.
    /// </summary>
    public void ReplaceTowersWithActiveOnesAndUpgradeMergeLevel()
    {
        foreach (UITower tower in GetBoardTowers())
        {
            TowerType activeType;
            if (activeTowers.TryGetValue(tower.towerRace, out activeType) && activeType != tower.towerName)
            {
                ReplaceTower(tower, tower.towerRace, activeType);
            }
            else
            {
                tower.MergeLevel = tower.MergeLevel;
                tower.SetRange();
            }
        }
    }

    /// <summary>
    /// The dragged (or auto-merged) tower goes away and the tower it was dropped on rises a level.
    /// </summary>
    internal void MergeTowers(UITower from, UITower to)
    {
        RemoveTower(from);
        to.MergeLevelUp();
    }

    /// <summary>
    /// Dropped on the trash.
    /// </summary>
    internal void DeleteTower(UITower tower)
    {
        RemoveTower(tower);
    }

    public void SaveTowersPosition()
    {
        lastTowerMergePositionsDic = GetPositionStates(GameCanvasUIManager.Instance.mergeArea);
        lastTowerFirePositionsDic = GetPositionStates(GameCanvasUIManager.Instance.fireArea);
        ES3.Save<Dictionary<int, TowerPositionState>>("TowerMergePositions", lastTowerMergePositionsDic);
        ES3.Save<Dictionary<int, TowerPositionState>>("TowerFirePositions", lastTowerFirePositionsDic);
    }

    /// <summary>
    /// Saves which tower type of each race is active.
    /// </summary>
    public void SaveTowersState()
    {
        ES3.Save<Dictionary<TowerRace, TowerType>>("ActiveTowers", activeTowers);
    }

    private void SpawnTower(TowerRace towerRace, TowerType towerType, int mergeLevel, Transform slot)
    {
        GameObject prefab = Resources.Load<GameObject>(TowersPrefabPath + towerRace + "/" + towerType);
        UITower tower = Instantiate(prefab, slot).GetComponent<UITower>();
        tower.transform.localPosition = Vector3.zero;
        tower.MergeLevel = mergeLevel;
        tower.SetRange();
        if (slot.parent == GameCanvasUIManager.Instance.fireArea)
            tower.InitializedInFirePosition();
    }

    private void ReplaceTower(UITower tower, TowerRace towerRace, TowerType towerType)
    {
        Transform slot = tower.transform.parent;
        int mergeLevel = tower.MergeLevel;
        RemoveTower(tower);
        SpawnTower(towerRace, towerType, mergeLevel, slot);
    }

    /// <summary>
    /// Takes the tower off its slot at once (Destroy only acts at the end of the frame).
    /// </summary>
    private void RemoveTower(UITower tower)
    {
        if (UITowerDragHandler.DraggingTower == tower.gameObject)
            UITowerDragHandler.DraggingTower = null;
        tower.transform.SetParent(null);
        Destroy(tower.gameObject);
    }

    private void RestoreTowers(Transform area, Dictionary<int, TowerPositionState> positions)
    {
        foreach (KeyValuePair<int, TowerPositionState> pair in positions)
        {
            if (pair.Key < area.childCount && area.GetChild(pair.Key).childCount == 0)
                SpawnTower(pair.Value.towerRace, pair.Value.towerType, pair.Value.mergeLevel, area.GetChild(pair.Key));
        }
    }

    private Dictionary<int, TowerPositionState> GetPositionStates(Transform area)
    {
        var positions = new Dictionary<int, TowerPositionState>();
        for (int i = 0; i < area.childCount; i++)
        {
            if (area.GetChild(i).childCount > 0)
            {
                UITower tower = area.GetChild(i).GetChild(0).GetComponent<UITower>();
                positions.Add(i, new TowerPositionState() { towerRace = tower.towerRace, towerType = tower.towerName, mergeLevel = tower.MergeLevel });
            }
        }
        return positions;
    }

    /// <summary>
    /// Towers on the slots of one area, in slot order.
    /// </summary>
    private List<UITower> GetTowers(Transform area)
    {
        var towers = new List<UITower>();
        for (int i = 0; i < area.childCount; i++)
        {
            if (area.GetChild(i).childCount > 0)
                towers.Add(area.GetChild(i).GetChild(0).GetComponent<UITower>());
        }
        return towers;
    }

    private List<UITower> GetBoardTowers()
    {
        List<UITower> towers = GetTowers(GameCanvasUIManager.Instance.mergeArea);
        towers.AddRange(GetTowers(GameCanvasUIManager.Instance.fireArea));
        return towers;
    }

    #endregion
}
