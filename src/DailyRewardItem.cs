/*
 * Drives one tile in a daily reward list. Callers pass a State to UpdateUI, which either shows the
 * check mark and disable layer, or swaps in the today background and enlarges the tile by 10%.
 * SetDayText fills the day label. The day, the reward list and the chest type are held in
 * serialized fields and are not read here.
 */
using System.Collections.Generic;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardItem : MonoBehaviour
{
    public int day;
    public GameObject content;
    public GameObject disableLayer;
    public GameObject checkMark;
    public  RTLTextMeshPro dayText;

    public Image background;
    public Sprite todayBG;
    [SerializeField] 
    public List<DailyRewardRewards> rewards;

    public DailyRewardRewards.DailyRewardChestType chestType;

    void Start()
    {
    }

    

    public enum State
    {
        ClaimedReward,
        RewardAvailable,
        RewardNotAvailable,
        RewardReceivedToday
    }
    /// <summary>
    /// UpdateUI only turns things on and never resets the check mark, the layer, the sprite or the
    /// scale, so a tile moved from one state to another keeps the earlier look as well.
    /// </summary>
    public void UpdateUI(State state)
    {
        switch (state)
        {
            case State.ClaimedReward:
                checkMark.SetActive(true);
                disableLayer.SetActive(true);
                break;
            case State.RewardAvailable:
                background.sprite = todayBG;
                // A 1.1 scale makes a tile 10% larger; RewardReceivedToday uses the same scale.
                transform.localScale = Vector3.one * 1.1f;
                break;
            case State.RewardReceivedToday:
                checkMark.SetActive(true);
                background.sprite = todayBG;
                transform.localScale = Vector3.one * 1.1f;
                break;
            // RewardNotAvailable leaves the tile exactly as it is.
            case State.RewardNotAvailable:
                break;
        }
    }

    internal void SetDayText(string dayStr)
    {
        dayText.text = dayStr;
    }
}
