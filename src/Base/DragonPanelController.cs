/*
 * Builds and drives a dragon panel made of a list, a model view and three tabs (detail info,
 * advance, train). The constructor looks up the UI controls, wires click handlers and event-center
 * listeners, and defers creating the sub-controllers until a "NextFrame" event calls InitInfo.
 * Selecting a dragon in the list reaches DragonChooseChange, which refreshes the shared
 * DragonItemBLL, the model, the current tab and the tab badges. The train and advance
 * sub-controllers report data changes back through DragonDataChange. mDragonId and mNowView are
 * the state every tab method reads or writes, and closing removes the event-center listeners
 * before ending the panel.
 */
using UnityEngine;

namespace Base
{
	public class DragonPanelController
	{
        /// <summary>
        /// Tab identifiers, used both for the remembered tab in mNowView and for the start tab
        /// passed to Create.
        /// </summary>
        public enum NowView
        {
            detailInfo,
            adv,
            train
        }
        #region public 变量

        public GameObject exitBtn;
        public GameObject listObj;
        public GameObject modelObj;
        public GameObject advObj;
        public GameObject detailObj;
        public GameObject trainObj;

        #endregion

        #region private 变量

        /// <summary>
        /// Last tab shown; RefreshNowView reads it to decide what to redraw when the selection
        /// changes. InitInfo resets it to detailInfo, so the adv initial value does not survive
        /// initialisation.
        /// </summary>
        private NowView mNowView = NowView.adv;
        GameObject mPropChangeSite;

        DragonListController mListCtrl;
        DragonModelController mModelCtrl;
        DragonAdvanceController mAdvDetailCtrl;
        DragonTrainController mTrainCtrl;
        DragonDetailInfo mDetailInfoCtrl;

        LSharpBehavior mBehavior;
        UIComponent mRoot;

        UIToggle mInfoToggle;
        UIToggle mTrainToggle;
        UIToggle mAdvToggle;

        int mDragonId;
        DragonItemBLL mNowBLL;

        #endregion

        #region tab内容

        private UILabel mTrainCostItemValLabel;
        private GameObject mTrainCostItemAdd;

        #endregion

        #region 初始化及生成
        /// <summary>
        /// Tab requested by Create; InitInfo applies it only when isNew is set.
        /// </summary>
        private NowView mCurState;
        private int mInitId; //初始显示id
        /// <summary>
        /// Set only by Create, so a panel built any other way skips selecting mInitId and applying
        /// mCurState in InitInfo.
        /// </summary>
        private bool isNew = false;
		public DragonPanelController (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mRoot = mBehavior.GetComponent<UIComponent>();
            
            // Marks the panel as not ready for the guide; InitInfo sets it ready once the
            // sub-controllers exist.
            GuidePause.SetReady(mBehavior.gameObject, false);
			InitModel();
            ListenerEvent();

            // Sub-controllers are created only when this event fires, so mListCtrl, mModelCtrl and
            // the tab controllers stay null until InitInfo runs.
            mRoot.AddEventListener("NextFrame", InitInfo, mBehavior.GetInstanceID().ToString());
        }

        /// <summary>
        /// The fields set after GetControllerObj returns are read later by InitInfo, which runs on
        /// the deferred "NextFrame" event and so sees them already assigned.
        /// </summary>
        public static DragonPanelController Create(int dragonId, NowView state)
        {
            var go = AssetBundleLoad.Instance.CreateGameObject("DragonPanel");
            var controller = BaseBehavior.GetControllerObj<DragonPanelController>(go);
            controller.mInitId = dragonId;
            controller.mCurState = state;
            controller.isNew = true;
            return controller;
        }

        /// <summary>
        /// Sets the toggle and also calls the show method, because the onClick handlers wired in
        /// InitModel respond to clicks, not to value changes. ShowAdv and ShowTrain can still
        /// refuse a dragon that is not unlocked, leaving the toggle checked but the view unchanged.
        /// </summary>
        public void SetCurState(NowView state)
        {
            switch (state)
            {
                case NowView.detailInfo:
                    mInfoToggle.value = true;
                    ShowDetailInfo(mInfoToggle.gameObject);
                    break;
                case NowView.adv:
                    mAdvToggle.value = true;
                    ShowAdv(mAdvToggle.gameObject);
                    break;
                case NowView.train:
                    mTrainToggle.value = true;
                    ShowTrain(mTrainToggle.gameObject);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs in the constructor before ListenerEvent, which depends on exitBtn being assigned
        /// here.
        /// </summary>
        void InitModel()
        {
            mPropChangeSite = mBehavior.GetCtrl("dragon_prop_change_site");

            mTrainCostItemAdd = mBehavior.GetCtrl("train_cost_ItemAdd_Sprite");

            mInfoToggle = mBehavior.GetCtrl("dragon_detailInfo_toggle").GetComponent<UIToggle>();
            mTrainToggle = mBehavior.GetCtrl("dragon_train_toggle").GetComponent<UIToggle>();
            mAdvToggle = mBehavior.GetCtrl("dragon_adv_toggle").GetComponent<UIToggle>();

            exitBtn = mBehavior.GetCtrl("dragon_exit_btn");
            listObj = mBehavior.GetCtrl("dragon_list");
            modelObj = mBehavior.GetCtrl("dragon_model");
            advObj = mBehavior.GetCtrl("dragon_advance");
            detailObj = mBehavior.GetCtrl("dragon_detailInfo");
            trainObj = mBehavior.GetCtrl("dragon_train");

            mTrainCostItemValLabel = mBehavior.GetLabel("train_cost_ItemVal_Label");

            UIEventListener.Get(mTrainCostItemAdd).onClick = OnShowAddTrainCost;
            UIEventListener.Get(mInfoToggle.gameObject).onClick = ShowDetailInfo;
            UIEventListener.Get(mTrainToggle.gameObject).onClick = ShowTrain;
            UIEventListener.Get(mAdvToggle.gameObject).onClick = ShowAdv;

            RefreshTrianCostValLab();
        }

        void OnShowAddTrainCost(GameObject go)
        {

            // Opens the buy dialog for the same item id whose count RefreshTrianCostValLab
            // displays.
            KnapsackBuyFactory.GetInstance().CreateBuyInfo(3030);
        }

        /// <summary>
        /// Fallback used when the remembered tab is locked for the new dragon; it re-enables and
        /// checks the detail toggle so the UI matches mNowView.
        /// </summary>
        void ShowDefaultView()
        {
            mNowView = NowView.detailInfo;
            mInfoToggle.enabled = true;
            mInfoToggle.Set(true);
            ShowDetailInfo(null);
        }

        public void RefreshTrianCostValLab()
        {
            mTrainCostItemValLabel.text = KnapsackManager.GetInstance().GetItemNum(3030).ToString();
        }

        /// <summary>
        /// Re-shows the remembered tab for the current mDragonId. The adv branch requires ownership
        /// through a fresh DragonItemBLL, and the train branch requires a DragonManager record.
        /// Example: mNowView is train and the new dragon has no record, so ShowDefaultView switches
        /// to the detail tab.
        /// </summary>
        void RefreshNowView()
        {
            switch (mNowView)
            {
                case NowView.adv:
                    DragonItemBLL bll = new DragonItemBLL();
                    bll.RefreshData(mDragonId);
                    if(bll.IsOwned())
                        ShowAdv(null);
                    else
                        ShowDefaultView();
                    break;

                case NowView.detailInfo:
                    ShowDetailInfo(null);
                    break;
                case NowView.train:
                    if (IsDragonUnLock())
                        ShowTrain(null);
                    else
                        ShowDefaultView();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// List-selection callback. mNowBLL is created lazily here, and DragonDataChange and
        /// RefreshTabs both use it, so a selection must happen before either runs. mDragonId is
        /// assigned before RefreshNowView because the show methods read it.
        /// </summary>
        void DragonChooseChange(int dragonId)
        {
            if(mNowBLL == null)
            {
                mNowBLL = new DragonItemBLL();
            }
            mNowBLL.RefreshData(dragonId);
            mDragonId = dragonId;
            mModelCtrl.RefreshData(mDragonId);

            RefreshNowView();
            RefreshTabs(mDragonId);
        }

        /// <summary>
        /// Callback from the train and advance controllers. It keeps the current tab and refreshes
        /// the model, badges, the list entry and the cost label for the changed dragon.
        /// </summary>
        void DragonDataChange(int dragonId)
        {
            mNowBLL.RefreshData(dragonId);
            mModelCtrl.RefreshData(dragonId);
            RefreshTabs(dragonId);
            mListCtrl.RefreshItem(dragonId);
            RefreshTrianCostValLab();
        }

        void ShowDetailInfo(GameObject go)
        {
            mNowView = NowView.detailInfo;
            mDetailInfoCtrl.RefreshData(mDragonId);
        }

        /// <summary>
        /// When the dragon has no DragonManager record, a tip is shown and mNowView is left
        /// unchanged.
        /// </summary>
        void ShowAdv(GameObject go)
        {
            if (!IsDragonUnLock())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("open_after_dragon_summon"), true);
                return;
            }
            mNowView = NowView.adv;
            mAdvDetailCtrl.RefreshData(mDragonId);
        }

        void ShowTrain(GameObject go)
        {
            if (!IsDragonUnLock())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("open_after_dragon_summon"), true);
                return;
            }
            mNowView = NowView.train;
            mTrainCtrl.RefreshData(mDragonId);
        }

        #endregion

        /// <summary>
        /// Both event-center listeners registered here are removed again in OnClose.
        /// </summary>
        void ListenerEvent()
        {
            UIEventListener.Get(exitBtn).onClick = OnClose;
            EventNotificationCenter.GetInstance().AddListener("back_refresh_panel", OnRefreshPanel);
            EventNotificationCenter.GetInstance().AddListener<JsonValue, JsonValue>("refresh_hero_prop", ShowPropChange);
        }

        void ShowPropChange(JsonValue before, JsonValue after)
        {
            HeroPropWeakTipAction.Create(before, after, mPropChangeSite);
        }

        #region 延迟加载

        /// <summary>
        /// Order matters: every sub-controller is created before ListenerDelegate links their
        /// callbacks, and the list is initialised only after that. With isNew, the list entry for
        /// mInitId is checked first and the requested tab is applied afterwards.
        /// </summary>
        public void InitInfo(GameObject go)
        {
            mNowView = NowView.detailInfo;
            InitList();
            InitDragonModel();
            InitAdvDetail();
            InitDetailInfo();
            InitTrain();
            ListenerDelegate();

            mListCtrl.Init();

            GuidePause.SetReady(mBehavior.gameObject, true);

            if (isNew) {
                mListCtrl.GetListCtrByDragonId(mInitId).OnCheckedMe();
                SetCurState(mCurState);
            }
        }

        void InitTrain()
        {
            mTrainCtrl = DragonTrainController.Create(trainObj);
        }

        void InitDetailInfo()
        {
            mDetailInfoCtrl = DragonDetailInfo.Create(detailObj);
        }

        void InitAdvDetail()
        {
            mAdvDetailCtrl = DragonAdvanceController.Create(advObj);
        }

        void InitList()
        {
            mListCtrl = DragonListController.Create(listObj);
        }

        void InitDragonModel()
        {
             mModelCtrl = DragonModelController.Create(modelObj);
        }

        /// <summary>
        /// List selection drives DragonChooseChange, train and advance changes drive
        /// DragonDataChange, and the model's dispatch refreshes the list.
        /// </summary>
        void ListenerDelegate()
        {
            mListCtrl.AddDetailCallBack(DragonChooseChange);
            mTrainCtrl.AddTrainCallBack(DragonDataChange);
            mAdvDetailCtrl.AddAdvCallBack(DragonDataChange);
            mModelCtrl.AddDispatchCallBack(mListCtrl.RefreshList);

        }
        /// <summary>
        /// A dragon counts as unlocked when DragonManager holds info for mDragonId.
        /// </summary>
        bool IsDragonUnLock()
        {
            return DragonManager.GetInstance().GetInfoById(mDragonId) != null;
        }

        #endregion

        #region 封装功能

        /// <summary>
        /// Badges come from mNowBLL, so a dragon must have been selected first. The train tab is
        /// locked when the dragon has no DragonManager record. The advance tab is locked when a
        /// fresh DragonItemBLL for mDragonId reports it not owned. Locking disables the toggle
        /// component and shows its lock icon.
        /// </summary>
        public void RefreshTabs(int dragonId)
        {
            if (mNowBLL.IsCanAdvance())
            {
                mAdvToggle.transform.Find("dragon_info_advance_tip_icon").gameObject.SetActive(true);
            }
            else
            {
                mAdvToggle.transform.Find("dragon_info_advance_tip_icon").gameObject.SetActive(false);
            }
            if (mNowBLL.IsCanTrain())
            {
                mTrainToggle.transform.Find("dragon_info_train_tip_icon").gameObject.SetActive(true);
            }
            else
            {
                mTrainToggle.transform.Find("dragon_info_train_tip_icon").gameObject.SetActive(false);
            }

            if (!IsDragonUnLock())
            {
                mTrainToggle.enabled = false;
                mTrainToggle.transform.Find("dragon_traintab_Nochecked/lock_icon").gameObject.SetActive(true);
            }
            else
            {
                mTrainToggle.enabled = true;
                mTrainToggle.transform.Find("dragon_traintab_Nochecked/lock_icon").gameObject.SetActive(false);
            }

            DragonItemBLL bll = new DragonItemBLL();
            bll.RefreshData(mDragonId);
            if (!bll.IsOwned())
            {
                mAdvToggle.enabled = false;
                mAdvToggle.transform.Find("dragon_advtab_Nochecked/lock_icon").gameObject.SetActive(true);
            }
            else
            {
                mAdvToggle.enabled = true;
                mAdvToggle.transform.Find("dragon_advtab_Nochecked/lock_icon").gameObject.SetActive(false);
            }
             
        }

        #endregion

        #region button事件

        /// <summary>
        /// Receiving "back_refresh_panel" closes this panel.
        /// </summary>
        public void OnRefreshPanel()
        {
            OnClose(null);
        }

        //关闭界面
        public void OnClose(GameObject go)
        {
            // Listeners are removed first so the event center stops calling into a closed panel.
            // Ending the root component is preferred, and destroying the GameObject is the
            // fallback when no root exists.
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue, JsonValue>("refresh_hero_prop", ShowPropChange);
            EventNotificationCenter.GetInstance().RemoveListener("back_refresh_panel", OnRefreshPanel);
            if (mRoot != null)
                mRoot.End();
            else if (mBehavior != null)
                mBehavior.DestroyGameObject(mBehavior.gameObject);
        }
        
        #endregion
	}
}
