/*
 * Reads one offline-reward row from JSON at construction and exposes its id, offline time, reward
 * type, coin and money costs and reward info through read-only getters; nothing changes afterward.
 */
namespace Base
{
    public class OfflineRewardConfig
    {
        private int mId;
        private int mOfflineTime;
        private int mRewardType;
        private int mCostCoin;
        private int mCostMoney;
        private RewardInfo mRewardInfo;

        public OfflineRewardConfig(JsonValue json)
        {
            mId = json.Get("id").GetInt();
            mOfflineTime = json.Get("offlineTime").GetInt();
            mRewardType = json.Get("rewardType").GetInt();
            mCostCoin = json.Get("costCoin").GetInt();
            mCostMoney = json.Get("costMoney").GetInt();
            // RewardInfo is built from the same row object, so reward fields sit beside the cost
            // fields in one JSON entry.
            mRewardInfo = new RewardInfo(json);
        }

        public int GetId()
        {
            return mId;
        }

        public int GetOfflineTime()
        {
            return mOfflineTime;
        }

        public int GetRewardType()
        {
            return mRewardType;
        }

        public int GetCostCoin()
        {
            return mCostCoin;
        }

        public int GetCostMoney()
        {
            return mCostMoney;
        }

        public RewardInfo GetOfflineRewardInfo()
        {
            return mRewardInfo;
        }
    }
}
