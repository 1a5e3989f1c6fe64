/*
 * Holds the game's dragon data in a singleton: dragon configs, advance entries nested by dragon,
 * star and step, training entries by dragon and level, and the player's owned dragons. Init is a
 * coroutine that registers listeners and then loads the three config sets, one per yielded step;
 * Clear removes the listeners. Player data arrives with the "fetch_player_info" event and summons
 * arrive through SetDragonInfo, and both rebuild the summed training stats. NotifyDragon, also run
 * on "cost_info_event", rechecks every dragon through DragonItemBLL and broadcasts one on/off flag
 * for the UI.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Base
{
    public class DragonManager : IBaseManager
    {
        private static DragonManager mInstance;
        /// <summary>
        /// Dragon configs by dragon id.
        /// </summary>
        private Dictionary<int, DragonConfig> mConfigMap = new Dictionary<int, DragonConfig>();
        /// <summary>
        /// Advance entries: dragon id, then star, then step.
        /// </summary>
        private Dictionary<int, Dictionary<int, Dictionary<int, DragonAdvanceConfig>>> mAdvanceConfigMap = 
            new Dictionary<int, Dictionary<int, Dictionary<int, DragonAdvanceConfig>>>();
        /// <summary>
        /// Training entries: dragon id, then level minus one.
        /// </summary>
        private Dictionary<int, Dictionary<int, DragonTrainConfig>> mTrainConfigMap =
            new Dictionary<int, Dictionary<int, DragonTrainConfig>>();
            
		/// <summary>
		/// Sum of owned dragons' current-level training stats, keyed by BattlePropEnum name.
		/// </summary>
		private Dictionary<string, int> mAllDragonStrengthenPropMap = new Dictionary<string, int>();

		/// <summary>
		/// Owned dragons by id; a missing key means the dragon is not owned.
		/// </summary>
		private Dictionary<int, DragonInfo> mInfoMap = new  Dictionary<int, DragonInfo>();

        private const string DRAGON_CONFIG_PATH = "GameConfigDragon";
        private const string DRAGON_TRAIN_CONFIG_PATH = "GameConfigDragonLevel";
        private const string DRAGON_ADVANCE_CONFIG_PATH = "GameConfigDragonAdvanceStar";
        public const int DRAGON_INIT_STAR = 2;
		public DragonManager(LSharpBehavior behavior) {
			mBeh = behavior;
			// A new instance replaces the static one, calling Destroy on the previous instance
			// first.
			if(mInstance != null) {
				mInstance.Destroy();
			}
			mInstance = this;
		}

		public static DragonManager GetInstance() {
			return mInstance;
		}
        private LSharpBehavior mBeh;

		private void Destroy() {
		}

        public IEnumerator Init () {
            // Listeners are added before any data loads. Each yield splits loading across frames,
            // and advance entries load before training entries.
            MonitorManager.GetInstance().Add(this);
            EventNotificationCenter.GetInstance().AddListener<JsonValue>(
                    "fetch_player_info", NetLoadInfo);

            EventNotificationCenter.GetInstance().AddListener("cost_info_event",NotifyDragon);
            InitConfig();
            yield return 1;
            InitAdvanceConfig();
            yield return 1;
            InitTrainConfig();
            yield return 1;
        }

        public void Clear() {
            MonitorManager.GetInstance().Remove(this);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>(
                "fetch_player_info", NetLoadInfo);
            EventNotificationCenter.GetInstance().RemoveListener("cost_info_event",NotifyDragon);
        }

        public void NetLoadInfo(JsonValue userJson) {
            JsonValue dragonJson = userJson.Get("dragonInfo");
            // Entries overwrite by dragon id, so repeated loads update rather than duplicate, and
            // dragons absent from new data stay in the map.
            for (int i = 0; i < dragonJson.GetLength(); i++) {
                DragonInfo info = new DragonInfo(dragonJson.Get(i));
                mInfoMap[info.GetDragonId()] = info;
            }
            NotifyDragon();
            RefreshAllDragonStrengthenPropMap();
        }

        public void NotifyDragon() {
            // Broadcasts true and stops at the first dragon that can be summoned, advanced or
            // trained; false is sent only when none can.
            foreach (DragonConfig config in mConfigMap.Values) {
                DragonItemBLL itemBll = new DragonItemBLL();
                itemBll.RefreshData(config.GetDragonId());
                if (itemBll.IsCanSummon() ||itemBll.IsCanAdvance() ||itemBll.IsCanTrain()) {
                    EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10040, true);
                    return;
                }
            }
			EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10040, false);
        }

		public DragonInfo GetInfoById(int id) {
			if(mInfoMap.ContainsKey(id)) {
				return mInfoMap[id];
			}
			return null;
		}
        /// <summary>
        /// 通过石头ID获取龙王ID
        /// </summary>
        /// <param name="stoneId">Stone identifier.</param>
        public int GetDragonIdByStoneId(int stoneId) {
            // Keeps the last two digits and multiplies the rest by ten. Example: stone 1234 gives
            // 34, then (1234 - 34) * 10 + 34 = 12034.
            int last2Num = stoneId % 100;
            int dragonId = (stoneId - last2Num) * 10 + last2Num;
            return dragonId;
        }

        /// <summary>
        /// 召唤需求石头数量
        /// </summary>
        /// <param name="dragonId">龙王ID</param>
        public int GetDragonSummonNeedStoneNum(int dragonId) {
            // The id must have a config, since its result is dereferenced without a check.
            int needNum = GetConfigById(dragonId).GetCostInfo().GetCostItems()[0].GetOffset();
            return needNum;
        }
    

        /// <summary>
        /// 通过石头ID判定是否已拥有龙王
        /// </summary>
        /// <param name="stoneId">Stone identifier.</param>
        public bool isOwnDragonByStoneId(int stoneId) {
            int dragonId = GetDragonIdByStoneId(stoneId);
            if (mInfoMap.ContainsKey(dragonId)) {
                return true;
            }
            return false;
        }

		public Dictionary<int, DragonInfo> GetDragonMap() {
			return mInfoMap;
		}

		public void SetDragonInfo(DragonInfo info) {
			// Adding or replacing a dragon also rebuilds the summed training stats.
			mInfoMap[info.GetDragonId()] = info;
			RefreshAllDragonStrengthenPropMap();
		}

        private void InitConfig() {
            JsonValue json = BJUtility.LoadJsonConfig(DRAGON_CONFIG_PATH);
			for (int i = 0; i < json.Get("root").GetLength(); i++) {
				DragonConfig config = new DragonConfig(json.Get("root").Get(i));
				// A later entry with the same dragon id overwrites an earlier one.
				mConfigMap[config.GetDragonId()] = config;
			}
			
        }

        private void InitTrainConfig() {
            RootEntity<List<DragonTrainConfig>> config = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<DragonTrainConfig>>>(DRAGON_TRAIN_CONFIG_PATH);
            
            List<DragonTrainConfig> configList = config.root;
            if(configList != null) {
                for (int i = 0; i < configList.Count; i++) {
                    DragonTrainConfig configItem = configList[i];
                    configItem.Init();
                    if(!mTrainConfigMap.ContainsKey(configItem.GetDragonId())) {
                        Dictionary<int,DragonTrainConfig> tempMap = 
                            new Dictionary<int,DragonTrainConfig>();

                        // Levels are stored from key 0, so level N lands at N - 1;
                        // GetTrainConfigByIdAndLev relies on keys running from 0 to Count - 1.
                        tempMap[configItem.GetLevel()-1] = configItem;
                        mTrainConfigMap[configItem.GetDragonId()] = tempMap;
                    }else {
                        mTrainConfigMap[configItem.GetDragonId()][configItem.GetLevel()-1] = configItem;
                    }
                }
            }
        }
            
        private void InitAdvanceConfig() {
            RootEntity<List<DragonAdvanceConfig>> config = 
                DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<DragonAdvanceConfig>>>(DRAGON_ADVANCE_CONFIG_PATH);
            List<DragonAdvanceConfig> configList = config.root;
            if(configList != null) {
                for (int i = 0; i < configList.Count; i++) {
                    DragonAdvanceConfig configItem = configList[i];
                    configItem.Init();
                    // Creates the dragon and star maps when first needed, then stores the entry by
                    // step; a repeated step overwrites.
                    if(!mAdvanceConfigMap.ContainsKey(configItem.GetDragonId())) {
                        mAdvanceConfigMap[configItem.GetDragonId()] 
                        = new Dictionary<int, Dictionary<int, DragonAdvanceConfig>>();
                    }

                    if(!mAdvanceConfigMap[configItem.GetDragonId()].ContainsKey(configItem.GetStar())) {
                        mAdvanceConfigMap[configItem.GetDragonId()][configItem.GetStar()]
                        = new Dictionary<int,DragonAdvanceConfig>();
                    }
                    mAdvanceConfigMap[configItem.GetDragonId()][configItem.GetStar()]
						[configItem.GetStep()] = configItem;
                }
            }
        }


        public Dictionary<int, Dictionary<int, Dictionary<int, DragonAdvanceConfig>>> GetAllAdvStarConfig() 
        {
            return mAdvanceConfigMap;
        }

        public DragonAdvanceConfig GetAdvConfigByIdAndStarAndStep(int dragonId, int star, int step) {
            if(mAdvanceConfigMap.ContainsKey(dragonId) 
               && mAdvanceConfigMap[dragonId].ContainsKey(star)
               && mAdvanceConfigMap[dragonId][star].ContainsKey(step)) {
                return mAdvanceConfigMap[dragonId][star][step];
            }
            return null;
        }

        /// <summary>
        /// Returns the live map; its Count is the number of steps for that star.
        /// </summary>
        public Dictionary<int,DragonAdvanceConfig> GetAdvConfigByIdAndStar(int dragonId, int star) {
            if(mAdvanceConfigMap.ContainsKey(dragonId) && mAdvanceConfigMap[dragonId].ContainsKey(star)) {
                return mAdvanceConfigMap[dragonId][star];
            }
            return null;
        }

        public DragonTrainConfig GetTrainConfigByIdAndLev(int dragonId, int level) {
            // Levels above the configured range clamp to the last entry. Example: with 5 entries,
            // level 7 reads key 4; level 0 or an unknown dragon gives null.
            if(mTrainConfigMap.ContainsKey(dragonId) && level > 0) {
                Dictionary<int,DragonTrainConfig> currMap = mTrainConfigMap[dragonId];
                if(level <= currMap.Count) {
                    return currMap[level - 1];
                }else {
                    return currMap[currMap.Count - 1];
                }
                
            }
            return null;
        }


        private void RefreshAllDragonStrengthenPropMap()
        {
            // Rebuilt from scratch each time. For each dragon, only enum values below 50 that its
            // current-level map contains are added, summed across dragons: 10 and 15 for the same
            // stat give 25.
            mAllDragonStrengthenPropMap.Clear();
            foreach(var item in mInfoMap)
            {
                DragonTrainConfig dragonTrainConfig = GetTrainConfigByIdAndLev(item.Value.GetDragonId(), item.Value.GetDragonLevel());
                if(dragonTrainConfig == null)
                {
                    return;
                }
                foreach (BattlePropEnum propType in Enum.GetValues(typeof(BattlePropEnum)))
                {
                    if((int)propType < 50)
                    {
                        if(dragonTrainConfig.GetNowPropMap().ContainsKey(propType.ToString()))
                        {
                            int propValue = 0;
                            if(mAllDragonStrengthenPropMap.ContainsKey(propType.ToString()))
                            {
                                propValue = mAllDragonStrengthenPropMap[propType.ToString()] + dragonTrainConfig.GetNowPropMap()[propType.ToString()];
                            }else
                            {
                                propValue = dragonTrainConfig.GetNowPropMap()[propType.ToString()];
                            }
                            mAllDragonStrengthenPropMap[propType.ToString()] = propValue;
                        }
                    }
                }
            }
        }

        public Dictionary<string,int> GetAllDragonStrenghPropMap() 
        {
            // Returns the live map, which is cleared and refilled on each rebuild.
            return mAllDragonStrengthenPropMap;
        }

        public DragonConfig GetConfigById(int dragonId) {
            if(mConfigMap.ContainsKey(dragonId)) {
                return mConfigMap[dragonId];
            }
            return null;
        }

        public Dictionary<int, DragonConfig> GetConfigMap() {
            // Returns the live config map; the list enumerates it to create its cells.
            return mConfigMap;
        }

        
    }
}
