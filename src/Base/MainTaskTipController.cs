/*
 * Drives the task tip widget, which shows the current main-line task and daily task, colours each
 * green when actionable and red otherwise, and turns clicks into claiming, walking to an NPC or
 * navigating. Create builds the prefab, sets isBase_ and runs Init, which positions the widget,
 * binds clicks and fills both lines. Later refreshes come from events that the constructor
 * registers and OnDestroy removes. RefreshInfo, through CheckMainTaskState, decides what a
 * main-task click does. Main-task reward requests share the getProtect flag, so at most one is
 * pending until its reply or failure arrives.
 */
using System;
using UnityEngine;

namespace Base
{
	public class MainTaskTipController
	{
		private const string GUI_PATH = "TaskLeftTip";
		/// <summary>
		/// Static, so every widget shares it; cleared whenever the main task line is clicked.
		/// </summary>
		public static bool isShowPoint = false;//判断是否展示任务开启的点

		private LSharpBehavior mBehavior;

		private GameObject outVersion;

		private GameObject inVersion;

		private GameObject outBtnObj;

		private GameObject inBtnObj;

		private GameObject mainTaskObj;

		private GameObject dailyTaskObj;

		private GameObject taskBtnOBj;

		/// <summary>
		/// Marker object; hidden during a guide, and SetOnUseBtn also hides it whenever another UI
		/// covers the base panel.
		/// </summary>
		private GameObject mOnUseObj;

		private UILabel topTaskTitle;
		private UILabel mainlineTaskTitle;
		private UILabel mainlineTaskContent;

		private UILabel dailyTaskTitle;
		private UILabel dailyTaskContent;

		private MainTaskInfo mInfo;

		private Color32  greenColor = new Color32(173,223,64,255);
		private Color32 redColor = new Color32(240, 96, 102, 255);

		/// <summary>
		/// Set before each main-task reward request and cleared in OnGetSuccess or in the failure
		/// callback.
		/// </summary>
		private bool getProtect;//确保网络回调触发前，不再重复他的触发函数

		/// <summary>
		/// Away from the base panel, the daily line appears only after the main chain is finished.
		/// </summary>
		private bool isBase_ = true;

		enum MyFunc
		{
			GoTo,//去往此处
			JumpToTask,//跳转界面
			GetReward,//领取奖励
		}

		/// <summary>
		/// Action for the next main-task click, chosen by CheckMainTaskState.
		/// </summary>
		MyFunc myFuncIsJump;


		public MainTaskTipController(LSharpBehavior behavior)
		{
			mBehavior = behavior;

			mOnUseObj = mBehavior.GetCtrl("no_use");
			mOnUseObj.SetActive(false);

			outVersion = mBehavior.GetCtrl("outVersion");
			inVersion = mBehavior.GetCtrl("inVersion");

			outBtnObj = mBehavior.GetCtrl("outBtn");
			inBtnObj = mBehavior.GetCtrl("inBtn");

			mainTaskObj = mBehavior.GetCtrl("MainTask");
			dailyTaskObj = mBehavior.GetCtrl("DailyTask");


			taskBtnOBj = mBehavior.GetCtrl("outBG");
			topTaskTitle = mBehavior.GetLabel("task_tab_label");
			topTaskTitle.text = LanguageManager.GetInstance().GetText("nav_page_10039");
			mainlineTaskTitle = mBehavior.GetLabel("main_task_name_lab");
			mainlineTaskContent = mBehavior.GetLabel("main_task_content_lab");

			dailyTaskTitle = mBehavior.GetLabel("daily_task_name_lab");
			dailyTaskContent = mBehavior.GetLabel("daily_task_content_lab");

			EventNotificationCenter.GetInstance ().AddListener<int, bool> ("notif_ui", SetNotif);

			EventNotificationCenter.GetInstance().AddListener<JsonValue>("main_task_value_update", RefreshInfo);
			EventNotificationCenter.GetInstance().AddListener("daily_task_value_update",RefreshDailyTask);
			EventNotificationCenter.GetInstance().AddListener("update_world_map_task", UpdateTask);

			EventNotificationCenter.GetInstance().AddListener<bool>("guiding_state_change", SetOnUseBtn);
		}

		public static MainTaskTipController Create(GameObject parent, float offset, bool isBase)
		{
			GameObject root = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			NGUIUtility.SetParent(root, parent);

			MainTaskTipController  controller = BaseBehavior.GetControllerObj<MainTaskTipController>(root);
			// Must be set before Init, because RefreshDailyTask reads it.
			controller.isBase_ = isBase;
			controller.Init(offset);
			return controller;
		}

		public GameObject gameObject
		{
			get
			{
				return this.mBehavior.gameObject;
			}
		}

		private void SetOnUseBtn(bool isGuiding)
		{
			if (this.mBehavior == null) 
			{
				return;
			}

			// While another UI is on top, the marker is hidden whatever the guide state.
			if (UIManager.GetInstance ().PeakUIComponent () != UIManager.GetInstance ().mBasePanel) 
			{
				this.mOnUseObj.SetActive (false);
				return;
			}
			if(isShowPoint && !isGuiding)
			{
				this.mOnUseObj.SetActive (true);
			}
			else
			{
				this.mOnUseObj.SetActive (false);
			}
		}

		private void SetNotif(int arg1, bool arg2)
		{
			// Only notification 10039 concerns this widget; it toggles the badge on both the
			// expanded and collapsed versions.
			if(arg1 == 10039)
			{
				this.mBehavior.GetCtrl ("in_opbtn_notif_icon").SetActive (arg2);
				this.mBehavior.GetCtrl ("out_opbtn_notif_icon").SetActive (arg2);
			}
		}

		public void Init(float offset)
		{
			if(WorldMapManager.Instance != null)
			{
				WorldMapManager.Instance.CheckNpcState(MainTaskManager.GetInstance().GetCurrentTaskId());
			}

			RefreshBaseUI(offset);
			BindEvent();
			// Passes null; RefreshInfo never reads its argument.
			RefreshInfo(null);
			RefreshDailyTask();
		}

		private void BindEvent()
		{
			UIEventListener.Get(inBtnObj).onClick = OnIn;
			UIEventListener.Get(outBtnObj).onClick = OnOut;
			UIEventListener.Get(mainTaskObj).onClick = OnMainTask;
			UIEventListener.Get(dailyTaskObj).onClick = OnDailyTask;
			UIEventListener.Get(taskBtnOBj).onClick = OnTask;
		}

		public void RefreshInfo(JsonValue json)
		{
			// When the chain is done the line is hidden but still filled from the current info,
			// which the manager then points at the final task; that info must not be null.
			if(MainTaskManager.GetInstance().MainTaskIsComplete())
			{
				mainTaskObj.SetActive(false);
			}
			mInfo = MainTaskManager.GetInstance().GetCurrentInfo();
			
			if (mInfo.isStep)
			{
				mainlineTaskContent.text = LanguageManager.GetInstance().GetText("main_task_left_step_tip");
			}
			else if (mInfo.isCount)
			{
				// Count tasks format targetValue into the content and, in single-counter mode,
				// append the progress, e.g. 3 of 5 becomes （3/5）; in list mode only the target
				// shows.
				mainlineTaskContent.text = String.Format(mInfo.content, mInfo.targetValue);
				// 单个任务进度刷新问题(主推奖励的单个任务计数任务条件不变（targetValue），但是进度百分比在变化)
				int tempTaskValue = MainTaskManager.GetInstance ().GetMSingleTaskValue ();
				if (tempTaskValue != -1) 
				{
					mainlineTaskContent.text += "（" + tempTaskValue + "/" + mInfo.targetValue + "）";
				}
			}
			else
			{
				mainlineTaskContent.text = mInfo.content;
			}

			mainlineTaskTitle.text = String.Format (LanguageManager.GetInstance ().GetText ("main_task_tilte"), LanguageManager.GetInstance().GetText(mInfo.title));

			CheckMainTaskState();
		}

		public void RefreshDailyTask()
		{
			if (mBehavior == null) 
			{
				return;
			}

			// Off the base panel, before the main chain ends, the daily line and the marker are
			// hidden and nothing else runs.
			if(!isBase_)
			{
				if (MainTaskManager.GetInstance ().MainTaskIsComplete ()) 
				{
					dailyTaskObj.transform.localPosition = new Vector3(153, -88, 0);
				}
				else 
				{
					dailyTaskObj.SetActive (false);
					mOnUseObj.SetActive (false);
					return;
				}
			}
			if(isBase_)
			{
				if (MainTaskManager.GetInstance ().MainTaskIsComplete ()) 
				{
					dailyTaskObj.transform.localPosition = new Vector3(153, -88, 0);
				}
			}

			// Level 10 or below also shows the marker, but never during a guide.
			mOnUseObj.SetActive ((isShowPoint || HeroManager.GetInstance().GetLevel() <= 10) 
			                     && !GuideDataManager.GetInstance ().IsGuiding ());

			// The daily line then needs the story requirement met, at least one task to show and a
			// current config; failing any of these hides it.
			if (DailyTaskManager.GetInstance ().IsStoryEnough (false)) 
			{
				dailyTaskObj.SetActive (true);
			}
			else 
			{
				dailyTaskObj.SetActive (false);
				return;
			}


			if(DailyTaskManager.GetInstance().GetShowTaskDataCount() <= 0)
			{
				dailyTaskObj.SetActive(false);
				return;
			}
			dailyTaskObj.SetActive(true);
			if (DailyTaskManager.GetInstance ().GetCurrentTaskConfig () == null)
			{
				dailyTaskObj.SetActive(false);
				return;
			}
			dailyTaskContent.text = String.Format(LanguageManager.GetInstance().GetText(DailyTaskManager.GetInstance().GetCurrentTaskConfig().GetContent()), DailyTaskManager.GetInstance().GetCurrentTaskConfig().GetTargetValue());
			dailyTaskTitle.text = String.Format(LanguageManager.GetInstance ().GetText ("daily_task_title"), LanguageManager.GetInstance().GetText(DailyTaskManager.GetInstance().GetCurrentTaskConfig().GetTitle()));
			CheckDailyTaskState();
		}

		private void RefreshBaseUI(float offset)
		{
			Vector3 tempPos = mBehavior.transform.localPosition;
			tempPos.y = offset;
			mBehavior.transform.localPosition = tempPos;
		}


		/// <summary>
		/// Switches to the expanded version and asks the base panel to refresh its tip state; OnOut
		/// does the same for the collapsed version.
		/// </summary>
		private void OnIn(GameObject go)
		{
			this.SetState(true);
			EventNotificationCenter.GetInstance().Broadcast("refresh_base_panel_main_task_tip");
		}

		private void OnOut(GameObject go)
		{
			this.SetState(false);
			EventNotificationCenter.GetInstance().Broadcast("refresh_base_panel_main_task_tip");
		}

		private void OnTask(GameObject go)
		{
			TaskUIController.Create();
		}

		/// <summary>
		/// Asks the server for the current main task's reward when the world map signals it;
		/// skipped while a request is pending.
		/// </summary>
		private void UpdateTask()
		{
			if(!this.getProtect)
			{
				this.getProtect = true;
				// The failure callback only releases the guard; success is handled by
				// OnGetSuccess.
				SocketNetCommand cmd = new SocketNetCommand(this.mBehavior, NetProtocol.ON_GET_MAINTASK_REWARD, this.OnGetSuccess, delegate(JsonValue json)
				                                            {
					this.getProtect = false;
				});
				cmd.AddField("id", MainTaskManager.GetInstance().GetCurrentTaskId());
				SocketManager.GetInstance().Send(cmd);
			}
		}

		private void OnMainTask(GameObject go)
		{
			isShowPoint = false;
			this.mOnUseObj.SetActive (isShowPoint);
			// The click always clears the shared marker flag before acting. For GetReward and
			// GoTo, nothing happens when no UI is on top.
			switch (this.myFuncIsJump)
			{
			case MyFunc.GetReward:
				if (UIManager.GetInstance ().PeakUIComponent () != null)
				{
					if (UIManager.GetInstance ()
						.PeakUIComponent () == UIManager.GetInstance ().mBasePanel)
					{
						// On the base panel, a reward tied to an NPC is collected by walking to
						// it; otherwise the request is sent directly.
						if (mInfo.getRewardNpc != 0)
						{
							WorldMapManager.Instance.MovePlayerToTargetNpcPos(mInfo.getRewardNpc);
						}
						else
						{
							if(!getProtect)
							{
                                getProtect = true;
                                SocketNetCommand cmd = new SocketNetCommand(mBehavior, NetProtocol.ON_GET_MAINTASK_REWARD,
                                    OnGetSuccess, delegate(JsonValue json)
                                    {
                                        getProtect = false;
                                    });
                                cmd.AddField("id", MainTaskManager.GetInstance().GetCurrentTaskId());
                                SocketManager.GetInstance().Send(cmd);
							}
						}

					}
					else
					{
						if(mInfo.getRewardNpc != 0)
						{

							// Away from the base panel, if the base panel exists, all UIs close
							// and the player walks to the NPC. Otherwise, in a battle scene, the
							// main scene loads with the NPC stored in SessionManager for the move.
							// In any other case the click does nothing.
							if (UIManager.GetInstance ().mBasePanel != null) 
							{
								//在任意地图,但是只能领取对应地图拿到的奖励
								UIManager.GetInstance().CloseAllUI(true, true);
								WorldMapManager.Instance.MovePlayerToTargetNpcPos(mInfo.getRewardNpc);
							}


							else if (HTSceneManager.GetInstance ().IsBattleScene ()) // 在战斗场景，且没有返回过主界面
							{

								MainScene mainScene = new MainScene ();
								mainScene.Init ();
								SessionManager.GetInstance ().isMoveToNpc = true;
								SessionManager.GetInstance ().getRewardNpc = mInfo.getRewardNpc;
								//将mInfo.getRewardNpc传递给主场景做移动
								HTSceneManager.GetInstance ().LoadScene (mainScene);

							}
						}
						//调取到领取任务
						else
						{
							if(!getProtect)
							{
                                getProtect = true;
                                SocketNetCommand cmd = new SocketNetCommand(mBehavior, NetProtocol.ON_GET_MAINTASK_REWARD,
                                    OnGetSuccess, delegate(JsonValue json)
                                    {
                                        getProtect = false;
                                    });
                                cmd.AddField("id", MainTaskManager.GetInstance().GetCurrentTaskId());
                                SocketManager.GetInstance().Send(cmd);
							}
						}
					}
				}
				break;
			case MyFunc.GoTo:
				if (UIManager.GetInstance ().PeakUIComponent () != null)
				{
					if (UIManager.GetInstance ()
						.PeakUIComponent () == UIManager.GetInstance ().mBasePanel)
					{
						//在庄园

						//是主线到达指定NPC
						if (mInfo.isNeedMove)
						{
							EventNotificationCenter.GetInstance().Broadcast("add_main_task_info", mInfo);
							WorldMapManager.Instance.MovePlayerToTargetNpcPosByNavId(mInfo.guideId);
						}
						//打開新界面的主線
						else
						{
							MainTaskManager.GetInstance ().JumpTo(mInfo);
						}
					}
					else
					{

						//在任意界面
						MainTaskManager.GetInstance ().JumpTo(mInfo);
					}
				}
				break;
			case MyFunc.JumpToTask:
                // Step tasks open the page for navigation id 10066.
                int i = 10066;
                NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(i);
                if (data != null)
                {
                    NavigationManager.Instance.OpenPage(data.path);
                }
                break;
			}
		}

		/// <summary>
		/// SyncMainTaskData broadcasts main_task_value_update, which also reaches RefreshInfo
		/// through its listener; the direct call then refreshes once more. The guard is released
		/// last.
		/// </summary>
		private void OnGetSuccess(JsonValue jsonData)
		{
			RewardManager.GetInstance().ProcessCurrency(jsonData, true, false);
			MainTaskManager.GetInstance().SyncMainTaskData(jsonData);
			RefreshInfo(jsonData);
			EventNotificationCenter.GetInstance().Broadcast("task_tip");
			getProtect = false;
		}

		private void OnDailyTask(GameObject go)
		{
			// Claims the daily reward when the current task is finished; otherwise it starts
			// navigation to the task's guide id.
			if(DailyTaskManager.GetInstance().CheckCurrentTaskConfigState())
			{
				SocketNetCommand cmd = new SocketNetCommand(NetProtocol.GET_EVERYDAYTASK_REWARD, GetSucceed, GetFail);
				cmd.AddField("taskId", DailyTaskManager.GetInstance().GetCurrentTaskConfig().GetTaskId());
				SocketManager.GetInstance().Send(cmd);
			}
			else
			{
				NavigationDataManager.instance.StartNav(NavigationDataManager.instance.GetNavPathConfig(DailyTaskManager.GetInstance().GetCurrentTaskConfig().GuideId()));
			}

		}

		public void GetSucceed(JsonValue json)
		{
			RewardManager.GetInstance().ProcessCurrency(json, true, false);
			// Hero experience is updated only when the reply carries a hero object.
			if(!json.Get("hero").IsNull())
			{
				if(json.Get("hero") != null)
				{
					int tempExp = json.Get("hero").Get("exp").GetInt();
					HeroManager.GetInstance().GetHeroInfo().SetExp(tempExp);
				}
			}
			// Marks the current daily task as rewarded, then redraws the daily line.
			DailyTaskManager.GetInstance().GetRewardSucceed(DailyTaskManager.GetInstance().GetCurrentTaskConfig());
			RefreshDailyTask();
		}


		/// <summary>
		/// Resyncs basic data after any failed daily claim.
		/// </summary>
		private void GetFail(JsonValue jsonData)
		{
			//同步一次数据
			SocketManager.GetInstance().SyncBasicData(null);
		}

		/// <summary>
		/// Exactly one of the expanded and collapsed versions is visible.
		/// </summary>
		private void SetState(bool isInside)
		{
			outVersion.SetActive(!isInside);
			inVersion.SetActive(isInside);
		}

		private void CheckMainTaskState()
		{
			// Order matters: a step task opens the task page before any reward check; next, a
			// ready reward claims, and anything else guides the player there.
			if (mInfo.isStep)
			{
				myFuncIsJump = MyFunc.JumpToTask;
				mainlineTaskContent.color = greenColor;
			}
			else if(MainTaskManager.GetInstance().IsCanRecTaskReward())
			{
				myFuncIsJump = MyFunc.GetReward;
				mainlineTaskContent.color = greenColor;
			}
			else
			{
				myFuncIsJump = MyFunc.GoTo;
				mainlineTaskContent.color = redColor;
			}
		}

		private void CheckDailyTaskState()
		{
			if (DailyTaskManager.GetInstance().CheckCurrentTaskConfigState())
			{
				dailyTaskContent.color = greenColor;
			}
			else
			{
				dailyTaskContent.color = redColor;
			}
		}

		/// <summary>
		/// Removes every listener the constructor added, so the shared event center no longer holds
		/// this controller.
		/// </summary>
		public void OnDestroy()
		{
			EventNotificationCenter.GetInstance ().RemoveListener <int, bool> ("notif_ui", SetNotif);
			EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("main_task_value_update", RefreshInfo);
			EventNotificationCenter.GetInstance().RemoveListener("daily_task_value_update",RefreshDailyTask);
			EventNotificationCenter.GetInstance().RemoveListener("update_world_map_task", UpdateTask);
			EventNotificationCenter.GetInstance().RemoveListener<bool>("guiding_state_change", SetOnUseBtn);
		}
	}


}
