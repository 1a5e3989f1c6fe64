/*
 * Holds a player's state for one daily task: the dailyTask id and the dtv value, which the list
 * rows show as progress.
 */
using UnityEngine;

public class DailyTaskInfo
{
        private int mDailyTask;
        private int mDtv;

        public DailyTaskInfo()
        {
        }

        public void Init(JsonValue jsonData)
        {
            // Fields that are null in the JSON keep their previous values, so a partial update
            // changes only what it carries.
            if(!jsonData.Get("dailyTask").IsNull())
            {
                mDailyTask = jsonData.Get("dailyTask").GetInt();
            }

            if (!jsonData.Get("dtv").IsNull())
            {
                mDtv = jsonData.Get("dtv").GetInt();
            }
        }

        public int GetDailyTask()
        {
            return mDailyTask;
        }

        public int GetDtv()
        {
            return mDtv;
        }

        /// <summary>
        /// Resets the info to the given task with dtv 0, going through a temporary JsonValue.
        /// </summary>
        public void Init(int dailyTask)
        {
            JsonValue json = new JsonValue();
            json.Add("dailyTask", dailyTask);
            json.Add("dtv", 0);
            mDailyTask = json.Get("dailyTask").GetInt();
            mDtv = json.Get("dtv").GetInt();
        }
    }
