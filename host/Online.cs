// The Area scenes' daily reward pieces beside DailyRewardManager (which asks the time service): the NiobiumStudios
// DailyRewards asset with its seven days (the days of the DailyRewardPopup) and its integration script. The leaderboard's
// NakamaManager lives in _Map (Game.BuildMap), built after the Loader stored the remote config's server address.
// The integration comes first: a scene is destroyed in creation order, and its OnDisable asks DailyRewards.instance
// (which makes a new DailyRewards when the scene's one is gone).
using System.Collections.Generic;
using NiobiumStudios;

public static class Online
{
    public static void Build()
    {
        Game.Make<IntegrationDailyRewards>("IntegrationDailyRewards");
        DailyRewards rewards = Game.Make<DailyRewards>("DailyRewards");
        rewards.rewards = new List<Reward>
        {
            new Reward { unit = "Coin", reward = 100 }, new Reward { unit = "Gem", reward = 10 }, new Reward { unit = "Basic Chest", reward = 1 },
            new Reward { unit = "Coin", reward = 300 }, new Reward { unit = "Gem", reward = 20 }, new Reward { unit = "Power Chest", reward = 1 },
            new Reward { unit = "Ultra Chest", reward = 1 }
        };
    }
}
