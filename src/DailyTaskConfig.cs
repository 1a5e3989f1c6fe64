/// <summary>
/// Holds one daily task's settings parsed from a JSON object and exposes them through getters. The
/// task list rows read the target, localization keys, rewards and guide id from it, and IsMeetLevel
/// checks the hero's level against the task's level range.
/// </summary>
public class DailyTaskConfig {
        private int mTaskId;
        private int mIcon;
        private int mType;
        private int mTargetValue;
        private string mTitle;
        private string mContent;
        private RewardInfo mRewardInfo;

        private int mGuideId;
        private int mGuideIdOpen;

        private int mTaskLevelStart;
        private int mTaskLevelEnd;
        private int mTaskActiveScore;

        private bool isCouple;

        //最后一天接取消耗
        private RewardInfo mLastDayRecvCostInfo;

        public DailyTaskConfig()
        {
        }

        public DailyTaskConfig(JsonValue json)
        {
            mTaskId = json.Get("taskId").GetInt();
            mIcon = json.Get("icon").GetInt();
            mType = json.Get("type").GetInt();
            mTargetValue = json.Get("targetValue").GetInt();
            mTitle = json.Get("title").GetString();
            mContent = json.Get("content").GetString();
            mRewardInfo = new RewardInfo(json);
            mGuideId = json.Get("guideId").GetInt();
            mGuideIdOpen = json.Get("guideIdIsopen").GetInt();
            mTaskLevelStart = json.Get("taskLevelStart").GetInt();
            mTaskLevelEnd = json.Get("taskLevelEnd").GetInt();
            mTaskActiveScore = json.Get("activeScore").GetInt();

            // Only the value 1 marks a couple task; any other number leaves the flag false.
            isCouple = (json.Get("isCoupleTask").GetInt() == 1);
            // The cost field's JSON is turned back into text and parsed again with
            // JsonUtility.ToObjectFromJS before RewardInfo.CreateCostInfo builds the cost from it.
            mLastDayRecvCostInfo = RewardInfo.CreateCostInfo(JsonUtility.ToObjectFromJS(json.Get("lastDayRecvCostInfo").ToString()));
        }

        public bool IsCouple()
        {
            return isCouple;
        }

        public bool IsMeetLevel()
        {
            // Both bounds are inclusive: with start 10 and end 20, levels 10 and 20 pass and level
            // 21 fails.
            if(HeroManager.GetInstance().GetLevel() >= mTaskLevelStart && HeroManager.GetInstance().GetLevel() <= mTaskLevelEnd)
            {
                return true;
            }
            return false;
        }

        public int GuideId()
        {
            return mGuideId;
        }

        public int GetTaskId()
        {
            return mTaskId;
        }

        public int GetIcon()
        {
            return mIcon;
        }

        /// <summary>
        /// This int GetType hides object.GetType. Calls through a DailyTaskConfig reference get the
        /// task type, while calls through an object reference get the runtime Type.
        /// </summary>
        public int GetType()
        {
            return mType;
        }

        public int GetTargetValue()
        {
            return mTargetValue;
        }

        public string GetTitle()
        {
            return mTitle;
        }

        public int GetActiveScore()
        {
            return mTaskActiveScore;
        }

        public string  GetContent()
        {
            return mContent;
        }

        public int GetGuideIdOpen()
        {
            return mGuideIdOpen;
        }

        public RewardInfo GetRewardInfo()
        {
            return mRewardInfo;
        }

        public RewardInfo GetLastDayRecvCostInfo()
        {
            return mLastDayRecvCostInfo;
        }
    }
