/*
 * Read-only snapshot of one guild applicant, parsed from a JSON object with key renames such as
 * icon to mIconId and battleCombat to mFightPower. The elapsed value since the applicant's last
 * update drives both the online flag and the text from GuildManager.
 */
namespace Base
{
    public class GuildApplicantInfo
    {
        protected string mGpId;
        protected string mName;
        protected int mIconId;
        protected int mLevel;
        protected int mVipLevel;
        protected int mFightPower;
        protected int mFromLastUpdateTime;

        public GuildApplicantInfo(JsonValue json)
        {
            mGpId = json.Get("gpId").GetString();
            mName = json.Get("name").GetString();
            mIconId = json.Get("icon").GetInt();
            mLevel = json.Get("level").GetInt();
            mVipLevel = json.Get("vipLevel").GetInt();
            mFightPower = json.Get("battleCombat").GetInt();
            mFromLastUpdateTime = json.Get("fromLastUpdateTime").GetInt();
        }

        public string GetId()
        {
            return mGpId;
        }

        public string GetName()
        {
            return mName;
        }

        public int GetIconId()
        {
            return mIconId;
        }

        public int GetLevel()
        {
            return mLevel;
        }

        public int GetVIPLeve()
        {
            return mVipLevel;
        }

        public int GetFightPower()
        {
            return mFightPower;
        }

        public int GetFromLastUpdateTime()
        {
            return mFromLastUpdateTime;
        }

        public bool GetMemberOnlineStat()
        {
            // Integer division means values 0 to 179 count as online while 180 does not; negative
            // values are offline.
            return mFromLastUpdateTime >= 0 && mFromLastUpdateTime / 60 <= 2;
        }

        /// <summary>
        /// Formatting is left to GuildManager, which receives the stored number unchanged.
        /// </summary>
        public string GetLastUpdateTime()
        {
            return GuildManager.GetInstance().GetLastUpTime(mFromLastUpdateTime);
        }
    }
}
