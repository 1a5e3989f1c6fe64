/*
 * Holds energy story data as a singleton that is replaced on each construction. Init registers
 * with MonitorManager, listens for "fetch_player_info" and loads the JSON config into energyMap_
 * keyed by id. Each player-info message rebuilds energyInfo with the remaining battle count. Clear
 * undoes the registration and empties the map. The daily count, open level and sweep cost are
 * parsed from GlobalConfig on every call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class EnergyStoryManager : IBaseManager
    {
        private const string ENERGY_STORY_CONFIG_PATH = "GameConfigEnergyStory";

        private EnergyStoryInfo energyInfo;
        private Dictionary<int, EnergyStoryConfig> energyMap_ = new Dictionary<int, EnergyStoryConfig>();
        /// <summary>
        /// The most recently constructed manager; GetInstance returns null until one exists.
        /// </summary>
        private static EnergyStoryManager instance_;

        public EnergyStoryManager(LSharpBehavior behaviour)
        {
            if (instance_ != null)
                instance_.Destroy();
            instance_ = this;
        }

        public static EnergyStoryManager GetInstance()
        {
            return instance_;
        }

        private void Destroy()
        {

        }

        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", NetLoadInfo);
            LoadConfig();
            // Yields once so that Init can run as a coroutine step.
            yield return 1;
        }

        private void NetLoadInfo(JsonValue jsonData)
        {
            // A new info object is made per message, so GetEnergyInfo returns null until the first
            // player info arrives.
            energyInfo = new EnergyStoryInfo();
            energyInfo.SetRemainCount(jsonData.Get("energyAvailableBattleCount").GetInt());
        }

        private void LoadConfig()
        {
            JsonValue json = BJUtility.LoadJsonConfig(ENERGY_STORY_CONFIG_PATH).Get("root");
            for(int i = 0;i<json.GetLength();i++)
            {
                EnergyStoryConfig config = new EnergyStoryConfig(json.Get(i));
                // Entries are keyed by config id, so a later entry with the same id overwrites the
                // earlier one.
                energyMap_[config.GetId()] = config;
            }
        }

        public Dictionary<int, EnergyStoryConfig> GetEnergyMap()
        {
            return energyMap_;
        }

        public EnergyStoryConfig GetEnergyConfig(int id)
        {
            // The dictionary indexer throws KeyNotFoundException for an id that is not in the
            // config.
            return energyMap_[id];
        }

        public EnergyStoryInfo GetEnergyInfo()
        {
            return energyInfo;
        }

        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", NetLoadInfo);
            // energyInfo is left as it is; only the config map is emptied, so the config must be
            // reloaded through Init.
            energyMap_.Clear();
        }

        public int GetEneryStoryDailyCount()
        {
            // int.Parse throws FormatException if the stored value is not an integer.
            int count = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("energyStoryBattleCountMax"));
            return count;
        }

        public int GetEneryStoryOpenLevel()
        {
            int count = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("energyStoryOpenLevel"));
            return count;
        }

        public int GetEneryStoryCost()
        {
            int count = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("energyStorySweepCostMoney"));
            return count;
        }
    }
}
