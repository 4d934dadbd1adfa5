/*
 * Fetches two leaderboards, the player's current area and the global top list, and shows them in
 * two tabs. AfterShow refreshes the session, submits the player's score and loads both lists,
 * building one row per record and marking the player's own row. If the player is missing from a
 * list, an extra row with rank "-1" is appended. Load errors replace the spinner with a failure
 * message. Once the lists are shown, it checks whether the user is blocked; if so, it saves that
 * flag and resets their score.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using RTLTMPro;
using UnityEngine.U2D;
using Nakama;
using UnityEngine.Rendering;
using System;
using SimpleJSON;
using I2.Loc;

public class LeaderboardPopup : MonoBehaviour
{
   
    public GameObject normalRowPrefab;
    public GameObject userRowPrefab;
    public GameObject loadingImage;
    public RTLTextMeshPro connectFailedText;
    public Transform currentAreaListTransform;
    public Transform globalListTransform;
    public RTLTextMeshPro currentAreaTitle;
    public RTLTextMeshPro globalTitle;
    public Image tab1;
    public Image tab2;
    public Image tabTitle1;
    public Image tabTitle2;
    public Sprite activeTabButtonSprite;
    public Sprite inactiveTabButtonSprite;
    public ScrollRect currentListScrollRect;
    public ScrollRect globallistScrollRect;

    private void Start()
    {
        currentAreaTitle.text = ScriptLocalization.Area + " " + GameManager.Instance.CurrentArea.ToString();
        ActiveTab1();
       
    }

    /// <summary>
    /// Because this method is async void, the popup can close during an await, and the caller gets
    /// back no task and no exception.
    /// </summary>
    public async void AfterShow()
    {
        loadingImage.gameObject.SetActive(true);
        connectFailedText.gameObject.SetActive(false);

        IApiLeaderboardRecordList currentAreaLeaderboard = null;
        IApiLeaderboardRecordList globalLeaderboard = null;
        try
        {
            // The session check runs first so the later calls use a valid session. The score is
            // sent before fetching, so the fetched lists already include it.
            await NakamaManager.Instance.CheckSessionExpiration();
            await NakamaManager.Instance.SendLeaderboardScore();
            currentAreaLeaderboard = await NakamaManager.Instance.GetLeaderboardCurrentAreaList();
            globalLeaderboard = await NakamaManager.Instance.GetLeaderboardTopList();
        }
        catch (System.Exception)
        {
            // Unity overloads == so that a destroyed component compares equal to null. If the
            // popup closed while awaiting, touching its fields here would throw.
            if (this == null)
                return;
            loadingImage.gameObject.SetActive(false);
            connectFailedText.gameObject.SetActive(true);
            return;
        }
        if (this == null)
            return;

        // Read once and used only for the fallback rows added when the player is not in a list.
        NakamaManager.Instance.GetUserScore(out int userScore, out int userTowersPower);
        var containCurrentUser = false;
        var containCUrrentUserInGlobal = false;

        // Rows are created before the metadata is parsed; metadata that does not parse is read as
        // empty, so the row takes the fallbacks below.
        foreach (IApiLeaderboardRecord record in currentAreaLeaderboard.Records)
        {
            LeaderboardRow row;
            // Matches on the account username, not the display name from the metadata.
            if (NakamaManager.Instance.Username == record.Username)
            {
                containCurrentUser = true;
                row = Instantiate(userRowPrefab, this.currentAreaListTransform, false).GetComponent<LeaderboardRow>();
            }
            else
            {
                row = Instantiate(normalRowPrefab, this.currentAreaListTransform, false).GetComponent<LeaderboardRow>();
            }

            JSONNode metadata = null;
            try
            {
                metadata = JSON.Parse(record.Metadata);
            }
            catch (Exception)
            {
                Debug.LogError("Tobin: Exception on parsing json");
                metadata = new JSONObject();
            }

            if (metadata == null)
            {
                Debug.LogError("Tobin: config is Null");
                metadata = new JSONObject();
            }

            int towersPower = 0;
            string playerUserName = ScriptLocalization.Guest;
            // A missing key keeps the defaults: power 0 and the localized guest name.
            if (metadata["TowersPower"] != null)
            {
                towersPower = metadata["TowersPower"].AsInt;
            }

            if (metadata["PlayerUsername"] != null)
            {
                playerUserName = (string)metadata["PlayerUsername"];
            }

            // Subscore fills the level column and Score fills the score column. The rank string
            // sets the row's star sprite in LeaderboardRow.
            row.Init(record.Rank, playerUserName,
                    record.Username, record.Subscore.ToString(), towersPower.ToString(),
                    record.Score.ToString());
        }
        if (!containCurrentUser)
        {
            // Unlike the record rows, the level column shows the current level; userTowersPower and
            // userScore fill the power and score columns.
            Instantiate(userRowPrefab, this.currentAreaListTransform, false).GetComponent<LeaderboardRow>().Init("-1", PlayerPrefsManager.Instance.PlayerUsername,
                    NakamaManager.Instance.Username, GameManager.Instance.CurrentLevelNumber.ToString(), userTowersPower.ToString(), userScore.ToString());
        }
        // Builds the global list the same way as the area list, including the parse fallbacks.
        foreach (IApiLeaderboardRecord record in globalLeaderboard.Records)
        {
            LeaderboardRow row;
            if (NakamaManager.Instance.Username == record.Username)
            {
                containCUrrentUserInGlobal = true;
                row = Instantiate(userRowPrefab, this.globalListTransform, false).GetComponent<LeaderboardRow>();
            }
            else
            {
                row = Instantiate(normalRowPrefab, this.globalListTransform, false).GetComponent<LeaderboardRow>();
            }

            JSONNode metadata = null;
            try
            {
                metadata = JSON.Parse(record.Metadata);
            }
            catch (Exception)
            {
                Debug.Log("Tobin: Exception on parsing json");
                metadata = new JSONObject();
            }

            if (metadata == null)
            {
                Debug.Log("Tobin: config is Null");
                metadata = new JSONObject();
            }

            int towersPower = 0;
            string playerUserName = ScriptLocalization.Guest;
            if (metadata["TowersPower"] != null)
            {
                towersPower = metadata["TowersPower"].AsInt;
            }

            if (metadata["PlayerUsername"] != null)
            {
                playerUserName = (string)metadata["PlayerUsername"];
            }

            row.Init(record.Rank, playerUserName,
                record.Username, record.Subscore.ToString(), towersPower.ToString(),
                record.Score.ToString());
        }

        if (!containCUrrentUserInGlobal)
        {
            // Rank "-1" makes LeaderboardRow show "--" instead of a number.
            Instantiate(userRowPrefab, this.globalListTransform, false).GetComponent<LeaderboardRow>().Init("-1",
                PlayerPrefsManager.Instance.PlayerUsername, NakamaManager.Instance.Username,
                GameManager.Instance.CurrentLevelNumber.ToString(), userTowersPower.ToString(), userScore.ToString());
        }


        // Occlusion is set up only after all rows exist, and only when the server returned at
        // least one record.
        if (globalLeaderboard.Records.Count() > 0)
        {
            globallistScrollRect.GetComponent<UI_ScrollRectOcclusion>().Init();
        }


        if (currentAreaLeaderboard.Records.Count() > 0)
        {
            currentListScrollRect.GetComponent<UI_ScrollRectOcclusion>().Init();
        }

        // Reached only when loading succeeds. It hides both the spinner and the failure text.
        loadingImage.gameObject.SetActive(false);
        connectFailedText.gameObject.SetActive(false);

        //check block state
        try
        {
            // This runs after the lists are already visible, so a slow check does not hold them
            // back. A failure here is only logged.
            var isBlock = await NakamaManager.Instance.IsUserBlocked();
            if (isBlock)
            {
                PlayerPrefsManager.Instance.IsUserBlocked = true;
                // The block flag is saved locally before the server is asked to reset the score,
                // so it stays set even if the reset fails.
                await NakamaManager.Instance.ResetLeaderboardScore();

            }
        }catch (System.Exception)
        {
            Debug.Log("Tobin: Exception: Check user block status failed.");
        }
    }


    public void AfterHide()
    {
        // Releases assets that are no longer referenced and forces a garbage collection once the
        // popup is hidden.
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Tab 1 shows the area list. Its title gets the highlight colour, RGB 243, 215, 162 scaled to
    /// the 0–1 range, and the global title turns white.
    /// </summary>
    public void ActiveTab1()
    {
        tabTitle1.sprite = activeTabButtonSprite;
        tabTitle2.sprite = inactiveTabButtonSprite;
        globalTitle.color = Color.white;
        currentAreaTitle.color = new Color(243 / 255f, 215 / 255f, 162 / 255f);
        tab1.gameObject.SetActive(true);
        tab2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Does the same as ActiveTab1 for the global list.
    /// </summary>
    public void ActiveTab2()
    {
        tabTitle2.sprite = activeTabButtonSprite;
        tabTitle1.sprite = inactiveTabButtonSprite;
        currentAreaTitle.color = Color.white;
        globalTitle.color = new Color(243 / 255f, 215 / 255f, 162 / 255f);
        tab2.gameObject.SetActive(true);
        tab1.gameObject.SetActive(false);
    }
}
