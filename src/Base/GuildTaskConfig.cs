/*
 * Holds one guild daily task's settings, read once from JSON. It also decides whether the task
 * applies at the guild's current level; the getters only return the stored values.
 */
using UnityEngine;

namespace Base
{
    public class GuildTaskConfig
    {
        private int mTaskId;
        private int mIcon;
        private int mType;
        private int mTargetValue;
        private string mTitle;
        private string mContent;
        private RewardInfo mRewardInfo;
        private int mGuideId;

        private int mTaskLevelStart;
        private int mTaskLevelEnd;
        private int mTaskActiveScore;

        public GuildTaskConfig()
        {
        }

        /// <summary>
        /// Every field is read from the same JSON object, and the reward info is built from that
        /// whole object too.
        /// </summary>
        public GuildTaskConfig(JsonValue json)
        {
            mTaskId = json.Get("taskId").GetInt();
            mIcon = json.Get("icon").GetInt();
            mType = json.Get("type").GetInt();
            mTargetValue = json.Get("targetValue").GetInt();
            mTitle = json.Get("title").GetString();
            mContent = json.Get("content").GetString();
            mRewardInfo = new RewardInfo(json);
            mGuideId = json.Get("guideId").GetInt();
            mTaskLevelStart = json.Get("taskLevelStart").GetInt();
            mTaskLevelEnd = json.Get("taskLevelEnd").GetInt();
            mTaskActiveScore = json.Get("activeScore").GetInt();
        }

        /// <summary>
        /// The range is inclusive at both ends: with start 3 and end 5, guild level 5 passes and
        /// level 6 fails.
        /// </summary>
        public bool IsMeetLevel()
        {
            if (GuildManager.GetInstance().GetGuildInfo().GetGuildLevel() >= mTaskLevelStart &&
                GuildManager.GetInstance().GetGuildInfo().GetGuildLevel() <= mTaskLevelEnd)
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
        /// This hides object.GetType, so calling it on a GuildTaskConfig-typed reference returns
        /// the task's type number, not a System.Type.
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

        public string GetContent()
        {
            return mContent;
        }

        public RewardInfo GetRewardInfo()
        {
            return mRewardInfo;
        }
    }
}
