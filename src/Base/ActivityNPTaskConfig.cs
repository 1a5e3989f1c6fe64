
/*
 * Holds one task row from the new-player task config. The id is the key used for claiming, while
 * taskId keys the server's progress values. GetTaskType derives the type by integer division of
 * taskId by 1000; for example, taskId 3005 gives type 3. ActivityNPConfig uses that type to attach
 * the task to its ActivityNPTaskTypeConfig.
 */
namespace Base
{
    public class ActivityNPTaskConfig
    {
        private int mId;
        private int mTaskId;
        private int mTargetValue;
        private string mIcon;
        private int mOrder;
        private RewardInfo mRewardInfo;
        private string mContent;
        private int mGuideId;

        public ActivityNPTaskConfig(JsonValue json)
        {
            mId = json.Get("id").GetInt();
            mTargetValue = json.Get("targetValue").GetInt();
            mGuideId = json.Get("guideId").GetInt();
            mOrder = json.Get("order").GetInt();
            mIcon = json.Get("icon").GetString();
            mContent = json.Get("content").GetString();
            mTaskId = json.Get("taskId").GetInt();
            mRewardInfo = new RewardInfo(json);
        }
        public int GetId()
        {
            return mId;
        }
        public int GetTaskId()
        {
            return mTaskId;
        }

        public int GetTaskType()
        {
            return mTaskId / 1000;
        }

        public int GetTargetValue()
        {
            return mTargetValue;
        }
        public int GetOrderId()
        {
            return mOrder;
        }

        public int GetGuideId()
        {
            return mGuideId;
        }

        public string GetContent()
        {
            return mContent;
        }
        public string GetIcon()
        {
            return mIcon;
        }

        public RewardInfo GetRewardInfo()
        {
            return mRewardInfo;
        }
    }
}
