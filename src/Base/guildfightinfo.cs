/*
 * Wraps one side's guild fight data: its badge count and its list of cities, built once from JSON.
 * The isEnemy flag passed in is handed to each city.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Base
{
    public class GuildFightInfo
    {
        private int mBadgeNum;  //当前装备盾牌数
        private List<GuildCityInfo> mGuildCityInfos = null;
        private string mGuildName;

        //标识该军团战斗信息是否成功从JsonValue初始化
        private bool mInitialzed = false;

        public GuildFightInfo(JsonValue guildFightData, bool isEnemy=false)
        {
            // Null or JSON-null input leaves initialized false and the city list null, so
            // GetCityData returns null for any index.
            if (guildFightData == null || guildFightData.IsNull())
            {
                return;
            }
            mBadgeNum = guildFightData.Get("badageNum").GetInt();
            mGuildName = "WIN1o";//暂时未用到先写死
            mGuildCityInfos = new List<GuildCityInfo>();
            JsonValue j = guildFightData.Get("citys");
            for(int i=0; i<j.GetLength(); i++)
            {
                mGuildCityInfos.Add(new GuildCityInfo(j.Get(i), isEnemy));
            }
            // Set only after every city has been parsed.
            mInitialzed = true;
        }

        public int badgeNums
        { 
            get
            {
                return this.mBadgeNum; 
            }
        }

        public string guildName
        {
            get
            {
                return this.mGuildName;
            }
        }

        public GuildCityInfo GetCityData(int index)
        {
            // An out-of-range index returns null instead of throwing. For example, with 3 cities,
            // index 3 or -1 gives null.
            if (mGuildCityInfos == null || index < 0 || mGuildCityInfos.Count <= index)
            {
                return null;
            }
            return this.mGuildCityInfos[index];
        }

        public bool initialized
        {
            get
            {
                return this.mInitialzed;
            }
        }
    }
}
