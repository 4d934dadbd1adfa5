/*
 * Serializable pair of a reward kind and an amount, plus the chest tiers used by daily reward
 * tiles.
 */
using UnityEngine;
[System.Serializable]
public class DailyRewardRewards
{
    public RewardsType rewardType;
    public int rewardAmount;
    public enum RewardsType
    {
        Gem, Coin, Chest
    }

    public enum DailyRewardChestType
    {
        None, Silver, Golden, Legendary
    }
}
