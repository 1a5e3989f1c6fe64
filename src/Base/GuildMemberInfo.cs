/*
 * Represents one guild member, built either from a server member JSON or from a
 * GuildApplicantInfo, and can be refreshed in place from another instance. Members are identified
 * by gpId. Online state is computed on each call from the last login time against GameManager's
 * current time, using a 120 window.
 */
using UnityEngine;

namespace Base
{
    public class GuildMemberInfo
    {

        //以GpId为服务器索引id
        public const int OLINE_TERM = 120;

        protected string mGpId; 
        protected GuildDuty mGuildDuty;
        protected int mIconId;
        protected string mName;
        protected int mLevel;
        protected long mLastLoginTime;
        protected int mDevote;
        protected int mFightPower;
        protected int mVipLevel;
        protected int mTodayAchieveValue;//今天贡献
		/// <summary>
		/// Display weight set by GuildInfo's constructor to 2000, 3000 or 5000; otherwise it stays
		/// 0.
		/// </summary>
		public int sort;

        public FriendLimit mLimit;
        public const int DAY_SECOND = 60 * 60 * 24;//一天的秒数

        public GuildMemberInfo(JsonValue json)
        { 
            mLimit = new FriendLimit(json);
            mGpId = json.Get("gpId").GetString();
            mGuildDuty = (GuildDuty)json.Get("type").GetInt();
            mIconId = json.Get("icon").GetInt();
            mName = json.Get("name").GetString(); 
            mLevel = json.Get("level").GetInt();
            // lastTime is read as an int and widened into the long field.
            mLastLoginTime = json.Get("lastTime").GetInt();

            mDevote = json.Get("devote").GetInt();
            mTodayAchieveValue = json.Get("dailyDevote").GetInt();
            mFightPower = json.Get("battleCombat").GetInt();
            mVipLevel = json.Get("vipLevel").GetInt();
        }

        /// <summary>
        /// When an applicant becomes a member, the duty is plain member and both donate values
        /// start at 0; mLimit, vip level and sort keep their defaults.
        /// </summary>
        public GuildMemberInfo(GuildApplicantInfo info)
        {
            mGpId = info.GetId();
            mGuildDuty = GuildDuty.GUILD_DUTY_MEMBER;
            mIconId = info.GetIconId();
            mName = info.GetName();
            mLevel = info.GetLevel();
            mLastLoginTime = info.GetFromLastUpdateTime();
            mDevote = 0;
            mTodayAchieveValue = 0;
            mFightPower = info.GetFightPower();
        }

        /// <summary>
        /// Copies limit, id, duty, icon, name, level, last login, total donate and fight power; vip
        /// level, today's donate and sort stay as they were on this object.
        /// </summary>
        public void Refresh(GuildMemberInfo info)
        {
            mLimit = info.mLimit;
            mGpId = info.GetId();
            mGuildDuty = info.GetDuty();
            mIconId = info.GetIconId();
            mName = info.GetName();
            mLevel = info.GetLevel();
            mLastLoginTime = info.GetLastLoginTime();
            mDevote = info.GetDonateValue();
            mFightPower = info.GetFightPower();
        }

        public string GetId()
        {
            return mGpId;
        }

        
        public GuildDuty GetDuty()
        {
            return mGuildDuty;
        }

        public void SetDuty(GuildDuty duty)
        {
            mGuildDuty = duty;

        }



        public int GetIconId()
        {
            return mIconId;
        }


               public string GetName()
        {
            return mName;
        }


        public int GetLevel()
        {
            return mLevel;
        }

        public int GetVipLevel()
        {
            return mVipLevel;
        }

        public long GetLastLoginTime()
        {

            return mLastLoginTime;

        }

        public int GetTodayDonateValue()
        {
            return mTodayAchieveValue;
        }

        public int GetDonateValue()
        {
            return mDevote;
        }

        /// <summary>
        /// 强制同步的接口
        /// </summary>
        /// <param name="value"></param>
        public void SetDonateValue(int value)
        {
            mDevote = value;
        }

        public int GetFightPower()
        {
            return mFightPower;
        }

        public override string ToString()
        {
            return string.Format("name: {0} ---  donate: {1} --- fight: {3} -- level: {2}",mName, mDevote, mLevel, mFightPower);
        }
        public bool IsOnline()
        {
            long TIME_DELTA_TICK;
            TIME_DELTA_TICK = GameManager.GetInstance().GetCurrentTime() - mLastLoginTime; ;

            // Online while the difference is at most 120: with current time 1000, a last login of
            // 900 gives 100 and counts as online, while 870 gives 130 and counts as offline.
            return TIME_DELTA_TICK > OLINE_TERM ? false : true;
        }
    }
} 
