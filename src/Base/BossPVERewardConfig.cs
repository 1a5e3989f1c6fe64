/*
 * Holds one world-boss rank reward row: the boss id, the first and last rank it covers, a reward
 * type and the reward contents. Every field is read once in the constructor and only exposed
 * through getters.
 */
using UnityEngine;

namespace Base
{
    public class BossPVERewardConfig
    {
        private int boss_id_;

        private int rank_start_;

        private int rank_end_;

        private int rewardType;

        private JsonValue reward_info_;

        public BossPVERewardConfig(JsonValue json)
        {
            boss_id_ = json.Get("bossId").GetInt();

            rank_start_ = json.Get("rankStart").GetInt();

            rank_end_ = json.Get("rankEnd").GetInt();

            rewardType = json.Get("type").GetInt();
            
            // rewardInfo is stored as a string of JSON text, so it is parsed here into a JsonValue
            // once rather than on each read.
            reward_info_ = JsonUtility.ToObjectFromJS(json.Get("rewardInfo").GetString());
        }

        public int GetBossId()
        {
            return boss_id_;
        }

        public int GetRankStart()
        {
            return rank_start_;
        }

        public int GetRewardType()
        {
            return rewardType;
        }

        public int GetRankEnd()
        {
            return rank_end_;
        }

        public JsonValue GetRewardInfo()
        {
            return reward_info_;
        }
    }
}
