using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace AMPWF
{
    /// <summary>
    /// Ranking rewards received and not yet collected; kept in PlayerPrefs so they outlive the session.
    /// </summary>
    public static class RewardManager
    {
        const string prefKey = "AMPWFRewards";

        static List<Reward> Load()
        {
            return JsonSerializer.Deserialize<List<Reward>>(PlayerPrefs.GetString(prefKey, "[]"), DataManagement.DocsDataManager.JsonOptions);
        }

        static void Save(List<Reward> rewards)
        {
            PlayerPrefs.SetString(prefKey, JsonSerializer.Serialize(rewards, DataManagement.DocsDataManager.JsonOptions));
            PlayerPrefs.Save();
        }

        public static bool IsAnyRewardAvailable()
        {
            return Load().Count > 0;
        }

        public static void AddRewards(List<Reward> rewards)
        {
            List<Reward> all = Load();
            all.AddRange(rewards);
            Save(all);
        }

        /// <summary>
        /// Pays every available reward to the game (AMPWFHandler.OnReward) and clears them.
        /// </summary>
        public static void CollectRewards()
        {
            List<Reward> all = Load();
            Save(new List<Reward>());
            foreach (Reward reward in all)
            {
                AMPWFHandler.OnReward(reward.amount);
            }
        }
    }
}
