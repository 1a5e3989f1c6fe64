/*
 * Holds the per-difficulty detail config and the player's remaining count for the story mode, and
 * reads its limits from the global config. The constructor replaces any earlier instance as the
 * singleton. Init must then run to register with the monitor, start listening for player info and
 * load the config, and Clear undoes those three steps. Whenever the remaining count changes,
 * through the network event or SetRemainCount, a "trials_tip" broadcast reports whether any count
 * is left.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Base
{
    public class EidolonStoryManager : IBaseManager
    {
        private const string EIDOLON_STORY_DETAIL_PATH = "GameConfigEidolonStoryDetail";

        private static EidolonStoryManager instance_;

        private Dictionary<int, EidolonStoryDetailInfo> detailMap = new Dictionary
            <int, EidolonStoryDetailInfo>();

        /// <summary>
        /// Starts at 0 until the first "fetch_player_info" event arrives.
        /// </summary>
        private int remainCount = 0;

        public EidolonStoryManager(LSharpBehavior behavior)
        {
            if (instance_ != null)
            {
                instance_.Destroy();
            }
            instance_ = this;
        }

        public static EidolonStoryManager GetInstance()
        {
            return instance_;
        }

        private void Destroy()
        {
        }

        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            // Each "fetch_player_info" payload overwrites remainCount from
            // "eidolonAvailableCount".
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", NetLoadInfo);
            LoadEidolonStoryDetailConfig();
            yield return 1;
        }

        private void NetLoadInfo(JsonValue jsonData)
        {
            this.remainCount = jsonData.Get("eidolonAvailableCount").GetInt();
            this.SetNotif();
        }

        private void SetNotif()
        {
            // Sends 10046, the same value EidolonTrialsItemController uses as its eidolon unlock
            // key. The flag is true only while remainCount is above zero, so a count of zero or
            // below clears the tip.
            EventNotificationCenter.GetInstance().Broadcast("trials_tip", 10046, this.remainCount > 0);
        }

        public int GetRemainCount()
        {
            return this.remainCount;
        }

        public void SetRemainCount(int val)
        {
            this.remainCount = val;
            this.SetNotif();
        }

        private void LoadEidolonStoryDetailConfig()
        {
            JsonValue jsonData  = BJUtility.LoadJsonConfig(EIDOLON_STORY_DETAIL_PATH).Get("root");
            for (int i = 0; i < jsonData.GetLength(); i++)
            {
                // The first entry for a difficulty level wins, and later rows with the same
                // "difficultyLevel" are skipped.
                if (!detailMap.ContainsKey(jsonData.Get(i).Get("difficultyLevel").GetInt()))
                {
                    EidolonStoryDetailInfo detailInfo = new EidolonStoryDetailInfo(jsonData.Get(i));
                    detailMap[detailInfo.GetDiffcultyLevel()] = detailInfo;
                }
            }
        }

        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", NetLoadInfo);
            detailMap.Clear();
        }

        public EidolonStoryDetailInfo GetDetailInfo(int difficulty)
        {
            if (detailMap.ContainsKey(difficulty))
            {
                return detailMap[difficulty];
            }
            // Returns null for an unknown difficulty, so callers must check the result.
            return null;
        }

        public Dictionary<int, EidolonStoryDetailInfo> GetDetailInfoMap()
        {
            // Returns the live dictionary, not a copy; item cards also use its Count as the number
            // of difficulties.
            return detailMap;
        }

        public int GetOpenLevel()
        {
            // int.Parse throws if the config value is missing or not an integer, and the same
            // holds for the two getters below.
            int level = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("eidolonStoryOpenLevel"));
            return level;
        }

        public int GetEidolonStoryDailyCount()
        {
            int count = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("eidolonStoryBattleCountMax"));
            return count;
        }

        public int GetEidolonStoryCost()
        {
            int cost = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("eidolonStorySweepCostMoney"));
            return cost;
        }
    }
}
