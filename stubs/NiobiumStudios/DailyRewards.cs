// Stand-in for the NiobiumStudios Daily Rewards asset: a scene singleton holding the reward of each
// day (day 1 first) and raising onClaimPrize when a day's prize is claimed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NiobiumStudios
{
    [Serializable]
    public class Reward
    {
        public string unit;
        public int reward;
    }

    public class DailyRewards : MonoBehaviour
    {
        private static DailyRewards current;

        // The rewards by day, set up in the scene: rewards[0] is day 1.
        public List<Reward> rewards = new List<Reward>();

        public event Action<int> onClaimPrize;

        // The scene's DailyRewards; one is made when the scene has none.
        public static DailyRewards instance
        {
            get
            {
                if (current == null)
                {
                    current = FindObjectOfType<DailyRewards>();
                }
                if (current == null)
                {
                    current = new GameObject("DailyRewards").AddComponent<DailyRewards>();
                }
                return current;
            }
        }

        private void Awake()
        {
            if (current == null)
            {
                current = this;
            }
        }

        public Reward GetReward(int day)
        {
            return rewards[day - 1];
        }

        // What the asset's claim button calls: claims the prize of the given day (1..7) and tells the listeners.
        public void ClaimPrize(int day)
        {
            onClaimPrize?.Invoke(day);
        }
    }
}
