/*
 * Builds the story chapter map panel: a 3D map from MapCameraHandler whose nodes show unlock
 * state, boss and stars, plus normal and difficulty tabs and a row of bottom buttons. The
 * constructor binds widgets, hides other panels, subscribes to EventNotificationCenter events and
 * calls Init. OnDestroy removes those same subscriptions and is reached from the close button or
 * the DestroyImpl event. InitMapByType stores the story type in _type, fills every node and
 * focuses one; OnForcusNodeComplete may then open that chapter through OnClickNode. Access to the
 * difficulty tab is kept in mEnough, which is filled by a callback passed with a broadcast.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Base
{
    /// <summary>
    /// 公用的三维世界地图界面
    /// </summary>
    public class StoryChapMapController
    {
        //公用预设
        private const string GUI_PATH = "StoryChapMapPanel";
        //模型预设
        protected const string MAP_OBJ = "3d_map_obj";
        //底部功能按钮
        private int[] bottomBtn = new int[] { 10004, 10039, 10005 };

        //偶像
        private const int EIDOLON_BTN_ID = 10004;
        //任务
        private const int ACHIEVE_BTN_ID = 10039;
        //编队
        private const int EMBATTLE_BTN_ID = 10005;
        /// <summary>
        /// Icon key given in CreateFunBtn to the button whose id is ACHIEVE_BTN_ID.
        /// </summary>
        private const string TASK_BTN_SPECIAL_ID = "10039_opbtn";
        /// <summary>
        /// Navigation path id sent with the difficulty check broadcast in CanGoToDifficul.
        /// </summary>
        private const int DIFFICULTY_PATH_ID = 10031;

        //多语言文本
        protected BJLanguageTextPair _normalText;
        protected BJLanguageTextPair _difficultyText;
        protected BJLanguageTextPair _titleText;
        protected UILabel _unSelectNormalLab;
        protected UILabel _unSelectDifficultyLab;
        protected UIToggle[] _tabs = new UIToggle[2];

        //挂载OP按钮
        protected GameObject bottomGrid;
        //进入脚本
        protected LSharpBehavior _behavior;
        //根节点
        protected UIComponent _root;
        //星际引导
        protected GameObject _navigator;
        /// <summary>
        /// Lock overlay on the difficulty tab; it is hidden once mEnough is true.
        /// </summary>
        protected GameObject difficultyLock;
        //奇异点界面节点
        protected GameObject bottomObj, upObj;
        /// <summary>
        /// Award tips for the normal (type 1) and difficulty (type 2) star boxes, toggled by
        /// RefreshStarBoxNotif.
        /// </summary>
        protected GameObject normalNotif;
        protected GameObject diffculNotif;

        //地图
        public MapCameraHandler _mapHandler;
        //自动打开章节
        protected bool autoOpenChapter = false;
        //聚焦章节
        protected int forcusChapterId;
        //难度高亮
        protected int _type = -1;
        /// <summary>
        /// Starts true. SetMapUIState flips it on every call, and the current value decides whether
        /// the top and bottom bars tween out or back in.
        /// </summary>
        private bool isPlay = true;
        /// <summary>
        /// Result of the latest difficulty check; it is written only by SetIsCanToDifficulty.
        /// </summary>
        protected bool mEnough;

        /// <summary>
        /// Node highlighted as the current chapter. InitMapByType sets it when a node matches the
        /// last shown chapter, and SetCurrentChapter moves it.
        /// </summary>
        private MapNodeHandler currentHandlers;
        /// <summary>
        /// Chapter panel opened by OnClickNode, kept so that OnOpenDifficulChapter can exit it
        /// before opening another.
        /// </summary>
        private StoryUIController uiController;

        /// <summary>
        /// The event listeners subscribed here are the same set that OnDestroy removes, so any new
        /// subscription needs a matching removal there. CanGoToDifficul runs before Init so that
        /// InitCanGoDifficulty sees an updated mEnough.
        /// </summary>
        public StoryChapMapController(LSharpBehavior behavior)
        {
            _behavior = behavior;
            _root = _behavior.gameObject.GetComponent<UIComponent>();
            _titleText = _behavior.GetTextPair("ChapterPanel_title");
            _titleText.Refresh();
            //toggel节点
            _tabs[0] = _behavior.GetCheck("normal_toggle");
            _tabs[1] = _behavior.GetCheck("difficulty_toggle");
            //多语言节点
            _normalText = _behavior.GetTextPair("storyUI_normal_btn_label");
            _difficultyText = _behavior.GetTextPair("storyUI_difficulty_btn_label");
            _unSelectNormalLab = _behavior.GetLabel("storyUI_normal_unbtn_label");
            _unSelectDifficultyLab = _behavior.GetLabel("storyUI_difficulty_unbtn_label");
            bottomGrid = _behavior.GetCtrl("story_bottom_btn_grid");
            bottomObj = _behavior.GetCtrl("story_map_bottom_obj");
            upObj = _behavior.GetCtrl("story_map_up_obj");
            normalNotif = _behavior.GetCtrl("normal_box_award_tip");
            diffculNotif = _behavior.GetCtrl("difficult_box_award_tip");
            
            _normalText.Refresh();
            _difficultyText.Refresh();
            // The unselected labels copy the localized text so both states of each tab read the
            // same.
            _unSelectNormalLab.text = _normalText.label.text;
            _unSelectDifficultyLab.text = _difficultyText.label.text;
            //关闭按钮
            var storyChapMapClose_btn = _behavior.GetCtrl("storyChapMap_close_btn");
            UIEventListener.Get(storyChapMapClose_btn).onClick = OnClose;

            //新手引导节点
            _navigator = _behavior.GetCtrl("guideChapter");
            UIEventListener.Get(_navigator).onClick = OnNavigator;
            //临时引导节点
            storyChapMapClose_btn = _behavior.GetCtrl("openChapter");
            UIEventListener.Get(storyChapMapClose_btn).onClick = OnOpenChapter;

            //检查星数是否达到要求
            difficultyLock = _behavior.GetCtrl("story_difficult_can_not_go");

            //toggle按钮触发开启地图的关卡
            UIEventListener.Get(_tabs[0].gameObject).onClick = OnChangeStoryType;
            UIEventListener.Get(_tabs[1].gameObject).onClick = OnChangeStoryType;

            //跳转难度章节按钮
            CanGoToDifficul();
            GameObject openDifficul = _behavior.GetCtrl("open_difficul");
            UIEventListener.Get(openDifficul).onClick = OnOpenDifficulChapter;

            // Hides all other panels and masks while the map is open; OnClose undoes this and
            // ResumePanel repeats it.
            UIManager.GetInstance().EnbaleAllPanelActive(false, _root);
            UIManager.GetInstance().EnableAllMaskPanel(false);

            _root.AddEventListener("DestroyImpl", DestoryPanel, _behavior.GetInstanceID().ToString());
            //在章节信息发生改变时更新地图
            EventNotificationCenter.GetInstance().AddListener<int, bool>("refresh_new_chapter_info", RefreshNewChapter);
            //在更新难度场景信息时
            EventNotificationCenter.GetInstance().AddListener("story_map_info_refresh", RefreshDifficulTab);
            EventNotificationCenter.GetInstance().AddListener("story_map_info_refresh_ok", RefreshDifficulTabOk);
            EventNotificationCenter.GetInstance().AddListener("guide_all_end_event", SetMapTouchEnable);

            EventNotificationCenter.GetInstance().AddListener("back_refresh_panel", ExitPanelImpl);

            Init();
        }

        /// <summary>
        /// Loads the panel prefab and returns the controller attached to it; all setup happens in
        /// the constructor.
        /// </summary>
        public static StoryChapMapController Create()
        {
            AssetBundleLoad instance = AssetBundleLoad.Instance;
            GameObject panelObj = instance.CreateGameObject(GUI_PATH);
            return BaseBehavior.GetControllerObj<StoryChapMapController>(panelObj);
        }

        /// <summary>
        /// Runs once, from the constructor. RenderSettings.fog is a global render setting, so
        /// switching it off here affects everything rendered afterwards until it is set again.
        /// </summary>
        protected void Init()
        {
            Init3DMap();
            _root.AddEventListener("OnResume", ResumePanel, _behavior.GetInstanceID().ToString());
            CreateFunBtn(bottomGrid);
            InitCanGoDifficulty();
            RefreshStarBoxNotif(1);
            RefreshStarBoxNotif(2);
            _behavior.RecordUI(bottomGrid.transform, true);
            leftTipCtrl = MainTaskTipController.Create(_behavior.gameObject, 375f, false);
            _behavior.gameObject.GetComponent<GuidePause>().IsDone = true;

            RenderSettings.fog = false;
            EventNotificationCenter.GetInstance().Broadcast("eidolon_info_click_created_prefab");
        }

        /// <summary>
        /// Handler for the guide-end event. It re-enables map touch only when this panel is the top
        /// UI component, and the name is also compared with a "(Clone)" suffix because Unity
        /// appends that suffix to instantiated objects.
        /// </summary>
        private void SetMapTouchEnable()
        {
            if (_mapHandler != null)
            {
                if (UIManager.GetInstance().PeakUIComponent().gameObject.name == GUI_PATH
                    || UIManager.GetInstance().PeakUIComponent().gameObject.name == GUI_PATH + "(Clone)")
                {
                    _mapHandler.SetEnbaleTouch(true);
                }
            }
        }

        /// <summary>
        /// Type 1 drives the normal tip and type 2 the difficulty tip; any other value changes
        /// nothing.
        /// </summary>
        public void RefreshStarBoxNotif(int type)
        {
            if (type == 1)
                normalNotif.SetActive(StoryUIManager.GetInstance().CheckStarBoxByType(type));
            else if (type == 2)
                diffculNotif.SetActive(StoryUIManager.GetInstance().CheckStarBoxByType(type));
        }

        /// <summary>
        /// When the grid already holds buttons, only the appear animation is replayed, so repeated
        /// calls do not add duplicates. Otherwise one OpButton is built for each id in bottomBtn
        /// from its navigation config, and all of them share the OpButtonToFun click response.
        /// </summary>
        public void CreateFunBtn(GameObject btnParent)
        {
            if (btnParent.transform.childCount > 0)
            {
                _behavior.StartCoroutine(ShowOpbtns(btnParent));
                return;
            }
            for (int i = 0; i < bottomBtn.Length; i++)
            {
                NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(bottomBtn[i]);
                OpButton tmpController = OpButton.Create(data, btnParent);
                tmpController.SetClickResponse(OpButtonToFun);
                if (bottomBtn[i] == ACHIEVE_BTN_ID)
                {
                    tmpController.SetSpecialIcon(TASK_BTN_SPECIAL_ID);
                }
            }
            btnParent.GetComponent<UIGrid>().Reposition();
            _behavior.StartCoroutine(ShowOpbtns(btnParent));
        }

        /// <summary>
        /// Waits one frame, hides every child, then shows the children one by one 0.07 seconds
        /// apart; with three buttons the last appears about 0.14 seconds after the first. Children
        /// are copied into an array first so that the second loop works on a fixed set.
        /// </summary>
        IEnumerator ShowOpbtns(GameObject btnParent)
        {
            yield return 0;
            var children = new GameObject[btnParent.transform.childCount];
            for (int i = 0; i < btnParent.transform.childCount; i++)
            {
                children[i] = btnParent.transform.GetChild(i).gameObject;
                btnParent.transform.GetChild(i).gameObject.SetActive(false);
            }
            foreach (var go in children)
            {
                go.SetActive(true);
                yield return new WaitForSeconds(0.07f);
            }
        }

        /// <summary>
        /// Unlocks the difficulty tab by hiding the lock and re-enabling the toggle that
        /// InitCanGoDifficulty disabled.
        /// </summary>
        private void RefreshDifficulTabOk()
        {
            if (difficultyLock != null)
            {
                difficultyLock.SetActive(false);
            }
            if (_tabs[1] != null)
            {
                UIToggle difficulToggle = _tabs[1].gameObject.GetComponent<UIToggle>();
                difficulToggle.enabled = true;
            }
        }

        /// <summary>
        /// Re-runs the check and unlocks only if it passed. mEnough is read right after the
        /// broadcast, so it reflects this check only if the callback runs during Broadcast.
        /// </summary>
        private void RefreshDifficulTab()
        {
            CanGoToDifficul();
            if (mEnough)
            {
                RefreshDifficulTabOk();
            }
        }

        /// <summary>
        /// When the check has not passed, the toggle component is disabled and its "select" child
        /// hidden, while the lock overlay stays visible.
        /// </summary>
        private void InitCanGoDifficulty()
        {
            if (mEnough)
            {
                difficultyLock.SetActive(false);
            }
            else
            {
                UIToggle difficulToggle = _tabs[1].gameObject.GetComponent<UIToggle>();
                difficulToggle.enabled = false;
                _tabs[1].gameObject.transform.Find("select").gameObject.SetActive(false);
            }
        }

        private void OpButtonToFun()
        {
        }

        //初始化界面重构3d模型
        public void Init3DMap()
        {
            // The callbacks are set before RefreshChapItem because that call asks the map to focus
            // a node, and the completion is reported to OnForcusNodeComplete.
            _mapHandler = MapCameraHandler.Create(null);

            _mapHandler.SetFCompletCallback(OnForcusNodeComplete);
            _mapHandler.SetClickNodeCallback(OnClickNode);
            RefreshChapItem(null);
        }

        /// <summary>
        /// A _type of -1 means no type has been chosen yet, so the first build uses the normal
        /// story type; later calls rebuild the current type.
        /// </summary>
        protected void RefreshChapItem(GameObject go)
        {
            if (_type == -1)
                InitMapByType(StoryUIManager.STORY_TYPE_NORMAL);
            else
                InitMapByType(_type);
        }

        /// <summary>
        /// The highlighted node's background is reset first. It is restored when the clicked tab is
        /// already the active type, or, for the difficulty tab, when the check fails. Switching
        /// type rebuilds the map through InitMapByType instead, and the difficulty branch rebuilds
        /// only when starting from the normal type.
        /// </summary>
        public void OnChangeStoryType(GameObject o)
        {
            currentHandlers.SetStarBgSprtie("story_chpter_normal");
            if (o.Equals(_tabs[0].gameObject))
            {
                if (_type != StoryUIManager.STORY_TYPE_NORMAL)
                {
                    InitMapByType(StoryUIManager.STORY_TYPE_NORMAL);
                }
                else
                {
                    currentHandlers.SetStarBgSprtie("story_chpter_current");
                }
            }
            else if (o.Equals(_tabs[1].gameObject))
            {
                CanGoToDifficul(true);
                if (!mEnough)
                {
                    currentHandlers.SetStarBgSprtie("story_chpter_current");
                    return;
                }
                else if (_type == StoryUIManager.STORY_TYPE_NORMAL)
                {
                    InitMapByType(StoryUIManager.STORY_TYPE_CHALLENGE);
                }
                else
                {
                    currentHandlers.SetStarBgSprtie("story_chpter_current");
                }
            }
        }

        /// <summary>
        /// The toggle value is set before forwarding, so the tab looks selected even when this is
        /// called from code rather than a click.
        /// </summary>
        public void OnChangeStoryType(bool isNormal)
        {
            if (isNormal)
            {
                _tabs[0].value = true;
                OnChangeStoryType(_tabs[0].gameObject);
            }
            else
            {
                _tabs[1].value = true;
                OnChangeStoryType(_tabs[1].gameObject);
            }
        }

        /// <summary>
        /// Asks through the event centre whether DIFFICULTY_PATH_ID is reached, passing
        /// SetIsCanToDifficulty as the callback that writes mEnough. If nothing invokes the
        /// callback, mEnough keeps its previous value.
        /// </summary>
        private void CanGoToDifficul(bool isTip = false)
        {
            EventNotificationCenter.GetInstance().Broadcast<int, bool, SystemDelegate.BoolDelegate>(
                "NavigationDataStoryEnoughEvent",
                DIFFICULTY_PATH_ID,
                isTip,
                SetIsCanToDifficulty);
        }

        private void SetIsCanToDifficulty(bool isEnough)
        {
            mEnough = isEnough;
        }

        /// <summary>
        /// Rebuilds every map node for one story type. Chapter ids are one-based, while nodeHandles
        /// and StartLoadModel use zero-based indexes, so chapter 3 loads at index 2. A forcusId of
        /// -1 moves focus to the last shown chapter; any other value leaves forcusChapterId as the
        /// caller set it beforehand, because the parameter itself is not stored.
        /// </summary>
        protected void InitMapByType(int type, int forcusId = -1, bool isForcus = true)
        {
            _type = type;
            StoryUIManager chapterManager = StoryUIManager.GetInstance();
            //当前最后显示的章节Id
            int lastShowChapterId = chapterManager.GetLastShowChapterId(_type != StoryUIManager.STORY_TYPE_CHALLENGE);
            //每一关最大星数
            int maxStarCount = chapterManager.GetStoryChapterMaxStarCount();
            if (_mapHandler != null)
            {
                MapNodeHandler[] handlers = _mapHandler.nodeHandles;
                for (int index = 0; index < handlers.Length; index++)
                {
                    MapNodeHandler handler = handlers[index];
                    if (handler != null)
                    {
                        // A node's index is its chapter id.
                        int chapterId = handler.index;
                        int starNum;
                        int bossId;
                        StoryUIChapterConfig config = chapterManager.GetStoryChapterConfig(chapterId);
                        bossId = config.GetBossId(type);
                        StoryStarsInfo info = chapterManager.GetStoryStarsInfo(chapterId, type);
                        bool isCanOpenBox = false;
                        if (info == null)
                        {
                            starNum = 0;
                        }
                        else
                        {
                            // Box availability is checked against the star reward of _type, which
                            // equals type at this point.
                            isCanOpenBox = info.IsOpenBox(config.GetStarRewardJson(_type));
                            starNum = info.GetStarCount();
                        }
                        // For example, 7 of 9 stars gives "7/9", and all 9 give "Max".
                        string starstr = starNum + "/" + maxStarCount;
                        if (starNum == maxStarCount)
                        {
                            starstr = "Max";
                        }
                        if (config != null)
                        {
                            if (lastShowChapterId == chapterId)
                            {
                                currentHandlers = handler;
                            }
                            // Chapters up to the last shown one are unlocked, and only the last
                            // shown one is marked as current.
                            handler.SetNodeData(chapterId <= lastShowChapterId, bossId, starstr, lastShowChapterId == chapterId, isCanOpenBox);
                        }
                    }
                }
                if (forcusId == -1)
                    forcusChapterId = lastShowChapterId;
                _mapHandler.StartLoadModel(forcusChapterId - 1);
                if (isForcus)
                    _mapHandler.Forcuse(forcusChapterId, false);
            }
        }

        /// <summary>
        /// index is a chapter id, so its node sits at index - 1. The old highlight is cleared
        /// before the new one is set.
        /// </summary>
        private void SetCurrentChapter(int index)
        {
            //将除最后一个节点的高亮关闭
            MapNodeHandler[] handlers = _mapHandler.nodeHandles;
            currentHandlers.SetStarBgSprtie("story_chpter_normal");
            handlers[index-1].SetStarBgSprtie("story_chpter_current");
            currentHandlers = handlers[index-1];
        }

        /// <summary>
        /// Handles refresh_new_chapter_info. A finished chapter has its node rewritten and
        /// highlighted, after which the preceding chapter's star label is refreshed; otherwise only
        /// the given chapter's star label is refreshed. For example, finishing chapter 4 rewrites
        /// handlers[3], makes it current, then refreshes handlers[2]; finishing chapter 1 refreshes
        /// chapter 1 itself.
        /// </summary>
        public void RefreshNewChapter(int chapterId, bool isChapterFinish)
        {
            StoryUIManager chapterManager = StoryUIManager.GetInstance();
            if (_mapHandler == null)
                Init3DMap();
            MapNodeHandler[] handlers = _mapHandler.nodeHandles;

            int maxStarCount = chapterManager.GetStoryChapterMaxStarCount();
            int lastShowIndex = chapterManager.GetLastShowChapterId(_type != StoryUIManager.STORY_TYPE_CHALLENGE);
            StoryUIChapterConfig config = chapterManager.GetStoryChapterConfig(chapterId);
            if (isChapterFinish)
            {
                StoryStarsInfo info = chapterManager.GetStoryStarsInfo(chapterId, _type);
                int starNum = 0;
                if (info != null)
                {
                    starNum = info.GetStarCount();
                }
                if (config != null)
                {
                    // Here the unlock test compares chapterId - 1 with the last shown id, and the
                    // star text always uses the "n/max" form.
                    handlers[chapterId-1].SetNodeData(chapterId - 1 <= lastShowIndex, config.GetBossId(_type), starNum + "/" + maxStarCount, lastShowIndex == chapterId, false);
                    SetCurrentChapter(chapterId);
                }
                if (chapterId > 1)
                    chapterId--;
            }
            StoryStarsInfo newStarInfo = chapterManager.GetStoryStarsInfo(chapterId, _type);
            int newStarNum = newStarInfo != null ? newStarInfo.GetStarCount() : 0;
            string newStarCount = newStarNum + "/" + maxStarCount;
            if (newStarNum == maxStarCount)
            {
                newStarCount = "Max";
            }
            // The same "Max" rule as in InitMapByType applies when every star is earned.
            handlers[chapterId - 1].RefreshStarLabel(newStarCount);
        }

        /// <summary>
        /// Handler for back_refresh_panel, which closes the panel at once.
        /// </summary>
        private void ExitPanelImpl()
        {
            Debug.Log("close now");
            _root.CloseImmediately(false);
        }

        /// <summary>
        /// Undoes the panel hiding done in the constructor, removes the map and the subscriptions,
        /// then ends the root component.
        /// </summary>
        public void OnClose(GameObject obj)
        {
            UIManager.GetInstance().EnbaleAllPanelActive(true, null);
            UIManager.GetInstance().EnableAllMaskPanel(true);
            OnDestroy();
            _root.End();
        }

        /// <summary>
        /// Reached through the root's DestroyImpl event, so subscriptions are removed even when the
        /// panel is destroyed without OnClose.
        /// </summary>
        public void DestoryPanel(GameObject obj)
        {
            OnDestroy();
        }

        /// <summary>
        /// Destroys the map and removes every EventNotificationCenter subscription the constructor
        /// added; the root's OnResume and DestroyImpl listeners are left in place.
        /// </summary>
        public void OnDestroy()
        {
            if (_mapHandler != null)
            {
                _mapHandler.Destory();
            }

            EventNotificationCenter.GetInstance().RemoveListener<int, bool>("refresh_new_chapter_info", RefreshNewChapter);
            //在更新难度场景信息时
            EventNotificationCenter.GetInstance().RemoveListener("story_map_info_refresh", RefreshDifficulTab);
            EventNotificationCenter.GetInstance().RemoveListener("story_map_info_refresh_ok", RefreshDifficulTabOk);

            EventNotificationCenter.GetInstance().RemoveListener("guide_all_end_event", SetMapTouchEnable);
            EventNotificationCenter.GetInstance().RemoveListener("back_refresh_panel", ExitPanelImpl);
        }

        /// <summary>
        /// Guide data is a comma-separated string whose first field is a story config id. A single
        /// field means the chapter opens automatically once focusing completes, and a second field
        /// means focus only; int.Parse throws if the first field is not an integer. _type is taken
        /// from the config, so the map is rebuilt for that story type.
        /// </summary>
        protected void OnOpenChapter(GameObject o)
        {
            if (o != null)
            {
                UIButton ui = o.GetComponent<UIButton>();
                if (ui != null && !String.IsNullOrEmpty(ui.GuideData))
                {
                    string[] data = ui.GuideData.Split(new[] { ',' });
                    int id = int.Parse(data[0]);
                    StoryUIConfig summary = StoryUIManager.GetInstance().GetConfig(id, true);
                    if (summary != null)
                    {
                        forcusChapterId = summary.GetChapterId();
                        bool autoOpen = data.Length < 2;
                        _type = summary.GetStoryType();

                        autoOpenChapter = autoOpen;
                        OpenChapter(forcusChapterId, autoOpen);
                    }
                }
            }
        }

        /// <summary>
        /// forcusChapterId must already hold chapterId, because InitMapByType focuses on the field
        /// rather than on the argument.
        /// </summary>
        protected void OpenChapter(int chapterId, bool flag, bool isForcus = true)
        {
            InitMapByType(_type, chapterId, isForcus);
            autoOpenChapter = flag;
        }

        /// <summary>
        /// Uses the same parsing as OnOpenChapter, but clears the guide data after reading it, so
        /// the next click takes the else branch and opens the focused chapter directly. Focusing is
        /// skipped inside OpenChapter and requested explicitly afterwards.
        /// </summary>
        protected void OnNavigator(GameObject o)
        {
            if (o != null)
            {
                UIButton ui = o.GetComponent<UIButton>();
                if (ui != null && !String.IsNullOrEmpty(ui.GuideData))
                {
                    string[] data = ui.GuideData.Split(new[] { ',' });
                    ui.GuideData = String.Empty;
                    int id = int.Parse(data[0]);
                    StoryUIConfig summary = StoryUIManager.GetInstance().GetConfig(id, true);
                    if (summary != null)
                    {
                        forcusChapterId = summary.GetChapterId();
                        bool autoOpen = data.Length < 2;
                        _type = summary.GetStoryType();

                        autoOpenChapter = autoOpen;
                        OpenChapter(forcusChapterId, autoOpen, false);
                        _mapHandler.Forcuse(forcusChapterId, false);
                    }
                }
                else
                {
                    OnClickNode(forcusChapterId);
                }
            }
        }

        /// <summary>
        /// Switches to the difficulty tab, exits any open chapter panel, then opens the last shown
        /// difficulty chapter. GetLastShowChapterId(false) uses the same argument that
        /// InitMapByType passes for the challenge type.
        /// </summary>
        private void OnOpenDifficulChapter(GameObject go)
        {
            int lastId = StoryUIManager.GetInstance().GetLastShowChapterId(false);
            OnChangeStoryType(_tabs[1].gameObject);
            if (uiController != null)
            {
                uiController.OnExitPanel(null);
            }
            OnClickNode(lastId);
        }

        /// <summary>
        /// Clears the stored chapter panel so that OnOpenDifficulChapter will not try to exit it.
        /// </summary>
        public void SetUIControllerNull()
        {
            uiController = null;
        }

        private MainTaskTipController leftTipCtrl;
        /// <summary>
        /// Below the required level, chapters listed in StoryUIController.showTipChapters open a
        /// navigation panel with their data, and other chapters show a weak tip with the required
        /// level. Otherwise the bars are toggled through SetMapUIState and a chapter panel is
        /// created for the current type.
        /// </summary>
        protected void OnClickNode(int index)
        {
            if (!StoryUIManager.GetInstance().IsEnoughLevel(index))
            {
                int Lv = StoryUIManager.GetInstance().GetChapterLimitLevel(index);
                if (StoryUIController.showTipChapters.ContainsKey(index))
                {
                    NavGotoController.Create().RefreshData(StoryUIController.showTipChapters[index]);
                    return;
                }
                string tipMessage = string.Format(LanguageManager.GetInstance().GetText("guild_function_condition"), Lv);
                BasicWidgetFactory.GetInstance().CreateWeakTip(tipMessage, true);
                return;
            }
            SetMapUIState();
            uiController = StoryUIController.Create(_type, index, this);
        }

        /// <summary>
        /// With isPlay true (the first call), the top and bottom tweens play in reverse and the
        /// side task tip is hidden; the next call plays them forward and shows the tip. Guide
        /// readiness is held off for half a second around each change.
        /// </summary>
        public void SetMapUIState()
        {
            _behavior.StartCoroutine(DelayGuideReady());
            if (!isPlay)
            {
                bottomObj.GetComponent<TweenPosition>().PlayForward();
                upObj.GetComponent<TweenPosition>().PlayForward();
                //主线击破侧栏显示
                if (leftTipCtrl != null && !leftTipCtrl.gameObject.activeSelf)
                {
                    leftTipCtrl.gameObject.SetActive(true);
                }
            }
            else
            {
                bottomObj.GetComponent<TweenPosition>().PlayReverse();
                upObj.GetComponent<TweenPosition>().PlayReverse();

                if (leftTipCtrl != null && leftTipCtrl.gameObject.activeSelf)
                {
                    leftTipCtrl.gameObject.SetActive(false);
                }
            }

            isPlay = !isPlay;
        }
        public bool GetBtnState()
        {
            return isPlay;
        }
        IEnumerator DelayGuideReady()
        {
            GuidePause.SetReady(this._behavior.gameObject, false);
            yield return new WaitForSeconds(0.5f);
            // The behaviour is checked again after the wait because the panel may have been
            // destroyed in the meantime.
            if (this._behavior != null && this._behavior.gameObject != null)
            {
                GuidePause.SetReady(this._behavior.gameObject, true);
            }
        }


        /// <summary>
        /// Shows or hides the tip on a chapter's node at chapterId - 1, then refreshes the star box
        /// tip for the current type.
        /// </summary>
        public void RefreshStarObj(int chapterId, bool isShow = false)
        {
            MapNodeHandler[] handlers = _mapHandler.nodeHandles;
            if (handlers[chapterId - 1] != null)
            {
                handlers[chapterId - 1].SetTipState(isShow);
            }
            RefreshStarBoxNotif(_type);
        }

        /// <summary>
        /// Converts the map's focus point from screen space to UI world space so the guide node
        /// sits over it. autoOpenChapter is cleared before OnClickNode so that a later focus does
        /// not reopen the chapter.
        /// </summary>
        protected void OnForcusNodeComplete(int index)
        {
            Vector3 pos = _mapHandler.GetForcusPos();
            _navigator.transform.position = UICamera.currentCamera.ScreenToWorldPoint(pos);

            if (autoOpenChapter)
            {
                autoOpenChapter = false;
                OnClickNode(forcusChapterId);
            }
        }

        /// <summary>
        /// If the map was destroyed, it is rebuilt; otherwise other panels and masks are hidden
        /// again, as on first opening.
        /// </summary>
        protected void ResumePanel(GameObject go)
        {
            if (_mapHandler == null)
                Init3DMap();
            else
            {
                UIManager.GetInstance().EnbaleAllPanelActive(false, _root);
                UIManager.GetInstance().EnableAllMaskPanel(false);
            }
        }
    }
}
