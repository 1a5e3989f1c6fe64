/*
 * Holds the nightmare-mode stage table and the player's progress through it. Init is a coroutine
 * that reads the stage config once and indexes each entry three ways: by story type then level, by
 * story id, and in file order with its position stored on the config. The single live instance
 * listens for the player-info event. LoadNightmareInfo takes the reward and purchase counts and
 * the highest cleared story id per type, works out the stage now open per type, and broadcasts a
 * refresh. Lineup screens read configs from here and record the type and floor of the battle being
 * entered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
	public class NightmareManager : IBaseManager
	{
		LSharpBehavior mBehavior;
		/// <summary>
		/// Story type to (story level to config), filled by AddConfig; a later entry with the same
		/// type and level replaces the earlier one.
		/// </summary>
		Dictionary<int, Dictionary<int, NightmareConfig>> mNightmareDic = new Dictionary<int, Dictionary<int, NightmareConfig>>();
		/// <summary>
		/// Story id to config, used to resolve the ids the server sends.
		/// </summary>
		Dictionary<int, NightmareConfig> mNightmareStoryDic = new Dictionary<int, NightmareConfig>();
		/// <summary>
		/// Every config in file order; each config's index equals its position here, and
		/// SetOpenCurLeve relies on that to step to the following entry.
		/// </summary>
		List<NightmareConfig> mNightmareConfigList = new List<NightmareConfig>();
		/// <summary>
		/// Per story type, the highest cleared story id reported by the server, or 0 when nothing
		/// is cleared.
		/// </summary>
		Dictionary<int, int> mOpenMaxLeve = new Dictionary<int, int>();
		/// <summary>
		/// Per story type, the story id the player may challenge next, derived from mOpenMaxLeve by
		/// SetOpenCurLeve.
		/// </summary>
		Dictionary<int, int> mOpenCurLeve = new Dictionary<int, int>();
		private NightmareConfig curNightmareConfig_;
		/// <summary>
		/// Latest constructed manager; the constructor replaces it and detaches the previous one's
		/// listener.
		/// </summary>
		static NightmareManager instance_ = null;

		//组队
		public struct LastTeamStoryBattle
		{
			public int storyId;
			public int levelMin;
			public int levelMax;
			public int visible;
			public string member1;
			public string member2;
		}

		//前段显示列表
		public const int TEAM_MENBER_NUM = 3;
		public const int TEAM_REPEAT_TIME = 5;
		public const int ROW_NUM = 3;
		/// <summary>
		/// Set to false by the single-battle lineup before it sends its battle request.
		/// </summary>
		public bool isTeamBattle;
		public LastTeamStoryBattle mLastTeamBattleData = new LastTeamStoryBattle();

		/// <summary>
		/// Remaining reward count, kept at 0 or above by the RewardRemainCount setter.
		/// </summary>
		int mRewardCount;
		public const string REFRESH_NIGHTMARE_LEVEL_INFO = "refresh_nightmare_level_info";
        const string GAME_CONIF_TEAM_STORY = "GameConfigNightmare";

		// 玩家上次战斗的层
		protected int mBattleNightmareType = 1;
		protected int mBattleNightmareFloor = 1;

        /// <summary>
        /// Cost of each purchase in order, read from the nightmareBuyCostMoney game value when
        /// player info arrives; GetBuyMoney indexes it by the number of purchases already made.
        /// </summary>
        List<int> BuyCountMoney = new List<int>();
        public const string NIGHTMARE_STORY_NAME_FORMAT = "nightmare_story_name_{0}";
        public const string NIGHTMARE_FLOOR_NAME_FORMAT = "floor_name_{0}";

        /// <summary>
        /// Only one manager receives player-info events: a previous instance has its listener
        /// removed before this one takes the static slot and subscribes.
        /// </summary>
        public NightmareManager(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            if(instance_ != null)
            {
                instance_.Destroy();
            }
            instance_ = this;

            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", LoadNightmareInfo);
        }

		public int BattleNightmareType
		{
			get { return mBattleNightmareType; }
			set { mBattleNightmareType = value;	}
		}

		public int BattleNightmareFloor
		{
			get { return mBattleNightmareFloor; }
			set { mBattleNightmareFloor = value; }
		}
        public int RewardRemainCount
        {
            get{return mRewardCount;}
            set
            {
                // Values of zero or below are stored as 0; for example 2 bought + 5 daily - 8 used
                // = -1 is stored as 0.
                if (value > 0)
                {
                    mRewardCount = value;
                }
                else
                {
                    mRewardCount = 0;
                }
            }
        }
        public int BuyRewardCount
        {
            get;set;
        }
		
        /// <summary>
        /// Detaches the player-info listener; the constructor calls this on the instance it
        /// replaces.
        /// </summary>
        private void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", LoadNightmareInfo);
        }

        public static NightmareManager GetInstance()
        {
            return instance_;
        }
        
        /// <summary>
        /// Undoes the MonitorManager registration made at the start of Init.
        /// </summary>
        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);
        }

        /// <summary>
        /// Coroutine. When the config has no root, it exits after registering with MonitorManager
        /// and the indexes stay empty. SetIndex(i) gets the loop position, so each config's index
        /// matches its slot in mNightmareConfigList, and the same entry goes into all three
        /// indexes.
        /// </summary>
        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            JsonValue json = BJUtility.LoadJsonConfig(GAME_CONIF_TEAM_STORY).Get("root");
            if (JsonUtility.IsNull(json))
            {
                yield break;
            }
            for(int i = 0; i < json.GetLength(); ++i)
            {
                JsonValue curJson = json.Get(i);
                NightmareConfig config = new NightmareConfig(curJson);
                config.SetIndex(i);
                AddConfig(config);
				mNightmareStoryDic[config.GetStoryId()] = config;
                mNightmareConfigList.Add(config);
            }
            yield return 1;
        }

		/// <summary>
		/// Creates the inner level table the first time a story type is seen, then stores the
		/// config under its level.
		/// </summary>
		void AddConfig(NightmareConfig config)
		{
			Dictionary<int, NightmareConfig> dic;
			if (!mNightmareDic.TryGetValue(config.GetStoryType(), out dic))
			{
				dic = new Dictionary<int, NightmareConfig>();
				mNightmareDic[config.GetStoryType()] = dic;
			}
			dic[config.GetStoryLevel()] = config;
		}

		public Dictionary<int, Dictionary<int, NightmareConfig>> GetNightmareDic()
		{
			return mNightmareDic;
		}

		/// <summary>
		/// Returns null for an unknown story type rather than throwing.
		/// </summary>
		public Dictionary<int, NightmareConfig> GetDicByType(int type)
		{
			if (mNightmareDic.ContainsKey(type))
			{
				return mNightmareDic[type];
			}
			return null;
		}

		/// <summary>
		/// Null when either the type or the level is absent.
		/// </summary>
		public NightmareConfig GetLevelConfig(int type, int level)
		{
			Dictionary<int, NightmareConfig> chapterDic = GetDicByType(type);
			if (chapterDic != null && chapterDic.ContainsKey(level))
			{
				return chapterDic[level];
			}
			return null;
		}

        public void SetCurNightmareConfig(NightmareConfig curNightmareConfig)
        {
            this.curNightmareConfig_ = curNightmareConfig;
        }

        public NightmareConfig GetCurNightmareConfig()
        {
            return this.curNightmareConfig_;
        }

		/// <summary>
		/// Null for story ids not in the loaded config, including 0.
		/// </summary>
		public NightmareConfig GetConfigByStoryId(int storyId)
		{
			if (mNightmareStoryDic.ContainsKey(storyId))
			{
				return mNightmareStoryDic[storyId];
			}
			return null;
		}
        //最大值等于 每日免费次数+vip免费次数-已经挑战回去的次数
        public void RefreshRemainCountByGetCount(int count)
        {
            RewardRemainCount = BuyRewardCount + GlobalConfig.GetInstance().GetGameIntByKey("nightmareDailyCount", 0) - count;
            EventNotificationCenter.GetInstance().Broadcast("refresh_nightnare_count");
        }

        /// <summary>
        /// Price of the next purchase: the entry at BuyRewardCount, or the last entry once
        /// purchases reach the list length. With prices 10, 20, 50 and 5 purchases made, it returns
        /// 50.
        /// </summary>
        public int GetBuyMoney()
        {
            if (BuyRewardCount >= BuyCountMoney.Count)
            {
                return BuyCountMoney[BuyCountMoney.Count - 1];
            }
            return BuyCountMoney[BuyRewardCount];
        }

        /// <summary>
        /// Counts and the price list are replaced only when both count keys are present. Each
        /// loaded story type then gets its highest cleared story id from nightmareInfo, keyed by
        /// the type as a string, or 0 for every type when nightmareInfo is absent. After that the
        /// open stage is recomputed and REFRESH_NIGHTMARE_LEVEL_INFO is broadcast.
        /// </summary>
        public void LoadNightmareInfo(JsonValue json)
        {
            if (json.HasKey("nightmareBuyCount") && json.HasKey("nightmareCount"))
            {
                BuyRewardCount = json.Get("nightmareBuyCount").GetInt();
                RewardRemainCount = BuyRewardCount + GlobalConfig.GetInstance().GetGameIntByKey("nightmareDailyCount", 0) - json.Get("nightmareCount").GetInt();
                JsonValue array = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("nightmareBuyCostMoney"));
                // A fresh list, so prices from an earlier call don't pile up.
                BuyCountMoney = new List<int>();
                for (int i = 0; i < array.GetLength(); ++i)
                {
                    BuyCountMoney.Add(array.Get(i).GetInt());
                }
            }
            JsonValue jsonCC = json.Get("nightmareInfo");
            if (jsonCC == null || jsonCC.IsNull())
            {
                //全部为第一章的难度
                foreach (var itemMain in GetNightmareDic())
                {
                    mOpenMaxLeve[itemMain.Key] = 0;
                }
            }
            else
            {
                foreach (var itemMain in GetNightmareDic())
                {
                    //获取服务器传过来的每章已挑战的最大难度
                    int maxStoryId = jsonCC.Get(itemMain.Key.ToString()).GetInt();
                    mOpenMaxLeve[itemMain.Key] = maxStoryId;
                }
            }
            SetOpenCurLeve();
            EventNotificationCenter.GetInstance().Broadcast(REFRESH_NIGHTMARE_LEVEL_INFO);
        }
        /// <summary>
        /// For each type, a cleared id of 0 maps to the lowest story id of that type. Otherwise the
        /// cleared config is found, and the open stage is the entry after it in file order, or the
        /// same entry when it is the last one. For example, a cleared id at list index 4 opens the
        /// story id at index 5. A cleared id missing from the config leaves that type's previous
        /// open stage in place.
        /// </summary>
        private void SetOpenCurLeve()
        {
            foreach (var item in mOpenMaxLeve)
            {
                NightmareConfig config = GetConfigByStoryId(item.Value);
                if (item.Value == 0)
                {
                    mOpenCurLeve[item.Key] = GetFirstStoryIdByType(item.Key);
                    continue;
                }
                else
                {
                    if (config == null || mNightmareConfigList.Count <= config.GetIndex())
                    {
                        continue;
                    }
                }
                NightmareConfig curConfig = null;
                if (config.GetIndex() + 1 >= mNightmareConfigList.Count)
                {
                    curConfig = mNightmareConfigList[config.GetIndex()];
                }
                else
                {
                    curConfig = mNightmareConfigList[config.GetIndex() + 1];
                }
                mOpenCurLeve[item.Key] = curConfig.GetStoryId();
            }
        }
        /// <summary>
        /// Returns 0 when the type has no open stage yet, such as before player info arrives.
        /// </summary>
        public int GetCurStoryIdByType(int type)
        {
            if (mOpenCurLeve.ContainsKey(type))
            {
                return mOpenCurLeve[type];
            }
            return 0;
        }
        /// <summary>
        /// Uses 0 as the "not yet set" marker and keeps the smallest story id; for ids 3005, 3001
        /// and 3003 it returns 3001.
        /// </summary>
        private int GetFirstStoryIdByType(int type)
        {
            Dictionary<int, NightmareConfig> dicStory = GetDicByType(type);
            int minStoryId = 0;
            foreach (var item in dicStory)
            {
                if (minStoryId == 0)
                {
                    minStoryId = item.Value.GetStoryId();
                }
                minStoryId = Mathf.Min(minStoryId, item.Value.GetStoryId());
            }
            return minStoryId;
        }
        /// <summary>
        /// Same scan as GetFirstStoryIdByType but over the level keys, so it returns the smallest
        /// level of the type.
        /// </summary>
        private int GetFirstLevelByType(int type)
        {
            Dictionary<int, NightmareConfig> item = GetDicByType(type);
            int minStoryId = 0;
            foreach (var itemStory in item)
            {
                if (minStoryId == 0)
                {
                    minStoryId = itemStory.Key;
                }
                minStoryId = Mathf.Min(minStoryId, itemStory.Key);
            }
            return minStoryId;
        }

		//设置战斗内容：梦境类型、关卡
		public void SetTypeAndFloor(int type, int floor)
		{
			// Records the battle being entered; the single lineup calls this when its battle
			// request succeeds.
			mBattleNightmareType = type;
			mBattleNightmareFloor = floor;
		}
	}
}
