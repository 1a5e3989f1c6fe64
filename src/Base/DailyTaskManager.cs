/*
 * Loads daily, couple-only and activity-reward task tables from JSON config and merges them with
 * server task progress to decide which daily tasks are listed, which are completed but not yet
 * claimed, and how the list is ordered. Server data arrives through notification-center events: a
 * full player snapshot rebuilds the progress, received and claimed-box state, and incremental
 * updates add progress. Each rebuild of the shown list re-sorts it, refreshes the red-dot tip and
 * schedules a coroutine that rebuilds again at the next configured refresh hour. Times are
 * compared as second timestamps built from local hour/minute/second values of the game clock.
 */
using UnityEngine;
using System.Collections;
using System;
using Base;
using System.Collections.Generic;
namespace Base
{
    /// <summary>
    /// Single live instance reached through GetInstance; a new instance unsubscribes the previous
    /// one, and every list and map below is shared state rebuilt by the event handlers and read by
    /// the UI through the getters.
    /// </summary>
    public class DailyTaskManager : IBaseManager
    {
        private const string EVERYDAYTASK_CONFIG_PATH    = "GameConfigDailyTask"; //日常任务
        private const string EVENTDAYACTIVE_CONFIG_PATH  = "GameConfigDailyTaskActiveReward"; //日常活跃奖励
        public  const  int PROMOTE_PATH_ID = 10041; // 确认升级（导航的对话id）

        private bool mIsCanBaoxiangAchieve = false;

        private static DailyTaskManager mInstance;

        /// <summary>
        /// Non-couple daily tasks keyed by task id; couple tasks live in mMarriageTaskMap and never
        /// reach the shown list.
        /// </summary>
        private Dictionary<int, DailyTaskConfig>        mAllDailyTaskMap         = new Dictionary<int, DailyTaskConfig>();
        private  Dictionary<int, DailyTaskConfig>        mMarriageTaskMap         = new Dictionary<int, DailyTaskConfig>();
        private Dictionary<int, DailyTaskActiveConfig>  mDailyTaskActiveTaskMap  = new Dictionary<int, DailyTaskActiveConfig>();
        private Dictionary<int, DailyTaskActiveConfig>  mWeekActiveTaskMap       = new Dictionary<int, DailyTaskActiveConfig>();
        /// <summary>
        /// Used as a set, with key equal to value, of claimed activity-box ids; daily and weekly
        /// boxes share this one map.
        /// </summary>
        private Dictionary<int, int>                    mReceDailyTaskActiveBoxMap = new Dictionary<int, int>();
        /// <summary>
        /// Per-task progress from the server keyed by task id; AddNewTaskInfo fills gaps so every
        /// shown or couple task has an entry.
        /// </summary>
        private Dictionary<int, DailyTaskInfo>          mDailyTaskInfoData       = new Dictionary<int, DailyTaskInfo>();//存储任务数据
        /// <summary>
        /// Filtered and sorted list that GetDailyTaskShowMap rebuilds; GetCurrentTaskConfig and
        /// GetShowTaskConfig read it in this sorted order.
        /// </summary>
        private List<DailyTaskConfig>                   mShowTaskData            = new List<DailyTaskConfig>();//显示任务

        private List<int>                               mRecieveInfoData         = new List<int>();//存储已领取
        private List<int>                               mCompleteData            = new List<int>();//存储完成未领取

        /// <summary>
        /// Handle of the pending refresh coroutine, kept so UpdateCoroutine can stop it and at most
        /// one refresh is waiting.
        /// </summary>
        private  Coroutine                              mCorountine        = null;
        private  LSharpBehavior                         mBehavior          = null;

        NavigationStepData mData;

        int mWeekActiveScore;
        int mActiveScore;

        /// <summary>
        /// Sum of active scores of all non-couple tasks, recomputed on each full snapshot.
        /// </summary>
        int mActiveScoreMax = 0;

        public DailyTaskManager(LSharpBehavior behavior)
        {
            // The old instance must drop its listeners first, otherwise both instances would
            // handle every event.
            if (mInstance != null)
            {
                mInstance.Destroy();
            }
         
            mInstance = this;
            mBehavior = behavior;

            // All four listeners are removed in Destroy, so the two lists must stay in step when
            // an event is added.
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", OnLoadNetInfo);
            EventNotificationCenter.GetInstance().AddListener("TASK_INIT", LoadNetNotif);
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("daily_init", DailyNotif);
            EventNotificationCenter.GetInstance().AddListener("task_tip", SetTaskTip);
        }

        public static DailyTaskManager GetInstance()
        {
            return mInstance;
        }

        void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", OnLoadNetInfo);
            EventNotificationCenter.GetInstance().RemoveListener("TASK_INIT", LoadNetNotif);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("daily_init", DailyNotif);
            EventNotificationCenter.GetInstance().RemoveListener("task_tip", SetTaskTip);
        }

        /// <summary>
        /// Runs as a coroutine; each yield of a plain value lets one frame pass between the two
        /// config loads.
        /// </summary>
        public IEnumerator Init()
        {
			MonitorManager.GetInstance().Add(this);

            DailyTaskMapInit();
            yield return 1;

            DailyTaskActiveMapInit();
            yield return 1;
        }
 
        /// <summary>
        /// Only the daily-task and daily-activity maps are emptied here, and this instance is
        /// unregistered from MonitorManager.
        /// </summary>
        public void Clear()
        {
			MonitorManager.GetInstance().Remove(this);

            mAllDailyTaskMap.Clear();
            mDailyTaskActiveTaskMap.Clear();
        }

        /// <summary>
        /// Splits the config rows by IsCouple into the marriage map and the main map; when an id
        /// repeats, the first row wins because later ones fail the ContainsKey test.
        /// </summary>
        public void DailyTaskMapInit()
        {
            JsonValue json = BJUtility.LoadJsonConfig(EVERYDAYTASK_CONFIG_PATH).Get("root");

            for (int i = 0; i < json.GetLength(); ++i)
            {

                DailyTaskConfig config = new DailyTaskConfig(json.Get(i));

                if (config.IsCouple())
                {
                    if(!mMarriageTaskMap.ContainsKey(config.GetTaskId()))
                    {
                        mMarriageTaskMap[config.GetTaskId()] = config; 
                    }
                }
                else if (!mAllDailyTaskMap.ContainsKey(config.GetTaskId()))
                {
                    mAllDailyTaskMap[config.GetTaskId()] = config;
                }
            }

        }

       
        /// <summary>
        /// Type 0 rows go to the daily activity map and type 1 rows to the weekly map; rows of any
        /// other type are dropped. A repeated id keeps the first row of that type.
        /// </summary>
        public void DailyTaskActiveMapInit()
        {
            JsonValue json = BJUtility.LoadJsonConfig(EVENTDAYACTIVE_CONFIG_PATH).Get("root");

           for(int i = 0;i < json.GetLength(); ++i)
           {
                DailyTaskActiveConfig config = new DailyTaskActiveConfig(json.Get(i));
                if(!mDailyTaskActiveTaskMap.ContainsKey(config.GetActiveId()) && 0 == config.GetTypeId())
                {
                     mDailyTaskActiveTaskMap[config.GetActiveId()] = config;
                }

                if(!mWeekActiveTaskMap.ContainsKey(config.GetActiveId()) && 1 == config.GetTypeId())
                {
                    mWeekActiveTaskMap[config.GetActiveId()] = config;
                }

           }
          
        }

        public Dictionary<int , DailyTaskInfo> GetDailyTaskInfoData()
        {
            return mDailyTaskInfoData;
        }

        /// <summary>
        /// Returns null for an id with no progress entry yet; callers such as
        /// CheckCurrentTaskConfigState dereference the result directly.
        /// </summary>
        public DailyTaskInfo GetDailyTaskInfo(int id)
        {
            if(mDailyTaskInfoData.ContainsKey(id))
            {
                return mDailyTaskInfoData[id];
            }
            return null;
        }

        public int GetDailyTaskInfoDataCount()
        {
            return mDailyTaskInfoData.Count;
        }

        public Dictionary<int, DailyTaskConfig> GetDailyTaskMap()
        {
            return mAllDailyTaskMap;
        }

        public Dictionary<int, DailyTaskConfig> GetMarriageTaskMap()
        {
            return mMarriageTaskMap;
        }

        public Dictionary<int, DailyTaskActiveConfig> GetDailyTaskActiveMap()
        {
            return mDailyTaskActiveTaskMap;
        }

        public Dictionary<int, DailyTaskActiveConfig> GetWeekActiveMap()
        {
            return mWeekActiveTaskMap;
        }

        public List<DailyTaskConfig> GetShowTaskData()
        {
            return mShowTaskData;
        }

        /// <summary>
        /// The argument is a position in the sorted shown list, not a task id.
        /// </summary>
        public DailyTaskConfig GetShowTaskConfig(int id)
        {
            return mShowTaskData[id];
        }

        public int GetShowTaskDataCount()
        {
            return mShowTaskData.Count;
        }
        /// <summary>
        /// Returns the first shown task, in sorted order, that is not in the received list; null
        /// when the list is empty or every shown task is received.
        /// </summary>
        public DailyTaskConfig GetCurrentTaskConfig()
        {
            foreach (var config in mShowTaskData)
            {
                
                if (true == DailyTaskIsGetReward(config.GetTaskId()))
                {
                    continue;
                }
                return config;
            }
            return null;
        }

        /// <summary>
        /// Expects GetDailyTaskShowMap to have run and at least one shown task to be unreceived. Pp
        /// tasks 296 to 298 are ready only inside their reward window, 299 is always ready, and any
        /// other task is ready once its progress reaches the target, e.g. progress 5 with target 5
        /// returns true.
        /// </summary>
        public bool CheckCurrentTaskConfigState()
        {
            DailyTaskConfig config = GetCurrentTaskConfig();
            if (config.GetTaskId() >= 296 && config.GetTaskId() <= 298)
            {
                if (true == GetInstance().IsGetRewardState(config.GetTaskId()))
                {
                    return true;
                }
                return false;
            }
            if (config.GetTaskId() == 299)
                return true;
            
            if (GetDailyTaskInfo(config.GetTaskId()).GetDtv() >= config.GetTargetValue())
            {
                return true;
            }
            return false;
        }
        
        public DailyTaskConfig GetDailyTaskMapConfig(int id)
        {
            if (mAllDailyTaskMap.ContainsKey(id))
            {
                return mAllDailyTaskMap[id];
                
            }
            return null;
                
        }

        /// <summary>
        /// Looks in the daily map before the weekly map, so an id present in both returns the daily
        /// config.
        /// </summary>
        public DailyTaskActiveConfig GetDailyTaskActiveMapConfig(int id)
        {
            if(mDailyTaskActiveTaskMap.ContainsKey(id))
            {
                return mDailyTaskActiveTaskMap[id];
                
            }

            if(mWeekActiveTaskMap.ContainsKey(id))
            {
                return mWeekActiveTaskMap[id];
            }
            return null;
                
        }
        
        /// <summary>
        /// A snapshot without dailyTaskJo returns early and leaves the scores and claimed boxes as
        /// they were.
        /// </summary>
        public void OnLoadNetInfo(JsonValue json)
        {
           if(json.Get("dailyTaskJo").IsNull())
           {
               return;
           }
           JsonValue jo = json.Get("dailyTaskJo");

           InitDisposeDailyTaskInfo(jo);

           mActiveScore = json.Get("dailyTaskActiveScore").GetInt();
           mWeekActiveScore = json.Get("weeklyTaskActiveScore").GetInt();

           // Cleared once, then filled from both the daily and the weekly id lists, so after this
           // call it holds the union of the two.
           mReceDailyTaskActiveBoxMap.Clear();
            JsonValue receJo = json.Get("receDailyTaskActiveIds");
           InitReceDailyTaskBox(receJo);

           receJo = json.Get("receWeeklyTaskActiveIds");
           InitReceDailyTaskBox(receJo);
        }
        
        /// <summary>
        /// Progress entries are replaced wholesale from the snapshot; the received list is replaced
        /// only when the snapshot carries receivedTask, otherwise the old list stays.
        /// </summary>
        public void InitDisposeDailyTaskInfo(JsonValue json)
        {
            mDailyTaskInfoData.Clear();

            AddTaskInfo(json);

            mActiveScoreMax = 0;

            if (false == json.Get("receivedTask").IsNull())
            {
                mRecieveInfoData.Clear();
                JsonValue jo = json.Get("receivedTask");

                for (int i = 0; i < jo.GetLength(); ++i)
                {
                    mRecieveInfoData.Add(jo.Get(i).GetInt());
                }

            }

            // e.g. three non-couple tasks worth 10, 20 and 30 active points give a maximum of 60.
            foreach(int key in mAllDailyTaskMap.Keys)
            {
                mActiveScoreMax = mActiveScoreMax + mAllDailyTaskMap[key].GetActiveScore();
            }
        }

        public void InitReceDailyTaskBox(JsonValue json)
        {
            if (JsonUtility.IsNull(json))
            {
                return;
            }
            
            for (int i = 0; i < json.GetLength(); i++)
            {
                // Each element is turned into text and parsed, so a non-integer element makes
                // int.Parse throw.
                int box = int.Parse(json.Get(i).ToString());
                if (!mReceDailyTaskActiveBoxMap.ContainsKey(box))
                {
                    mReceDailyTaskActiveBoxMap[box] = box;
                }
            }
        }

        public int GetActiveScore()
        {
            return mActiveScore;
        }

        public int GetWeekActiveScore()
        {
            return mWeekActiveScore;
        }

        public int GetActiveScoreMax()
        {
            return mActiveScoreMax;
        }

        public Dictionary<int,int> GetReceDailyActiveBoxMap()
        {
            return mReceDailyTaskActiveBoxMap;
        }

        public void AddReceDailyActiveBoxMap(int id)
        {
            if (!mReceDailyTaskActiveBoxMap.ContainsKey(id))
            {
                mReceDailyTaskActiveBoxMap[id] = id;
            }
        }
        
        /// <summary>
        /// The long wait is converted to float seconds for WaitForSeconds; afterwards the whole
        /// shown list is rebuilt, which in turn schedules the next wait.
        /// </summary>
        IEnumerator OnUpdate(long waitTime)
        {
            yield return new WaitForSeconds(waitTime);

            GetDailyTaskShowMap();
        }

        void UpdateCoroutine()
        {
            // Stopping the earlier coroutine keeps only the latest refresh pending when the list
            // is rebuilt several times.
            if (mCorountine != null)
            {
                mBehavior.StopCoroutine(mCorountine);

            }
            mCorountine = mBehavior.StartCoroutine(OnUpdate(OnWaitRefreshTime()));
        }

        //添加任务状态
        void DailyNotif(JsonValue jsonData)
        {
            // Progress is merged before the rebuild so completion checks see the new values.
            AddTaskInfo(jsonData);
            GetDailyTaskShowMap();
        }
       
        /// <summary>
        /// Adds or overwrites entries by task id; ids absent from the update keep their previous
        /// progress.
        /// </summary>
        public void AddTaskInfo(JsonValue json)
        {
            if (json.Get("dailyTaskInfo").IsNull())
            {
                return;
            }
            JsonValue jo = json.Get("dailyTaskInfo");
            
            for (int i = 0; i < jo.GetLength(); ++i)
            {
                DailyTaskInfo config = new DailyTaskInfo();
                config.Init(jo.Get(i));
                mDailyTaskInfoData[config.GetDailyTask()] = config;
            }
        }

        /// <summary>
        /// Called after a claim succeeds: the id moves from completed to received and its active
        /// score is added to both the daily and weekly totals locally, then the tip is
        /// re-evaluated.
        /// </summary>
        public void GetRewardSucceed(DailyTaskConfig config)
        {
            mRecieveInfoData.Add(config.GetTaskId());
            if(mCompleteData.Contains(config.GetTaskId()))
            {
                mCompleteData.Remove(config.GetTaskId());
            }
            mActiveScore += config.GetActiveScore();
            mWeekActiveScore += config.GetActiveScore();
            RefreshNotif();
        }

        /// <summary>
        /// Creates a default entry only when none exists, so the dictionary indexing in
        /// GetDailyTaskShowMap finds a key for every shown and couple task.
        /// </summary>
        public void AddNewTaskInfo(int taskId)
        {
            if (!mDailyTaskInfoData.ContainsKey(taskId))
            {
                DailyTaskInfo config = new DailyTaskInfo();
                config.Init(taskId);
                mDailyTaskInfoData[config.GetDailyTask()] = config;
            }
        }
        
        void LoadNetNotif()
        {
            GetDailyTaskShowMap();
        }

        /// <summary>
        /// Broadcasts task_ui_tip for listeners, then recomputes the red-dot state.
        /// </summary>
        void RefreshNotif()
        {
            //刷新日常玩法
            EventNotificationCenter.GetInstance().Broadcast("task_ui_tip");
            SetTaskTip();
        }

        /// <summary>
        /// Box ids are taken to run from 1 to the number of daily activity boxes, and
        /// GetDailyTaskActiveMapConfig must find each of them. A box is counted as claimable when
        /// the current score reaches its requirement and its id is not in the claimed map.
        /// </summary>
        public void SetIsCanBaoXiangAchieve()
        {
            int activeScore    = GetActiveScore();

            Dictionary<int, int> ReceDailyActiveBoxMap = GetReceDailyActiveBoxMap();
            int activeSum = GetDailyTaskActiveMap().Count;

            for (int i = 0; i < activeSum; i++)
            {
                int id = i + 1;

                int reqActiveScore = GetDailyTaskActiveMapConfig(id).GetActiveScore();

                if (activeScore >= reqActiveScore)
                {
                    if (!ReceDailyActiveBoxMap.ContainsKey(id))
                    {
                        mIsCanBaoxiangAchieve = true;
                    }
                    else
                    {
                        mIsCanBaoxiangAchieve = false;
                    }

                }
            }
        }

        /// <summary>
        /// The flag is true when a completed daily task is waiting and the story gate is passed,
        /// when an achievement or activity box can be claimed, or when the main task has a reward
        /// while not complete; the guild task tip is OR-ed in before broadcasting with the fixed id
        /// 10039.
        /// </summary>
        public void SetTaskTip()
        {
            SetIsCanBaoXiangAchieve();

            bool show = false;
            if (mCompleteData.Count > 0 && IsStoryEnough()) //日常任务有可以领取的奖励
               show = true;
            if(AchievementManager.GetInstance().GetAchieveCompleteCount()>0 || mIsCanBaoxiangAchieve) //有可以领取的成就或活跃宝箱
               show =true;
            if(MainTaskManager.GetInstance().HasRewardCanGet() && !MainTaskManager.GetInstance().MainTaskIsComplete()) //日常任务 可以领取的主线任务
               show = true;

           EventNotificationCenter.GetInstance().Broadcast("notif_ui", 10039 ,show || GuildManager.GetInstance().GetGuildTaskTip());
        }
        
        public int GetDailyTaskCompleteCount()
        {
            return mCompleteData.Count;
        }
        
        //维护Notice的数据
        public void GetDailyTaskShowMap()
        {
            // Clears progress and received ids only when the local time reads exactly 00:00:00;
            // the loop stops at the first non-zero part, so 00:00:05 leaves the data in place.
            List<float> data = GetCurTimeData();
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i] != 0f) break;

                if (i == data.Count - 1)
                {
                    mDailyTaskInfoData.Clear();
                    mRecieveInfoData.Clear();
                }
            }
            
            // The completed and shown lists are rebuilt from scratch on every call, while progress
            // and received ids persist.
            mCompleteData.Clear();
            mShowTaskData.Clear();

            foreach (var config in mAllDailyTaskMap.Values)
            {
                // A task whose open guide id is set stays hidden until that navigation path's
                // condition is fulfilled.
                if (config.GetGuideIdOpen() != 0)
                {
                    NavigationStepData navData = NavigationDataManager.instance.GetNavPathConfig(config.GetGuideIdOpen());
                    bool isOpen = GuideCondition.IsFulfil(navData.conditionConfig
                    );

                    if (!isOpen)
                    {
                        continue;
                    }
                }

                //不符合开启等级(需要根据功能解锁表提示)
                if (!config.IsMeetLevel())
                {
                    continue;
                }

                if (299 == config.GetType()) //杂谈的任务
                {
                    continue;
                }

                // pp奖励系列任务
                if (IsPpTask(config.GetType()) && !IsShowPpTask(config.GetTaskId())) //非今日活跃度承载 
                {
                    continue;
                }
                
                if (!mShowTaskData.Contains(config))
                {
                    mShowTaskData.Add(config);
                }

                // Guarantees an entry so the indexer on the next line does not throw for a task
                // the server has not reported.
                AddNewTaskInfo(config.GetTaskId());
                DailyTaskInfo info = mDailyTaskInfoData[config.GetTaskId()];
                //判断任务类型及是否显示完成状态
                
                if (info.GetDailyTask() >= 296 || info.GetDtv() >= config.GetTargetValue())
                {
                    if (mRecieveInfoData.Contains(info.GetDailyTask()))
                    {
                        continue;
                    }
                    
                    // 杂谈云奖励
                    if (299 == info.GetDailyTask() && mRecieveInfoData.Contains(info.GetDailyTask()))
                    {
                        continue;
                    }
                    
                    // pp奖励系列任务
                    if(IsPpTask(info.GetDailyTask()) && !IsGetRewardState(info.GetDailyTask()))
                        continue; //非今日可领取奖励
                    
                    // A task enters the completed list only when unreceived and, for pp tasks,
                    // inside its reward window.
                    if (!mCompleteData.Contains(info.GetDailyTask()))
                    {
                        mCompleteData.Add(info.GetDailyTask());
                    }
                }

            }

            // Couple tasks are not listed; their progress for ids 501, 502 and 503 is copied into
            // the matching MarriageManager counters, and other couple ids are only given default
            // entries.
            foreach (var config in mMarriageTaskMap.Values)
            {
                AddNewTaskInfo(config.GetTaskId());
                DailyTaskInfo info = mDailyTaskInfoData[config.GetTaskId()];

                if (501 == info.GetDailyTask())
                {
                    MarriageManager.GetInstance().PauseCount = info.GetDtv();
                }
                else if (502 == info.GetDailyTask())
                {
                    MarriageManager.GetInstance().MsgCount = info.GetDtv();
                }
                else if (503 == info.GetDailyTask())
                {
                    MarriageManager.GetInstance().BattleCount = info.GetDtv();
                }
            }

            //刷新提示
            RefreshNotif();
            //红点排序
            mShowTaskData.Sort(SortTaskItem);//排序
            
            // Broadcast after sorting so listeners read the final order.
            EventNotificationCenter.GetInstance().Broadcast("daily_task_value_update");
       
            // A wait of 0 means no later refresh hour is left today, so no coroutine is scheduled.
            if (OnWaitRefreshTime() <= 0)
            {
                return;
            }
            
            UpdateCoroutine();
        }

        /// <summary>
        /// Orders completed-unclaimed tasks first, then unreceived ones, then received ones; within
        /// each group CompareVal decides. e.g. a completed task against an unreceived one returns
        /// -1, putting the completed task first.
        /// </summary>
        private int SortTaskItem(DailyTaskConfig config, DailyTaskConfig otherConfig)
        {
            if (mCompleteData.Contains(config.GetTaskId()) && mCompleteData.Contains(otherConfig.GetTaskId()))
            {
                return CompareVal(config, otherConfig);
            }
            
            if(mCompleteData.Contains(otherConfig.GetTaskId()))
            {
                return 1;
            }
            else if(mCompleteData.Contains(config.GetTaskId()))
            {
                return -1;
            }

            if (!mRecieveInfoData.Contains(config.GetTaskId()) && !mRecieveInfoData.Contains(otherConfig.GetTaskId()))
            {
                return CompareVal(config, otherConfig);
            }

            if (!mRecieveInfoData.Contains(otherConfig.GetTaskId())) //原less里面的领取未领取检控，由于过检控领取的节点已放在上边，此节点以不约束
            {
                return 1;
            }

            if (!mRecieveInfoData.Contains(config.GetTaskId()))
            {
                return -1;
            }
          
            if (mRecieveInfoData.Contains(config.GetTaskId()) && mRecieveInfoData.Contains(otherConfig.GetTaskId()))
            {
                return CompareVal(config, otherConfig);
            }

            if (mRecieveInfoData.Contains(otherConfig.GetTaskId()))
            {
                return 1;
            }
            else if (mRecieveInfoData.Contains(config.GetTaskId()))
            {
                return -1;
            }

            return -1;
        }
        
        /// <summary>
        /// 是否为前往功能任务
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private bool IsDepartureTo(DailyTaskConfig config)
        {
            if (config.GuideId() == 0) //不满足某状态后进行开启为0，所以当前为前往任务
            {
                return false;
            }

            // Looks up the navigation path for GuideId; the task counts as a go-to task only when
            // that path's condition is fulfilled.
            bool isOpen = GuideCondition.IsFulfil(NavigationDataManager.instance.GetNavPathConfig(config.GuideId()).conditionConfig); // 满足条件(是否有前往功能)
            return isOpen;
        }


        /// <summary>
        /// Within a group, id 299 goes first, then tasks with an open navigation target, then pp
        /// tasks. Tasks alike in these are ordered by type, then by task id, both ascending.
        /// </summary>
        private int CompareVal(DailyTaskConfig config, DailyTaskConfig otherConfig)
        {
            if (otherConfig.GetTaskId() == 299 && config.GetTaskId() != 299)
            {
                return 1;
            }
            
            if (config.GetTaskId() == 299 && otherConfig.GetTaskId() != 299)
            {
                return -1;
            }

            // Both lookups run on every comparison, so sorting performs navigation-condition
            // checks for each pair compared.
            bool isDeparture = IsDepartureTo(config);
            bool isOtherDeparture = IsDepartureTo(otherConfig);
            if (isOtherDeparture && !isDeparture)
            {
                return 1;
            }

            if (isDeparture && !isOtherDeparture)
            {
                return -1;
            }
            
            if (IsPpTask(otherConfig.GetTaskId()) && !IsPpTask(config.GetTaskId()))
            {
                return 1;
            }
            
            if (IsPpTask(config.GetTaskId()) && !IsPpTask(otherConfig.GetTaskId()))
            {
                return -1;
            }
            
            if (otherConfig.GetType() > config.GetType())
            {
                return -1;
            }
            if (otherConfig.GetType() < config.GetType())
            {
                return 1;
            }

            if (otherConfig.GetType() == config.GetType())
            {
                if (otherConfig.GetTaskId() > config.GetTaskId())
                {
                    return -1;
                }

                // Returns 0 only when type and task id are both equal.
                return otherConfig.GetTaskId() < config.GetTaskId() ? 1 : 0;
            }
            
            return -1;
        }


        //是否领以整张任务
        public bool DailyTaskIsGetReward(int taskId)
        {
            // Linear scan of the received list, equivalent to Contains.
            foreach (int taskid in mRecieveInfoData)
            {
                if (taskId == taskid)
                {
                    return true;
                }
            }
            return false;
        }
        
        // 确认是否为pp任务系列
        private bool IsPpTask(int taskId)
        {
            if (taskId >= 296 && taskId <= 298)
            {
                return true;
            }
            return false;
        }

        // 确认pp所展示的任务
        public bool IsShowPpTask(int taskId)
        {
            // Hidden once received or once its own reward window has ended.
            if (mRecieveInfoData.Contains(taskId) || GameManager.GetInstance().GetCurrentTime() >= GetUnixTimestamp(GetPpRewardTime(taskId, false)))
            {
                return false;    
            }
            
            // For 296 and 297 the task shows only when the next stage is received or its window
            // has ended; e.g. with 297 received, 296 stays listed until its own end time. Task 298
            // has no next stage and shows whenever the first check passes.
            if (taskId < 298)
            {
                if (mRecieveInfoData.Contains(taskId + 1)) // 小于任务298检测任务大一级是否领取
                {
                    return true;
                }

                if (GameManager.GetInstance().GetCurrentTime() >= GetUnixTimestamp(GetPpRewardTime(taskId + 1, false))) // 小于任务298检测任务大一级时间是否到期
                {
                    return true;    
                }
            }
            else // 任务298及以上
            {
                return true;
            }

            return false;
        }

        // 是否开启领取奖励
        public bool IsGetRewardState(int taskId)
        {
            // True when start ≤ now < end; both bounds come from GetPpRewardTime and become
            // today's timestamps through GetUnixTimestamp.
            if (GameManager.GetInstance().GetCurrentTime() >= GetUnixTimestamp(GetPpRewardTime(taskId, true)) &&
                GameManager.GetInstance().GetCurrentTime() < GetUnixTimestamp(GetPpRewardTime(taskId, false)))
            {
                return true;   
            }
            return false;
        }

        // 获取可领奖励时间
        public float GetPpRewardTime(int taskId, bool isStart)
        {
            // The start lookup passes 0 as the second argument and the end lookup passes the
            // open-hour count minus one.
            int length = isStart ? GlobalConfig.GetInstance().GetTaskOpenHourMaxCount() - GlobalConfig.GetInstance().GetTaskOpenHourMaxCount() : GlobalConfig.GetInstance().GetTaskOpenHourMaxCount() - 1;
            float time = GlobalConfig.GetInstance().GetPpRewardTaskOpenHour(taskId, length);
            return time;
        }

        //获得当前时间构造的浮点数 hh, mm, ss
        public List<float> GetCurTimeData()
        {
            // The game time is multiplied by 1000 before conversion, so it is treated as seconds
            // here; hours use the 24-hour HH format.
            DateTime time = BJUtility.ToDataTime(GameManager.GetInstance().GetCurrentTime() * 1000);
            List<float> curTimeData = new List<float>();
            curTimeData.Add(float.Parse(time.ToLocalTime().ToString("HH")));
            curTimeData.Add(float.Parse(time.ToLocalTime().ToString("mm")));
            curTimeData.Add(float.Parse(time.ToLocalTime().ToString("ss")));
            return curTimeData;
        }

        /// <summary>
        /// Returns the seconds until the first configured refresh hour, in list order, that is
        /// still ahead of now; 0 when none is ahead.
        /// </summary>
        public long OnWaitRefreshTime()
        {
            List<float> allOpenTimeData = GlobalConfig.GetInstance().GetAllCommonRefreshTime();
            
            long time = 0;

            for (int i = 0; i < allOpenTimeData.Count; i++)
            {
                if (GameManager.GetInstance().GetCurrentTime() < GetUnixTimestamp(allOpenTimeData[i]))
                {
                    time = GetWaitTime(allOpenTimeData[i]);
                    long time2 = time + GameManager.GetInstance().GetCurrentTime();
                    return time;
                }
            }

            return 0;
        }

        //构造时间差
        private long GetWaitTime(float time)
        {
            List<float> curTimeData = GetCurTimeData();
            long waitTime = 0;
            // e.g. target 12.0 at 10:30:15 gives (12-10-1)*3600 + (59-30)*60 + (60-15) = 3600 +
            // 1740 + 45 = 5385 seconds, exactly the span to 12:00:00. A fractional target such as
            // 12.5 adds half an hour, and a target already passed gives a negative result.
            waitTime = (long)((time - curTimeData[0] - 1) * 60 * 60 + (59 - curTimeData[1]) * 60 + (60 - curTimeData[2]));
            return waitTime;
        }


        /// <summary>
        /// Adds the wait to the current time, giving the timestamp of that hour today; for a passed
        /// hour this lies in the past, which is what the "now &gt;=" checks rely on.
        /// </summary>
        public long GetUnixTimestamp(float time)
        {
            return GetWaitTime(time) + GameManager.GetInstance().GetCurrentTime();
        }

        //判断故事是否通关
        //isTip true 小红点  false 跳真正导航
        public bool IsStoryEnough(bool isTip = false)
        {
            NavigationStepData pathData = NavigationDataManager.instance.GetNavPathConfig(PROMOTE_PATH_ID);

            // Returns true when the promotion path is not configured, so the story gate opens.
            if (pathData == null) return true;

            // isTip is passed through to GuideCondition.IsFulfil unchanged.
            return GuideCondition.IsFulfil(pathData.conditionConfig, isTip);
        }
      
    }
}
