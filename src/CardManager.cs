/*
 * Keeps the player's per-card progress and the upgrade cost tables, loading them with ES3 and
 * seeding defaults when storage is empty or the game reports a first run. Init must run before the
 * cost getters, since the three table fields stay null until LoadCardsState fills them. Upgrade
 * costs are found by mapping a card name to its type with GetCardTypeBasedOnCardName, then
 * indexing that type's list by the card's next level. Changes made elsewhere to entries of
 * AllCardsState persist only when SaveCardsState runs.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SimpleJSON;

public class CardManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; a later instance leaves it unchanged but still runs the
    /// rest of its own Awake.
    /// </summary>
    public static CardManager Instance;

    [HideInInspector]
    public Dictionary<Card.CardName, CardState> AllCardsState;
    [HideInInspector]
    public Dictionary<Card.CardType, List<int>> upgradeRequiredCards;
    [HideInInspector]
    public Dictionary<Card.CardType, List<int>> upgradeRequiredCoins;
    [HideInInspector]
    public Dictionary<Card.CardType, int> maxUpgradeLevel;
    /// <summary>
    /// Power multipliers returned by GetPowerX, one per rarity.
    /// </summary>
    int commonTowerUpgradePowerMultiply = 2;
    int rareTowerUpgradePowerMultiply = 4;
    int epicTowerUpgradePowerMultiply = 8;
    int legendaryTowerUpgradePowerMultiply = 10;

    public Action ActiveCardChangedAction;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        // Gives callers an empty dictionary before Init; LoadCardsState replaces it.
        AllCardsState = new Dictionary<Card.CardName, CardState>();
    }

    private void Start()
    {
    }

    /// <summary>
    /// Call it after the GameManager and TowerManager instances exist, because loading reads
    /// GameManager.Instance.FirstRun and seeding calls TowerManager.Instance.GetTowerRace.
    /// </summary>
    public void Init()
    {


        LoadCardsState();


    }

    /// <summary>
    /// Only sets flags to true; cards not listed keep their current flag. Each name must already be
    /// a key, or the dictionary indexer throws KeyNotFoundException before the save runs.
    /// </summary>
    public void ActivateCard(List<Card.CardName> cardNameList)
    {
        foreach (Card.CardName cardName in cardNameList)
        {
            AllCardsState[cardName].isActive = true;
        }
        SaveCardsState();
    }
    /// <summary>
    /// Maps a rarity to its multiplier, for example Epic gives 8; any other rarity gives 0.
    /// </summary>
    public int GetPowerX(Card.Rarity rarity)
    {
        switch (rarity)
        {
            case Card.Rarity.Common:
                return commonTowerUpgradePowerMultiply;
            case Card.Rarity.Rare:
                return rareTowerUpgradePowerMultiply;
            case Card.Rarity.Epic:
                return epicTowerUpgradePowerMultiply;
            case Card.Rarity.Legendary:
                return legendaryTowerUpgradePowerMultiply;
            default:
                return 0;
        }
    }
    /// <summary>
    /// Adds TowerManager's power for each unlocked tower card, using isTower to skip resource
    /// cards; locked towers add nothing, and an empty dictionary gives 0.
    /// </summary>
    internal int GetAllCardsPower()
    {
        int power = 0;

        foreach (KeyValuePair<Card.CardName, CardState> pair in AllCardsState)
        {
            if (isTower(pair.Key) == true && pair.Value.isLocked == false)
            {
                power += TowerManager.Instance.GetPower(pair.Key);
            }
        }

        return power;
    }

    /// <summary>
    /// Relies on the tower names lying in two contiguous enum ranges, SingleTargetTower1 to
    /// SplashTower4 and BreakTower1 to BreakTower4. Reordering the enum changes the result.
    /// </summary>
    public bool isTower(Card.CardName key)
    {
        if ((key >= Card.CardName.SingleTargetTower1 && key <= Card.CardName.SplashTower4) || (key >= Card.CardName.BreakTower1 && key <= Card.CardName.BreakTower4))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Throws KeyNotFoundException if the card has no entry in AllCardsState.
    /// </summary>
    public int GetCardUpgradeLevel(Card.CardName cardName)
    {

        return AllCardsState[cardName].upgradeLevel;
    }


    /// <summary>
    /// Re-enables the cards scroll view before moving it, since DisableCardViewScrollRect may have
    /// turned it off; a vertical normalized position of 1 is the top of a Unity ScrollRect.
    /// </summary>
    public void ScrollToTop()
    {
        MasterCanvasUIManager.Instance.cardsViewScrollRect.enabled = true;
        MasterCanvasUIManager.Instance.cardsViewScrollRect.verticalNormalizedPosition = 1;
    }

    public void DisableCardViewScrollRect()
    {
        MasterCanvasUIManager.Instance.cardsViewScrollRect.enabled = false;
    }
    /// <summary>
    /// Reads the TowerSpawner entry's level, so that key must have been added by loading or
    /// seeding.
    /// </summary>
    public int GetTowerSpawnerLevel()
    {
        return AllCardsState[Card.CardName.TowerSpawner].upgradeLevel;
    }
    void LoadCardsState()
    {
        

        // Each ES3 load returns the value saved under its key, or the given empty dictionary when
        // the key is absent; the null checks below still cover a stored null.
        AllCardsState = ES3.Load<Dictionary<Card.CardName, CardState>>("AllCardsState", new Dictionary<Card.CardName, CardState>());
        upgradeRequiredCards = ES3.Load<Dictionary<Card.CardType, List<int>>>("UpgradeCards", new Dictionary<Card.CardType, List<int>>());
        upgradeRequiredCoins = ES3.Load<Dictionary<Card.CardType, List<int>>>("UpgradeCoins", new Dictionary<Card.CardType, List<int>>());
        maxUpgradeLevel = ES3.Load<Dictionary<Card.CardType, int>>("MaxUpgradeLevel", new Dictionary<Card.CardType, int>());


        if (AllCardsState == null)
            AllCardsState = new Dictionary<Card.CardName, CardState>();

        if (upgradeRequiredCards == null)
            upgradeRequiredCards = new Dictionary<Card.CardType, List<int>>();

        if (upgradeRequiredCoins == null)
            upgradeRequiredCoins = new Dictionary<Card.CardType, List<int>>();

        if (maxUpgradeLevel == null)
            maxUpgradeLevel = new Dictionary<Card.CardType, int>();

        // Seeds when storage is empty or on a first run. Existing entries are kept and only get
        // their active flag set if they are default-active, so a first run never resets gained
        // cards or levels; missing names get fresh CardState objects.
        if (AllCardsState.Count == 0 || GameManager.Instance.FirstRun)
        {
            foreach (Card.CardName item in (Card.CardName[])Enum.GetValues(typeof(Card.CardName)))
            {
                // May be null for cards that are not towers; IsDefaultActiveCard then decides on
                // the name alone.
                TowerManager.TowerRace? towerRace = TowerManager.Instance.GetTowerRace(item);
                if (AllCardsState.ContainsKey(item) == true)
                {
                    if (IsDefaultActiveCard(item, towerRace) == true)
                    {
                        AllCardsState[item].isActive = true;
                    }
                    continue;
                }
                CardState cardState = new CardState();
                // These cards start unlocked with one gained card; all others keep the
                // constructor's locked state with zero cards.
                switch (item)
                {
                    case Card.CardName.SingleTargetTower1:
                    case Card.CardName.TowerSpawner:
                    case Card.CardName.TowerSpot:
                    case Card.CardName.Energy:
                    case Card.CardName.Coin:
                    case Card.CardName.Gem5:
                    case Card.CardName.Gem20:
                    case Card.CardName.Gem50:
                        cardState.gainedCards = 1;
                        cardState.isLocked = false;
                        break;
                    default:
                        break;
                }
                cardState.isActive = IsDefaultActiveCard(item, towerRace);
                AllCardsState.Add(item, cardState);
            }

            // Saves once after the loop so the seeded dictionary is stored as a whole.
            SaveCardsState();
        }

        // Unlike card states, the tables are cleared and rebuilt on a first run, so saved tables
        // are overwritten. Cards start at level 1, so GetUpgradeRequiredCard never reads indices 0
        // and 1; for example a common tower at level 1 needs common[2] = 3 cards.
        if (upgradeRequiredCards.Count == 0 || GameManager.Instance.FirstRun)
        {
            Debug.Log("upgradeRequiredCards FirstRun: " + GameManager.Instance.FirstRun);
            upgradeRequiredCards.Clear();
            List<int> common = new List<int> { 0, 0, 3, 4, 5, 6, 7, 8, 9, 10, 15, 20, 25, 30, 35, 40, 45, 50, 60, 70, 80 };
            List<int> rare = new List<int> { 0, 0, 2, 2, 3, 4, 5, 6, 7, 8, 9, 10, 15, 20, 25, 30, 35, 40, 45, 50, 60 };
            List<int> epic = new List<int> { 0, 0, 2, 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 14, 16, 18, 20, 25, 30, 35, 40 };
            List<int> legendary = new List<int> { 0, 0, 2, 2, 3, 3, 4, 4, 5, 5, 6 };
            List<int> towerSpawner = new List<int> { 0, 0, 2, 2, 2, 3 };
            List<int> towerSpot = new List<int> { 0, 0, 2, 3, 3, 3, 3, 3 };
            upgradeRequiredCards.Add(Card.CardType.CommonTower, common);
            upgradeRequiredCards.Add(Card.CardType.RareTower, rare);
            upgradeRequiredCards.Add(Card.CardType.EpicTower, epic);
            upgradeRequiredCards.Add(Card.CardType.LegendaryTower, legendary);
            upgradeRequiredCards.Add(Card.CardType.TowerSpawner, towerSpawner);
            upgradeRequiredCards.Add(Card.CardType.TowerSpot, towerSpot);

            ES3.Save<Dictionary<Card.CardType, List<int>>>("UpgradeCards", upgradeRequiredCards);
        }

        // Same layout as the card table, indexed by the target level. The spawner list stops at
        // index 2, so every spawner upgrade past level 2 falls back to its last entry, 200 coins.
        if (upgradeRequiredCoins.Count == 0 || GameManager.Instance.FirstRun)
        {
            Debug.Log("upgradeRequiredCoins FirstRun: " + GameManager.Instance.FirstRun);
            upgradeRequiredCoins.Clear();
            List<int> common = new List<int> { 0, 0, 200, 300, 400, 500, 600, 700, 800, 900, 1000, 1100, 1200, 1300, 1400, 1500, 1600, 1700, 1800, 1900, 2000 };
            List<int> rare = new List<int> { 0, 0, 300, 600, 900, 1200, 1500, 1800, 2100, 2400, 2700, 3000, 3300, 3600, 3900, 4200, 4500, 4800, 5100, 5400, 5700 };
            List<int> epic = new List<int> { 0, 0, 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500, 8000, 8500, 9000, 9500 };
            List<int> legendary = new List<int> { 0, 0, 1000, 2500, 4000, 5500, 7000, 8500, 10000, 11500, 13000 };
            List<int> towerSpawner = new List<int> { 0, 0, 200 };
            List<int> towerSpot = new List<int> { 0, 0, 200, 300, 400, 500, 600, 700 };
            upgradeRequiredCoins.Add(Card.CardType.CommonTower, common);
            upgradeRequiredCoins.Add(Card.CardType.RareTower, rare);
            upgradeRequiredCoins.Add(Card.CardType.EpicTower, epic);
            upgradeRequiredCoins.Add(Card.CardType.LegendaryTower, legendary);
            upgradeRequiredCoins.Add(Card.CardType.TowerSpawner, towerSpawner);
            upgradeRequiredCoins.Add(Card.CardType.TowerSpot, towerSpot);

            ES3.Save<Dictionary<Card.CardType, List<int>>>("UpgradeCoins", upgradeRequiredCoins);
        }

        // Each tower cap equals the last index of its card and coin lists (20 for common, rare and
        // epic, 10 for legendary, 7 for tower spots), so lookups up to the cap stay inside the
        // lists; the spawner's 1000 relies on the last-entry fallback.
        if (maxUpgradeLevel.Count == 0 || GameManager.Instance.FirstRun)
        {
            Debug.Log("maxUpgradeLevel FirstRun: " + GameManager.Instance.FirstRun);
            maxUpgradeLevel.Clear();
            maxUpgradeLevel.Add(Card.CardType.CommonTower, 20);
            maxUpgradeLevel.Add(Card.CardType.RareTower, 20);
            maxUpgradeLevel.Add(Card.CardType.EpicTower, 20);
            maxUpgradeLevel.Add(Card.CardType.LegendaryTower, 10);
            maxUpgradeLevel.Add(Card.CardType.TowerSpawner, 1000);
            maxUpgradeLevel.Add(Card.CardType.TowerSpot, 7);
            ES3.Save<Dictionary<Card.CardType, int>>("MaxUpgradeLevel", maxUpgradeLevel);
        }
    }

    /// <summary>
    /// True for the resource, spawner and spot cards by name, and for any card whose tower race is
    /// SingleTarget, Poison, Freeze or Splash; a null race matches none of these, so other
    /// non-tower names return false.
    /// </summary>
    bool IsDefaultActiveCard(Card.CardName cardName, TowerManager.TowerRace? towerRace)
    {
        if (cardName == Card.CardName.Coin || cardName == Card.CardName.Energy || cardName == Card.CardName.Gem20 || cardName == Card.CardName.Gem5 || cardName == Card.CardName.Gem50 || cardName == Card.CardName.TowerSpawner || cardName == Card.CardName.TowerSpot)
        {
            return true;
        }

        if (towerRace == TowerManager.TowerRace.SingleTarget || towerRace == TowerManager.TowerRace.Poison || towerRace == TowerManager.TowerRace.Freeze || towerRace == TowerManager.TowerRace.Splash)
        {
            return true;
        }

        return false;
    }
    public void SaveCardsState()
    {
        // Skips the save while the dictionary is null, leaving the stored copy as it was.
        if (AllCardsState != null)
        {
            ES3.Save<Dictionary<Card.CardName, CardState>>("AllCardsState", AllCardsState);
        }
    }
    /// <summary>
    /// Cards needed for the next upgrade, read from the stored level. Coin, Energy and Gem cards
    /// have no table entry and return 0. Past the end of the list the last entry is used: a common
    /// tower at level 20 asks for index 21, the list has 21 entries, so it gets 80.
    /// </summary>
    public int GetUpgradeRequiredCard(Card.CardName cardName)
    {
        Card.CardType cardType = GetCardTypeBasedOnCardName(cardName);
        if (cardType == Card.CardType.Coin || cardType == Card.CardType.Energy || cardType == Card.CardType.Gem)
        {
            return 0;
        }

        int nextLevel = GetCardUpgradeLevel(cardName) + 1;
        if (nextLevel < upgradeRequiredCards[cardType].Count)
        {
            return upgradeRequiredCards[cardType][nextLevel];
        }
        return upgradeRequiredCards[cardType][upgradeRequiredCards[cardType].Count - 1];
    }
    /// <summary>
    /// Same lookup for a caller-supplied level instead of the stored one; a legendary card at level
    /// 3 gives legendary[4] = 3 cards.
    /// </summary>
    public int GetUpgradeRequiredCard(Card.CardName cardName, int currentUpgradeLevel)
    {
        Card.CardType cardType = GetCardTypeBasedOnCardName(cardName);
        if (cardType == Card.CardType.Coin || cardType == Card.CardType.Energy || cardType == Card.CardType.Gem)
        {
            return 0;
        }

        int nextLevel = currentUpgradeLevel + 1;
        if (nextLevel < upgradeRequiredCards[cardType].Count)
        {
            return upgradeRequiredCards[cardType][nextLevel];
        }
        return upgradeRequiredCards[cardType][upgradeRequiredCards[cardType].Count - 1];
    }
    /// <summary>
    /// Coin cost of the next upgrade with the same index and fallback rules; a rare tower at level
    /// 1 gives rare[2] = 300 coins.
    /// </summary>
    public int GetUpgradeRequiredCoin(Card.CardName cardName)
    {
        Card.CardType cardType = GetCardTypeBasedOnCardName(cardName);
        if (cardType == Card.CardType.Coin || cardType == Card.CardType.Energy || cardType == Card.CardType.Gem)
        {
            return 0;
        }
        int nextLevel = GetCardUpgradeLevel(cardName) + 1;
        if (nextLevel < upgradeRequiredCoins[cardType].Count)
        {
            return upgradeRequiredCoins[cardType][nextLevel];
        }
        return upgradeRequiredCoins[cardType][upgradeRequiredCoins[cardType].Count - 1];
    }
    /// <summary>
    /// Groups towers by the number in their name: 1 is common, 2 rare, 3 epic, 4 legendary. Any
    /// name not listed falls to CommonTower and is priced from the common tables.
    /// </summary>
    public Card.CardType GetCardTypeBasedOnCardName(Card.CardName name)
    {
        switch (name)
        {
            case Card.CardName.SingleTargetTower1:
            case Card.CardName.PoisonTower1:
            case Card.CardName.FreezTower1:
            case Card.CardName.SplashTower1:
            case Card.CardName.BreakTower1:
                return Card.CardType.CommonTower;
            case Card.CardName.SingleTargetTower2:
            case Card.CardName.PoisonTower2:
            case Card.CardName.FreezTower2:
            case Card.CardName.SplashTower2:
            case Card.CardName.BreakTower2:
                return Card.CardType.RareTower;
            case Card.CardName.SingleTargetTower3:
            case Card.CardName.PoisonTower3:
            case Card.CardName.FreezTower3:
            case Card.CardName.SplashTower3:
            case Card.CardName.BreakTower3:
                return Card.CardType.EpicTower;
            case Card.CardName.SingleTargetTower4:
            case Card.CardName.PoisonTower4:
            case Card.CardName.FreezTower4:
            case Card.CardName.SplashTower4:
            case Card.CardName.BreakTower4:
                return Card.CardType.LegendaryTower;
            case Card.CardName.Energy:
                return Card.CardType.Energy;
                case Card.CardName.Coin:
                return Card.CardType.Coin;
                case Card.CardName.Gem5:
                case Card.CardName.Gem20:
                case Card.CardName.Gem50:
                return Card.CardType.Gem;
            case Card.CardName.TowerSpawner:
                return Card.CardType.TowerSpawner;
            case Card.CardName.TowerSpot:
                return Card.CardType.TowerSpot;
            default:
                return Card.CardType.CommonTower;
        }
    }

    /// <summary>
    /// Counts cards whose gained count covers the next upgrade and that are not flagged as maxed.
    /// The requiredCard &gt; 0 test drops Coin, Energy and Gem cards, whose cost is 0 and would
    /// otherwise always count.
    /// </summary>
    public int GetUpgradableCardNum()
    {
        int upgradableCardNum = 0;
        int requiredCard = 0;
        foreach (KeyValuePair<Card.CardName, CardState> pair in AllCardsState)
        {
            requiredCard = GetUpgradeRequiredCard(pair.Key);
            if (requiredCard > 0 && pair.Value.gainedCards >= requiredCard && pair.Value.isMaxUpgrade == false)
            {
                upgradableCardNum++;
            }
        }

        return upgradableCardNum;
    }
}
