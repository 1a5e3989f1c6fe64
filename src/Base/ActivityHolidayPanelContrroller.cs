/*
 * Drives a festival activity panel. It binds its widgets, asks the activity data manager for
 * festival data, and registers LoadPAnel as the manager's callback, which fills in the festival
 * id, part and end times and builds the tabs. A tab click goes through OnTabClick to OpenContent
 * and one shared content controller. A timer on the panel's game object calls RefreshTime to count
 * down both the festival and the current part. When the part runs out and the manager reports a
 * new part id, the tabs are rebuilt and tab 1 is reopened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Base
{
	public class ActivityHolidayPanelContrroller
	{
		#region 常量
		/// <summary>
		/// Prefix for text keys: festival_{festivalId}_{partId} for the part title and
		/// festival_{festivalId}_{partId}_{tabId} for tab names.
		/// </summary>
		protected const string TAB_NAME = "festival_";
		/// <summary>
		/// The festival id is appended, so festival 3 loads banner_festival_3 with the .png
		/// extension.
		/// </summary>
		protected const string TITLE_TEXTURE_NAME = "banner_festival_";
		private const string EXPLAIN_PANEL_PATH = "EveryOneRewardExplainPanel";
		#endregion

		#region 控件
		private GameObject mFishBtn;
		private GameObject mEveryOneActBtn;
		private GameObject mRewardExcBtn;
		private GameObject mCloseBtn;

		private UILabel mEndTimeLab;
		private UILabel mPartDayLab;
		private UILabel mPartEndLab;
		private UILabel mPartTitle;
		private UILabel mDaySprite;
		private UITexture mTitleTexture;


		private LSharpBehavior mBehavior;

		protected UIComponent mRoot;
		protected UIGrid mTabsGrid;
		private GameObject mContentPos;
		#endregion

		#region 成员变量
		/// <summary>
		/// These defaults hold only until Init and LoadPAnel overwrite them from the data manager.
		/// </summary>
		protected int mFestivalId = 1;
		private int mPartId = 2;
		/// <summary>
		/// Keyed by each tab prefab's own tab id, not by child order; LoadPAnel and RefreshTime
		/// both expect an entry for id 1.
		/// </summary>
		protected Dictionary<int, CommonTabControl> mTabsCtr = new Dictionary<int, CommonTabControl>();
		/// <summary>
		/// OnTabClick compares against this, so clicking the tab already shown does not reload its
		/// content.
		/// </summary>
		protected string mCurEventId = string.Empty;

		private int mFestivalStartTime;
		private int mPartSartTime;
		/// <summary>
		/// Absolute end times; RefreshTime subtracts GameManager's current time and treats the
		/// difference as seconds.
		/// </summary>
		private long mEndTime;
		private long mPartEndTime;

		private ActivityHolidayContentController mContentCtr;
		/// <summary>
		/// OpenContent runs this once and clears it before the next content opens.
		/// </summary>
		protected SystemDelegate.VoidDelegate mCloseContentDel;
		#endregion
		public ActivityHolidayPanelContrroller(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mContentPos = mBehavior.GetCtrl("contentPos");
			mTabsGrid = mBehavior.GetGrid("tabs_Grid");
			// title
			mFishBtn = mBehavior.GetCtrl("fish_act_btn");
			mDaySprite = mBehavior.GetLabel("endDays");
			mEndTimeLab = mBehavior.GetLabel("endTime");
			mTitleTexture = mBehavior.GetTexture ("festivalTitleBg");

			mPartDayLab = mBehavior.GetLabel("holiday_act_part_day_time");
			mPartEndLab = mBehavior.GetLabel("holiday_act_part_time1");
			mPartTitle = mBehavior.GetLabel("holiday_act_part_title");
			mEveryOneActBtn = mBehavior.GetCtrl("everyone_act_btn");
			mRewardExcBtn = mBehavior.GetCtrl("reward_exchange_btn");

			mRoot = mBehavior.GetComponent<UIComponent>();
			mCloseBtn = mBehavior.GetCtrl("titleCloseBtn");

			AddListener();
			Init();
		}

		void Init()
		{
			ActivityDataManager.instance.RequestFestivalData();
			// Only this callback fills in the end times and builds the tabs; Init itself does
			// neither.
			ActivityDataManager.instance.loadFestivalPanel = LoadPAnel;
			mFestivalId = ActivityDataManager.instance.mFestivalId;
			mPartId = ActivityDataManager.instance.mFestivalPartId;
			// For example, festival 3 in part 2 reads the key festival_3_2.
			mPartTitle.text = LanguageManager.GetInstance().GetText(TAB_NAME + mFestivalId.ToString() + "_" + mPartId.ToString());
			mTitleTexture.mainTexture = AssetBundleLoad.Instance.LoadObject<Texture>(TITLE_TEXTURE_NAME + mFestivalId, ".png");
			InitTimer();
		}

		void LoadPAnel()
		{
			// The manager keeps this delegate until OnClose clears it, so the callback can fire
			// after the panel object is gone.
			if (mBehavior == null || mBehavior.gameObject == null)
			{
				return;
			}
			mFestivalId = ActivityDataManager.instance.mFestivalId;
			mPartId = ActivityDataManager.instance.mFestivalPartId;
			mEndTime = ActivityDataManager.instance.mFestivalEndTime;
			mPartEndTime = ActivityDataManager.instance.mPartEndTime;
			mTitleTexture.mainTexture = AssetBundleLoad.Instance.LoadObject<Texture>(TITLE_TEXTURE_NAME + mFestivalId, ".png");
			InitTabsItem();
			// Opens tab 1 by default, so the grid must contain a tab whose prefab id is 1.
			mTabsCtr[1].OnClick(null);
		}

		void AddListener()
		{
			UIEventListener.Get(mFishBtn).onClick = OnFishPanel;
			UIEventListener.Get(mEveryOneActBtn).onClick = OnEveryOneActBtn;
			UIEventListener.Get(mRewardExcBtn).onClick = OnRewardExcBtn;
			UIEventListener.Get(mCloseBtn).onClick = OnClose;
		}

		void OnClose(GameObject go)
		{			
			ActivityDataManager.instance.UpdataFestivalTip();
			// Clearing the callback keeps later data arrivals from reaching the closed panel.
			ActivityDataManager.instance.loadFestivalPanel = null;
			mRoot.End();
		}

		void OnFishPanel(GameObject go)
		{
			// The fishing panel opens only while the manager reports the activity as open.
			if (!ActivityDataManager.instance.IsActiveOpen())
			{
				return;
			}
			CatchFishMainPanelController.Create();
		}

		void OnEveryOneActBtn(GameObject go)
		{
			string title = LanguageManager.GetInstance().GetText("everyone_reward_explain_title");
			string content = LanguageManager.GetInstance().GetText("everyone_reward_explain_des");
			ArenaExplainController.Create(title, content, EXPLAIN_PANEL_PATH);
		}

		void OnRewardExcBtn(GameObject go)
		{
			FestivalExchangePanelController.Creat();
		}
		#region 标签组件处理
		protected void InitTabsItem()
		{
			// Walks every child of the grid, so a second call reinitialises the same tabs and
			// overwrites their dictionary entries instead of adding new ones.
			for (int i = 0; i < mTabsGrid.transform.childCount; i++)
			{
				CommonTabControl commonTab = BaseBehavior.GetControllerObj<CommonTabControl>(mTabsGrid.transform.GetChild(i).gameObject);
				CommonTabControlInfo data = new CommonTabControlInfo(string.Empty, string.Empty, false);

				// Tabs 1 and 4 always take their name from part 1; the rest use the current part.
				// For festival 3, part 2, tab 1 is named festival_3_1_1 and tab 2 is named
				// festival_3_2_2.
				if(commonTab.GetPrefabTabId() == 1 || commonTab.GetPrefabTabId() == 4)
				{
					data.TabName = TAB_NAME + mFestivalId + "_" + 1.ToString() + "_" + commonTab.GetPrefabTabId();
				}
				else
				{	
					data.TabName = TAB_NAME + mFestivalId + "_" + mPartId.ToString() + "_" + commonTab.GetPrefabTabId();
				}

				// The id always includes the current part, for example 3_2_1, so after a part
				// change even tab 1 gets a new id.
				data.TabId = mFestivalId.ToString() + "_" + mPartId.ToString() + "_" + commonTab.GetPrefabTabId();
				commonTab.Init(data, OnTabClick);
				mTabsCtr[commonTab.GetPrefabTabId()] = commonTab;
				mTabsCtr[commonTab.GetPrefabTabId()].SetNotif(ActivityDataManager.instance.IsOtherEvenitNotif(mFestivalId, commonTab.GetPrefabTabId()));
			}
		}

		protected void OnTabClick(string tabId)
		{
			string newEventId = tabId;
			if (mCurEventId != newEventId)
			{
				mCurEventId = newEventId;
				OpenContent(mCurEventId);
			}
		}

		/// <summary>
		/// Fetches the content controller from the ActivityHolidayContentObj child on first use and
		/// reuses it afterwards.
		/// </summary>
		protected virtual void OpenContent(string eventId)
		{
			if (mCloseContentDel != null)
			{
				mCloseContentDel();
				mCloseContentDel = null;
			}
			if (mContentCtr == null)
			{
				mContentCtr = BaseBehavior.GetControllerObj<ActivityHolidayContentController>(mBehavior.GetCtrl("ActivityHolidayContentObj"));
				mContentCtr.Init(eventId, this);
			}
			else
			{
				mContentCtr.Init(eventId, this);
			}
		}

		/// <summary>
		/// Turning a tab's dot off also records with the manager that this festival tab's reward
		/// was received; tabId must already be a key in mTabsCtr.
		/// </summary>
		public void SetBtnTip(int tabId, bool isTip)
		{
			mTabsCtr[tabId].SetNotif(isTip);
			if (!isTip)
			{
				ActivityDataManager.instance.SetOtherActReceive(mFestivalId, tabId);
			}
		}
		#endregion
		#region 定时器
		void InitTimer()
		{
			mEndTime = ActivityDataManager.instance.mFestivalEndTime;
			mPartEndTime = ActivityDataManager.instance.mPartEndTime;

			Timer.Create(mBehavior.gameObject, RefreshTime).StartTimer();
		}

		void RefreshTime(float noUse)
		{
			// For example, 90061 seconds left shows 1 in the day label and 01:01:01 as the time.
			if ((mEndTime - GameManager.GetInstance().GetCurrentTime()) > 0)
			{
				long remainSeconds = mEndTime - GameManager.GetInstance().GetCurrentTime();
				TimeSpan remainTime = TimeSpan.FromSeconds(remainSeconds);
				mDaySprite.text = remainTime.Days.ToString();
				string daysTip = LanguageManager.GetInstance().GetText("remain_days_format");

				mEndTimeLab.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainTime.Hours, remainTime.Minutes, remainTime.Seconds);


				if ((mPartEndTime - GameManager.GetInstance().GetCurrentTime()) > 0)
				{
					long partRemainSeconds = mPartEndTime - GameManager.GetInstance().GetCurrentTime();
					TimeSpan partRemainTime = TimeSpan.FromSeconds(partRemainSeconds);
					mPartDayLab.text = string.Format(daysTip, partRemainTime.Days);

					mPartEndLab.text = string.Format("{0:D2}:{1:D2}:{2:D2}", partRemainTime.Hours, partRemainTime.Minutes, partRemainTime.Seconds);
					mPartTitle.text = LanguageManager.GetInstance().GetText(TAB_NAME + mFestivalId.ToString() + "_" + mPartId.ToString());
				}
				else
				{
					// Once the part has ended, the end time and part id are reread from the
					// manager on each tick until a new part appears.
					mPartEndTime = ActivityDataManager.instance.mPartEndTime;
					int par = ActivityDataManager.instance.mFestivalPartId;
					if (par != mPartId)
					{
						mPartId = par;
						mPartTitle.text = LanguageManager.GetInstance().GetText(TAB_NAME + mFestivalId.ToString() + "_" + mPartId.ToString());
						// A new part changes every tab id, so OnTabClick sees tab 1 as new and
						// reloads its content.
						InitTabsItem();
						OnTabClick(mTabsCtr[1].mData.TabId);
					}
					mPartDayLab.text = string.Empty;
					mPartEndLab.text = "00:00:00";

				}
			}
			else
			{
				// After the festival ends, the part check is skipped and all countdowns show zero.
				mDaySprite.text = "0";
				mPartDayLab.text = string.Empty;
				mEndTimeLab.text = mEndTimeLab.text = "00:00:00";
			}
		}
		#endregion
	}
}
