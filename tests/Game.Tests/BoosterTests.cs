/*
 * Each test starts an area at a level through Play's helpers, drives boosters, ads, offers and
 * pop-ups by calling UI handlers and tapping pop-up buttons by index, then checks GameManager,
 * UIManager and PlayerPrefsManager state. WatchAd knows an ad has finished by comparing the count
 * of "ResponseID" log lines before and after its tap. Some tests write PlayerPrefs keys before
 * StartAreaAt, so those values are in place when the area starts. Gem options are tested by adding
 * exactly Price gems, so a purchase that charges once leaves the balance at 0.
 */
using System.Linq;
using Doozy.Engine.UI;
using UnityEngine;
using Xunit;

/// <summary>Boosters, rewarded ads, in-play offers, the idle reward and the interstitial, from the start.</summary>
public class BoosterTests : Play
{
    static GameManager Gm => GameManager.Instance;
    static UIManager UI => UIManager.Instance;
    /// <summary>
    /// The gem cost of one booster purchase. Tests add exactly this much so a single charge brings
    /// GemAmount to 0 and a double charge would go below it.
    /// </summary>
    static int Price => PlayerPrefsManager.Instance.BoosterGemPrice;

    /// <summary>
    /// Matches by pop-up name among Doozy's currently visible pop-ups, so several pop-ups of
    /// different names can be open at once.
    /// </summary>
    static bool Visible(string popup) { return UIPopup.VisiblePopups.Any(p => p.PopupName == popup); }

    /// <summary>Taps an ad button and lets the ad play to its end (its reward, then the next ad is loaded).</summary>
    void WatchAd(string popup, int button)
    {
        // The count is taken before the tap so the wait ends on a ResponseID line from this ad,
        // not on one already in the log; the second RunUntil argument bounds the wait.
        int shown = Log.Count(l => l.StartsWith("ResponseID"));
        Commands.Tap(popup, button);
        RunUntil(() => Log.Count(l => l.StartsWith("ResponseID")) > shown, 5);
    }

    /// <summary>From level 22 an offer pop-up greets the player first: it is closed.</summary>
    void StartPastTheOffer(int level)
    {
        StartAreaAt(level);
        // Button 1 closes the offer; below the level where the offer appears nothing is visible
        // and the tap is skipped.
        if (Visible("SpecialOfferPopup")) Commands.Tap("SpecialOfferPopup", 1);
    }

    [Fact]
    public void AnAdGivesAQuarterGemsAnHourAndAFullBoosterRefuses()
    {
        // The ad gives 900 seconds of 2x energy; InRange 895 to 900 leaves room for the frames
        // that ran while the ad played.
        StartAreaAt(17);
        Gm.AddGem(Price, "Test", "Test");
        Commands.Call("UIManager.On2xEnergyClicked");
        WatchAd("BoosterPopup", 0);
        Assert.InRange(UI.energy2xTimeRemaining, 895, 900);
        Assert.Equal(2, Gm.EnergyMultiplier);

        // The gem option adds 3600 to whatever is left, for example 898 becomes 4498, and spends
        // the Price gems added above, leaving 0.
        int left = UI.energy2xTimeRemaining;
        Commands.Tap("BoosterPopup", 1);
        Assert.Equal(left + 3600, UI.energy2xTimeRemaining);
        Assert.Equal(0, Gm.GemAmount);

        // Button 2 closes the pop-up; with the timer now above its cap, a further click opens no
        // BoosterPopup.
        Commands.Tap("BoosterPopup", 2);
        Commands.Call("UIManager.On2xEnergyClicked");
        Assert.False(Visible("BoosterPopup"));
    }

    [Fact]
    public void EveryFifthCountedAdPaysFiftyGemsThenAdsDoNotCountDuringTheCooldown()
    {
        // A2xAP starts at 3: the first counted ad makes 4, the second makes the fifth and pays 50
        // gems.
        PlayerPrefs.SetInt("A2xFT", 0);
        PlayerPrefs.SetInt("A2xAP", 3);
        StartAreaAt(17);
        Commands.Call("UIManager.On2xAttackClicked");
        WatchAd("BoosterPopup", 0);
        Assert.Equal(4, PlayerPrefsManager.Instance.Attack2xAdProgress);
        Assert.Equal(0, Gm.GemAmount);

        // The fifth ad resets progress to 0, shows the gem message and starts a cooldown whose end
        // timestamp lies ahead of now.
        WatchAd("BoosterPopup", 0);
        Assert.Equal(0, PlayerPrefsManager.Instance.Attack2xAdProgress);
        Assert.Equal(50, Gm.GemAmount);
        Assert.True(Visible("IconMessagePopup"));
        Assert.True(PlayerPrefsManager.Instance.Attack2xAdRewardEndTimestamp > UIHelper.GetCurrentTimestamp());

        // During the cooldown the ad still adds its time but not its count: three ads of 900
        // seconds give about 2700, minus elapsed frames, with gems still 50.
        WatchAd("BoosterPopup", 0);
        Assert.Equal(0, PlayerPrefsManager.Instance.Attack2xAdProgress);
        Assert.Equal(50, Gm.GemAmount);
        Assert.InRange(UI.attack2xTimeRemaining, 2690, 2700);
    }

    [Fact]
    public void TheFreeBoosterWorksOnceAndTheEffectEndsWithItsTimer()
    {
        StartAreaAt(17);
        Commands.Call("UIManager.On2xAttackClicked");
        // The free option gives 297 seconds and raises SpeedMultiplier to 1.5.
        Commands.Tap("BoosterPopup", 0);
        Assert.Equal(297, UI.attack2xTimeRemaining);
        Assert.Equal(1.5f, Gm.SpeedMultiplier);
        Commands.Tap("BoosterPopup", 2);

        Commands.Call("UIManager.On2xAttackClicked");
        // Reopening the pop-up shows the free button hidden, so it can be used only once.
        Assert.False(UIPopup.VisiblePopups.Single().GetComponent<BoosterPopup>().freeBoosterBtn.gameObject.activeSelf);
        Commands.Tap("BoosterPopup", 2);

        // After 10 seconds the timer reads 286 to 288 and its image is shown; after another 290 it
        // has run out, the speed is back to 1 and the image is hidden.
        Run(10);
        Assert.InRange(UI.attack2xTimeRemaining, 286, 288);
        Assert.True(MasterCanvasUIManager.Instance.attack2xTimerImage.gameObject.activeInHierarchy);
        Run(290);
        Assert.Equal(0, UI.attack2xTimeRemaining);
        Assert.Equal(1f, Gm.SpeedMultiplier);
        Assert.False(MasterCanvasUIManager.Instance.attack2xTimerImage.gameObject.activeInHierarchy);
    }

    [Fact]
    public void AutoMergeFromLevel25MergesEqualTowersByItself()
    {
        StartPastTheOffer(25);
        Commands.Call("UIManager.OnAutoMergeClicked");
        // Button 0 turns auto merge on at level 25; button 2 closes the pop-up.
        Commands.Tap("BoosterPopup", 0);
        Commands.Tap("BoosterPopup", 2);
        Assert.True(Gm.AutoMerge);
        // 1000 energy pays for the six towers; after 3 seconds at least one of merge slots 0 to 5
        // holds a merge-level-2 tower, made without any drag.
        Gm.AddEnergy(1000, false);
        for (int i = 0; i < 6; i++) Commands.Call("GameManager.CreateTower");
        Run(3);
        Assert.Contains(Enumerable.Range(0, 6).Select(i => TowerIn("merge/" + i)), t => t != null && t.MergeLevel == 2);
    }

    /// <summary>
    /// Snapshot of the spawned enemies' Enemy components; it is retaken when the spawned list may
    /// have changed.
    /// </summary>
    Enemy[] Enemies() { return EnemySpawner.Instance.spawnedEnemies.Select(e => e.GetComponent<Enemy>()).ToArray(); }

    [Fact]
    public void FireBoosterComesChargedOnceThenAnAdChargesItAndItDamagesEveryEnemy()
    {
        StartPastTheOffer(33);
        RunUntil(() => EnemySpawner.Instance.spawnedEnemies.Count > 2);
        Enemy[] enemies = Enemies();
        // Health is recorded before the clicks so each drop can be compared enemy by enemy.
        double[] health = enemies.Select(e => e.RemainingHealth).ToArray();
        // At level 33 the ice click leaves every enemy's health as it was.
        Commands.Call("UIManager.OnIceBoosterButtonClicked");
        Assert.Equal(health, enemies.Select(e => e.RemainingHealth));
        // The fire booster starts charged: one click spends the charge and every recorded enemy
        // loses health at once.
        Commands.Call("UIManager.OnFireBoosterButtonClicked");
        Assert.False(PlayerPrefsManager.Instance.IsFireBoosterActive);
        // The hit lands at once, before the first poison tick.
        Assert.All(enemies.Select((e, i) => e.RemainingHealth < health[i]), Assert.True);

        // With the charge spent, the click plays an ad that charges it again within 5 seconds;
        // enemies are recaptured because more may have spawned meanwhile.
        Commands.Call("UIManager.OnFireBoosterButtonClicked");
        RunUntil(() => PlayerPrefsManager.Instance.IsFireBoosterActive, 5);
        enemies = Enemies();
        health = enemies.Select(e => e.RemainingHealth).ToArray();
        Commands.Call("UIManager.OnFireBoosterButtonClicked");
        Assert.All(enemies.Select((e, i) => e.RemainingHealth < health[i]), Assert.True);
    }

    [Fact]
    public void IceBoosterUnlocksAt37AndAnAdChargesIt()
    {
        // The ice booster key is cleared so the first click charges it by ad rather than firing
        // it.
        PlayerPrefs.SetInt("IceBooster", 0);
        StartPastTheOffer(37);
        RunUntil(() => EnemySpawner.Instance.spawnedEnemies.Count > 2);
        Commands.Call("UIManager.OnIceBoosterButtonClicked");
        RunUntil(() => PlayerPrefsManager.Instance.IsIceBoosterActive, 5);

        Enemy[] enemies = Enemies();
        double[] health = enemies.Select(e => e.RemainingHealth).ToArray();
        Commands.Call("UIManager.OnIceBoosterButtonClicked");
        Assert.All(enemies.Select((e, i) => e.RemainingHealth < health[i]), Assert.True);
        Assert.False(PlayerPrefsManager.Instance.IsIceBoosterActive);
    }

    [Fact]
    public void ABossFailedUnderAQuarterOfItsHealthOffersToReduceItThenFightsIt()
    {
        PlayerPrefs.SetInt("BsF8In", 1);
        StartAreaAt(16);
        Enemy boss = FirstEnemy();
        // Taking 80 percent of the remaining health leaves the boss below a quarter, which is what
        // the reduce-health offer waits for when the level fails.
        boss.Damage(boss.RemainingHealth * 0.8, TowerManager.TowerRace.SingleTarget);
        RunUntil(() => Visible("ReduceBossHealthPopup"), 120);

        // The gem option with 0 gems opens the YesNoPopup and charges nothing; its button 1 is
        // tapped before the ad button.
        Commands.Tap("ReduceBossHealthPopup", 1);
        Assert.True(Visible("YesNoPopup"));
        Assert.Equal(0, Gm.GemAmount);
        Commands.Tap("YesNoPopup", 1);

        WatchAd("ReduceBossHealthPopup", 0);
        Assert.False(Visible("ReduceBossHealthPopup"));
        // After the ad the same level 16 restarts with a boss wave and the failed-boss flag
        // cleared.
        RunUntil(() => EnemySpawner.Instance.spawnedEnemies.Count > 0, 10);
        Assert.Equal(16, Gm.CurrentLevelNumber);
        Assert.False(Gm.BossLevelFailed);
        Assert.Equal(GameManager.LevelType.Boss, FirstEnemy().enemyType);
    }

    [Fact]
    public void EveryThirdNormalFailMayOfferTheLevelFailPopupWhoseGemOptionGrantsWhatItSaysAndChargesOnce()
    {
        // A fixed random seed makes the offer appear after the third fail of level 17 and pick the
        // Attack2x type.
        Random.InitState(4);
        StartAreaAt(17);
        Gm.AddGem(Price, "Test", "Test");
        RunUntil(() => Visible("LevelFailPopup"), 200);
        Assert.Equal(3, Log.Count(l => l.Contains("Progression Fail Level 17")));
        Assert.Equal(UIManager.FailLevelSpecialOfferType.Attack2x, UI.FailLevelSpecialOffer);

        int energy = Gm.EnergyAmount;
        Commands.Tap("LevelFailPopup", 1);
        // The gem option grants 40 tower-spawner costs of energy and a full 3600 seconds of 2x
        // attack, charging Price once to leave 0 gems.
        Assert.Equal(energy + Gm.TowerSpawnerCost * 40, Gm.EnergyAmount);
        Assert.Equal(3600, UI.attack2xTimeRemaining);
        Assert.Equal(0, Gm.GemAmount);
        Assert.False(Visible("LevelFailPopup"));
    }

    /// <summary>The app goes to the background, its pause time is set back as if the given minutes had passed, and it comes back.</summary>
    void AwayFor(int minutes)
    {
        // A fresh Commands instance runs the pause and resume commands; between them the stored
        // pause time is moved back by minutes times 60 seconds, for example 60 minutes is 3600
        // seconds.
        var commands = new Commands();
        commands.Run("pause");
        PlayerPrefsManager.Instance.GamePausedTimestamp -= minutes * 60;
        commands.Run("resume");
    }

    [Fact]
    public void TimeAwayAboveLevel15GivesIdleEnergyDoubledByAnAdOrTripledForGems()
    {
        StartAreaAt(17);
        AwayFor(60);
        // Energy is read before the idle pop-up shows, since the base idle reward is granted when
        // it appears.
        int energy = Gm.EnergyAmount;
        RunUntil(() => Visible("IdlePopup"), 120);
        // For 60 minutes idle energy is TowerSpawnerCost times 100 times 60 over 1440 in integer
        // division; a cost of 10 gives 60000 / 1440 = 41.
        int idle = Gm.TowerSpawnerCost * 100 * 60 / 1440;
        Assert.Equal(energy + idle, Gm.EnergyAmount);

        // The gem option with no gems opens the YesNoPopup; the ad then adds a second idle amount,
        // 2 idle in all.
        Commands.Tap("IdlePopup", 1);
        Assert.True(Visible("YesNoPopup"));
        Commands.Tap("YesNoPopup", 1);
        WatchAd("IdlePopup", 0);
        Assert.Equal(energy + 2 * idle, Gm.EnergyAmount);
        Assert.False(Visible("IdlePopup"));

        AwayFor(60);
        Gm.AddGem(Price, "Test", "Test");
        energy = Gm.EnergyAmount;
        RunUntil(() => Visible("IdlePopup"), 120);
        Commands.Tap("IdlePopup", 1);
        // With gems, the gem option adds three more idle amounts on top of the base one, 4 idle in
        // all, and spends Price.
        Assert.Equal(energy + 4 * idle, Gm.EnergyAmount);
        Assert.Equal(0, Gm.GemAmount);
    }

    [Fact]
    public void AboveLevel16ALevelStartAfterTheMandatoryAdIntervalShowsAnInterstitial()
    {
        // MADI is set before start so the interstitial falls due shortly after the level starts,
        // not at once.
        PlayerPrefs.SetInt("MADI", 5);
        StartAreaAt(17);
        Assert.DoesNotContain(Log, l => l.Contains("Show interstitial"));
        RunUntil(() => Log.Any(l => l.Contains("Show interstitial")), 120);
        Assert.Contains("ShowMandatoryAd is true.", Log);
        RunUntil(() => !UI.showMandatoryAd, 1);
        // Once the interstitial is shown the flag clears and the interval counts down again from
        // about 5.
        Assert.InRange(UI.mandatoryAdTimeRemaining, 4, 5);
    }

    [Fact]
    public void WithTheGemsShortTheBoosterGemOptionChargesNothingAndOffersGems()
    {
        StartAreaAt(17);
        Commands.Call("UIManager.On2xEnergyClicked");
        // Without gems the gem option opens the YesNoPopup, leaves GemAmount at 0 and grants no
        // time.
        Commands.Tap("BoosterPopup", 1);
        Assert.True(Visible("YesNoPopup"));
        Assert.Equal(0, Gm.GemAmount);
        Assert.Equal(0, UI.energy2xTimeRemaining);
    }
}
