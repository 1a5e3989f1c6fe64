/*
 * Runs the main Shadow Island panel: five screens laid side by side, each holding monster and
 * chest checkpoints, with score, rank, reset and shop controls around them. The constructor binds
 * widgets and click handlers, then asks the server for the island state. LoadShadowIslandInfo
 * fills the labels, builds the current screen's items in Init and starts the FirstInit intro
 * slide. Arrow clicks change mCurScreen, build a screen's items the first time it is visited
 * (tracked in mSaveScreenId) and slide the screen strip and background with HOTween; OnMoveEnd
 * then re-enables the arrows and loads models. Chest, reset and purchase requests go through
 * SocketManager, and their callbacks update ShadowIslandManager and the item controllers; a
 * successful reset or a Jump rebuilds the layout through Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace Base
{
    public class ShadowIslandMainInfoController
    {
        /// <summary>
        /// Number of slots of each kind: the constructor binds monster1..monster15 and box1..box15,
        /// and CreateCpItem maps checkpoint ids 1 to 30 onto them, two ids per slot number.
        /// </summary>
        private readonly int checkpointNum = 15;
        /// <summary>
        /// Horizontal distance of one screen. The strip mScreenObj moves this far per arrow click,
        /// and Init's jump places screen n at x = -1920 * (n - 1).
        /// </summary>
        private const float mScreenLength = 1920f;
        /// <summary>
        /// Background shift per screen change. Moving the background 60 while the strip moves 1920
        /// makes the background move far less than the strip.
        /// </summary>
        private const float mBgLength = 60f;
        private LSharpBehavior mBehavior = null;
        private UIComponent mRoot;
        private GameObject mCloseBtn;
        private GameObject mCheckpointPreItem;
        private GameObject mBoxPreItem;
        private GameObject[] mCheckpointPos;
        private GameObject[] mBoxPos;
        private GameObject[] mScreenObjPos;
        private GameObject mSelectObj;
        private GameObject mResetBtn;
        private GameObject mLeftArrowBtn;
        private GameObject mRightArrowBtn;
        private GameObject mScreenObj;
        private GameObject mBgObj;
        private GameObject mIconObj;
        private GameObject mResetAddBtn;
        private GameObject mSiRecommendBtn;
        private GameObject mSiRankBtn;
        private GameObject mSiStoreBtn;
        private GameObject mRuleBtn;
        private GameObject mKeyBtn;
        private UILabel mKeyLab;
        private KnapsackIconView mView;

        public static readonly string GUI_PATH = "ShadowIslandMainPanel";
        private int mCurMonsterId;
        private int mCurBoxId;
        private BJLanguageTextPair mResetNumsLabel;
        private BJLanguageTextPair mResetTitle;
        private BJLanguageTextPair mSelectTipText;
        private BJLanguageTextPair mTitleText;
        private BJLanguageTextPair mResetCountText;
        private BJLanguageTextPair mSiRankTitleText;
        private BJLanguageTextPair mSiStoreTextText;
        private UILabel mHeadLvLabel;
        private UILabel mSiRecommendLab;
        private BJLanguageTextPair mSiIntegralLabel;
        private UILabel mSiIntegralvalueLabel;
        private UILabel mSiIntegralvalueLabel1;
        private BJLanguageTextPair mSiRankLabel;
        private UILabel mSiRankvalueLabel;
        private UILabel mSiRankvalueLabel1;
        private UILabel mSiMyNameLabel;
        private UILabel mResetCountLabel;
        /// <summary>
        /// Monster controllers of the most recently built screen. CreateCpItem clears it, and
        /// LoadItemModel and FirstInit walk it. It stays null until Init first runs, so Init must
        /// come before FirstInit and DataReset.
        /// </summary>
        private List<ShadowIslandMonsterController> mCpTempItemControllers;
        /// <summary>
        /// Every monster controller built on any visited screen. OnResume refreshes all of them,
        /// and only DataReset empties the list.
        /// </summary>
        private List<ShadowIslandMonsterController> mCpItemControllers = new List<ShadowIslandMonsterController>();
        /// <summary>
        /// Box controllers keyed by slot index x / 2 - 1 of their checkpoint id x, so id 8 is key
        /// 3. OpenChestSuccess looks boxes up with the same formula.
        /// </summary>
        private Dictionary<int, ShadowIslandBoxController> mBoxItemControllers = new Dictionary<int, ShadowIslandBoxController>();
        /// <summary>
        /// 1-based screen index from 1 to 5. SetCurScreen hides the arrow at each end, so arrow
        /// clicks keep the value in that range.
        /// </summary>
        private int mCurScreen = 1;
        private bool mIsCanGetChest = false;
        /// <summary>
        /// Set when a screen's items were built during a move, so that OnMoveEnd loads their models
        /// after the slide.
        /// </summary>
        private bool mIsLoadModel = false;
        /// <summary>
        /// Screens whose items have been built since the last reset or jump; revisiting one of them
        /// only slides the view.
        /// </summary>
        private List<int> mSaveScreenId = new List<int>();
        /// <summary>
        /// First checkpoint id of each screen, paired by index with mCpNumEndIdList. Screen 1 holds
        /// ids 1-7, screen 2 holds 8-13, and so on up to screen 5 with 26-30.
        /// </summary>
        private List<int> mCpNumStartIdList = new List<int>() { 1, 8, 14, 20, 26 };
        private List<int> mCpNumEndIdList = new List<int>() { 7, 13, 19, 25, 30 };
        /// <summary>
        /// Read by Init. mReset slides the strip back to x = 0 after a reset, and isJump slides it
        /// to mCurScreen after Jump; each flag is cleared once used.
        /// </summary>
        private bool mReset = false;
        private bool isJump = false;
        /// <summary>
        /// Length in seconds of the panel's shadowIslandMain clip. FirstInit waits this long before
        /// the intro slide.
        /// </summary>
        private float mClipLength;

        public ShadowIslandMainInfoController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // The panel counts as not ready for the guide until FirstEnd finishes the intro slide.
            GuidePause.SetReady(mBehavior.gameObject, false);
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mResetBtn = mBehavior.GetCtrl("shadowisland_reset_btn");
            mCloseBtn = mBehavior.GetCtrl("shadowisland_close_btn");
            mCheckpointPreItem = mBehavior.GetCtrl("ShadowIslandMonster");
            mBoxPreItem = mBehavior.GetCtrl("ShadowIslandBox");
            mLeftArrowBtn = mBehavior.GetCtrl("left_arrow_btn");
            mRightArrowBtn = mBehavior.GetCtrl("right_arrow_btn");
            mScreenObj = mBehavior.GetCtrl("screenObj");
            mBgObj = mBehavior.GetCtrl("bg_obj");
            mResetAddBtn = mBehavior.GetCtrl("reset_add_btn");
            mSiRecommendBtn = mBehavior.GetCtrl("si_recommend_btn");
            mSiRankBtn = mBehavior.GetCtrl("si_rank_btn");
            mSiStoreBtn = mBehavior.GetCtrl("si_store_btn");
            mRuleBtn = mBehavior.GetCtrl("rule_btn");

            mSelectObj = mBehavior.GetCtrl("select_tip_obj");

            mIconObj = mBehavior.GetCtrl("my_head_icon_parent");
            mView = mIconObj.GetComponent<KnapsackIconView>();

            mResetTitle = mBehavior.GetTextPair("shadowisland_resettitle_label");
            mResetTitle.key = ShadowIslandLanguageString.GetInstance().shadowisland_reset_title;
            mResetTitle.Refresh();

            mTitleText = mBehavior.GetTextPair("activity_shadow_island_title");
            mTitleText.Refresh();

            mSelectTipText = mBehavior.GetTextPair("si_select_tip_label");
            mSelectTipText.Refresh();

            mResetCountText = mBehavior.GetTextPair("reset_count_text_label");
            mResetCountText.Refresh();

            mSiRankTitleText = mBehavior.GetTextPair("si_rank_title_label");
            mSiRankTitleText.key = ArenaLanguageString.GetInstance().arena_main_operate_rank;
            mSiRankTitleText.Refresh();

            mSiStoreTextText = mBehavior.GetTextPair("arena_store_text_label");
            mSiStoreTextText.key = "si_store_text_label";
            mSiStoreTextText.Refresh();

            mSiRankLabel = mBehavior.GetTextPair("si_rank_label");
            mSiRankLabel.Refresh();

            mSiIntegralLabel = mBehavior.GetTextPair("si_integral_label");
            mSiIntegralLabel.Refresh();

            mSiRecommendLab = mBehavior.GetLabel("si_recommend_title_label");
            mSiRecommendLab.text = LanguageManager.GetInstance().GetText("recommend_team_title_lab");

            mHeadLvLabel = mBehavior.GetLabel("my_head_level_label");
            mSiIntegralvalueLabel = mBehavior.GetLabel("si_integralvalue_label");
            mSiIntegralvalueLabel1 = mBehavior.GetLabel("si_integralvalue_label1");
            mSiRankvalueLabel = mBehavior.GetLabel("si_rankvalue_label");
            mSiRankvalueLabel1 = mBehavior.GetLabel("si_rankvalue_label1");
            mSiMyNameLabel = mBehavior.GetLabel("si_my_name_label");
            mResetCountLabel = mBehavior.GetLabel("reset_count_label");

            mKeyBtn = mBehavior.GetCtrl("one_key_get_btn");
            mKeyLab = mBehavior.GetLabel("one_key_get_lab");
            mKeyLab.text = LanguageManager.GetInstance().GetText("get_all_vitality");

            UIEventListener.Get(mKeyBtn).onClick = OpenAllChest;
            UIEventListener.Get(mLeftArrowBtn).onClick = OnLeftArrowBtn;
            UIEventListener.Get(mRightArrowBtn).onClick = OnRightArrowBtn;
            UIEventListener.Get(mResetAddBtn).onClick = OnResetAddBtn;

            UIEventListener.Get(mSiRecommendBtn).onClick = CreateRecTeamPanel;
            UIEventListener.Get(mSiRankBtn).onClick = OnSiRankBtn;
            UIEventListener.Get(mSiStoreBtn).onClick = OnSiStoreBtn;

            UIEventListener.Get(mCloseBtn).onClick = OnExit;
            UIEventListener.Get(mResetBtn).onClick = OnReset;
            UIEventListener.Get(mRuleBtn).onClick = OnRuleBtn;


            // Slots are looked up by name. The names are 1-based, so monster1 lands at index 0.
            mCheckpointPos = new GameObject[checkpointNum];
            mBoxPos = new GameObject[checkpointNum];
            mScreenObjPos = new GameObject[5];
            for (int i = 0; i < checkpointNum; i++)
            {
                mCheckpointPos[i] = mBehavior.GetCtrl("monster" + (i + 1));
                mBoxPos[i] = mBehavior.GetCtrl("box" + (i + 1));
            }
            for (int i = 0; i < 5; i++)
            {
                mScreenObjPos[i] = mBehavior.GetCtrl("screenObj" + (i + 1));
            }
            // Items are built only after the server answers, in LoadShadowIslandInfo.
            SyncShadowIslandInfo();
            // OnResume restores the screen strip that OnClickMonsterObj hid.
            mRoot.AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());
        }

        /// <summary>
        /// Instantiates the panel prefab named by GUI_PATH and returns the controller attached to
        /// it.
        /// </summary>
        public static ShadowIslandMainInfoController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            return BaseBehavior.GetControllerObj<ShadowIslandMainInfoController>(go);
        }

        private void SyncShadowIslandInfo()
        {
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.SHADOWISLAND_LOAD_INFO, LoadShadowIslandInfo);
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// Reply to SHADOWISLAND_LOAD_INFO. The state goes into ShadowIslandManager first, because
        /// SetLabelValue, Init and GetCurScreenId all read from it; the intro slide starts last.
        /// </summary>
        private void LoadShadowIslandInfo(JsonValue data)
        {
            ShadowIslandManager.GetInstance().SyncShadowInfo(data);
            SetLabelValue();
            mView.Refresh(PlayerInfo.GetInstance().GetIcon(), 1, true);
            Init();
            // The clip length is read after Init, and FirstInit uses it to wait for the opening
            // animation.
            mClipLength = mBehavior.gameObject.GetComponent<UnityEngine.Animation>().GetClip("shadowIslandMain").length;
            mBehavior.StartCoroutine(FirstInit());
        }

        /// <summary>
        /// Sets mCurScreen to the last screen whose first id is not greater than the current
        /// checkpoint id, scanning from screen 5 down. For id 15 the scan passes 26 and 20, matches
        /// 14 and gives screen 3. An id below 1 matches nothing and leaves mCurScreen unchanged.
        /// </summary>
        private void GetCurScreenId()
        {
            int curCheckPointId = ShadowIslandManager.GetInstance().GetCurCheckPointId();
            for (int i = (mCpNumStartIdList.Count - 1); i >= 0; i--)
            {
                if(curCheckPointId >= mCpNumStartIdList[i])
                {
                    mCurScreen = i + 1;
                    return;
                }
            }
        }

        /// <summary>
        /// Intro animation, run as a coroutine after Init. It parks the strip one screen short of
        /// the target, waits out the opening clip, then slides the strip 1920 further left, with
        /// the selection marker moving in step. The target screen stays hidden during the wait, and
        /// the previous screen stays hidden until FirstEnd.
        /// </summary>
        private IEnumerator FirstInit()
        {
            GetCurScreenId();
            mScreenObjPos[mCurScreen - 1].SetActive(false);
            if (mCurScreen > 1)
            {
                mScreenObjPos[mCurScreen - 2].SetActive(false);
                int offset = mCurScreen - 2;
                // -1920 * (screen - 2) is one screen short of the target: for screen 3 the strip
                // starts at -1920 and the slide below ends at -3840. Screen 1 is not parked and
                // slides 1920 left from where it is.
                Vector3 screenVector = new Vector3(-1920f*offset, 0f, 0f);
                mScreenObj.gameObject.transform.localPosition = screenVector; 
            }

            yield return new WaitForSeconds(mClipLength);
            mScreenObjPos[mCurScreen - 1].SetActive(true);
            // Monster models on the current screen are updated only after the clip, once the
            // screen is visible again.
            foreach (ShadowIslandMonsterController cpController in mCpTempItemControllers)
            {
                cpController.SetModelState();
            }

            Vector3 vector = mScreenObj.gameObject.transform.localPosition;
            HOTween.To(mScreenObj.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(vector.x - mScreenLength, vector.y, vector.z)).OnComplete(FirstEnd)).Play();

            Vector3 selectVector = mSelectObj.gameObject.transform.localPosition;
            HOTween.To(mSelectObj.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(selectVector.x - mScreenLength, selectVector.y, selectVector.z))).Play();
        }

        /// <summary>
        /// Tween callback of the intro slide. It shows the previous screen hidden in FirstInit and
        /// only then marks the panel ready for the guide.
        /// </summary>
        void FirstEnd()
        {
            if (mCurScreen > 1)
            {
                mScreenObjPos[mCurScreen - 2].SetActive(true);
            }
            GuidePause.SetReady(mBehavior.gameObject, true);
        }

        /// <summary>
        /// Builds the current screen from scratch. It picks the screen from the current checkpoint,
        /// sets the arrows, creates the items, records the screen as built and loads models. After
        /// a reset or a jump it also tweens the strip and background; on the first load, FirstInit
        /// does the positioning.
        /// </summary>
        private void Init()
        {
            // CreateCpItem clones these templates, so the originals stay hidden.
            mCheckpointPreItem.SetActive(false);
            mBoxPreItem.SetActive(false);
            GetCurScreenId();
            SetCurScreen();
            mCpTempItemControllers = new List<ShadowIslandMonsterController>();
            CreateCpItem();
            
            mSaveScreenId.Add(mCurScreen);
            LoadItemModel();
            if (mReset)
            {
                Vector3 vector = mScreenObj.gameObject.transform.localPosition;
                HOTween.To(mScreenObj.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0f, vector.y, vector.z)).OnComplete(OnMoveEnd)).Play();
                Vector3 bgVector = mBgObj.gameObject.transform.localPosition;
                HOTween.To(mBgObj.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0f, bgVector.y, bgVector.z))).Play();
                mReset = false;
            }
            else if (isJump)
            {
                // Absolute strip position of the target screen: screen 4 gives -3 * 1920 = -5760.
                // As in the reset branch, the background goes to x = 0.
                int offset = -((mCurScreen - 1) * 1920);
                Vector3 vector = mScreenObj.gameObject.transform.localPosition;
                HOTween.To(mScreenObj.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(offset, vector.y, vector.z)).OnComplete(OnMoveEnd)).Play();
                Vector3 bgVector = mBgObj.gameObject.transform.localPosition;
                HOTween.To(mBgObj.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(0f, bgVector.y, bgVector.z))).Play();
                isJump = false;
            }
        }

        /// <summary>
        /// Fills the header labels from ShadowIslandManager. Both integral labels and both rank
        /// labels get the same text.
        /// </summary>
        private void SetLabelValue()
        {
            mHeadLvLabel.text = HeroManager.GetInstance().GetLevel().ToString();
            mSiIntegralvalueLabel.text = ShadowIslandManager.GetInstance().GetSiScore().ToString();
            mSiIntegralvalueLabel1.text = ShadowIslandManager.GetInstance().GetSiScore().ToString();
            int rank = ShadowIslandManager.GetInstance().GetSiRank();
            // Large ranks are capped for display, so 12000 shows as 9999+.
            string text = rank > 9999 ? "9999+" : rank.ToString();
            mSiRankvalueLabel.text = text;
            mSiRankvalueLabel1.text = text;
            mSiMyNameLabel.text = PlayerInfo.GetInstance().GetName();
            mResetCountLabel.text = ShadowIslandManager.GetInstance().GetResetAvailableCount().ToString();
        }

        /// <summary>
        /// Buys one extra reset. The VIP count for entry 13 caps this: if the purchases made or the
        /// available resets already reach that count, a tip is shown and nothing is bought.
        /// Otherwise the price is checked against diamonds, and a cost dialog asks for
        /// confirmation.
        /// </summary>
        private void OnResetAddBtn(GameObject go)
        {
            if (VipManager.GetInstance().GetVipItemNowCount(13) > 0)
            {
                if (ShadowIslandManager.GetInstance().GetBuyTimesCount() >= VipManager.GetInstance().GetVipItemNowCount(13))
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("is_reset_full"), true);
                    return;
                }
                else if (ShadowIslandManager.GetInstance().GetResetAvailableCount() >= VipManager.GetInstance().GetVipItemNowCount(13))
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("is_reset_yes"), true);
                    return;
                }
            }
            else if (VipManager.GetInstance().GetVipItemNextNeedLv(13) > 0)
            {
                // Formatted with the VIP level needed next. If both the count and that level are
                // 0, no branch returns and the purchase goes ahead.
                string text = string.Format(LanguageManager.GetInstance().GetText("is_reset_no"), VipManager.GetInstance().GetVipItemNextNeedLv(13));
                WeakTipController.Create(text, true);
                return;
            }
            // The price tier is min(purchases so far, configured tier count). With 5 tiers, 7
            // purchases give tier 5 and 2 purchases give tier 2.
            int buyTime;
            if (ShadowIslandManager.GetInstance().GetBuyTimesCount() > GlobalConfig.GetInstance().GetSIResetCountMoneyCount())
            {
                buyTime = GlobalConfig.GetInstance().GetSIResetCountMoneyCount();
            }
            else
            {
                buyTime = ShadowIslandManager.GetInstance().GetBuyTimesCount();
            }
            if (GlobalConfig.GetInstance().GetSIResetCountMoney(buyTime) > KnapsackManager.GetInstance().GetDiamond())
            {
                // 1002 is the same currency code that is passed to the cost dialog below.
                Currency.CreateNoEnoughCurrencyTip(1002);
                return;
            }
            // The dialog text is formatted with 1 as the amount bought; confirming calls
            // OnSendResetAddBtn.
            CostDialogController.Create(string.Format(LanguageManager.GetInstance().GetText("buy_si_point"), 1), GlobalConfig.GetInstance().GetSIResetCountMoney(buyTime), OnSendResetAddBtn, 1002).SetAutoClose(true);
        }

        private void OnSendResetAddBtn(GameObject go)
        {
            SocketNetCommand netCmd = new SocketNetCommand(NetProtocol.SHADOWISLAND_BUY_RESET, LoadResetAddInfo);
            SocketManager.GetInstance().Send(netCmd);
        }

        /// <summary>
        /// Purchase reply. It applies currency changes and takes the new reset count from the
        /// server when the field is present. The purchase is counted locally even when that field
        /// is absent, which raises the next price tier in OnResetAddBtn.
        /// </summary>
        private void LoadResetAddInfo(JsonValue data)
        {
            RewardManager.GetInstance().ProcessCurrency(data, true, false);
            if (!data.Get("availableResetCount").IsNull())
            {
                ShadowIslandManager.GetInstance().SetResetAvailableCount(data.Get("availableResetCount").GetInt());
                mResetCountLabel.text = ShadowIslandManager.GetInstance().GetResetAvailableCount().ToString();
            }
            ShadowIslandManager.GetInstance().AddBuyTimesCount();
        }

        public void CreateRecTeamPanel(GameObject go)
        {
            RecommendTeamControler.Create(RecTeamType.ShadowIsland);
        }

        private void OnSiRankBtn(GameObject go)
        {
            ShadowIslandRankController.Create();
        }

        private void OnSiStoreBtn(GameObject go)
        {
            // Sets which store to show before the store panel is created.
            StoreManager.GetInstance().curStoreType = StoreType.ShadowStore;
            StoreController.Create();
        }

        private void OnRuleBtn(GameObject go)
        {
            ShadowIslandRuleController.Create();
        }

        /// <summary>
        /// Hides the left arrow on screen 1 and the right arrow on screen 5, which keeps arrow
        /// navigation within screens 1 to 5.
        /// </summary>
        private void SetCurScreen()
        {
            if (mCurScreen == 1)
            {
                mLeftArrowBtn.SetActive(false);
                mRightArrowBtn.SetActive(true);
            }
            else if (mCurScreen == 5)
            {
                mLeftArrowBtn.SetActive(true);
                mRightArrowBtn.SetActive(false);
            }
            else
            {
                mLeftArrowBtn.SetActive(true);
                mRightArrowBtn.SetActive(true);
            }
        }

        /// <summary>
        /// Loads models only for the most recently built screen, the one in mCpTempItemControllers.
        /// </summary>
        private void LoadItemModel()
        {
            foreach (ShadowIslandMonsterController cpController in mCpTempItemControllers)
            {
                cpController.LoadModel();
            }
        }

        private void OnLeftArrowBtn(GameObject go)
        {
            // The colliders stay off until OnMoveEnd. A second click therefore cannot start a new
            // slide while one is running and push mCurScreen out of step with the strip.
            mLeftArrowBtn.GetComponent<Collider>().enabled = false;
            mRightArrowBtn.GetComponent<Collider>().enabled = false;
            mCurScreen--;
            LoadItemState(true);
        }

        private void OnRightArrowBtn(GameObject go)
        {
            mLeftArrowBtn.GetComponent<Collider>().enabled = false;
            mRightArrowBtn.GetComponent<Collider>().enabled = false;
            mCurScreen++;
            LoadItemState(false);
        }
       
        /// <summary>
        /// A screen already in mSaveScreenId is only slid to. A new screen is recorded and its
        /// items are built now, and mIsLoadModel defers model loading to OnMoveEnd.
        /// </summary>
        private void LoadItemState(bool isLeft)
        {
            foreach (int saveScreenId in mSaveScreenId)
            {
                if (saveScreenId == mCurScreen)
                {
                    OnLoadEnd(isLeft);
                    return;
                }
            }
            mSaveScreenId.Add(mCurScreen);
            CreateCpItem();
            mIsLoadModel = true;
            OnLoadEnd(isLeft);
        }

        /// <summary>
        /// Refreshes the arrows for the new mCurScreen and slides one screen. Going left moves the
        /// strip right by 1920 and the background right by 60; going right moves them left. Does
        /// nothing when no screen has been recorded.
        /// </summary>
        public void OnLoadEnd(bool isLeft)
        {
            if (mSaveScreenId.Count == 0)
            {
                return;
            }
            SetCurScreen();
            if (isLeft)
            {
                OnMoveScreenObj(-mScreenLength, -mBgLength);
            }
            else
            {
                OnMoveScreenObj(mScreenLength, mBgLength);
            }
        }

        /// <summary>
        /// Subtracts the given lengths from the current x. Only the background tween, the longer
        /// one at 0.5 s, calls OnMoveEnd, so the arrows come back after both tweens are done.
        /// </summary>
        private void OnMoveScreenObj(float screenLength, float bgLength)
        {
            Vector3 vector = mScreenObj.gameObject.transform.localPosition;
            HOTween.To(mScreenObj.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(vector.x - screenLength, vector.y, vector.z))).Play();

            Vector3 bgVector = mBgObj.gameObject.transform.localPosition;
            HOTween.To(mBgObj.gameObject.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(bgVector.x - bgLength, bgVector.y, bgVector.z)).OnComplete(OnMoveEnd)).Play();
        }

        /// <summary>
        /// Ends every slide as well as the reset or jump tween. It re-enables the arrows and loads
        /// models for items built during the move.
        /// </summary>
        private void OnMoveEnd()
        {
            mLeftArrowBtn.GetComponent<Collider>().enabled = true;
            mRightArrowBtn.GetComponent<Collider>().enabled = true;
            if (mIsLoadModel)
            {
                LoadItemModel();
                mIsLoadModel = false;
            }
        }

        /// <summary>
        /// Builds the items of mCurScreen from its id range, skipping ids that have no config.
        /// Config type 1 becomes a monster in slot (x + 1) / 2 - 1, and any other type a box in
        /// slot x / 2 - 1. With integer division, ids 7 and 8 both use slot 3 (monster4 and box4),
        /// and id 30 uses box15. Each slot's old children are purged first, so rebuilding a screen
        /// does not stack items.
        /// </summary>
        private void CreateCpItem()
        {
            mCpTempItemControllers.Clear();
            int startId = mCpNumStartIdList[mCurScreen-1];
            int endId = mCpNumEndIdList[mCurScreen-1];
            
            for (int x = startId; x <= endId; x++)
            {
                ShadowIslandCheckPointConfig config = ShadowIslandManager.GetInstance().GetCheckPointConfig(x);
                if (config == null)
                {
                    continue;
                }
                if (config.type == 1)
                {
                    BJUtility.PurgeChildren(mCheckpointPos[(x + 1) / 2 - 1], false, false);
                    // The monster is given its 1-based slot number (x + 1) / 2, which is 4 for id
                    // 7.
                    ShadowIslandMonsterController controller = ShadowIslandMonsterController.Create(mCheckpointPreItem, mCheckpointPos[(x + 1) / 2 - 1], config, (x + 1) / 2, this);
                    mCpTempItemControllers.Add(controller);
                    mCpItemControllers.Add(controller);
                }
                else
                {
                    BJUtility.PurgeChildren(mBoxPos[x / 2 - 1], false, false);
                    ShadowIslandBoxController controller = ShadowIslandBoxController.Create(mBoxPreItem, mBoxPos[x / 2 - 1], config, this, x);
                    // The indexer replaces an earlier box in the same slot instead of throwing on
                    // a duplicate key.
                    mBoxItemControllers[x / 2 - 1] = controller;
                }
            }
        }

        /// <summary>
        /// Handler for the root's OnResume event. It shows the strip that OnClickMonsterObj hid and
        /// refreshes the models of every monster built so far.
        /// </summary>
        private void OnResume(GameObject go)
        {
            mScreenObj.gameObject.SetActive(true);
            foreach (ShadowIslandMonsterController cpController in mCpItemControllers)
            {
                cpController.SetModelState();
            }
        }
        /// <summary>
        /// Hides the strip, and with it the models, while the embattle panel opens.
        /// </summary>
        public void OnClickMonsterObj()
        {
            mScreenObj.gameObject.SetActive(false);
            SIEmbattleController.Create();
        }

        /// <summary>
        /// Entry point for box items, which receive this controller when created. A box that can be
        /// opened is opened on the server by OpenChest. Otherwise its rewards are listed, with
        /// boxId / 2 in the title: 4 for id 8.
        /// </summary>
        public void OnClickBoxObj(bool isCanGetChest, int boxId, RewardInfo rewardInfo)
        {
            mCurBoxId = boxId;
            if (isCanGetChest)
            {
                RefreshBoxState();
            }
            else
            {
                string text = LanguageManager.GetInstance().GetText("shadowisland_get_reward");
                string textget = string.Format(text, boxId / 2);
                DailyTaskActiveUIController.Create(rewardInfo.GetItems(), textget, null);
            }
        }

        private void RefreshBoxState()
        {
             OpenChest();
        }

        public void OpenChest()
        {
            // The request uses the stored mCurBoxId, so OnClickBoxObj must set it first.
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.SHADOWISLAND_OPEN_CHEST, OpenChestSuccess);
            cmd.AddField("id", mCurBoxId);
            SocketManager.GetInstance().Send(cmd);
        }

        private void OpenChestSuccess(JsonValue jsonValue)
        {
            RewardManager.GetInstance().ProcessCurrency(jsonValue, true, false);
             // Uses CreateCpItem's key formula, so boxId 8 maps to key 3. The box's screen must
             // already have been built, or the dictionary has no such key and the indexer throws.
             int boxId = mCurBoxId/2 - 1;
             mBoxItemControllers[boxId].SetIconState(true);
         }

        /// <summary>
        /// Sends one claim-all request when at least one built box reports it can be opened; with
        /// none, it sends nothing.
        /// </summary>
        public void OpenAllChest(GameObject go)
        {
            bool isCanGetAll = false;
            foreach(KeyValuePair<int, ShadowIslandBoxController> box in mBoxItemControllers)
            {
                if (box.Value.GetIsCanGetChest())
                {
                    isCanGetAll = true;
                    break;
                }
            }
           if (isCanGetAll)
           {
               SocketNetCommand cmd = new SocketNetCommand(NetProtocol.SHADOWISLAND_GET_ALL, SuccessGetAll);
               SocketManager.GetInstance().Send(cmd);
           }
           else
           {
               return;
           }
        }

        /// <summary>
        /// Clears the received ids before resyncing from the reply. It then calls
        /// SetIconState(true) on each box whose GetIsCanGetChest returns true after the sync.
        /// </summary>
        private void SuccessGetAll(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            ShadowIslandManager.GetInstance().ClearRecvIds();
            ShadowIslandManager.GetInstance().SyncShadowInfo(json);
            foreach (KeyValuePair<int, ShadowIslandBoxController> box in mBoxItemControllers)
            {
                if (box.Value.GetIsCanGetChest())
                {
                    box.Value.SetIconState(true);
                }
            }
        }

        /// <summary>
        /// Needs at least one available reset. Confirming the dialog calls OnSendReset.
        /// </summary>
        private void OnReset(GameObject go)
        {
            if (ShadowIslandManager.GetInstance().GetResetAvailableCount() < 1)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(ShadowIslandLanguageString.GetInstance().shadowisland_tip_not_reset_times), true);
                return;
            }
            NotEnoughPanelController.Create(LanguageManager.GetInstance().GetText("shadow_island_reset_tip")).callBackConfirm = OnSendReset;
        }

        private void OnSendReset()
        {
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.SHADOWISLAND_RESET, ResetSuccess, ResetFail);
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// Reset reply. The reset count is decremented locally rather than read from the reply. The
        /// current attack team is then stored and sent back so the server has it after the reset.
        /// </summary>
        private void ResetSuccess(JsonValue jsonValue)
        {
            RewardManager.GetInstance().ProcessCurrency(jsonValue, true, false);
            ShadowIslandManager.GetInstance().ClearRecvIds();
            ShadowIslandManager.GetInstance().SetResetAvailableCount(ShadowIslandManager.GetInstance().GetResetAvailableCount() - 1);
            ShadowIslandManager.GetInstance().SyncShadowInfo(jsonValue);
            List<int> teamList = EmbattleManager.GetInstance().GetEmbattleInfo().GetCurrentAttackTeam();
            // A fixed six-entry array padded with 0: [11, 12, 13] becomes [11, 12, 13, 0, 0, 0],
            // and entries past the sixth are dropped.
            JsonValue teamValue = JsonValue.Array();
            for (int i = 0; i < 6; i++)
            {
                if (i< teamList.Count)
                {
                    teamValue.Add(teamList[i]);    
                }
                else
                {
                    teamValue.Add(0);
                }
            }
            int dragonId = EmbattleManager.GetInstance().GetEmbattleInfo().GetAreaDefendDragonId();
            ShadowIslandManager.GetInstance().SetShadowInfoPlayerTeam(teamValue, dragonId);
            // Sent without blocking and with no reply handlers; dragonId is added only when it is
            // non-zero.
            SocketNetCommand cmd = new SocketNetCommand(mBehavior, NetProtocol.SHADOWISLAND_UPDATE_EMBATTLE, null, null);
            cmd.SetIsBlock(false);
            cmd.AddField("team", teamValue);
            if (dragonId != 0)
            {
                cmd.AddField("dragonId",dragonId);
            }
            SocketManager.GetInstance().Send(cmd);
            mResetCountLabel.text = ShadowIslandManager.GetInstance().GetResetAvailableCount().ToString();
            // DataReset must run before Init. It empties the slots and controller lists and sets
            // mReset, which makes Init rebuild the screen for the synced checkpoint and slide the
            // strip and background to x = 0.
            DataReset();
            Init();
            ShadowIslandManager.GetInstance().isConfirmJumped = false;
        }

        /// <summary>
        /// Moves the view to the current checkpoint's screen. Clearing mSaveScreenId leaves that
        /// screen as the only built one. isJump makes Init tween the strip to that screen's
        /// position, and mIsLoadModel makes OnMoveEnd load models again after the tween.
        /// </summary>
        public void Jump()
        {
            GetCurScreenId();
            mIsLoadModel = true;
            isJump = true;
            mSaveScreenId.Clear();
            Init();
        }

        /// <summary>
        /// Puts the controller back into its first-load state so Init can run again after a reset.
        /// </summary>
        void DataReset()
        {
            foreach (GameObject checkPoint in mCheckpointPos)
            {
                BJUtility.ClearChild(checkPoint);
            }
            foreach (GameObject box in mBoxPos)
            {
                BJUtility.ClearChild(box);
            }
            mBoxItemControllers.Clear();
            mCpTempItemControllers.Clear();
            mCpItemControllers.Clear();
            mCurScreen = 1;
            mIsCanGetChest = false;
            mIsLoadModel = false;
            mSaveScreenId.Clear();
            mReset = true;
        }
        
        private void ResetFail(JsonValue jsonValue)
        {
            GuildCommonFunc.GetLanguageString(ShadowIslandLanguageString.GetInstance().shadowisland_tip_reset_fail);
        }

        /// <summary>
        /// Outside the main scene, leaving loads it. Inside it, every screen except the current one
        /// is hidden, and the strip and selection slide 1920 right, the reverse of the intro slide,
        /// before OnExitEnd closes the panel.
        /// </summary>
        private void OnExit(GameObject go)
        {
            if(!HTSceneManager.GetInstance().IsScene("MainScene"))
            {
                BJUtility.LoadMainScence();
            }
            else
            {
                for (int i = 0; i < mScreenObjPos.Length; i++)
                {
                    if(mCurScreen - 1 != i)
                    {
                        mScreenObjPos[i].SetActive(false);
                    }
                }
                Vector3 vector = mScreenObj.gameObject.transform.localPosition;
                HOTween.To(mScreenObj.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(vector.x + mScreenLength, vector.y, vector.z)).OnComplete(OnExitEnd)).Play();
                
                Vector3 selectVector = mSelectObj.gameObject.transform.localPosition;
                HOTween.To(mSelectObj.gameObject.transform, 0.3f, new TweenParms().Prop("localPosition", new Vector3(selectVector.x + mScreenLength, selectVector.y, selectVector.z))).Play();
            }
        }

        private void OnExitEnd()
        {
            // Hides the last visible screen, then ends the root component.
            mScreenObjPos[mCurScreen - 1].SetActive(false);
            mRoot.End();
        }
    }
}
