/*
 * Keeps the player's dark cave state as a single shared instance: the floor table read from a JSON
 * config, plus progress, counters and team data taken from server JSON. The constructor replaces
 * any earlier instance and subscribes InitInfo to the "fetch_player_info" event. Init is a
 * coroutine that registers with MonitorManager and fills caveDic_, taking the first id read as the
 * default floor and the largest id as the end floor. LoadDarkCave applies a dark cave server
 * reply, and the UI controllers read and write this state through GetInstance. The reward and
 * reset flags are cached here so HasDarkCaveReward and HasRestartTime can answer without a
 * request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

namespace Base
{
    public class DarkCaveManager : IBaseManager
    {
        /// <summary>
        /// The one live manager; each new construction overwrites it.
        /// </summary>
        static DarkCaveManager instance_;

        LSharpBehavior mBehavior;

        public const string GAME_CONFIG_DARK_CAVE = "GameConfigDarkCave";

        /// <summary>
        /// Floor configs keyed by floor id; filled by Init and emptied by Clear.
        /// </summary>
        Dictionary<int, DarkCaveInfo> caveDic_ = new Dictionary<int, DarkCaveInfo>();

        RewardInfo totalRewardInfo_;

        int curFloor_;
        /// <summary>
        /// Revive count from the server's "reviveCount".
        /// </summary>
        int restTimes_;
        int restartTimes_;
        /// <summary>
        /// Purchasable reset count from "availableBuyCount"; only read as a greater-than-zero test.
        /// </summary>
        int canBuyTimes_;

        /// <summary>
        /// Best floor reached, from "maxCaveId"; stays -1 until the server sends it.
        /// </summary>
        int myRecordNum_ = -1;
        /// <summary>
        /// Largest floor id in the config, and the first id read; both stay -1 until Init loads at
        /// least one entry.
        /// </summary>
        int darkCaveEndID_ = -1;
        int defaultId = -1;

        int darkCaveDragonId;
        int darkCaveTeamCombat;
        int freeRestartTimes_ = 2;         // 可以重置的免费次数
        /// <summary>
        /// Cached flags, set from three places: SetTotalRewardInfo and SetRestartTimes,
        /// LoadDarkCave, and InitInfo.
        /// </summary>
        bool hasDarkCaveReward = false;
        bool hasRestartTime = false;

        /// <summary>
        /// Six team slots; InitInfo writes into this array by index, while SetMyTeam swaps in a new
        /// array.
        /// </summary>
        int[] darkCaveTeam = new int[6];
        int curBatlleDarkCaveId_ = -1;
        //=================================================
        // 构造函数
        //=================================================
        public DarkCaveManager(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // Destroy is called on any earlier instance before this one takes its place.
            if (instance_ != null)
            {
                instance_.Destroy();
            }

            instance_ = this;
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", InitInfo);
        }

        //================================
        // 获得实例
        //================================
        public static DarkCaveManager GetInstance()
        {
            return instance_;
        }

        //================================
        // 释放
        //================================
        void Destroy()
        {

        }
        //================================
        // 清除数据
        //================================
        public void Clear()
        {
            // Undoes Init's MonitorManager registration and empties the floor table, but
            // defaultId, the end id and the player counters keep their values.
            MonitorManager.GetInstance().Remove(this);
            caveDic_.Clear();
        }
        
        //================================
        // 初始化
        //================================
        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            // With no config, the coroutine ends before yielding, so the table stays empty and
            // defaultId and the end id stay -1.
            JsonValue json = BJUtility.LoadJsonConfig(GAME_CONFIG_DARK_CAVE);
            if (JsonUtility.IsNull(json))
            {
                yield break;
            }
            json = json.Get("root");
            // Entries are read in array order, and a duplicate id overwrites the earlier
            // dictionary entry. For example, ids 1, 2, 3 give defaultId 1 and end id 3.
            for (int i = 0; i < json.GetLength(); i++)
            {
                DarkCaveInfo info = new DarkCaveInfo();
                info.Load(json.Get(i));
                caveDic_[info.id_] = info;
                if (defaultId == -1)
                {
                    defaultId = info.id_;
                }
                // Starts from -1, so the first entry always raises it.
                darkCaveEndID_ = Mathf.Max(darkCaveEndID_, info.id_);
            }
            yield return 1;
        }

        //================================
        // 获取当前层信息
        //================================
        public DarkCaveInfo GetDarkCaveInfo()
        {
            // The ContainsKey check returns null for a floor that is not in the table instead of
            // throwing.
            if (caveDic_.ContainsKey(curFloor_))
            {
                return caveDic_[curFloor_];
            }
            return null;
        }

        //================================
        // 根据ID(层数)获取信息
        //================================
        public DarkCaveInfo GetDarkCaveInfoById(int id)
        {
            if (caveDic_.ContainsKey(id))
            {
                return caveDic_[id];
            }
            return null;
        }

        public int GetDefaultId()
        {
            return defaultId;
        }

        //================================
        // 获取当前层数
        //================================
        public int GetCurFloor()
        {
            return curFloor_;
        }

        public void SetCurFloor(int curFloor)
        {
            // A floor of 0 from the server maps to the config's first id. For example, "curCaveId"
            // 0 with a first config id of 1 gives curFloor_ 1, or -1 if Init loaded nothing.
            if (curFloor == 0)
            {
                curFloor_ = defaultId;
            }
            else
            {
                curFloor_ = curFloor;
            }
        }

        public void SetTotalRewardInfo(RewardInfo info)
        {
            totalRewardInfo_ = info;
            // Passing null stores null but leaves hasDarkCaveReward as it was.
            if (totalRewardInfo_ != null)
            {
                hasDarkCaveReward = totalRewardInfo_.GetDarkCaveRewardItems().Count > 0;
            }
        }

        public RewardInfo GetTotalRewardInfo()
        {
            return totalRewardInfo_;
        }
        public int GetMyRecordNum()
        {
            return myRecordNum_;
        }

        public void SetMyRecordNum(int myRecordNum)
        {
            myRecordNum_ = myRecordNum;
        }

        public int GetRestTimes()
        {
            return restTimes_;
        }

        public void SetRestTimes(int restTimes)
        {
            restTimes_ = restTimes;
        }

        public int GetRestartTimes()
        {
            return restartTimes_;
        }

        public void SetRestartTimes(int restartTimes)
        {
            restartTimes_ = restartTimes;
            // Keeps the cached flag in step with the count, so HasRestartTime reflects it.
            hasRestartTime = restartTimes_ > 0;
        }

        public int GetFreeRestartTimes()
        {
            return freeRestartTimes_;
        }

        public void SetFreeRestartTimes(int freeRestartTimes)
        {
            freeRestartTimes_ = freeRestartTimes;
        }

        public int GeDarkCaveEndId()
        {
            return darkCaveEndID_;
        }

        public bool GetIsCanBuyRestart()
        {
            return canBuyTimes_ > 0;
        }

        /// <summary>
        /// Each key is checked on its own, so a reply that lacks a key leaves that field unchanged
        /// and partial payloads update only what they carry.
        /// </summary>
        public void LoadDarkCave(JsonValue jsonData)
        {
            
            if (!jsonData.Get("totalRewardInfo").IsNull())
            {
                // RewardInfo is built from the whole reply, not from the "totalRewardInfo" node.
                RewardInfo info = new RewardInfo(jsonData);
                totalRewardInfo_ = info;
                if (totalRewardInfo_ != null)
                {
                    hasDarkCaveReward = totalRewardInfo_.GetDarkCaveRewardItems().Count > 0;
                }
            }
            if (!jsonData.Get("maxCaveId").IsNull())
            {
                myRecordNum_ = jsonData.Get("maxCaveId").GetInt();
            }

            if (!jsonData.Get("curCaveId").IsNull()) 
            {
                // Goes through SetCurFloor so that a 0 floor becomes the default id.
                SetCurFloor(jsonData.Get("curCaveId").GetInt());
            }
            if (!jsonData.Get("reviveCount").IsNull()) 
            {
                restTimes_ = jsonData.Get("reviveCount").GetInt();
            }
            if (!jsonData.Get("resetCount").IsNull()) 
            {
                restartTimes_ = jsonData.Get("resetCount").GetInt();
                hasRestartTime = restartTimes_ > 0;
            }

            if (!jsonData.Get("availableBuyCount").IsNull())
            {
                canBuyTimes_ = jsonData.Get("availableBuyCount").GetInt();
            }
            if (!jsonData.Get("caveResetTimes").IsNull())
            {
                freeRestartTimes_ = jsonData.Get("caveResetTimes").GetInt();
            }
        }
        /// <summary>
        /// Runs on the "fetch_player_info" event; team data comes from its "teamInfo" object and
        /// the two flags come from top-level counts.
        /// </summary>
        public void InitInfo(JsonValue json)
        {
            JsonValue teamInfo = json.Get("teamInfo");
            if (!teamInfo.Get("darkCaveTeam").IsNull())
            {
                JsonValue arrary = teamInfo.Get("darkCaveTeam");
                for (int i = 0; i < arrary.GetLength(); i++)
                {
                    // The array has six slots, so the payload is expected to hold at most six ids;
                    // with fewer, the later slots keep their earlier values.
                    darkCaveTeam[i] = arrary.Get(i).GetInt();
                }
            }
            if (!teamInfo.Get("darkCaveTeamCombat").IsNull())
            {
                darkCaveTeamCombat = teamInfo.Get("darkCaveTeamCombat").GetInt();
            }
            if (!teamInfo.Get("darkCaveTeamDragonId").IsNull())
            {
                darkCaveDragonId = teamInfo.Get("darkCaveTeamDragonId").GetInt();
            }

            if (!json.Get("hasNewDarkCaveReward").IsNull())
            {
                // Any count above zero counts as a pending reward.
                hasDarkCaveReward = json.Get("hasNewDarkCaveReward").GetInt() > 0;
            }
            if (!json.Get("darkCaveResetCount").IsNull())
            {
                hasRestartTime = json.Get("darkCaveResetCount").GetInt() > 0;
            }
        }

        public bool HasDarkCaveReward()
        {
            return hasDarkCaveReward;
        }

        public bool HasRestartTime()
        {
            // A guide step config fetched by fixed id gates the flag. If that step exists and its
            // condition is not met, this returns false whatever the reset count is.
            NavigationStepData stepData = NavigationDataManager.instance.GetNavPathConfig(10093);
            if (stepData != null)
            {
                if (!GuideCondition.IsFulfil(stepData.conditionConfig, false))
                {
                    return false;
                }
            }
            return hasRestartTime;
        }

        /// <summary>
        /// 获得地宫小队
        /// </summary>
        /// <returns></returns>
        public int[] GetMyTeam()
        {
            // Returns the stored array itself, so a caller that edits it changes the manager's
            // team.
            return darkCaveTeam;
        }

        /// <summary>
        /// 设置地宫小队
        /// </summary>
        /// <param name="newTeam"></param>
        public void SetMyTeam(int[] newTeam)
        {
            darkCaveTeam = newTeam;
        }

        public int GetMyTeamCombat()
        {
            return darkCaveTeamCombat;
        }

        public int GetDragonId()
        {
            return darkCaveDragonId;
        }

        /// <summary>
        /// 判断当前层是否为最后一层
        /// </summary>
        /// <returns></returns>
        public bool IsEndId()
        {
            // Compares with the largest config id, so it is true only on the highest-numbered
            // floor.
            return curFloor_ == darkCaveEndID_;
        }

        public void SetCurBattleDarkCaveId(int curBatlleDarkCaveId)
        {
            curBatlleDarkCaveId_ = curBatlleDarkCaveId;
        }

        public int GetCurBattleDarkCaveId()
        {
            return curBatlleDarkCaveId_;
        }
    }

}
