/*
 * Each test boots the game from scratch and drives the settings pop-up, the name change, rate-us
 * and quit prompts, saving across a restart, and small effects, using taps, named commands and
 * frames. It then checks screen text, log lines, audio sources and saved values. Online tests
 * point one host at a local Servers instance through GAME_HOSTS before booting, and dispose it at
 * the end. A restart is Quit followed by StartArea in the same data folder, so it shows what the
 * game wrote there. Pop-up buttons are tapped by index, so the assertions depend on each pop-up's
 * button order.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Doozy.Engine.UI;
using I2.Loc;
using RTLTMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Settings, change name, rate us, exit, saving and the small pieces, from the start.</summary>
public class SettingsTests : Play
{
    /// <summary>
    /// True while any visible pop-up has that PopupName.
    /// </summary>
    static bool Shows(string popup) { return UIPopup.VisiblePopups.Any(p => p.PopupName == popup); }

    /// <summary>
    /// Looks the pop-up up on each call, so it yields null once no SettingsPopup is in the scene.
    /// </summary>
    static SettingsPopup Settings() { return UnityEngine.Object.FindObjectOfType<SettingsPopup>(); }

    /// <summary>Sends the given host to the servers' stand-in (the others stay unreachable).</summary>
    static Servers Online(string host)
    {
        // Overwrites the whole GAME_HOSTS value set by the base constructor with this single
        // mapping. It must be set before the test boots so that the game reads it at start. The
        // caller disposes the returned instance with using.
        Servers servers = Servers.Start();
        Environment.SetEnvironmentVariable("GAME_HOSTS", host + "=127.0.0.1:" + servers.Port);
        return servers;
    }

    [Fact]
    public void SettingsShowTheTogglesAndNameAndMusicAndSoundOffMuteAndStayOffAfterARestart()
    {
        StartArea();
        Commands.Call("UIManager.ShowSettingsPopup");
        // Both toggles start in their on state, the name is the guest one and music is playing.
        Assert.True(Settings().musicOn.gameObject.activeSelf && Settings().soundOn.gameObject.activeSelf);
        Assert.Contains("Username: " + ScriptLocalization.Guest, Commands.Screen());
        Assert.False(AudioManager.Instance.musicAudioSource.mute);

        // Button 0 is the music toggle: it mutes only the music source and leaves the mid source
        // playing. Button 1 then mutes both the mid and high sources.
        Commands.Tap("SettingsPopup", 0);
        Assert.True(AudioManager.Instance.musicAudioSource.mute);
        Assert.False(AudioManager.Instance.midAudioSource.mute);
        Assert.True(Settings().musicOff.gameObject.activeSelf && !Settings().musicOn.gameObject.activeSelf);
        Commands.Tap("SettingsPopup", 1);
        Assert.True(AudioManager.Instance.midAudioSource.mute && AudioManager.Instance.highAudioSource.mute);
        Assert.Contains("Icon: Sound off", Commands.Screen());
        Quit();

        // After the restart both mutes are already applied before the pop-up opens, so they were
        // saved and are reloaded at start.
        StartArea();
        Assert.True(AudioManager.Instance.musicAudioSource.mute && AudioManager.Instance.highAudioSource.mute);
        Commands.Call("UIManager.ShowSettingsPopup");
        Assert.True(Settings().musicOff.gameObject.activeSelf && Settings().soundOff.gameObject.activeSelf);
    }

    [Fact]
    public void TheTypedNameIsStoredShownInSettingsAndCarriedByTheLeaderboardMetadata()
    {
        using Servers servers = Online("api.gameconfig.example");
        StartArea();
        Commands.Call("UIManager.ShowSettingsPopup");
        // Button 2 opens the name pop-up. Its button 0 confirms the typed name, which closes the
        // pop-up and updates both the stored name and the settings label.
        Commands.Tap("SettingsPopup", 2);
        Commands.Type("Alice B");
        Commands.Tap("ChangeNamePopup", 0);
        Assert.False(Shows("ChangeNamePopup"));
        Assert.Equal("Alice B", PlayerPrefsManager.Instance.PlayerUsername);
        Assert.Equal("Alice B", Settings().username.text);

        // Button 3 closes the settings pop-up before the leaderboard opens.
        Commands.Tap("SettingsPopup", 3);
        Commands.Call("UIManager.ShowLeaderboardPopup");
        LeaderboardPopup board = UnityEngine.Object.FindObjectOfType<LeaderboardPopup>();
        // The Nakama calls answer in real time; their awaits resume on the frames.
        var clock = Stopwatch.StartNew();
        // Frames and short sleeps alternate until the loading image hides, bounded by 30 s of wall
        // time rather than game time.
        while (board.loadingImage.activeSelf && clock.Elapsed.TotalSeconds < 30) { Run(0.02f); System.Threading.Thread.Sleep(5); }
        // Single fails unless the board holds exactly one row: the player, ranked first, under the
        // new name.
        LeaderboardRow row = board.globalListTransform.GetComponentsInChildren<LeaderboardRow>().Single();
        Assert.Equal("1", row.rowNumber.text);
        Assert.Equal("Alice B", row.playerUsername.text);
    }

    [Fact]
    public void PastLevel20OnlineRateUsShowsOnceAndYesOpensTheStoreForTheMarket()
    {
        // Only the connectivity check is answered: no daily reward pop-up (time service) queues before it.
        using Servers servers = Online("www.google.com");
        // Level 21 is past the threshold of 20, and the pop-up must appear within 10 s.
        StartAreaAt(21);
        RunUntil(() => Shows("RateUsPopup"), 10);
        Run(0.1f);
        // Button 0 is Yes: the log shows the rating intent for this app, the market link and a
        // design event carrying the level, 21.
        Commands.Tap("RateUsPopup", 0);
        Assert.Contains("[CafeIntent] Rate " + Application.identifier, Log);
        Assert.Contains("[Application] OpenURL bazaar://details?id=" + Application.identifier, Log);
        Assert.Contains(Log, l => l.Contains("Design RateUs:Yes 21"));
        Quit();

        // Three seconds after the restart the pop-up has still not shown, so the answer was saved.
        StartArea();
        Run(3);
        Assert.False(Shows("RateUsPopup"));
    }

    [Fact]
    public void RateUsNoOnlyLogsTheEvent()
    {
        using Servers servers = Online("www.google.com");
        StartAreaAt(21);
        RunUntil(() => Shows("RateUsPopup"), 10);
        Run(0.1f);
        // Button 1 is No: the pop-up closes and only the design event is logged, with no URL
        // opened.
        Commands.Tap("RateUsPopup", 1);
        Assert.False(Shows("RateUsPopup"));
        Assert.Contains(Log, l => l.Contains("Design RateUs:No 21"));
        Assert.DoesNotContain(Log, l => l.Contains("OpenURL"));
    }

    [Fact]
    public void EscapeOnTheMainViewWithNoPopupAsksToQuitNoClosesYesQuits()
    {
        StartArea();
        Commands.Call("UIManager.ShowSettingsPopup");
        // With the settings pop-up open, Escape does not ask to quit.
        Input.PressKey(KeyCode.Escape);
        Run(0.1f);
        Assert.False(Shows("YesNoPopup"));
        Commands.Tap("SettingsPopup", 3);

        // With no pop-up open, Escape shows the quit prompt and pauses play. Button 0 closes it
        // and resumes play.
        Input.PressKey(KeyCode.Escape);
        Run(0.1f);
        Assert.True(Shows("YesNoPopup"));
        Assert.True(GameManager.Instance.IsPlayPaused);
        Commands.Tap("YesNoPopup", 0);
        Assert.False(Shows("YesNoPopup"));
        Assert.False(GameManager.Instance.IsPlayPaused);

        Input.PressKey(KeyCode.Escape);
        Run(0.1f);
        // Button 1 quits, which shows up as the logged quit call.
        Commands.Tap("YesNoPopup", 1);
        Assert.Contains("[Application] Quit", Log);
    }

    /// <summary>
    /// Joins gems, coins, the 2x energy end time, the last free chest time, each card's gained
    /// count and upgrade level, the number of merge slots with an enabled drop handler, and each
    /// offer's started flag and end time into one string. A single equality then compares the whole
    /// saved state before and after a restart.
    /// </summary>
    static string Saved()
    {
        Transform merge = GameCanvasUIManager.Instance.mergeArea;
        return GameManager.Instance.GemAmount + " " + GameManager.Instance.CoinAmount + " " + PlayerPrefsManager.Instance.Energy2xEndTimestamp
            + " " + PlayerPrefsManager.Instance.LastOpenFreeChestTimestamp
            + " " + string.Join(",", CardManager.Instance.AllCardsState.Select(c => c.Value.gainedCards + "/" + c.Value.upgradeLevel))
            + " " + Enumerable.Range(0, merge.childCount).Count(i => merge.GetChild(i).GetComponent<UITowerDropHandler>().enabled)
            + " " + string.Join(",", SpecialOfferManager.Instance.specialOfferList.Select(o => o.Started + "/" + o.EndTimestamp));
    }

    [Fact]
    public void AfterQuitANewStartRestoresCurrenciesBoostersFreeChestCardsSlotsAndOffers()
    {
        StartAreaAt(22);
        // The area offer that starts at level 22 goes on running behind its closed pop-up.
        Commands.Tap("SpecialOfferPopup", 1);
        GameManager.Instance.AddGem(300, "Test", "Test");
        // Buys 2x energy with the added gems, trades gems for coins, upgrades the tower spot card
        // with two added cards and opens a free chest, so every part of Saved holds a changed
        // value.
        Commands.Call("UIManager.On2xEnergyClicked");
        Commands.Tap("BoosterPopup", 1);
        MasterCanvasUIManager.Instance.shopViewButton.Press();
        Commands.Call("ShopManager.ConvertGemToCoin1");
        MasterCanvasUIManager.Instance.cardsViewButton.Press();
        Run(0.1f);
        Card spot = MasterCanvasUIManager.Instance.cardsViewScrollRect.content.Find("TowerSpot").GetComponent<Card>();
        spot.AddCard(2);
        spot.GetComponent<UIButton>().Press();
        Commands.Tap("OtherCardPropertiesPopup", 0);
        Commands.Call("ShopManager.OnFreeChestButtonClick");
        Commands.Call("MasterCanvasUIManager.ExecuteOpenChestButtonClick");
        Run(1);
        // Checks that the purchases took effect before the snapshot, so the restart comparison is
        // not between two sets of defaults.
        Assert.True(GameManager.Instance.CoinAmount >= 800 && CardManager.Instance.AllCardsState[Card.CardName.TowerSpot].upgradeLevel == 2);
        Assert.True(UIManager.Instance.energy2xTimeRemaining > 0 && SpecialOfferManager.Instance.specialOfferList.Any(o => o.Started));
        string saved = Saved();
        Quit();

        StartArea();
        // Besides the stored values, the restart must reapply the energy multiplier and resume the
        // free chest countdown, which must lie between 14000 and 14400.
        Assert.Equal(saved, Saved());
        Assert.Equal(PlayerPrefsManager.Energy2xFactor, GameManager.Instance.EnergyMultiplier);
        Assert.InRange(UIManager.Instance.freeChestTimeRemaining, 14000, 14400);
    }

    [Fact]
    public void ANotifyTextRisesAndFadesAndAFailedLevelShakesTheCamera()
    {
        StartAreaAt(3);
        Commands.Call("UIManager.OnAttack2xLockButtonClicked");
        // Pressing the locked 2x attack button creates a text naming unlock level 18. Single fails
        // if no text or several texts match.
        RTLTextMeshPro text = UnityEngine.Object.FindObjectsOfType<RTLTextMeshPro>().Single(t => t.text == ScriptLocalization.Unlock_in_level + " 18");
        PopupText notify = text.GetComponent<PopupText>();
        float y = notify.transform.position.y;
        // Once its alpha drops below 1 the text must also have risen. Within another second it is
        // destroyed, which Unity's == reports as null.
        RunUntil(() => text.color.a < 1, 2);
        Assert.True(notify.transform.position.y > y);
        RunUntil(() => notify == null, 1);

        Transform camera = Camera.main.transform;
        // With no towers, level 3 fails within 120 s. The first camera offset marks the shake, and
        // 0.5 s later the camera is back at zero.
        RunUntil(() => camera.localPosition != Vector3.zero, 120);
        Assert.Contains(Log, l => l.Contains("Progression Fail Level 3"));
        Run(0.5f);
        Assert.Equal(Vector3.zero, camera.localPosition);
    }

    [Fact]
    public void TheCameraFitsATallerScreenTheGameSetsItsResolutionAndTheLoaderSpinsAndFades()
    {
        // A 1080 x 2400 screen gives an orthographic size of 6 at boot, compared to three
        // decimals. After a frame the game has set the height to 1920, and on the map the size is
        // 5.
        Screen.SetResolution(1080, 2400, true);
        Start();
        Assert.Equal(6f, Camera.main.orthographicSize, 3);
        Run(0.1f);
        Assert.Equal(1920, Screen.height);
        RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "_Map", 30);
        Assert.Equal(5f, Camera.main.orthographicSize);
        // During the load the spinner has a nonzero rotation and the fader is up. By 0.6 s later
        // the fader is hidden.
        Assert.NotEqual(0f, LevelManager.Instance.splashImage.transform.Find("Spinner").eulerAngles.z);
        Assert.True(LevelManager.Instance.sceneFaderPanel.activeSelf);
        Run(0.6f);
        Assert.False(LevelManager.Instance.sceneFaderPanel.activeSelf);
    }

    [Fact]
    public void EnergyPickupsFlyToTheCounterHoldingATowerShowsTheTrashAndAToastFades()
    {
        StartAreaAt(21);
        Commands.Call("MasterCanvasUIManager.SpawnEnergyEffect");
        AudioSource effects = AudioManager.Instance.midAudioSource;
        // Waits for eight plays of the collect sound on the mid source, after which none of the
        // flying pickups remain.
        RunUntil(() => effects.played.Count(c => c == AudioManager.Instance.addToEnergy) == 8, 10);
        Assert.Null(GameObject.Find("CollectEnergy(Clone)"));

        // CreateTower puts a tower in merge slot 0. A pointer down on it shows the trash, and a
        // pointer up hides it again.
        Commands.Call("GameManager.CreateTower");
        var pointer = new PointerEventData(EventSystem.current);
        ExecuteEvents.Execute(TowerIn("merge/0").gameObject, pointer, ExecuteEvents.pointerDownHandler);
        Assert.True(GameCanvasUIManager.Instance.trashGameObject.activeSelf);
        ExecuteEvents.Execute(TowerIn("merge/0").gameObject, pointer, ExecuteEvents.pointerUpHandler);
        Assert.False(GameCanvasUIManager.Instance.trashGameObject.activeSelf);

        Commands.Call("Toast.ShowToast", "Saved", "1");
        Toast toast = UnityEngine.Object.FindObjectOfType<Toast>();
        Assert.Equal("Saved", toast.txt.text);
        // After 1.1 s the toast has begun to fade, and by 1.3 s its text is hidden.
        Run(1.1f);
        Assert.True(toast.txt.color.a < 1);
        Run(0.2f);
        Assert.False(toast.txt.gameObject.activeSelf);
    }

    [Fact]
    public void TheShieldEnemyIntroPlaysItsAttacksThenShowsItsCloseButton()
    {
        // At level 351 in area 6 the intro opens within 10 s with no buttons. It plays Attack on
        // its towers and then gains exactly one button, which closes it.
        StartAreaAt(351, 6);
        RunUntil(() => Shows("ShieldEnemyIntroPopup"), 10);
        ShieldEnemyIntroPopup intro = UnityEngine.Object.FindObjectOfType<ShieldEnemyIntroPopup>();
        Assert.Empty(intro.GetComponent<UIPopup>().GetButtons());
        RunUntil(() => intro.tower3.GetComponent<Animator>().triggers.Contains("Attack"), 2);
        Assert.Contains("Attack", intro.tower1.GetComponent<Animator>().triggers);
        RunUntil(() => intro.GetComponent<UIPopup>().GetButtons().Count == 1, 1);
        Commands.Tap("ShieldEnemyIntroPopup", 0);
        Assert.False(Shows("ShieldEnemyIntroPopup"));
    }

    [Fact]
    public void TheFirstFailedBossShowsTheTappingHandOnFightBoss()
    {
        StartAreaAt(4);
        GameObject hand = TutorialManager.Instance.fightBossTutorial;
        // The hand is hidden when level 4 starts and appears once the boss fight fails, within 120
        // s. Pressing the fight boss button hides it.
        Assert.False(hand.activeSelf);
        RunUntil(() => hand.activeInHierarchy, 120);
        Run(0.1f);
        Assert.Contains("TapDown", hand.GetComponent<Animator>().triggers);
        MasterCanvasUIManager.Instance.fightBossButton.Press();
        Assert.False(hand.activeSelf);
    }
}
