/*
 * Runs the task window, which has four tabs (daily tasks, achievements, main line and guild
 * tasks), a daily active-score bar with chest buttons, and a row of weekly chests. Construction
 * looks up every control, builds the chests and wires the handlers, then Init picks the opening
 * tab. Each tab's sub-controller is fetched and initialised only on the first visit to that tab,
 * and flags record which ones exist so OnResume refreshes just those. Clicking a chest either
 * opens a preview of its reward or, once the score is reached, asks the server for it; the reply
 * marks the chest received and RefreshActiveScore redraws the chests. The tip listeners registered
 * in Init are removed in ClosePanel.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	public class TaskUIController
	{
		private const string TASK_PANEL="TaskPanel";

		public GameObject mDailyTaskBtn,mAchievementBtn,mDailyTaskObj,mAchievementObj,mDailyTaskTipObj,mAchieveTipObj,mMainTaskTipObj,mCloseBtn;
		public GameObject mainLineTaskBtn,mainLineTaskObj;

		public GameObject mGuildTaskObj;
		public GameObject mGuildTaskBtn;
		public GameObject mGuildTaskTipObj;

		/// <summary>
		/// Chests are named with this prefix plus an index. Daily chests take 0 to n-1 and weekly
		/// chests continue from n, and a chest's config id is its index plus one.
		/// </summary>
		private const string BOXNAME = "Object_";
		private GameObject[] mActiveBoxButton;
		private GameObject[] mWeekBoxButton;
		private UILabel mWeekScoreLab;
		/// <summary>
		/// Id of the last clicked chest, or -1 before any click. SendGetBoxGoods refuses -1, and
		/// GetBoxSuccess marks this id as received.
		/// </summary>
		private int mBoxId = -1;
		private GameObject mActiveScorePanel;
		private GameObject mAcvativeScoreLabel;
		private GameObject mActiveScoreBar;
		private GameObject mActiveScoreLabel;
		private GameObject mActiveBoxParent;
		private GameObject mActiveBox;
		private GameObject mWeekGrid;

		private GameObject mDailyTaskLock;

		private GameObject mPlayerMoney;

		private UIComponent mRoot;
		private LSharpBehavior mBehavior;
		private DailyTaskController mDt;
		private AchievementController mAc;
		private MainTaskController mMt;
		private GuildTaskController mGt;
		/// <summary>
		/// Localised text pairs for the title and tab labels. They are filled in InitModel and
		/// refreshed together by Refresh.
		/// </summary>
		private BJLanguageTextPair[] mTexts = new BJLanguageTextPair[7];
		/// <summary>
		/// Each flag turns true on the first visit to its tab, after that tab's controller has been
		/// fetched and initialised. Later visits skip the initialisation, and OnResume refreshes
		/// only the controllers whose flag is set.
		/// </summary>
		private bool mIsRefreshDailyTask = false;
		private bool mIsRefreshAchievement = false;
		private bool mIsRefreshMainLine = false;
		private bool mIsRefreshGuildTask = false;
		/// <summary>
		/// Set when the daily tab was hidden and the achievement and guild buttons were moved up by
		/// 165, so that OnResume can undo the move once.
		/// </summary>
		private bool isMoveTab = false;

		public TaskUIController (LSharpBehavior  behavior)
		{
			mBehavior = behavior;
			InitModel ();
		}

		/// <summary>
		/// Loads the panel prefab and returns the controller obtained from it.
		/// </summary>
		public static TaskUIController Create()
		{
			GameObject taskObj = AssetBundleLoad.Instance.CreateGameObject(TASK_PANEL);
			return BaseBehavior.GetControllerObj<TaskUIController>(taskObj);
		}

		/// <summary>
		/// Looks up every control by name, builds the chests and sets the handlers. It ends by
		/// calling Init, so the whole panel is set up before the constructor returns.
		/// </summary>
		private void InitModel()
		{
			mDailyTaskBtn = mBehavior.GetCtrl("dailyTask_tab_toggle");
			mAchievementBtn = mBehavior.GetCtrl("achievement_tab_toggle");
			mainLineTaskBtn = mBehavior.GetCtrl("mainLineTask_tab_toggle");
			mGuildTaskBtn = mBehavior.GetCtrl("guildTask_tab_toggle");
			mGuildTaskTipObj =  mBehavior.GetCtrl("guildTask_tab_tip");
			mDailyTaskObj=mBehavior.GetCtrl("dailyTask_obj");
			mAchievementObj=mBehavior.GetCtrl("achieve_obj");
			mainLineTaskObj = mBehavior.GetCtrl("mainLineTask_obj");
			mGuildTaskObj = mBehavior.GetCtrl("guild_task_Obj");
			mActiveScorePanel = mBehavior.GetCtrl("activeScorePanel");
			mActiveScoreBar = mBehavior.GetCtrl("ActiveScoreBar");
			mActiveBox = mBehavior.GetCtrl("ObjectBox");
			mWeekGrid = mBehavior.GetCtrl("weekGrid");
			mAcvativeScoreLabel = mBehavior.GetCtrl("ActiveScoreShow");
			mWeekScoreLab = mBehavior.GetLabel("WeekActiveScoreShow");
			mActiveBoxParent = mBehavior.GetCtrl("activeTask_box");
			mActiveScoreLabel = mBehavior.GetCtrl("active_score");
			mActiveScoreLabel.GetComponentInChildren<UILabel>().text = LanguageManager.GetInstance().GetText("dailyTask_active_score_label");
			mDailyTaskTipObj = mBehavior.GetCtrl("dailyTask_tab_tip");
			mAchieveTipObj = mBehavior.GetCtrl("achievement_tab_tip");
			mMainTaskTipObj = mBehavior.GetCtrl("mainLineTask_tab_tip");
			mPlayerMoney = mBehavior.GetCtrl("playerMoney");
			// The money bar stays hidden until Init has run Refresh.
			mPlayerMoney.SetActive(false);
			mCloseBtn=mBehavior.GetCtrl("close_panel_btn");
			mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
			mDailyTaskLock = mBehavior.GetCtrl("dailyTask_tab_tab_lock");
			mDailyTaskLock.SetActive(false);

			mTexts[0] = mBehavior.GetTextPair("task_title_name_label");
			mTexts[1]= mBehavior.GetTextPair("dailyTask_tab_label_select");
			mTexts[2]= mBehavior.GetTextPair("dailyTask_tab_label");
			mTexts[3]= mBehavior.GetTextPair("achievement_tab_label_select");
			mTexts[4]= mBehavior.GetTextPair("achievement_tab_label");
			mTexts[5] = mBehavior.GetTextPair("mainLineTask_tab_label");
			mTexts[6] = mBehavior.GetTextPair("mainLineTask_tab_label_select");
			// The chest arrays are sized from the manager's daily and weekly maps. Daily chests
			// are cloned below, while weekly chests reuse the grid's existing children.
			mActiveBoxButton = new GameObject[DailyTaskManager.GetInstance().GetDailyTaskActiveMap().Count];
			mWeekBoxButton = new GameObject[DailyTaskManager.GetInstance().GetWeekActiveMap().Count];

			// Daily chests are placed along the bar by their score. ChangeValue is pixels per
			// point over the bar width less 14, and scoreValue is the local x for score 0, that is
			// -width/2 + 7. With width 400 and maximum 100, ChangeValue is 3.86 and scoreValue is
			// -193, so score 50 lands at x 0 and score 100 at x 193.
			float mActiveScoreMax =DailyTaskManager.GetInstance().GetActiveScoreMax();
			float factor = mActiveScoreMax/1f;
			float ChangeValue = (mActiveScoreBar.GetComponent<UISprite>().width-14)/factor;
			int scoreValue = 7-mActiveScoreBar.GetComponent<UISprite>().width/2;
			for(int i = 0;i<mActiveBoxButton.Length;i++)
			{
				int boxId = i+1;
				string boxName = BOXNAME+i.ToString();
				// Each daily chest is a clone of the ObjectBox template under the bar. It is named
				// so that OpenDailyActiveBox and RefreshActiveScore can recover its index and find
				// it again.
				mActiveBoxButton[i] = NGUITools.AddChild(mActiveScoreBar,mActiveBox);
				mActiveBoxButton[i].name = boxName;
				UIEventListener.Get(mActiveBoxButton[i]).onClick = this.OpenDailyActiveBox;
				int Activescore = DailyTaskManager.GetInstance().GetDailyTaskActiveMapConfig(boxId).GetActiveScore();
				mActiveBoxButton[i].GetComponentInChildren<UILabel>().text= Activescore.ToString();
				float xValue = scoreValue+ChangeValue*Activescore;
				mActiveBoxButton[i].transform.localPosition = new Vector3((int)xValue,mActiveBox.transform.localPosition.y,mActiveBox.transform.localPosition.z);
			}
			for(int i = 0;i<mWeekBoxButton.Length;i++)
			{
				int boxid = mActiveBoxButton.Length + 1 + i;
				string boxName = BOXNAME + (i+mActiveBoxButton.Length).ToString();
				// Weekly chests are the grid's first children in order, so the grid needs at least
				// as many children as the weekly map has entries. Their ids follow the daily ones.
				mWeekBoxButton[i] = mWeekGrid.transform.GetChild(i).gameObject;
				mWeekBoxButton[i].name = boxName;
				UIEventListener.Get(mWeekBoxButton[i]).onClick = this.OpenDailyActiveBox;
				int Activescore = DailyTaskManager.GetInstance().GetDailyTaskActiveMapConfig(boxid).GetActiveScore();
				mWeekBoxButton[i].GetComponentInChildren<UILabel>().text= Activescore.ToString();
			}
			// The template is hidden only after all clones are made, so the clones keep their
			// active state.
			mActiveBox.SetActive(false);

			// Outside a guild the guild tab cannot toggle, but its click handler still runs and
			// shows a tip instead.
			if(!GuildManager.GetInstance().GetIsInGuild())
			{
				mGuildTaskBtn.GetComponent<UIToggle>().enabled = false;
			}

			UIEventListener.Get(mDailyTaskBtn).onClick = this.GetDailyTask;
			UIEventListener.Get(mAchievementBtn).onClick = this.GetAchievement;
			UIEventListener.Get(mainLineTaskBtn).onClick = this.ToInitMainLinePanel;
			UIEventListener.Get(mGuildTaskBtn).onClick = this.ToInitGuildTaskPanel;
			UIEventListener.Get(mCloseBtn).onClick = this.ClosePanel;
			// OnResume is registered under this panel's instance id.
			mRoot.AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());
			Init();
		}

		/// <summary>
		/// Registers the tip listeners and refreshes the texts and scores. It then opens the daily
		/// tab if the story check passes. Otherwise it opens the main line tab, hides the daily
		/// button and moves the achievement and guild buttons up by 165 to close the gap.
		/// </summary>
		private void Init()
		{
			EventNotificationCenter.GetInstance().AddListener("task_ui_tip", this.SetTip);
			EventNotificationCenter.GetInstance().AddListener<bool>("guild_task_notif", ShowGuildTaskTip);
			Refresh();
			mPlayerMoney.SetActive(true);
			SetTip();
			// The guild tip starts from the manager's stored state. Later changes arrive through
			// the guild_task_notif event.
			if (mGuildTaskTipObj)
				mGuildTaskTipObj.SetActive(GuildManager.GetInstance().GetGuildTaskTip());
			UIToggle dailyTaskToggle = this.mDailyTaskBtn.GetComponent<UIToggle>();
			UIToggle mainTaskToggle = this.mainLineTaskBtn.GetComponent<UIToggle>();
			if(DailyTaskManager.GetInstance().IsStoryEnough(false))
			{
				dailyTaskToggle.startsActive=true;
				GetDailyTask(null);
			}else
			{
				mainTaskToggle.startsActive=true;
				ToInitMainLinePanel(null);
				mAchievementBtn.transform.localPosition += new Vector3(0,165,0);
				mGuildTaskBtn.transform.localPosition += new Vector3(0,165,0);
				mDailyTaskBtn.SetActive(false);
				isMoveTab = true;
			}
			RefreshActiveScore();
		}

		private void ShowGuildTaskTip(bool tip)
		{
			if (mGuildTaskTipObj)
				mGuildTaskTipObj.SetActive(tip);
		}

		private void Refresh()
		{
			RefreshActiveScore();
			foreach(var text in mTexts)
			{
				text.Refresh();
			}
		}

		/// <summary>
		/// Shows the content for tab 1 (daily), 2 (achievements), 3 (main line) or 4 (guild) and
		/// hides the others. Any other index hides all four.
		/// </summary>
		private void PanelDisplay(int index)
		{
			mDailyTaskObj.SetActive(index==1?true:false);
			mAchievementObj.SetActive(index==2?true:false);
			mainLineTaskObj.SetActive(index==3?true:false);
			mGuildTaskObj.SetActive(index==4?true:false);
		}

		/// <summary>
		/// When the story check fails, the tab is left as it was. The daily tab is the only one
		/// that enables the active-score panel; the other tabs disable it.
		/// </summary>
		private void GetDailyTask(GameObject go)
		{
			if(!DailyTaskManager.GetInstance().IsStoryEnough(true))
			{
				return;
			}
			mActiveScorePanel.GetComponent<UIPanel>().enabled = true;
			PanelDisplay(1);
			if(!mIsRefreshDailyTask)
			{
				mDt = BaseBehavior.GetControllerObj<DailyTaskController>(mDailyTaskObj);
				mDt.Init(this);
			}
			mIsRefreshDailyTask = true;
		}

		/// <summary>
		/// Works out which chest was clicked from its name. It then compares the daily score for
		/// config type 0, or the weekly score for any other type, against the chest's threshold.
		/// Below the threshold a preview of the chest opens; at or above it the reward is claimed
		/// from the server. RefreshActiveScore turns off the collider of received chests, so they
		/// send no clicks.
		/// </summary>
		private void OpenDailyActiveBox(GameObject go) 
		{
			string boxName = go.name;
			// The number after "Object_" is read as the chest index. "Object_4" gives index 4 and
			// box id 5.
			string boxId = boxName.Substring(BOXNAME.Length);
			// Stored in the field because the server callback reads it.
			mBoxId = int.Parse(boxId)+1;
			int mScore = DailyTaskManager.GetInstance().GetActiveScore();
			int mWeekScore = DailyTaskManager.GetInstance().GetWeekActiveScore();
			DailyTaskActiveConfig config = DailyTaskManager.GetInstance().GetDailyTaskActiveMapConfig(mBoxId);
			if(config.GetTypeId() == 0)
			{
				if(mScore<config.GetActiveScore())
				{
					DailyTaskActiveUIController.Create(mActiveBoxParent, mBoxId);
				}else
				{
					SendGetBoxGoods(mBoxId);
				}
			}else
			{
				if(mWeekScore < config.GetActiveScore())
				{
					DailyTaskActiveUIController.Create(mActiveBoxParent, mBoxId);
				}else
				{
					SendGetBoxGoods(mBoxId);
				}
			}
		}

		private void GetAchievement(GameObject go) 
		{
			PanelDisplay(2);
			mActiveScorePanel.GetComponent<UIPanel>().enabled = false;
			if(!mIsRefreshAchievement)
			{
				mAc = BaseBehavior.GetControllerObj<AchievementController>(mAchievementObj);
				mAc.Init(this);
			}
			mIsRefreshAchievement = true;
		}

		private void ToInitMainLinePanel(GameObject go)
		{
			PanelDisplay(3);
			mActiveScorePanel.GetComponent<UIPanel>().enabled = false;
			if(!mIsRefreshMainLine)
			{
				mMt = BaseBehavior.GetControllerObj<MainTaskController>(mainLineTaskObj);
				mMt.Init(this);
			}
			mIsRefreshMainLine = true;
		}

		/// <summary>
		/// Outside a guild only a tip is shown and the tab does not switch. The guild controller's
		/// Init takes no argument, unlike the other three.
		/// </summary>
		private void ToInitGuildTaskPanel(GameObject obj)
		{
			if (!GuildManager.GetInstance().GetIsInGuild())
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_has_not_social"), true);
				return;
			}
			PanelDisplay(4);
			mActiveScorePanel.GetComponent<UIPanel>().enabled = false;
			if (!mIsRefreshGuildTask)
			{
				mGt = BaseBehavior.GetControllerObj<GuildTaskController>(mGuildTaskObj);
				mGt.Init();
			}
			mIsRefreshGuildTask = true;
		}

		/// <summary>
		/// Does nothing unless all three tip objects exist. The daily tip also needs the story
		/// check. The main line tip is hidden once the main line is complete, even if a reward
		/// remains.
		/// </summary>
		private void SetTip()
		{
			if(mAchieveTipObj==null || mDailyTaskTipObj == null || mMainTaskTipObj == null)
			{
				return;
			}
			if(AchievementManager.GetInstance().GetAchieveCompleteCount() > 0)
			{
				mAchieveTipObj.SetActive(true);
			}else
			{
				mAchieveTipObj.SetActive(false);
			}
			if(DailyTaskManager.GetInstance().GetDailyTaskCompleteCount() > 0 && DailyTaskManager.GetInstance().IsStoryEnough(false))
			{
				mDailyTaskTipObj.SetActive(true);
			}else
			{
				mDailyTaskTipObj.SetActive(false);
			}
			if(MainTaskManager.GetInstance().HasRewardCanGet() && !MainTaskManager.GetInstance().MainTaskIsComplete())
			{
				mMainTaskTipObj.SetActive(true);
			}else
			{
				mMainTaskTipObj.SetActive(false);
			}
		}

		/// <summary>
		/// Ends the panel and removes the two listeners added in Init.
		/// </summary>
		public void ClosePanel(GameObject go)
		{
			mRoot.End();
			EventNotificationCenter.GetInstance().RemoveListener("task_ui_tip", this.SetTip);
			EventNotificationCenter.GetInstance().RemoveListener<bool>("guild_task_notif", ShowGuildTaskTip);
		}

		public void OnDestroy()
		{
		}

		/// <summary>
		/// Refreshes only the tabs already visited and skips guild tasks if the player is no longer
		/// in a guild. Once the story check passes, it brings back the daily button and moves the
		/// other two buttons down by the 165 that Init added.
		/// </summary>
		public void OnResume(GameObject go)
		{
			if(mIsRefreshDailyTask)
			{
				mDt.RefreshItem();
			}
			if(mIsRefreshAchievement)
			{
				mAc.RefreshItem(true);
			}
			if(mIsRefreshMainLine)
			{
				mMt.RefreshInfo();
			}
			if(mIsRefreshGuildTask && GuildManager.GetInstance().GetIsInGuild())
			{
				mGt.OnResume(go);
			}
			if(isMoveTab && DailyTaskManager.GetInstance().IsStoryEnough(false))
			{
				isMoveTab = false;
				mDailyTaskBtn.SetActive(true);
				mAchievementBtn.transform.localPosition += new Vector3(0,-165,0);
				mGuildTaskBtn.transform.localPosition += new Vector3(0,-165,0);
			}
		}

		/// <summary>
		/// Sets the bar to the daily score over the maximum, so 30 of 100 gives 0.3, and writes
		/// both scores. It then redraws the chests against the received map, whose keys are chest
		/// ids.
		/// </summary>
		public void RefreshActiveScore()
		{
			float mActiveScoreMax =DailyTaskManager.GetInstance().GetActiveScoreMax();
			float factor = mActiveScoreMax/1.0f;
			int mScore = DailyTaskManager.GetInstance().GetActiveScore();
			int mWeekSocre = DailyTaskManager.GetInstance().GetWeekActiveScore();
			mActiveScoreBar.GetComponent<UISlider>().value = mScore/factor;
			mAcvativeScoreLabel.GetComponent<UILabel>().text= mScore.ToString();
			mWeekScoreLab.text = mWeekSocre.ToString();
			Dictionary<int,int> mReceMap = DailyTaskManager.GetInstance().GetReceDailyActiveBoxMap();
			// For weekly chests below the threshold, only the label text is set. A chest that is
			// reached but not received gets its collider turned on, shows the reached art and
			// plays its animation. A received chest gets its collider turned off and shows the
			// done art and label.
			for (int j = 0;j < mWeekBoxButton.Length;j++)
			{
				int id = 1 + j + mActiveBoxButton.Length ;
				int mActiveScore = DailyTaskManager.GetInstance().GetDailyTaskActiveMapConfig(id).GetActiveScore();
				string boxname = BOXNAME + (j + mActiveBoxButton.Length).ToString();
				GameObject ActiveBox = mWeekGrid.transform.Find(boxname).gameObject;
				if (mWeekSocre < mActiveScore)
				{
					ActiveBox.transform.Find("box_ach_lab").GetComponent<UILabel>().text =LanguageManager.GetInstance().GetText("box_ach_lab");
				}
				else if (!mReceMap.ContainsKey(id))
				{
					ActiveBox.GetComponent<BoxCollider>().enabled = true;
					ActiveBox.transform.Find("bg_unachieve").gameObject.SetActive(false);
					ActiveBox.transform.Find("baoxiang_unachieve").gameObject.SetActive(false);
					ActiveBox.transform.Find("bg_achieve").gameObject.SetActive(true);
					ActiveBox.transform.Find("baoxiang_achieve").gameObject.SetActive(true);
					ActiveBox.transform.Find("baoxiang_achieve").gameObject.GetComponent<Animation>().Play();
					ActiveBox.transform.Find("box_ach_lab").GetComponent<UILabel>().text =LanguageManager.GetInstance().GetText("box_ach_lab");
				}
				else
				{
					ActiveBox.GetComponent<BoxCollider>().enabled = false;
					ActiveBox.transform.Find("bg_unachieve").gameObject.SetActive(true);
					ActiveBox.transform.Find("bg_achieve").gameObject.SetActive(false);
					ActiveBox.transform.Find("baoxiang_unachieve").gameObject.SetActive(false);
					ActiveBox.transform.Find("baoxiang_achieve").gameObject.SetActive(false);
					ActiveBox.transform.Find("baoxiang_achieved").gameObject.SetActive(true);
					ActiveBox.transform.Find("box_ach_lab").GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("activityContentItemBtnDoneLabel");
				}
			}
			// Daily chests below the threshold are skipped and left as built. Reached ones use the
			// same two states as weekly chests, without the label.
			for (int i = 0;i < mActiveBoxButton.Length;i++)
			{
				int ID = i+1;
				int mActiveScore = DailyTaskManager.GetInstance().GetDailyTaskActiveMapConfig(ID).GetActiveScore();
				string boxName = BOXNAME+i.ToString();
				if (mScore < mActiveScore)
				{
					continue;
				}
				GameObject ActiveBox = mActiveScoreBar.transform.Find(boxName).gameObject;
				if (!mReceMap.ContainsKey(ID))
				{
					ActiveBox.GetComponent<BoxCollider>().enabled = true;
					ActiveBox.transform.Find("bg_unachieve").gameObject.SetActive(false);
					ActiveBox.transform.Find("baoxiang_unachieve").gameObject.SetActive(false);
					ActiveBox.transform.Find("bg_achieve").gameObject.SetActive(true);
					ActiveBox.transform.Find("baoxiang_achieve").gameObject.SetActive(true);
					ActiveBox.transform.Find("baoxiang_achieve").gameObject.GetComponent<Animation>().Play();
				}else
				{
					ActiveBox.GetComponent<BoxCollider>().enabled = false;
					ActiveBox.transform.Find("bg_unachieve").gameObject.SetActive(true);
					ActiveBox.transform.Find("bg_achieve").gameObject.SetActive(false);
					ActiveBox.transform.Find("baoxiang_unachieve").gameObject.SetActive(false);
					ActiveBox.transform.Find("baoxiang_achieve").gameObject.SetActive(false);
					ActiveBox.transform.Find("baoxiang_achieved").gameObject.SetActive(true);
				}
				// The manager's chest and tip flags are updated once for each reached daily chest.
				DailyTaskManager.GetInstance().SetIsCanBaoXiangAchieve();
				DailyTaskManager.GetInstance().SetTaskTip();
			}
		}
		
		/// <summary>
		/// The parameter hides the field of the same name. An id of -1 means no chest has been
		/// clicked, so nothing is sent.
		/// </summary>
		private void SendGetBoxGoods(int mBoxId)
		{
			if(mBoxId == -1)
			{
				return ;
			}
			SocketNetCommand command = new SocketNetCommand(NetProtocol.GET_EVERYBOX_REWARD, new SystemDelegate.NetDelegate(this.GetBoxSuccess));
			command.AddField("id", mBoxId);
			SocketManager.GetInstance().Send(command);
		}
		
		/// <summary>
		/// Applies the reward to currencies, records the chest as received in the manager and
		/// redraws, so the chest switches to its received state.
		/// </summary>
		private void GetBoxSuccess(JsonValue json)
		{
			RewardManager.GetInstance().ProcessCurrency(json, true, false);
			DailyTaskManager.GetInstance().AddReceDailyActiveBoxMap(mBoxId);
			RefreshActiveScore();
		}
	}
}
