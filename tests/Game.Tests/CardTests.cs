/*
 * Opens chests and card properties pop-ups through the UI as a player would, then checks
 * CardManager's card states, coins, gems and the towers on the board. OpenChest steps the chest
 * view through to its result, reads each result card's count from its text and claims the chest;
 * Cards sums those counts leaving coins out. OpenCard hides every pop-up, opens the cards view and
 * presses the card's button, returning the properties pop-up. Saving is checked by Quit and
 * StartArea, then comparing state with what was read before. The last tests build Chest objects
 * directly to check many draws at once.
 */
using System.Collections.Generic;
using System.Linq;
using Doozy.Engine.UI;
using UnityEngine;
using Xunit;
using Name = Card.CardName;

/// <summary>Cards and chests from the start: the free, gem, boss and area chests, the cards view and its properties
/// pop-ups (upgrade, set active, replace a race), the spot and spawner cards, saving; the chest and upgrade rules.</summary>
public class CardTests : Play
{
    static MasterCanvasUIManager Master { get { return MasterCanvasUIManager.Instance; } }

    static CardState State(Name name) { return CardManager.Instance.AllCardsState[name]; }

    /// <summary>
    /// True while Doozy shows the ChestOpen view of the General category.
    /// </summary>
    static bool ChestViewShown { get { return UIView.IsViewVisible("General", "ChestOpen"); } }

    void OpenShop()
    {
        // The shop is opened by its button and 0.1 seconds run so the view can show before a chest
        // handler is called.
        Master.shopViewButton.Press();
        Run(0.1f);
    }

    /// <summary>Opens the chest in the chest view, taps through its cards and claims it: the cards the result showed.</summary>
    List<(Card card, int count)> OpenChest()
    {
        // Precondition: the chest view must already be open, or the open-chest click has nothing
        // to act on.
        Assert.True(ChestViewShown);
        Commands.Call("MasterCanvasUIManager.ExecuteOpenChestButtonClick");
        // At most 50 steps of 0.05 seconds, about 2.5 seconds, to reach the result view; each step
        // clicks the chest view again to reveal the next card.
        for (int i = 0; i < 50 && !UIView.IsViewVisible("General", "ChestResult"); i++)
        {
            // Other pop-ups of the level (intros, offers) are closed as a player would.
            foreach (UIPopup p in UIPopup.VisiblePopups.Where(p => p.PopupName != "CardPopup").ToList()) p.Hide();
            Run(0.05f);
            Commands.Call("MasterCanvasUIManager.OpenChestViewOnClick");
        }
        // Each count is read by dropping the first character of the card's count text and parsing
        // the rest, so a text like "x3" gives 3.
        Run(0.05f);
        var cards = Master.chestResultGrid.Cast<Transform>().Select(t => t.GetComponent<Card>())
            .Select(c => (c, int.Parse(c.cardNumText.text.Substring(1)))).ToList();
        Commands.Call("MasterCanvasUIManager.ClaimChest");
        Run(0.05f);
        // Claiming closes the chest view; the result list is returned for the caller to check.
        Assert.False(ChestViewShown);
        return cards;
    }

    static int Cards(List<(Card card, int count)> cards)
    {
        // Coins are left out because a coin's count is an amount of coins, not a number of cards:
        // coin 120, card 3 and card 1 give 4.
        return cards.Where(c => c.card.cardName != Name.Coin).Sum(c => c.count);
    }

    /// <summary>Taps the card in the cards view: its properties pop-up opens.</summary>
    UIPopup OpenCard(Name name, bool tower = true)
    {
        // Every visible pop-up is hidden first, so the Single below finds only the properties
        // pop-up just opened and fails on none or several.
        foreach (UIPopup p in UIPopup.VisiblePopups.ToList()) p.Hide();
        Master.cardsViewButton.Press();
        Run(0.1f);
        Master.cardsViewScrollRect.content.Find(name.ToString()).GetComponent<UIButton>().Press();
        Run(0.1f);
        // Tower cards open TowerCardPropertiesPopup; spawner and spot cards, opened with tower
        // false, open OtherCardPropertiesPopup.
        return UIPopup.VisiblePopups.Single(p => p.PopupName == (tower ? "TowerCardPropertiesPopup" : "OtherCardPropertiesPopup"));
    }

    /// <summary>
    /// Total copies held over every card; a rise equals the copies a chest added to card states.
    /// </summary>
    static int AllGainedCards { get { return CardManager.Instance.AllCardsState.Values.Sum(s => s.gainedCards); } }

    [Fact]
    public void TheFreeChestRevealsCardsThatAreAddedAndSavedAndASecondClickWithinFourHoursDoesNothing()
    {
        StartAreaAt(21);
        OpenShop();
        int before = AllGainedCards;
        Commands.Call("ShopManager.OnFreeChestButtonClick");
        var cards = OpenChest();
        // The free chest reveals 4 cards, coins aside, plus a coin entry.
        Assert.Equal(4, Cards(cards));
        Assert.Contains(cards, c => c.card.cardName == Name.Coin);
        // Only types ordered up to TowerSpot are kept as card copies; each kept card is unlocked
        // and its count added to the total.
        var kept = cards.Where(c => c.card.cardType <= Card.CardType.TowerSpot).ToList();
        Assert.Equal(before + kept.Sum(c => c.count), AllGainedCards);
        Assert.All(kept, c => Assert.False(State(c.card.cardName).isLocked));
        int coins = GameManager.Instance.CoinAmount;

        // A second click within four hours opens no chest view, and the added cards and coins are
        // still there after a restart.
        Commands.Call("ShopManager.OnFreeChestButtonClick");
        Assert.False(ChestViewShown);
        Quit();
        StartArea();
        Assert.Equal(before + kept.Sum(c => c.count), AllGainedCards);
        Assert.Equal(coins, GameManager.Instance.CoinAmount);
        OpenShop();
        Commands.Call("ShopManager.OnFreeChestButtonClick");
        Assert.False(ChestViewShown);
    }

    [Fact]
    public void ABasicChestTakesItsGemsAndReveals15CardsAndWithTooFewGemsNothingIsTaken()
    {
        StartAreaAt(21);
        OpenShop();
        // 99 gems is one short: the info pop-up's buy button takes nothing, opens no chest and
        // shows the not-enough-gem text after 0.1 seconds.
        GameManager.Instance.AddGem(99, "Test", "Test");
        Commands.Call("ShopManager.OnBasicChestButtonClick");
        Commands.Tap("BasicChestInfoPopup", 0);
        Assert.Equal(99, GameManager.Instance.GemAmount);
        Assert.False(ChestViewShown);
        Run(0.1f);
        Assert.Contains(I2.Loc.ScriptLocalization.Not_enough_Gem, Commands.Screen());

        // One more gem makes the full price, which is spent to 0.
        GameManager.Instance.AddGem(1, "Test", "Test");
        Commands.Call("ShopManager.OnBasicChestButtonClick");
        Commands.Tap("BasicChestInfoPopup", 0);
        Assert.Equal(0, GameManager.Instance.GemAmount);
        var cards = OpenChest();
        // A coin can only be the first card; its amount replaces the cards it took.
        if (cards.Any(c => c.card.cardName == Name.Coin)) Assert.InRange(Cards(cards), 10, 14);
        else Assert.Equal(15, Cards(cards));
    }

    [Fact]
    public void PassingABossLevelAfterLevelFourGivesTheBossChest()
    {
        StartAreaAt(8);
        // A tower in fire slot 0 is there to beat the level 8 boss and earn the boss chest.
        TowerInFireSlot("SingleTarget", 4, 0, 30);
        RunUntil(() => ChestViewShown, 120);
        Assert.Equal(Chest.ChestType.Boss, PlayerPrefsManager.Instance.CurrentChestType);
        // The level moves on to 9 while the chest view waits, but no enemies spawn during the next
        // 10 seconds.
        RunUntil(() => GameManager.Instance.CurrentLevelNumber == 9);
        // No level is played behind the chest view.
        Run(10);
        Assert.Empty(EnemySpawner.Instance.spawnedEnemies);
        // Not opened before a restart: it is offered again.
        Quit();
        StartArea();
        // The unopened chest is still active after a restart; opening it gives and unlocks
        // PoisonTower1 and clears the active chest.
        Assert.True(PlayerPrefsManager.Instance.HasActiveChest);
        var cards = OpenChest();
        Assert.Contains(cards, c => c.card.cardName == Name.PoisonTower1);
        Assert.False(State(Name.PoisonTower1).isLocked);
        Assert.False(PlayerPrefsManager.Instance.HasActiveChest);
    }

    [Fact]
    public void TheAreaStartChestBringsTheBreakTowersOnce()
    {
        // Starting at level 351 opens the area's chest at once, with the shield enemy's intro
        // shown above it.
        StartAreaAt(351, 6);
        Assert.True(ChestViewShown);
        // The shield enemy's intro closes first; play resumes once the chest is claimed.
        UIPopup.VisiblePopups.Single(p => p.PopupName == "ShieldEnemyIntroPopup").Hide();
        var cards = OpenChest();
        Assert.False(GameManager.Instance.IsPlayPaused);
        Assert.Contains(cards, c => c.card.cardName == Name.BreakTower1);
        // The chest holds 9 cards, including BreakTower1, and leaves BreakTower4 active; after a
        // restart it is not offered again.
        Assert.Equal(9, Cards(cards));
        Assert.True(State(Name.BreakTower4).isActive);
        Quit();
        StartArea();
        Assert.False(ChestViewShown);
    }

    [Fact]
    public void UpgradingACardTakesItsCardsAndCoinsAndTheBoardsTowersGetTheNewRangeAndDamage()
    {
        StartAreaAt(21);
        UITower tower = TowerInFireSlot("SingleTarget", 1, 0);
        // Damage and range are read before the upgrade so the board's tower can be shown to change
        // in place.
        double damage = tower.GetComponent<TowerGeneral>().ImpactDamage;
        float range = tower.GetComponent<CircleCollider2D>().radius;
        UIPopup popup = OpenCard(Name.SingleTargetTower1);
        var stats = popup.GetComponent<CardPropertiesPopup>();
        // At level 1 the pop-up shows the whole-number damage and range of that level and the
        // card's power as display text.
        Assert.Equal(((int)TowerManager.Instance.GetImpactDamage(Name.SingleTargetTower1, 1)).ToString(), stats.impactDamageProgressText.text);
        Assert.Equal(((int)TowerManager.Instance.GetRange(Name.SingleTargetTower1, 1)).ToString(), stats.rangeProgressText.text);
        Assert.Equal(GameManager.Instance.NumberToDisplayText(TowerManager.Instance.GetPower(Name.SingleTargetTower1)), stats.powerText.text);
        // A stat equal at every level (no stun here) gives an empty bar, not a division by zero.
        Assert.Equal(0f, stats.slowStunProgress.fillAmount);

        // 199 coins with 3 cards, then 200 coins with 2 cards: both taps change nothing, so the
        // level stays 1 and all 200 coins remain.
        GameManager.Instance.AddCoin(199, "Test", "Test");
        State(Name.SingleTargetTower1).gainedCards = 3;
        Commands.Tap("TowerCardPropertiesPopup", 0);
        GameManager.Instance.AddCoin(1, "Test", "Test");
        State(Name.SingleTargetTower1).gainedCards = 2;
        Commands.Tap("TowerCardPropertiesPopup", 0);
        Assert.Equal(1, State(Name.SingleTargetTower1).upgradeLevel);
        Assert.Equal(200, GameManager.Instance.CoinAmount);

        // With 3 cards and 200 coins the upgrade goes through, using up all coins and cards and
        // raising level to 2.
        State(Name.SingleTargetTower1).gainedCards = 3;
        Commands.Tap("TowerCardPropertiesPopup", 0);
        Assert.Equal(2, State(Name.SingleTargetTower1).upgradeLevel);
        Assert.Equal(0, GameManager.Instance.CoinAmount);
        Assert.Equal(0, State(Name.SingleTargetTower1).gainedCards);
        // The tower already on the board takes the new damage and range without being rebuilt.
        Assert.True(tower.GetComponent<TowerGeneral>().ImpactDamage > damage);
        Assert.True(tower.GetComponent<CircleCollider2D>().radius > range);
        // After 1.5 seconds the pop-up's damage text shows the level 2 value.
        Run(1.5f);
        Assert.Equal(((int)TowerManager.Instance.GetImpactDamage(Name.SingleTargetTower1, 2)).ToString(), stats.impactDamageProgressText.text);
    }

    /// <summary>The developer chest (every higher tower card), opened; then the Break Tower2 card is set active.</summary>
    void DevChestThenBreakTower2Active()
    {
        // UnlockAllCards fills a chest that OpenChest then opens; button 1 of the BreakTower2
        // pop-up sets that card active.
        Commands.Call("MasterCanvasUIManager.UnlockAllCards");
        OpenChest();
        OpenCard(Name.BreakTower2);
        Commands.Tap("TowerCardPropertiesPopup", 1);
        Run(0.1f);
    }

    [Fact]
    public void TheCardsViewPausesPlayAndWhenItClosesTheBoardTakesTheTypeSetActive()
    {
        StartAreaAt(21);
        TowerInFireSlot("SingleTarget", 1, 0);
        // SingleTargetTower2 is unlocked by hand so its set-active button can be pressed.
        State(Name.SingleTargetTower2).isLocked = false;
        OpenCard(Name.SingleTargetTower2).Data.Buttons[1].Press();
        // Play stays paused while the cards view is open; the board keeps Tower1 until the view
        // closes.
        Assert.True(GameManager.Instance.IsPlayPaused);
        UIPopup.VisiblePopups.Single().Hide();
        Assert.Equal(TowerManager.TowerType.Tower1, TowerIn("fire/0").towerName);
        Master.cardsViewCloseBtn.Press();
        Run(0.1f);
        Assert.False(GameManager.Instance.IsPlayPaused);
        // Closing the cards view resumes play and turns the fire-slot tower into the active Tower2
        // type.
        Assert.Equal(TowerManager.TowerType.Tower2, TowerIn("fire/0").towerName);
    }

    [Fact]
    public void SettingAFifthRaceActiveOpensTheReplacePopupAndReplaceSwapsThatRaceOut()
    {
        StartAreaAt(21);
        UITower old = TowerInFireSlot("SingleTarget", 1, 0);
        DevChestThenBreakTower2Active();
        // Four races are already active, so setting Break active opens ReplaceRacePopup instead.
        Assert.Equal(4, TowerManager.Instance.GetActiveTowers().Count);
        // Button 0 swaps SingleTarget out: Break Tower2 becomes active and the fire-slot tower
        // becomes a Break tower.
        Commands.Tap("ReplaceRacePopup", 0);
        Run(0.1f);
        Assert.DoesNotContain(UIPopup.VisiblePopups, p => p.PopupName == "ReplaceRacePopup");
        Assert.False(TowerManager.Instance.IsActiveRace(TowerManager.TowerRace.SingleTarget));
        Assert.True(TowerManager.Instance.IsTowerActive(TowerManager.TowerRace.Break, TowerManager.TowerType.Tower2));
        Assert.Equal(TowerManager.TowerRace.Break, TowerIn("fire/0").towerRace);

        GameManager.Instance.AddEnergy(1000, false);
        for (int i = 0; i < 6; i++) Commands.Call("GameManager.CreateTower");
        // All 12 merge slots are searched; the 6 new towers are never of the removed race.
        var made = Enumerable.Range(0, 12).Select(i => TowerIn("merge/" + i)).Where(t => t != null).ToList();
        Assert.Equal(6, made.Count);
        Assert.DoesNotContain(made, t => t.towerRace == TowerManager.TowerRace.SingleTarget);
    }

    static int TowersAfterFillingTheMergeSlots()
    {
        // Energy covers 12 towers; the count of filled merge slots is how many slots are open.
        GameManager.Instance.AddEnergy(100000, false);
        for (int i = 0; i < 12; i++) Commands.Call("GameManager.CreateTower");
        return Enumerable.Range(0, 12).Count(i => TowerIn("merge/" + i) != null);
    }

    [Fact]
    public void UpgradingTowerSpawnerRaisesTheSpawnerLevelAndTowerSpotOpensTheNextMergeSlot()
    {
        StartAreaAt(21);
        GameManager.Instance.AddCoin(400, "Test", "Test");
        State(Name.TowerSpawner).gainedCards = 2;
        OpenCard(Name.TowerSpawner, false);
        // 400 coins and 2 cards take the spawner to level 2, shown in the game canvas text, and
        // new towers come out at merge level 2.
        Commands.Tap("OtherCardPropertiesPopup", 0);
        Assert.Equal(2, GameManager.Instance.TowerSpawnerLevel);
        Assert.Equal("2", GameCanvasUIManager.Instance.towerSpawnerLevelText.text);
        int towers = TowersAfterFillingTheMergeSlots();
        Assert.Equal(2, TowerIn("merge/0").MergeLevel);

        // Upgrading TowerSpot to level 2 opens exactly one more merge slot.
        State(Name.TowerSpot).gainedCards = 2;
        OpenCard(Name.TowerSpot, false);
        Commands.Tap("OtherCardPropertiesPopup", 0);
        Assert.Equal(2, State(Name.TowerSpot).upgradeLevel);
        Assert.Equal(towers + 1, TowersAfterFillingTheMergeSlots());
    }

    [Fact]
    public void CardsLevelsAndActiveTowersAreAsLeftAfterARestart()
    {
        StartAreaAt(21);
        DevChestThenBreakTower2Active();
        // Button 1 of ReplaceRacePopup is tapped, then BreakTower2 is upgraded with 300 coins
        // before state is read.
        Commands.Tap("ReplaceRacePopup", 1);
        GameManager.Instance.AddCoin(300, "Test", "Test");
        OpenCard(Name.BreakTower2);
        Commands.Tap("TowerCardPropertiesPopup", 0);
        // Copies, level and locked flag of every card are kept as tuples so the whole dictionary
        // can be compared after the restart.
        var cards = CardManager.Instance.AllCardsState.ToDictionary(p => p.Key, p => (p.Value.gainedCards, p.Value.upgradeLevel, p.Value.isLocked));
        var active = TowerManager.Instance.GetActiveTowers().ToList();
        Quit();

        StartArea();
        Assert.Equal(cards, CardManager.Instance.AllCardsState.ToDictionary(p => p.Key, p => (p.Value.gainedCards, p.Value.upgradeLevel, p.Value.isLocked)));
        Assert.Equal(2, State(Name.BreakTower2).upgradeLevel);
        Assert.Equal(active, TowerManager.Instance.GetActiveTowers().ToList());
        // After the restart Poison is not among the active races.
        Assert.False(TowerManager.Instance.IsActiveRace(TowerManager.TowerRace.Poison));
    }

    [Fact]
    public void ChestsHaveTheirSizesForcedRaritiesNoGemsForGemsAndOneLegendaryAtMost()
    {
        StartAreaAt(21);
        // 40 rounds of draws, each with every card's copies reset to 0.
        for (int i = 0; i < 40; i++)
        {
            // Each chest for a player who holds no copies: a card held up to its last level is not dropped.
            foreach (CardState state in CardManager.Instance.AllCardsState.Values) state.gainedCards = 0;
            foreach (Chest.ChestType type in new[] { Chest.ChestType.Basic, Chest.ChestType.Power, Chest.ChestType.Ultra })
            {
                var cards = new Chest(type).chestCards.Select(p => (card: p.Key.GetComponent<Card>(), count: p.Value)).ToList();
                Assert.DoesNotContain(cards, c => c.card.cardType == Card.CardType.Gem);
                Assert.True(cards.Count(c => c.card.cardRarity == Card.Rarity.Legendary) <= 1);
                // Cards of the rarity the chest forces, Rare for Power and Epic for the others,
                // coins excluded.
                int forced = cards.Where(c => c.card.cardName != Name.Coin && c.card.cardRarity == (type == Chest.ChestType.Power ? Card.Rarity.Rare : Card.Rarity.Epic)).Sum(c => c.count);
                if (type == Chest.ChestType.Basic)
                {
                    // A Basic chest without a coin holds 15 cards; one with a coin is not counted
                    // here.
                    if (!cards.Any(c => c.card.cardName == Name.Coin)) Assert.Equal(15, Cards(cards));
                    continue;
                }
                // Power: the Rare coin first, then at least one Rare card; Ultra: the Epic coin, then two Epic cards.
                Assert.Equal(type == Chest.ChestType.Power ? 27 : 44, Cards(cards));
                Assert.Contains(cards, c => c.card.cardName == Name.Coin && c.card.cardRarity == (type == Chest.ChestType.Power ? Card.Rarity.Rare : Card.Rarity.Epic));
                Assert.True(forced >= (type == Chest.ChestType.Power ? 1 : 2));
            }
            var free = new Chest();
            free.FreeChest();
            var boss = new Chest();
            boss.BossChest();
            // The free chest always holds 4 cards and the boss chest 5.
            Assert.Equal(4, Cards(free.chestCards.Select(p => (p.Key.GetComponent<Card>(), p.Value)).ToList()));
            Assert.Equal(5, Cards(boss.chestCards.Select(p => (p.Key.GetComponent<Card>(), p.Value)).ToList()));
        }
    }

    [Fact]
    public void BreakCardsUpgradeByTheirRaritysTablesAndCountInTheLeaderboardPower()
    {
        StartAreaAt(21);
        var nakama = Object.FindObjectOfType<NakamaManager>();
        // Unlocking BreakTower1 raises the leaderboard power by exactly that card's power.
        nakama.GetUserScore(out _, out int before);
        State(Name.BreakTower1).isLocked = false;
        nakama.GetUserScore(out _, out int after);
        Assert.Equal(TowerManager.Instance.GetPower(Name.BreakTower1), after - before);

        Commands.Call("MasterCanvasUIManager.UnlockAllCards");
        OpenChest();
        // 299 coins leave BreakTower2 at level 1; the 300th coin lets the upgrade to 2 through.
        GameManager.Instance.CoinAmount = 299;
        OpenCard(Name.BreakTower2);
        Commands.Tap("TowerCardPropertiesPopup", 0);
        Assert.Equal(1, State(Name.BreakTower2).upgradeLevel);
        GameManager.Instance.AddCoin(1, "Test", "Test");
        Commands.Tap("TowerCardPropertiesPopup", 0);
        Assert.Equal(2, State(Name.BreakTower2).upgradeLevel);
        Assert.Equal(9998, State(Name.BreakTower2).gainedCards);

        // A legendary card stops at level 10: the upgrade button goes.
        GameManager.Instance.AddCoin(100000, "Test", "Test");
        UIPopup popup = OpenCard(Name.BreakTower4);
        // Up to 12 taps while the upgrade button is shown; the legendary card stops at level 10
        // and is marked at its last upgrade.
        for (int i = 0; i < 12 && popup.Data.Buttons[0].gameObject.activeSelf; i++) Commands.Tap("TowerCardPropertiesPopup", 0);
        Assert.Equal(10, State(Name.BreakTower4).upgradeLevel);
        Assert.True(State(Name.BreakTower4).isMaxUpgrade);
    }
}
