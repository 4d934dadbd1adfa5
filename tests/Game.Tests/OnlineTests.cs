// The online jobs (start-up config, daily reward, leaderboard) against the outside servers' stand-in started in-process on
// a free port, and the same jobs without them.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Doozy.Engine.UI;
using UnityEngine;
using Xunit;

/// <summary>
/// Implements IDisposable so each test stops its servers and removes the second player's data
/// directory.
/// </summary>
public class OnlineTests : Play, IDisposable
{
    /// <summary>
    /// Set only by Online; tests that stay offline leave it null.
    /// </summary>
    Servers servers;

    void Online()
    {
        // Starts the servers in-process, then maps each of the three host names to their port
        // through GAME_HOSTS as comma-separated name=host:port entries; it must run before the
        // game starts.
        servers = Servers.Start();
        string at = "=127.0.0.1:" + servers.Port;
        Environment.SetEnvironmentVariable("GAME_HOSTS", "api.gameconfig.example" + at + ",api.time-service.example" + at + ",www.google.com" + at);
    }

    static bool Shows(string popup) { return UIPopup.VisiblePopups.Any(p => p.PopupName == popup); }

    /// <summary>Runs frames in real time: the Nakama calls answer on the clock, their awaits resume on a frame.</summary>
    static void Await(Func<bool> condition)
    {
        // Unlike Run, this waits on the wall clock: each step runs one frame then sleeps 10 ms,
        // failing after 30 seconds.
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 30, "timed out");
            EngineLoop.Frame(Program.FrameTime);
            System.Threading.Thread.Sleep(10);
        }
    }

    static LeaderboardPopup Leaderboard()
    {
        // Returns once the loading image is hidden, that is after the rows or the failure text are
        // in place.
        Commands.Call("UIManager.ShowLeaderboardPopup");
        LeaderboardPopup popup = UnityEngine.Object.FindObjectOfType<LeaderboardPopup>();
        Await(() => !popup.loadingImage.activeSelf);
        return popup;
    }

    static int Power()
    {
        NakamaManager.Instance.GetUserScore(out int score, out int power);
        return power;
    }

    static string[] Rows(Transform list)
    {
        // Each row reads as name without the Clone suffix, rank and score, for example
        // "LeaderboardRow 2 150".
        return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).GetComponent<LeaderboardRow>())
            .Select(r => r.name.Replace("(Clone)", "") + " " + r.rowNumber.text + " " + r.score.text).ToArray();
    }

    [Fact]
    public void StartUpStoresTheConfigAndAskedVersionShowsTheUpdatePopup()
    {
        Online();
        Start();
        RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "_Map", 30);
        // Start-up stores the server address, the mandatory ad interval of 180 and the ad reward
        // interval of 3600.
        Assert.Equal("127.0.0.1:" + servers.Port, PlayerPrefsManager.Instance.NakamaServerIP + ":" + PlayerPrefsManager.Instance.NakamaServerPort);
        Assert.Equal(180, PlayerPrefsManager.Instance.MandatoryAdInterval);
        Assert.Equal(3600, PlayerPrefsManager.Instance.AdRewardInterval);

        // Asking for a version one above the game's own shows UpdatePopup; its button opens the
        // store link and the game returns to the Loader scene after 3 seconds.
        servers.Config["MandatoryUpdateVersion"] = PlayerPrefsManager.VERSON_CODE + 1;
        Start();
        RunUntil(() => Shows("UpdatePopup"), 30);
        Commands.Tap("UpdatePopup", 0);
        Assert.Contains(Log, l => l.Contains("OpenURL bazaar://details?id="));
        Run(3);
        Assert.Equal("Loader", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FromLevel19TheDailyRewardIsClaimedOnceADay()
    {
        Online();
        StartAreaAt(19);
        RunUntil(() => Shows("DailyRewardPopup"), 30);
        int coins = GameManager.Instance.CoinAmount, gems = GameManager.Instance.GemAmount;
        Run(0.1f);
        Commands.Tap("DailyRewardPopup", 0);
        RunUntil(() => Shows("ClaimedDailyRewardPopup"));
        Commands.Tap("ClaimedDailyRewardPopup", 0);
        // The first day pays 100 coins.
        Assert.Equal(coins + 100, GameManager.Instance.CoinAmount);
        // The daily rewards asset's claim adds the day's prize to its stored reward.
        Commands.Call("DailyRewards.ClaimPrize", "4");
        Assert.Equal(300, PlayerPrefs.GetInt("MY_REWARD_KEY"));

        // Again the same day: the pop-up offers only "received".
        Commands.Call("UIManager.OpenDailyRewardPanel");
        Run(0.1f);
        DailyRewardPopup daily = UnityEngine.Object.FindObjectOfType<DailyRewardPopup>();
        // The same day the claim button is hidden and tapping button 0 pays nothing.
        Assert.False(daily.claimButton.gameObject.activeSelf);
        Commands.Tap("DailyRewardPopup", 0);
        Assert.False(Shows("ClaimedDailyRewardPopup"));
        Assert.Equal(coins + 100, GameManager.Instance.CoinAmount);

        // The next day: day 2 (10 gems).
        PlayerPrefsManager.Instance.LastDailyRewardClaimedTimestamp -= 24 * 60 * 60;
        Quit();
        StartArea();
        RunUntil(() => Shows("DailyRewardPopup"), 30);
        Assert.Equal(2, DailyRewardManager.instance.nextAvailableRewardDay);
        Run(0.1f);
        Commands.Tap("DailyRewardPopup", 0);
        RunUntil(() => Shows("ClaimedDailyRewardPopup"));
        Commands.Tap("ClaimedDailyRewardPopup", 0);
        Assert.Equal(gems + 10, GameManager.Instance.GemAmount);
    }

    [Fact]
    public void LeaderboardWritesAndRanksTwoPlayersAndABlockedPlayerScoresOne()
    {
        Online();
        StartAreaAt(12);
        // The expected score is 120 at level 12, plus the card power.
        int scoreA = 120 + Power();
        LeaderboardPopup popup = Leaderboard();
        Assert.Equal(new[] { "LeaderboardUserRow 1 " + scoreA }, Rows(popup.currentAreaListTransform));
        Assert.Equal(new[] { "LeaderboardUserRow 1 " + scoreA }, Rows(popup.globalListTransform));
        Quit();

        // A second player (another device) further on.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir + "-b");
        StartAreaAt(15);
        int scoreB = 150 + Power();
        popup = Leaderboard();
        string[] both = { "LeaderboardUserRow 1 " + scoreB, "LeaderboardRow 2 " + scoreA };
        Assert.Equal(both, Rows(popup.currentAreaListTransform));
        Assert.Equal(both, Rows(popup.globalListTransform));
        popup.GetComponent<UIPopup>().Hide();
        Run(0.1f);

        // The server marks the second player blocked: the next showing writes score 1.
        string username = NakamaManager.Instance.Username;
        servers.SetMetadata(username, "{\"Status\":\"Block\"}");
        Leaderboard();
        // Waits until both the Tops and Area1 boards hold score 1 for the blocked user, then the
        // block flag is stored.
        Await(() => servers.Board("Tops").Contains((username, 1)) && servers.Board("Area1").Contains((username, 1)));
        Assert.True(PlayerPrefsManager.Instance.IsUserBlocked);
    }

    [Fact]
    public void WithoutServersTheMapLoadsTheLeaderboardFailsAndNoDailyReward()
    {
        // A device that stored the server address earlier; the server is not running now.
        PlayerPrefs.SetString("NSIP", "127.0.0.1");
        PlayerPrefs.SetInt("NSPort", 9);
        StartAreaAt(19);
        Assert.Contains(Log, l => l.Contains("Connection Failed"));
        Run(3);
        Assert.False(Shows("DailyRewardPopup"));
        LeaderboardPopup popup = Leaderboard();
        Assert.True(popup.connectFailedText.gameObject.activeSelf);
        Assert.Equal(I2.Loc.ScriptLocalization.No_internet_access, popup.connectFailedText.text);
    }

    public new void Dispose()
    {
        // Servers stop first; a missing second directory throws a subclass of IOException, which
        // is ignored.
        servers?.Dispose();
        base.Dispose();
        try { Directory.Delete(DataDir + "-b", true); } catch (IOException) { }
    }
}
