/*
 * Loads every guild-related setting once, in the constructor, from the GlobalConfig singleton,
 * then exposes each value through a read-only property with no further lookups. Integer values are
 * copied into fields at construction, so a GuildConfig built earlier keeps the numbers it read
 * then. Some fields start with an inline value that the constructor passes to GetGameIntByKey as
 * its second argument. Others are read with the one-argument overload or an explicit 0. The config
 * keys mostly say "society" where the fields and properties say "guild".
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Base
{
    public class GuildConfig
    {
        //配置
        protected int[] mArrGuildShopRefreshTime;//两次刷新时间
        /// <summary>
        /// Read from "devoteOfRefreshSocietyStore" through the same array lookup, also without a
        /// second argument.
        /// </summary>
        protected int[] mArrGuildShopRefreshNeedDonateNum;  //刷新时需要的贡献度
        /// <summary>
        /// Field initializers such as this 100 run before the constructor body, so they are the
        /// values the constructor passes to GetGameIntByKey as the second argument.
        /// </summary>
        protected int mApplicantListMaxCount = 100; //申请列表数量
        /// <summary>
        /// Passed with 3 to the "societyNameMinLength" lookup; it is read independently of the
        /// maximum below.
        /// </summary>
        protected int mGuildNameMinLength = 3;     //帮会名称最小长度
        /// <summary>
        /// Passed with 7 to the "societyNameMaxLength" lookup.
        /// </summary>
        protected int mGuildNameMaxLength = 7;    //帮会名称最大长度
        /// <summary>
        /// Unlike the open-level and count fields below, this one is read with an explicit 0 as the
        /// second argument, from "societySealNeedPlayerNum".
        /// </summary>
        protected int mGuildLockDemonNeedPlayerNum;
        /// <summary>
        /// Read from "chatSpaceTime" with the one-argument overload and exposed as
        /// guildChatSpaceTime.
        /// </summary>
        protected int mChatSpaceTime;
        /// <summary>
        /// This field through mGuildBossOpenLv, plus mGuildFightOpenLv, come from keys of the form
        /// societyBuilding...OpenLevel, each read with the one-argument overload.
        /// </summary>
        protected int mGuildDonateOpenLv;
        protected int mGuildShopOpenLv;
        protected int mGuildWorshipIncentiveOpenLv;
        protected int mGuildRainbowOpenLv;
        /// <summary>
        /// Read from "societyBuildingDarkInvasionOpenLevel".
        /// </summary>
        protected int mGuildDarkHitOpenLv;
        /// <summary>
        /// Read from "societyBuildingSealOpenLevel", the same Seal naming as the key behind
        /// mGuildLockDemonNeedPlayerNum.
        /// </summary>
        protected int mGuildLockDemonOpenLv; 
        protected int mGuildBossOpenLv; 
        /// <summary>
        /// Begin and end hours come from "societyBossBeginHour" and "societyBossEndHour"; this
        /// class stores them as read and never compares them.
        /// </summary>
        protected int mGuildBossOpenBeginHour;
        protected int mGuildBossOpenEndHour;
        /// <summary>
        /// Read from "societyBossBattleMaxCount".
        /// </summary>
        protected int mGuildBossCanOpenCounts;
        /// <summary>
        /// Read from "societyBossBattleContinueTime"; exposed through the property spelled
        /// guildBossContinuesMins.
        /// </summary>
        protected int mGuildBossContinueMins;
        protected int mGuildFightOpenLv;
        /// <summary>
        /// Both sign-up bounds and mGuildFightTime come from keys ending in DayOfWeek, so despite
        /// the Time suffix they hold whatever day-of-week integer the config stores.
        /// </summary>
        protected int mGuildFightSignUpBeginTime;
        protected int mGuildFightSignUpEndTime;
        protected int mGuildFightTime;
        /// <summary>
        /// Begin and end hours come from "societyBattleBeginHour" and "societyBattleEndHour".
        /// </summary>
        protected int mGuildFightBeginHour;
        protected int mGuildFightEndHour;
        /// <summary>
        /// Read from "societyBattleMaxCount".
        /// </summary>
        protected int mGuildFightAttackMaxCount;
        protected int mGuildFightCityNum;
        /// <summary>
        /// Read from "societyBattleCityBadageCount"; the lookup string is matched exactly as
        /// written in the constructor.
        /// </summary>
        protected int mGuildFightCityInitialBadgeNum;
        /// <summary>
        /// Read from "societyBattleCityDefendPlayerMaxCount".
        /// </summary>
        protected int mGuildFightCityMaxDefencePlayerNum;
        /// <summary>
        /// Has no initializer, so the constructor passes its default 0 as the second argument for
        /// "costMoneyOfCreateSociety".
        /// </summary>
        protected int mGuildCreateCostNum;
      
        protected int mGuildLogContentMaxCount = 100;     //帮会日志内容最大字数
        protected int mGuildAnnounceContentMaxCount = 50;     //帮会公告最大字数
        /// <summary>
        /// Like the two fields above, this is passed as a second argument: 100, 50 and 20 go to the
        /// "societyLogContentMaxCount", "societyAnnounceContentMaxCount" and
        /// "baseLevelOfEnterSociety" lookups.
        /// </summary>
        protected int mBaseLevelOfEnterGuild = 20;  //可以加入帮会的等级限制

        /// <summary>
        /// Runs every lookup in sequence against one GlobalConfig instance; each assignment reads
        /// only its own key and its own field, so the calls can be reordered without changing
        /// results.
        /// </summary>
        public GuildConfig()
        {
            GlobalConfig gblCfg = GlobalConfig.GetInstance();

            mGuildCreateCostNum = gblCfg.GetGameIntByKey("costMoneyOfCreateSociety", mGuildCreateCostNum);
            mApplicantListMaxCount = gblCfg.GetGameIntByKey("applicantListMaxCount", mApplicantListMaxCount);
            mGuildNameMinLength = gblCfg.GetGameIntByKey("societyNameMinLength", mGuildNameMinLength);
            mGuildNameMaxLength = gblCfg.GetGameIntByKey("societyNameMaxLength", mGuildNameMaxLength);
            mGuildLogContentMaxCount = gblCfg.GetGameIntByKey("societyLogContentMaxCount", mGuildLogContentMaxCount);
            mGuildAnnounceContentMaxCount = gblCfg.GetGameIntByKey("societyAnnounceContentMaxCount", mGuildAnnounceContentMaxCount);
            mBaseLevelOfEnterGuild = gblCfg.GetGameIntByKey("baseLevelOfEnterSociety", mBaseLevelOfEnterGuild);
            mArrGuildShopRefreshTime = gblCfg.GetGameIntArrayByKey("societyShopInfoRefreshHours");
            mArrGuildShopRefreshNeedDonateNum = gblCfg.GetGameIntArrayByKey("devoteOfRefreshSocietyStore");
            mGuildLockDemonNeedPlayerNum = gblCfg.GetGameIntByKey("societySealNeedPlayerNum",0);
            mChatSpaceTime = gblCfg.GetGameIntByKey("chatSpaceTime");
            mGuildDonateOpenLv = gblCfg.GetGameIntByKey("societyBuildingDevoteOpenLevel");
            mGuildShopOpenLv = gblCfg.GetGameIntByKey("societyBuildingShopOpenLevel");
            mGuildFightOpenLv = gblCfg.GetGameIntByKey("societyBuildingBattleOpenLevel");
            mGuildWorshipIncentiveOpenLv = gblCfg.GetGameIntByKey("societyBuildingWorshipEncourageOpenLevel");
            mGuildRainbowOpenLv = gblCfg.GetGameIntByKey("societyBuildingRainbowFruitOpenLevel");
            mGuildDarkHitOpenLv = gblCfg.GetGameIntByKey("societyBuildingDarkInvasionOpenLevel");
            mGuildLockDemonOpenLv = gblCfg.GetGameIntByKey("societyBuildingSealOpenLevel");
            mGuildBossOpenLv = gblCfg.GetGameIntByKey("societyBuildingBossOpenLevel");
            mGuildBossOpenBeginHour = gblCfg.GetGameIntByKey("societyBossBeginHour");
            mGuildBossOpenEndHour = gblCfg.GetGameIntByKey("societyBossEndHour");
            mGuildBossCanOpenCounts = gblCfg.GetGameIntByKey("societyBossBattleMaxCount");
            mGuildBossContinueMins = gblCfg.GetGameIntByKey("societyBossBattleContinueTime");
            mGuildFightSignUpBeginTime = gblCfg.GetGameIntByKey("societyBattleSignBeginDayOfWeek");
            mGuildFightSignUpEndTime = gblCfg.GetGameIntByKey("societyBattleSignEndDayOfWeek");
            mGuildFightTime = gblCfg.GetGameIntByKey("societyBattleDayOfWeek");
            mGuildFightBeginHour = gblCfg.GetGameIntByKey("societyBattleBeginHour");
            mGuildFightEndHour = gblCfg.GetGameIntByKey("societyBattleEndHour");
            mGuildFightAttackMaxCount = gblCfg.GetGameIntByKey("societyBattleMaxCount");
            mGuildFightCityNum = gblCfg.GetGameIntByKey("societyBattleCityCount");
            mGuildFightCityInitialBadgeNum = gblCfg.GetGameIntByKey("societyBattleCityBadageCount");
            mGuildFightCityMaxDefencePlayerNum = gblCfg.GetGameIntByKey("societyBattleCityDefendPlayerMaxCount");
            
        }

        public int guildCreateCostNum
        {
            get
            {
                return mGuildCreateCostNum;
            }
        }

        public int applicantListMaxCount
        {
            get
            {
                return mApplicantListMaxCount;
            }
        }

        public int guildNameMinLength
        {
            get
            {
                return mGuildNameMinLength;
            }
        }

        public int guildNameMaxLength
        {
            get
            {
                return mGuildNameMaxLength;
            }
        }

        public int guildLogContentMaxCount
        {
            get
            {
                return mGuildLogContentMaxCount;
            }
        }

        public int guildAnnounceContentMaxCount
        {
            get
            {
                return mGuildAnnounceContentMaxCount;
            }
        }

        public int baseLevelOfEnterGuild
        {
            get
            {
                return mBaseLevelOfEnterGuild;
            }
        }

        /// <summary>
        /// Returns the stored array itself, not a copy, so a caller that writes into it changes
        /// what every later reader of this GuildConfig sees.
        /// </summary>
        public int[] guildShopRefreshTime
		{
			get
			{
				return mArrGuildShopRefreshTime;
			}
		}

		/// <summary>
		/// Like guildShopRefreshTime, this hands out the stored array reference.
		/// </summary>
		public int[] guildShopRefreshNeedDonateNum
		{
			get
			{
				return mArrGuildShopRefreshNeedDonateNum;
			}
        }

        public int guildLockDemonNeedPlayerNum
        {
            get
            {
                return mGuildLockDemonNeedPlayerNum;
            }
        }

        /// <summary>
        /// Exposes mChatSpaceTime under a guild-prefixed name, though its key is "chatSpaceTime".
        /// </summary>
        public int guildChatSpaceTime
        {
            get
            {
                return mChatSpaceTime;
            }
        }

        public int guildDonateOpenLv
        {
            get
            {
                return mGuildDonateOpenLv;
            }
        }

        public int guildShopOpenLv
        {
            get
            {
                return mGuildShopOpenLv;
            }
        }

        public int guildFightOpenLv
        {
            get
            {
                return mGuildFightOpenLv;
            }
        }

        public int guildWorshipIncentiveOpenLv
        {
            get
            {
                return mGuildWorshipIncentiveOpenLv;
            }
        }

        public int guildRainbowOpenLv
        {
            get
            {
                return mGuildRainbowOpenLv;
            }
        }

        public int guildDarkHitOpenLv
        {
            get
            {
                return mGuildDarkHitOpenLv;
            }
        }

        public int guildLockDemonOpenLv
        {
            get
            {
                return mGuildLockDemonOpenLv;
            }
        }

        public int guildBossOpenLv
        {
            get
            {
                return mGuildBossOpenLv;
            }
        }

        public int guildBossOpenBeginHour
        {
            get
            {
                return mGuildBossOpenBeginHour;
            }
        }

        public int guildBossOpenEndHour
        {
            get
            {
                return mGuildBossOpenEndHour;
            }
        }

        public int guildBossCanOpenCounts
        {
            get
            {
                return mGuildBossCanOpenCounts;
            }
        }

        /// <summary>
        /// The property says Continues while its field says Continue; a search for either spelling
        /// alone misses the other.
        /// </summary>
        public int guildBossContinuesMins
        {
            get
            {
                return mGuildBossContinueMins;
            }
        }

        /// <summary>
        /// Holds the value read from "societyBattleSignBeginDayOfWeek".
        /// </summary>
        public int guildFightSignUpBeginTime
        {
            get
            {
                return mGuildFightSignUpBeginTime;
            }
        }

        public int guildFightSignUpEndTime
        {
            get
            {
                return mGuildFightSignUpEndTime;
            }
        }

        /// <summary>
        /// Holds the value read from "societyBattleDayOfWeek", not a time of day.
        /// </summary>
        public int guildFightTime
        {
            get
            {
                return mGuildFightTime;
            }
        }

        public int guildFightBeginHour
        {
            get
            {
                return mGuildFightBeginHour;
            }
        }

        public int guildFightEndHour
        {
            get
            {
                return mGuildFightEndHour;
            }
        }

        public int guildFightAttackMaxCount
        {
            get
            {
                return mGuildFightAttackMaxCount;
            }
        }

        public int guildFightCityNum
        {
            get
            {
                return mGuildFightCityNum;
            }
        }

        public int guildFightCityInitialBadgeNum
        {
            get
            {
                return mGuildFightCityInitialBadgeNum;
            }
        }

        public int guildFightCityMaxDefencePlayerNum
        {
            get
            {
                return mGuildFightCityMaxDefencePlayerNum;
            }
        }
    }
} 
