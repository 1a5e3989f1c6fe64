/*
 * Runs the story stage-select panel. The constructor binds widgets, click handlers and
 * notification listeners. RefreshPanel then sets the mode (QY_TYPE or JK_TYPE) and the chapter,
 * rebuilds the chapter strip in the endless list, and loads that chapter's stages. QY_TYPE stages
 * go into a per-chapter node-layout prefab through LoadStorys and LoadLevelItem. JK_TYPE stages go
 * into a grid of difficulty items through LoadModelStorys. The shared fields mType, mCurChapterId
 * and mLastChapterId pick the branch on every refresh. mType stays -1 until RefreshPanel or
 * OpenStoryInfoPage sets it, and WaitFrame falls back to QY_TYPE if neither has run.
 * RefreshBoxState recomputes the star reward box when a chapter is shown, on resume, and after the
 * reward window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    /// <summary>
    /// 故事界面
    /// </summary>
    public class StoryUIController
    {
        /// <summary>
        /// Asset name that Create instantiates to build the panel.
        /// </summary>
        protected const string GUI_PATH = "StoryUIPanel";
        protected const string CHAPTER_TEXT = "story_chapter_{0}";
        protected const string CHAPTER_ALTAS = "story_chapter_altas_{0}";
        protected const string STAR_NUM_PREFIX = "story_star_item_obj_{0}";
        protected const string STAR_PROGRESS_PREFIX = "star_progress_{0}";
        /// <summary>
        /// Joined with the chapter id to name the node-layout prefab, so chapter 4 loads
        /// "StoryNodes4"; STORY_NODE_DEFAULT is loaded instead when that prefab is not found.
        /// </summary>
        protected const string STORY_NODES_PREFIX = "StoryNodes";
        /// <summary>
        /// Stage placeholders inside the layout are found as this prefix plus a number from 1 to 10
        /// taken from the stage id's last digit (see LoadLevelItem).
        /// </summary>
        protected const string STORY_NODE_PREFIX = "story_node_";
        protected const string STORY_NODE_DEFAULT = "StoryNodes1";
        /// <summary>
        /// Small-stage placeholders are found as this prefix plus storyId % 10000; for example,
        /// 120305 gives "story_node_small_305".
        /// </summary>
        protected const string STORY_NODE_SMALL = "story_node_small_";

        /// <summary>
        /// Navigation config ids; CreateFunBtn makes one OpButton per entry, so an empty array adds
        /// no buttons.
        /// </summary>
        private int[] bottomBtn = new int[0];
        /// <summary>
        /// Templates for open and locked stage nodes. They are hidden in the constructor and only
        /// cloned, and SwitchItemGameObject picks among them and the two boss templates.
        /// </summary>
        protected GameObject mPreItemObj;
        protected GameObject mPreGrayItemObj;
        protected GameObject mInfoAnchor;
        protected UILabel mChapterTitle;
        protected UILabel mTrusteeship;
        /// <summary>
        /// Instance of the current chapter's node-layout prefab. ClearItem destroys it, and
        /// LoadStorys replaces it.
        /// </summary>
        protected GameObject mStoryNodesObj;
        protected LSharpBehavior mBehavior;

        /// <summary>
        /// -1 means no mode has been chosen yet; WaitFrame checks this to build a default panel.
        /// </summary>
        protected int mType = -1;

        /// <summary>
        /// One-based chapter currently shown; the chapter strip's zero-based index is this minus 1.
        /// </summary>
        protected int mCurChapterId;
        /// <summary>
        /// Last chapter the player can see. OnRecvoeryUIInBattle compares against it to detect a
        /// newly unlocked chapter, and RefreshLastChapter updates it when a chapter-finish
        /// notification arrives.
        /// </summary>
        protected int mLastChapterId;
        protected int mTotalChapterCount;

        protected StoryUIInfoController infoController;
        protected StoryUIInfoController infoSmallController;
        protected UIComponent mRoot;

        protected GameObject bottomGrid;
        protected GameObject mStarRewardBox;
        protected UILabel mStarText;

        protected const int BOSS_ONE = 1;
        protected const int BOSS_TWO = 2;
        protected const int BOSS_THREE = 3;

        private GameObject mPreBtn;
        private GameObject mNextBtn;

        private GameObject bossGrayItem;

        private GameObject mStorySmallNode;

        private GameObject bossItem;
        private GameObject starBoxObj;
        private GameObject mStoryModel;
        private GameObject mStoryModelItem;


        protected GameObject mTrusteeshipBtn;
        private GameObject mStoryUiSelectPanel;
        private GameObject mStoryUiSelectGrid;
        private GameObject mStoryUiSelectItem;
        private GameObject mStoryUiTexJk;
        private UICenterOnChild uiCenterGrid;
        private UITexture mStoryUiTex;
        /// <summary>
        /// Controllers for the QY_TYPE stage nodes. LoadStorys clears and refills this list in
        /// place, and OpenStoryInfoPage searches it by story id.
        /// </summary>
        private List<StoryUIItemController> mItems = new List<StoryUIItemController>();
        private bool SetIsBack;
        /// <summary>
        /// Glow effect on the star box. It is created only when a reward can be claimed and
        /// destroyed otherwise, and the null check stops a second copy from being stacked.
        /// </summary>
        private GameObject effectObj;
        /// <summary>
        /// Set by OnExitPanel so that a click on the star box during closing opens no reward
        /// window.
        /// </summary>
        private bool isCloseExit;
        /// <summary>
        /// Stage configs of the current chapter; OnRecvoeryUIInBattle nulls it and the next load
        /// fetches it again.
        /// </summary>
        private List<StoryUIConfig> mCurStorys;
        private bool isCreated;
        private bool isFirstCreate = true;

        /// <summary>
        /// Indexed by ShowTip, in line with ISFIRST = 0, ISLAST = 1, COMPLETE = 3 and LEVELLIMIT =
        /// 4; only index 4 is formatted, with mLimitLevel.
        /// </summary>
        protected string[] mTipKey = {"mainTask_first", "mainTask_finally", "please_pass_difficulty", "please_pass_ordinary", "guild_function_condition"};
        private const int EMBATTLE_BTN_ID = 10005;
        protected const int SUCCESS = -1;
        protected const int ISFIRST = 0;
        protected const int ISLAST = 1;
        protected const int COMPLETE = 3;
        protected const int LEVELLIMIT = 4;
        /// <summary>
        /// Value inserted into the LEVELLIMIT tip text by ShowTip.
        /// </summary>
        protected int mLimitLevel = -1;
        /// <summary>
        /// LoadBgEffect pairs these with mBgName: "hs" uses entry 0, "md" and "xd" use entry 1,
        /// "sl1" and "sl2" use entry 2, and "yj" uses entry 3.
        /// </summary>
        protected string[] mBgEffect = { "StoryUIPanel_bj_effect_hs", "StoryUIPanel_bj_effect_d", "StoryUIPanel_bj_effect_lv_sl", "StoryUIPanel_bj_effect_lv_yj" };
        /// <summary>
        /// Difficulty-grid controllers for the current chapter; LoadModelStorys clears and refills
        /// this list in place.
        /// </summary>
        private List<StoryDifficultyItemController> storyDifficulityItems = new List<StoryDifficultyItemController>();
        protected string[] mBgName = { "hs", "md", "xd", "sl1", "sl2", "yj" };
        /// <summary>
        /// LoadLevelItem compares a stage's GetEnemyNum with this value to choose a boss node
        /// template.
        /// </summary>
        protected const int STAR_BOX_COUNT = 3;

        //据点描述Tip数据
        public static Dictionary<int, NavShowTip> showTipChapters = new Dictionary<int, NavShowTip>() {
            { 3, new NavShowTip(3, 10031, "nav_story_desc1", "nav_story_desc2") }
        };

        /// <summary>
        /// Builds the controller around the panel's behaviour. The guide is held as not ready until
        /// RefreshPanel completes. The two notification listeners added here are removed in
        /// OnDestroy. "NextFrame" and "OnResume" are bound on the root UIComponent, keyed by this
        /// behaviour's instance id.
        /// </summary>
        public StoryUIController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // The guide system waits on this panel; RefreshPanel sets it ready again after the
            // content is built.
            GuidePause.SetReady(mBehavior.gameObject, false);
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

            mPreItemObj = mBehavior.GetCtrl("story_node");
            mPreGrayItemObj = mBehavior.GetCtrl("gray_story_node");
            // The templates stay inactive so that only the clones made by the item controllers
            // appear.
            mPreItemObj.SetActive(false);
            mPreGrayItemObj.SetActive(false);

            mInfoAnchor = mBehavior.GetCtrl("info_anchor");
            mChapterTitle = mBehavior.GetLabel("chapter_title");
            mStarRewardBox = mBehavior.GetCtrl("story_box_reward");
            mStarText = mBehavior.GetLabel("story_star_num_label");
            bottomGrid = mBehavior.GetCtrl("story_bottom_grid");
            bossGrayItem = mBehavior.GetCtrl("story_boss_gray_node");
            mStorySmallNode = mBehavior.GetCtrl("story_small_node");
            bossItem = mBehavior.GetCtrl("story_boss_node");
            starBoxObj = mBehavior.GetCtrl("story_star_box_sprite");
            mStoryUiTex = mBehavior.GetTexture("story_ui_tex");


            mTrusteeshipBtn = mBehavior.GetCtrl("battle_Trusteeship_btn");
            mStoryUiSelectPanel = mBehavior.GetCtrl("story_ui_select_panel");
            mStoryUiSelectGrid = mBehavior.GetCtrl("story_ui_select_grid");
            mStoryUiSelectItem = mBehavior.GetCtrl("story_ui_select_item");
            mStoryUiTexJk = mBehavior.GetCtrl("story_ui_tex_jk");
            // The JK frame texture is hidden by default; RefreshPanel turns it on only in JK_TYPE.
            mStoryUiTexJk.SetActive(false);
            mStoryModel = mBehavior.GetCtrl("story_model");
            mStoryModelItem = mBehavior.GetCtrl("story_model_item");

            GameObject storyContainerObj = mBehavior.GetCtrl("storys_container");
            GameObject closeBtn = mBehavior.GetCtrl("close_btn");
            UIEventListener.Get(closeBtn).onClick = OnExitPanel;
            mPreBtn = mBehavior.GetCtrl("pre_btn");
            mNextBtn = mBehavior.GetCtrl("next_btn");
            UIEventListener.Get(mPreBtn).onClick = OnChangeChapter;
            UIEventListener.Get(mNextBtn).onClick = OnChangeChapter;
            GameObject chapterMapBtn = mBehavior.GetCtrl("openStory");
            mTrusteeship = mBehavior.GetLabel("battle_Trusteeship_label");
            mTrusteeship.text = LanguageManager.GetInstance().GetText("trusteeship");
            uiCenterGrid = mBehavior.GetCtrl("story_ui_select_grid").GetComponent<UICenterOnChild>();
            // Centering on a child is kept off, so the chapter strip does not snap on its own.
            uiCenterGrid.enabled = false;
            UIEventListener.Get(chapterMapBtn).onClick = OnNavigator;
            UIEventListener.Get(mStarRewardBox).onClick = OnClickStarBox;
            UIEventListener.Get(mTrusteeshipBtn).onClick = OnClickTrusteeship;
            SetIsBack = false;

            // These two registrations must stay paired with the RemoveListener calls in OnDestroy.
            EventNotificationCenter.GetInstance().AddListener("recovery_ui_in_battle", OnRecvoeryUIInBattle);
            EventNotificationCenter.GetInstance().AddListener<int, bool>("refresh_new_chapter_info", RefreshLastChapter);
            // The main-scene music is forced only when this panel opens outside MainScene.
            if (!(HTSceneManager.GetInstance().IsScene("MainScene")))
            {
                AudioManager.GetInstance().ChangeToMainScenceMusic();
            }

            // If nothing has called RefreshPanel by then, WaitFrame builds the default QY_TYPE
            // panel; on "OnResume", RefreshStarBox re-evaluates the reward box.
            mRoot.AddEventListener("NextFrame", WaitFrame, mBehavior.GetInstanceID().ToString());
            mRoot.AddEventListener("OnResume", RefreshStarBox, mBehavior.GetInstanceID().ToString());

            MainTaskTipController mainTaskTip;
            // The task tip panel is placed one depth above this panel, so it draws over it.
            mainTaskTip = MainTaskTipController.Create(mBehavior.gameObject, 375, false);
            mainTaskTip.gameObject.GetComponent<UIPanel>().depth = mBehavior.GetComponent<UIPanel>().depth + 1;
            // Hidden until RefreshPanel shows it, which happens only for QY_TYPE.
            mTrusteeshipBtn.SetActive(false);
        }

        /// <summary>
        /// Instantiates the panel prefab, takes the controller attached to it, and fills it for the
        /// given mode and chapter, so the caller gets a panel that already has content.
        /// </summary>
        public static StoryUIController Create(int storyType, int chapterId, StoryChapMapController mapController = null)
        {
            GameObject panel = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            StoryUIController storyUIController = BaseBehavior.GetControllerObj<StoryUIController>(panel);
            storyUIController.RefreshPanel(storyType, chapterId);
            return storyUIController;
        }

        /// <summary>
        /// Opens the trusteeship window; the button that triggers this is visible only in QY_TYPE.
        /// </summary>
        private void OnClickTrusteeship(GameObject go)
        {
            Debug.Log("OnClickTrusteeship");
            StartTrusteeshipController.Create();
        }

        /// <summary>
        /// Handles the "refresh_new_chapter_info" notification. The stored last chapter moves only
        /// when the chapter has been finished; other calls are ignored.
        /// </summary>
        private void RefreshLastChapter(int lastChapter, bool isChapterFinish)
        {
            if (isChapterFinish)
            {
                mLastChapterId = lastChapter;
            }
        }

        /// <summary>
        /// Mode and chapter are set first because RefreshCurChapterInfo and
        /// RefreshChapterScrollView both read them. The last visible chapter is read afterwards,
        /// and the guide is marked ready only once everything is built.
        /// </summary>
        public void RefreshPanel(int storyType, int chapterId)
        {
            mType = storyType;
            // The trusteeship button exists only for QY_TYPE.
            mTrusteeshipBtn.SetActive(mType == StoryUIConfig.QY_TYPE);

            mCurChapterId = chapterId;
            RefreshCurChapterInfo();
            RefreshChapterScrollView();
            if (mType == StoryUIConfig.JK_TYPE)
            {
                mStoryUiTexJk.SetActive(true);
            }
            else
            {
                mStoryUiTexJk.SetActive(false);
            }
            mTotalChapterCount = StoryUIManager.GetInstance().GetStoryChapterDataCount();
            // The flag is true for every mode except JK_TYPE.
            mLastChapterId = StoryUIManager.GetInstance().GetLastShowChapterId(mType != StoryUIConfig.JK_TYPE);
            mBehavior.RecordUI(bottomGrid.transform, true);
            // Sets the guide ready that the constructor held back.
            GuidePause.SetReady(mBehavior.gameObject, true);
        }

        /// <summary>
        /// Re-initialises the endless chapter strip with one entry per chapter, has OnInitItem fill
        /// each visible entry, and scrolls to the current chapter.
        /// </summary>
        private void RefreshChapterScrollView()
        {
            endlessList = mBehavior.GetCtrl("scroller_point").GetComponent<UIEndlessList>();
            endlessList.Init(OnInitItem, StoryUIManager.GetInstance().GetStoryChapterDataCount(), mStoryUiSelectItem);
            // The target index is the chapter minus 1, capped at 36. Chapter 5 scrolls to index 4,
            // chapter 36 to 35, and chapter 40 to 36.
            int selectIndex = mCurChapterId < 36 ? mCurChapterId - 1 : 36;
            endlessList.SrcollWithIndex(selectIndex);
        }

        /// <summary>
        /// realIndex is zero-based, so the chapter shown is realIndex + 1; for example, realIndex 2
        /// is chapter 3. An entry is highlighted only for the current chapter. Chapters up to the
        /// last visible one get the tip flag, with hasTip true when HasTipItf finds a claimable
        /// star reward.
        /// </summary>
        private void OnInitItem(GameObject itemObj, int realIndex)
        {
            bool isSelect;
            bool isShowTip = false;
            bool hasTip = false;
            StoryUISelectItemController itemController = BaseBehavior.GetControllerObj<StoryUISelectItemController>(itemObj);
            if ((realIndex) == mCurChapterId - 1)
            {
                itemController.RefreshSelect(true);
                isSelect = true;
            }
            else
            {
                itemController.RefreshSelect(false);
                isSelect = false;
            }
            // Visibility is checked with the flag mType == QY_TYPE.
            if ((realIndex + 1) <= StoryUIManager.GetInstance().GetLastShowChapterId(mType == StoryUIConfig.QY_TYPE))
            {
                isShowTip = true;
                hasTip = HasTipItf((realIndex + 1), mType);

            }
            else
            {
                isShowTip = false;
            }
            itemController.Refresh((realIndex + 1), mType, isSelect, isShowTip, hasTip, this);
        }

        /// <summary>
        /// The parameters hide the fields of the same names, so the chapter and mode come from the
        /// caller. It returns false when the chapter has no config, and otherwise whatever
        /// IsOpenBox reports for that chapter's star reward list in the given mode.
        /// </summary>
        private bool HasTipItf(int mCurChapterId, int mType)
        {
            StoryStarsInfo starInfo = StoryUIManager.GetInstance().GetStoryStarsInfo(mCurChapterId, mType);
            StoryUIChapterConfig chapterConfig = StoryUIManager.GetInstance().GetStoryChapterConfig(mCurChapterId);
            if (chapterConfig == null)
            {
                return false;
            }
            JsonValue starRewardJson = chapterConfig.GetStarRewardJson(mType);
            if (starInfo.IsOpenBox(starRewardJson))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs once per parent. If the grid already has children it returns at once, so repeated
        /// RefreshCurChapterInfo calls do not add duplicate buttons. The grid is repositioned after
        /// the buttons are added.
        /// </summary>
        private void CreateFunBtn(GameObject btnParent)
        {
            if (btnParent.transform.childCount > 0)
                return;
            for (int i = 0; i < bottomBtn.Length; i++)
            {
                NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(bottomBtn[i]);
                OpButton opButton = OpButton.Create(data, btnParent);
                opButton.SetClickResponse(OpButtonToFun);

            }
            btnParent.GetComponent<UIGrid>().Reposition();
        }

        private void OpButtonToFun()
        {

        }
        #region implement System interface
        /// <summary>
        /// Removes the two notification listeners registered in the constructor.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("recovery_ui_in_battle", OnRecvoeryUIInBattle);
            EventNotificationCenter.GetInstance().RemoveListener<int, bool>("refresh_new_chapter_info", RefreshLastChapter);
        }
        #endregion
        /// <summary>
        /// Fallback for a panel that opens without Create: with no mode chosen yet, it shows
        /// QY_TYPE at the last visible chapter. It then marks the guide step done.
        /// </summary>
        private void WaitFrame(GameObject go)
        {
            if (mType == -1)
            {
                RefreshPanel(StoryUIConfig.QY_TYPE, StoryUIManager.GetInstance().GetLastShowChapterId(true));
            }

            mBehavior.gameObject.GetComponent<GuidePause>().IsDone = true;
        }

        /// <summary>
        /// Reads the button's GuideData as "storyId" or "storyId,second". int.Parse throws if the
        /// first field is not a number. Any second field, whatever its value, sets the scroll flag
        /// to false. For example, "1205" opens with the flag true and "1205,0" opens with it false.
        /// The work runs as a coroutine on the behaviour.
        /// </summary>
        public void OnNavigator(GameObject o)
        {
            if (o != null)
            {
                UIButton ui = o.GetComponent<UIButton>();
                if (ui != null && !string.IsNullOrEmpty(ui.GuideData))
                {
                    string[] strSplit = ui.GuideData.Split(',');
                    int storyId = int.Parse(strSplit[0]);
                    //默认第二个参数为 true
                    bool isScrollToStory = strSplit.Length < 2;
                    mBehavior.StartCoroutine(OpenStoryInfoPage(storyId, isScrollToStory));
                }
            }
        }

		/// <summary>
		/// Moves the panel to the chapter of storyId and, when flag is true, opens that stage after
		/// 0.3 seconds. Ids with a non-zero last digit, or ending in 10 or 60, are looked up
		/// directly. Among these, those whose last two digits are 50 or more go to the difficulty
		/// grid: 1205 goes to the stage list, and 1255 and 1260 go to the grid. Other ids, such as
		/// 1200, use the config of storyId + 1 and only show the chapter.
		/// </summary>
		protected IEnumerator OpenStoryInfoPage(int storyId,bool flag)
        {
            mTotalChapterCount = StoryUIManager.GetInstance().GetStoryChapterDataCount();
            mLastChapterId = StoryUIManager.GetInstance().GetLastShowChapterId(mType != StoryUIConfig.JK_TYPE);
            mRoot.ResetEventCache();      //清空事件缓冲区,不然会出现其它事件的缓冲，导致GP失效
            if (storyId % 10 != 0 || storyId % 100 == 10 || storyId % 100 == 60)
            {

                // Reads the counts again here because mType may have been changed by an earlier
                // navigation.
                StoryUIConfig config = StoryUIManager.GetInstance().GetConfig(storyId, true);
                if (config != null)
                {

                    if (storyId % 100 >= 50)
                    {
                        List<StoryDifficultyItemController> DifficulityItems = null;

                        // mType and mCurChapterId must be set before LoadModelStorys, because it
                        // reads both.
                        mType =config.GetStoryType();
                        mTrusteeshipBtn.SetActive(mType == StoryUIConfig.QY_TYPE);
                        mCurChapterId =config.GetChapterId();
                        LoadModelStorys();
                        // The list is read again after the wait. RefreshPanel rebuilds
                        // storyDifficulityItems, so only the current items can match storyId.
                        DifficulityItems = storyDifficulityItems;
                        ShowChapterInfo();

                        mBehavior.RecordUI(bottomGrid.transform, true);
                        // RefreshPanel builds the chapter once more through RefreshCurChapterInfo;
                        // the captured list is the same object, so it holds the newest
                        // controllers.
                        RefreshPanel(mType, mCurChapterId);
                        yield return new WaitForSeconds(0.3f);
                        // With flag false the search is skipped, so the chapter shows without a
                        // stage being opened.
                        if (DifficulityItems != null && flag == true)
                        {
                            foreach (StoryDifficultyItemController item in DifficulityItems)
                            {
                                if (item.GetStoryId() == storyId)
                                {
                                    item.Show(item.GetGameObject());
                                    // yield break ends the coroutine at this point, so the count
                                    // refresh and the GuidePause.IsDone update at its end do not
                                    // run on this path.
                                    yield break;
                                }
                            }
                        }
                    }
                    else
                    {
                        List<StoryUIItemController> items = null;
                        mType = config.GetStoryType();
                        mTrusteeshipBtn.SetActive(mType == StoryUIConfig.QY_TYPE);
                        mCurChapterId =config.GetChapterId();
                        LoadStorys();
                        // LoadStorys clears and refills mItems in place, so this reference also
                        // sees the controllers that RefreshPanel creates below.
                        items = mItems;
                        ShowChapterInfo();


                        mBehavior.RecordUI(bottomGrid.transform, true);
                        RefreshPanel(mType, mCurChapterId);
                        yield return new WaitForSeconds(0.3f);
                        if (items != null && flag == true)
                        {
                            foreach (StoryUIItemController item in items)
                            {
                                if (item.GetStoryId() == storyId)
                                {
                                    // Opens the stage exactly as a tap on its node would.
                                    item.OnClickItem(item.GetGameObject());
                                    yield break;
                                }
                            }

                        }
                    }
                }
                else
                {
                    Debug.Log("<color = red> OpenStoryInfoPage error : storyId + </color>" + storyId);
                }
            }
            else
            {
                // Chapter-level ids take the mode and chapter from the following id's config. No
                // stage is opened on this path.
                StoryUIConfig config = StoryUIManager.GetInstance().GetConfig(storyId + 1, true);
                if (config != null)
                {
                    List<StoryUIItemController> items = null;

                    mType = config.GetStoryType();
                    mTrusteeshipBtn.SetActive(mType == StoryUIConfig.QY_TYPE);
                    mCurChapterId =config.GetChapterId();
                    Transform chapterMap = mBehavior.transform.parent.Find("StoryChapMapPanel");

                    LoadStorys();
                    items = mItems;
                    ShowChapterInfo();
                    mBehavior.RecordUI(bottomGrid.transform, true);
                    RefreshPanel(mType, mCurChapterId);
                }
            }
            // Re-read after navigation, because mType and the chapter may now differ from those at
            // the start.
            mTotalChapterCount = StoryUIManager.GetInstance().GetStoryChapterDataCount();
            mLastChapterId = StoryUIManager.GetInstance().GetLastShowChapterId(mType != StoryUIConfig.JK_TYPE);
            mBehavior.gameObject.GetComponent<GuidePause>().IsDone = true;
        }

        /// <summary>
        /// Shows the localized tip for mTipKey[index]; an index above 4 is out of range. For
        /// LEVELLIMIT the text gets mLimitLevel. If the next chapter (mCurChapterId + 1) has an
        /// entry in showTipChapters, a navigation window opens with that data instead of the weak
        /// tip. For example, chapter 2 looks up key 3.
        /// </summary>
        protected void ShowTip(int index)
        {
            string prev = LanguageManager.GetInstance().GetText(mTipKey[index]);
            if (index == LEVELLIMIT)
            {
                prev = string.Format(prev, mLimitLevel);
                if (showTipChapters.ContainsKey(mCurChapterId + 1))
                {
                    NavGotoController nav = NavGotoController.Create();
                    nav.RefreshData(showTipChapters[mCurChapterId + 1]);
                    return;
                }
            }
            BasicWidgetFactory.GetInstance().CreateWeakTip(prev, true);
        }

        /// <summary>
        /// Runs when the UI comes back after a battle. Only when the visible-chapter count has
        /// grown by exactly one does the panel jump to the new chapter and rebuild the strip; for
        /// example, a stored value of 4 and a new value of 5 moves to chapter 5. In every case the
        /// current chapter's stages are reloaded.
        /// </summary>
        protected void OnRecvoeryUIInBattle()
        {
            //刷新相关UI
            //防止早返回的时候没有赋值从而导致界面被锁定
            GuidePause.SetReady(this.mBehavior.gameObject, false);
            AudioManager.GetInstance().ChangeToMainScenceMusic();
            // Dropped so that the stage list is fetched again with the results of the battle.
            mCurStorys = null;
            int newLastId = StoryUIManager.GetInstance().GetLastShowChapterId(mType == StoryUIConfig.QY_TYPE);
            if ((newLastId - 1) == mLastChapterId)
            {
                mCurChapterId = newLastId;
                RefreshChapterScrollView();
            }
            RefreshCurChapterInfo();
            GuidePause.SetReady(this.mBehavior.gameObject, true);
        }

        /// <summary>
        /// Sets the title from the chapter config: the normal name for QY_TYPE and the difficulty
        /// name for JK_TYPE. For any other mode the title is left unchanged. It then refreshes the
        /// star box for the same chapter.
        /// </summary>
        protected void ShowChapterInfo()
        {
            if (mType == StoryUIConfig.QY_TYPE)
            {
                mChapterTitle.text = StoryUIManager.GetInstance().GetStoryChapterConfig(mCurChapterId).GetChapterName();
            }
            else if (mType == StoryUIConfig.JK_TYPE)
            {
                mChapterTitle.text = StoryUIManager.GetInstance().GetStoryChapterConfig(mCurChapterId).GetChapterNameDif();
            }
            RefreshStarBox(null);
        }

        private void OnClickStarBox(GameObject go)
        {
            // RefreshBoxState is passed as the callback, so the box is re-evaluated after rewards
            // are claimed.
            if (!isCloseExit)
                StoryStarRewardController.Create(mCurChapterId, mType, RefreshBoxState);
        }

        /// <summary>
        /// Sets the star box sprite, animation and glow for the current mode. The box is
        /// "box_can_open" and animated while a reward can be claimed. Otherwise it is "box_opened"
        /// once the star count reaches the last reward threshold, and "box_close" before that. The
        /// label shows stars over the chapter maximum.
        /// </summary>
        private void RefreshBoxState()
        {
            if (mType == StoryUIConfig.QY_TYPE)
            {
                mStarRewardBox.SetActive(true);
                StoryStarsInfo starInfo = StoryUIManager.GetInstance().GetStoryStarsInfo(mCurChapterId, mType);
                StoryUIChapterConfig chapterConfig = StoryUIManager.GetInstance().GetStoryChapterConfig(mCurChapterId);
                if (chapterConfig == null)
                {
                    return;
                }
                // QY_TYPE rewards come from the current chapter's own star reward list.
                JsonValue starRewardJson = chapterConfig.GetStarRewardJson(mType);
                if (starInfo.IsOpenBox(starRewardJson))
                {
                    starBoxObj.GetComponent<UISprite>().spriteName = "box_can_open";
                    starBoxObj.GetComponent<Animation>().Play();
                    // The chapter strip is refreshed so each entry's tip matches the new box
                    // state. endlessList is still null before the first RefreshChapterScrollView,
                    // hence the check.
                    if (endlessList)
                    {
                        endlessList.UpdateItem();
                    }
                    if (effectObj == null)
                    {
                        effectObj = AssetBundleLoad.Instance.CreateGameObject("star_box_effect");
                        WidgetRenderQueueModifier.AddIfNull(effectObj, starBoxObj.GetComponent<UIWidget>(), -2);
                        effectObj.transform.SetParent(mStarRewardBox.transform);
                        effectObj.transform.localPosition = Vector3.zero;
                        effectObj.transform.localScale = Vector3.one;
                    }
                }
                else
                {
                    // The last entry's "num" is treated as the full threshold. With thresholds 5,
                    // 10 and 15, a count of 15 gives box_opened and a count of 12 gives box_close.
                    if (starInfo.GetStarCount() >= starRewardJson.Get(starRewardJson.GetLength() - 1).Get("num").GetInt())
                    {
                        starBoxObj.GetComponent<UISprite>().spriteName = "box_opened";
                    }
                    else
                    {
                        starBoxObj.GetComponent<UISprite>().spriteName = "box_close";
                    }
                    if (endlessList)
                    {
                        endlessList.UpdateItem();
                    }
                    starBoxObj.GetComponent<Animation>().Stop();
                    // Stopping the animation can leave the box tilted, so the rotation is reset.
                    starBoxObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    if (effectObj != null)
                        GameObject.Destroy(effectObj);
                }
                mStarText.text = starInfo.GetStarCount() + "/" + StoryUIManager.GetInstance().GetStoryChapterMaxStarCount();
                StoryUIManager.GetInstance().CheckStarBox();
            }
            else if (mType == StoryUIConfig.JK_TYPE)
            {
                // In JK_TYPE the box widget is hidden, but its sprite, animation and label are
                // still updated below.
                mStarRewardBox.SetActive(false);
                // The star count is taken for the last visible chapter (flag false), not for
                // mCurChapterId.
                int starCount = StoryUIManager.GetInstance().GetStoryDifficulityStarsCount(
                    StoryUIManager.GetInstance().GetLastShowChapterId(false), mType);
                StoryUIChapterConfig chapterConfig = StoryUIManager.GetInstance().GetStoryChapterConfig(mCurChapterId);
                if (chapterConfig == null)
                {
                    return;
                }

                // JK_TYPE thresholds come from the "starRewardInfo" list in a manager-wide config,
                // not from the chapter.
                JsonValue starRewardJson = StoryUIManager.GetInstance().GetSpeedUpRevConvoyRewardTimeMoneyCost().Get("starRewardInfo");
                bool hasData = false;
                // A reward is claimable when any threshold has been reached but not yet fetched.
                // With thresholds 10, 20 and 30, a count of 22, and 10 already fetched, 20 makes
                // hasData true. If 20 has also been fetched, no threshold qualifies and the box
                // stays closed until 30.
                for (int i = 0; i < starRewardJson.GetLength(); i++)
                {
                    int needStarCount = starRewardJson.Get(i).Get("num").GetInt();
                    if ((starCount >= needStarCount) && (!StoryUIManager.GetInstance().GetStoryDifficulityIsFetched(needStarCount)))
                    {
                        hasData = true;
                    }
                }
                if (hasData)
                {
                    starBoxObj.GetComponent<UISprite>().spriteName = "box_can_open";
                    starBoxObj.GetComponent<Animation>().Play();
                    if (effectObj == null)
                    {
                        effectObj = AssetBundleLoad.Instance.CreateGameObject("star_box_effect");
                        WidgetRenderQueueModifier.AddIfNull(effectObj, starBoxObj.GetComponent<UIWidget>(), -2);
                        effectObj.transform.SetParent(mStarRewardBox.transform);
                        effectObj.transform.localPosition = Vector3.zero;
                        effectObj.transform.localScale = Vector3.one;
                    }
                }
                else
                {
                    if (starCount >= starRewardJson.Get(starRewardJson.GetLength() - 1).Get("num").GetInt())
                    {
                        starBoxObj.GetComponent<UISprite>().spriteName = "box_opened";
                    }
                    else
                    {
                        starBoxObj.GetComponent<UISprite>().spriteName = "box_close";
                    }
                    starBoxObj.GetComponent<Animation>().Stop();
                    starBoxObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    if (effectObj != null)
                        GameObject.Destroy(effectObj);
                }
                mStarText.text = starCount + "/" + StoryUIManager.GetInstance().GetStoryChapterMaxStarCount();
                StoryUIManager.GetInstance().CheckDifficultyStarBox();
            }
        }

        /// <summary>
        /// The GameObject parameter only matches the "OnResume" listener signature and is ignored.
        /// </summary>
        public void RefreshStarBox(GameObject go)
        {
            RefreshBoxState();
        }

        /// <summary>
        /// Set in RefreshChapterScrollView; it is null until the first RefreshPanel call.
        /// </summary>
        protected UIEndlessList endlessList;
        /// <summary>
        /// Rebuilds the current chapter. It adds bottom buttons once, updates the title and star
        /// box, and empties the difficulty grid. It then destroys the node layout and loads either
        /// the difficulty grid (JK_TYPE) or a new node layout (every other mode).
        /// </summary>
        protected void RefreshCurChapterInfo()
        {
            CreateFunBtn(bottomGrid.gameObject);
            ShowChapterInfo();
            BJUtility.ClearChild(mStoryModel);
            ClearItem(mType);//把之前所有的小关卡全部清除
            if (mType == StoryUIConfig.JK_TYPE)
            {
                LoadModelStorys();
            }
            else
            {
                LoadStorys();
            }
        }

        /// <summary>
        /// Compares the background name with mBgName and, if the matching effect prefab loads,
        /// places it under the background texture with a render-queue offset of 2. A name that is
        /// not in mBgName adds nothing. Callers clear the texture's children first, so effects do
        /// not pile up across chapters.
        /// </summary>
        private void LoadBgEffect(string bgStr)
        {
            if (bgStr == mBgName[0])
            {
                if (AssetBundleLoad.Instance.LoadObject<GameObject>(mBgEffect[0], ".prefab") != null)
                {
                    GameObject bgEffect = AssetBundleLoad.Instance.CreateGameObject(mBgEffect[0]);
                    NGUIUtility.SetParent(bgEffect, mStoryUiTex.gameObject);
                    WidgetRenderQueueModifier.AddIfNull(bgEffect, mStoryUiTex, 2);
                }
            }
            else if (bgStr == mBgName[1])
            {
                if (AssetBundleLoad.Instance.LoadObject<GameObject>(mBgEffect[1], ".prefab") != null)
                {
                    GameObject bgEffect = AssetBundleLoad.Instance.CreateGameObject(mBgEffect[1]);
                    NGUIUtility.SetParent(bgEffect, mStoryUiTex.gameObject);
                    WidgetRenderQueueModifier.AddIfNull(bgEffect, mStoryUiTex, 2);
                }
            }
            else if (bgStr == mBgName[2])
            {
                if (AssetBundleLoad.Instance.LoadObject<GameObject>(mBgEffect[1], ".prefab") != null)
                {
                    GameObject bgEffect = AssetBundleLoad.Instance.CreateGameObject(mBgEffect[1]);
                    NGUIUtility.SetParent(bgEffect, mStoryUiTex.gameObject);
                    WidgetRenderQueueModifier.AddIfNull(bgEffect, mStoryUiTex, 2);
                }
            }
            else if (bgStr == mBgName[3])
            {
                if (AssetBundleLoad.Instance.LoadObject<GameObject>(mBgEffect[2], ".prefab") != null)
                {
                    GameObject bgEffect = AssetBundleLoad.Instance.CreateGameObject(mBgEffect[2]);
                    NGUIUtility.SetParent(bgEffect, mStoryUiTex.gameObject);
                    WidgetRenderQueueModifier.AddIfNull(bgEffect, mStoryUiTex, 2);
                }
            }
            else if (bgStr == mBgName[4])
            {
                if (AssetBundleLoad.Instance.LoadObject<GameObject>(mBgEffect[2], ".prefab") != null)
                {
                    GameObject bgEffect = AssetBundleLoad.Instance.CreateGameObject(mBgEffect[2]);
                    NGUIUtility.SetParent(bgEffect, mStoryUiTex.gameObject);
                    WidgetRenderQueueModifier.AddIfNull(bgEffect, mStoryUiTex, 2);
                }
            }
            else if (bgStr == mBgName[5])
            {
                if (AssetBundleLoad.Instance.LoadObject<GameObject>(mBgEffect[3], ".prefab") != null)
                {
                    GameObject bgEffect = AssetBundleLoad.Instance.CreateGameObject(mBgEffect[3]);
                    NGUIUtility.SetParent(bgEffect, mStoryUiTex.gameObject);
                    WidgetRenderQueueModifier.AddIfNull(bgEffect, mStoryUiTex, 2);
                }
            }
        }

        /// <summary>
        /// Fills the difficulty grid for the current chapter. It sets the background by mode,
        /// replaces any earlier background effect, then creates one StoryDifficultyItemController
        /// per stage. A stage is open when its id is at most the last unlocked id. In JK_TYPE the
        /// first locked stage is opened too: with last unlocked 1253 and stages 1251 to 1255,
        /// stages up to 1254 are open and 1255 stays locked.
        /// </summary>
        protected void LoadModelStorys()
        {
            bool isOpenFirstLock = true;
            mCurStorys = StoryUIManager.GetInstance().GetSameChapterStorys(mCurChapterId, mType);
            Dictionary<int, StoryUIInfo> infoes = StoryUIManager.GetInstance().GetStoryInfoes(mCurChapterId, mType);
            StoryUIChapterConfig chapterConfig = StoryUIManager.GetInstance().GetStoryChapterConfig(mCurChapterId);
            if (mType == StoryUIConfig.QY_TYPE)
            {
                // A background is set only when the texture loads; otherwise the previous texture
                // stays.
                if (AssetBundleLoad.Instance.LoadObject<Texture>(chapterConfig.GetBg(), ".png") != null)
                {
                    mStoryUiTex.mainTexture = AssetBundleLoad.Instance.LoadObject<Texture>(chapterConfig.GetBg(), ".png");
                }
            }
            else if (mType == StoryUIConfig.JK_TYPE)
            {
                if (AssetBundleLoad.Instance.LoadObject<Texture>(chapterConfig.GetDifficulityBg(), ".png") != null)
                {
                    mStoryUiTex.mainTexture = AssetBundleLoad.Instance.LoadObject<Texture>(chapterConfig.GetDifficulityBg(), ".png");
                }
            }
            // Removes the previous chapter's background effect before LoadBgEffect adds a new one.
            BJUtility.ClearChild(mStoryUiTex.gameObject);
            // The effect is always chosen from the difficulty background name, whatever the mode.
            LoadBgEffect(chapterConfig.GetDifficulityBg());
            BJUtility.ClearChild(mStoryModel);
            storyDifficulityItems.Clear();

            StoryUIInfo info = null;
            int lastStoryId = StoryUIManager.GetInstance().GetLastUnlockStoryId(mType);
            bool isStoryOpen = true;
            foreach (var child in mCurStorys)
            {
                info = null;
                isStoryOpen = child.GetStoryId() <= lastStoryId;
                int storyId = child.GetStoryId();
                StoryUIConfig lastConfig = StoryUIManager.GetInstance().GetLastOpenStoryConfig(mType);
                if (mType == StoryUIConfig.JK_TYPE)
                {
                    if (!isStoryOpen && isOpenFirstLock)
                    {
                        isStoryOpen = true;
                        isOpenFirstLock = false;
                    }
                }
                if (infoes != null && infoes.ContainsKey(storyId))
                {
                    info = infoes[storyId];
                }
                StoryDifficultyItemController itemController = StoryDifficultyItemController.Create(mStoryModel,
                    mStoryModelItem, child, info, isStoryOpen, this);
                // When a last-open config exists, only that stage is selected. Without one, every
                // open stage is passed true.
                if (lastConfig != null)
                {
                    itemController.SetSelect(storyId == lastConfig.GetStoryId());
                }
                else if (lastConfig == null && isStoryOpen)
                {
                    itemController.SetSelect(isStoryOpen);
                }
                storyDifficulityItems.Add(itemController);
            }
            // The grid is laid out again on its next update, after all items exist.
            mStoryModel.GetComponent<UIGrid>().repositionNow = true;
        }

        /// <summary>
        /// Loads the current chapter into a new node layout. It sets the background, empties mItems
        /// in place, instantiates "StoryNodes" plus the chapter id (or the default layout) under
        /// "storys_container", and fills it through LoadLevelItem.
        /// </summary>
        protected void LoadStorys()
        {
            mCurStorys = StoryUIManager.GetInstance().GetSameChapterStorys(mCurChapterId, mType);
            StoryUIChapterConfig chapterConfig = StoryUIManager.GetInstance().GetStoryChapterConfig(mCurChapterId);
            if (mType == StoryUIConfig.QY_TYPE)
            {
                if (AssetBundleLoad.Instance.LoadObject<Texture>(chapterConfig.GetBg(),".png")!=null)
                {
                    mStoryUiTex.mainTexture = AssetBundleLoad.Instance.LoadObject<Texture>(chapterConfig.GetBg(), ".png");
                }
            }
            else if (mType == StoryUIConfig.JK_TYPE)
            {
                if (AssetBundleLoad.Instance.LoadObject<Texture>(chapterConfig.GetDifficulityBg(), ".png") != null)
                {
                    mStoryUiTex.mainTexture = AssetBundleLoad.Instance.LoadObject<Texture>(chapterConfig.GetDifficulityBg(), ".png");
                }
            }
            // Clears the background texture's children; LoadStorys adds no new background effect
            // itself.
            BJUtility.ClearChild(mStoryUiTex.gameObject);
            mItems.Clear();

            Dictionary<int, StoryUIInfo> infoes = StoryUIManager.GetInstance().GetStoryInfoes(mCurChapterId, mType);
            bool isOpenFirstLock = true;

            string prefabName = STORY_NODES_PREFIX + mCurChapterId;
            // Chapter 7 tries "StoryNodes7", and falls back to "StoryNodes1" if that prefab does
            // not load.
            GameObject prefab = AssetBundleLoad.Instance.LoadObject<GameObject>(prefabName, ".prefab");
            if (prefab == null)
            {
                prefab = AssetBundleLoad.Instance.LoadObject<GameObject>(STORY_NODE_DEFAULT, ".prefab");
            }
            GameObject parentObj = mBehavior.GetCtrl("storys_container");
            parentObj = NGUITools.AddChild(parentObj, prefab);

            // The old layout is destroyed before mStoryNodesObj is switched to the new one.
            // Reversing these two steps would destroy the layout just added.
            ClearItem(mType);
            mStoryNodesObj = parentObj;
            // Registers the new layout with the behaviour so that the node controls inside it can
            // be found by name in LoadLevelItem.
            mBehavior.RecordUI(mStoryNodesObj.transform, false);
            LoadLevelItem(mCurStorys, infoes, mItems, mType, isOpenFirstLock);
        }

        /// <summary>
        /// Builds small-stage nodes; a null list adds nothing. For every entry the placeholder
        /// sprite is hidden, but a controller is created only in QY_TYPE, and index counts only
        /// those created. isOpen is always true, and isCanOpen carries whether the stage can be
        /// entered.
        /// </summary>
        protected void LoadLevelSmallItem(List<StoryUISmallConfig> list, Dictionary<int, StoryUIInfo> infoes, List<StoryUISmallItemController> items, bool isOpenFirstLock = true)
        {
            if (list == null)
            {
                return;
            }
            bool isNormalOpen = true;
            int i = 0;

            foreach (StoryUISmallConfig child in list)
            {
                bool isSmallOpen = false;
                int storyId = child.GetStoryId();
                if (StoryUIManager.GetInstance().GetIsSmall())
                {
                    isNormalOpen = true;
                    isOpenFirstLock = false;
                }

                // Rules in order: an id below the open small id can be entered; an id equal to it
                // can be entered when GetIsSmall is true; every id can be entered when the open
                // small id is 130902; otherwise the stage is locked.
                if (storyId < StoryUIManager.GetInstance().GetOpenSmallStoryId())
                {
                    isSmallOpen = true;
                }
                else if (storyId == StoryUIManager.GetInstance().GetOpenSmallStoryId() && StoryUIManager.GetInstance().GetIsSmall())
                {
                    isSmallOpen = true;
                }
                else if (StoryUIManager.GetInstance().GetOpenSmallStoryId() == 130902)
                {
                    isSmallOpen = true;
                }
                else
                {
                    isSmallOpen = false;
                }

                int id = storyId % 10000;
                string nodeName = STORY_NODE_SMALL + id;
                GameObject go = mBehavior.GetCtrl(nodeName);
                go.GetComponent<UISprite>().enabled = false;
                if (mType == StoryUIConfig.QY_TYPE)
                {
                    StoryUISmallItemContent itemContent = new StoryUISmallItemContent();
                    itemContent.parent = go;
                    itemContent.config = child;
                    itemContent.prefab = mStorySmallNode;
                    itemContent.index = i;
                    itemContent.isOpen = isNormalOpen;
                    itemContent.isCanOpen = isSmallOpen;
                    StoryUISmallItemController itemController = StoryUISmallItemController.Create(itemContent);
                    // Selected only for the open small stage, only while GetIsSmall is true, and
                    // only when the open id is past the unlocked id.
                    itemController.SetSelect((storyId == StoryUIManager.GetInstance().GetOpenSmallStoryId())
                        && StoryUIManager.GetInstance().GetIsSmall()
                        && StoryUIManager.GetInstance().GetOpenSmallStoryId() > StoryUIManager.GetInstance().GetUnLockSmallStoryId());
                    itemController.AddClickSmallItemDel(OnClickSmallItem);
                    items.Add(itemController);
                    ++i;
                }
            }
        }

        /// <summary>
        /// Creates one StoryUIItemController per stage config in the chapter layout; a null list
        /// adds nothing. A stage is open when its id is at most the last unlocked id of its type.
        /// In QY_TYPE and JK_TYPE the first locked stage is shown as open as well, so the next
        /// playable stage appears. Other types get neither that rule nor selection.
        /// </summary>
        protected void LoadLevelItem(List<StoryUIConfig> list, Dictionary<int, StoryUIInfo> infoes, List<StoryUIItemController> items, int type, bool isOpenFirstLock = true)
        {
            if (list == null)
            {
                return;
            }

            StoryUIInfo info = null;
            int lastStoryId = StoryUIManager.GetInstance().GetLastUnlockStoryId(type);
            bool isOpen = true;
            int limitLevel = StoryUIManager.GetInstance().GetChapterLimitLevel(mCurChapterId);
            int i = 0;
            foreach (StoryUIConfig child in list)
            {
                info = null;
                int storyId = child.GetStoryId();
                isOpen = storyId <= lastStoryId;

                if (infoes != null && infoes.ContainsKey(storyId))
                {
                    info = infoes[storyId];
                }
                if (type == StoryUIConfig.QY_TYPE)
                {
                    if (!isOpen && isOpenFirstLock)
                    {
                        isOpen = true;
                        isOpenFirstLock = false;
                    }
                }
                else if (type == StoryUIConfig.JK_TYPE)
                {
                    if (!isOpen && isOpenFirstLock)
                    {
                        isOpen = true;
                        isOpenFirstLock = false;
                    }
                }
                // The last digit picks the placeholder, with 0 mapped to 10: 1203 uses
                // "story_node_3" and 1210 uses "story_node_10". Two stages that share a last digit
                // would share a placeholder.
                int id = storyId % 10;
                if (id == 0)
                {
                    id = 10;
                }
                string nodeName = STORY_NODE_PREFIX + id;
                GameObject go = mBehavior.GetCtrl(nodeName);
                go.GetComponent<UISprite>().enabled = false;
                StoryUIItemContent itemContent = new StoryUIItemContent();
                itemContent.parent = go;
                itemContent.config = child;
                // An open stage with STAR_BOX_COUNT enemies uses the boss template, and a locked
                // one uses the grey boss template; see SwitchItemGameObject.
                itemContent.prefab = SwitchItemGameObject(isOpen, itemContent.config.GetEnemyNum() == STAR_BOX_COUNT/*预制体切换*/);
                itemContent.info = info;
                itemContent.index = i;
                itemContent.limitLevel = limitLevel;
                itemContent.type = type;
                itemContent.isOpen = isOpen;
                StoryUIItemController itemController = StoryUIItemController.Create(itemContent);
                StoryUIConfig lastConfig = StoryUIManager.GetInstance().GetLastOpenStoryConfig(type);
                if (type == StoryUIConfig.QY_TYPE)
                {
                    // In both modes a stage is selected only when a last-open config exists for
                    // the type.
                    itemController.SetSelect(lastConfig != null && storyId == lastConfig.GetStoryId());
                }
                if (type == StoryUIConfig.JK_TYPE)
                {
                    itemController.SetSelect(lastConfig != null && storyId == lastConfig.GetStoryId());
                }
                // Taps go to OnClickItem, which opens the stage info window.
                itemController.AddClickItemDel(OnClickItem);
                items.Add(itemController);
                ++i;
            }
        }

        /// <summary>
        /// Picks the template by two flags: open boss gives bossItem, open normal gives
        /// mPreItemObj, locked boss gives bossGrayItem, and locked normal gives mPreGrayItemObj.
        /// </summary>
        private GameObject SwitchItemGameObject(bool isOpen, bool isBoss)
        {
            if (isOpen && isBoss)
            {
                return bossItem;
            }
            else if (isOpen && !isBoss)
            {
                return mPreItemObj;
            }
            else if (!isOpen && isBoss)
            {
                return bossGrayItem;
            }
            else
            {
                return mPreGrayItemObj;
            }
        }

        /// <summary>
        /// Destroys the current node layout; the type argument is not read. Unity's Destroy takes
        /// effect at the end of the frame, so the object still exists for the rest of the current
        /// frame.
        /// </summary>
        protected void ClearItem(int type)
        {
            if (mStoryNodesObj != null)
            {
                GameObject.Destroy(mStoryNodesObj);
            }
        }

        protected void OnClickSmallItem(GameObject obj)
        {
        }

        /// <summary>
        /// Opens a new stage info window under mInfoAnchor for the tapped node's config and save
        /// info. The mode passed is always QY_TYPE, and infoController is overwritten on each tap.
        /// </summary>
        protected void OnClickItem(GameObject obj)
        {
            StoryUIItemController itemController = BaseBehavior.GetControllerObj<StoryUIItemController>(obj);
            StoryUIConfig config = itemController.GetConfig();
            StoryUIInfo info = itemController.GetInfo();
            infoController = StoryUIInfoController.Crate(mInfoAnchor);
            infoController.SetActive(true);
            infoController.Init(StoryUIConfig.QY_TYPE,config, info);
        }



        /// <summary>
        /// Opens the info window for a difficulty stage only when its chapter is unlocked in
        /// QY_TYPE; story 151 passes this check in every case. Otherwise the "please_pass_ordinary"
        /// weak tip is shown.
        /// </summary>
        public void OnClickModelItem(StoryDifficultyItemController controller)
        {
            bool isUnLockChapter = StoryUIManager.GetInstance().HasUnlockChapter(controller.GetConfig().GetChapterId(), StoryUIConfig.QY_TYPE, true);
            if (controller.GetConfig().GetStoryId() == 151)
            {
                isUnLockChapter = true;
            }
            if (isUnLockChapter)
            {
                StoryUIConfig config = controller.GetConfig();
                StoryUIInfo info = controller.GetInfo();
                infoController = StoryUIInfoController.Crate(mInfoAnchor);
                infoController.SetActive(true);
                infoController.Init(StoryUIConfig.QY_TYPE, config, info);
            }
            else
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("please_pass_ordinary"), true);
            }

        }

        public void OnChangeChapter(GameObject o)
        {
        }
        private void OnMoveProp(bool pre)
        {
            if (pre)
            {
                UIMoveToItemAction action = mStoryUiSelectPanel.GetComponent<UIMoveToItemAction>();
                int curIndex = (int)(Mathf.Abs(mStoryUiSelectPanel.transform.localPosition.x) / action.itemSize);
                action.MoveToIndex(curIndex);
            }
            else
            {
                UIMoveToItemAction action = mStoryUiSelectPanel.GetComponent<UIScrollView>().GetComponent<UIMoveToItemAction>();
                int curIndex = (int)(Mathf.Abs(mStoryUiSelectPanel.GetComponent<UIScrollView>().transform.localPosition.x) / action.itemSize);
                action.MoveToIndex(curIndex + 2);
            }
        }

        /// <summary>
        /// Called from a chapter-strip entry, which receives this controller in OnInitItem. It
        /// refreshes the strip's entries, switches to the chosen chapter and rebuilds its stages.
        /// RefreshChapterScrollView is not called, so the strip does not scroll.
        /// </summary>
        public void OnChangeChapterSelect(int ChapterId)
        {
            endlessList.UpdateItem();
            mCurChapterId = ChapterId;
            if (mCurChapterId <= StoryUIManager.GetInstance().GetStoryChapterDataCount() - 5 && mCurChapterId >= 5)
            {
                uiCenterGrid.enabled = false;
            }
            else
            {
                uiCenterGrid.enabled = false;
            }
            RefreshCurChapterInfo();
        }
        /// <summary>
        /// Marks the panel as closing, which blocks the star reward window, then ends the root UI
        /// component.
        /// </summary>
        public void OnExitPanel(GameObject go)
        {
            isCloseExit = true;
            mRoot.End();
        }
    }
}
