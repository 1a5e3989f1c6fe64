/*
 * Holds one task type from the new-player day config: its type number, the day it belongs to,
 * display fields, and the tasks that ActivityNPConfig attaches after loading. Tasks are keyed by
 * config id, and AddTask keeps the first task for a repeated id.
 */
using System.Collections.Generic;

namespace Base
{
    public class ActivityNPTaskTypeConfig
    {
        private Dictionary<int, ActivityNPTaskConfig> mTaskMap = new Dictionary<int, ActivityNPTaskConfig>(); 
        private int mTaskType;
        private int mDay;
        private string mTitle;
        private string mIcon;
        private int mOrder;

        /// <summary>
        /// The JSON carries no tasks, so the map stays empty until AddTask is called.
        /// </summary>
        public ActivityNPTaskTypeConfig(JsonValue json)
        {
            mTaskType = json.Get("taskType").GetInt();
            mDay = json.Get("day").GetInt();
            mOrder = json.Get("order").GetInt();
            mTitle = json.Get("title").GetString();
            mIcon = json.Get("icon").GetString();
        }

        public void AddTask(ActivityNPTaskConfig task)
        {
            if (!mTaskMap.ContainsKey(task.GetId())) 
            {
                mTaskMap.Add(task.GetId(), task);
            }
        }

        public Dictionary<int, ActivityNPTaskConfig> GetTaskList()
        {
            // Returns the live dictionary, so a caller that edits it changes the config.
            return mTaskMap;
        }

        public int GetTaskType()
        {
            return mTaskType;
        }

        public int GetDay()
        {
            return mDay;
        }
        public int GetOrderId()
        {
            return mOrder;
        }
        public string GetTitle()
        {
            return mTitle;
        }
        public string GetIcon()
        {
            return mIcon;
        }
    }
}
