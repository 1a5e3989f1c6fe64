/*
 * Parses one lucky-rank reward row: its id, and a reward whose rewardInfo field is itself a JSON
 * string parsed again into a RewardInfo. GetReward returns the first item of that reward.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Text;
namespace Base
{
    public class ArenaLuckyConfig
    {
        public int id;
        public RewardInfo reward;

        public ArenaLuckyConfig(JsonValue json)
        {
            id = json.Get("id").GetInt();
            reward = new RewardInfo();
            reward.InitRewardInfo(JsonUtility.ToObjectFromJS(json.Get("rewardInfo").GetString()));
        }

        public KnapsackItem GetReward()
        {
            return reward.GetItems()[0];
        }
    }
}
