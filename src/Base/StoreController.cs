/*
 * Drives the store panel. The constructor wires up the UI parts, and Init binds the tab items and
 * starts Open. Open waits three frames, selects the current store type, offers a gold sale and
 * releases the guide pause. Refresh switches tabs, and RefreshStore shows one content area: the
 * equipment, artifact or e-stone controller, each created once and then hidden or shown, or a
 * BasicStore built from the type and rendered by a content controller cached per StoreContentType.
 * storeType_ holds the selected tab, with MaxCount meaning none, and StoreManager's
 * isOpenOtherStore and curStoreType carry a requested tab in from callers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Newtonsoft.Json;

namespace Base
{
    public class StoreController
    {
        private ShopEquipmentController mEquipCtr;
        private EStoneController mEStoneCtr;
        /// <summary>
        /// Also an EStoneController, but built with CreateArtifact instead of Create.
        /// </summary>
        private EStoneController mArtifactCtr;

        #region View
        private GameObject mContentPos;
        private const string GUI_PATH = "StorePanel";
        private const string DATA = "data";
        private const string REFRESH_TIME = "refreshTime";
        private const string REFRESH_STORE_COUNT = "refreshStoreCount";
        private const int PAGE_SIZE = 6;
        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private UIGrid mGrid;
        private GameObject mGuidePreItem;
        private GameObject closeBtn;
        private GameObject leftArrowBtn;
        private GameObject rightArrowBtn;
        private GameObject mCurrencyPos;
        private BJLanguageTextPair mBg2Label;
        private Timer mAutoRefreshTimer;
        private CurrencyShowController mCurrencyShowController;
        #endregion

        #region Data
        /// <summary>
        /// Sized from GlobalConfig in Init. OnClose clears listeners on any non-null entries.
        /// </summary>
        private HSstoreItemController[] mStoreItem;
        private BasicStore mStoreData;

        /// <summary>
        /// Counts of items 3021 and 3022, taken in HasHintGoldSell and reused by GoldSell, so the
        /// sale sends the amounts seen when the prompt was raised.
        /// </summary>
        private int mEidolonGoldNum;
        private int mEidolonGoldBarNum;

        private const string PIAODAI_MOGU = "piaodai_mogu";
        private const string PIAODAI_JINGJICHANG = "piaodai_jingjichang";
        private const string PIAODAI_GONGHUI = "piaodai_gonghui";
        private const string PIAODAI_HERO_STORY = "piaodai_ygyj";
        private const string GIRL_MOGU = "sd_mogu_girl";
        private const string GIRL_JINGJICHANG = "sd_jingjichang_girl";
        private const string GIRL_GONGHUI = "sd_gonghui_girl";
        private UIButton mGuideObj;
        #endregion

        #region 外部引用的变量和方法保持不变
        public StoreController(LSharpBehavior behavior)
        {
            // The guide pause set below stays active until the Open coroutine calls SetReady(true)
            // after its three-frame wait.
            mBehavior = behavior;

            //禁止所有引导直到open结束
            GuidePause.SetReady(mBehavior.gameObject, false);
            //system
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            //view
            mGrid = mBehavior.GetGrid("Grid");
            mGuidePreItem = mBehavior.GetCtrl("guide_item_obj");
            closeBtn = mBehavior.GetCtrl("store_title_close_btn");
            mGuideObj = mBehavior.GetButton("guideObj");
            leftArrowBtn = mBehavior.GetCtrl("store_left_arrow_btn_bg");
            rightArrowBtn = mBehavior.GetCtrl("store_right_arrow_btn_bg");
            mCurrencyPos = mBehavior.GetCtrl("store_currencypos_go");
            mBg2Label = mBehavior.GetTextPair("bg2_label");
            mBg2Label.Refresh();

            mContentPos = mBehavior.GetCtrl("content_pos");
            // Init uses closeBtn, mGuideObj, mGrid and the arrow buttons, so it must run after
            // they are assigned above.
            Init();

            //刷新每一帧
            mRoot.AddEventListener("NextFrame", NextFrame, mBehavior.gameObject.GetInstanceID().ToString());
        }

        public static StoreController Create()
        {
            // Setting this flag makes Init keep the curStoreType chosen by the caller instead of
            // resetting it to EStoneStore.
            StoreManager.GetInstance().isOpenOtherStore = true;

            GameObject storePanelObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            StoreController ctrler = BaseBehavior.GetControllerObj<StoreController>(storePanelObj);

            return ctrler;
        }

        // 当NEXT_FRAME时刷新
        private void NextFrame(GameObject go)
        {
            // Runs on every NextFrame event. When exactly two UIs are on the stack and the entry
            // at index uiCount - 1 is a base panel, the 3D camera is turned off; OnClose turns it
            // back on under the same test.
            int uiCount = UIManager.GetInstance().GetUICount();
            
            if (uiCount == 2)
            {
                // 是否是从最上面回退
                var controllerList = UIManager.GetInstance().GetUIStack().Values;
                bool isBasePanel = controllerList[uiCount - 1].isBasePanel;
                if (isBasePanel)
                {
                    UIManager.GetInstance().Enable3DCamera(false);
                }
            }
        }

        private void GuideOpen(GameObject go)
        {
            // The guide button carries a store type as text, and empty text means no request.
            // Non-numeric text makes int.Parse throw.
            if (string.IsNullOrEmpty(mGuideObj.GuideData))
            {
                return;
            }

            int storeType = int.Parse(mGuideObj.GuideData);
            StoreManager.GetInstance().isOpenOtherStore = true;
            // This handler only updates StoreManager state; it does not call Refresh.
            StoreManager.GetInstance().curStoreType = (StoreType)(storeType); 
        }

        private void Init()
        {
            // When the panel is opened without the flag, it defaults to EStoneStore. The flag is
            // then cleared, so the next open defaults again unless a caller sets it.
            if (!StoreManager.GetInstance().isOpenOtherStore)
            {
                StoreManager.GetInstance().curStoreType = StoreType.EStoneStore;
            }
            StoreManager.GetInstance().isOpenOtherStore = false;

            mStoreItem = new HSstoreItemController[GlobalConfig.GetInstance().GetStoreItemShowNum()];

            UIEventListener.Get(closeBtn).onClick = OnClose;
            UIEventListener.Get(mGuideObj.gameObject).onClick = GuideOpen;

            // The tab arrows are hidden when fewer than two stores are open.
            if (GetOpenedStoreCount() < 2)
            {
                leftArrowBtn.SetActive(false);
                rightArrowBtn.SetActive(false);
            }

            for (int i = 0; i < mGrid.transform.childCount; i++)
            {
                GameObject itemObj = mGrid.transform.GetChild(i).gameObject;
                StoreGuideItemController storeItemCtler = BaseBehavior.GetControllerObj<StoreGuideItemController>(itemObj);

                storeItemCtler.Init(this);

                // Tabs are keyed by store type, and a later tab with the same type overwrites an
                // earlier one. Refresh indexes this dictionary directly, so a type with no tab
                // here makes it throw KeyNotFoundException.
                mTabDic[storeItemCtler.mStoreType] = storeItemCtler;

                if (storeItemCtler.isOpen)
                {
                    // The "11" and "22" prefixes let a grid that sorts by name list open tabs
                    // before closed ones. For example, open child 3 becomes "113" and closed child
                    // 1 becomes "221".
                    itemObj.name = "11" + i;
                }
                else
                {
                    itemObj.name = "22" + i;
                }
            }
            // Asks the grid to lay out again after the renames above.
            mGrid.repositionNow = true;
            mBehavior.StartCoroutine(Open());
            
        }

        IEnumerator Open()
        {
            yield return 0;
            yield return 0;
            yield return 0;

            // Runs three frames after Init returns. The guide pause is released only after this
            // first store has been requested.
            Refresh(StoreManager.GetInstance().curStoreType);

            HasHintGoldSell();
            GuidePause.SetReady(mBehavior.gameObject, true);
        }

        private void HasHintGoldSell()
        {
            mEidolonGoldNum = KnapsackManager.GetInstance().GetItemNum(3021);
            mEidolonGoldBarNum = KnapsackManager.GetInstance().GetItemNum(3022);

            // The sell prompt appears if either count is positive.
            if (mEidolonGoldNum > 0 || mEidolonGoldBarNum > 0)
            {
                mBehavior.StartCoroutine(test());
            }
        }

        /// <summary>
        /// Returns a new store object on every call. MaxCount, and any type without a case here,
        /// returns null.
        /// </summary>
        public BasicStore GetStoreDataFromType(StoreType type)
        {
            if (type == StoreType.MaxCount) { return null; }
            int icon = (int)type;

            BasicStore store = null;
            switch (type)
            {
                case StoreType.NormalStore:
                    {
                        store = new NormalStore();
                        break;
                    }
                case StoreType.GuildStore:
                    {
                        store = new GuildStore();
                        break;
                    }
                case StoreType.ArenaStore:
                    {
                        store = new ArenaStore();
                        break;
                    }
                case StoreType.HStoryStore:
                    {
                        store = new HSPointStore();
                        break;
                    }
                case StoreType.ShadowStore:
                    {
                        store = new ShadowStore();
                        break;
                    }
            }
            return store;
        }

        IEnumerator test()
        {
            // The confirmation dialog opens after a 0.2 s delay; confirming it calls GoldSell.
            yield return new WaitForSeconds(0.2f);
            string hintStr = LanguageManager.GetInstance().GetText("is_sell_warehouse_gold");
            TalraTo.ConfirmDlg.CreateConfirm(GoldSell, null, hintStr);
        }

        private void GoldSell(GameObject go)
        {
            // Each positive count sends its own request, so up to two sell requests can go out.
            if (mEidolonGoldNum > 0)
            {
                OnClickAffirmSellBtn(3021, mEidolonGoldNum);
            }
            if (mEidolonGoldBarNum > 0)
            {
                OnClickAffirmSellBtn(3022, mEidolonGoldBarNum);
            }
        }

        public void OnClickAffirmSellBtn(int type, int num)
        {
            // On success the reply goes to RewardManager's currency processing; on failure a weak
            // tip is shown.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.SELL_WAREHOUSE_ORDINARY_ITEM, SellItemSucceed, SellItemFail);
            command.AddField("isHeroEquipment", 0);
            command.AddField("itemId", type);
            command.AddField("itemNum",num);
            SocketManager.GetInstance().Send(command);
        }

        public void SellItemSucceed(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
        }
        private void SellItemFail(JsonValue jsonData)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("sell_item_fail"), true);
        }
        #endregion
        #region 新添加的方法
        /// <summary>
        /// MaxCount means nothing is selected yet, so the first Refresh with a real type always
        /// proceeds.
        /// </summary>
        private StoreType storeType_ = StoreType.MaxCount;

        private Dictionary<StoreType, StoreGuideItemController> mTabDic = new Dictionary<StoreType, StoreGuideItemController>(new FastEnumIntEqualityComparer<StoreType>());

        private Dictionary<StoreContentType, StoreBaseContentController> mContentControllerCatch = new Dictionary<StoreContentType, StoreBaseContentController>(new FastEnumIntEqualityComparer<StoreContentType>());

        private StoreBaseContentController con;

        public void Refresh(StoreType storeType = StoreType.MaxCount)
        {
            // Selecting the tab that is already current does nothing. A MaxCount argument skips
            // tab selection, so the previous tab keeps its selected look, sets storeType_ to
            // MaxCount, and makes RefreshStore do nothing.
            if (storeType_ == storeType) { return; }

            if (storeType != StoreType.MaxCount)
            {
                if (storeType_ != StoreType.MaxCount)
                {
                    mTabDic[storeType_].Select(false);
                }
                mTabDic[storeType].Select(true);

                // The toggle value is set after Select(true), so the tab's visual state and its
                // toggle agree.
                mTabDic[storeType].mToggle.value = true;
            }

            storeType_ = storeType;

            if (storeType_ == StoreType.GuildStore)
            {
               // The guild store is shown only after GuildManager calls SwitchGuildStore back.
               GuildManager.GetInstance().HasGuildStore(SwitchGuildStore);
            }
            else
            {
                RefreshStore();
            }
           
        }

        public void SwitchGuildStore()
        {
            if (GuildManager.GetInstance().HasGuild())
            {
                RefreshStore();
            }
            else
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("has_not_in_any_guild"), true);
                // storeType_ is changed directly, without going through Refresh. From here on, a
                // Refresh(NormalStore) call returns early as already current.
                storeType_ = StoreType.NormalStore; //退回默认商城
                RefreshStore();
            }
        }

        private void RefreshStore()
        {
            // The equipment, artifact and e-stone types use their own controllers: they hide the
            // other two and the current content controller. Clearing con does not remove it from
            // mContentControllerCatch, so OpenStore can reuse it later.
            if (storeType_ != StoreType.MaxCount)
            {
                
                    if (storeType_ == StoreType.EquipStore)
                    {
                        if (con != null)
                        {
                            con.SetHide();
                            con = null;
                        }

                        if (mEStoneCtr != null)
                        {
                            mEStoneCtr.Hide();
                        }

                        if (mArtifactCtr != null)
                        {
                            mArtifactCtr.Hide();
                        }

                        if (mEquipCtr == null)
                        {
                            // Created once under mContentPos with its panel depth adjusted against
                            // the root panel; later switches only call Show.
                            mEquipCtr = ShopEquipmentController.Create(mContentPos);
                            NGUIUtility.AdjustPanelDepth(mEquipCtr.GetGameObject(), mRoot.GetPanel().depth, true);
                        }
                        else
                        {
                            mEquipCtr.Show();
                        }
                        RefreshCurrencyUI();
                    }
                    else if (storeType_ == StoreType.ArtifactStore)
                    {
                        if (con != null)
                        {
                            con.SetHide();
                            con = null;
                        }

                        if (mEquipCtr != null)
                        {
                            mEquipCtr.Hide();
                        }

                        if (mEStoneCtr != null)
                        {
                            mEStoneCtr.Hide();
                        }

                        if (mArtifactCtr == null)
                        {
                            mArtifactCtr = EStoneController.CreateArtifact(mContentPos);
                            NGUIUtility.AdjustPanelDepth(mArtifactCtr.GetGameObject(), mRoot.GetPanel().depth, true);
                        }
                        else
                        {
                            mArtifactCtr.Show();
                        }
                        RefreshCurrencyUI();
                    }
                    else if (storeType_ == StoreType.EStoneStore)
                    {
                        //请求点石成金商店数据
                        if (con != null)
                        {
                            con.SetHide();
                            con = null;
                        }

                        if (mEquipCtr != null)
                        {
                            mEquipCtr.Hide();
                        }

                        if (mArtifactCtr != null)
                        {
                            mArtifactCtr.Hide();
                        }

                        if (mEStoneCtr == null)
                        {
                            mEStoneCtr = EStoneController.Create(mContentPos);
                            NGUIUtility.AdjustPanelDepth(mEStoneCtr.GetGameObject(), mRoot.GetPanel().depth, true);
                        }
                        else
                        {
                            mEStoneCtr.Show();
                        }
                    RefreshCurrencyUI();
                }
                    else
                    {
                        if (mEquipCtr != null)
                        {
                            mEquipCtr.Hide();
                        }
                        if (mEStoneCtr != null)
                        {
                            mEStoneCtr.Hide();
                        }

                        if (mArtifactCtr != null)
                        {
                            mArtifactCtr.Hide();
                        }

                        // A new BasicStore is built on every switch and published to StoreManager,
                        // so other code sees the current store.
                        mStoreData = GetStoreDataFromType(storeType_);

                        StoreManager.GetInstance().curStoreType = storeType_;
                        StoreManager.GetInstance().curStoreData = mStoreData;
                        // Must run after mStoreData is assigned, because its default branch reads
                        // mStoreData.showCurrencyTypes.
                        RefreshCurrencyUI();
                        OpenStore();
                    }
              
            }
        }

        private void OpenStore()
        {
            if (con != null)
            {
                con.SetHide();
                con = null;
            }

            // Content controllers are cached per content type, not per store. For example,
            // switching from NormalStore to GuildStore hides and then reuses the same normal
            // controller, which gets the new data through its Refresh.
            if (mContentControllerCatch.ContainsKey(mStoreData.storeContentType))
            {
                con = mContentControllerCatch[mStoreData.storeContentType];
            }

            // A content type other than normal or hstory matches no case, so no controller is
            // created or refreshed.
            switch (mStoreData.storeContentType)
            {
                case StoreContentType.normal:
                    //商城
                    if (con == null)
                    {
                        con = StoreNorContentController.Create(mContentPos, storeType_, mStoreData);
                        NGUIUtility.AdjustPanelDepth(con.GetGameObject(), mRoot.GetPanel().depth, true);
                        mContentControllerCatch[mStoreData.storeContentType] = con;
                    }
                    else
                    {
                        StoreNorContentController html = (StoreNorContentController)con;
                        html.Refresh(storeType_, mStoreData);
                    }
                    break;
                case StoreContentType.hstory:
                    //活动商店
                    if (con == null)
                    {
                        con = StoreHSContentController.Create(mContentPos, storeType_, mStoreData, HSshopType.wo_liu);
                        NGUIUtility.AdjustPanelDepth(con.GetGameObject(), mRoot.GetPanel().depth, true);
                        mContentControllerCatch[mStoreData.storeContentType] = con;
                    }
                    else
                    {
                        StoreHSContentController html = (StoreHSContentController)con;
                        html.Refresh(storeType_, mStoreData,HSshopType.wo_liu);
                    }
                    break;
            }
        }

        private void RefreshCurrencyUI()
        {
            if (storeType_ == StoreType.EquipStore)
            {
                // Fixed currency ids for the equipment store, passed straight to
                // CurrencyShowController.
                List<int> mCurrencyType = new List<int>();
                mCurrencyType.Add(3091);
                mCurrencyType.Add(1010);
                if (mCurrencyShowController == null)
                {
                    mCurrencyShowController = CurrencyShowController.Create(mCurrencyPos, true, mCurrencyType);
                }
                else
                {
                    mCurrencyShowController.Refresh(true, mCurrencyType);
                }
            }
            else if (storeType_ == StoreType.EStoneStore)
            {
                List<int> mCurrencyType = new List<int>();
                mCurrencyType.Add((int)CurrencyType.eStone);
                if (mCurrencyShowController == null)
                {
                    mCurrencyShowController = CurrencyShowController.Create(mCurrencyPos, true, mCurrencyType);
                }
                else
                {
                    mCurrencyShowController.Refresh(true, mCurrencyType);
                }
            }
            else if (storeType_ == StoreType.ArtifactStore)
            {
                List<int> mCurrencyType = new List<int>();
                mCurrencyType.Add((int)CurrencyType.artifactStone);
                if (mCurrencyShowController == null)
                {
                    mCurrencyShowController = CurrencyShowController.Create(mCurrencyPos, true, mCurrencyType);
                }
                else
                {
                    mCurrencyShowController.Refresh(true, mCurrencyType);
                }
            }
            else
            {
                // The header is created on first use and refreshed afterwards. Every store type
                // shares this single currency controller.
                if (mCurrencyShowController == null)
                {
                    mCurrencyShowController = CurrencyShowController.Create(mCurrencyPos, true, mStoreData.showCurrencyTypes);
                }
                else
                {
                    mCurrencyShowController.Refresh(true, mStoreData.showCurrencyTypes);
                }

            }

        }

        /// <summary>
        /// 获取StoreType中前面一个或者后面一个已开放的类型。
        /// </summary>
        private int GetNextOrBeforShopId(bool isNext = true)
        {
            // Walks storeShowSequenceConfig from the current store's type and stops at the first
            // open store. It also stops after MaxCount + 1 steps; in that case the last visited
            // value is returned even if that store is closed.
            int orginValue = (int)mStoreData.storeType;
            int maxTypeCount = (int)StoreType.MaxCount;
            while (true)
            {
                orginValue = GuildCommonFunc.GetNextValeFromSequence(orginValue, StoreManager.GetInstance().storeShowSequenceConfig, isNext);
                if (GetStoreDataFromType((StoreType)(orginValue)).isShopOpened) { break; }
                if ((maxTypeCount -= 1) < 0) { break; }
            }
            return orginValue;
        }

        /// <summary>
        /// 获取已经开放的Store的个数
        /// </summary>
        int GetOpenedStoreCount()
        {
            // Checks every index from 0 to MaxCount - 1. Indexes 5 and 7 are tested through
            // navigation entries 10093 and 10053, index 6 is always counted, and every other index
            // uses its store's isShopOpened.
            int openCount = 0;
            int max = (int)StoreType.MaxCount;
            for (int i = 0; i < max; ++i)
            {
                if (i == 5)
                {
                    NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(10093);
                    if (GuideCondition.IsFulfil(data.conditionConfig))
                    { openCount++; }
                }
                else if (i == 6)
                {
                    ++openCount;
                }
                else if (i == 7)
                {
                    //处理传奇黑市一个特殊case，服务器那边限制需要一个号啥也不做 才能开启，所以这里只能写死了;
                    NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(10053);
                    if (GuideCondition.IsFulfil(data.conditionConfig))
                    { openCount++; }
                }
                else if (GetStoreDataFromType((StoreType)(i)).isShopOpened)
                {
                    ++openCount;
                }
            }
            return openCount;
        }
        #region Listeners

        private void OnClose(GameObject go)
        {
            // Clears listeners on every non-null entry before the panel ends.
            for (int i = 0; i < mStoreItem.Length; i++)
            {
                if (mStoreItem[i] != null)
                {
                    mStoreItem[i].ClearListeners();
                }
            }

            int uiCount = UIManager.GetInstance().GetUICount();
            // Mirrors the NextFrame check, but turns the 3D camera back on when leaving.
            if (uiCount == 2)
            {
                // 是否是从最上面回退
                var controllerList = UIManager.GetInstance().GetUIStack().Values;
                bool isBasePanel = controllerList[uiCount - 1].isBasePanel;
                if (isBasePanel)
                {
                    UIManager.GetInstance().Enable3DCamera(true);
                }
            }


            // The broadcast is sent before mRoot.End.
            EventNotificationCenter.GetInstance().Broadcast("eidolon_info_click_created_prefab");
            mRoot.End();
        }
        #endregion
        #endregion
    }
}
