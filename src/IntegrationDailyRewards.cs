/*
 * Adds each claimed daily prize amount to a running total kept in PlayerPrefs. It listens to the
 * DailyRewards singleton only while this component is enabled.
 */
using UnityEngine;
using NiobiumStudios;
public class IntegrationDailyRewards : MonoBehaviour
{
    private void OnEnable()
    {
        DailyRewards.instance.onClaimPrize += OnClaimPrizeDailyRewards;
    }

    private void OnDisable()
    {
        DailyRewards.instance.onClaimPrize -= OnClaimPrizeDailyRewards;
    }

    public void OnClaimPrizeDailyRewards(int day)
    {
        Reward rewardDay = DailyRewards.instance.GetReward(day);
        print(rewardDay.unit);
        print(rewardDay.reward);



        // A missing key reads as 0.
        int reward = PlayerPrefs.GetInt("MY_REWARD_KEY",0);
        
        PlayerPrefs.SetInt("MY_REWARD_KEY", reward + rewardDay.reward);
        PlayerPrefs.Save();
    }
}
