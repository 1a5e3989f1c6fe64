
/*
 * Holds one milestone reward from the new-player reward config. It keeps the milestone id, the
 * number of claimed tasks needed (targetNum), and a RewardInfo built from the same JSON entry.
 * ActivityNPData compares GetTargetValue with its count of claimed tasks.
 */
namespace Base
{
    public class ActivityNPRewardConfig
    {
        private int mId;
        private int mTargetNum;
        private RewardInfo mRewardInfo;

        public ActivityNPRewardConfig(JsonValue json)
        {
            mId = json.Get("id").GetInt();
            mTargetNum = json.Get("targetNum").GetInt();

            mRewardInfo = new RewardInfo(json);
        }

        public int GetId()
        {
            return mId;
        }

        public int GetTargetValue()
        {
            return mTargetNum;
        }

        public RewardInfo GetRewardInfo()
        {
            return mRewardInfo;
        }
    }
}
