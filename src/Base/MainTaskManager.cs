/*
 * Keeps the main-line quest chain loaded from config together with the player's progress from the
 * server, and answers UI queries about it. Init indexes each task by id and by predecessor id. It
 * then walks forward from the task whose preId is 0 and splits the chain into stages that each end
 * at a step task, and it loads chat entries grouped by task id and step. Progress arrives through
 * the "main_task_value_update" event (UpdateCount) or a reward reply (SyncMainTaskData); either
 * sets the current task id and either a single counter or a list of values. Stage queries combine
 * the per-stage counts from Init with the current task's position, counted backward along the
 * chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace Base
{
	public class MainTaskManager : IBaseManager
	{
		/// <summary>
		/// Latest instance; a new one first removes the previous instance's event listener.
		/// </summary>
		private static MainTaskManager instance_;

		public const string GAME_CONFIG_REWARD_MAIN_LINE = "GameConfigRewardMainLine";

		public const string GAME_CONFIG_MAINLINE_CHAT = "GameConfigMainlineChat";

		private LSharpBehavior mBehavior;

		private Dictionary<int,MainTaskInfo> mMainTaskDic = new Dictionary<int, MainTaskInfo>();

		/// <summary>
		/// -1 until the first update; replaced by finalTaskId once the id is no longer in the
		/// table.
		/// </summary>
		private int mMainTaskId = -1;
		
		//任务次数
		private int mSingleTaskValue = -1;

		/// <summary>
		/// Progress for tasks reported as a list; used only while mSingleTaskValue is -1, and each
		/// update mode clears the other.
		/// </summary>
		List<int> mainLineCurArrayValues = new List<int>();

		/// <summary>
		/// Number of non-step tasks before the current one along the chain.
		/// </summary>
		private int mainLineTaskCount;

		/// <summary>
		/// Stage number, starting at 1, mapped to the count of non-step tasks in that stage.
		/// </summary>
		private Dictionary<int,int> mStepNumDic = new Dictionary<int, int>();

		/// <summary>
		/// Value is the id of the step task that ends that stage.
		/// </summary>
		private Dictionary<int,int> mStepInfoDic = new Dictionary<int, int>();// key 为第几阶段

		private int finalTaskId;

		/// <summary>
		/// When two tasks share a preId, the later config entry wins.
		/// </summary>
		private Dictionary<int,MainTaskInfo> preIdDic = new Dictionary<int, MainTaskInfo>();

		private Dictionary<int, Dictionary<int, MainTaskChat>> chatDic = new Dictionary<int, Dictionary<int, MainTaskChat>>();

		private bool isComplete;

		/// <summary>
		/// Next stage number to assign while CheckNextTaskInfo walks the chain.
		/// </summary>
		private int step = 1;

		public MainTaskManager(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			if(instance_ != null)
			{
				instance_.Destroy();
			}
			instance_ = this;
			EventNotificationCenter.GetInstance().AddListener<JsonValue>("main_task_value_update", UpdateCount);
		}

		public static MainTaskManager GetInstance()
		{
			return instance_;
		}

		void Destroy()
		{
			EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("main_task_value_update", UpdateCount);
		}


		public IEnumerator Init()
		{
			MonitorManager.GetInstance().Add(this);
			JsonValue json = BJUtility.LoadJsonConfig(GAME_CONFIG_REWARD_MAIN_LINE);
			if(!JsonUtility.IsNull(json))
			{
				json = json.Get("root");
				for(int i = 0; i< json.GetLength();i++)
				{
					MainTaskInfo info = new MainTaskInfo();
					info.Load(json.Get(i));
					mMainTaskDic[info.id] = info;
					preIdDic[info.preId] = info;
				}
				// The table must contain a task with preId 0, because CheckNextTaskInfo reads it
				// without a null check.
				MainTaskInfo currentTask = FindTaskByPreId(0);
				int assistInt = 0;
				CheckNextTaskInfo(currentTask, assistInt);
			}
			yield return 1;


			JsonValue chatJson = BJUtility.LoadJsonConfig(GAME_CONFIG_MAINLINE_CHAT);


			if(!chatJson.IsNull())
			{
				chatJson = chatJson.Get("root");
				for(int i = 0; i < chatJson.GetLength(); i++)
				{
					MainTaskChat chat = new MainTaskChat();
					chat.Init(chatJson.Get(i));

					int id = chat.id;
					// Local that hides the stage counter field; this is the chat entry's own step.
					int step = chat.step;

					if(chatDic.ContainsKey(id))
					{
						// Dictionary.Add throws if this task id already has a chat for this step.
						chatDic[id].Add(step, chat);
					}
					else
					{
						chatDic[id] = new Dictionary<int, MainTaskChat>();
						chatDic[id].Add(step, chat);
					}
				}
			}
			yield return 1;
		}

		public void Clear()
		{
			MonitorManager.GetInstance().Remove(this);
			mMainTaskDic.Clear();
			preIdDic.Clear();
			MainTaskLeftTipController.isInside = false;
		}

		/// <summary>
		/// Each call counts the task if it is not a step and moves to its successor; reaching a
		/// step task stores that stage's end id and count, then restarts the count. For chain A, B,
		/// S1, C, S2 (S = step): stage 1 = S1 with 2 tasks, stage 2 = S2 with 1, and finalTaskId =
		/// S2.
		/// </summary>
		private void CheckNextTaskInfo(MainTaskInfo currentTask, int assistInt)
		{
			if(!currentTask.isStep)
			{
				assistInt++;
			}
			MainTaskInfo newTask = FindTaskByPreId(currentTask.id);
			if(newTask != null)
			{
				if(newTask.isStep)
				{
					mStepInfoDic[step] = newTask.id;
					mStepNumDic[step++] = assistInt;
					assistInt = 0;
				}
				finalTaskId = newTask.id;
				CheckNextTaskInfo(newTask, assistInt);
			}
		}

		private int CalculateTaskCount()
		{
			return CalculateTaskCount(GetCurrentInfo(), 0);
		}
		
		/// <summary>
		/// Counts non-step tasks backward through preId, including the current task, then drops the
		/// current task if it is non-step, which leaves the number of tasks before it. With the
		/// chain above, current C gives 3 - 1 = 2, and current S1 gives 2. A current task must
		/// exist.
		/// </summary>
		private int CalculateTaskCount(MainTaskInfo currentTask, int assistInt)
		{
			if(!currentTask.isStep)
			{
				assistInt++;
			}
			MainTaskInfo parentNewTask = GetInfoById(currentTask.preId);
			if(parentNewTask != null)
			{
				return CalculateTaskCount(parentNewTask, assistInt);
			}
			if(!GetCurrentInfo().isStep)
			{
				assistInt--;
			}
			return assistInt;
		}

		/// <summary>
		/// Fields are optional: a missing mainLineId keeps the id, and with no progress field both
		/// progress values stay as they were.
		/// </summary>
		private void UpdateCount(JsonValue jsonData)
		{
			if(!jsonData.Get("mainLineId").IsNull())
			{
				mMainTaskId = jsonData.Get("mainLineId").GetInt();
				if(WorldMapManager.Instance != null)
				{
					WorldMapManager.Instance.CheckNpcState(mMainTaskId);
				}
			}
			if (!jsonData.Get("mainLineCurValue").IsNull())
			{
				mSingleTaskValue = jsonData.Get("mainLineCurValue").GetInt();
				mainLineCurArrayValues.Clear();
			}
			else if (!jsonData.Get("mainLineCurArrayValue").IsNull())
			{
				JsonValue arrayValues = jsonData.Get("mainLineCurArrayValue");
				if (!JsonUtility.IsNull (arrayValues)) 
				{
					mainLineCurArrayValues.Clear ();
					mSingleTaskValue = -1;
					for (int i = 0; i < arrayValues.GetLength (); i++) 
					{
						mainLineCurArrayValues.Add (arrayValues.Get (i).GetInt ());
					}
				}
			} 
			// Any id missing from the table, including -1, means the chain is finished, and the id
			// is pinned to the last task.
			isComplete = (!mMainTaskDic.ContainsKey(mMainTaskId));
			GlobalConfig.GetInstance().IsMainTaskComplete = isComplete;
			if(isComplete)
			{
				mMainTaskId = GetFinalTaskId();
				if(WorldMapManager.Instance != null)
				{
					WorldMapManager.Instance.CheckNpcState(mMainTaskId);
				}
			}
			mainLineTaskCount = CalculateTaskCount();
			BJDebug.Log("------------------------------------- mainLineId is : " + mMainTaskId + "  mainLineCurValue is : " + mSingleTaskValue + " mainLineTaskCount is : " + mainLineTaskCount);
		}

		public MainTaskInfo GetInfoById(int id)
		{
			if(mMainTaskDic.ContainsKey(id))
			{
				return mMainTaskDic[id];
			}
			return null;
		}

		public bool MainTaskIsComplete()
		{
			return isComplete;
		}

		public MainTaskInfo GetCurrentInfo()
		{
			return GetInfoById(mMainTaskId);
		}

		public int GetCurrentTaskId()
		{
			return mMainTaskId;
		}

		public int GetFinalTaskId()
		{
			return finalTaskId;
		}

		/// <summary>
		/// Single mode needs counter &gt;= targetValue (target 5, counter 7 passes); list mode
		/// needs targetValue present exactly in the list.
		/// </summary>
		public bool IsCanRecTaskReward()
		{
			MainTaskInfo info = GetCurrentInfo();
			if (info != null) 
			{
				if (mSingleTaskValue != -1) 
				{
					if (info.targetValue <= mSingleTaskValue) 
					{
						return true;
					}
				} 
				else 
				{
					if(mainLineCurArrayValues.Contains(info.targetValue))
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool HasRewardCanGet()
		{
			MainTaskInfo info = GetCurrentInfo();
			if(info != null)
			{
				if(info.isStep)
				{
					return true;
				}
				if(IsCanRecTaskReward())
				{
					return true;
				}
			}
			return false;
		}

		public int GetMSingleTaskValue()
		{
			return mSingleTaskValue;
		}

		public  MainTaskInfo FindTaskByPreId(int preId)
		{
			MainTaskInfo info = null;
			if(preIdDic.ContainsKey(preId))
			{
				info = preIdDic[preId];
			}
			return info;
		}

		/// <summary>
		/// Subtracts each stage's count from mainLineTaskCount in turn; the stage where the
		/// remainder turns negative holds the current task, and currentTaskNum is how many of its
		/// tasks lie behind it. With the chain above: B (count 1) gives stage 1 with 1 done; C
		/// (count 2) reaches 0 and, being non-step, gives stage 2 with 0 done; S1 gives stage 1
		/// with 2 done.
		/// </summary>
		public int GetCurrentStep(out int currentTaskNum)
		{
			int tempTaskCount = mainLineTaskCount;
			int tempStep = 1;
			currentTaskNum = 0;
			foreach(int n in mStepNumDic.Values)
			{
				tempTaskCount -= n;
				if(tempTaskCount < 0)
				{
					currentTaskNum = tempTaskCount + n;
					break;
				}
				else if(tempTaskCount == 0)
				{
					if(GetCurrentInfo().isStep)
					{
						currentTaskNum = n;
						break;
					}
					else
					{
						currentTaskNum = 0;
						tempStep++;
						break;
					}
				}
				tempStep++;
			}

			return tempStep;
		}

		public MainTaskInfo GetCurrentDisplayInfo()
		{
			MainTaskInfo info = GetCurrentInfo();
			// A step task is displayed through its predecessor.
			if(info.isStep)
			{
				return GetInfoById(info.preId);
			}
			return info;
		}

		/// <summary>
		/// 3 when finished or on a step task, 2 when the reward is ready, otherwise 1.
		/// </summary>
		public int GetBtnType()
		{
			if(MainTaskIsComplete())
			{
				return 3;
			}
			MainTaskInfo info = GetCurrentInfo();
			if(info.isStep)
			{
				return 3;
			}
			if(IsCanRecTaskReward())
			{
				return 2;
			}
			return 1;
		}


		/// <summary>
		/// Throws KeyNotFoundException for a stage that was not recorded, as does GetStepNumById.
		/// </summary>
		public MainTaskInfo GetStepInfoById(int stepId)
		{
			//第几阶段
			return GetInfoById(mStepInfoDic[stepId]);
		}

		public int GetStepNumById(int stepId)
		{
			return mStepNumDic[stepId];
		}

		public MainTaskChat GetMainTaskChat(int id, int step)
		{
			if(chatDic.ContainsKey(id))
			{
				if(chatDic[id].ContainsKey(step))
				{
					return chatDic[id][step];
				}
			}
			return null;
		}

		public Dictionary<int, MainTaskChat> GetMainTaskChats(int id)
		{
			if(chatDic.ContainsKey(id))
			{
				return chatDic[id];
			}
			return null;
		}

		public bool HasMainTaskChat()
		{
			if(GetMainTaskChats(GetCurrentTaskId()) != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// taskId 9 uses targetValue as both the story level and the navigation id; other tasks use
		/// guideId, and guideId 0 does nothing.
		/// </summary>
		public void JumpTo(MainTaskInfo mInfo)
		{
			BJDebug.Log ("mInfo.guideId :" + mInfo.guideId + "  mInfo.taskId: " + mInfo.taskId);
			if (mInfo.guideId == 0 && mInfo.taskId != 9)
			{
				return;
			}

			if(mInfo.taskId == 9)
			{
				if (!StoryUIManager.GetInstance ().CanGotoStory (mInfo.targetValue))
				{
					int chapterId = 0;
					int openChapter = 0;
					// The last two digits choose the story type: 1 to 10 gives type 1 with
					// chapterId * 100; 51 to 60 gives type 2 with * 100 + 50 and also requires the
					// ordinary chapter targetValue / 100 to be passed (355 checks chapter 3).
					// Other remainders leave chapterId at 0.
					if (mInfo.targetValue % 100 <= 10 && mInfo.targetValue % 100 > 0)
					{
						openChapter = 1;
						chapterId = StoryUIManager.GetInstance ().GetLastOpenStoryConfig (openChapter).GetChapterId ();
						chapterId = chapterId * 100;
					}
					else if (mInfo.targetValue % 100 <= 60 && mInfo.targetValue % 100 > 50)
					{
						openChapter = 2;
						chapterId = StoryUIManager.GetInstance ().GetLastOpenStoryConfig (openChapter).GetChapterId ();
						chapterId = chapterId * 100 + 50;
						//判断是否普通通关
						bool havePassCommon = StoryUIManager.GetInstance ().HasUnlockChapter (mInfo.targetValue / 100, 1, true);
						if (!havePassCommon) 
						{
							WeakTipController.Create (LanguageManager.GetInstance ().GetText ("please_pass_ordinary"), true); 
							return;
						}
					}
					// If the hero is below the chapter's level limit, navigation 10001 and a level
					// tip are shown instead of the story page.
					int chapterLimitLevel = StoryUIManager.GetInstance ().GetChapterLimitLevel (chapterId / GlobalConfig.GetInstance ().GetStoryInterval ());
					if (HeroManager.GetInstance ().GetLevel () < chapterLimitLevel) 
					{
						NavigationStepData openData = NavigationDataManager.instance.GetNavPathConfig(10001);
						if(openData != null)
						{
							NavigationManager.Instance.OpenPage (openData.path);
						}
						WeakTipController.Create (string.Format (LanguageManager.GetInstance ().GetText ("chapter_enterlvl"), chapterLimitLevel), true); 
						return;
					}
					string path = "[\"StoryUIPanel/openStory(" + chapterId + ")\"]";
					NavigationManager.Instance.OpenPage (path);
					WeakTipController.Create (LanguageManager.GetInstance ().GetText ("please_complete_prelevel"), true); 
					return;
				}
			}

			int navigationId = 0;
			if (mInfo.taskId == 9)
			{
				navigationId = mInfo.targetValue;
			} 
			else 
			{
				navigationId = mInfo.guideId;
			}
			NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(navigationId);
			if(data != null)
			{
				BJDebug.Log("---mData.path: " + data.path);
				NavigationManager.Instance.OpenPage(data.path);
			}
		}

		/// <summary>
		/// Applies a reward reply the way UpdateCount does, taking nextMainLineId. The broadcast
		/// also reaches UpdateCount, which recomputes completion and mainLineTaskCount from the
		/// table.
		/// </summary>
		public void SyncMainTaskData(JsonValue jsonData)
		{
			mMainTaskId = jsonData.Get("nextMainLineId").GetInt();
			if(WorldMapManager.Instance != null)
			{
				WorldMapManager.Instance.CheckNpcState(mMainTaskId);
			}
			if (!jsonData.Get("mainLineCurValue").IsNull())
			{
				mSingleTaskValue = jsonData.Get("mainLineCurValue").GetInt();
				mainLineCurArrayValues.Clear();
			}
			else
			{
				JsonValue arrayValues = jsonData.Get("mainLineCurArrayValue");
				if (!JsonUtility.IsNull (arrayValues)) 
				{
					mainLineCurArrayValues.Clear ();
					mSingleTaskValue = -1;
					for (int i = 0; i < arrayValues.GetLength (); i++) 
					{
						mainLineCurArrayValues.Add (arrayValues.Get (i).GetInt ());
					}
				}
			}

			mainLineTaskCount = jsonData.Get ("mainLineTaskCount").GetInt ();
			//通知task UI 更新
			EventNotificationCenter.GetInstance().Broadcast<JsonValue>("main_task_value_update", new JsonValue());

		}
	}
}
