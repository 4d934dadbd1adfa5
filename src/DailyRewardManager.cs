/*
 * Decides once per day whether a daily reward may be claimed, and hands it out. CheckOnlineTime
 * fetches a UTC timestamp from a time service and compares it with the stored claim timestamp.
 * When a full day has passed, it waits until the main view is idle and then opens the reward
 * popup. Claiming runs through ShowClaimedRewardPopup, which stores the chosen item, and then
 * ClaimReward, which saves the timestamp and day number to PlayerPrefsManager and pays out the
 * rewards. The field tonight carries the fetched timestamp from the check to the claim.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using System;

public class DailyRewardManager : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake is stored here, and later instances leave it unchanged.
    /// </summary>
    public static DailyRewardManager instance;
    [HideInInspector]
    public bool todayRewardClaimed;
    [HideInInspector]
    public int nextAvailableRewardDay;

    /// <summary>
    /// Holds the last timestamp read from the time service and stays 0 until a check succeeds.
    /// </summary>
    private long tonight;
    public int rewardItemsCount = 7;
    private int currentDay = 1;
    private DailyRewardItem rewardItem;
    /// <summary>
    /// Cached so that the popup polling loop reuses a single five-second wait.
    /// </summary>
    private WaitForSeconds wfs;
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        wfs = new WaitForSeconds(5f);
    }

    void Start()
    {
        CalculateNextAvailableRewardDayNumber();
    }
    public void CheckDailyRewardStatus()
    {
        CheckOnlineTime();
    }
    /// <summary>
    /// Wraps the day after the last claimed one into the range 1 to rewardItemsCount. With 7 items,
    /// a last claim of 6 gives 7 % 7 = 0, which becomes 7. A last claim of 7 gives 8 % 7 = 1, which
    /// restarts the cycle.
    /// </summary>
    public void  CalculateNextAvailableRewardDayNumber()
    {
        nextAvailableRewardDay = (PlayerPrefsManager.Instance.LastDailyRewardClaimDay + 1) % rewardItemsCount;

        if (nextAvailableRewardDay == 0)
            nextAvailableRewardDay = rewardItemsCount;
    }

    public void OpenRewardPopup()
    {
       

        var popup = UIPopup.GetPopup("DailyRewardPopup");

        var popupComponentInstance = popup.GetComponent<DailyRewardPopup>();

        popupComponentInstance.UpdateUI();

        UIPopupManager.ShowPopup(popup);
    }

    /// <summary>
    /// Must run before ClaimReward, which reads the rewardItem stored here. The item's Content
    /// object is copied into the popup, and the popup's button calls ClaimReward.
    /// </summary>
    public void ShowClaimedRewardPopup(DailyRewardItem rewardItem)
    {
        this.rewardItem = rewardItem;
        var popup = UIPopup.GetPopup("ClaimedDailyRewardPopup");
  
        popup.Data.SetButtonsCallbacks(new UnityAction[] { ClaimReward});
        
        var tempParent = popup.transform.FindDeepChild("Content");

        Instantiate(rewardItem.transform.Find("Content").gameObject, tempParent);

        UIPopupManager.ShowPopup(popup);

        var chestName = tempParent.FindDeepChild("ChestName");

        var tempTexts = tempParent.transform.GetComponentsInChildren<RTLTMPro.RTLTextMeshPro>();

        foreach (var item in tempTexts)
        {
            item.text = item.text;

        }
        
    }

    public void ClaimReward()
    {
        AudioManager.Instance.midAudioSource.PlayOneShot(AudioManager.Instance.pickUp);
        // Saving the fetched timestamp starts the next 24-hour wait from the last successful
        // check.
        PlayerPrefsManager.Instance.LastDailyRewardClaimedTimestamp = tonight;
        
        PlayerPrefsManager.Instance.LastDailyRewardClaimDay = nextAvailableRewardDay;

        // Recomputing after the save moves nextAvailableRewardDay on to the following day.
        CalculateNextAvailableRewardDayNumber();

        todayRewardClaimed = true;
        UIManager.Instance.SetDailyRewardButtonActive(false);

        //* Reward gems and chest
        foreach (var item in rewardItem.rewards)
        {
            switch (item.rewardType)
            {
                case DailyRewardRewards.RewardsType.Gem:
                    GameManager.Instance.AddGem(item.rewardAmount , "Reward" , "DailyReward");
                    break;

                case DailyRewardRewards.RewardsType.Coin:
                    GameManager.Instance.AddCoin(item.rewardAmount, "Reward", "DailyReward");

                    break;
                case DailyRewardRewards.RewardsType.Chest:

                    // The chest kind comes from the reward item as a whole, not from this reward
                    // entry, and None gives nothing.
                    switch (rewardItem.chestType)
                    {
                        case DailyRewardRewards.DailyRewardChestType.None:
                            break;
                        case DailyRewardRewards.DailyRewardChestType.Silver:
                            ChestManager.Instance.BasicChest(true);
                            break;
                        case DailyRewardRewards.DailyRewardChestType.Golden:
                            ChestManager.Instance.PowerChest(true);
                            break;
                        case DailyRewardRewards.DailyRewardChestType.Legendary:
                            ChestManager.Instance.UltraChest(true);
                            break;
                        default:
                            break;
                    }
                    break;
            }
        }
    }

    //* Check User Online Time
    public void CheckOnlineTime()
    {
        // Marked as claimed before the request, so a failed fetch, whose callback does nothing,
        // leaves the reward unavailable.
        todayRewardClaimed = true;
        StartCoroutine(_GetOnlineTime((isConnected, timeStr) =>
        {
            if (isConnected == true)
            {
                var timeJson = JSON.Parse(timeStr);
                tonight  = Int64.Parse((string)timeJson["UTCTimestamp"]);

                var lastClaimTimeStamp = PlayerPrefsManager.Instance.LastDailyRewardClaimedTimestamp;


                // The comparison works in seconds, so a gap of 86400 or more since the stored
                // claim makes the reward available.
                if (tonight - lastClaimTimeStamp >= 24 * 60 * 60)
                {
                    UIManager.Instance.SetDailyRewardButtonActive(true);
                    todayRewardClaimed = false;
                    //* Have To Open Daily reward popup
                    StartCoroutine(_OpenRewardPopup());
                }
                else
                {
                    UIManager.Instance.SetDailyRewardButtonActive(false);
                    todayRewardClaimed = true;

                    //? For Debug Only
                    print("We are still in today.");
                }
            }
        }));
    }

    public void GoToNextDay()
    {
        // Clearing the stored timestamp makes the next CheckOnlineTime pass the 24-hour test for
        // any real current timestamp.
        PlayerPrefsManager.Instance.LastDailyRewardClaimedTimestamp = 0;
        CalculateNextAvailableRewardDayNumber();
    }
    //*Get UTC Time Online
    IEnumerator _GetOnlineTime(Action<bool, string> action)
    {
        var www = new WWW("http://api.time-service.example/datetime/time.php");
        yield return www;
        // Any downloaded body counts as connected; otherwise the callback gets false and an empty
        // string.
        if (www.isDone && www.bytesDownloaded > 0)
        {
            action(true, www.text);
        }
        else
        {
            action(false, "");
        }
        www.Dispose();
    }
    /// <summary>
    /// Polls every five seconds until the General/Main view is visible and the popup queue is
    /// empty, then opens the reward popup once and stops.
    /// </summary>
    IEnumerator _OpenRewardPopup()
    {
        while (true)
        {
            if (UIView.IsViewVisible("General", "Main") && UIPopupManager.QueueIsEmpty)
            {
                OpenRewardPopup();
                yield break;
            }
            yield return wfs;
        }
    }
}
