/*
 * Drives a dispatch panel for one building. InitStart looks up the panel's controls by an optional
 * name prefix, hides the shared BasePanel and starts the camera animation, and OnExitPanel undoes
 * all three. The building on show is held in buildId_ and copied into DispatchEidolonManager's
 * current unit id. The page arrows walk UnitManager's units of type buildType_ and reload the
 * panel from each unit's extra JSON. Server replies go to the virtual LoadDisInfoSuccess and
 * GetGoodsSuccess, and CreateEidolonList fills four item slots that RefreshShrineItem later
 * updates by index.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
namespace Base
{
	public class DispatchBasePanelController
	{
        /// <summary>
        /// Holds the item controllers built by CreateEidolonList at indexes 0 to 3, matching
        /// CREATE_DISPATCH_MAX_NUM. RefreshShrineItem reads this array with the same index.
        /// </summary>
        protected GoldEidolonItemController[] itemList = new GoldEidolonItemController[4];
        const int CREATE_DISPATCH_MAX_NUM = 4;
        public string buildType_;    
        public GameObject exitBtn_;
        public GameObject exitBgBtn_;
        public GameObject bottomTable_;
        public GameObject getCoinBtn_;
        public GameObject goodsEidolonItem_;
        public GameObject nextPageBtn_;
        public GameObject prePageBtn_;
        public UILabel titleLab_;
        public BJLanguageTextPair curVateLabel_;
        public BJLanguageTextPair curNumLabel_;
        public BJLanguageTextPair maxNumLabel_;
        public BJLanguageTextPair getCoinBtnLabel_;
        public BJLanguageTextPair curVateValueLabel_;
        public UILabel curNumValueLabel_;
        public string titleStr_;
        protected LSharpBehavior behavior_;
        protected GameObject mBasePanel_;
        protected ShrineExpState shrineState_;
        protected int lastTime_;
        /// <summary>
        /// Command id for the request sent by OnGetAllCoin. It is set through SetCommandNum and
        /// stays at the default 0 until that call.
        /// </summary>
        protected short commnadNum_;
        protected UIComponent mRoot;
        /// <summary>
        /// Id of the unit on show. The page searches and both network requests read it, so it must
        /// be set before any of them run.
        /// </summary>
        protected string buildId_;
        protected int vateNum_;
        protected int curNumValue_;
        protected int maxNumValue_;
        protected Timer timer_;

        private bool canOpenShrine_;
        private DispatchUIAnim mUiAnim;

        /// <summary>
        /// The behaviour is stored first because InitStart reads every control through it. The
        /// panel then initialises with no name prefix.
        /// </summary>
        public DispatchBasePanelController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart(string.Empty);
        }
        /// <summary>
        /// Leaves behavior_ unset, so behavior_ must be assigned before InitStart is called.
        /// </summary>
        public DispatchBasePanelController()
        { 
        }


        /// <summary>
        /// str is put in front of every control name, so one prefab can carry the controls of
        /// several panels. The shared BasePanel is faded to alpha 0 here and set back to 1 only in
        /// OnExitPanel.
        /// </summary>
        public virtual void InitStart(string str)
        {
            mRoot = behavior_.GetComponent<UIComponent>();
            mBasePanel_ = GameObject.Find("BasePanel");
            mBasePanel_.GetComponent<UIComponent>().GetPanel().alpha = 0;

            nextPageBtn_ = behavior_.GetCtrl(str + "next_sign");
            prePageBtn_ = behavior_.GetCtrl(str + "pre_sign");
            titleLab_ = behavior_.GetLabel(str + "title_lab");
            exitBtn_ = behavior_.GetCtrl(str + "exit_panel_btn");
            exitBgBtn_ = behavior_.GetCtrl(str + "exit_bg_btn");
            bottomTable_ = behavior_.GetCtrl(str + "botton_table");
            getCoinBtn_ = behavior_.GetCtrl(str + "get_goods_btn");
            goodsEidolonItem_ = behavior_.GetCtrl(str + "eidolon_item_obj");
            getCoinBtnLabel_ = behavior_.GetTextPair(str + "get_goods_btn_label");

            // The background exit button is optional, while the other four buttons are wired
            // without a null check.
            if (exitBgBtn_ != null)
            {

                UIEventListener.Get(exitBgBtn_).onClick = OnExitPanel;
            }
            UIEventListener.Get(exitBtn_).onClick = OnExitPanel;
            UIEventListener.Get(getCoinBtn_).onClick = OnGetAllCoin;
            UIEventListener.Get(nextPageBtn_).onClick = OnTurnNext;
            UIEventListener.Get(prePageBtn_).onClick = OnTurnPre;
            // For the prefix returned by GetPreShrine, the rate and count labels are not looked up
            // and stay null.
            if (str != DispatchEidolonManager.GetInstance().GetPreShrine())
            {
                curVateLabel_ = behavior_.GetTextPair(str + "cur_get_vate_label");
                curNumLabel_ = behavior_.GetTextPair(str + "get_num_label");
                maxNumLabel_ = behavior_.GetTextPair(str + "max_produce_num_label");
                curVateValueLabel_ = behavior_.GetTextPair(str + "cur_get_vate_value_label");
                curNumValueLabel_ = behavior_.GetLabel(str + "get_num_value");
            }
            // The animation object is kept so that OnExitPanel can call FinishAnim on the same
            // instance.
            mUiAnim = new DispatchUIAnim(behavior_);
            mUiAnim.StartAnim();
        }

        /// <summary>
        /// Pages forward without a network call: the next unit's extra JSON goes straight into
        /// LoadDisInfoSuccess. buildId_ is updated before SetPreNextActive because both searches
        /// start from it. At the last unit GetNextUnitInfo returns null and nothing changes.
        /// </summary>
        public virtual void OnTurnNext(GameObject go)
        {
            UnitInfo info = GetNextUnitInfo();
            if (info == null)
            {
                return; 
            }

            buildId_ = info.GetId();
            DispatchEidolonManager.GetInstance().SetCurUnitId(buildId_);
            LoadDisInfoSuccess(info.GetExtraJson());
            SetPreNextActive();
            titleLab_.text = LanguageManager.GetInstance().GetText(titleStr_) + info.GetExtraName();
        }

        /// <summary>
        /// Works like OnTurnNext but uses GetPreUnitInfo, and does nothing on the first unit.
        /// </summary>
        public virtual void OnTurnPre(GameObject go)
        {
            UnitInfo info = GetPreUnitInfo();
            if (info == null)
            {
                return;
            }
            buildId_ = info.GetId();
            DispatchEidolonManager.GetInstance().SetCurUnitId(buildId_);
            LoadDisInfoSuccess(info.GetExtraJson());
            SetPreNextActive();
            titleLab_.text = LanguageManager.GetInstance().GetText(titleStr_) + info.GetExtraName();
        }


        /// <summary>
        /// Clears the manager's current unit id, reverses StartAnim, shows BasePanel again and ends
        /// this UI.
        /// </summary>
        public void OnExitPanel(GameObject go)
        {
            DispatchEidolonManager.GetInstance().SetCurUnitId(string.Empty);
            mUiAnim.FinishAnim();
            mBasePanel_.GetComponent<UIComponent>().GetPanel().alpha = 1;
            mRoot.End();
        }

        /// <summary>
        /// Rebuilds the four item slots from scratch, reading indexes 0 to 3 of json and of the VIP
        /// list. A slot whose position is within the unlocked count gets isFirst true. For example,
        /// with a list of 0, 2, 5, 8 and VIP level 3 the count is 2, so slots 0 and 1 get true and
        /// slots 2 and 3 get false.
        /// </summary>
        public void CreateEidolonList(JsonValue json,string vipOpen,string preStr)
        {
            BJUtility.ClearChild(bottomTable_);
            bool isFirst = false;
            JsonValue vipOpenList = DispatchEidolonManager.GetInstance().GetVipOpenList(vipOpen);
            int canDispatchNum = GetCanDispatchEidolonNum(vipOpenList);

            for (int i = 0; i < CREATE_DISPATCH_MAX_NUM; i++)
            {
                GameObject item = NGUITools.AddChild(bottomTable_, goodsEidolonItem_);
                item.SetActive(true); 
                GoldEidolonItemController itemC = BaseBehavior.GetControllerObj<GoldEidolonItemController>(item);

                itemList[i] = itemC;
                if (i + 1 > canDispatchNum)
                {
                    isFirst = false;
                }
                else
                {
                    isFirst = true;
                }

                itemC.Init(json.Get(i), vipOpenList.Get(i).GetInt(), preStr, this,isFirst,canDispatchNum);
            }
            // Asks the grid to lay out the new children on its next update.
            bottomTable_.GetComponent<UIGrid>().repositionNow = true;
        }

        /// <summary>
        /// Counts every entry whose required VIP level is at most the player's. Entries anywhere in
        /// the list are counted, not only a leading run.
        /// </summary>
        private int GetCanDispatchEidolonNum(JsonValue listJson)
        {
            int count = 0;
            int vipLevel = VipManager.GetInstance().GetVipLevel();
            for (int i = 0; i < listJson.GetLength(); i++)
            {
                if (vipLevel >= listJson.Get(i).GetInt())
                {
                    count += 1;
                }
            }
            return count;
        }

        /// <summary>
        /// Requests the current building's data. The reply goes to LoadDisInfoSuccess, which is
        /// empty in this class.
        /// </summary>
        public void LoadGoodsMineInfo(short commandId)
        {
            SocketNetCommand cmd = new SocketNetCommand(commandId, LoadDisInfoSuccess);
            cmd.AddField("buildingId", buildId_);
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// Empty hook for building data, called both by network replies and by paging.
        /// </summary>
        public virtual void LoadDisInfoSuccess(JsonValue jsonData)
        {
        }

        /// <summary>
        /// Sends commnadNum_ with the current building id, so SetCommandNum must be called first.
        /// GetGoodsSuccess handles the reply.
        /// </summary>
        public void OnGetAllCoin(GameObject go)
        {
            SocketNetCommand cmd = new SocketNetCommand(commnadNum_, GetGoodsSuccess);
            cmd.AddField("buildingId", buildId_);
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// Turns the reply into a RewardInfo and passes it to RewardManager's currency handling
        /// with the flags true and false.
        /// </summary>
        public virtual void GetGoodsSuccess(JsonValue jsonData)
        {
            RewardInfo rewardInfo = new RewardInfo(jsonData);
            RewardManager.GetInstance().ProcessCurrency(rewardInfo, true, false);
        }



        public void SetCommandNum(short netCode)
        {
            commnadNum_ = netCode;
        }

        /// <summary>
        /// Updates slot num according to shrineState_, and passes lastTime_ only in the expNotMax
        /// case. Any other state leaves the slot unchanged. num must be 0 to 3, and
        /// CreateEidolonList must already have run.
        /// </summary>
        public void RefreshShrineItem(int num)
        {
            switch (this.shrineState_)
            {
                case ShrineExpState.expMax:
                    itemList[num].ExpMax();
                    break;
                case ShrineExpState.noExp:
                    itemList[num].NoExp();
                    break;
                case ShrineExpState.expNotMax:
                    itemList[num].ExpNotMax(lastTime_);
                    break;
            }
        }

        public void SetCanOpenShrine(bool val)
        {
            canOpenShrine_ = val;
        }

        public bool GetCanOpenShrine()
        {
            return canOpenShrine_;
        }

        /// <summary>
        /// Walks the units in the enumeration order of GetUnitInfos().Values and keeps only those
        /// of type buildType_. It returns the first such unit after the one whose id equals
        /// buildId_. It returns null when buildId_ is the last of its type or is not found.
        /// </summary>
        public virtual UnitInfo GetNextUnitInfo()
        {
            bool isPreInfo = false;

            foreach (UnitInfo info in UnitManager.GetInstance().GetUnitInfos().Values)
            {
                if (info.GetUnitType().Equals(buildType_))
                {
                    if (isPreInfo == true)
                    {
                        return info;                        
                    }
                    else if (info.GetId().Equals(buildId_))
                    {
                        isPreInfo = true;
                    }
                }
                
            }
            return null;
        }

        /// <summary>
        /// Remembers the last matching unit seen and returns it on reaching buildId_. It returns
        /// null when buildId_ is the first of its type or is absent.
        /// </summary>
        public virtual UnitInfo GetPreUnitInfo()
        {
            UnitInfo lastInfo = null;


            foreach (UnitInfo info in UnitManager.GetInstance().GetUnitInfos().Values)
            {
                if (info.GetUnitType().Equals(buildType_))
                {
                    if (info.GetId().Equals(buildId_) && lastInfo != null)
                    {
                        return lastInfo;
                    }

                    lastInfo = info;
                }

            }
            return null;
        }

        /// <summary>
        /// Shows each arrow only when a neighbour exists. Each call therefore runs both searches
        /// over all units.
        /// </summary>
        public void SetPreNextActive()
        {
            if (GetNextUnitInfo() == null)
            {
                nextPageBtn_.SetActive(false);
            }
            else
            {
                nextPageBtn_.SetActive(true);
            }

            if (GetPreUnitInfo() == null)
            {
                prePageBtn_.SetActive(false);
            }
            else
            {
                prePageBtn_.SetActive(true);
            }
        }
    }
}
