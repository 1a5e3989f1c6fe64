/*
 * Holds offline welfare data. Init loads reward configs from the GameConfigOfflineReward JSON into
 * mOfflineRewardConfigDic and records the smallest offline time among them as mRewardOpenTime.
 * mCurrentTaskDic holds the recoverable daily tasks. The task tab works on this same dictionary
 * and removes claimed ids through RemoveCurOfflineTask. hasReward combines both sources, and
 * hideButton broadcasts a close request when it is false. A new instance detaches the previous
 * instance's listeners before taking over as the singleton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Base
{
    public class OfflineWelfareManager : IBaseManager
    {

        LSharpBehavior mBehavior;

        static OfflineWelfareManager instance_;

        const string GAME_CONFIG_OFFLINE_REWARD = "GameConfigOfflineReward";

        int mRewardOpenTime;
 
        Dictionary<int, OfflineRewardConfig> mOfflineRewardConfigDic = new Dictionary<int, OfflineRewardConfig>();

        List<int> mOfflineTaskId = new List<int>();
        Dictionary<int, DailyTaskConfig> mCurrentTaskDic = new Dictionary<int, DailyTaskConfig>();



        public OfflineWelfareManager(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // Unhooks the old instance first, so its handlers do not stay registered beside the
            // new ones.
            if (instance_ != null)
            {
                instance_.Destroy();
            }
            instance_ = this;
            EventNotificationCenter.GetInstance().AddListener("refresh_offline_btn", hideButton);
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", GetTaskInfo);
        }
        private void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("refresh_offline_btn", hideButton);
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", GetTaskInfo);
        }
		
		public void GetTaskInfo(JsonValue json){
		}

		void GetTaskCallOver(JsonValue json){
            mOfflineTaskId.Clear();
            JsonValue tmpArray = json.Get("receivedInfo");
            for (int i = 0; i < tmpArray.GetLength(); i++)
            {
                mOfflineTaskId.Add(tmpArray.Get(i).GetInt());
            }
            InitCurTask();
            
		}
		/// <summary>
		/// Adds tasks only after a day boundary has passed since creation, and only tasks that are
		/// not listed in mOfflineTaskId and that meet the level check.
		/// </summary>
		void InitCurTask(){
            Dictionary<int, DailyTaskConfig> dic = DailyTaskManager.GetInstance().GetDailyTaskMap();
            // Days counts whole days in each timestamp. E.g. created at 90000 s is day 1 and now
            // at 180000 s is day 2, so 2 - 1 > 0 lets tasks in.
            int createdDayCount = TimeSpan.FromSeconds(PlayerInfo.GetInstance().GetCreateTime()).Days;
            int curDayCount = TimeSpan.FromSeconds(GameManager.GetInstance().GetCurrentTime()).Days;
            if (curDayCount - createdDayCount > 0)
            {
                foreach (KeyValuePair<int, DailyTaskConfig> i in dic)
                {
					if(!mOfflineTaskId.Contains(i.Key))
					{
                        if (i.Value.IsMeetLevel())
                        {
						    mCurrentTaskDic[i.Key] = i.Value;
                        }
					}
				}
			}
		}

		/// <summary>
		/// Returns the live dictionary, not a copy, so callers see later removals.
		/// </summary>
		public Dictionary<int, DailyTaskConfig> GetCurTaskId(){
			return mCurrentTaskDic;
		}

        /// <summary>
        /// Ids that are not present are ignored by Dictionary.Remove.
        /// </summary>
        public void RemoveCurOfflineTask(List<int> taskIds_)
        {
            for (int i = 0; i < taskIds_.Count; i++)
            {
                mCurrentTaskDic.Remove(taskIds_[i]);
            }
        }



        /// <summary>
        /// 刷新按钮
        /// </summary>
        public void hideButton()
        {
            if (hasReward() == false)
            {
                // Broadcasts only when nothing is claimable; a true result leaves the button
                // alone.
                EventNotificationCenter.GetInstance().Broadcast<int>("close_button", 10104);
            }
        }

        public bool hasReward()
        {

            // E.g. with no tasks, an open time of 3600 and offline 3599, the result is false. An
            // offline time of 3600, or any remaining task, gives true.
            if (mCurrentTaskDic.Count == 0 && PlayerInfo.GetInstance().GetOfflineTime() < mRewardOpenTime)
            {
                return false;
            }
            return true;
        }
        public static OfflineWelfareManager GetInstance()
        {
            return instance_;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public IEnumerator Init()
        {
            // Registered here and removed in Clear.
            MonitorManager.GetInstance().Add(this);
            JsonValue json = BJUtility.LoadJsonConfig(GAME_CONFIG_OFFLINE_REWARD).Get("root");
            // A missing root stops loading, leaving the dictionary empty and mRewardOpenTime at 0.
            if (JsonUtility.IsNull(json))
            {
                yield break;
            }

            // Seeds the minimum with the first entry so the loop has a starting value. E.g. times
            // 7200, 3600 and 14400 end at 3600.
            mRewardOpenTime = new OfflineRewardConfig(json.Get(0)).GetOfflineTime();
            for (int i = 0; i < json.GetLength(); i++)
            {
                OfflineRewardConfig info = new OfflineRewardConfig(json.Get(i));
                // A repeated id overwrites the earlier entry, so the last one loaded wins.
                mOfflineRewardConfigDic[info.GetId()] = info;
                if (info.GetOfflineTime() < mRewardOpenTime)
                {
                    mRewardOpenTime = info.GetOfflineTime();
                }
            }
            yield return 1;
        }

        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);
        }
        public Dictionary<int, OfflineRewardConfig> GetConfig()
        {
            return mOfflineRewardConfigDic;
        }

        /// <summary>
        /// Returns null for an id that is not loaded.
        /// </summary>
        public OfflineRewardConfig GetConfigById(int id)
        {
            if (mOfflineRewardConfigDic.ContainsKey(id))
            {
                return mOfflineRewardConfigDic[id];
            }
            return null;
        }

    }
}
