/*
 * Turns guild-fight city JSON into plain objects: GuildCityInfo holds a city's badge count, ids
 * and a list of GuildCityDefenceMemberInfo defenders, each built from a JSON entry or from an
 * existing guild member.
 */
using System.Collections.Generic;
using System.Text;

namespace Base
{
    public class GuildCityDefenceMemberInfo
    {
        private string mGpId;
        private string mName;
        private int mIcon, mLv, mFightCapacity, mArenaRank;

        public GuildCityDefenceMemberInfo(JsonValue defenceData)
        {
            mGpId = defenceData.Get("gpId").GetString();
            mName = defenceData.Get("name").GetString();
            mIcon = defenceData.Get("icon").GetInt();
            mLv = defenceData.Get("level").GetInt();
            mFightCapacity = defenceData.Get("battleCombat").GetInt();
            mArenaRank = defenceData.Get("arenaRank").GetInt();
        }

        /// <summary>
        /// Built from a guild member instead of server data, so arenaRank stays at its default of
        /// 0.
        /// </summary>
        public GuildCityDefenceMemberInfo(GuildMemberInfo memberInfo)
        {
            mGpId = memberInfo.GetId();
            mName = memberInfo.GetName();
            mIcon = memberInfo.GetIconId();
            mLv = memberInfo.GetLevel();
            mFightCapacity = memberInfo.GetFightPower();
        }

        public string gpId { get { return mGpId; } }
        public string name { get { return mName; } }
        public int icon { get { return mIcon; } }
        public int level { get { return mLv; } }
        public int fightCapacity { get { return mFightCapacity; } }
        public int arenaRank { get { return mArenaRank; } }
    }

    public class GuildCityInfo
    {
        private int mBadgeNum;
        private string mCityId, mCityName;
        private List<GuildCityDefenceMemberInfo> mDefenceInfo;

        private bool mInitialized;
        private bool mIsEnemy;

        /// <summary>
        /// Null or JSON-null data returns early, leaving initialized false, the defender list null
        /// and isEnemy false whatever the argument; GuildCityItemController checks for that null
        /// list.
        /// </summary>
        public GuildCityInfo(JsonValue cityData, bool isEnemy = false)
        {
            mInitialized = false;

            if (cityData == null || cityData.IsNull())
            {
                return;
            }

            mBadgeNum = cityData.Get("badageNum").GetInt();
            mCityId = cityData.Get("cityId").GetString();
            mCityName = cityData.Get("cityId").GetString();
            mDefenceInfo = new List<GuildCityDefenceMemberInfo>();

            mIsEnemy = isEnemy;

            JsonValue mArrDefService = cityData.Get("defends");
            // Each entry in the defends array becomes one defender, in array order; an empty array
            // gives an empty list and still marks the city initialized.
            for (int i = 0; i < mArrDefService.GetLength(); i++)
            {
                mDefenceInfo.Add(new GuildCityDefenceMemberInfo(mArrDefService.Get(i)));
            }
            mInitialized = true;
        }

        /// <summary>
        /// Writable so the badge count reported by the city view can be stored back into the shared
        /// data.
        /// </summary>
        public int badgeNum { get { return mBadgeNum; } set { mBadgeNum = value; } }
        public string cityId { get { return mCityId; } }
        public string cityName { get { return mCityName; } }
        public List<GuildCityDefenceMemberInfo> defenceInfo { get { return mDefenceInfo; } }
        public bool initialized { get { return mInitialized; } }
        public bool isEnemy { get { return mIsEnemy; } set { mIsEnemy = value; } }


    }
}
