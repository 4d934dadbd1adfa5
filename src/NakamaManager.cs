/*
 * Keeps one Nakama client alive across scenes to log in by device, post and reset leaderboard
 * scores, read leaderboards and check a block flag. The other calls use _session, so
 * CheckSessionExpiration must run first to set it. Each leaderboard ID is a prefix plus an area
 * number, and a shared tops board also exists. Google International builds use their own prefixes.
 * Every write first deletes the player's records on area boards 1 to 10 and on tops, so the player
 * sits on only one area board at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using Nakama;
using System.Threading.Tasks;
using SimpleJSON;
using System.Linq;

public class NakamaManager : MonoBehaviour
{
    public static NakamaManager Instance;
    private IClient _client;
    private ISession _session;
    [HideInInspector]
    public string Username;


    string areaPreName = "Area";
    string topsPreName = "Tops" ;

    void Awake()
    {
        // The first instance is kept and outlives scene loads, and later copies destroy
        // themselves.
        if (!Instance)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }

        // Connects over plain http to the server and port saved in prefs.
        _client = new Client("http", PlayerPrefsManager.Instance.NakamaServerIP, PlayerPrefsManager.Instance.NakamaServerPort, "YOUR_SERVER_KEY");
        if ( PlayerPrefsManager.MARKET_NAME == PlayerPrefsManager.MarketName.Google_International )
        {
            areaPreName = "GPArea";
            topsPreName = "GPTops";
        }
    }

    public void GetUserScore(out int score, out int towersPower)
    {
        towersPower = CardManager.Instance.GetAllCardsPower();
        // Level 12 with 35 tower power gives 12*10+35 = 155.
        score = (GameManager.Instance.CurrentLevelNumber * 10) + towersPower;
        // Blocked users always post 1 for both values, whatever their progress.
        if( PlayerPrefsManager.Instance.IsUserBlocked)
        {
            score = 1;
            towersPower = 1;
        }
    }

    public async Task<IApiLeaderboardRecord> SendLeaderboardScore()
    {
        string leaderboardID = areaPreName + GameManager.Instance.CurrentArea.ToString() ;
        int score, towersPower;
        GetUserScore(out score, out towersPower);
        // The JSON is built by hand. Only the username goes through JsonStringLiteral, so quotes
        // in it stay escaped. TowersPower is a number, and the other values are sent as strings.
        string metadata = "{\"TowersPower\":" + towersPower.ToString()
                            + ", \"PlayerUsername\":" + JsonStringLiteral(PlayerPrefsManager.Instance.PlayerUsername)
                            + ", \"LevelNumber\":\"" + GameManager.Instance.CurrentLevelNumber.ToString() + "\""
                            + ", \"GemAmount\":\"" + GameManager.Instance.GemAmount.ToString() + "\""
                            + ", \"CoinAmount\":\"" + GameManager.Instance.CoinAmount.ToString() + "\""
                            + ", \"EnergyAmount\":\"" + GameManager.Instance.EnergyAmount.ToString() + "\"" + "}";

        // This clears all ten area boards because the player's previous area is not tracked here.
        for (int i = 1; i <= 10; i++)
        {
            await _client.DeleteLeaderboardRecordAsync(_session, areaPreName + i.ToString());
        }
        await _client.DeleteLeaderboardRecordAsync(_session, topsPreName);

        // The level number is the subscore. Only the area record is returned, and the tops write
        // result is dropped.
        IApiLeaderboardRecord record = await _client.WriteLeaderboardRecordAsync(_session, leaderboardID, score, GameManager.Instance.CurrentLevelNumber, metadata);
        await _client.WriteLeaderboardRecordAsync(_session, topsPreName, score, GameManager.Instance.CurrentLevelNumber, metadata);
        return record;
    }


    /// <summary>
    /// Clears every board and then writes score 1 and subscore 1 to area 1 and tops, the same
    /// values a blocked user posts.
    /// </summary>
    public async Task<IApiLeaderboardRecord> ResetLeaderboardScore()
    {
        string metadata = "{\"TowersPower\":" + 1.ToString()
                            + ", \"PlayerUsername\":" + JsonStringLiteral(PlayerPrefsManager.Instance.PlayerUsername)
                            + ", \"LevelNumber\":\"" + GameManager.Instance.CurrentLevelNumber.ToString() + "\""
                            + ", \"GemAmount\":\"" + GameManager.Instance.GemAmount.ToString() + "\""
                            + ", \"CoinAmount\":\"" + GameManager.Instance.CoinAmount.ToString() + "\""
                            + ", \"EnergyAmount\":\"" + GameManager.Instance.EnergyAmount.ToString() + "\"" + "}";
        for (int i = 1; i <= 10; i++)
        {
            await _client.DeleteLeaderboardRecordAsync(_session, areaPreName + i.ToString());
        }
        await _client.DeleteLeaderboardRecordAsync(_session, topsPreName);

        IApiLeaderboardRecord record = await _client.WriteLeaderboardRecordAsync(_session, areaPreName + "1", 1, 1, metadata);
        await _client.WriteLeaderboardRecordAsync(_session, topsPreName, 1, 1, metadata);
        return record;
    }


    private static string JsonStringLiteral(string value)
    {
        // A null name turns into an empty string, and the result is a quoted, escaped JSON
        // literal.
        return new JSONString(value ?? "").ToString();
    }


    public async Task<IApiLeaderboardRecordList> GetLeaderboardCurrentAreaList()
    {
         
        return await _client.ListLeaderboardRecordsAsync(_session, areaPreName + GameManager.Instance.CurrentArea.ToString(), limit: 50);
    }


    public async Task<IApiLeaderboardRecordList> GetLeaderboardTopList()
    {

        return await _client.ListLeaderboardRecordsAsync(_session, topsPreName, limit: 50);
    }

    public async Task<IApiLeaderboardRecordList> GetLeaderboardCurrentUserRecord()
    {
        // Filtering by the session's own user ID with limit 1 returns only the player's row on the
        // current area board.
        return await _client.ListLeaderboardRecordsAsync(_session, areaPreName + GameManager.Instance.CurrentArea.ToString(), new List<string> { _session.UserId }, limit: 1);
    }


    /// <summary>
    /// Returns true when the stored session is still valid. Otherwise it logs in with the device
    /// ID, creating the account if needed. False means a fresh session was made, not that the call
    /// failed.
    /// </summary>
    public async Task<bool> CheckSessionExpiration()
    {
        if (_session != null)
        {
            if (!_session.IsExpired)
            {
                Debug.Log("jordan: Session is not expired : " + _session);
                Debug.Log("jordan: Session create time: " + _session.CreateTime);
                Debug.Log("jordan: Session expire time: " + _session.ExpireTime);
                return true;
            }
        }

        string deviceID = SystemInfo.deviceUniqueIdentifier;
        _session = await _client.AuthenticateDeviceAsync(deviceID, create: true);
        // The new token and username are saved so other code can read them.
        PlayerPrefsManager.Instance.NakamaAuthToken = _session.AuthToken;
        Username = _session.Username;
        Debug.Log("jordan: Session expired. New session created: " + _session);
        return false;
    }

    public async Task<bool> IsUserBlocked()
    {
        var account = await _client.GetUsersAsync(_session, new List<string> { _session.UserId });
        var user = account.Users.FirstOrDefault();

        string metadataString = "";

        // An unknown user leaves the metadata string empty.
        if (user is object)
        {
            metadataString = user.Metadata;
            
        }
        JSONNode metadata = null;
        try
        {
            metadata = JSON.Parse(metadataString);
        }
        catch (System.Exception)
        {
            Debug.Log("Jordan: Exception on parsing json");
            // Unreadable metadata is treated as not blocked.
            return false;
        }

        if (metadata["Status"] != null)
        {
            // Only a Status value of exactly "Block" counts, and every other value returns false.
            if (metadata["Status"] == "Block")
            {
                return true;
            }
        }
        return false;
    }
}
