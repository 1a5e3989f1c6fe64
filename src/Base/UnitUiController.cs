/*
 * Builds the bottom operation bar for a selected unit. It gathers navigation step data, creates
 * one OpButton per step, hooks buttons to move, info, dismantle or upgrade actions, and animates
 * the bar in. The constructor runs InitNavList before Init because Init creates the buttons from
 * mNavList. Once the shared op animation finishes, a coroutine marks the object's GuidePause
 * component as done. Dismantling checks the first remove-cost item and sends a remove request. On
 * success it applies currency and eidolon changes, closes the remove dialog, deletes the unit and
 * resets the bottom panel.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Base {
    public class UnitUiController
    {
        protected LSharpBehavior mBehavior;
        protected UnitUIModel mModel;
        /// <summary>
        /// The constructor replaces this with the model's op button list. CreateNavButton appends
        /// each new button object to it, and PlayBottomAnimation animates the whole list.
        /// </summary>
        protected List<GameObject> mOpObjs = new List<GameObject>();
        protected List<NavigationStepData> mNavList = new List<NavigationStepData>();
        private UnitConfig mConfig;
        private BuildShopDetailController mDetailController;
        private BuildRemoveController mRemoveController;
        /// <summary>
        /// Set when any created step is an upgrade button, which makes CreateNavButton broadcast
        /// the sync notification afterwards.
        /// </summary>
        private bool mIsNeedNotify;
        public UnitUiController (LSharpBehavior beh)
        {
            mBehavior = beh;
            mModel = mBehavior.gameObject.GetComponent<UnitUIModel>();
            mOpObjs = mModel.GetOpButtons();
            InitNavList();
            Init();
        }
        /// <summary>
        /// Clears mIsNeedNotify first, so only buttons created in this run decide whether the
        /// broadcast is sent.
        /// </summary>
        public virtual void Init()
        {
            mIsNeedNotify = false;
            CreateNavButton();
            PlayBottomAnimation();
        }
        private void InitNavList()
        {
            // An empty unit id takes the step types from the global base function button list.
            // Otherwise the steps come from the function ids in the config for the unit's type.
            if(mModel.GetUnitId() == string.Empty)
            {
                JsonValue json = GlobalConfig.GetInstance().GetBaseFunctionBtns() ;
                for(int i = 0; i < json.GetLength(); i++)
                {
                    int type = json.Get(i).GetInt();
                    mNavList.Add(NavigationDataManager.instance.GetNavPathConfig(type));
                }

                return;
            }
            UnitConfig config = UnitManager.GetInstance().GetUnitConfig(mModel.GetUnitType());
            foreach(int id in config.GetFunctionInfo())
            {
                mNavList.Add(NavigationDataManager.instance.GetNavPathConfig(id));
            }
        }

        protected void CreateNavButton()
        {
            // Walks mNavList from its end, so buttons are created in reverse order. With three
            // steps, the step at index 2 is added to the container first.
            for(int i = mNavList.Count - 1; i >= 0; i--)
            {
                OpButton opBtn = OpButton.Create(mNavList[i], mModel.container);
                mOpObjs.Add(opBtn.GetObj());
                SetOpDelegate(mNavList[i], opBtn);
                // The flag is decided by btnType, while SetOpDelegate chooses the click action by
                // id.
                if(mNavList[i].btnType == (int)OpButton.OP_BUTTON_TYPE.UPGRADE)
                {
                    mIsNeedNotify = true;
                }
            }
            BroadcastNotify();
        }
        private void BroadcastNotify()
        {
            if(mIsNeedNotify)
            {
                EventNotificationCenter.GetInstance().Broadcast("sync_build_notify_event");
            }
        }
        /// <summary>
        /// A step whose id matches none of the four menu values gets no click delegate.
        /// </summary>
        protected void SetOpDelegate(NavigationStepData nav, OpButton opBtn)
        {
            switch(nav.id)
            {
                case (int)OpButton.CHOOSE_OP_MENU.MOVE:
                    opBtn.SetClickDelegate(Move);
                    break;
                case (int)OpButton.CHOOSE_OP_MENU.INFO:
                    opBtn.SetClickDelegate(ShowInfo);
                    break;
                case (int)OpButton.CHOOSE_OP_MENU.DISMANTLE:
                    opBtn.SetClickDelegate(ShowDismantle);
                    break;
                case (int)OpButton.CHOOSE_OP_MENU.UPGRADE:
                    opBtn.SetClickDelegate(ShowUpgrade);
                    break;
            }
        }
        /// <summary>
        /// Repositions the container grid before the animation starts, so the buttons animate from
        /// their laid-out positions.
        /// </summary>
        public void PlayBottomAnimation()
        {
            UIGrid grid = mModel.container.GetComponent<UIGrid>();
            grid.Reposition();
            OpAnimation anim = BasePanelController.GetInstance().GetOpAnimation();
            anim.PlayerAnim(mOpObjs);
            mBehavior.StartCoroutine(DelaySendFinishInit());
        }

        /// <summary>
        /// Checks once per coroutine step until the shared op animation reports finished, then sets
        /// IsDone on this object's GuidePause component, which must be present.
        /// </summary>
        private IEnumerator<object> DelaySendFinishInit()
        {
            OpAnimation opAnim = BasePanelController.GetInstance().GetOpAnimation();
            while(!opAnim.IsFinish())
            {
                yield return 1;
            }
            GuidePause readyMono = mBehavior.gameObject.GetComponent<GuidePause>();
            readyMono.IsDone = true;

        }
        /// <summary>
        /// Puts the unit view into move mode, swaps the bottom panel for a move controller bound to
        /// this unit's id, and animates that controller's own button list.
        /// </summary>
        protected void Move()
        {
            UnitViewManager.GetInstance().ChangeToMoveAction();
            UnitUIMoveController moveController = UnitUIMoveController.Create(mModel.GetUnitId());
            BasePanelController.GetInstance().ChangeBottomPanel(moveController.gameObject);
            OpAnimation anim = BasePanelController.GetInstance().GetOpAnimation();
            anim.PlayerAnim(moveController.GetUIListGameObject());
        }
        /// <summary>
        /// Each detail action reloads mConfig from the unit's current info. The dismantle cost
        /// check later reads this field.
        /// </summary>
        protected void ShowInfo()
        {
            BaseBuildShopDetail detail = new InfoBuildDetail();
            mConfig = UnitManager.GetInstance().GetUnitInfo(mModel.GetUnitId()).GetUnitConfig();
            detail.SetUnitConfig(mConfig);
            mDetailController = BuildShopDetailController.Create();
            mDetailController.Init(detail);
        }
        /// <summary>
        /// The dialog's button calls the parameterless OnNetRemoveBuild. The remove controller is
        /// kept so RemoveUnitSuccess can close it.
        /// </summary>
        protected void ShowDismantle()
        {
            BaseBuildShopDetail detail = new RemoveBuildDetail();
            mConfig = UnitManager.GetInstance().GetUnitInfo(mModel.GetUnitId()).GetUnitConfig();
            detail.SetUnitConfig(mConfig);
            detail.SetBtnDel(OnNetRemoveBuild);
            mRemoveController = BuildRemoveController.Create(detail);
        }
        protected void ShowUpgrade()
        {
            BaseBuildShopDetail detail = new BaseBuildShopDetail();
            mConfig = UnitManager.GetInstance().GetUnitInfo(mModel.GetUnitId()).GetUnitConfig();
            detail.SetUnitConfig(mConfig);
            detail.SetBtnDel(OnUpgradeBuild);
            mDetailController = BuildShopDetailController.Create();
            mDetailController.Init(detail);
        }
        /// <summary>
        /// The upgrade button only shows the no_function tip.
        /// </summary>
        void OnUpgradeBuild()
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("no_function"), true);
        }
        /// <summary>
        /// Shows a confirm dialog whose text includes the offset of the first remove-cost item, and
        /// sends confirmation to the GameObject overload of OnNetRemoveBuild.
        /// </summary>
        void OnRemoveBuild()
        {
            string costDesc = LanguageManager.GetInstance().GetText("dismantle_build_desc");
            TalraTo.ConfirmDlg.CreateConfirm(OnNetRemoveBuild, null,
                    string.Format(costDesc, mConfig.GetRemoveCostInfo().GetCostItems()[0].GetOffset()));
        }
        /// <summary>
        /// Both overloads return without sending when the cost check fails. Otherwise they send the
        /// unit id in a remove request.
        /// </summary>
        void OnNetRemoveBuild(GameObject go)
        {
            if(IsNotEnoughMoney())
            {
                return;
            }
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_REMOVE_UNIT, RemoveUnitSuccess);
            cmd.AddField("id", mModel.GetUnitId());
            SocketManager.GetInstance().Send(cmd);
        }
        void OnNetRemoveBuild()
        {
            if(IsNotEnoughMoney())
            {
                return;
            }

            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_REMOVE_UNIT, RemoveUnitSuccess);
            cmd.AddField("id", mModel.GetUnitId());
            SocketManager.GetInstance().Send(cmd);
        }
        /// <summary>
        /// Applies the currency change first, then adds each entry of changeEidolonInfo when that
        /// field is present. mRemoveController must already be set by ShowDismantle before the
        /// dialog is closed here.
        /// </summary>
        void RemoveUnitSuccess(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            if(!json.Get("changeEidolonInfo").IsNull())
            {
                JsonValue arr = json.Get("changeEidolonInfo");
                for(int i = 0; i < arr.GetLength(); i++)
                {
                    EidolonInfo eiInfo = new EidolonInfo();
                    eiInfo.Init(arr.Get(i));
                    EidolonManager.GetInstance().AddEidolonInfo(eiInfo);
                }
            }
            mRemoveController.OnClose();
            UnitViewManager.GetInstance().DeleteUnit(mModel.GetUnitId());
            BasePanelController.GetInstance().ResetBottomPanel();
        }

        /// <summary>
        /// Checks only the first remove-cost item. When it is short, shows the not-enough tip for
        /// its item type and returns true. An empty cost list throws at the index.
        /// </summary>
        bool IsNotEnoughMoney()
        {
            KnapsackItem costItem = mConfig.GetRemoveCostInfo().GetCostItems()[0];
            if(!KnapsackManager.GetInstance().IsItemEnough(costItem))
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(
                    GlobalConfig.GetKnapsackNotEnoughTip(costItem.GetItemType(), true), true);
                return true;
            }
            return false;
        }
    }
}
