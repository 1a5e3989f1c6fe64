/*
 * Builds the client-side view of one guild from a server JSON reply. The constructor copies the
 * guild's summary fields, resolves level-dependent limits through UpdateExp and GuildManager, then
 * turns each entry of "members" into a GuildMemberInfo. While parsing, it picks out the president
 * and the local player (matched against PlayerInfo's gpId), counts vice presidents and orders the
 * member list by online state, fight power and last login. Later calls change that state in place:
 * they add, refresh or remove members by gpId, reassign the president and broadcast wealth changes
 * through EventNotificationCenter. The detail JSON is kept so the UI can read it directly.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	public class GuildInfo
	{
		protected string mGuildId;
		protected string mGuildName; 
        protected string mGuildDesc;
		protected int mGuildLogoId;
        protected int mGuildLevel = 1;
		/// <summary>
		/// Cached level config; UpdateExp compares by reference and re-reads sub-modules and the
		/// member cap only when a different object comes back.
		/// </summary>
		protected GuildLevelConfig mLevelCfg;
		/// <summary>
		/// Stays null until UpdateExp assigns it; while it is null, GetOpenSubModules returns null
		/// and HasOpenSubModule returns false.
		/// </summary>
		protected GuildSubModule mOpenSubModules;
		protected int mGuildRank;
        protected int mGuildFightPower;
        protected string mGuildLeader;  

        protected int mMsgCount;
        protected List<GuildMemberInfo> mGuildMemberList = new List<GuildMemberInfo>();
		protected int mSocietyWealth;
        /// <summary>
        /// Set only from the level config in UpdateExp.
        /// </summary>
        protected int mGuildMaxMemberCount;
        /// <summary>
        /// Fixed cap of 2, reported by GetMaxVicepresidentCount.
        /// </summary>
        protected const int MAX_VICEPRESIDENT_COUNT =2;
        /// <summary>
        /// Counted while the constructor parses members and afterwards changed only through
        /// SetNowVicepresidentCount; adding, removing or re-ranking members leaves it as it is.
        /// </summary>
        protected int mNowVicepresidentCount;                           //当前副会长值
        
        protected GuildMemberInfo mGuildPresidentInfo;  //会长
        /// <summary>
        /// Held apart from mGuildMemberList during parsing and then inserted at index 0;
        /// IsPresident compares this reference with mGuildPresidentInfo.
        /// </summary>
        protected GuildMemberInfo mPlayerGuildInfo;    //玩家自己
        /// <summary>
        /// Replaced in the constructor by the "societyDetailInfo" object; UpdateExp writes a
        /// "guildLevel" entry into it and GetGuildJson hands it to callers.
        /// </summary>
        private JsonValue guildDetailInfo = new JsonValue();

        public GuildInfo(JsonValue json)
        {
            mMsgCount = json.Get("newSocietyMsgCount").GetInt();
            guildDetailInfo = json.Get("societyDetailInfo");
            mGuildId = guildDetailInfo.Get("id").GetString();
            mGuildName = guildDetailInfo.Get("name").GetString();
			mGuildLogoId = guildDetailInfo.Get("logo").GetInt();
			mGuildDesc = guildDetailInfo.Get("des").GetString();
            mGuildLevel = guildDetailInfo.Get("level").GetInt();
			mGuildRank = guildDetailInfo.Get("rank").GetInt();
            mSocietyWealth = guildDetailInfo.Get("societyWealth").GetInt();
            mGuildFightPower = guildDetailInfo.Get("battleCombat").GetInt();
            mGuildLeader = guildDetailInfo.Get("lordGpId").GetString();

            // Must run after mGuildLevel and guildDetailInfo are set, because it looks up the
            // level config by mGuildLevel and writes guildLevel into guildDetailInfo.
            UpdateExp();

            JsonValue memberSet = guildDetailInfo.Get("members");
            
            // Walks the members from last to first. The duty checks and the local-player check are
            // independent, so a vice president or president who is also the local player ends with
            // sort 5000.
            for (int i = memberSet.GetLength() - 1; i >= 0; --i)
            {
                GuildMemberInfo guildMemberInfo = new GuildMemberInfo(memberSet.Get(i));
                if (guildMemberInfo.GetDuty() == GuildDuty.GUILD_DUTY_VICEPRESIDENT)
                {
                    mNowVicepresidentCount++;
                    // The weights 2000, 3000 and 5000 are stored on each member; the ordering loop
                    // later in this constructor does not read them.
                    guildMemberInfo.sort = 2000;
                }
                if (guildMemberInfo.GetDuty() == GuildDuty.GUILD_DUTY_PRESIDENT)
                {
                    mGuildPresidentInfo = guildMemberInfo;
                    guildMemberInfo.sort = 3000;
                }
                // In this loop only the local player's entry is kept out of mGuildMemberList;
                // every other member, the president included, is appended.
                if (guildMemberInfo.GetId().Equals(PlayerInfo.GetInstance().GetGpId()))
                {
                    mPlayerGuildInfo = guildMemberInfo;
                    guildMemberInfo.sort = 5000;
                }
                else
                {
                    mGuildMemberList.Add(guildMemberInfo);
                }
            }

            // The local player is always put back at the front. If the player is not among the
            // members, nothing is inserted here.
            if (mPlayerGuildInfo != null)
            {
                mGuildMemberList.Insert(0, mPlayerGuildInfo);
            }

            // Bubble sort over the whole list, the local player included, so the player's final
            // index follows the same rules. Online members come before offline ones, online
            // members are ordered by fight power descending and offline members by last login
            // descending. Example: [A offline with last login 100, B online with power 500, C
            // online with power 800] becomes [B, C, A] after the first pass and [C, B, A] after
            // the second.
            for (int i = 0; i < mGuildMemberList.Count; ++i)
            {
                for (int j = 0; j < mGuildMemberList.Count - 1; ++j)
                {
                    // A swap happens when j is offline and j+1 is online, when both are online and
                    // j has less power, or when j is offline and logged in earlier; an online j
                    // never moves behind an offline j+1.
                    if((!mGuildMemberList[j].IsOnline() && mGuildMemberList[j + 1].IsOnline())
                       || (mGuildMemberList[j].IsOnline() && mGuildMemberList[j + 1].IsOnline()
                        && (mGuildMemberList[j].GetFightPower() < mGuildMemberList[j + 1].GetFightPower()))
                       || (!mGuildMemberList[j].IsOnline()
                           && (mGuildMemberList[j].GetLastLoginTime() < mGuildMemberList[j + 1].GetLastLoginTime())))
                    {
                        GuildMemberInfo tempMemberInfo = mGuildMemberList[j];
                        mGuildMemberList[j] = mGuildMemberList[j + 1];
                        mGuildMemberList[j + 1] = tempMemberInfo;
                    }
                }
            }
        }

        /// <summary>
        /// 获取副会长最大值
        /// </summary>
        /// <returns></returns>
        public int GetMaxVicepresidentCount()
        {
            return MAX_VICEPRESIDENT_COUNT;
        }

        /// <summary>
        /// 设置当前副会长
        /// </summary>
        /// <param name="count"></param>
        public void SetNowVicepresidentCount(int count)
        {
            mNowVicepresidentCount = count;
        }

        /// <summary>
        /// 获取当前副会长数
        /// </summary>
        /// <returns></returns>
        public int GetNowVicepresidentCount()
        {
            return mNowVicepresidentCount;
        }

        public void Clear()
        {
            // Empties only the member list; the president and player references, the
            // vice-president count and the JSON are left as they were.
            mGuildMemberList.Clear();
        }

        public string GetGuildId()
        {
            return mGuildId;
        }

        public string GetGuildLeader()
        {
            return mGuildLeader;
        }

        public int GetGuildLogoId()
        {
            return mGuildLogoId;
        }

        public void SetGuildLogoId(int logoId)
        {
            mGuildLogoId = logoId;
        }

        public int GetGuildLevel()
        {
            return mGuildLevel; 
        }

        public int GetGuildRank()
        {
            return mGuildRank;
        }

        public string GetGuildName()
        {
            return mGuildName;
        }

        public int GetGuildFightPower()
        {
            return mGuildFightPower;
        }

        public string GetGuildPresidentName()
        {
            // Returns an empty string when no parsed member had the president duty.
            return mGuildPresidentInfo == null ? string.Empty : mGuildPresidentInfo.GetName();
        }

		public GuildMemberInfo GetPresidentInfo()
		{
			return mGuildPresidentInfo;
		}

        public GuildMemberInfo GetPlayerGuildInfo()
        {
            return mPlayerGuildInfo;
        }

        /// <summary>
        /// 强制同步一次玩家帮贡，用以等废除guild通知后使用的临时方法
        /// </summary>
        public void SynPlayerDonate()
        {
            if (mPlayerGuildInfo != null)
            {
                // Overwrites the player's donate value with the knapsack count of item 1003; does
                // nothing when the local player was not found among the members.
                mPlayerGuildInfo.SetDonateValue(KnapsackManager.GetInstance().GetItem(1003).GetNum());
            }
        }

        public bool IsPresident()
        {
            // Compares the two references, not their gpIds.
            return mGuildPresidentInfo == mPlayerGuildInfo;
        }

        public void SetGuildPresident(GuildMemberInfo memberInfo)
        {
            // Swaps duties: the old president takes the new president's previous duty, then the
            // new member becomes president. Passing null or the current president changes nothing.
            if (memberInfo != null && memberInfo != mGuildPresidentInfo)
            {
                mGuildPresidentInfo.SetDuty(memberInfo.GetDuty());
                mGuildPresidentInfo = memberInfo;
                memberInfo.SetDuty(GuildDuty.GUILD_DUTY_PRESIDENT);

            }
        }

        public void AddGuildMember(GuildMemberInfo memberInfo)
        {
            // Looks up by gpId first, so adding someone already listed refreshes the existing
            // object in place and the list gains no duplicate.
            GuildMemberInfo existedMemberInfo = GetGuildMemberById(memberInfo.GetId());
            if (existedMemberInfo != null) //如果是同一个人，那么就直接更新旧数据
            {
                existedMemberInfo.Refresh(memberInfo);
                return;
            }
            mGuildMemberList.Add(memberInfo);
        }

        public bool RemoveGuildMember(string gpId)
        {
            // The president cannot be removed while the list holds more than one member; a gpId
            // that is not in the list still returns true.
            if (gpId == mGuildPresidentInfo.GetId() && mGuildMemberList.Count > 1)
            {
                return false;
            }
            GuildMemberInfo memberInfo = GetGuildMemberById(gpId);
            if (memberInfo != null)
            {
                mGuildMemberList.Remove(memberInfo);
            }
            return true;
        }

        public bool RemoveGuildMember(GuildMemberInfo memberInfo)
        {

            // Removes by reference and reports whether that exact object was in the list; unlike
            // the gpId overload it makes no president check.
            return mGuildMemberList.Remove(memberInfo);
        }

        public int GetGuildMaxMemberCount()
        {
            return mGuildMaxMemberCount;
        }

        public int GetGuildCurMemberCount()
        {
            // Counts list entries, which includes the local player when the constructor found
            // them.
            return mGuildMemberList.Count;
        }

        public string GetGuildDesc()
        {
            return mGuildDesc;
        }

        public void SetGuildDesc(string str)
        {
            mGuildDesc = str;
        }

        public List<GuildMemberInfo> GetGuildMemberList()
        {
            // Returns the live list, so callers that modify it change this guild's member state
            // directly.
            return mGuildMemberList;
        }


        public GuildMemberInfo GetGuildMemberById(string inId)
        {
            GuildMemberInfo result = null;

            // Linear scan by gpId that returns the first match, or null when none matches.
            foreach (GuildMemberInfo member in mGuildMemberList)
            {
                if (member.GetId().Equals(inId))
                {
                    result = member;
                    break;
                }
            }

            return result; 
        }

        public int msgCount
        {
            get
            {
                return mMsgCount;
            }

            set
            {
                mMsgCount = value;
            }
        }

		public void AddWealth(int num)
		{
			this.mSocietyWealth += num;
			EventNotificationCenter.GetInstance().Broadcast("Guild_wealth_change", this.mSocietyWealth);
		}

		public int GetSocietyWealth()
		{
			return mSocietyWealth;
		}

		public void InitSocietyWealth(int societyWealth)
		{
			// Sets the total instead of adding to it, but broadcasts the same
			// "Guild_wealth_change" event as AddWealth.
			mSocietyWealth = societyWealth;
			EventNotificationCenter.GetInstance().Broadcast("Guild_wealth_change", this.mSocietyWealth);
		}

		public int[] GetOpenSubModules()
		{
			if(mOpenSubModules != null)
			{
				return mOpenSubModules.GetOpenSubModule();
			}
			return null;
		}

		public bool HasOpenSubModule(int submoduleId)
		{
			if (mOpenSubModules != null)
			{
				return mOpenSubModules.HasOpenSubGuildModule(submoduleId);
			}
			return false;
		}

        /// <summary>
        /// (策划要求)UI直接获取并显示详细信息见此Json
        /// </summary>
        /// <returns></returns>
        public JsonValue GetGuildJson()
        {
            return guildDetailInfo;
        }

        protected void UpdateExp()
        {
            // Asks GuildManager for the config of the current level; only when the returned object
            // differs from the cached one are the sub-modules and member cap read again.
            GuildLevelConfig levelCfg = GuildManager.GetInstance().GetGuildLevelByLevel(mGuildLevel);
            if (levelCfg != mLevelCfg)
            {
                mLevelCfg = levelCfg;
                mOpenSubModules = mLevelCfg.GetOpenSubModules();
                mGuildMaxMemberCount = levelCfg.GetMaxMemberNum();
            }
            // An existing guildLevel is removed before it is added again, so the JSON keeps a
            // single guildLevel entry equal to mGuildLevel.
            if (guildDetailInfo.Get("guildLevel").IsNull())
            {
                guildDetailInfo.Add("guildLevel", mGuildLevel);
            }
            else
            {
                guildDetailInfo.Remove("guildLevel");
                guildDetailInfo.Add("guildLevel", mGuildLevel);
            }
        }
		
	}

}
