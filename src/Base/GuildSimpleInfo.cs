/*
 * Holds a guild's summary for guild lists and search. It is built either from a server JSON object
 * or from a full GuildInfo. The JSON constructor checks the level against the level config. An
 * unknown level becomes 1 with an empty sub-module set, and a known level takes the config's level
 * and sub-modules. The apply-limit type and value drive the limit title, the limit description and
 * CheckApplyLimit, which compares the value with the player's battle value.
 */
using UnityEngine;


namespace Base
{
    /// <summary>
    /// 公会信息需要的字段比较少，这里用于显示公会列表和搜索公会
    /// 基本信息
    /// </summary>
    public class GuildSimpleInfo
    {
        protected string mGuildId;//编号
        protected string mGuildName;//名称
        protected string mGuildPresidentName;//会长名称
        protected int mGuildLogoId;//图标
        protected int mGuildLevel;//等级
        protected int mGuildPresidentLevel;//会长等级
        protected int mGuildFightPower;//战斗力
        protected int mMaxMemberCount;//最大可容纳人数

        protected int mCurMemberCount;//当前公会人数
        protected int mGuildRank;//排名
        protected int mApplyGuildState;//申请状态
        protected int mApplyGuildLimitType;//申请公会的最低限制类型
        protected int mApplyGuildLimitVal;//申请公会最低限制值
        protected string mGuildDes;//公会标语

        /// <summary>
        /// Assigned only by the JSON constructor.
        /// </summary>
        protected GuildSubModule mOpenSubModule;

        #region 构造函数
        public GuildSimpleInfo(JsonValue json)
        {
            mGuildId = json.Get("id").GetString();
            mGuildName = json.Get("name").GetString();
            mGuildLogoId = json.Get("logo").GetInt();
            mGuildLevel = json.Get("level").GetInt();
            GuildLevelConfig levelConfig = GuildManager.GetInstance().GetGuildLevelByLevel(mGuildLevel);
            if (levelConfig == null)
            {
                // Example: a level of 99 with no matching config is stored as 1 with no open
                // sub-modules.
                mGuildLevel = 1;
                mOpenSubModule = new GuildSubModule(null);
            }
            else
            {
                mOpenSubModule = levelConfig.GetOpenSubModules();
                // The stored level comes from the config object, not directly from the JSON value.
                mGuildLevel = levelConfig.GetLevel();
            }
            mGuildPresidentName = json.Get("societyLordName").GetString();
            mGuildPresidentLevel = json.Get("societyLordLevel").GetInt();
            mCurMemberCount = json.Get("memberNum").GetInt();
            mMaxMemberCount = json.Get("maxMemberNum").GetInt();
            mGuildFightPower = json.Get("battleCombat").GetInt();
            mGuildRank = json.Get("rank").GetInt();
            mApplyGuildState = json.Get("applyStatus").GetInt();
            mGuildDes = json.Get("des").GetString();
            mApplyGuildLimitType = json.Get("applyLimitType").GetInt();
            mApplyGuildLimitVal = json.Get("applyLimitCombat").GetInt();
        }

        public GuildSimpleInfo(GuildInfo guildInfo)
        {
            mGuildId = guildInfo.GetGuildId();
            mGuildName = guildInfo.GetGuildName();
            mGuildLogoId = guildInfo.GetGuildLogoId();
            mGuildLevel = guildInfo.GetGuildLevel();
            mGuildPresidentName = guildInfo.GetGuildPresidentName();
            mGuildPresidentLevel = guildInfo.GetPresidentInfo().GetLevel();
            mGuildFightPower = guildInfo.GetGuildFightPower();
            mGuildRank = guildInfo.GetGuildRank();
            mCurMemberCount = guildInfo.GetGuildCurMemberCount();
            mMaxMemberCount = guildInfo.GetGuildMaxMemberCount();
            // State 1 makes HasApply return true. The GuildInfo constructor leaves the limit type
            // and value at 0.
            mApplyGuildState = 1;//默认加入。
            mGuildDes = guildInfo.GetGuildDesc();
        }
        #endregion

        #region data method
        public string GetGuildId()
        {
            return mGuildId;
        }

        public int GetGuildLogoId()
        {
            return mGuildLogoId;
        }

        public int GetGuildLevel()
        {
            return mGuildLevel;
        }

        public string GetGuildName()
        {
            return mGuildName;
        }

        public int GetGuildFightPower()
        {
            return mGuildFightPower;
        }

        public int GetGuildRank()
        {
            return mGuildRank;
        }

        public string GetGuildPresidentName()
        {
            return mGuildPresidentName;
        }

        public int GetGuildPresidentLevel()
        {
            return mGuildPresidentLevel;
        }

        public bool HasApply()
        {
            return mApplyGuildState == 1;
        }

        public bool IsFullMember()
        {
            // Uses >= so that an over-capacity guild also counts as full.
            return mCurMemberCount >= mMaxMemberCount;
        }

        public void SetFullMember()
        {
            // Makes IsFullMember return true locally without waiting for fresh server data.
            mCurMemberCount = mMaxMemberCount;
        }

        public void SetApplyState(int state)
        {
            mApplyGuildState = state;
        }

        public int GetGuildMaxMemberCount()
        {
            return mMaxMemberCount;
        }

        public int GetGuildCurMemberCount()
        {
            return mCurMemberCount;
        }

        public string GetGuildDes()
        {
            return mGuildDes;
        }

        public int[] GetOpenSubModules()
        {
            return mOpenSubModule.GetOpenSubModule();
        }

        public int GetLimitType()
        {
            return mApplyGuildLimitType;
        }

        public int GetLimitVal()
        {
            return mApplyGuildLimitVal;
        }

        public string GetlimitTil()
        {
            string title = string.Empty;
            // Type 0 gets the direct-join title, and every other type gets the limit title.
            if (mApplyGuildLimitType == 0)
            {
                title = LanguageManager.GetInstance().GetText("guild_apply_join_title");//直接加入
            }
            else
            {
                title = LanguageManager.GetInstance().GetText("guild_apply_limit_title");//限制条件
            }
            return title;
        }

        public string GetLimitDes()
        {
            string limitDes = string.Empty;
            // Types 0 and 2 both format the battle-power text with the limit value, and type 1
            // uses a fixed text. Any other type returns an empty string.
            if (mApplyGuildLimitType == 0)
            {
                limitDes = string.Format(LanguageManager.GetInstance().GetText("gyild_apply_power"), mApplyGuildLimitVal);//战斗力限制
            }
            else if (mApplyGuildLimitType == 1)
            {
                limitDes = LanguageManager.GetInstance().GetText("guild_apply_no_reveid");
            }
            else if (mApplyGuildLimitType == 2)
            {
                limitDes = string.Format(LanguageManager.GetInstance().GetText("gyild_apply_power"), mApplyGuildLimitVal);//战斗力限制
            }

            return limitDes;
        }

        public bool CheckApplyLimit()
        {
            // Example: type 0 with a value of 5000 allows a player with 6000 battle value but not
            // one with 4000. Type 1 and unknown types always return false.
            bool canApply = false;
            if (mApplyGuildLimitType == 0)
            {
                if (mApplyGuildLimitVal <= PlayerInfo.GetInstance().GetBattleVal())
                {
                    canApply = true;
                }
            }
            else if (mApplyGuildLimitType == 1)
            { }
            else if (mApplyGuildLimitType == 2)
            {
                if (mApplyGuildLimitVal <= PlayerInfo.GetInstance().GetBattleVal())
                {
                    canApply = true;
                }
            }

            return canApply;
        }
        #endregion
    }
}
