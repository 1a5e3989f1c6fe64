/*
 * Holds one daily activity box read from JSON: its id, type, required active score and reward
 * list. RewardInfo builds the rewards from the same JSON object. The parameterless constructor
 * leaves every field at its default.
 */
using UnityEngine;

public class DailyTaskActiveConfig {
        private int mActiveId;
        private int mType;
        private int mActiveScore;

        private RewardInfo mRewardInfo;

        public DailyTaskActiveConfig()
        {
        }

        public DailyTaskActiveConfig(JsonValue json)
        {
            mActiveId = json.Get("id").GetInt();
            mType = json.Get("type").GetInt();
            mActiveScore = json.Get("activeScore").GetInt();

            mRewardInfo = new RewardInfo(json);
        }

        public int GetActiveId()
        {
            return mActiveId;
        }

        public int GetTypeId()
        {
            return mType;
        }

        public int GetActiveScore()
        {
            return mActiveScore;
        }

        public RewardInfo GetRewardInfo()
        {
            return mRewardInfo;
        }
    }
