/*
 * Keeps ruins story data: a singleton holding story configs keyed by id and the player's remaining
 * battle count. Init registers with the monitor, subscribes to "fetch_player_info" and loads the
 * config table. Each player-info event rebuilds the count holder. Clear undoes the registration
 * and empties the config map. The cap, open level and sweep cost are parsed from global config on
 * every call.
 */
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    public class RuinsBoxManager : IBaseManager
    {
        const string RELIC_STORY_PATH = "GameConfigRelicStory";

        /// <summary>
        /// Holds the most recently constructed manager, which GetInstance returns.
        /// </summary>
        private static RuinsBoxManager instance_;

        private RuinsBoxInfo boxInfo;
        private Dictionary<int, RuinsBoxConfig> boxConfigMap_ = new Dictionary<int, RuinsBoxConfig>();
        /// <summary>
        /// Constructing a new manager calls Destroy on the previous one and takes its place.
        /// </summary>
        public RuinsBoxManager(LSharpBehavior behaviour)
        {
            if (instance_ != null)
            {
                instance_.Destroy();
            }
            instance_ = this;
        }
        public static RuinsBoxManager GetInstance()
        {
            return instance_;
        }

        private void Destroy()
        {

        }

        /// <summary>
        /// Coroutine whose registration and config loading all happen before its single yield.
        /// </summary>
        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", NetLoadInfo);
            LoadConfig();
            yield return 1;
        }

        /// <summary>
        /// Each event replaces the holder, so GetBoxInfo returns null until the first player info
        /// arrives.
        /// </summary>
        private void NetLoadInfo(JsonValue jsonData)
        {
            boxInfo = new RuinsBoxInfo();
            boxInfo.SetRemainCount(jsonData.Get("relicAvailableBattleCount").GetInt());
        }

        private void LoadConfig()
        {
            // Entries are read from the "root" array; if two entries share an id, the later one
            // overwrites the earlier.
            JsonValue config = BJUtility.LoadJsonConfig(RELIC_STORY_PATH).Get("root");
            for (int i = 0; i < config.GetLength(); i++)
            {
                RuinsBoxConfig m = new RuinsBoxConfig(config.Get(i));
                boxConfigMap_[m.GetId()] = m;
            }
        }

        /// <summary>
        /// Leaves boxInfo in place and clears only the configs.
        /// </summary>
        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", NetLoadInfo);
            boxConfigMap_.Clear();
        }

        public Dictionary<int, RuinsBoxConfig> GetRuinsBoxMap()
        {
            return boxConfigMap_;
        }

        public RuinsBoxConfig GetRuinsBoxConfig(int id)
        {
            // An unknown id throws KeyNotFoundException instead of returning null.
            return boxConfigMap_[id];
        }

        public RuinsBoxInfo GetBoxInfo()
        {
            return boxInfo;
        }

        /// <summary>
        /// 遗迹探索每日次数上限
        /// </summary>
        /// <returns></returns>
        public int GetRuinsBoxDailyCount()
        {
            // int.Parse throws if the global value is missing or not numeric.
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("relicStoryBattleCountMax"));
        }

        /// <summary>
        /// 遗迹探索开放等级
        /// </summary>
        /// <returns></returns>
        public int GetRuinsBoxOpenLevel()
        {
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("ruinsStoryOpenLevel"));
        }

        /// <summary>
        /// 遗迹领主扫荡需要的消耗
        /// </summary>
        /// <returns></returns>
        public int GetRuinsBoxSweepCost()
        {
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("relicStorySweepCostMoney"));
        }
    }
}
