/*
 * Holds one VIP level's data parsed from a JSON object: level, start and end experience, a linked
 * eidolon id, and three RewardInfo objects. A new instance holds zeros and nulls until Init runs,
 * so the getters depend on Init having been called first.
 */
namespace Base
{
    public class VipConfig
    {
        private int level_;
        private int startExp_;
        private int endExp_;
        private RewardInfo rewardInfo_;
        private RewardInfo buyCostInfo_;
        private RewardInfo buyNormalCostInfo_;
        private int giftEidolonId;
        public VipConfig()
        {
        }

        public void Init(JsonValue jsonData)
        {
            level_ = jsonData.Get("level").GetInt();
            startExp_ = jsonData.Get("start").GetInt();
            endExp_ = jsonData.Get("end").GetInt();
            // The gift eidolon id is read from the connectId field.
            giftEidolonId = jsonData.Get("connectId").GetInt();
            // All three RewardInfo objects are built from the same whole level object, so what
            // each one holds depends on how RewardInfo reads it.
            rewardInfo_ = new RewardInfo(jsonData);
            buyCostInfo_ = new RewardInfo(jsonData);
            buyNormalCostInfo_ = new RewardInfo(jsonData);
        }

        public int GetLevel()
        {
            return level_;
        }
        public int GetStartExp()
        {
            return startExp_;
        }
        public int GetEndExp()
        {
            return endExp_;
        }
        public RewardInfo GetRewardInfo()
        {
            return rewardInfo_;
        }
        public RewardInfo GetNormalCostInfo()
        {
            return buyNormalCostInfo_;
        }
        public RewardInfo GetCostInfo()
        {
            return buyCostInfo_;
        }

        public int GetGiftEidolonId()
        {
            return giftEidolonId;
        }
        
    }
}
