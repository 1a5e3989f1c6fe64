/*
 * Loads achievement configs grouped by task id, keeps the server's progress per task and the
 * config ids whose reward was received, and filters these into a map of configs to display. Init
 * loads the config and only then listens for player info and progress changes; the constructor
 * listens for TASK_INIT. Player info replaces all progress and received ids, a progress change
 * replaces one task's entry, and claiming a config adds its id. LoadNetNotif rebuilds the
 * completed list from the show map and broadcasts two tip events. Target value and explain-number
 * visibility are computed together into shared fields by TaskTypeDifferent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SystemDelegate;

namespace Base
{
	public class AchievementManager : IBaseManager
	{
		private const string ACHIEVEMENT_CONFIG_PATH = "GameConfigRewardAchieve";
		private int mTargetValue = 0;
	    private bool mIsSpecialTask = false;
		private bool mIsShowExplainNum = false;
	    private const int SPECIAL_TASK_TARGET_VALUE = 1;
		/// <summary>
		/// Task id to every config tier of that task, in config file order.
		/// </summary>
		private Dictionary<int, List<AchievementConfig>> mAchieveMap = new Dictionary<int, List<AchievementConfig>>();
		/// <summary>
		/// Task id to the latest progress entry; a later entry for the same task replaces the
		/// earlier one.
		/// </summary>
		private Dictionary<int, AchievementInfo> mAchieveInfoData = new Dictionary<int, AchievementInfo>();
		/// <summary>
		/// Keyed by config id, not task id, so a task can show several tiers at once.
		/// </summary>
		private Dictionary<int, AchievementConfig> mAchieveShowMap = new Dictionary<int, AchievementConfig>();
		/// <summary>
		/// Config ids in the show map whose current value has reached the target, rebuilt by
		/// LoadNetNotif.
		/// </summary>
		private List<int> mCompleteData = new List<int>();
		private List<int> mRecieveInfoData = new List<int>();
		private bool mIsAppRate = false;
		static AchievementManager mInstance = null;

		public AchievementManager(LSharpBehavior behavior)
		{
			// Removes the previous instance's listeners so only the newest manager answers events.
			if(mInstance != null)
				mInstance.Destroy();
			
			mInstance = this;

			EventNotificationCenter.GetInstance ().AddListener ("TASK_INIT", LoadNetNotif);
		}

		public static AchievementManager GetInstance()
		{
			return mInstance;
		}
			
		public IEnumerator Init()
		{
			MonitorManager.GetInstance().Add(this);

			AchievementInit ();
			yield return 1;

		    EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", OnLoadNetInfo);
		    EventNotificationCenter.GetInstance().AddListener<JsonValue>("achieve_value_changed", ChangedAchieveVal);
		}

		public void Destroy()
		{
      		EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", OnLoadNetInfo);
      		EventNotificationCenter.GetInstance().RemoveListener("TASK_INIT", LoadNetNotif);
		    EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("achieve_value_changed",ChangedAchieveVal);

		}

	

        public void Clear()
		{
			MonitorManager.GetInstance().Remove(this);

			mAchieveMap.Clear();
		}

		public void AchievementInit()
		{
			RootEntity<List<AchievementConfig>> list = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<AchievementConfig>>>(ACHIEVEMENT_CONFIG_PATH);
            List<AchievementConfig> items = list.root;

			if(items != null)
			{
				for(int i = 0; i < items.Count; i++)
				{
					AchievementConfig item = items[i];

					if(!mAchieveMap.ContainsKey(item.GetTaskId()))
					{
						List<AchievementConfig> single = new List<AchievementConfig>();
						single.Add(item);
						mAchieveMap[item.GetTaskId()] = single;
					}
					else
						mAchieveMap[item.GetTaskId()].Add(item);
				}
			}
		}

        //改变成就数以后的信息和总数据刷新
        public void ChangedAchieveVal(JsonValue jsonData)
        {
            // The incoming value is reparsed from its text form before AchievementInfo reads it.
            JsonValue data = JsonUtility.ToObjectFromJS(jsonData.ToString());
            AchievementInfo info = new AchievementInfo();
            info.Init(data);
            mAchieveInfoData[info.GetTaskId()] = info;
            // AddAchieveShowMap only adds entries, so the map is emptied first to drop configs
            // that no longer qualify.
            mAchieveShowMap.Clear();
            AddAchieveShowMap();
            LoadNetNotif();
        }

        public void DisposeAchievementInfo(AchievementConfig config)
        {
            mAchieveShowMap.Clear();
            // Recording the id both hides this config and unlocks any config whose pre id equals
            // it, e.g. claiming 101 makes a config with pre id 101 visible.
            mRecieveInfoData.Add(config.GetId());
            AddAchieveShowMap();
            LoadNetNotif();
        }

    
      
        public bool IsCompleteData(int id)
        {
            if (mCompleteData.Contains(id))
                return true;
            else
                return false;
        }

        //登录时主动请求得到的数据
        public void OnLoadNetInfo(JsonValue json)
        {
	        // A positive isAppRate sets the flag; if the field is absent the previous value stays.
	        if(json.Get("isAppRate").IsNull()==false)
		    {
			    mIsAppRate = (json.Get("isAppRate").GetInt()>0);
		    }
	        
            // Without achieveJo all progress, received ids and the show map are kept as they were.
            if (json.Get("achieveJo").IsNull() == true)
                return;

            JsonValue achieveJo = json.Get("achieveJo");
            DisposeAchievementInfo(achieveJo);
        }

        public void DisposeAchievementInfo(JsonValue json)
        {
            // Replaces all progress state; completion is not recomputed here but when LoadNetNotif
            // next runs.
            mAchieveInfoData.Clear();
            mAchieveShowMap.Clear();
            mRecieveInfoData.Clear();
            JsonValue scheduleInfo = json.Get("scheduleInfo");
            for (int i = 0; i < scheduleInfo.GetLength(); i++)
            {
                AchievementInfo achieveInfo = new AchievementInfo();
                achieveInfo.Init(scheduleInfo.Get(i));
                mAchieveInfoData[achieveInfo.GetTaskId()] = achieveInfo;
            }

            JsonValue receiveInfo = json.Get("recieveInfo");
            for (int i = 0; i < receiveInfo.GetLength(); i++)
                mRecieveInfoData.Add(receiveInfo.Get(i).GetInt());

            AddAchieveShowMap();
        }

		public bool GetAppRate()
		{
			return mIsAppRate;
		}

	    public void SetAppRate(bool val)
	    {
	      mIsAppRate = val;
	    }
        //过滤得到应该显示的数据
        private void AddAchieveShowMap()
        {
            // A config is shown when its task has progress, the hero level is enough, its hero id
            // is 0 or the current hero's, it has not been received, and its pre id is 0 or already
            // received.
            foreach (AchievementInfo info in mAchieveInfoData.Values)
    			if(mAchieveMap.ContainsKey(info.GetTaskId()))
    			{
    				foreach(AchievementConfig item in mAchieveMap[info.GetTaskId()])
    				{
                        if (HeroManager.GetInstance().IsEnoughLevel(item.GetNeedLevel()))
                        {
                            if (item.GetHeroId() == 0 || HeroManager.GetInstance().GetHeroInfo().GetCharactorId() == item.GetHeroId())
                            {
                                if (!mRecieveInfoData.Contains(item.GetId()))
                                {
                                    if (item.GetPreId() == 0 || mRecieveInfoData.Contains(item.GetPreId()))
                                    {
                                        mAchieveShowMap[item.GetId()] = item;
                                    }
                                }
                            }
                        }
    				}
    			}
        }

		//判断数据类型
		public int GetCurValue(AchievementConfig config)
		{
			int result;
			// Show-map configs always have a progress entry because AddAchieveShowMap only visits
			// tasks in mAchieveInfoData; any other task id makes this lookup throw.
			AchievementInfo mInfo = GetAchieveShowMapInfo (config.GetTaskId());
			if(mInfo.GetCurrentArrayValue() == null)
			{
				result = mInfo.GetCurrentValue();
			}
			else
			{
				// Array progress yields 1 if the config's target appears in the array, else 0;
				// e.g. array [3, 5] and target 5 gives 1.
				result = ExtraFieldIsFinish (config.GetTargetValue(), mInfo) == true ? 1 : 0;
			}
				
			return result;
		}

		//判断任务额外的数据
		private bool ExtraFieldIsFinish(int targetValue,AchievementInfo info)
		{
			bool saveresult = false;
			if (info.GetCurrentArrayValue()!=null)
			{
				foreach(int item in info.GetCurrentArrayValue())
				{
					if(item==targetValue)
					{
					    saveresult=true;
						break;
					}
				}
			}
			return saveresult;
		}
        
		public int GetAchieveShowMapCount()
        {
            return mAchieveShowMap.Count;
        }

        public AchievementConfig GetAchieveShowMapConfig(int order)
        {
            // The argument is a config id key, not a position; an absent id throws.
            return mAchieveShowMap[order];
        }

        public Dictionary<int, AchievementConfig> GetAchieveShowMap()
        {
            return mAchieveShowMap;
        }

        public AchievementInfo GetAchieveShowMapInfo(int taskId)
        {
            return mAchieveInfoData[taskId];
        }

        public bool IsSpecialTask(AchievementConfig config)
	    {
	        // Also overwrites the shared mIsSpecialTask field.
	        mIsSpecialTask = (config.GetTaskId() == 9) ? true : false;
	        return mIsSpecialTask;
	    }

		public int GetTargetValue(AchievementConfig config)
		{  
			// Reads mTargetValue right after TaskTypeDifferent writes it.
			TaskTypeDifferent (config);
			return mTargetValue;
		}

		private void LoadNetNotif()
		{
		    mCompleteData.Clear();

			foreach(AchievementConfig item in mAchieveShowMap.Values)
			{
				int curValue = GetCurValue(item);
				int targetValue = GetTargetValue(item);

				// Example: current 7 and target 10 leaves the config incomplete; current 10
				// completes it.
				if(curValue >= targetValue && !mCompleteData.Contains(item.GetId()))
				    mCompleteData.Add(item.GetId());
			}	
			RefreshNotif ();
		}
		
		private void RefreshNotif()
		{
	       EventNotificationCenter.GetInstance().Broadcast("task_ui_tip");
		   EventNotificationCenter.GetInstance().Broadcast("task_tip");
		}
			
	    public int GetAchieveCompleteCount()
	    {
	        return mCompleteData.Count;
	    }
			
		public bool IsShowExplainNum(AchievementConfig config)
		{
			TaskTypeDifferent (config);
			return mIsShowExplainNum;
		}

		public void TaskTypeDifferent(AchievementConfig config)
		{
			// These task ids use a target of 1, matching the 0 or 1 from array progress, and hide
			// the explain number; every other task uses its configured target and shows it.
			switch (config.GetTaskId())
			{
			case 16:
			case 18:
			case 32:
			case 33:
			case 9:
			case 66:
				mTargetValue=SPECIAL_TASK_TARGET_VALUE;
				mIsShowExplainNum=false;
				break;
			default:
				mTargetValue=config.GetTargetValue();
				mIsShowExplainNum=true;
				break;
			}
		}
	}
}
