/*
 * Drives one eidolon entry in a dispatch list. Init binds prefixed child controls, reads the
 * eidolon and works out whether it is free, dispatched to the current unit or busy elsewhere. It
 * also renames the item so its name encodes state, level gap and star gap. Clicks toggle dispatch
 * through the owning EidolonListBaseController, which keeps the dispatch count. A busy entry opens
 * the detail panel, whose cancel path sends a network request and re-derives state from the reply.
 * Entries using the shrine prefix also get an experience slider and a max-level lock.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{ 
    public class DispatchEidolonListItemController
    {
        private const string PLAYER_ICON_GRAY = "player_icons_gray_atlas";
        private const string PLAYER_ICON = "player_icons_atlas";

        /// <summary>
        /// shrine.
        /// </summary>
        public UISlider listSlider_;
        private GameObject iconParent_;
       
        private int eidolonId_;
        private EidolonInfo eidolonInfo_;
        public UISprite busyicon_;
        public GameObject listToggle_;
        public UILabel itemStarLabel_;
        public UILabel eidolonLevel_;
        public GameObject eidolonBusySprite_;
        public GameObject levelMax_;
        public UIWidget notMaxFore_;
        public UIWidget maxFore_;
        public GameObject itemIcon_;
        public GameObject childObj_;
        private bool shrineLevelMax_;
        private KnapsackIconView view_;
        private BaseEidolonState state_;
        private EidolonListBaseController controller_;
        private LSharpBehavior behavior_;
        
        private Dictionary<int, EidolonInfo> eidolonList;

        #region --InitAndCreate--
        public DispatchEidolonListItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }

        public void InitStart()
        {
            
        }

        /// <summary>
        /// The prefab copy is activated before the controller is fetched, and Init receives the
        /// prefix str that selects which named child controls to bind.
        /// </summary>
        public static DispatchEidolonListItemController Create(GameObject parent, GameObject preObj, int eidolonId, 
                                    EidolonListBaseController controller, string str)
        {
            GameObject newObj = NGUITools.AddChild(parent, preObj);
            newObj.SetActive(true);
            DispatchEidolonListItemController item = BaseBehavior.GetControllerObj<DispatchEidolonListItemController>(newObj);

            item.Init(eidolonId, controller, str);
            return item;
        }

        /// <summary>
        /// The prefix str is prepended to every control name, so one prefab layout serves each
        /// dispatch building.
        /// </summary>
        public void Init(int eidolonId, EidolonListBaseController controller, string str)
        {
            iconParent_ = behavior_.GetCtrl(str + "eidolon_list_icon_parent");
            busyicon_ = behavior_.GetSprite(str + "eidolon_busy_icon_sprite");
            listToggle_ = behavior_.GetCtrl(str + "eidolon_list_toggle_sprite");
            itemStarLabel_ = behavior_.GetLabel(str + "eidolon_list_star_label");
            eidolonLevel_ = behavior_.GetLabel(str + "eidolon_list_level_label");
            eidolonBusySprite_ = behavior_.GetCtrl(str + "eidolon_busy_sprite");
            itemIcon_ = behavior_.GetCtrl(str + "eidolon_list_icon_sprite");
            childObj_ = behavior_.GetCtrl(str + "eidolon_list_item_child_obj");
            
            eidolonList = EidolonManager.GetInstance().GetEidolonInfoMap();
            // When the id is unknown, the item is renamed, its content is destroyed and no click
            // listener is attached, so the leftover entry does nothing. It also skips
            // RefreshRealEidolonNum.
            if (!eidolonList.ContainsKey(eidolonId))
            {
                behavior_.gameObject.name = "empty" + eidolonId;
                GameObject.Destroy(childObj_);
                return;
            }

            controller.RefreshRealEidolonNum();

            eidolonInfo_ = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId);
            UIEventListener.Get(behavior_.gameObject).onClick = OnDispatch;

            itemStarLabel_.text = BJUtility.CreateQualityStarMini(eidolonInfo_.GetStar());
            eidolonId_ = eidolonInfo_.GetEidolonID();
            eidolonLevel_.text = eidolonInfo_.GetLevel().ToString();
            // controller_ and view_ must be set before JudgeState, because JudgeState can call
            // AddDispatchNum and a busy state refreshes the icon atlas.
            controller_ = controller;
            view_ = iconParent_.GetComponent<KnapsackIconView>();
            view_.Refresh(eidolonInfo_.GetEidolonID(), false);
            JudgeState();
                        
            //shrine slider.
            if (str == DispatchEidolonManager.GetInstance().GetPreShrine())
            {
                // Runs after JudgeState because its max-level branches depend on whether state_ is
                // busy.
                InitShrineText();
            }
        }
        #endregion

        #region --logic--
        /// <summary>
        /// The tap cycles normal to dispatched and back, and refreshes the count text and visuals
        /// afterwards. A shrine entry locked at max level ignores taps. A busy entry opens the
        /// detail panel with CancelDispatch as its callback instead of changing state.
        /// </summary>
        public void OnDispatch(GameObject go)
        {
            if (GetIsLvMax())
            {
                return;
            }
            if (state_ == BaseEidolonState.busy)
            {
                if (controller_.grid.gameObject == null)
                {
                    return;
                }
                controller_.OnShowDispatchDetail(eidolonId_, CancelDispatch);
            }
            else if (state_ == BaseEidolonState.normal)
            {
                // The tap is refused once the controller's dispatch count reaches its maximum, so
                // state and count stay unchanged.
                if (controller_.GetMaxDispatch() == controller_.GetDispatchNum())
                {
                    return;
                }
                state_ = BaseEidolonState.dispatched;
                controller_.AddDispatchNum();
                listToggle_.SetActive(true);
                controller_.OnCloseDispatchDetail();
            }
            else
            {
                state_ = BaseEidolonState.normal;
                controller_.CutDispatchNum();
                // The toggle is hidden here because RefreshState(normal) only hides the busy icon.
                listToggle_.SetActive(false);
                controller_.OnCloseDispatchDetail();
            }
            controller_.RefreshDispatchNumText();
            RefreshState(state_);
        }

        public void CancelDispatch()
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_CANCEL_DISPATCH, 
                                            SuccessCancel);
            command.AddField("eidolonId", eidolonId_);
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// The building id is read from the old eidolonInfo_ before it is replaced, so the "extra"
        /// data reaches the building the eidolon was taken from. JudgeState then re-derives state
        /// and name from the new record.
        /// </summary>
        public void SuccessCancel(JsonValue json)
        {
            EidolonInfo info = new EidolonInfo();
            info.Init(json.Get("eidolon"));
            EidolonManager.GetInstance().ChangeEidolonInfo(info);

            string curUnitId = eidolonInfo_.GetGuardBuildingId();
            UnitController cancelUnitView = UnitViewManager.GetInstance().GetUnitControllerById(curUnitId);
            cancelUnitView.SetUnitExtraInfo(json.Get("extra"));
            eidolonInfo_ = info;
            controller_.OnCloseDispatchDetail();
            view_.RefreshAtlas(eidolonId_, GetAtlas(true));
            JudgeState();
        }
        #endregion

        #region --state--
        /// <summary>
        /// The first letter of the name encodes state: "a" for dispatched to the current unit, "b"
        /// for unassigned and "c" for assigned elsewhere. Compared as strings, these order
        /// dispatched, then free, then busy. The dispatched case also raises the controller's
        /// dispatch count.
        /// </summary>
        public void JudgeState()
        {
            string unitId = eidolonInfo_.GetGuardBuildingId();
            if (unitId == string.Empty)
            {
                RefreshState(BaseEidolonState.normal);
                behavior_.gameObject.name = "b";
            }
            else if (unitId == DispatchEidolonManager.GetInstance().GetCurUnitId())
            {
                RefreshState(BaseEidolonState.dispatched);
                controller_.AddDispatchNum();
                behavior_.gameObject.name = "a";
            }
            else
            {
                RefreshState(BaseEidolonState.busy);
                behavior_.gameObject.name = "c";
            }
            ReNameToSort();
        }

        /// <summary>
        /// For the busy state, the guard building is checked again. If UnitManager has no such
        /// unit, the busy icon is hidden and state_ falls back to normal.
        /// </summary>
        public void RefreshState(BaseEidolonState state)
        {
            state_ = state;
            switch (state)
            {
                case BaseEidolonState.normal:
                    busyicon_.gameObject.SetActive(false);
                    break;
                case BaseEidolonState.busy:
                    if (UnitManager.GetInstance().GetUnitInfo(eidolonInfo_.GetGuardBuildingId()) != null)
                    {
                        busyicon_.gameObject.SetActive(true);
                        view_.RefreshAtlas(eidolonId_, GetAtlas(false));
                    }
                    else
                    {
                        busyicon_.gameObject.SetActive(false);
                        state_ = BaseEidolonState.normal;
                    }
                    break;
                case BaseEidolonState.dispatched:
                    listToggle_.SetActive(true);
                    busyicon_.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Appends the level gap padded to two digits, then the star gap. For example, with max
        /// level 60 at level 55 the gap is "05", and with max star 5 at star 3 it is "2", so a
        /// dispatched entry becomes "a052". The padding only gives two digits for gaps from 0 to
        /// 99.
        /// </summary>
        public void ReNameToSort()
        {
            if (GlobalConfig.GetInstance().GetEidolonMaxLevel() - eidolonInfo_.GetLevel() < 10)
            {
                behavior_.gameObject.name += "0" + (GlobalConfig.GetInstance().GetEidolonMaxLevel() - eidolonInfo_.GetLevel());
            }
            else
            {
                behavior_.gameObject.name += GlobalConfig.GetInstance().GetEidolonMaxLevel() - eidolonInfo_.GetLevel();
            }
            behavior_.gameObject.name += GlobalConfig.GetInstance().GetEidolonMaxStar() - eidolonInfo_.GetStar();
        }

        public BaseEidolonState GetState()
        {
            return state_;
        }

        public bool GetIsLvMax()
        {
            return shrineLevelMax_;
        }
        #endregion

        #region --shrine_Init--
        private void InitShrineText()
        {
            listSlider_ = behavior_.GetCtrl("shrine_eidolon_list_slider").GetComponent<UISlider>();
            levelMax_ = behavior_.GetCtrl("shrine_eidolon_level_max");
            notMaxFore_ = behavior_.GetWidget("shrine_advanceFore_sprite");
            maxFore_ = behavior_.GetWidget("shrine_silder_max_fore");

            // Max-level lock for shrine entries: the level is capped and experience is at least
            // 0.99. A non-busy entry shows the max marker and swaps its icon atlas. A busy one
            // only switches the slider to the max foreground.
            if (EidolonManager.GetInstance().IsLimitMaxLv(eidolonInfo_) && state_ != BaseEidolonState.busy 
                && EidolonManager.GetInstance().GetCurrentEidolonExpPercent(eidolonInfo_.GetEidolonID()) >= 0.99f)
            {
                shrineLevelMax_ = true;
                levelMax_.SetActive(true);
                NGUIUtility.SetAtlas(GetAtlas(false), itemIcon_.transform, eidolonId_.ToString());
            }
            else if (EidolonManager.GetInstance().IsLimitMaxLv(eidolonInfo_) && EidolonManager.GetInstance().GetCurrentEidolonExpPercent(eidolonInfo_.GetEidolonID()) >= 0.99f)
            {
                shrineLevelMax_ = true;
                listSlider_.foregroundWidget = maxFore_;
                maxFore_.gameObject.SetActive(true);
                notMaxFore_.gameObject.SetActive(false);
            }
            else
            {
                listSlider_.foregroundWidget = notMaxFore_;
                notMaxFore_.gameObject.SetActive(true);
                maxFore_.gameObject.SetActive(false);
            }
            // Runs for all three cases, so the slider always shows the current experience
            // fraction.
            listSlider_.value = EidolonManager.GetInstance().GetCurrentEidolonExpPercent(eidolonId_);
        }
        #endregion

        public void SetCurrentItemTrue(bool var)
        {
            listToggle_.SetActive(var);
        }

        /// <summary>
        /// true returns PLAYER_ICON and false returns PLAYER_ICON_GRAY. The busy state and the
        /// shrine lock pass false, and SuccessCancel passes true.
        /// </summary>
        public string GetAtlas(bool isGray)
        {
            return isGray ? PLAYER_ICON : PLAYER_ICON_GRAY;
        }
    }
}
