/*
 * Builds the contents of a reward chest and credits each reward to the player as soon as it is
 * drawn. The typed constructor picks a total copy count and rarity weights, then ExtractCards
 * loops over several steps: roll a copy count and a rarity, load a random prefab of that rarity
 * from Resources, reject unwanted draws, record accepted ones in chestCards, and pay coins, gems,
 * energy or card copies through GameManager and CardManager. The parameterless constructor leaves
 * chestCards empty for the preset methods, which add fixed entries and grants and mostly call
 * ExtractCards for random extras. orderdCards is the rarity-sorted view of chestCards and is set
 * at the end of every fill.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Chest
{
    /// <summary>
    /// Selects the default total and rarity weights in the constructor, and the copy-count dice in
    /// RollCardNumDice. Its name is also passed as the grant source and used in analytics event
    /// ids.
    /// </summary>
    public enum ChestType
    {
        Free,
        Boss,
        Basic,
        Power,
        Ultra
    }
    // Chest's Items' Probability
    #region Chest's Items' Probability 

    // Chest Cards Number
    const short freeChestCardsNum = 5;
    /// <summary>
    /// Default totals used when the constructor gets cardNumber 0. A total counts copies, not
    /// distinct cards, so Power's 28 is usually met by several draws of 1 to 5 copies each.
    /// </summary>
    const short bossChestCardsNum = 5;
    const short basicChestCardsNum = 15;
    const short powerChestCardsNum = 28;
    const short ultraChestCardsNum = 45;

    /// <summary>
    /// powerChestMinimumRare serves two roles in ExtractCards. It is the number of copies charged
    /// for the guaranteed first rare coin, and also the number of extra rare copies forced after
    /// that coin.
    /// </summary>
    const short powerChestMinimumRare = 1;
    const short ultraChestMinimumEpic = 2;

    /// <summary>
    /// Unity's integer Random.Range excludes its max, so a rare coin card pays 900 to 1299 and an
    /// epic one pays 1000 to 1999.
    /// </summary>
    const int rareMinCoin = 900;
    const int rareMaxCoin = 1300;
    const int epicMinCoin = 1000;
    const int epicMaxCoin = 2000;

    /// <summary>
    /// These paths are relative to Resources. cardsPrefabPath plus a rarity name gives the folder
    /// GetCardPrefab loads from, e.g. Prefabs/Cards/Epic.
    /// </summary>
    const string rareCoinPrefabPath = "Prefabs/Cards/Rare/Coin";
    const string epicCoinPrefabPath = "Prefabs/Cards/Epic/Coin";
    const string cardsPrefabPath = "Prefabs/Cards/";


    ChestType chestType;
    /// <summary>
    /// Weights out of 10000, which RollCardDice checks as cumulative thresholds from Legendary
    /// down. Common takes every roll not caught by the other three thresholds.
    /// </summary>
    float commonProbebility;
    float rareProbebility;
    float epicProbebility;
    float legendaryProbebility;
    /// <summary>
    /// Incremented once per pass of the ExtractCards loop, rejected passes included, and never
    /// reset. After several fills it holds the total number of rolls made on this chest. The local
    /// diceNum inside ExtractCards shadows it.
    /// </summary>
    [HideInInspector]
    public int diceNum;
    #endregion
    /// <summary>
    /// Maps each prefab to its copy count. For coin prefabs the value is the coin amount. Repeat
    /// draws of a prefab already present add to its existing entry.
    /// </summary>
    public Dictionary<GameObject, int> chestCards;
    /// <summary>
    /// A deferred LINQ query sorted ascending by Card.Rarity enum order, so it reflects chestCards
    /// as it stands whenever it is enumerated.
    /// </summary>
    public IOrderedEnumerable<KeyValuePair<GameObject, int>> orderdCards;
    /// <summary>
    /// Leaves chestType at its default, Free, and all weights at 0. A later ExtractCards on such an
    /// instance therefore always rolls Common (the dice is never below 0), with a copy count of 1.
    /// </summary>
    public Chest() { chestCards = new Dictionary<GameObject, int>(); }
    /// <summary>
    /// Rolling happens inside the constructor, so creating a chest already pays its rewards.
    /// cardNumber 0 picks the type's default total; a negative value makes the extraction loop run
    /// zero times.
    /// </summary>
    public Chest(ChestType chestType, int cardNumber = 0)
    {

        int totalCardsNum = 0;
        chestCards = new Dictionary<GameObject, int>();
        this.chestType = chestType;
        switch (chestType)
        {
            case ChestType.Free:

                {
                    totalCardsNum = cardNumber == 0 ? freeChestCardsNum : cardNumber;

                    commonProbebility = 9900;
                    rareProbebility = 100;
                    epicProbebility = 0;
                    legendaryProbebility = 0;
                }
                break;
            case ChestType.Boss:
                {
                    totalCardsNum = cardNumber == 0 ? bossChestCardsNum : cardNumber;
                    commonProbebility = 9400;
                    rareProbebility = 350;
                    epicProbebility = 50;
                    legendaryProbebility = 0;
                }
                break;
            case ChestType.Basic:
                {
                    totalCardsNum = cardNumber == 0 ? basicChestCardsNum : cardNumber;
                    // Basic example: a dice of 0-24 gives Legendary, 25-249 Epic, 250-1499 Rare
                    // and 1500-9999 Common, i.e. 0.25%, 2.25%, 12.5% and 85%.
                    commonProbebility = 8500;
                    rareProbebility = 1250;
                    epicProbebility = 225;
                    legendaryProbebility = 25;
                }
                break;
            case ChestType.Power:
                {
                    totalCardsNum = cardNumber == 0 ? powerChestCardsNum : cardNumber;
                    commonProbebility = 7500;
                    rareProbebility = 2200;
                    epicProbebility = 250;
                    legendaryProbebility = 50;
                }
                break;
            case ChestType.Ultra:
                {
                    totalCardsNum = cardNumber == 0 ? ultraChestCardsNum : cardNumber;
                    commonProbebility = 8000;
                    rareProbebility = 1300;
                    epicProbebility = 625;
                    legendaryProbebility = 75;
                }
                break;
        }
        ExtractCards(totalCardsNum);
    }

    /// <summary>
    /// Loops until totalCardsNum copies have been charged; a rejected draw hits continue and is
    /// rerolled. isOneCardDecided marks that some draw passed the reject test. isLegendaryDecided
    /// allows one legendary draw. The two decided counters track forced minimum copies for Power
    /// and Ultra.
    /// </summary>
    private void ExtractCards(int totalCardsNum){
        Card.Rarity cardRarity;
        int diceNum;
        bool isOneCardDecided = false;
        bool isLegendaryDecided = false;
        int decidedRareCardCount = 0;
        int decidedEpicCardCount = 0;

        //Extract Cards 
        while (totalCardsNum > 0)
        {
            this.diceNum++;
            bool isMinimumRareOrEpicDecided = false;
            //Roll the card's spawn dice
            diceNum = RollCardNumDice();
            // Applies to Power only, after the first draw: Rare is forced until
            // decidedRareCardCount reaches the minimum. With a minimum of 1 and a count of 0 the
            // roll is Random.Range(1, 2), so exactly 1 copy.
            if (isOneCardDecided && (decidedRareCardCount < powerChestMinimumRare) && (chestType == ChestType.Power)){
                isMinimumRareOrEpicDecided = true;
                diceNum = UnityEngine.Random.Range(1, powerChestMinimumRare - decidedRareCardCount + 1);
                decidedRareCardCount += diceNum;
                cardRarity = Card.Rarity.Rare;
            }
            else if (isOneCardDecided && (decidedEpicCardCount < ultraChestMinimumEpic) && (chestType == ChestType.Ultra))
            {
                isMinimumRareOrEpicDecided = true;
                // Ultra: Random.Range(1, 2 - decided + 1) gives 1 or 2 epic copies at first. If it
                // gives 1, the next pass forces one more (Range(1, 2) = 1), so two epic copies are
                // forced in total.
                diceNum = UnityEngine.Random.Range(1, ultraChestMinimumEpic - decidedEpicCardCount + 1);
                decidedEpicCardCount += diceNum;
                cardRarity = Card.Rarity.Epic;
            }
            else
                cardRarity = RollCardDice();

            GameObject cardPrefab = GetCardPrefab(cardRarity);
            // The very first draw of a Power or Ultra chest is replaced by a rare or epic coin
            // charged as one card. The forced branches above can't have run yet, because they need
            // isOneCardDecided. The coin's payout is chosen further down.
            if (!isOneCardDecided && chestType == ChestType.Power)
            {
                cardPrefab = (GameObject)Resources.Load(rareCoinPrefabPath);
                cardRarity = Card.Rarity.Rare;
                diceNum = powerChestMinimumRare;
            }
            else if (!isOneCardDecided && chestType == ChestType.Ultra)
            {
                cardPrefab = (GameObject)Resources.Load(epicCoinPrefabPath);
                cardRarity = Card.Rarity.Epic;
                diceNum = 1;
            }
            
            Card card = cardPrefab.GetComponent<Card>();

            // Rejects four kinds of draw: any coin after the first accepted draw (so coins appear
            // only as the first card), a second legendary, Gem-type cards in Basic, Power or Ultra
            // chests, and cards whose IsCardActive is false. A rejected forced draw hands its
            // copies back to the minimum counter, so the next pass forces them again.
            // totalCardsNum is left untouched.
            if ((isOneCardDecided && card.cardName == Card.CardName.Coin) ||                                                    
                (cardRarity == Card.Rarity.Legendary && isLegendaryDecided) ||
                 (card.cardType == Card.CardType.Gem && (chestType == ChestType.Basic || chestType == ChestType.Power || chestType == ChestType.Ultra))       // در صندوق های آهنی طلایی و نقره ای جواهر فعال نباید میومد
                || !card.IsCardActive()
                )  
            {
                if(isMinimumRareOrEpicDecided && chestType == ChestType.Power)
                {
                    decidedRareCardCount -= diceNum;
                }

                if (isMinimumRareOrEpicDecided && chestType == ChestType.Ultra)
                {
                    decidedEpicCardCount -= diceNum;
                }
                    continue;
            }

            // Both flags are set before the test below. Tower-type cards whose GetGainedCards is
            // not below GetRemainingRequiredCardsToMax fail that test and are recorded and paid
            // nothing, yet they still count as the first card or as the one legendary. Nothing is
            // charged for them, so the loop rolls again.
            isOneCardDecided = true;
            if (cardRarity == Card.Rarity.Legendary)
                isLegendaryDecided = true;
            // اگر همه کپی های کارت پر باشند آپشن برگشت به کارت های دیگر را استفاده نمی کنیم
            if ((card.cardType != Card.CardType.TowerSpawner && card.cardType != Card.CardType.RareTower && card.cardType != Card.CardType.EpicTower && card.cardType != Card.CardType.LegendaryTower && card.cardType != Card.CardType.TowerSpot) || (card.GetGainedCards() < card.GetRemainingRequiredCardsToMax()))
            {
                // تضمین مجموع بودن تعدا کارت
                if (diceNum <= totalCardsNum)
                    totalCardsNum -= diceNum;
                else
                {
                    // Clamps the last draw to the copies still owed. With 3 left and a roll of 5,
                    // the draw becomes 3 and the loop ends.
                    diceNum = totalCardsNum;
                    totalCardsNum = 0;
                }

                // Stores the Resources path on the prefab's Card, built from the rolled rarity,
                // e.g. Prefabs/Cards/Rare/Coin. For the forced first coin this equals
                // rareCoinPrefabPath or epicCoinPrefabPath.
                card.prefabPath = cardsPrefabPath + cardRarity.ToString() + "/" + card.cardName.ToString();
                // Coin copies have already been charged against totalCardsNum, and only now is
                // diceNum replaced by the payout. So a Power chest's first coin uses one slot but
                // stores, say, 1150 in chestCards. A coin of any other rarity keeps its copy
                // count.
                if (card.cardName == Card.CardName.Coin)
                {
                    if (cardRarity == Card.Rarity.Rare)
                        diceNum = Random.Range(rareMinCoin, rareMaxCoin);
                    else if (cardRarity == Card.Rarity.Epic)
                        diceNum = Random.Range(epicMinCoin, epicMaxCoin);
                }

                // افزودن کارت رُل شده به لیست کارت
                if (chestCards.ContainsKey(cardPrefab))
                    chestCards[cardPrefab] += diceNum;
                else
                    chestCards.Add(cardPrefab, diceNum);

                //Increment With Specific Card Type
                switch (card.cardName)
                {
                    // Energy grants EnergyCardAmount per copy. Gem cards pay 5, 20 or 50 gems per
                    // copy, so 3 Gem20 copies give 60. Every other card adds its copies to
                    // CardManager's gainedCards for that card name.
                    case Card.CardName.Energy:
                        GameManager.Instance.AddEnergy(GameManager.Instance.EnergyCardAmount * diceNum, "Chest", chestType.ToString());
                        break;
                    case Card.CardName.Coin:
                        GameManager.Instance.AddCoin(diceNum, "Chest", chestType.ToString());
                        break;
                    case Card.CardName.Gem5:
                        GameManager.Instance.AddGem(diceNum * 5, "Chest", chestType.ToString());
                        break;
                    case Card.CardName.Gem20:
                        GameManager.Instance.AddGem(diceNum * 20, "Chest", chestType.ToString());
                        break;
                    case Card.CardName.Gem50:
                        GameManager.Instance.AddGem(diceNum * 50, "Chest", chestType.ToString());
                        break;
                    default:
                        CardManager.Instance.AllCardsState[card.cardName].gainedCards += diceNum;
                        break;
                }
            }
        }
        // Sorting runs after all draws, so the view also holds entries a preset method added
        // before calling ExtractCards.
        orderdCards = chestCards.OrderBy(x => x.Key.GetComponent<Card>().cardRarity);

        // Seconds since the Unix epoch. It is computed once, so every event from one fill carries
        // the same time segment.
        int unixTime = (int)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;
        foreach (var chestCard in orderdCards){
            Card card = chestCard.Key.GetComponent<Card>();
            // Sends one GameAnalytics design event per entry, with id type:time:name:rarity and
            // the copy count or coin amount as value. Preset entries added before the call are
            // reported as well.
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent($"{chestType.ToString()}:{unixTime.ToString()}:{card.cardName.ToString()}:{card.cardRarity.ToString()}", chestCard.Value);
        }
    }

    /// <summary>
    /// Draws 0-9999 and checks cumulative thresholds from the rarest up. Power example: below 50
    /// gives Legendary, below 300 Epic, below 2500 Rare, otherwise Common.
    /// </summary>
    private Card.Rarity RollCardDice()
    {
        int dice = UnityEngine.Random.Range(0, 10000);

        if (dice < legendaryProbebility)
            return Card.Rarity.Legendary;
        else if (dice < epicProbebility + legendaryProbebility)
            return Card.Rarity.Epic;
        else if (dice < (epicProbebility + rareProbebility + legendaryProbebility))
            return Card.Rarity.Rare;

        return Card.Rarity.Common;
    }

    /// <summary>
    /// Copies per draw: Free always gives 1, Boss gives 1 or 2. All other types add a roll of 1-3
    /// to a roll of 0-2, giving 1 to 5 with 3 the most likely (3 of 9 outcomes).
    /// </summary>
    private int RollCardNumDice()
    {
        switch (chestType)
        {
            case ChestType.Free:
                return 1;
            case ChestType.Boss:
                return UnityEngine.Random.Range(1, 3);
            default:
                return UnityEngine.Random.Range(1, 4) + UnityEngine.Random.Range(0, 3);
        }
    }

    /// <summary>
    /// Loads every asset in the rarity's Resources folder on each call and picks one with a uniform
    /// index. The chosen asset is cast to GameObject.
    /// </summary>
    GameObject GetCardPrefab(Card.Rarity rarity)
    {
        var cards = Resources.LoadAll(cardsPrefabPath + rarity.ToString());
        return (GameObject)cards[Random.Range(0, cards.Count())];
    }



    /// <summary>
    /// Contents are fully fixed: energy, 2 and 1 tower copies, and 800-1099 rare coins, each
    /// granted here to match its entry. No extraction runs, so no analytics events are sent, and
    /// orderdCards is set here instead.
    /// </summary>
    public void BossChest1()
    {
        GameObject prefabEnergy = (GameObject)Resources.Load("Prefabs/Cards/Common/Energy");
        prefabEnergy.GetComponent<Card>().prefabPath = "Prefabs/Cards/Common/Energy";
        chestCards[prefabEnergy] = 1;

        GameObject prefabSingleTargetTower = (GameObject)Resources.Load("Prefabs/Cards/Common/SingleTargetTower1");
        prefabSingleTargetTower.GetComponent<Card>().prefabPath = "Prefabs/Cards/Common/SingleTargetTower1";
        chestCards[prefabSingleTargetTower] = 2;

        GameObject prefabPoisonTower = (GameObject)Resources.Load("Prefabs/Cards/Common/PoisonTower1");
        prefabPoisonTower.GetComponent<Card>().prefabPath = "Prefabs/Cards/Common/PoisonTower1";
        chestCards[prefabPoisonTower] = 1;

        GameObject prefabRareCoin = (GameObject)Resources.Load(rareCoinPrefabPath);
        prefabRareCoin.GetComponent<Card>().prefabPath = rareCoinPrefabPath;
        int coinAmount = Random.Range(800,1100);
        chestCards[prefabRareCoin] = coinAmount;

        GameManager.Instance.AddEnergy(GameManager.Instance.EnergyCardAmount, "Chest", "BossChest1");
        CardManager.Instance.AllCardsState[prefabSingleTargetTower.GetComponent<Card>().cardName].gainedCards += 2;
        CardManager.Instance.AllCardsState[prefabPoisonTower.GetComponent<Card>().cardName].gainedCards += 1;
        GameManager.Instance.AddCoin(coinAmount, "Chest", "BossChest1");


        orderdCards = chestCards.OrderBy(x => x.Key.GetComponent<Card>().cardRarity);
    }
    /// <summary>
    /// Fixed tower-spawner, freeze tower and 800-1199 rare coins, followed by 5 random copies. If
    /// the extraction draws a prefab preset here, its count is added to the same entry.
    /// </summary>
    public void BossChest2()
    {
        GameObject prefabTowerSpawn = (GameObject)Resources.Load("Prefabs/Cards/Common/TowerSpawner");
        prefabTowerSpawn.GetComponent<Card>().prefabPath = "Prefabs/Cards/Common/TowerSpawner";
        chestCards[prefabTowerSpawn] = 1;

        GameObject prefabFreezTower = (GameObject)Resources.Load("Prefabs/Cards/Common/FreezTower1");
        prefabFreezTower.GetComponent<Card>().prefabPath = "Prefabs/Cards/Common/FreezTower1";
        chestCards[prefabFreezTower] = 1;

        GameObject prefabRareCoin = (GameObject)Resources.Load(rareCoinPrefabPath);
        prefabRareCoin.GetComponent<Card>().prefabPath = rareCoinPrefabPath;
        int coinAmount = Random.Range(800,1200);
        chestCards[prefabRareCoin] = coinAmount;

        CardManager.Instance.AllCardsState[prefabTowerSpawn.GetComponent<Card>().cardName].gainedCards += 1;
        CardManager.Instance.AllCardsState[prefabFreezTower.GetComponent<Card>().cardName].gainedCards += 1;
        GameManager.Instance.AddCoin(coinAmount, "Chest", "BossChest2");

        ExtractCards(5);
    }

    /// <summary>
    /// The 2 Gem5 entries are paid as 10 gems (2 x 5). The gem source label uses chestType, which
    /// is Free on a parameterless instance.
    /// </summary>
    public void BossChest3()
    {
        GameObject prefabEpicFreezTower = (GameObject)Resources.Load("Prefabs/Cards/Epic/FreezTower3");
        prefabEpicFreezTower.GetComponent<Card>().prefabPath = "Prefabs/Cards/Epic/FreezTower3";
        chestCards[prefabEpicFreezTower] = 1;

        GameObject prefabGem5 = (GameObject)Resources.Load("Prefabs/Cards/Common/Gem5");
        prefabGem5.GetComponent<Card>().prefabPath = "Prefabs/Cards/Common/Gem5";
        chestCards[prefabGem5] = 2;

        GameObject prefabRareCoin = (GameObject)Resources.Load(rareCoinPrefabPath);
        prefabRareCoin.GetComponent<Card>().prefabPath = rareCoinPrefabPath;
        int coinAmount = Random.Range(200,250);
        chestCards[prefabRareCoin] = coinAmount;

        CardManager.Instance.AllCardsState[prefabEpicFreezTower.GetComponent<Card>().cardName].gainedCards += 1;
        GameManager.Instance.AddGem(10, "Chest", chestType.ToString());
        GameManager.Instance.AddCoin(coinAmount, "Chest", "BossChest3");

        ExtractCards(5);
    }

    /// <summary>
    /// Only the two Gem5 copies (10 gems) are preset; the rest comes from 5 random copies.
    /// </summary>
    public void BossChest4()
    {
        GameObject prefabGem5 = (GameObject)Resources.Load("Prefabs/Cards/Common/Gem5");
        prefabGem5.GetComponent<Card>().prefabPath = "Prefabs/Cards/Common/Gem5";
        chestCards[prefabGem5] = 2;

        GameManager.Instance.AddGem(10, "Chest", chestType.ToString());

        ExtractCards(5);
    }

    /// <summary>
    /// Same pattern as BossChest3, with an epic single-target tower in place of the freeze tower.
    /// </summary>
    public void BossChest5()
    {
        GameObject prefabEpicSingleTargetTower = (GameObject)Resources.Load("Prefabs/Cards/Epic/SingleTargetTower3");
        prefabEpicSingleTargetTower.GetComponent<Card>().prefabPath = "Prefabs/Cards/Epic/SingleTargetTower3";
        chestCards[prefabEpicSingleTargetTower] = 1;

        GameObject prefabGem5 = (GameObject)Resources.Load("Prefabs/Cards/Common/Gem5");
        prefabGem5.GetComponent<Card>().prefabPath = "Prefabs/Cards/Common/Gem5";
        chestCards[prefabGem5] = 2;

        GameObject prefabRareCoin = (GameObject)Resources.Load(rareCoinPrefabPath);
        prefabRareCoin.GetComponent<Card>().prefabPath = rareCoinPrefabPath;
        int coinAmount = Random.Range(200,250);
        chestCards[prefabRareCoin] = coinAmount;

        CardManager.Instance.AllCardsState[prefabEpicSingleTargetTower.GetComponent<Card>().cardName].gainedCards += 1;
        GameManager.Instance.AddGem(10, "Chest", chestType.ToString());
        GameManager.Instance.AddCoin(coinAmount, "Chest", "BossChest5");

        ExtractCards(5);
    }

    /// <summary>
    /// Activation comes first because ExtractCards rejects any card whose IsCardActive is false.
    /// The preset BreakTower1 copy is credited directly, and 8 random copies follow.
    /// </summary>
    public void Area6StartChest()
    {
        CardManager cardManager = CardManager.Instance;

        List<Card.CardName> breakTowerCards = new List<Card.CardName>();
        breakTowerCards.Add(Card.CardName.BreakTower1);
        breakTowerCards.Add(Card.CardName.BreakTower2);
        breakTowerCards.Add(Card.CardName.BreakTower3);
        breakTowerCards.Add(Card.CardName.BreakTower4);
        cardManager.ActivateCard(breakTowerCards);

        GameObject prefabCommonBreakTower1 = (GameObject)Resources.Load("Prefabs/Cards/Common/BreakTower1");
        prefabCommonBreakTower1.GetComponent<Card>().prefabPath = "Prefabs/Cards/Common/BreakTower1";
        chestCards[prefabCommonBreakTower1] = 1;

        CardManager.Instance.AllCardsState[prefabCommonBreakTower1.GetComponent<Card>().cardName].gainedCards += 1;
        ExtractCards(8);
    }

    /// <summary>
    /// Grants 10000 copies of each listed rare, epic and legendary tower card directly, plus 100000
    /// gems. The Gem50 entry's shown count is epicMaxCoin (2000), not the gem total.
    /// </summary>
    public void DevChest()
    {
        GameObject prefabSingleTargetTower2 = (GameObject)Resources.Load("Prefabs/Cards/Rare/SingleTargetTower2");
        prefabSingleTargetTower2.GetComponent<Card>().prefabPath = "Prefabs/Cards/Rare/SingleTargetTower2";
        chestCards[prefabSingleTargetTower2] = 10000;
        CardManager.Instance.AllCardsState[prefabSingleTargetTower2.GetComponent<Card>().cardName].gainedCards += 10000;

        GameObject prefabSingleTargetTower3 = (GameObject)Resources.Load("Prefabs/Cards/Epic/SingleTargetTower3");
        prefabSingleTargetTower3.GetComponent<Card>().prefabPath = "Prefabs/Cards/Epic/SingleTargetTower3";
        chestCards[prefabSingleTargetTower3] = 10000;
        CardManager.Instance.AllCardsState[prefabSingleTargetTower3.GetComponent<Card>().cardName].gainedCards += 10000;

        GameObject prefabSingleTargetTower4 = (GameObject)Resources.Load("Prefabs/Cards/Legendary/SingleTargetTower4");
        prefabSingleTargetTower4.GetComponent<Card>().prefabPath = "Prefabs/Cards/Legendary/SingleTargetTower4";
        chestCards[prefabSingleTargetTower4] = 10000;
        CardManager.Instance.AllCardsState[prefabSingleTargetTower4.GetComponent<Card>().cardName].gainedCards += 10000;


        GameObject prefabPoisonTower2 = (GameObject)Resources.Load("Prefabs/Cards/Rare/PoisonTower2");
        prefabPoisonTower2.GetComponent<Card>().prefabPath = "Prefabs/Cards/Rare/PoisonTower2";
        chestCards[prefabPoisonTower2] = 10000;
        CardManager.Instance.AllCardsState[prefabPoisonTower2.GetComponent<Card>().cardName].gainedCards += 10000;

        GameObject prefabPoisonTower3 = (GameObject)Resources.Load("Prefabs/Cards/Epic/PoisonTower3");
        prefabPoisonTower3.GetComponent<Card>().prefabPath = "Prefabs/Cards/Epic/PoisonTower3";
        chestCards[prefabPoisonTower3] = 10000;
        CardManager.Instance.AllCardsState[prefabPoisonTower3.GetComponent<Card>().cardName].gainedCards += 10000;

        GameObject prefabPoisonTower4 = (GameObject)Resources.Load("Prefabs/Cards/Legendary/PoisonTower4");
        prefabPoisonTower4.GetComponent<Card>().prefabPath = "Prefabs/Cards/Legendary/PoisonTower4";
        chestCards[prefabPoisonTower4] = 10000;
        CardManager.Instance.AllCardsState[prefabPoisonTower4.GetComponent<Card>().cardName].gainedCards += 10000;


        GameObject prefabFreezTower2 = (GameObject)Resources.Load("Prefabs/Cards/Rare/FreezTower2");
        prefabFreezTower2.GetComponent<Card>().prefabPath = "Prefabs/Cards/Rare/FreezTower2";
        chestCards[prefabFreezTower2] = 10000;
        CardManager.Instance.AllCardsState[prefabFreezTower2.GetComponent<Card>().cardName].gainedCards += 10000;

        GameObject prefabFreezTower3 = (GameObject)Resources.Load("Prefabs/Cards/Epic/FreezTower3");
        prefabFreezTower3.GetComponent<Card>().prefabPath = "Prefabs/Cards/Epic/FreezTower3";
        chestCards[prefabFreezTower3] = 10000;
        CardManager.Instance.AllCardsState[prefabFreezTower3.GetComponent<Card>().cardName].gainedCards += 10000;

        GameObject prefabFreezTower4 = (GameObject)Resources.Load("Prefabs/Cards/Legendary/FreezTower4");
        prefabFreezTower4.GetComponent<Card>().prefabPath = "Prefabs/Cards/Legendary/FreezTower4";
        chestCards[prefabFreezTower4] = 10000;
        CardManager.Instance.AllCardsState[prefabFreezTower4.GetComponent<Card>().cardName].gainedCards += 10000;


        GameObject prefabSplashTower2 = (GameObject)Resources.Load("Prefabs/Cards/Rare/SplashTower2");
        prefabSplashTower2.GetComponent<Card>().prefabPath = "Prefabs/Cards/Rare/SplashTower2";
        chestCards[prefabSplashTower2] = 10000;
        CardManager.Instance.AllCardsState[prefabSplashTower2.GetComponent<Card>().cardName].gainedCards += 10000;

        GameObject prefabSplashTower3 = (GameObject)Resources.Load("Prefabs/Cards/Epic/SplashTower3");
        prefabSplashTower3.GetComponent<Card>().prefabPath = "Prefabs/Cards/Epic/SplashTower3";
        chestCards[prefabSplashTower3] = 10000;
        CardManager.Instance.AllCardsState[prefabSplashTower3.GetComponent<Card>().cardName].gainedCards += 10000;

        GameObject prefabSplashTower4 = (GameObject)Resources.Load("Prefabs/Cards/Legendary/SplashTower4");
        prefabSplashTower4.GetComponent<Card>().prefabPath = "Prefabs/Cards/Legendary/SplashTower4";
        chestCards[prefabSplashTower4] = 10000;
        CardManager.Instance.AllCardsState[prefabSplashTower4.GetComponent<Card>().cardName].gainedCards += 10000;


        GameObject prefabBreakTower2 = (GameObject)Resources.Load("Prefabs/Cards/Rare/BreakTower2");
        prefabBreakTower2.GetComponent<Card>().prefabPath = "Prefabs/Cards/Rare/BreakTower2";
        chestCards[prefabBreakTower2] = 10000;
        CardManager.Instance.AllCardsState[prefabBreakTower2.GetComponent<Card>().cardName].gainedCards += 10000;

        GameObject prefabBreakTower3 = (GameObject)Resources.Load("Prefabs/Cards/Epic/BreakTower3");
        prefabBreakTower3.GetComponent<Card>().prefabPath = "Prefabs/Cards/Epic/BreakTower3";
        chestCards[prefabBreakTower3] = 10000;
        CardManager.Instance.AllCardsState[prefabBreakTower3.GetComponent<Card>().cardName].gainedCards += 10000;

        GameObject prefabBreakTower4 = (GameObject)Resources.Load("Prefabs/Cards/Legendary/BreakTower4");
        prefabBreakTower4.GetComponent<Card>().prefabPath = "Prefabs/Cards/Legendary/BreakTower4";
        chestCards[prefabBreakTower4] = 10000;
        CardManager.Instance.AllCardsState[prefabBreakTower4.GetComponent<Card>().cardName].gainedCards += 10000;

        GameObject prefabGem50 = (GameObject)Resources.Load("Prefabs/Cards/Epic/Gem50");
        prefabGem50.GetComponent<Card>().prefabPath = "Prefabs/Cards/Epic/Gem50";
        chestCards[prefabGem50] = epicMaxCoin;

        GameManager.Instance.AddGem(100000, "Chest", chestType.ToString());

        orderdCards = chestCards.OrderBy(x => x.Key.GetComponent<Card>().cardRarity);
    }

    /// <summary>
    /// Presets 200-249 rare coins, then adds 5 random copies.
    /// </summary>
    public void BossChest()
    {
        GameObject prefabRareCoin = (GameObject)Resources.Load(rareCoinPrefabPath);
        prefabRareCoin.GetComponent<Card>().prefabPath = rareCoinPrefabPath;
        int coinAmount = Random.Range(200,250);
        chestCards[prefabRareCoin] = coinAmount;
        GameManager.Instance.AddCoin(coinAmount, "Chest", "BossChest");

        ExtractCards(5);
    }

    /// <summary>
    /// Presets 150-199 rare coins, then adds 4 random copies.
    /// </summary>
    public void FreeChest()
    {
        GameObject prefabRareCoin = (GameObject)Resources.Load(rareCoinPrefabPath);
        prefabRareCoin.GetComponent<Card>().prefabPath = rareCoinPrefabPath;
        int coinAmount = Random.Range(150,200);
        chestCards[prefabRareCoin] = coinAmount;

        GameManager.Instance.AddCoin(coinAmount, "Chest", "FreeChest");

        ExtractCards(4);
    }
}
