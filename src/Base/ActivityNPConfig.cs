/*
 * Builds the new-player task activity from three JSON configs and tracks one player's progress
 * against it. ActivityNPConfig loads reward milestones, then task types (each tied to a day), then
 * tasks. Each task is attached to its type using the type number derived from its taskId.
 * ActivityNPData takes the server's progress values, claimed-task ids and claimed-milestone ids,
 * and RefreshCanRecList derives what can be claimed now. AddRecId, AddAllRecId and the public
 * ChangeTaskCurValue each rerun it, so the claimable lists follow every change. Day unlocking
 * compares the account creation time with the current game time, both shifted into the server's
 * time zone.
 */
using System;
using System.Collections.Generic;

namespace Base
{
    public class ActivityNPConfig
    {
        /// <summary>
        /// Task types keyed by taskType; each value also collects the tasks attached to it by
        /// InitTaskConfig.
        /// </summary>
        private Dictionary<int, ActivityNPTaskTypeConfig> mTaskTypeMap = new Dictionary<int, ActivityNPTaskTypeConfig>();
        /// <summary>
        /// Tasks keyed by their config id, which is the id used for claiming; for a duplicate id
        /// the first entry wins.
        /// </summary>
        private Dictionary<int, ActivityNPTaskConfig> mTaskMap = new Dictionary<int, ActivityNPTaskConfig>();
        /// <summary>
        /// Milestone rewards keyed by id, unlocked by the count of claimed tasks.
        /// </summary>
        private Dictionary<int, ActivityNPRewardConfig> mTaskAllRewardMap = new Dictionary<int, ActivityNPRewardConfig>();

        /// <summary>
        /// Distinct day numbers in the order they first appear in the task-type config.
        /// </summary>
        private List<int> mDayList = new List<int>();

        private const string TASK_TYPE = "GameConfigNewPlayerTaskDay";
        private const string ALL_REWARD = "GameConfigNewPlayerTaskReward";
        private const string TASK_ID = "GameConfigNewPlayerTask";

        public ActivityNPConfig()
        {
            // Types must load before tasks because InitTaskConfig attaches each task to an already
            // loaded type. A task whose type is absent is still stored in mTaskMap but belongs to
            // no type.
            InitTaskRewardConfig();
            InitTaskTypeConfig();
            InitTaskConfig();
        }

        private void InitTaskTypeConfig()
        {
            JsonValue js = BJUtility.LoadJsonConfig(TASK_TYPE).Get("root");
            for (int i = 0; i < js.GetLength(); i++)
            {
                ActivityNPTaskTypeConfig data = new ActivityNPTaskTypeConfig(js.Get(i));
                // Dictionary.Add throws ArgumentException on a repeated taskType, so type numbers
                // in this config must be unique.
                mTaskTypeMap.Add(data.GetTaskType(), data);
                if (mDayList.IndexOf(data.GetDay()) < 0)
                {
                    mDayList.Add(data.GetDay());
                }
            }
        }

        private void InitTaskConfig()
        {
            JsonValue js = BJUtility.LoadJsonConfig(TASK_ID).Get("root");
            for (int i = 0; i < js.GetLength(); i++)
            {
                ActivityNPTaskConfig data = new ActivityNPTaskConfig(js.Get(i));
                if (!mTaskMap.ContainsKey(data.GetId()))
                {
                    mTaskMap.Add(data.GetId(), data);
                }
                // Tasks are matched to types by taskId / 1000; with no matching type the task is
                // kept but never attached.
                if (mTaskTypeMap.ContainsKey(data.GetTaskType()))
                {
                    mTaskTypeMap[data.GetTaskType()].AddTask(data);
                }
            }
        }

        private void InitTaskRewardConfig()
        {
            JsonValue js = BJUtility.LoadJsonConfig(ALL_REWARD).Get("root");
            for (int i = 0; i < js.GetLength(); i++)
            {
                ActivityNPRewardConfig data = new ActivityNPRewardConfig(js.Get(i));
                // As with types, a repeated milestone id makes Add throw.
                mTaskAllRewardMap.Add(data.GetId(), data);
            }
        }

        /// <summary>
        /// Linear scan over all types. It returns an empty list when no type has that day, and the
        /// order follows dictionary enumeration.
        /// </summary>
        public List<ActivityNPTaskTypeConfig> GetTaskTypeByDay(int day)
        {
            List<ActivityNPTaskTypeConfig> data = new List<ActivityNPTaskTypeConfig>();
            foreach (ActivityNPTaskTypeConfig config in mTaskTypeMap.Values)
            {
                if (config.GetDay() == day)
                {
                    data.Add(config);
                }
            }
            return data;
        }

        public ActivityNPTaskTypeConfig GetTaskTypeByType(int type)
        {
            if (mTaskTypeMap.ContainsKey(type))
            {
                return mTaskTypeMap[type];
            }
            return null;
        }

        /// <summary>
        /// Returns the internal list itself, so a caller that edits it changes the config for every
        /// later reader.
        /// </summary>
        public List<int> GetDayIdList()
        {
            return mDayList;
        }

        public ActivityNPTaskConfig GetTaskById(int id)
        {
            if (mTaskMap.ContainsKey(id))
            {
                return mTaskMap[id];
            }
            return null;
        }

        public List<ActivityNPTaskConfig> GetTaskList()
        {
            // Builds a fresh copy on each call, so callers may reorder or trim it freely.
            return new List<ActivityNPTaskConfig>(mTaskMap.Values);
        }

        public List<ActivityNPRewardConfig> GetAllRewardTaskList()
        {
            return new List<ActivityNPRewardConfig>(mTaskAllRewardMap.Values);
        }
    }

    public class ActivityNPData
    {
        private const long DAY_TIME = 24 * 3600;

        /// <summary>
        /// Server progress keyed by the task's taskId, not its config id.
        /// </summary>
        private Dictionary<int, int> mTaskCurValueMap = new Dictionary<int, int>();
        /// <summary>
        /// Config ids of tasks already claimed; each id is added at most once by AddRecId.
        /// </summary>
        private List<int> mReceivedIdList = new List<int>();
        /// <summary>
        /// Config ids claimable right now, rebuilt from scratch by RefreshCanRecList.
        /// </summary>
        private List<int> mCanRecIdList = new List<int>();

        /// <summary>
        /// Milestone ids already claimed and milestone ids claimable now, kept like the two task
        /// lists above.
        /// </summary>
        private List<int> mAllRewardRecIdList = new List<int>();
        private List<int> mAllRewardCanRecIdList = new List<int>();

        private ActivityNPConfig mConfig;
        private long mEndTime;

        public ActivityNPData(JsonValue json, ActivityNPConfig config)
        {
            mConfig = config;

            // With null JSON all lists stay empty, mEndTime stays 0 and RefreshCanRecList is
            // skipped, so nothing is claimable until a mutator runs.
            if (JsonUtility.IsNull(json))
            {
                return;
            }

            JsonValue curValues = json.Get("scheduleInfo");
            for (int i = 0; i < curValues.GetLength(); i++)
            {
                JsonValue curValue = curValues.Get(i);
                int taskId = curValue.Get("achieveTaskId").GetInt();
                int data = curValue.Get("currentValue").GetInt();
                // A repeated taskId in the server data keeps its first value.
                if (!mTaskCurValueMap.ContainsKey(taskId))
                {
                    mTaskCurValueMap.Add(taskId, data);
                }
            }

            JsonValue recIds = json.Get("recieveInfo");
            for (int i = 0; i < recIds.GetLength(); i++)
            {
                mReceivedIdList.Add(recIds.Get(i).GetInt());
            }

            JsonValue allReceivedIds = json.Get("numRewardRecieveInfo");
            for (int i = 0; i < allReceivedIds.GetLength(); i++)
            {
                mAllRewardRecIdList.Add(allReceivedIds.Get(i).GetInt());
            }

            // Must run after all three lists are filled, since it reads each of them.
            RefreshCanRecList();

            mEndTime = json.Get("endTime").GetLong();
        }

        // 注册第二天开始counter
        public bool IsDayLock(int day)
        {
            // Example: created at 23:00 and now 01:00 the next day gives a pass day of 1, so days
            // 1 and 2 are open and day 3 is locked. On the creation day only day 1 is open.
            long createTime = SessionManager.GetInstance().GetCreateTime();
            long nowTime = GameManager.GetInstance().GetCurrentTime();
            // 距离开始天数
            return day > GetPassDay(createTime, nowTime) + 1;
        }

        /// <summary>
        /// Counts whole days from the midnight of the start day to the exact end time. Only the
        /// start is truncated, and .Days drops any partial day, so 25 hours gives 1.
        /// </summary>
        public static int GetPassDay(long startTime, long endTime)
        {
            DateTime startDateTime = ToDataTimeSec(startTime);
            DateTime endDateTime = ToDataTimeSec(endTime);
            DateTime startMidnight = new DateTime(startDateTime.Year, startDateTime.Month, startDateTime.Day, 0, 0, 0);
            return (endDateTime - startMidnight).Days;
        }

        /// <summary>
        /// Converts Unix seconds to a DateTime. The base is the epoch shifted by NetTimeZone hours,
        /// unless that value is -100, in which case the epoch is converted with the local time
        /// zone. Example: time 3600 with NetTimeZone 8 gives the epoch plus 9 hours.
        /// </summary>
        public static DateTime ToDataTimeSec(long time)
        {
            int netTimeZone = ActivityDataManager.instance.NetTimeZone;
            DateTime utcDate;
            if (netTimeZone != -100)
            {
                utcDate = new DateTime(1970, 1, 1).AddSeconds(netTimeZone * 3600);
            }
            else
            {
                utcDate = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0));
            }
            // Appending seven zeros multiplies the seconds by 10,000,000, turning them into
            // TimeSpan ticks.
            long lTime = long.Parse(time.ToString() + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return utcDate.Add(toNow);
        }

        private int GetDayById(int id)
        {
            // Chains config id to task, to type, to day. It throws NullReferenceException if the
            // id or its type is missing, so callers check both first, as RefreshCanRecList does.
            return mConfig.GetTaskTypeByType(mConfig.GetTaskById(id).GetTaskType()).GetDay();
        }

        private void RefreshCanRecList()
        {
            // Both claimable lists are rebuilt from the full config each time, so removals caused
            // by new claims take effect immediately.
            mCanRecIdList.Clear();
            List<ActivityNPTaskConfig> config = mConfig.GetTaskList();

            for (int i = 0; i < config.Count; i++)
            {
                // 已经领取的排除
                if (mReceivedIdList.IndexOf(config[i].GetId()) < 0)
                {
                    int targetValue = config[i].GetTargetValue();
                    int curValue = 0;
                    // 有进度
                    bool dayIsLock = true;
                    if (mTaskCurValueMap.ContainsKey(config[i].GetTaskId()) && mConfig.GetTaskTypeByType(config[i].GetTaskType()) != null)
                    {
                        curValue = mTaskCurValueMap[config[i].GetTaskId()];
                        dayIsLock = this.IsDayLock(GetDayById(config[i].GetId()));
                    }
                    if (!dayIsLock)
                    {
                        // Example: target 3 with progress 3 on an unlocked day makes the task
                        // claimable.
                        if (curValue >= targetValue)
                        {
                            mCanRecIdList.Add(config[i].GetId());
                        }
                    }
                   
                }
            }

            mAllRewardCanRecIdList.Clear();
            List<ActivityNPRewardConfig> allRewardConfig = mConfig.GetAllRewardTaskList();
            // Milestones count claimed tasks, not merely completed ones. Example: 5 claimed with
            // milestone targets 3, 5 and 10 makes the first two claimable unless already claimed.
            int currentTotalCompleteTask = mReceivedIdList.Count;
            for (int i = 0; i < allRewardConfig.Count; i++)
            {
                // 已经领取的排除
                if (mAllRewardRecIdList.IndexOf(allRewardConfig[i].GetId()) < 0)
                {
                    int targetValue = allRewardConfig[i].GetTargetValue();
                    // 有进度
                    if (currentTotalCompleteTask >= targetValue)
                    {
                        mAllRewardCanRecIdList.Add(allRewardConfig[i].GetId());
                    }
                }
            }
        }

        public int GetTaskCurValue(int taskId)
        {
            // Looks up by taskId and returns 0 when the server sent no entry.
            if (mTaskCurValueMap.ContainsKey(taskId))
            {
                return mTaskCurValueMap[taskId];
            }
            return 0;
        }

        public bool IsTaskReceived(int id)
        {
            return mReceivedIdList.IndexOf(id) >= 0;
        }
        public bool IsAllTaskReceived(int id)
        {
            return mAllRewardRecIdList.IndexOf(id) >= 0;
        }

        public long GetEndTime()
        {
            return mEndTime;
        }

        public void AddRecId(int id)
        {
            // A repeated id is ignored, but the refresh always runs: the claimed task leaves the
            // claimable list and a milestone may become claimable.
            if (mReceivedIdList.IndexOf(id) < 0)
            {
                mReceivedIdList.Add(id);
            }
            RefreshCanRecList();
        }

        public void AddAllRecId(int id)
        {
            if (mAllRewardRecIdList.IndexOf(id) < 0)
            {
                mAllRewardRecIdList.Add(id);
            }
            RefreshCanRecList();
        }

        public void ChangeTaskCurValue(JsonValue js)
        {
            if (js.IsNull())
            {
                return;
            }
            // Re-parses the JSON text into a fresh object before reading taskId and currentValue.
            var data = JsonUtility.ToObjectFromJS(js.ToString());
            ChangeTaskCurValue(data.Get("taskId").GetInt(), data.Get("currentValue").GetInt());
            RefreshCanRecList();
        }

        private void ChangeTaskCurValue(int taskId, int curValue)
        {
            // Stores the server's value as sent, replacing any earlier progress rather than adding
            // to it.
            if (mTaskCurValueMap.ContainsKey(taskId))
            {
                mTaskCurValueMap[taskId] = curValue;
            }
            else
            {
                mTaskCurValueMap.Add(taskId, curValue);
            }
        }

        public bool IsDayTaskCanRec(int day)
        {
            // True if any task type on that day has a claimable task. With an empty claimable list
            // the inner loop never runs, so the result is false.
            List<ActivityNPTaskTypeConfig> dayTaskType = mConfig.GetTaskTypeByDay(day);
            bool hasCanRec = false;

            for (int j = 0; j < dayTaskType.Count; j++)
            {
                for (int i = 0; i < mCanRecIdList.Count; i++)
                {
                    hasCanRec = IsTaskTypeCanRec(dayTaskType[j].GetTaskType());
                    if (hasCanRec)
                    {
                        break;
                    }
                }
                if (hasCanRec)
                {
                    break;
                }
            }
            return hasCanRec;
        }

        public bool IsTaskTypeCanRec(int taskType)
        {
            // The type's task map is keyed by config id, the same ids as mCanRecIdList. The type
            // must exist, since dayTask is used without a null check.
            ActivityNPTaskTypeConfig dayTask = mConfig.GetTaskTypeByType(taskType);
            bool hasCanRec = false;
            for (int i = 0; i < mCanRecIdList.Count; i++)
            {
                hasCanRec = dayTask.GetTaskList().ContainsKey(mCanRecIdList[i]);
                if (hasCanRec)
                {
                    break;
                }
            }
            return hasCanRec;
        }

        public bool IsTaskCanReceive(int id)
        {
            return mCanRecIdList.IndexOf(id) >= 0;
        }
        public bool IsAllRewardTaskCanRec(int id)
        {
            return mAllRewardCanRecIdList.IndexOf(id) >= 0;
        }

        public bool IsAllRewardTaskHasRec(int id)
        {
            return mAllRewardRecIdList.IndexOf(id) >= 0;
        }

        public bool IsHaveCanReceive()
        {
            return mCanRecIdList.Count > 0;
        }

        public bool IsAllRewardHaveCanReceive()
        {
            return mAllRewardCanRecIdList.Count > 0;
        }

        public int GetReceiveListCount()
        {
            return mReceivedIdList.Count;
        }
        public int GetReceiveAllRewardCount()
        {
            return mAllRewardRecIdList.Count;
        }
    }
}
