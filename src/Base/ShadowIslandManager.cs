/*
 * Holds the player's shadow island state as a single instance: current checkpoint, reset and buy
 * counts, score, rank, sweep limit, opened chest ids, each partner's remaining HP and anger, and
 * the checkpoint configs. SyncShadowInfo loads this state from a profile JSON, copying each field
 * only when it is present, then rebuilds the configs from its chapter list and broadcasts whether
 * resets remain. Init subscribes ShadowInfo to player info updates, which refresh only the reset
 * count, and Clear unsubscribes it and drops the configs and partner data. Other controllers read
 * and change the state through getters and setters such as Reset and IncCheckPoint.
 */
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    //暗影岛关卡
    public class ShadowIslandManager:IBaseManager
    {
        private static ShadowIslandManager mInstance;
        /// <summary>
        /// Creating a manager replaces the static instance, so GetInstance returns the newest one.
        /// The previous instance gets Destroy, which has an empty body.
        /// </summary>
        public ShadowIslandManager(LSharpBehavior behavior)
        {
            if (mInstance!=null)
            {
                mInstance.Destroy();
            }
            mInstance = this;
        }
        /// <summary>
        /// Unlike the public constructor, this one sets the checkpoint id and reset count to zero.
        /// </summary>
        private ShadowIslandManager()
        {
            mCurCheckPointId = 0;
            mResetAvailableCount = 0;
        }
        private void Destroy()
        {

        }
        private readonly string CONFIG_PATH = "GameConfigShadowIsland";//关卡配置文件
        Dictionary<int, ShadowIslandCheckPointConfig> mCheckPointConfigs;//关卡配置
        
        private int mCurCheckPointId;//当前关卡ID
        private int mResetAvailableCount;//可以重置关卡的次数
        private int mSiScore;//积分
        private int mSiRank;//排名
        private int mBuyTimesCount;//可以购买的次数
        private int mNatureIndex;//战斗属性
        private List<int> mRecvIds = new List<int>();//已开宝箱ID
        private int sweepMaxId;//能扫荡的最大关卡ID
        /// <summary>
        /// The monster controller sets this once the first-checkpoint sweep prompt has been shown.
        /// Nothing shown sets it back to false, so the prompt appears at most once while this
        /// manager instance lives.
        /// </summary>
        public bool isConfirmJumped;//是否已确认过扫荡
        public Dictionary<int, ShadowIslandCheckPointConfig> checkPointConfigs { get { return mCheckPointConfigs; } }//关卡配置
        private Dictionary<int, float> mPlayerHpRemain;//玩家伙伴HP残余信息
        private Dictionary<int, float> mPlayerAngerRemain;//玩家伙伴怒气残余信息
        /// <summary>
        /// The dictionary is created on first access, so callers never receive null, even after
        /// Clear has dropped it.
        /// </summary>
        public Dictionary<int, float> playerHpRemain
        {
            get
            {
                if (mPlayerHpRemain == null)
                    mPlayerHpRemain = new Dictionary<int, float>();
                return mPlayerHpRemain;
            }
        }
        public Dictionary<int, float> playerAngerRemain
        {
            get
            {
                if (mPlayerAngerRemain == null)
                    mPlayerAngerRemain = new Dictionary<int, float>();
                return mPlayerAngerRemain;
            }
        }
        /// <summary>
        /// 关卡信息
        /// </summary>
        private JsonValue mShadowIslandInfo;
        
        /// <summary>
        /// 清理
        /// </summary>
        public void Clear()
        {
            // Undoes the MonitorManager registration made in Init.
            MonitorManager.GetInstance().Remove(this);
            if (mCheckPointConfigs != null)
            {
                mCheckPointConfigs.Clear();
                mCheckPointConfigs = null;
            }
            mCurCheckPointId = 0;
            mResetAvailableCount = 0;
            if (mPlayerHpRemain != null)
            {
                mPlayerHpRemain.Clear();
                mPlayerHpRemain = null;
            }
            if (mPlayerAngerRemain != null)
            {
                mPlayerAngerRemain.Clear();
                mPlayerAngerRemain = null;
            }
            // Removes ShadowInfo, the handler Init registered. A maintainer changing either
            // must keep the add and remove handlers matched.
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", ShadowInfo);
        }
        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", ShadowInfo);
            // Yields once so callers can run Init as a coroutine.
            yield return 0;
        }
        public void SetShadowIslandBattleCurIndex(int natureIndex)
        {
            mNatureIndex = natureIndex;
        }
        public int GetShadowIslandBattleCurIndex()
        {
            return mNatureIndex;
        }
        public void ShadowInfo(JsonValue profileJson)
        {        
            // A missing field keeps the previous count, and the notification is broadcast in
            // either case.
            if (!profileJson.Get("availableResetCount").IsNull())
            {
                mResetAvailableCount = profileJson.Get("availableResetCount").GetInt();
            }
            SetNotif();
        }
        public void SyncShadowInfo(JsonValue profileJson)
        {
            JsonValue shadowIslandInfo = profileJson.Get("shadowIslandInfo");
            // Without shadowIslandInfo nothing changes, including the reset count and the configs.
            if (shadowIslandInfo == null || shadowIslandInfo.IsNull())
            {
                return;
            }
            mShadowIslandInfo = shadowIslandInfo;
            if (!mShadowIslandInfo.Get("shadowIslandId").IsNull())
            {
                mCurCheckPointId = mShadowIslandInfo.Get("shadowIslandId").GetInt();
            }
            if (!profileJson.Get("availableResetCount").IsNull())
            {
                mResetAvailableCount = profileJson.Get("availableResetCount").GetInt();
            }
            // Ids are appended to the existing list without clearing it first; ClearRecvIds is the
            // separate way to empty the list.
            if (!(mShadowIslandInfo).Get("recvIds").IsNull())
            {
                for (int i = 0; i < (mShadowIslandInfo).Get("recvIds").GetLength(); i++)
                {
                    mRecvIds.Add((mShadowIslandInfo).Get("recvIds").Get(i).GetInt());
                }
            }
            if (!profileJson.Get("buyTimes").IsNull())
            {
                mBuyTimesCount = profileJson.Get("buyTimes").GetInt();
            }
            if (!(mShadowIslandInfo).Get("siScore").IsNull())
            {
                mSiScore = (mShadowIslandInfo).Get("siScore").GetInt();
            }
            if (!(mShadowIslandInfo).Get("siRank").IsNull())
            {
                mSiRank = (mShadowIslandInfo).Get("siRank").GetInt();
            }
            if (!(mShadowIslandInfo).Get("sweepMaxId").IsNull())
            {
                sweepMaxId = (mShadowIslandInfo).Get("sweepMaxId").GetInt();
            }
            // The configs are rebuilt after the info object is stored, because ReadConfig reads
            // its chapters.
            ReadConfig();
            SetNotif();
        }
        public int GetSiScore()
        {
            return mSiScore;
        }
        public int GetSiRank()
        {
            return mSiRank;
        }
        public JsonValue GetShadowInfo()
        {
            return mShadowIslandInfo;
        }
        //推荐信息写入
        public void SetShadowInfoPlayerTeam(JsonValue tmp,int dragonId)
        {
            // Writes into the JSON kept by the last SyncShadowInfo, so SyncShadowInfo must have
            // run first. A dragonId of 0 is not written.
            mShadowIslandInfo.Add("playerTeam", tmp);
            if (dragonId!=0)
            {
                mShadowIslandInfo.Add("dragonId", dragonId);
            }   
        }
        public static ShadowIslandManager GetInstance()
        {
            return mInstance;
        }
        private void SetNotif()
        {
            // Broadcasts under the fixed id 10018 whether at least one reset is left; for example,
            // a count of 0 sends false.
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("trials_tip", 10018, mResetAvailableCount > 0);
        }
        /// <summary>
        /// 读取创建配置关卡
        /// </summary>
        private void ReadConfig()
        {
            if (mCheckPointConfigs != null)
            {
                mCheckPointConfigs.Clear();
                mCheckPointConfigs = null;
            }
            // Always leaves a non-null dictionary, which stays empty when chapters is not an
            // array.
            mCheckPointConfigs = new Dictionary<int, ShadowIslandCheckPointConfig>();

            JsonValue chapters = mShadowIslandInfo.Get("chapters");
            if (!chapters.IsArray())
            {
                return;
            }
            for (int i = 0; i < chapters.GetLength(); i++)
            {
                // Keyed by each chapter's id. Dictionary.Add throws if two chapters share an id.
                mCheckPointConfigs.Add(chapters.Get(i).Get("id").GetInt(),
                    new ShadowIslandCheckPointConfig(chapters.Get(i)));
            }
        }
        /// <summary>
        /// 当前关卡ID
        /// </summary>
        /// <returns></returns>
        public int GetCurCheckPointId()
        {
            return mCurCheckPointId;
        }
        public void SetCurCheckPointId(int val)
        {
            mCurCheckPointId = val;
        }
        /// <summary>
        /// 可以重置次数
        /// </summary>
        /// <returns></returns>
        public int GetResetAvailableCount()
        {
            return mResetAvailableCount;
        }
        
        /// <summary>
        /// 增加
        /// </summary>
        /// <returns></returns>
        public int AddBuyTimesCount()
        {
            // The post-increment returns the old value: with a count of 2 this returns 2 and
            // leaves 3.
            return mBuyTimesCount++;
        }
        
        /// <summary>
        /// 获取
        /// </summary>
        /// <returns></returns>
        public int GetBuyTimesCount()
        {
            return mBuyTimesCount;
        }
        /// <summary>
        /// 获取
        /// </summary>
        /// <returns></returns>
        public int GetSweepMaxId()
        {
            return sweepMaxId;
        }
        public void SetResetAvailableCount(int val)
        {
            mResetAvailableCount = val;
        }
        /// <summary>
        /// 判断是否开箱
        /// </summary>
        /// <returns></returns>
        public bool IsOpenBox(int id)
        {
            // Linear search over the opened chest ids.
            foreach (int recvId in mRecvIds)
            {
                if (recvId == id)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 清理开箱记录
        /// </summary>
        /// <returns></returns>
        public void ClearRecvIds()
        {
            mRecvIds.Clear();
        }
        /// <summary>
        /// 重置关卡
        /// </summary>
        public void Reset()
        {
            // Restarts at checkpoint 1, uses up one reset, then broadcasts the reset notice again.
            mCurCheckPointId = 1;//取第一关
            mResetAvailableCount--;
            SetNotif();
        }
        /// <summary>
        /// 关卡完成,下一个关卡
        /// </summary>
        public void IncCheckPoint()
        {
            mCurCheckPointId++;
        }
        /// <summary>
        /// 获取怪物关卡信息
        /// </summary>
        public ShadowIslandCheckPointConfig GetSIEnemyInfo()
        {
            // Returns null when the current id has no config, for example before any sync.
            return GetCheckPointConfig(mCurCheckPointId) ;
        }
        /// <summary>
        /// 获取关卡配置
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ShadowIslandCheckPointConfig GetCheckPointConfig(int id)
        {
            ShadowIslandCheckPointConfig config = null;
            // checkPointConfigs is null before the first sync or after Clear, so it is checked
            // first.
            if (checkPointConfigs != null && checkPointConfigs.ContainsKey(id))
            {
                config = checkPointConfigs[id];
            }
            return config;
        }
        public float GetRemainHpPercent(int eidolonId)
        {
            if (playerHpRemain.ContainsKey(eidolonId))
            {
                return playerHpRemain[eidolonId];
            }
                    
            // Partners with no recorded value return 1.
            return 1;
        }
    }
}
