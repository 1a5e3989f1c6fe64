/*
 * Builds and drives an activity panel with a left column of tabs and a right area that shows the
 * selected tab's content. Create loads the panel and calls Init, which leads to OnInitItem. That
 * method rebuilds every tab from the activity data manager plus several fixed tabs, then selects
 * the first toggle. Tab clicks pass through OnActivityTabClicked into OpenContent or
 * OpenSummerActContent. Both first close the previous content through the shared mContentCloseDel
 * before creating the new one. Closing slides both halves off screen and then ends the root
 * component; OnDestroy removes the event listener that the constructor added.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

namespace Base
{
    /// <summary>
    /// The constructor that takes an LSharpBehavior wires this controller to the panel's controls;
    /// the parameterless constructor leaves every control field null.
    /// </summary>
    public class ActivityBaseController
    {

        /// <summary>
        /// Used both as the asset name to load and as the name given to the created panel object.
        /// </summary>
        protected const string GUI_PATH = "ActivityBasePanel";
        /// <summary>
        /// These ids mark tabs that are added in code rather than from the activity data list, and
        /// OpenContent matches them in its switch to pick which content controller to build.
        /// </summary>
        public const int DISCOUNT_GROUP_ID = 314159;
        public const int DUIHUAN_ID = 314157;
        public const int SUPPER_CARD_ID = 314158;
        public const int SHARE_ID = 314160;
        public const int TASK_FOOD_ID = 314161;

        public ActivityType mActivityType;
        private UIAnimationAction mStartAni;

        public LSharpBehavior mBehavior;
        /// <summary>
        /// Ended once the closing slide finishes; see EndObj.
        /// </summary>
        private UIComponent root_;

        private UIScrollView mLeftScrollView;
        private UIGrid mLeftGrid;
        /// <summary>
        /// Template handed to ActivityTab.Create for each tab; it is deactivated in the constructor
        /// so only the created copies show.
        /// </summary>
        private GameObject mActivityTabPre;
        /// <summary>
        /// Arrow sprite kept hidden until the tab list's entry animation reports that it has
        /// finished.
        /// </summary>
        private GameObject mSpriteJiantou;

        /// <summary>
        /// Parent under which every content panel is created, so all content shares one position on
        /// the right side.
        /// </summary>
        private GameObject mContentParent;
        private GameObject mObjParent;

        /// <summary>
        /// Maps tab id to tab for the data-driven and fixed tabs; summer tabs are stored in
        /// mSummerActTabDic instead, so looking them up here fails.
        /// </summary>
        protected Dictionary<int, ActivityTab> mTabDic;
        /// <summary>
        /// Candidate event ids for OninitSummerTab; each gets a summer tab only if it is also in
        /// mOpenActIdList.
        /// </summary>
        private List<int> mCanOpenList = new List<int>();

        /// <summary>
        /// Title of the right side; each open path sets it from a text key.
        /// </summary>
        protected UILabel mTitleLabel;

        /// <summary>
        /// Set only for content built as an ActivityBaseContentController; CleanLastContent clears
        /// it, and OpenContent then points mContentCloseDel at its OnClose.
        /// </summary>
        protected ActivityBaseContentController mCurContentController;
        /// <summary>
        /// Order matters here: InitDefaultContent always selects index 0, so whichever toggle is
        /// first opens when the panel is built.
        /// </summary>
        protected List<UIToggle> mTabsToggle;

        protected int mNetPrto = 23002;
        private int mNavId;

        /// <summary>
        /// Closes whatever content is currently shown; each open path sets it, and CleanLastContent
        /// calls and clears it before the next content is created.
        /// </summary>
        private SystemDelegate.VoidDelegate mContentCloseDel;

        public static bool isBJDebug = false;

        public ActivityBaseController()
        {
        }

        /// <summary>
        /// Looks up controls by name on the behavior and uses the results right away, so every
        /// named object is expected in the panel prefab. The background zone and the close button
        /// both run the same closing slide. The growth fund listener added at the end is removed
        /// again in OnDestroy.
        /// </summary>
        public ActivityBaseController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;
            GameObject backGo = mBehavior.GetCtrl("activityBase_close_zone");
            GameObject backBT = mBehavior.GetCtrl("activityBaseCloseBtn");
            this.root_ = mBehavior.GetComponent<UIComponent>();
            UIEventListener.Get(backGo).onClick = this.OnEnd;
            UIEventListener.Get(backBT).onClick = this.OnEnd;

            mLeftScrollView = mBehavior.GetCtrl("activityBase_leftScrollview").GetComponent<UIScrollView>();
            mLeftGrid = mBehavior.GetCtrl("activityBase_leftGrid").GetComponent<UIGrid>();
            mActivityTabPre = mBehavior.GetCtrl("activityBase_tab");
            mContentParent = mBehavior.GetCtrl("activityBase_ContentPos");

            mTitleLabel = mBehavior.GetLabel("activity_Title_Label");
            mObjParent = mBehavior.GetCtrl("activity_parent");
            mSpriteJiantou = mBehavior.GetCtrl("Sprite_jiantou");
            mSpriteJiantou.SetActive(false);

            mActivityTabPre.SetActive(false);

            EventNotificationCenter.GetInstance().AddListener("open_growth_fund_event", OnGoToGrowthFund);
        }

        /// <summary>
        /// Loads the panel prefab, gives it a fixed name, takes the controller attached to it and
        /// builds the tabs through Init, so the controller returned is already populated.
        /// </summary>
        public static ActivityBaseController Create(ActivityType eventType)
        {
            GameObject mainPanel = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            mainPanel.name = GUI_PATH;

            ActivityBaseController controller = BaseBehavior.GetControllerObj<ActivityBaseController>(mainPanel);

            controller.Init(eventType);

            return controller;
        }

        /// <summary>
        /// Handles the broadcast growth fund event: when that tab exists, it moves the selection to
        /// it and opens its content directly, without going through OnActivityTabClicked. If the
        /// tab is absent, the event does nothing.
        /// </summary>
        private void OnGoToGrowthFund()
        {
            if (mTabDic.ContainsKey((int)NMGEventId.EventID.ACT_GROWTH_FUND))
            {
                UIToggle toggle = mTabDic[(int)NMGEventId.EventID.ACT_GROWTH_FUND].GetGameObject().GetComponent<UIToggle>();
                if (mCurTab != null)
                    this.mCurTab.Select(false);

                this.mCurTab = mTabDic[(int)NMGEventId.EventID.ACT_GROWTH_FUND];
                this.mCurTab.Select(true);

                // Start runs before value is set, the same order InitDefaultContent uses for its
                // default toggle.
                toggle.Start();
                toggle.value = true;

                this.OpenContent((int)NMGEventId.EventID.ACT_GROWTH_FUND);
            }
        }

        private void NextFrame(GameObject go)
        {

            
        }
        /// <summary>
        /// Stores the type the panel was opened for and builds all tabs; Create calls it once,
        /// right after the controller is obtained.
        /// </summary>
        private void Init(ActivityType eventType)
        {
            mActivityType = eventType;
            mNavId = 10029;
            OnInitItem();
        }

        /// <summary>
        /// Position in the data-driven tab order where the growth fund tab was found; it stays 0
        /// when there is none.
        /// </summary>
        private int GrowthIndex = 0;
        /// <summary>
        /// 添加通用活动类型
        /// </summary>
        private void AddNonActivityTab()
        {
            // Tab 10010 takes its badge from the sign-in manager and is inserted at GrowthIndex
            // instead of appended. Example: with the growth fund at index 2, this toggle lands at
            // position 2 and the growth fund's moves to 3. With no growth fund it goes to 0 and
            // becomes the default selection.
            ActivityTabInfo mDataGrowthFund = new ActivityTabInfo(10010, SignInManager.GetInstance().IsNotif());
            ActivityTab mTabGrowthFund = ActivityTab.Create(mDataGrowthFund, mActivityTabPre, mLeftGrid.gameObject, OnActivityTabClicked);
            // Dictionary.Add throws when a tab with this id is already present in mTabDic.
            mTabDic.Add(mDataGrowthFund.tabId, mTabGrowthFund);
            // Digits are only prefixed to the name, so the id that OnActivityTabClicked reads from
            // after the last underscore is unchanged.
            mTabGrowthFund.GetGameObject().name = GrowthIndex + mTabGrowthFund.GetGameObject().name;
            mTabsToggle.Insert(GrowthIndex, mTabGrowthFund.GetGameObject().GetComponent<UIToggle>());
        }

        /// <summary>
        /// 添加兑换码活动
        /// </summary>
        private void AddCdkActTab()
        {
            // This tab never starts with a badge, and its toggle is appended after those added
            // before it.
            ActivityTabInfo mDataGrowthFund = new ActivityTabInfo(DUIHUAN_ID, false);
            ActivityTab mTabGrowthFund = ActivityTab.Create(mDataGrowthFund, mActivityTabPre, mLeftGrid.gameObject, OnActivityTabClicked);
            mTabDic.Add(mDataGrowthFund.tabId, mTabGrowthFund);
            mTabGrowthFund.GetGameObject().name = 6 + mTabGrowthFund.GetGameObject().name;
            mTabsToggle.Add(mTabGrowthFund.GetGameObject().GetComponent<UIToggle>());
        }

        /// <summary>
        /// 添加社区分享
        /// </summary>
        private void AddShareActTab()
        {
            ActivityTabInfo mDataGrowthFund = new ActivityTabInfo(SHARE_ID, false);
            ActivityTab mTabGrowthFund = ActivityTab.Create(mDataGrowthFund, mActivityTabPre, mLeftGrid.gameObject, OnActivityTabClicked);
            mTabDic.Add(mDataGrowthFund.tabId, mTabGrowthFund);
            mTabGrowthFund.GetGameObject().name = 5 + mTabGrowthFund.GetGameObject().name;
            mTabsToggle.Add(mTabGrowthFund.GetGameObject().GetComponent<UIToggle>());
        }

        /// <summary>
        /// 添加食物任务
        /// </summary>
        private void AddFoodPpTab()
        {
            // The badge starts from IsFoodTabNotif; the food panel is later given RefreshFoodTab
            // so it can recompute the badge.
            ActivityTabInfo mDataGrowthFund = new ActivityTabInfo(TASK_FOOD_ID, IsFoodTabNotif());
            ActivityTab mTabGrowthFund = ActivityTab.Create(mDataGrowthFund, mActivityTabPre, mLeftGrid.gameObject, OnActivityTabClicked);
            mTabDic.Add(mDataGrowthFund.tabId, mTabGrowthFund);
            mTabGrowthFund.GetGameObject().name = 4 + mTabGrowthFund.GetGameObject().name;
            mTabsToggle.Add(mTabGrowthFund.GetGameObject().GetComponent<UIToggle>());
        }

        /// <summary>
        /// 刷新活动列表
        /// </summary>
        private void OnInitItem()
        {
            // Rebuilds the whole tab list from scratch, so it can run again, as OpenContent does
            // when an activity's data is gone. It clears the maps, the toggle list and the grid's
            // children, and adds one tab per extra activity. Then it adds the fixed tabs, selects
            // the first toggle and appends the summer tabs. Finally it starts the first-entry
            // animation once.
            List<ActivityEventData> mDataList = ActivityDataManager.instance.AllActEventDataList;
            // Replaced rather than cleared, so summer tabs from an earlier build are no longer
            // reachable through it.
            mSummerActTabDic = new Dictionary<int, ActivityTab>();
            if (mTabDic == null)
            {
                mTabDic = new Dictionary<int, ActivityTab>();
            }
            else
            {
                mTabDic.Clear();
            }
            if (mTabsToggle == null)
            {
                mTabsToggle = new List<UIToggle>();
            }
            else
            {
                mTabsToggle.Clear();
            }
            // Removes the old tab objects so rebuilt tabs are not added next to stale ones.
            BJUtility.ClearChild(mLeftGrid.gameObject);
            this.GrowthIndex = 0;

            if (mDataList != null)
            {
                // index counts every extra activity in the list, including ones whose tab id was
                // already seen, and serves both as the name prefix and as GrowthIndex.
                int index = 0;
                foreach (ActivityEventData data in mDataList)
                {
                    if (!ActivityDataManager.instance.IsExtraAct(data.eventId))
                        continue;

                    ActivityTabInfo mData = new ActivityTabInfo(data);
                    // Several events can map to one tab id; a repeat only refreshes the existing
                    // tab, and only when it carries a badge.
                    if (mTabDic.ContainsKey(mData.tabId))
                    {
                        if (mData.isNotif)
                        {
                            mTabDic[mData.tabId].Refresh(mData);
                        }
                    }
                    else
                    {
                        ActivityTab mTab = ActivityTab.Create(mData, mActivityTabPre, mLeftGrid.gameObject, OnActivityTabClicked);
                        mTab.GetGameObject().name = index + mTab.GetGameObject().name;
                        mTabDic.Add(mData.tabId, mTab);
                        mTabsToggle.Add(mTab.GetGameObject().GetComponent<UIToggle>());
                        if (data.eventId == (int)NMGEventId.EventID.ACT_GROWTH_FUND)
                        {
                            // Recorded so that AddNonActivityTab can insert its toggle at the
                            // growth fund's position.
                            this.GrowthIndex = index;
                        }
                    }
                    index++;
                }
            }

            // Fixed tabs come after the data-driven ones, and the order of these calls sets their
            // order in mTabsToggle after AddNonActivityTab's insert.
            AddNonActivityTab();
            AddFoodPpTab();
            SetDiamondCard();

            // QA sessions get no code tab; SetDiamondCard also skips its tab for them.
            if (!SessionManager.GetInstance().IsForQA())
            {
                AddCdkActTab();
            }

            // Selects and opens the first toggle before any summer tab exists; summer tabs are
            // only appended afterwards.
            InitDefaultContent();

            // Must be filled before OninitSummerTab runs, because its IsActOpen checks search this
            // list.
            mOpenActIdList = ActivityDataManager.instance.GetOpenActIdList();
            OninitSummerTab();
            if (!isInitFinish)
            {
                isInitFinish = true;
                mBehavior.StartCoroutine(FirstInit());
            }
        }

        /// <summary>
        /// Adds a summer tab for each id in mCanOpenList that is also open; ids without a case in
        /// the switch are ignored. Summer tabs are marked isSummerAct, which routes their clicks to
        /// OpenSummerActContent, and they are kept in mSummerActTabDic rather than mTabDic.
        /// </summary>
        private void OninitSummerTab()
        {
            for (int i = 0; i < mCanOpenList.Count; i++)
            {
                if (IsActOpen(mCanOpenList[i]))//活动开启才现实
                {
                    switch (mCanOpenList[i])
                    {
                        case (int)NMGEventId.EventID.ACT_LUCKY_TURNING:
                            {
                                AddLuckTurningDiscActivityTab();
                            }
                            break;
                        case (int)NMGEventId.EventID.ACT_EXCHANGE:
                            {
                                AddExchangeActivityTab();
                            }
                            break;
                        case (int)NMGEventId.EventID.ACT_TOTAL_COST_EXCHANGE:
                            {
                                AddMaterialExchangeTab();
                            }
                            break;
                        case (int)NMGEventId.EventID.ACT_SLOT_MACHINE:
                            {
                                AddSlotMachineTab();
                            }
                            break;
                        case (int)NMGEventId.EventID.ACT_TOTAL_CHARGE_BONUS:
                            {
                                AddTargetChargeTotalTab();
                            }
                            break;
                    }
                }
            }

            // Runs again after summer tabs are appended. When the first call already selected
            // toggle 0, that tab is still mCurTab, so OnActivityTabClicked returns early and the
            // content is not reopened, but the grid is repositioned to fit the new tabs.
            InitDefaultContent();

            // isInitFinish limits the entry animation to the first build; later rebuilds skip it.
            if (!isInitFinish)
            {
                isInitFinish = true;
                mBehavior.StartCoroutine(FirstInit());
            }
        }

        /// <summary>
        /// Each summer tab helper follows the same steps: no starting badge, isSummerAct set,
        /// stored in mSummerActTabDic by tab id, and its toggle appended to the toggle list.
        /// </summary>
        private void AddLuckTurningDiscActivityTab()
        {
            ActivityTabInfo mData = new ActivityTabInfo((int)NMGEventId.EventID.ACT_LUCKY_TURNING, false);
            mData.isSummerAct = true;
            ActivityTab mDiscTab = ActivityTab.Create(mData, mActivityTabPre, mLeftGrid.gameObject, OnActivityTabClicked);
            mSummerActTabDic.Add(mData.tabId, mDiscTab);
            mTabsToggle.Add(mDiscTab.GetGameObject().GetComponent<UIToggle>());
        }

        private void AddExchangeActivityTab()
        {
            ActivityTabInfo mData = new ActivityTabInfo((int)NMGEventId.EventID.ACT_EXCHANGE, false);
            mData.isSummerAct = true;
            ActivityTab mExchangeTab = ActivityTab.Create(mData, mActivityTabPre, mLeftGrid.gameObject, OnActivityTabClicked);
            mSummerActTabDic.Add(mData.tabId, mExchangeTab);
            mTabsToggle.Add(mExchangeTab.GetGameObject().GetComponent<UIToggle>());
        }

        private void AddMaterialExchangeTab()
        {
            ActivityTabInfo mData = new ActivityTabInfo((int)NMGEventId.EventID.ACT_TOTAL_COST_EXCHANGE, false);
            mData.isSummerAct = true;
            ActivityTab mMaterial = ActivityTab.Create(mData, mActivityTabPre, mLeftGrid.gameObject, OnActivityTabClicked);
            mSummerActTabDic.Add(mData.tabId, mMaterial);
            mTabsToggle.Add(mMaterial.GetGameObject().GetComponent<UIToggle>());
        }

        private void AddSlotMachineTab()
        {
            ActivityTabInfo mData = new ActivityTabInfo((int)NMGEventId.EventID.ACT_SLOT_MACHINE, false);
            mData.isSummerAct = true;
            ActivityTab mSlotMachineTab = ActivityTab.Create(mData, mActivityTabPre, mLeftGrid.gameObject, OnActivityTabClicked);
            mSummerActTabDic.Add(mData.tabId, mSlotMachineTab);
            mTabsToggle.Add(mSlotMachineTab.GetGameObject().GetComponent<UIToggle>());
        }

        private void AddTargetChargeTotalTab()
        {
            ActivityTabInfo mData = new ActivityTabInfo((int)NMGEventId.EventID.ACT_TOTAL_CHARGE_BONUS, false);
            mData.isSummerAct = true;
            ActivityTab mT = ActivityTab.Create(mData, mActivityTabPre, mLeftGrid.gameObject, OnActivityTabClicked);
            mSummerActTabDic.Add(mData.tabId, mT);
            mTabsToggle.Add(mT.GetGameObject().GetComponent<UIToggle>());
        }


        protected List<int> mOpenActIdList;
        protected Dictionary<int, ActivityTab> mSummerActTabDic;

        /// <summary>
        /// Linear search of the open id list; it would throw on a list that has not been fetched,
        /// which OnInitItem avoids by filling the list first.
        /// </summary>
        protected bool IsActOpen(int eventId)
        {
            return mOpenActIdList.IndexOf(eventId) >= 0;
        }

        //临时处理的首次进入动画
        private bool isInitFinish;
        /// <summary>
        /// Waits three frames, since each yield of a plain value in a Unity coroutine resumes on
        /// the next frame, then plays the right half's position tween forward.
        /// </summary>
        System.Collections.IEnumerator FirstInit()
        {
            yield return 1;
            yield return 1;
            yield return 1;
            var tween2 = mBehavior.GetCtrl("activityBase_right").GetComponent<TweenPosition>();
            tween2.PlayForward();
        }

        /// <summary>
        /// Calls the stored close delegate once and clears it, so a content is not closed twice
        /// through it, then drops the content controller reference; every open path calls this
        /// first.
        /// </summary>
        private void CleanLastContent()
        {
            if (mContentCloseDel != null)
            {
                mContentCloseDel();
                mContentCloseDel = null;
            }
            if (mCurContentController != null)
            {
                mCurContentController = null;
            }
        }

        #region common activity tab

        private void OnNonActivityTabClicked(int eventId)
        {
            this.CleanLastContent();
            switch (eventId)
            {
                case 10010:
                    {
                        DailySignInController mController = DailySignInController.Create(mContentParent, "SignInPanel");
                        mController.notifyDel = SetNonActivityTabNotif;
                        this.mContentCloseDel = new SystemDelegate.VoidDelegate(mController.Close);
                        NGUIUtility.AdjustPanelDepth(mController.GetGameObject(), this.mBehavior.GetComponent<UIPanel>().depth, true);
                    }
                    break;
            }
        }
        /// <summary>
        /// Callback handed to DailySignInController; only id 10010 updates a badge, and any other
        /// id or a missing tab is ignored.
        /// </summary>
        public void SetNonActivityTabNotif(bool isNotif, int eventId)
        {
            switch (eventId)
            {
                case 10010:
                    {
                        if (mTabDic.ContainsKey(eventId))
                        {
                            mTabDic[eventId].SetNotif(isNotif);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Currently selected tab; used to deselect it on the next click and to ignore a repeated
        /// click on itself.
        /// </summary>
        private ActivityTab mCurTab;
        /// <summary>
        /// Entry point for every tab click and for InitDefaultContent. The event id is parsed from
        /// the text after the last underscore in the object's name: a name ending in _314161 yields
        /// 314161, and a suffix that is not an integer makes int.Parse throw. Summer tabs go to
        /// OpenSummerActContent and all others go to OpenContent.
        /// </summary>
        private void OnActivityTabClicked(GameObject go)
        {
            if (go == null)
                return;
            if (mCurTab != null && mCurTab.GetGameObject() == go)
                return;
            int eventId = int.Parse(go.name.Substring(go.name.LastIndexOf("_") + 1));
            if (mCurTab != null)
            {
                this.mCurTab.Select(false);
            }
            // The tab is taken from the clicked object, so a summer tab also becomes mCurTab even
            // though it is not in mTabDic.
            this.mCurTab = BaseBehavior.GetControllerObj<ActivityTab>(go);
            this.mCurTab.Select(true);
            if (mCurTab.mData.isSummerAct)
            {
                OpenSummerActContent(eventId);
            }
            else
            {
                OpenContent(eventId);
            }
        }
        #endregion

        /// <summary>
        /// Closes the previous content, then builds the panel for the summer event and sets the
        /// title. It clears that tab's badge, except in the lucky-turning case, and fits the new
        /// panel's depth to this panel. An unknown id leaves the content area empty.
        /// </summary>
        protected void OpenSummerActContent(int eventId)
        {
            this.CleanLastContent();
            switch (eventId)
            {
                case (int)NMGEventId.EventID.ACT_LUCKY_TURNING:
                    {
                        LuckyTurningPanelController mController = LuckyTurningPanelController.Create(mContentParent, null);
                        this.mContentCloseDel = new SystemDelegate.VoidDelegate(mController.Close);
                        mTitleLabel.text = LanguageManager.GetInstance().GetText(LanguageManager.GetInstance().GetText("other_act_tab_name_summerAct8"));
                        NGUIUtility.AdjustPanelDepth(mController.GetGameObject(), this.mBehavior.GetComponent<UIPanel>().depth, true);
                        break;
                    }
                case (int)NMGEventId.EventID.ACT_EXCHANGE:
                    {
                        MetialExchangePanelController mController = MetialExchangePanelController.Create(mContentParent, false, null);
                        this.mContentCloseDel = new SystemDelegate.VoidDelegate(mController.Close);
                        mTitleLabel.text = LanguageManager.GetInstance().GetText(LanguageManager.GetInstance().GetText("other_act_tab_name_summerAct14"));
                        // Indexing mSummerActTabDic assumes the tab exists, which holds when the
                        // call comes from that tab's own click.
                        mSummerActTabDic[(int)NMGEventId.EventID.ACT_EXCHANGE].SetNotif(false);
                        NGUIUtility.AdjustPanelDepth(mController.GetGameObject(), this.mBehavior.GetComponent<UIPanel>().depth, false);
                        break;
                    }
                case (int)NMGEventId.EventID.ACT_TOTAL_COST_EXCHANGE:
                    {
                        MetialExchangePanelController mController = MetialExchangePanelController.Create(mContentParent, true, null);
                        this.mContentCloseDel = new SystemDelegate.VoidDelegate(mController.Close);
                        mTitleLabel.text = LanguageManager.GetInstance().GetText(LanguageManager.GetInstance().GetText("other_act_tab_name_summerAct13"));
                        mSummerActTabDic[(int)NMGEventId.EventID.ACT_TOTAL_COST_EXCHANGE].SetNotif(false);
                        NGUIUtility.AdjustPanelDepth(mController.GetGameObject(), this.mBehavior.GetComponent<UIPanel>().depth, false);
                        break;
                    }
                case (int)NMGEventId.EventID.ACT_SLOT_MACHINE:
                    {
                        OneArmBanditController mController = OneArmBanditController.Create(mContentParent, null);
                        this.mContentCloseDel = new SystemDelegate.VoidDelegate(mController.Close);
                        mTitleLabel.text = LanguageManager.GetInstance().GetText(LanguageManager.GetInstance().GetText("other_act_tab_name_summerAct11"));
                        mSummerActTabDic[(int)NMGEventId.EventID.ACT_SLOT_MACHINE].SetNotif(false);
                        NGUIUtility.AdjustPanelDepth(mController.GetGameObject(), this.mBehavior.GetComponent<UIPanel>().depth, false);
                        break;
                    }
                case (int)NMGEventId.EventID.ACT_TOTAL_CHARGE_BONUS:
                    {
                        SummerDayChargeContentControl mController = SummerDayChargeContentControl.Create(mContentParent, null);
                        this.mContentCloseDel = new SystemDelegate.VoidDelegate(mController.Close);
                        mTitleLabel.text = LanguageManager.GetInstance().GetText(LanguageManager.GetInstance().GetText("other_act_tab_name_summerAct12"));
                        mSummerActTabDic[(int)NMGEventId.EventID.ACT_TOTAL_CHARGE_BONUS].SetNotif(false);
                        NGUIUtility.AdjustPanelDepth(mController.GetGameObject(), this.mBehavior.GetComponent<UIPanel>().depth, false);
                    }
                    break;
                default:
                    break;
            }

            if (mCurContentController != null)
            {
                this.mContentCloseDel = new SystemDelegate.VoidDelegate(mCurContentController.OnClose);
            }
        }

        /// <summary>
        /// 初始化默认选中的界面
        /// </summary>
        protected void InitDefaultContent()
        {
            if (mTabsToggle.Count > 0)
            {
                mTabsToggle[0].Start();
                mTabsToggle[0].value = true;
            }
            else
                return;
            OnActivityTabClicked(mTabsToggle[0].gameObject);
            mLeftGrid.repositionNow = true;
            UIListItemAnim mitem = BJUtility.AddComponentIfNull<UIListItemAnim>(mLeftGrid.gameObject);
            mitem.dir = direction.leftToRight;
            mitem.SetFinishDel(SetJiantouState);
        }

        private void SetJiantouState()
        {
            mSpriteJiantou.SetActive(true);
        }

        /// <summary>
        /// 创建对应活动内容
        /// </summary>
        protected void OpenContent(int eventId)
        {
            CleanLastContent();
            switch (eventId)
            {
                case ActivityBaseController.DISCOUNT_GROUP_ID:
                    {
                        List<ActivityEventData> mDataList = ActivityDataManager.instance.GetDataListByRecType((int)NMGEventId.EventID.DISCOUNT_GROUP);
                        if (mDataList == null || mDataList.Count == 0)
                        {
                            this.OnInitItem();
                            return;
                        }
                        mTitleLabel.text = LanguageManager.GetInstance().GetText(mTabDic[eventId].mData.tabName);
                        mCurContentController = ActivityDisountTypeControl.Create(mDataList, mContentParent, "ActivityDescriptTypeContentObj");
                        NGUIUtility.AdjustPanelDepth(mCurContentController.GetGameObject(), mBehavior.GetComponent<UIPanel>().depth, true);
                    }
                    break;
                case ActivityBaseController.SUPPER_CARD_ID:
                    {
                        // The card controller is given RefreshCardTab so it can update this tab's
                        // badge after a card is received.
                        mCurContentController = ActivityDiamonCardTypeController.Create(mContentParent, ActivityDiamonCardTypeController.GO_NAME, this.RefreshCardTab);
                        this.mContentCloseDel = new SystemDelegate.VoidDelegate(mCurContentController.OnClose);
                        mTitleLabel.text = LanguageManager.GetInstance().GetText(mTabDic[eventId].mData.tabName);
                        break;
                    }
                case ActivityBaseController.DUIHUAN_ID:
                    {
                        CDKeyController mController = CDKeyController.Create(mContentParent, "CDKeyActObj");
                        this.mContentCloseDel = new SystemDelegate.VoidDelegate(mController.Close);
                        mTitleLabel.text = LanguageManager.GetInstance().GetText(mTabDic[eventId].mData.tabName);
                        break;
                    }
                case (int)NMGEventId.EventID.DAILY_REFRESH_SIGN:
                    {
                        DailySignInController mController = DailySignInController.Create(mContentParent, "SignInPanel");
                        mController.notifyDel = SetNonActivityTabNotif;
                        mContentCloseDel = new SystemDelegate.VoidDelegate(mController.Close);
                        mTitleLabel.text = LanguageManager.GetInstance().GetText(mTabDic[eventId].mData.tabName);
                        NGUIUtility.AdjustPanelDepth(mController.GetGameObject(), this.mBehavior.GetComponent<UIPanel>().depth, true);
                    }
                    break;
                case ActivityBaseController.SHARE_ID:
                    {
                        ShareController mController = ShareController.Create(mContentParent, "ShareActObj");
                        this.mContentCloseDel = new SystemDelegate.VoidDelegate(mController.Close);
                        // Share and food titles use fixed text keys instead of the tab's name key.
                        mTitleLabel.text = LanguageManager.GetInstance().GetText("app_share_title");
                        break;
                    }
                case ActivityBaseController.TASK_FOOD_ID:
                    {
                        PpGetFoodPanelController mController = PpGetFoodPanelController.Create(mContentParent, RefreshFoodTab);
                        this.mContentCloseDel = new SystemDelegate.VoidDelegate(mController.Close);
                        mTitleLabel.text = LanguageManager.GetInstance().GetText("nav_page_314161");
                        break;
                    }
                default:
                    {
                        // Default covers data-driven tabs; the content reports its activity ending
                        // and rewards taken through the two callbacks passed below.
                        ActivityEventData mDate = ActivityDataManager.instance.GetDataByEventId(eventId);
                        if (mDate == null)
                        {
                            this.OnInitItem();
                            return;
                        }
                        mTitleLabel.text = LanguageManager.GetInstance().GetText(mTabDic[eventId].mData.tabName);
                        mCurContentController = ActivityBaseContentController.Create(mDate, mContentParent, "ActivityProgressTypeContentObj", this.ContentActEndCallBack, this.GetRewardCallBack);
                        NGUIUtility.AdjustPanelDepth(mCurContentController.GetGameObject(), mBehavior.GetComponent<UIPanel>().depth, true);
                    }
                    break;
            }

            // Content built as an ActivityBaseContentController is closed through its OnClose; in
            // the card case this replaces the delegate set above with the same method.
            if (mCurContentController != null)
            {
                this.mContentCloseDel = new SystemDelegate.VoidDelegate(mCurContentController.OnClose);
            }
        }

        /// <summary>
        /// Called by progress content when its activity ends: it shows a short tip, closes the
        /// content and broadcasts a request for fresh activity data.
        /// </summary>
        protected void ContentActEndCallBack(int eventId)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("activity_end_tip"), true);
            mCurContentController.OnClose();
            Send();
        }

        /// <summary>
        /// Recomputes a data tab's badge after a reward is taken; the badge stays on while at least
        /// one target of the event can still be received.
        /// </summary>
        protected void GetRewardCallBack(int eventId)
        {
            ActivityEventData mData = ActivityDataManager.instance.GetDataByEventId(eventId);
            if (mTabDic.ContainsKey(eventId))
            {
                mTabDic[eventId].SetNotif(mData.IsAtLeastOneCanReceive());
            }
        }

        private void Send()
        {
            EventNotificationCenter.GetInstance().Broadcast("request_activity_update");
        }

        private void UpdateDataRequest()
        {
            TaskManager.CreateTask(UpdateDataRequestDelay()).Start();
        }

        System.Collections.IEnumerator UpdateDataRequestDelay()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            EventNotificationCenter.GetInstance().Broadcast("request_activity_update");
        }

        /// <summary>
        /// 去掉以前写死的配置
        /// </summary>
        private void SetDiamondCard()
        {
            if (int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("diamond_card_is_open"))== 1 )
            {
                if(SessionManager.GetInstance().IsForQA())
                {
                    return;
                }
                ActivityTabInfo mDataData = new ActivityTabInfo(SUPPER_CARD_ID, IsCardTabNotif());
                ActivityTab mTab = ActivityTab.Create(mDataData, mActivityTabPre, mLeftGrid.gameObject, OnActivityTabClicked);
                mTabDic.Add(mDataData.tabId, mTab);
                mTab.GetGameObject().name = 5 + mTab.GetGameObject().name;
                mTabsToggle.Add(mTab.GetGameObject().GetComponent<UIToggle>());
            }
        }

        /// <summary>
        /// The badge is on when either card type can be received.
        /// </summary>
        private bool IsCardTabNotif()
        {
            if (VipManager.GetInstance().CanReciveCard(CardType.monthCard) || VipManager.GetInstance().CanReciveCard(CardType.finalCard))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 计算当天食物可领取
        /// </summary>
        private bool IsFoodTabNotif()
        {
            // Checks three food ids, skipping any already in mDailyFoodREceiveIds. For each other
            // id, the config holds a JSON pair of hours compared with the network time's hour.
            // Example with the pair [11, 14]: hour 12 passes the first test and hour 16 passes the
            // second, both returning true. Hour 9 fails both, and the loop moves on to the next
            // id.
            for (int i = 296; i < 299; i++)
            {
                if (ActivityDataManager.instance.mDailyFoodREceiveIds.IndexOf(i) < 0)
                {
                    string vKey = string.Format(PpGetFoodItemController.KEY_STRING, i);
                    JsonValue jsonValue = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey(vKey));

                    if (ActivityDataManager.instance.GetNetTimeDate().Hour >= jsonValue.Get(0).GetInt() && ActivityDataManager.instance.GetNetTimeDate().Hour < jsonValue.Get(1).GetInt())
                    {
                        return true;
                    }
                    else if (ActivityDataManager.instance.GetNetTimeDate().Hour >= jsonValue.Get(1).GetInt())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Given to the food panel; recomputes the badge only when the food tab exists.
        /// </summary>
        private void RefreshFoodTab()
        {
            if (mTabDic.ContainsKey(TASK_FOOD_ID))
            {
                mTabDic[TASK_FOOD_ID].SetNotif(IsFoodTabNotif());
            }
        }

        /// <summary>
        /// Given to the card controller; recomputes the badge only when the card tab exists.
        /// </summary>
        private void RefreshCardTab()
        {
            if (mTabDic.ContainsKey(SUPPER_CARD_ID))
            {
                mTabDic[SUPPER_CARD_ID].SetNotif(IsCardTabNotif());
            }
        }

        #region 左侧对象动画
        /// <summary>
        /// Set by OnEnd so that tween completions end the panel; before that, OnObjEnd does
        /// nothing.
        /// </summary>
        private bool isDo = false;
        /// <summary>
        /// Slides the object horizontally by val over 0.4 seconds from its current position, so a
        /// panel at x = 0 with val -409 ends at x = -409; each completion calls OnObjEnd.
        /// </summary>
        private void OnCkObjBegin(GameObject go, float val)
        {
            Vector3 pos  = go.gameObject.transform.localPosition;
            HOTween.To(go.gameObject.transform, 0.4f, new TweenParms().Prop("localPosition", new Vector3(pos.x + val, pos.y, pos.z)).OnComplete(OnObjEnd)).Play();
        }
        private void OnObjEnd()
        {
            if (!isDo)
                return;
            EndObj();
        }
        private void EndObj()
        {
            root_.End();
        }
        /// <summary>
        /// Closing sequence for both close controls: the left half slides left by 409 and the right
        /// half slides right by 1551. isDo is set before either tween can finish, so a completion
        /// ends the root component.
        /// </summary>
        public void OnEnd(GameObject obj)
        {
            OnCkObjBegin(mBehavior.GetCtrl("activityBase_left"), -409f);
            isDo = true;
            OnCkObjBegin(mBehavior.GetCtrl("activityBase_right"), 1551f);
        }

        #endregion

        /// <summary>
        /// Asks the data manager to refresh the entry button for this panel's type, and also
        /// broadcasts a badge for the activity navigation when sign-in has one pending.
        /// </summary>
        private void RefreshEnterNotif()
        {
            ActivityDataManager.instance.RefresnBtn(this.mActivityType);
            if (SignInManager.GetInstance().IsNotif())
            {
                EventNotificationCenter.GetInstance().Broadcast("notif_ui", NavigationId.Activity, true);
            }
        }

        /// <summary>
        /// Refreshes the entry badge and removes the listener that the constructor added, so a
        /// later growth fund event no longer reaches this controller.
        /// </summary>
        public void OnDestroy()
        {
            RefreshEnterNotif();
            EventNotificationCenter.GetInstance().RemoveListener("open_growth_fund_event", OnGoToGrowthFund);
        }
    }
}
