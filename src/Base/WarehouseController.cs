
/*
 * Runs a warehouse panel that shows the player's items in five tabs, each backed by a five-column
 * UIMultiEndlessList that is created on first use, plus a detail pane that slides in for the
 * selected cell. The constructor looks up widgets and registers event hooks. The NextFrame event
 * then calls Init, slides the panel on screen and builds the consumables tab. A tab click sets
 * mState, loads mWarehouseData (and, on two tabs, an equipment or medal array), points mPreItem at
 * that tab's prefab and rebuilds the list; the list's OnInitItem callback fills each cell and
 * re-selects the checked item. The sell, use and server callbacks read mPreItem.name,
 * mCurCheckItemId and mCurCheckEquipmentId to decide what to rebuild and which cell to select
 * next.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Holoville.HOTween;
using Holoville.HOTween.Core;

using SystemDelegate;
using UnityEngine;

namespace Base
{
    public class WarehouseController
    {
        #region 节点

        /// <summary>
        /// Host behaviour; every widget lookup, list construction and RecordUI call goes through
        /// it.
        /// </summary>
        private LSharpBehavior mBehavior;

        /// <summary>
        /// UIComponent on the host; it delivers the NextFrame and OnResume events, and closing it
        /// ends the panel.
        /// </summary>
        private UIComponent mRoot;
        
        // 装备详情面板
        private EquipmentDetailTip mEquipDetailPanelCtr;

        // 列表为空时提示按钮
        private ListIsNullTipControl mTipControl;



        // 上显示框
        public UIToggle[] tabs = new UIToggle[5];
        /// <summary>
        /// List containers, one per tab and in the same index order as tabs; DisplayTogglePanel
        /// activates exactly one of them.
        /// </summary>
        private UIWidget[] togglePanel = new UIWidget[5];

        // 内容面板
        private Dictionary<string, UIMultiEndlessList> mMultiEndlessList = new Dictionary<string, UIMultiEndlessList>();
        /// <summary>
        /// Built once in the constructor; it is handed the title key and OnClickCloseBtn as the
        /// close action.
        /// </summary>
        private BaseStandWindowUiController mStandUiController;
        private GameObject mKindPreItem;
        private UIGrid mKindParentGrid;
        /// <summary>
        /// Created in the constructor with true; the code shown here never reads it again.
        /// </summary>
        private GuildStandKindShowMgr mStandKindShowMgr;
        /// <summary>
        /// Prefab of the active tab. GetPreItem replaces it on every tab build, and its name
        /// ("all_item_go", "equipment_item_go", and so on) is how OnItemClick, RefreshItem and
        /// RefreshEquipmentItem tell which tab is showing.
        /// </summary>
        private GameObject mPreItem;
        /// <summary>
        /// The list of the tab being built or shown; InitEndlessList works only on this one.
        /// </summary>
        private UIMultiEndlessList mTempMultiEndless;
        /// <summary>
        /// Cell controllers collected by OnInitItem since the last InitEndlessList cleared it.
        /// RefreshItem searches it to find the cell to re-click after a rebuild.
        /// </summary>
        private List<WarehouseItemController> mIemList = new List<WarehouseItemController>();
        /// <summary>
        /// Knapsack items of the active tab, filtered and sorted by InitEndlessList. In every state
        /// these occupy the first cell indices, and equipment or medal cells follow them.
        /// </summary>
        private List<KnapsackItem> mWarehouseData;
        private GuildStandItemKindShowController mCurShowKind;


        // 分类
        public enum WarehouseState
        {
            none = 0,
            soulStone, // 魂石
            material, // 材料，转职材料，升级材料
            consumables, // 消耗品, 资源，道具，礼包
            equipment, // 装备
            ornament, // 徽章
        }


        /// <summary>
        /// Starts as consumables because Init builds the consumables tab without going through its
        /// toggle handler. The toggle handlers compare against it to skip rebuilding the tab that
        /// is already showing.
        /// </summary>
        private WarehouseState mState = WarehouseState.consumables;
        /// <summary>
        /// Detail-pane sub-tabs: index 0 shows item info, index 1 shows ways to obtain the item.
        /// </summary>
        private UIToggle[] mTog = new UIToggle[2];
        private GameObject mItemShowObj;
        private GameObject mItemInfoObj;
        /// <summary>
        /// Non-null once any item has been clicked. RefreshItem sets it to null when the selected
        /// item disappears, which changes how OnInitItem re-selects cells.
        /// </summary>
        private ItemShowWarehouse mItemShowController;
        /// <summary>
        /// Cell currently drawn as checked; OnSelectNewItem unchecks it before checking another.
        /// </summary>
        private WarehouseItemController mCurCheckWarehouseItemController;
        /// <summary>
        /// Item type of the selection. SetItemShowObj sets it to -1 to drop the selection,
        /// OnInitItem matches cells against it, and OnResume passes it to RefreshItem.
        /// </summary>
        private int mCurCheckItemId = 0;
        /// <summary>
        /// Owned count of the selected item, read from KnapsackManager at selection time.
        /// </summary>
        private int mCurCheckItemIdNum = 0;
        /// <summary>
        /// Instance id of the selected equipment or medal. Several instances share one item type,
        /// so this id picks out the exact cell.
        /// </summary>
        private string mCurCheckEquipmentId = "";




        /// <summary>
        /// Duration in seconds of the detail-pane and close tweens.
        /// </summary>
        private const float mMoveSpeed = 0.3f;
        /// <summary>
        /// Set to true only when the slide-in tween completes and to false when the slide-out
        /// completes; OnItemClick starts a slide-in only while it is false.
        /// </summary>
        private bool mIsShowDetailInfo = false;


        /// <summary>
        /// Sell-cost area; OnItemClick shows it and then hides it again for equipment and medal
        /// cells.
        /// </summary>
        private GameObject mSellInfoObj;
        private GameObject mGetPathObj;

        // 多语言文本
        public BJLanguageTextPair warehouseEquipmentDes,
            allTitleLabel,
            soulStoneTitleLabel,
            equipmentTitleLabel,
            materialTitleLabel,
            consumablesTitleLabel,
            allTitleSelectLabel,
            soulStoneTitleSelectLabel,
            equipmentTitleSelectLabel,
            materialTitleSelectLabel,
            consumablesTitleSelectLabel;
        #endregion

        //异常情况下的处理,sellEquipAction未设置处理
        private SellEquipAction mSellEquipmentAction;

        // 神器，这里目前仅有装备，英雄配置表的版本
        private Dictionary<string, HeroEquipmentInfo> equipmentData_;
        public WarehouseController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // Parks the panel off screen at x 2000. NextFrame tweens it in to x 335, and
            // OnClickCloseBtn tweens it back to 2000 before closing.
            mBehavior.transform.localPosition = new Vector3(2000, 0, 0);
            // Captured once; when it is true, SetOtherPlayersHide changes nothing, so the panel
            // neither hides nor restores other players.
            isHidePlayers = WorldMapManager.dontInitOtherPlayer;
            // Set back to false in OnDestroy.
            WorldMapManager.Instance.isHoldMainCamera = true;

            mRoot = mBehavior.GetComponent<UIComponent>();

            // Indices 0 to 4 match togglePanel and the index passed to DisplayTogglePanel. Index 0
            // uses the all_ controls, but its click handler selects the ornament state and the
            // medal list.
            tabs[0] = behavior.GetCheck("all_tab_toggle");
            tabs[1] = behavior.GetCheck("soulStone_tab_toggle");
            tabs[2] = behavior.GetCheck("material_tab_toggle");
            tabs[3] = behavior.GetCheck("consumables_tab_toggle");
            tabs[4] = behavior.GetCheck("equipment_tab_toggle");

            togglePanel[0] = behavior.GetWidget("all_multiendlesslist");
            togglePanel[1] = behavior.GetWidget("soulStone_multiendlesslist");
            togglePanel[2] = behavior.GetWidget("material_multiendlesslist");
            togglePanel[3] = behavior.GetWidget("consumables_multiendlesslist");
            togglePanel[4] = behavior.GetWidget("equipment_multiendlesslist");

            // The title text pairs are only looked up here; Refresh overrides some of their keys
            // and redraws them once the UI has loaded.
            warehouseEquipmentDes = mBehavior.GetTextPair("warehouse_equipment_des");
            allTitleLabel = mBehavior.GetTextPair("hero_equipment_category_all");
            soulStoneTitleLabel = mBehavior.GetTextPair("wh_soulStone_tab_label");
            materialTitleLabel = mBehavior.GetTextPair("wh_material_tab_label");
            consumablesTitleLabel = mBehavior.GetTextPair("warehouse_title_consumables");
            allTitleSelectLabel = mBehavior.GetTextPair("hero_equipment_category_all_select");
            soulStoneTitleSelectLabel = mBehavior.GetTextPair("wh_soulStone_tab_label_select");
            materialTitleSelectLabel = mBehavior.GetTextPair("wh_material_tab_label_select");
            consumablesTitleSelectLabel = mBehavior.GetTextPair("warehouse_title_consumables_select");
            equipmentTitleLabel = mBehavior.GetTextPair("wh_equipment_tab_label");
            equipmentTitleSelectLabel = mBehavior.GetTextPair("wh_equipment_tab_label_select");


            // Click handlers are assigned on UIEventListener, so setting a tab's value from code
            // (as OnResume does) does not run them.
            UIEventListener.Get(tabs[0].gameObject).onClick = OnClickOrnamentToggle;
            UIEventListener.Get(tabs[1].gameObject).onClick = OnClickStoneToggle;
            UIEventListener.Get(tabs[2].gameObject).onClick = OnClickMatToggle;
            UIEventListener.Get(tabs[3].gameObject).onClick = OnClickConsumToggle;
            UIEventListener.Get(tabs[4].gameObject).onClick = OnClickEquipmentToggle;

            mStandUiController = new BaseStandWindowUiController(behavior, "WarehousePanel_title", OnClickCloseBtn);

            mKindParentGrid = behavior.GetGrid("warehouse_kindparent_grid");
            mStandKindShowMgr = new GuildStandKindShowMgr(true);
            // First prefab lookup. GetPreItem replaces it for each tab built, and OnShowConsumable
            // does so during Init.
            mPreItem = behavior.GetCtrl("all_item_go");
            mPreItem.SetActive(false);


            mItemShowObj = behavior.GetCtrl("StoreBuyItemPanel");
            // The info view starts active and the get-path view inactive, matching sub-tab 0 that
            // OnItemClick and DisplayTogglePanel select.
            mItemShowObj.SetActive(true);
            mGetPathObj = behavior.GetCtrl("GetPathObj");
            mGetPathObj.SetActive(false);
            // Attaches ItemShowWarehouse by type name; OnItemClick later fetches it with
            // GetControllerObj to configure its buttons.
            BaseBehavior.Create(mItemShowObj, "Base.ItemShowWarehouse");

            mItemInfoObj = behavior.GetCtrl("ItemInfoObj");
            // The detail pane starts hidden at x -1500, the same spot SetItemShowObj slides it
            // back to; OnItemClick slides it to x -935.
            mItemInfoObj.transform.localPosition = new Vector3(-1500, 14, 0);
            mIsShowDetailInfo = false;
            mItemInfoObj.SetActive(false);

            mSellInfoObj = behavior.GetCtrl("guild_standcost_go");


            mTog[0] = behavior.GetCheck("info_tab_toggle");
            mTog[1] = behavior.GetCheck("get_path_tab_toggle");
            UIEventListener.Get(mTog[0].gameObject).onClick = OnClickInfoToggle;
            UIEventListener.Get(mTog[1].gameObject).onClick = OnClickGetPathToggle;

            // Both listeners are registered with the host object's instance id string as their
            // key.
            mRoot.AddEventListener("NextFrame", NextFrame, mBehavior.gameObject.GetInstanceID().ToString());
            mRoot.AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());

            // Removed again in OnDestroy. The handler closes the panel at once, without the
            // slide-out tween.
            EventNotificationCenter.GetInstance().AddListener("back_refresh_panel", ExitPanelImpl);


        }
        //重新设置其他玩家是否得以显示
        bool isclick = false;
        /// <summary>
        /// Shows or hides other players around the panel's lifetime: NextFrame passes true and
        /// OnDestroy passes false. isclick blocks a nested call while one is running. State true
        /// calls IsHideAllOtherPlayerAndFollower(false), state false calls it with true, and both
        /// paths save the session afterwards.
        /// </summary>
        private void SetOtherPlayersHide(bool state)
        {
            if (!isclick)
            {
                isclick = true;
                // Skipped entirely when other players were not initialised at construction time.
                if (!isHidePlayers)
                {


                    if (state)
                    {
                        // 界面需要调用显示外部时，必须刷新(玩家头顶的UI是通过脚本计算控制坐标的)
                        WorldMapManager.Instance.IsHideAllOtherPlayerAndFollower(false);
                        SessionManager.GetInstance().Save();

                    }
                    else
                    {
                        WorldMapManager.Instance.IsHideAllOtherPlayerAndFollower(true);
                        SessionManager.GetInstance().Save();
                    }
                }
                isclick = false;
            }
        }
        // 切换到道具信息Tab
        private void OnClickInfoToggle(GameObject go)
        {
            mItemShowObj.SetActive(true);
            mGetPathObj.SetActive(false);
        }

        // 切换到获取方式Tab
        private void OnClickGetPathToggle(GameObject go)
        {
            mItemShowObj.SetActive(false);
            // Switches to the get-path view and refreshes it for mCurCheckItemId, so it shows the
            // item selected last.
            mGetPathObj.SetActive(true);
            // 刷新获取方式界面
            BaseBehavior.GetControllerObj<WarehouseItemGetPathController>(mGetPathObj).Refresh(mCurCheckItemId);
        }

        // 恢复面板
        private void OnResume(GameObject go)
        {
            // Re-checks the tab that matches the current state, then rebuilds that tab and
            // re-selects the checked item through RefreshItem. WarehouseState.none falls through
            // to default and checks no tab.
            switch (mState)
            {
                case WarehouseState.ornament:
                    tabs[0].value = true;
                    break;
                case WarehouseState.soulStone:
                    tabs[1].value = true;
                    break;
                case WarehouseState.material:
                    tabs[2].value = true;
                    break;
                case WarehouseState.consumables:
                    tabs[3].value = true;
                    break;

                case WarehouseState.equipment:
                    tabs[4].value = true;
                    break;
                default:
                    break;
            }

            // mCurCheckItemId may be -1 here after a tab switch; RefreshItem then finds no
            // matching cell by id.
            RefreshItem(mCurCheckItemId);
        }
        bool isHidePlayers;

        /// <summary>
        /// 加载UI后回调
        /// </summary>
        private void NextFrame(GameObject go)
        {
            // Init has to run before any tab handler, because it creates mTempItem, which
            // InitEndlessList clears on every build.
            Init();
            // Half-second slide from the parked x 2000 to x 335.
            HOTween.To(mBehavior.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(335, 0, 0))).Play();
            SetOtherPlayersHide(true);



        }

        public void OnDestroy()
        {
            // Undoes the constructor and NextFrame: restores other players, releases the main
            // camera and drops the back_refresh_panel listener.
            SetOtherPlayersHide(false);
            WorldMapManager.Instance.isHoldMainCamera = false;
            EventNotificationCenter.GetInstance().RemoveListener("back_refresh_panel", ExitPanelImpl);
        }
        private List<KnapsackItem> mTempItem;
        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // Created here rather than at declaration, so Init must precede the first
            // InitEndlessList.
            mTempItem = new List<KnapsackItem>();
            Refresh();
            // Builds the consumables tab directly, which matches mState's initial value. This is
            // why a later click on the consumables toggle returns early.
            OnShowConsumable(null);
        }

        #region UI刷新

        //  刷新UI内容
        void Refresh()
        {
            // Tab 0's labels get their key replaced here, so the key looked up in the constructor
            // for them is not the one shown.
            allTitleLabel.key = "medal_tab_lab";
            allTitleLabel.Refresh();
            soulStoneTitleLabel.Refresh();
            materialTitleLabel.Refresh();
            consumablesTitleLabel.Refresh();
            allTitleSelectLabel.key = "medal_tab_lab";
            allTitleSelectLabel.Refresh();
            soulStoneTitleSelectLabel.Refresh();
            materialTitleSelectLabel.Refresh();
            consumablesTitleSelectLabel.Refresh();

            // The normal and selected equipment labels share one key.
            equipmentTitleSelectLabel.key=equipmentTitleLabel.key = "HeroInfo_TopEquipmentSel_Label";
            equipmentTitleLabel.Refresh();
            equipmentTitleSelectLabel.Refresh();

            warehouseEquipmentDes.Refresh();
        }
        
        /// <summary>
        /// The prefab name is key + "_item_go". For example, "soulStone" gives "soulStone_item_go",
        /// the name OnItemClick and RefreshItem test for.
        /// </summary>
        void GetPreItem(string key)
        {
            mPreItem = mBehavior.GetCtrl(key + "_item_go");
            mPreItem.SetActive(false);
        }


        /// <summary>
        /// Fills one list cell at realIndex. In the equipment and ornament states, indices below
        /// mWarehouseData.Count show knapsack items, the next ones show mEquipList or mMedalList
        /// entries, and the rest are empty padding. Other states have only knapsack cells and
        /// padding. It then re-selects the cell if it matches the checked item and registers the
        /// cell in mIemList.
        /// </summary>
        void OnInitItem(GameObject go, int realIndex)
        {
            
            WarehouseItemController controller = BaseBehavior.GetControllerObj<WarehouseItemController>(go);
            // Every cell starts unchecked; only a matching cell is checked again below.
            controller.SetCheck(false);
         
            if (mState == WarehouseState.equipment)
            {
                
                if (realIndex < mWarehouseData.Count)
                {
                    
                    controller.Refresh(mWarehouseData[realIndex].GetItemType());
                    controller.isEquipment_ = false;
                    controller.actClick = OnItemClick;

                }
                else if (realIndex - mWarehouseData.Count < mEquipList.Length)
                {
                    // Offset into the equipment array. With 3 knapsack items, realIndex 5 shows
                    // mEquipList[2]. The instance id is stored so clicks and re-selection can tell
                    // equal item types apart.
                    controller.equipmentIds_ = mEquipList[realIndex - mWarehouseData.Count].GetId();
                    controller.Refresh(mEquipList[realIndex - mWarehouseData.Count].GetEquipmentId());
                    controller.isEquipment_ = true;
                    controller.RefreshEquipmentStep();
                    controller.actClick = OnItemClick;
                }
                else
                {
                    // Padding cell: Refresh(0) and no click handler, so tapping it does nothing.
                    controller.Refresh(0);
                    controller.actClick = null;
                }
               

            }
            else if (mState == WarehouseState.ornament)
            {

                if (realIndex < mWarehouseData.Count)
                {

                    controller.Refresh(mWarehouseData[realIndex].GetItemType());
                    controller.isEquipment_ = false;
                    controller.actClick = OnItemClick;

                }
                else if (realIndex - mWarehouseData.Count < mMedalList.Length)
                {
                    // Same layout as equipment, but for medals. With an empty mWarehouseData
                    // (OnShowOrnament starts with a new list), realIndex 0 shows mMedalList[0].
                    controller.equipmentIds_ = mMedalList[realIndex - mWarehouseData.Count].GetId();
                    controller.Refresh(mMedalList[realIndex - mWarehouseData.Count].GetMedalId());
                    controller.isEquipment_ = true;
                    controller.RefreshEquipmentStep();
                    controller.actClick = OnItemClick;
                }
                else
                {
                    controller.Refresh(0);
                    controller.actClick = null;
                }


            }
            else
            {
                if (realIndex < mWarehouseData.Count)
                {
                    
                    controller.Refresh(mWarehouseData[realIndex].GetItemType());
                    controller.isEquipment_ = false;
                    controller.actClick = OnItemClick;

                }
                else
                {
                    controller.Refresh(0);
                    controller.actClick = null;
                }
            }


            // Re-selects the previously checked item as cells are rebuilt. For equipment and
            // medals, a matching item type is not enough: the instance id must also equal
            // mCurCheckEquipmentId, because many cells share one type.
            if (controller.itemId!=0&&(mCurCheckItemId == controller.itemId))
            {
                // With no detail controller yet, only the click action runs, and OnItemClick does
                // the selection itself.
                if (mItemShowController == null)
                {
                    if (mState == WarehouseState.equipment)
                    {
                        if (KnapsackManager.GetInstance().IsEquipmentKnapsack(mCurCheckItemId))
                        {
                            if (mCurCheckEquipmentId == controller.equipmentIds_)
                                controller.actClick(controller);
                        }
                        else
                        {
                            controller.actClick(controller);
                        }

                    }else if (mState == WarehouseState.ornament)
                    {
                        if (IsMedalInfo(mCurCheckItemId))
                        {
                            if (mCurCheckEquipmentId == controller.equipmentIds_)
                                controller.actClick(controller);
                        }
                        else
                        {
                            controller.actClick(controller);
                        }

                    }
                    else
                    {
                        controller.actClick(controller);
                    }

                }
                else
                {
                    // After RefreshItem has reset the detail controller, or once a click has set
                    // it, the selection is updated first and then the click re-opens the detail
                    // pane for this cell.
                    if (mState == WarehouseState.equipment)
                    {
                        if (KnapsackManager.GetInstance().IsEquipmentKnapsack(mCurCheckItemId))
                        {
                            if (mCurCheckEquipmentId == controller.equipmentIds_)
                            {
                                OnSelectNewItem(controller);
                                controller.actClick(controller);
                            }
                        }
                        else
                        {
                            OnSelectNewItem(controller);
                            controller.actClick(controller);
                        }

                    }else if (mState == WarehouseState.ornament)
                    {
                        if (IsMedalInfo(mCurCheckItemId))
                        {
                            if (mCurCheckEquipmentId == controller.equipmentIds_)
                            {
                                OnSelectNewItem(controller);
                                controller.actClick(controller);
                            }
                        }
                        else
                        {
                            OnSelectNewItem(controller);
                            controller.actClick(controller);
                        }

                    }
                    else
                    {
                        OnSelectNewItem(controller);
                        controller.actClick(controller);
                    }


                }
            }
            else
            {
                // Cells that do not match are kept unchecked, which also clears the check drawn on
                // a recycled cell.
                controller.SetCheck(false);
            }


            controller.SetNew(false);
            // Registers the cell transform with the host behaviour; mIemList then keeps the
            // controller for RefreshItem's lookup.
            mBehavior.RecordUI(controller.GetGameObject().transform, true);
            mIemList.Add(controller);
        }



        //检验KnapsackItem中ID是否是徽章
        public static bool IsMedalInfo(int id)
        {
            // True only when the item's knapsack group id is 870000 and MedalManager also has a
            // medal config for the same id; both conditions must hold.
            bool ismedalinfo = false;
            //徽章背包为870000，根据物品ID获取多语言表中的id相对应(与微章共用数据)
            ismedalinfo = ((KnapsackManager.GetInstance().GetGroupId(id).id == 870000) && (MedalManager.GetInstance().GetMedalConfigById(id) != null));
            return ismedalinfo;
        }


        void InitEndlessList()
        {

            // Cleared before the rebuild, so RefreshItem only finds cells that OnInitItem has
            // delivered since this point.
            mIemList.Clear();
            // Marks the list as not ready for the guide system until the build finishes, then
            // marks it ready at the end of this method.
            GuidePause pause = GuidePause.AddReadyComponent(mTempMultiEndless.endlessList.gameObject);
            pause.IsDone = false;
            
            // Collects rows to drop: null entries, and, outside the ornament state, items whose
            // KnapsackManager count is 0 unless they belong to the equipment knapsack.
            mTempItem.Clear();
            foreach (KnapsackItem item in mWarehouseData)
            {
                if (item == null)
                {
                    mTempItem.Add(item);
                }
                else
                {
                    if (mState != WarehouseState.ornament)
                    {
                        int itemNum = KnapsackManager.GetInstance().GetItemNum(item.GetItemType());
                        if (itemNum == 0 && !KnapsackManager.GetInstance().IsEquipmentKnapsack(item.GetItemType()))
                        {
                            mTempItem.Add(item);
                        }
                    }
                }
                
            }

            // Removal happens in a second pass, because removing from mWarehouseData inside the
            // first foreach would throw InvalidOperationException.
            foreach (KnapsackItem item in mTempItem)
            {
                mWarehouseData.Remove(item);
            }

            // Logs any remaining item whose own GetNum is 0. Equipment-knapsack items are kept
            // even at count 0, so they can reach this check.
            for (int i = 0; i < mWarehouseData.Count; i++)
            {
                if (mWarehouseData[i].GetNum() == 0)
                {
                    Debug.LogError(mWarehouseData[i].GetItemType());
                }
            }
            // Uses SortWarehouseItem; the cell order follows this sort, and RefreshItem's index
            // neighbours depend on it.
            mWarehouseData.Sort(SortWarehouseItem);

            // The first build hands the list its cell callback, count and prefab. Later builds
            // only resize and redraw the list, so the prefab passed here stays the one from the
            // first build of that list.
            if (!mTempMultiEndless.isInited)
            {
                int cellCount = mWarehouseData.Count;
                if (mState == WarehouseState.equipment)
                {
                    cellCount += equipmentData_.Count;
                }

                if (mState == WarehouseState.ornament)
                {
                    cellCount += mMedalData_.Count;
                }
                // Pads the grid to whole rows of 5 with at least 20 cells. For example, 7 items
                // gives 7/5 = 1, below 4, so 20; 23 items gives 23/5 = 4 and 23%5 = 3, so 23 + 2 =
                // 25; 20 stays 20.
                if (cellCount / 5 < 4)
                {
                    cellCount = 20;
                }
                else if (cellCount % 5 != 0)
                {
                    cellCount += (5 - (cellCount % 5));
                }
                mTempMultiEndless.Init(OnInitItem, cellCount, mPreItem);
            }
            else
            {
                int cellCount = mWarehouseData.Count;
                if (mState == WarehouseState.equipment)
                {
                    cellCount += equipmentData_.Count;
                }

                if (mState == WarehouseState.ornament)
                {
                    cellCount += mMedalData_.Count;
                }
                if (cellCount / 5 < 4)
                {
                    cellCount = 20;
                }
                else if (cellCount % 5 != 0)
                {
                    cellCount += (5 - (cellCount % 5));
                }
                // Same count rule as the first build, then a full redraw, which calls OnInitItem
                // again for visible cells.
                mTempMultiEndless.RefreshTotalCount(cellCount);
                mTempMultiEndless.Refresh(true);
            }

            mTempMultiEndless.gameObject.SetActive(true);
            GuidePause.SetReady(mTempMultiEndless.endlessList.gameObject, true);
        }

        /// <summary>
        /// 查询背包列表中数量等于0的物品
        /// </summary>
        /// <param name="item">背包中的物品</param>
        /// <returns></returns>
        bool IsKnapsackItemNumIsZero(KnapsackItem item)
        {
            // Treats a null item the same as a count of 0.
            if (item == null)
            {
                return true;
            }
            int itemNum = item.GetNum();
            if (itemNum == 0)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// 给背包物品设置排序
        /// 规则 优先级：碎片 > 魂石 > 先祖 > 其他物品，同组内按物品类型排序，魂石按英雄碎片规则排序
        /// </summary>
        /// <param name="item1">背包物品</param>
        /// <param name="item2">背包物品</param>
        /// <returns></returns>
        private int SortWarehouseItem(KnapsackItem item1, KnapsackItem item2)
        {
            //如果两个分类是一个组
            if (item2.GetGroupId() == item1.GetGroupId())
            {
                // Items in the same group 7001 are ordered by the SortStoneItem key, higher key
                // first. Because the result is 1 whenever item2's key is greater or equal, item2
                // goes ahead.
                if (item2.GetGroupId() == 7001)
                {
                    return (SortStoneItem(item2) >= SortStoneItem(item1)) ? (1) : (-1);
                }
                // Any other shared group is ordered by item type, higher first. For example,
                // comparing types 3005 and 3010 returns 1, so 3010 goes ahead.
                return (item2.GetItemType() >= item1.GetItemType()) ? (1) : (-1);
            }

            //碎片最上面
            if (item2.GetGroupId() == 2001)
            {
                // For different groups, a negative result puts item1 first. The groups are tested
                // in the order 2001, 7001, 3001, so the first of these that either item belongs to
                // decides the order.
                return -1;
            }
            if (item1.GetGroupId() == 2001)
            {
                return 1;
            }

            //魂石在碎片之后
            if (item2.GetGroupId() == 7001)
            {
                return -1;
            }
            if (item1.GetGroupId() == 7001)
            {
                return 1;
            }

            //先祖在魂石之后
            if (item2.GetGroupId() == 3001)
            {
                return -1;
            }
            if (item1.GetGroupId() == 3001)
            {
                return 1;
            }

            //最后按照item的type排序
            return (item2.GetItemType() > item1.GetItemType()) ? (1) : (-1);
        }

        /// <summary>
        /// 给英雄碎片排序
        /// </summary>
        /// <param name="item">背包物品</param>
        /// <returns></returns>
        private int SortStoneItem(KnapsackItem item)
        {
            // Builds a decimal sort key as a digit string: a summon flag and an advance flag, then
            // star (if owned) or quality (if not), then nature, then config id. The result is
            // parsed to an int.
            string id = string.Empty;

            int dragonId = EidolonManager.GetInstance().GetEidolonIdByStone(item.GetItemType());
            bool isOwn = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(dragonId) != null;
            EidolonInfo dragonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(dragonId);
            EidolonConfig dragonConfig = EidolonManager.GetInstance().GetEidolonConfig(dragonId);
            // With no config, the key is 0, which puts the item after every stone with a positive
            // key.
            if (dragonConfig == null)
            {
                return 0;
            }
            // When the unit is not owned and there are too few stones to summon, no flag digits
            // are added, so the key is shorter and smaller. Quality 3, nature 2 and id 1005 give
            // 321005, while enough stones give "10" + "3" + "2" + "1005" = 10321005.
            if (!isOwn)
            {
                if (item.GetNum() >= dragonConfig.GetNeedStone())
                {
                    // 是否能召唤
                    id += "1";
                    // 是否能升阶
                    id += "0";
                }
            }
            else
            {
                // 是否能召唤
                id += "0";
                // 是否能升阶
                if (EidolonManager.GetInstance().IsCanAdvance(dragonId, item.GetNum()))
                {
                    id += "1";
                }
                else
                {
                    id += "0";
                }

            }
            // dragonInfo is read only in this branch, where isOwn guaranteed it was not null.
            if (isOwn)
            {
                id += dragonInfo.GetStar().ToString();
            }
            else
            {
                id += dragonConfig.GetQuality().ToString();
            }
            id += dragonConfig.GetNature().ToString();
            id += dragonConfig.GetId().ToString();


            return int.Parse(id);
        }

        /// <summary>
        /// Shows only the container at index, then returns the detail pane to its info sub-tab.
        /// </summary>
        private void DisplayTogglePanel(int index)
        {
            (togglePanel[0]).gameObject.SetActive(index == 0);
            (togglePanel[1]).gameObject.SetActive(index == 1);
            (togglePanel[2]).gameObject.SetActive(index == 2);
            (togglePanel[3]).gameObject.SetActive(index == 3);
            (togglePanel[4]).gameObject.SetActive(index == 4);
            mTog[0].value = true;
        }
        #endregion
        #region 点击事件

        /// <summary>
        /// 物品信息界面隐藏浮动窗口
        /// </summary>
        private void SetItemShowObj()
        {
            // -1 drops the selection id before the tab's list is rebuilt on a later refresh, and
            // the pane then slides back to x -1500.
            mCurCheckItemId = -1;
            HOTween.To(mItemInfoObj.transform, mMoveSpeed, new TweenParms().Prop("localPosition", new Vector3(-1500, 0, 0)).OnComplete(() =>
            {
                // The flag and the deactivation wait for the tween to finish, so OnItemClick
                // treats the pane as shown until the slide-out ends.
                mIsShowDetailInfo = false;
                mItemInfoObj.SetActive(false);
            }));
        }
        // 点击徽章
        private void OnClickOrnamentToggle(GameObject go)
        {
            // Panel switch and guide-step reset run even when the tab is already active; only the
            // rebuild is skipped.
            DisplayTogglePanel(0);
            WeakGuideDataManager.GetInstance().CheckAndResetStep(go);
            if (mState == WarehouseState.ornament)
            {
                return;
            }
            // mState must be set before OnShowOrnament, because InitEndlessList and OnInitItem
            // branch on it while building.
            mState = WarehouseState.ornament;
            OnShowOrnament(go);
            // Runs after the rebuild, so the new list is built while mCurCheckItemId still holds
            // the old selection.
            SetItemShowObj();
        }
        // 点击装备
        private void OnClickEquipmentToggle(GameObject go)
        {
            DisplayTogglePanel(4);
            WeakGuideDataManager.GetInstance().CheckAndResetStep(go);
            if (mState == WarehouseState.equipment)
            {
                return;
            }
            mState = WarehouseState.equipment;
            OnShowEquipment(go);
            SetItemShowObj();
        }
        // 点击魂石
        private void OnClickStoneToggle(GameObject go)
        {
            DisplayTogglePanel(1);
            WeakGuideDataManager.GetInstance().CheckAndResetStep(go);
            if (mState == WarehouseState.soulStone)
            {
                return;
            }
            mState = WarehouseState.soulStone;
            OnShowSoulStone(go);
            SetItemShowObj();

        }

        // 点击材料
        private void OnClickMatToggle(GameObject go)
        {
            DisplayTogglePanel(2);
            WeakGuideDataManager.GetInstance().CheckAndResetStep(go);
            if (mState == WarehouseState.material)
            {
                return;
            }
            mState = WarehouseState.material;
            OnShowMaterial(go);
            SetItemShowObj();
        }

        // 点击消耗品
        private void OnClickConsumToggle(GameObject go)
        {
            DisplayTogglePanel(3);
            WeakGuideDataManager.GetInstance().CheckAndResetStep(go);
            if (mState == WarehouseState.consumables)
            {
                return;
            }
            mState = WarehouseState.consumables;
            OnShowConsumable(go);
            SetItemShowObj();


        }

        // 显示土灵之证
        private MedalInfo[] mMedalList;
        /// <summary>
        /// Equipment instances in display order, placed after the knapsack rows in the equipment
        /// state; RefreshItem indexes it to choose a neighbour.
        /// </summary>
        private HeroEquipmentInfo[] mEquipList;

        /// <summary>
        /// Medal instances by id as of the last ornament build. OnCreatEquipDetailPanel and
        /// OnSellEquipment read star, exp and config from this snapshot.
        /// </summary>
        private Dictionary<string, MedalInfo> mMedalData_ = new Dictionary<string, MedalInfo>();
        private void OnShowOrnament(GameObject go)
        {

			// A new empty list, so the ornament tab's cells come only from mMedalList and start at
			// index 0.
			mWarehouseData = new List<KnapsackItem>();
			mMedalData_ = MedalManager.GetInstance().GetBagMedalIndos();
			// Array order decides medal cell order: highest quality first.
			mMedalList = SortMedal(mMedalData_);
			// Each tab's list is created once and cached by key with 5 columns and 168-wide cells;
			// later visits reuse it.
			if (!mMultiEndlessList.ContainsKey("all") || mMultiEndlessList["all"] == null)
            {
                mMultiEndlessList["all"] = new UIMultiEndlessList(mBehavior, 5, "all");
                mMultiEndlessList["all"].subItemGrid.cellWidth = 168;
            }
            mTempMultiEndless = mMultiEndlessList["all"];
            // Sets mPreItem to "all_item_go", which OnItemClick and RefreshItem read as the medal
            // tab.
            GetPreItem("all");
            
            InitEndlessList();
            
        }
        
        MedalInfo[] SortMedal(Dictionary<string, MedalInfo> dic)
        {
            
            // Copies the dictionary values and bubble-sorts them by quality, highest first. Equal
            // qualities are never swapped, so they keep the dictionary's value order. For example,
            // qualities 2, 5, 3 come out as 5, 3, 2; an empty dictionary gives an empty array.
            MedalInfo[] data = new MedalInfo[dic.Count];
            dic.Values.CopyTo(data, 0);
            for (int i = 0; i < dic.Count; i++)
            {
                for (int j = 0; j < dic.Count - 1; j++)
                {
                    
                    
                    if (data[j].GetQuality() < data[j + 1].GetQuality())
                    {
                        MedalInfo equip = data[j];
                        data[j] = data[j + 1];
                        data[j + 1] = equip;
                    }
                }
            }
            return data;
        }


        private void OnShowEquipment(GameObject go)
        {

			// Clears the current list in place rather than fetching a group, so knapsack rows in
			// this tab are only those left in the list the previous tab loaded, after
			// InitEndlessList's filtering.
			mWarehouseData.Clear();
			equipmentData_ = HeroManager.GetInstance().GetHeroEquipmentData();
			// Order of the equipment cells that follow the knapsack rows; RefreshItem's neighbour
			// pick uses the same order.
			mEquipList = HeroManager.GetInstance().SortHeroEquipmentData(equipmentData_);

			if (!mMultiEndlessList.ContainsKey("equipment") || mMultiEndlessList["equipment"] == null)
            {
                mMultiEndlessList["equipment"] = new UIMultiEndlessList(mBehavior, 5, "equipment");
                mMultiEndlessList["equipment"].subItemGrid.cellWidth = 168;
            }

            mTempMultiEndless = mMultiEndlessList["equipment"];
            GetPreItem("equipment");

            InitEndlessList();

        }

        // 显示魂石
        private void OnShowSoulStone(GameObject go)
        {

            // Combines groups 7001, 8000 and 8801 into one list; InitEndlessList then filters and
            // sorts it.
            mWarehouseData = KnapsackManager.GetInstance().GetPack().GetGroupItems(7001);
            //添加英雄与转职道具
            List<KnapsackItem> dragonItems = KnapsackManager.GetInstance().GetPack().GetGroupItems(8000);
            List<KnapsackItem> heroItems = KnapsackManager.GetInstance().GetPack().GetGroupItems(8801);
            mWarehouseData.AddRange(dragonItems);
            mWarehouseData.AddRange(heroItems);

            if (!mMultiEndlessList.ContainsKey("soulStone") || mMultiEndlessList["soulStone"] == null)
            {
                mMultiEndlessList["soulStone"] = new UIMultiEndlessList(mBehavior, 5, "soulStone");
                mMultiEndlessList["soulStone"].subItemGrid.cellWidth = 168;
            }

            mTempMultiEndless = mMultiEndlessList["soulStone"];
            GetPreItem("soulStone");


            InitEndlessList();
        }

        // 显示材料
        private void OnShowMaterial(GameObject go)
        {

            // Combines groups 2001 and 5001 for the material tab.
            mWarehouseData = KnapsackManager.GetInstance().GetPack().GetGroupItems(2001);

            List<KnapsackItem> materialInfos = KnapsackManager.GetInstance().GetPack().GetGroupItems(5001);

            mWarehouseData.AddRange(materialInfos);

            if (!mMultiEndlessList.ContainsKey("material") || mMultiEndlessList["material"] == null)
            {
                mMultiEndlessList["material"] = new UIMultiEndlessList(mBehavior, 5, "material");
                mMultiEndlessList["material"].subItemGrid.cellWidth = 168;
            }

            mTempMultiEndless = mMultiEndlessList["material"];
            GetPreItem("material");

            InitEndlessList();
        }

        // 显示消耗品
        private void OnShowConsumable(GameObject go)
        {

            // Consumables come from group 3001 alone.
            mWarehouseData = KnapsackManager.GetInstance().GetPack().GetGroupItems(3001);

            if (!mMultiEndlessList.ContainsKey("consumables") || mMultiEndlessList["consumables"] == null)
            {
                mMultiEndlessList["consumables"] = new UIMultiEndlessList(mBehavior, 5, "consumables");
                mMultiEndlessList["consumables"].subItemGrid.cellWidth = 168;
            }

            mTempMultiEndless = mMultiEndlessList["consumables"];
            GetPreItem("consumables");
            
            InitEndlessList();
        }


        /// <summary>
        /// 物品item点击回调
        /// </summary>
        /// <param name="itemController">所选item的控制器</param>
        private void OnItemClick(WarehouseItemController itemController)
        {
            // Every click resets the detail pane to its info sub-tab.
            mTog[0].value = true;
            OnClickInfoToggle(null);
            // Starts the slide-in only when the pane is not marked as shown. The flag is set on
            // completion, so a second click during the tween starts another tween.
            if (!mIsShowDetailInfo)
            {
                mItemInfoObj.SetActive(true);
                HOTween.To(mItemInfoObj.transform, mMoveSpeed, new TweenParms().Prop("localPosition", new Vector3(-935, 0, 0)).OnComplete(() =>
                {
                    mIsShowDetailInfo = true;
                }));
            }
            // 记录当前选中的物品
            if (KnapsackManager.GetInstance().IsEquipmentKnapsack(itemController.itemId)
                || IsMedalInfo(itemController.itemId))
            {
                /////装备图标ID和装备背包ID一样，需要装备Id来标记
                mCurCheckEquipmentId = itemController.equipmentIds_;
            }

            // Fetched on every click; RefreshItem's null-or-not check on this field then tells
            // OnInitItem whether a click has configured the pane.
            mItemShowController = BaseBehavior.GetControllerObj<ItemShowWarehouse>(mItemShowObj);
            mSellInfoObj.SetActive(true);

            // 如果是消耗品

            if (mPreItem.name == "consumables_item_go")
            {
                // Consumables: the left button uses the item, and the sell button sells it.
                mItemShowController.mEquipId = string.Empty;
                mItemShowController.SetLeftBtnActivity(true);
                mItemShowController.actSell = OnSell;
                mItemShowController.actUseItem = OnUse;
                mItemShowController.SetLeftBtnLab(WarehouseString.GetInstance().warehouse_title_use);
                mItemShowController.SetSellBtnLab(WarehouseString.GetInstance().warehouse_title_sell);

            }
            else if (mPreItem.name == "equipment_item_go" || mPreItem.name == "all_item_go")
            {
                // Equipment and medal cells: the left button opens the detail panel for
                // mCurCheckEquipmentId, the sell button goes through the recycle check, and the
                // sell-cost area is hidden.
                mItemShowController.mEquipId = itemController.equipmentIds_;
                mItemShowController.actSell = OnCreatConfirmSellEquip;
                mItemShowController.SetLeftBtnActivity(true);
                mItemShowController.actObtainItem = OnCreatEquipDetailPanel;
                mItemShowController.SetLeftBtnLab(WarehouseString.GetInstance().warehouse_title_getways);
                mItemShowController.SetSellBtnLab("equip_recycle_btn_lab");
                mSellInfoObj.SetActive(false);

            }
            else if (mPreItem.name == "soulStone_item_go")
            {
                mItemShowController.mEquipId = string.Empty;
                mItemShowController.SetLeftBtnActivity(true);

                mItemShowController.actSell = OnSell;
                mItemShowController.SetSellBtnLab(WarehouseString.GetInstance().warehouse_title_sell);

                string btnLabelKey;
                // The debris flag is checked before any id range, so a debris cell always gets the
                // debris panel whatever its id.
                if (itemController.isEquipmentDebris_)
                {
                    btnLabelKey = "equip_debris_btn_lab";
                    mItemShowController.actDebrisItem = OnCreatEquipDebrisPanel;
                }
                else if (itemController.itemId >= 8801 && itemController.itemId <= 8899)
                {
                    // Ids 8801 to 8899 inclusive use OnSummon; for example, 8850 lands here. Lower
                    // ids below 7101 (such as 7050) take the eidolon branch, and everything else
                    // (such as 7200) takes the dragon branch.
                    btnLabelKey = WarehouseString.GetInstance().warehouse_title_summon;
                    mItemShowController.actSummonItem = OnSummon;
                }
                else if (itemController.itemId < 7101)
                {
                    // Owned eidolons get the advance action, unowned ones the summon action. Only
                    // one of the two actions is assigned here, and the other keeps whatever an
                    // earlier click set.
                    bool isEidolonHasOwn = EidolonManager.GetInstance().isOwnEidolonByStoneId(itemController.itemId);
                    if (isEidolonHasOwn)
                    {
                        btnLabelKey = WarehouseString.GetInstance().warehouse_title_advance;
                        mItemShowController.actAdvanceItem = OnCreateEidolonAdvancePanel;
                    }
                    else
                    {
                        btnLabelKey = WarehouseString.GetInstance().warehouse_title_summon;
                        mItemShowController.actSummonItem = OnCreateEidolonSummonPanel;
                    }
                }
                else
                {
                    bool isDragonHasOwn = DragonManager.GetInstance().isOwnDragonByStoneId(itemController.itemId);
                    if (isDragonHasOwn)
                    {
                        btnLabelKey = WarehouseString.GetInstance().warehouse_title_advance;
                        mItemShowController.actAdvanceItem = OnCreateDragonAdvancePanel;
                    }
                    else
                    {
                        btnLabelKey = WarehouseString.GetInstance().warehouse_title_summon;
                        mItemShowController.actSummonItem = OnCreateDragonSummonPanel;
                    }
                }

                // btnLabelKey is assigned on every branch above, so the label always matches the
                // action that was assigned.
                mItemShowController.SetLeftBtnLab(btnLabelKey);
            }
            else if (mPreItem.name == "material_item_go")
            {
                mItemShowController.mEquipId = string.Empty;
                mItemShowController.actSell = OnSell;

                // Materials have no left button; only selling is offered.
                mItemShowController.SetLeftBtnActivity(false);

                mItemShowController.SetSellBtnLab(WarehouseString.GetInstance().warehouse_title_sell);
            }
            // Fills the pane for the clicked item type; then OnSelectNewItem moves the check mark
            // and the stored selection to this cell.
            mItemShowController.RefreshInfo(itemController.itemId);

            OnSelectNewItem(itemController);
        }


        private void OnCreateEidolonAdvancePanel(int id)
        {
            // Converts the stone id to the eidolon id and opens the promote panel on its star
            // view.
            int eidolonId = EidolonManager.GetInstance().GetEidolonIdByStone(id);
            PromoteController.Create(eidolonId).ShowRisingStar();
        }

        private void OnCreateDragonAdvancePanel(int id)
        {
            // Level gate read from navigation path 10040. Below that level, a tip shows the
            // required level and no panel opens.
            int level = NavigationDataManager.instance.GetNavPathLst()[10040].level;
            if (HeroManager.GetInstance().GetLevel() < level)
            {
                WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("no_level"), level));
                return;
            }
            int dragonId = DragonManager.GetInstance().GetDragonIdByStoneId(id);
            DragonPanelController.Create(dragonId, DragonPanelController.NowView.adv);
        }

        private void OnCreateDragonSummonPanel(int id)
        {
            int level = NavigationDataManager.instance.GetNavPathLst()[10040].level;
            if (HeroManager.GetInstance().GetLevel() < level)
            {
                WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("no_level"), level));
                return;
            }
            int dragonId = DragonManager.GetInstance().GetDragonIdByStoneId(id);
            // After the same level gate, the owned stone count must reach the dragon's summon
            // cost; otherwise only a tip is shown.
            if (KnapsackManager.GetInstance().GetItemNum(id) < DragonManager.GetInstance().GetDragonSummonNeedStoneNum(dragonId))
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("warehouse_tip_eidolon_stone_not_enough"));
            }
            else
            {
                DragonPanelController.Create(dragonId, DragonPanelController.NowView.detailInfo);
            }
        }

        private void OnSummon(int itemId)
        {
            // Returns silently when the guide condition for path 10131 is not met; IsFulfil is
            // passed true.
            NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(10131);
            if (!GuideCondition.IsFulfil(data.conditionConfig, true))
            {
                return;
            }
            // Artifact id = (itemId / 10) * 1000 + itemId % 10. For example, 8812 gives 881 * 1000
            // + 2 = 881002. No config for that id ends the method quietly.
            int artifactId = itemId / 10;
            artifactId = artifactId * 1000 + itemId % 10;
            ArtifactConfig artifactConfig = EidolonManager.GetInstance().GetArtifactConfigById(artifactId);
            if (artifactConfig == null)
            {
                return;
            }
            // Only the first cost entry is checked before the handbook opens.
            if (KnapsackManager.GetInstance().IsItemEnough(artifactConfig.costInfo[0]))
            {
                ArtifactHandBookController.Create();
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("artifact_pice_not_enough"));
                return;
            }
        }

        private void OnCreateEidolonSummonPanel(int id)
        {
            int EidolonId = EidolonManager.GetInstance().GetEidolonIdByStone(id);
            // With enough stones, the handbook panel is loaded by its asset name; otherwise a tip
            // is shown.
            if (KnapsackManager.GetInstance().GetItemNum(id) < EidolonManager.GetInstance().GetEidolonNeedStone(EidolonId))
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("warehouse_tip_eidolon_stone_not_enough"));
            }
            else
            {
                AssetBundleLoad.Instance.CreateGameObject("EidolonHandBookPanel");
            }
        }

        /// <summary>
        /// 点击碎片小红点
        /// </summary>
        /// <param name="id"></param>
        void OnCreatEquipDebrisPanel(int id)
        {
            int equipId = HeroManager.GetInstance().GetEquiIdByDebrisType(id);
            HeroEquipmentConfig equipConfig = HeroManager.GetInstance().GetEquipmentByType(equipId);
            // Required debris count is the offset of the first compose cost item; owning fewer
            // shows a tip instead of the debris panel.
            int equipDebrisCount = equipConfig.GetComposeCostInfo().GetCostItems()[0].GetOffset();
            int currentCount = KnapsackManager.GetInstance().GetItemNum(id);
            if (equipDebrisCount > currentCount)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("EquipmentDebrisNumNotEnough"));
                return;
            }
            EquipmentDebrisPanelController.Create(id);
        }
        /// <summary>
        /// 点击材料详情按钮
        /// </summary>
        /// <param name="id"></param>
        void OnCreatEquipDetailPanel(int id)
        {
            //装备功能未开启
            if (HeroManager.GetInstance().GetLevel() < GlobalConfig.GetInstance().equipOpenLevel)
            {
                // Below the configured equipment level, the detail panel does not open.
                WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("equip_sys_open_level"), GlobalConfig.GetInstance().equipOpenLevel));
                return;
            }

            //经验勋章无法选择被进阶，所以跳过
            if (mMedalData_.ContainsKey(mCurCheckEquipmentId) && mMedalData_[mCurCheckEquipmentId].GetConfig().GetIsExp())
            {
                // Exp medals are rejected here using the mMedalData_ snapshot; ids not in that
                // snapshot skip this check.
                WeakTipController.Create(LanguageManager.GetInstance().GetText("Exp_medal_cant_adv"));
                return;
            }

            // The detail tip works on the stored instance id, not on the id passed in, and its
            // un-dress action goes to OnSellEquipment.
            mEquipDetailPanelCtr = EquipmentDetailTip.Create(0);
            mEquipDetailPanelCtr.Init(mCurCheckEquipmentId);

            mEquipDetailPanelCtr.ShowUnDress(OnSellEquipment);
        }

        /// <summary>
        /// 创建确认卖出
        /// </summary>
        /// <param name="id"></param>
        private void OnCreatConfirmSellEquip(int id)
        {
            // The id argument is ignored; OnSellEquipment works from mCurCheckEquipmentId.
            OnSellEquipment(null);
        }
        /// <summary>
        /// 卖出装备
        /// </summary>
        /// <param name="go"></param>
        void OnSellEquipment(GameObject go)
        {
            // Returns silently unless the guide condition for path 10071 is met.
            NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(10071);
            if (!GuideCondition.IsFulfil(data.conditionConfig, true))
            {
                return;
            }

            //无勋章和装备不可回收
            if (HeroManager.GetInstance().GetHeroInfoById(mCurCheckEquipmentId) == null)
            {
                // An id that is neither hero equipment nor a known medal only triggers a refresh,
                // which re-selects a neighbouring cell in the equipment or medal tab.
                if (MedalManager.GetInstance().GetMedalInfoById(mCurCheckEquipmentId) == null)
                {
                    RefreshItem(mCurCheckItemId);
                    return;
                }
                //如果当前分解的是未进阶和强化的徽章，则进行提示不能被回收
                int currentFrom = mMedalData_[mCurCheckEquipmentId].GetStar();
                // Medals with star 0 and exp 0 are refused with a tip, as are exp medals. Star and
                // exp come from the mMedalData_ snapshot, so the id must be in it.
                int currentLevel = mMedalData_[mCurCheckEquipmentId].GetExp();
                if (currentFrom == 0 && currentLevel == 0)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("Medal_not_feed_tip"));
                    return;
                }
                //经验勋章无法被回收
                if ((mMedalData_[mCurCheckEquipmentId].GetConfig().GetIsExp()))
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("Exp_meadel_cant_recycle"));
                    return;
                }
            }


            // Hero equipment, and medals that passed the checks above, go to the rebirth panel
            // with the stored instance id.
            EidolonRebirthController.Create(mCurCheckEquipmentId);

        }
        /// <summary>
        /// 当选中新的Item时被调用，Item的TopSprite图片由unCheck变为check
        /// </summary>
        /// <param name="itemController">所选Item的控制器</param>
        private void OnSelectNewItem(WarehouseItemController itemController)
        {

            // Unchecks the previous cell only if it still shows the selected type. A cell whose
            // type has changed since it was checked is left alone here.
            if (mCurCheckWarehouseItemController != null)
            {
                if (mCurCheckWarehouseItemController.itemId == mCurCheckItemId)
                    mCurCheckWarehouseItemController.SetCheck(false);
            }
            // Equipment-knapsack cells are selected only when their instance id equals
            // mCurCheckEquipmentId, which OnItemClick sets just before calling this. Otherwise the
            // selection and the check mark stay unchanged.
            if (KnapsackManager.GetInstance().IsEquipmentKnapsack(itemController.itemId))
            {
                if (mCurCheckEquipmentId == itemController.equipmentIds_)
                {
                    mCurCheckWarehouseItemController = itemController;
                    mCurCheckWarehouseItemController.SetCheck(true);
                    mCurCheckItemId = itemController.itemId;
                    mCurCheckItemIdNum = KnapsackManager.GetInstance().GetItemNum(mCurCheckItemId);
                }
            }
            else
            {
                // Other items are selected by type alone, and the stored count is refreshed from
                // KnapsackManager.
                mCurCheckWarehouseItemController = itemController;
                mCurCheckWarehouseItemController.SetCheck(true);
                mCurCheckItemId = itemController.itemId;
                mCurCheckItemIdNum = KnapsackManager.GetInstance().GetItemNum(mCurCheckItemId);
            }

        }
        /// <summary>
        /// 出售物品
        /// </summary>
        /// <param name="itemId"></param>
        private void OnSell(int itemId)
        {
            // 如果物品已经没有了
            if (KnapsackManager.GetInstance().GetItemNum(itemId) == 0)
            {
                // Checked first, so an item that is used up shows this tip even if it has a price.
                GuildCommonFunc.CreateWeakTipFromKey("bag_not_have_tip");
            }
            else if (WarehouseManager.GetInstance().GetItemPriceConfig(itemId) != null)
            {
                // Only items with a price config can open the sell dialog.
                WarehouseItemSellController.Create(itemId);
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("sell_item_fail"));
            }
        }

        ////个别页面打开需要设置引导
        private void OnOpenMedalPanel(int itemId)
        {
            //---勋章页面
            NavigationStepData MedalData = NavigationDataManager.instance.GetNavPathConfig(10095);
            // Opens the medal panel only when the guide condition for path 10095 holds.
            if (GuideCondition.IsFulfil(MedalData.conditionConfig, true))
            {
                MedalController.Create();
            }
        }
        // 出售物品成功
        private void OnSellItemSuccess(int itemId, int num)
        {
            // Rebuilds the active tab and re-selects the sold item, or a neighbour if none is
            // left.
            RefreshItem(itemId);
        }

        void RefreshEquipmentItem()
        {
            // Rebuilds only the medal or equipment tab; other tabs are left as they are.
            if (mPreItem.name == "all_item_go")
            {
                OnShowOrnament(null);
            }
            else  if (mPreItem.name == "equipment_item_go")
            {
                OnShowEquipment(null);
            }

        }
        /// <summary>
        /// 获取物理品在列表中的索引
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        int GetIndexInWarehouseData(int id)
        {
            // Linear search by item type. It returns the first match, or -1 when the type is
            // absent.
            for (int i = 0; i < mWarehouseData.Count; i++)
            {
                if (mWarehouseData[i].GetItemType() == id)
                {
                    return i;
                }
            }
            return -1;
        }
        int GetIndexInEquipList(string id)
        {
            // Linear search by instance id in mEquipList; -1 when absent.
            for (int i = 0; i < mEquipList.Length; i++)
            {
                if (mEquipList[i].GetId() == id)
                {
                    return i;
                }

            }
            return -1;
        }


        int GetIndexInMedalList(string id)
        {
            // Linear search by instance id in mMedalList; -1 when absent.
            for (int i = 0; i < mMedalList.Length; i++)
            {
                if (mMedalList[i].GetId() == id)
                {
                    return i;
                }
                
            }
            return -1;
        }


        void RefreshItem(int itemId = 0)
        {
            // Refreshes the active tab after the owned items change and re-selects something
            // sensible. The old index of the selection is taken before the rebuild, because the
            // rebuild filters and re-sorts the rows. The tab is found from mPreItem.name, and
            // itemId defaults to 0 when no id is passed.
            int index = 0;
            if (mPreItem.name == "all_item_go")
            {
                // Medal and equipment tabs look up the stored instance id; the other tabs look up
                // the itemId argument.
                index = GetIndexInMedalList(mCurCheckEquipmentId);
                OnShowOrnament(null);
            }
            else if (mPreItem.name == "equipment_item_go")
            {
                index = GetIndexInEquipList(mCurCheckEquipmentId);
                
                OnShowEquipment(null);
            }else if (mPreItem.name == "soulStone_item_go")
            {
                index = GetIndexInWarehouseData(itemId);
                OnShowSoulStone(null);
            }else if (mPreItem.name == "material_item_go")
            {
                index = GetIndexInWarehouseData(itemId);
                OnShowMaterial(null);
            }else if (mPreItem.name == "consumables_item_go")
            {
                index = GetIndexInWarehouseData(itemId);
                OnShowConsumable(null);
            }

            // Equipment tab with a selected equipment item: if that instance no longer exists, a
            // neighbour is chosen.
            if (KnapsackManager.GetInstance().IsEquipmentKnapsack(mCurCheckItemId) && mPreItem.name == "equipment_item_go")
            {
                if (HeroManager.GetInstance().GetHeroInfoById(mCurCheckEquipmentId) == null)
                {
                    mItemShowController = null;

                    // If no equipment is left, the detail pane slides out and the selection is
                    // dropped.
                    if (mEquipList.Length == 0)
                    {
                        SetItemShowObj();
                    }
                    else
                    {
                        // Clamps the old position into the new array. For example, if the last of
                        // 5 items at index 4 is gone, the array length is 4, so index becomes 3
                        // and the new last item is selected; -1 (not found) becomes 0.
                        if (index > mEquipList.Length-1)
                        {
                            index = mEquipList.Length - 1;
                        }
                        else if ( index == -1)
                        {
                            index = 0;
                        }
                        mCurCheckEquipmentId = mEquipList[index].GetId();
                        // Clicks the cell showing that instance, if OnInitItem has already
                        // delivered it to mIemList; otherwise nothing is clicked.
                        foreach (WarehouseItemController item in mIemList)
                        {
                            if (item.equipmentIds_ == mCurCheckEquipmentId)
                            {
                                OnItemClick(item);
                                break;
                            }
                        }
                    }
                    /////RefreshEquipmentItem() 会修改ScrollView 的item，导致当前选中状态错位， 需要在OnInitItem中修改，不可能此处修改
                }
            }else if (string.IsNullOrEmpty(mCurCheckItemId.ToString()) &&
                      KnapsackManager.GetInstance().GetGroupId(mCurCheckItemId).id == 870000 &&
                      mPreItem.name == "all_item_go")
	        {
				// Medal counterpart of the equipment branch: when the stored medal is gone, the
				// same clamp picks a neighbour in mMedalList, or the pane slides out if the list
				// is empty.
				if (MedalManager.GetInstance().GetMedalInfoById(mCurCheckEquipmentId) == null)
		        {
			        mItemShowController = null;

			        if (mMedalList.Length == 0)
			        {
				        SetItemShowObj();
			        }
			        else
			        {
						if (index > mMedalList.Length-1)
						{
							index = mMedalList.Length - 1;
						}
						else if ( index == -1)
						{
							index = 0;
						}
						mCurCheckEquipmentId = mMedalList[index].GetId();
						foreach (WarehouseItemController item in mIemList)
						{
							if (item.equipmentIds_ == mCurCheckEquipmentId)
							{
								OnItemClick(item);
								break;
							}
						}
			        }
					/////RefreshEquipmentItem() 会修改ScrollView 的item，导致当前选中状态错位， 需要在OnInitItem中修改，不可能此处修改
				}
	        } 
            else if (KnapsackManager.GetInstance().GetItemNum(itemId) == 0)
            {
                // The item just ran out: the next knapsack row at the old position is selected,
                // clamped the same way, or the pane slides out if the tab is empty.
                mItemShowController = null;
                
                if (mWarehouseData.Count == 0)
                {
                    SetItemShowObj();
                }
                else
                {
                    if (index > mWarehouseData.Count-1)
                    {
                        index = mWarehouseData.Count-1;
                        
                    }
                    else if ( index == -1)
                    {
                        index = 0;
                    }
                    // Moves the selection to the neighbour's type before searching the cells, so
                    // the click matches it.
                    mCurCheckItemId = mWarehouseData[index].GetItemType();
                    for (int i = 0; i < mIemList.Count; i++)
                    {
                        if (mIemList[i].itemId==mCurCheckItemId)
                        {
                            OnItemClick(mIemList[i]);
                            return;
                        }
                    }
                }
                
            }
            else
            {
                // The item still exists: clicking its cell again re-reads its info after the count
                // change.
                for (int i = 0; i < mIemList.Count; i++)
                {
                    if (mIemList[i].itemId==itemId)
                    {
                        OnItemClick(mIemList[i]);
                        return;
                    }
                }
            }
        }

        // 使用物品
        private void OnUse(int itemId)
        {
            // Gift items need at least one owned; otherwise a tip is shown and the tab is
            // refreshed to drop the item.
            if (WarehouseManager.GetInstance().IsGiftItem(itemId))
            {
                if (KnapsackManager.GetInstance().GetItemNum(itemId) <= 0)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("no_enough_mat"));
                    RefreshItem(itemId);
                    return;
                }
                GiftItemConfig giftConfig = WarehouseManager.GetInstance().GetGiftItemConfig(itemId);
                if (giftConfig == null)
                {
                    return;
                }
                if (giftConfig.IsRandomGift())
                {
                    // Random gifts are opened directly with selection index 0 and quantity 1.
                    OnUsegiftItem(itemId, 0, 1);
                   
                }
                else
                {
                    List<KnapsackItem> itemList = giftConfig.GetItems();
                    string btnLabelText = LanguageManager.GetInstance().GetText("select_reward_tip_lab");
					// Fixed gifts open a picker that calls OnUsegiftItem. The quantity is capped
					// at the owned count.
					GiftBagDialogController giftDialogCtr = GiftBagDialogController.Create(itemId, itemList, OnUsegiftItem, btnLabelText);
					// 设置最大使用数量
					giftDialogCtr.MaxNum = KnapsackManager.GetInstance().GetItemNum(itemId);
                }
               

            }
            else 
            {
                // 如果点击的是经验药剂
                if ((GuildCommonFunc.GetItemTypeFromId(itemId) == ItemIdType.ExpPotion))
                {
                    // Exp potions need at least one eidolon to use them on.
                    if (EidolonManager.GetInstance().GetEidolonInfoMap().Count == 0)
                    {
                        WeakTipController.Create(LanguageManager.GetInstance().GetText("any_eidolon_not_own_tip"));
                    }
                    else
                    {
                        EidolonUseExpController.Create(itemId);
                    }
                }
                else if ((GuildCommonFunc.GetItemTypeFromId(itemId) == ItemIdType.PpPotion))
                {
                    WarehouseItemNormalUseController.Create(itemId);
                }
                else if (GuildCommonFunc.GetItemTypeFromId(itemId) == ItemIdType.HonorItem)
                {
                    UseHonorItem(itemId);
                }
                else
                {
                    // Item 3030 is refused while no dragon is owned; other items go to navigation.
                    if (itemId == 3030 && DragonManager.GetInstance().GetDragonMap().Count == 0)
                    {
                        WeakTipController.Create(LanguageManager.GetInstance().GetText("consumables_use_fail"));
                    }
                    else
                    {
                        // 指引跳转到的具体地点
                        NavigationData navDataConfig = NavigationDataManager.instance.GetNavDataConfig(itemId);
                        // Using an item means navigating somewhere. It needs a config with at
                        // least one use id and an entry for the item in the navigation list.
                        if (navDataConfig == null || navDataConfig.useIds.Count == 0 || !NavigationDataManager.instance.GetNavLst().ContainsKey(itemId))
                        {
                            WeakTipController.Create(LanguageManager.GetInstance().GetText("consumables_use_fail"));
                        }
                        else
                        {
                            // Only the first use id is followed, and its path is taken from the
                            // itemPathdata_ cache.
                            int pathId = navDataConfig.useIds[0];
                            NavigationDataManager.instance.StartNav(itemPathdata_[pathId]);
                        }
                    }
                }
            }
        }
        private void UseHonorItem(int itemId)
        {
            // Checks the local state first: an honor that is already open or not configured ends
            // with a tip and no request.
            int honorId = HeroManager.GetInstance().GetHonorId(itemId);
            List<int> openIds = HeroManager.GetInstance().GetOpenHonorIds();
            if (openIds.Contains(honorId))
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("honor_state_is_active"));
                return;
            }
            if (!HeroManager.GetInstance().GetAllHonorConfig().ContainsKey(honorId))
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("honorId_inexistence"));
                return;
            }
            // On success, honors returned by the server that were not in openIds (captured before
            // sending) are added to the reply as addHonors. The reply then goes to the unlock
            // panel and a broadcast, and the item's cell is refreshed.
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.UNLOCK_HONOR_USE_ITEM, (JsonValue json) =>
            {
                RewardManager.GetInstance().ProcessCurrency(json);
                JsonValue serOpenHonorIds = json.Get("honors");
                JsonValue addHonors = JsonValue.Array();
                for (int i = 0; i < serOpenHonorIds.GetLength(); ++i)
                {
                    int id = serOpenHonorIds.Get(i).GetInt();
                    if (!openIds.Contains(id))
                    {
                        addHonors.Add(id);
                    }
                }
                json.Add("addHonors", addHonors);
                HonorUnlockPanelCtr.Create(json);
                EventNotificationCenter.GetInstance().Broadcast("hero_honor_state_change", json);
                RefreshItem(itemId);

            }, FailUse);
            cmd.AddField("honorId", honorId);
            SocketManager.GetInstance().Send(cmd);
        }
        private void FailUse(JsonValue json)
        {
            // Only status codes 9401 and 9402 show a tip; other failure codes show nothing.
            int sc = json.Get("sc").GetInt();
            if (sc == 9401)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("honor_state_is_active"));
            }
            if (sc == 9402)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("honor_condition_not_enough"));
            }
        }
        /// <summary>
        /// 使用礼包物品
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="selectIndex"></param>
        /// <param name="num"></param>
        private void OnUsegiftItem(int itemType, int selectIndex, int num)
        {
            // Success is registered as both the success and the failure callback, so it checks the
            // status code itself.
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_GIFT_BOX_ITEM, Success, Success);
            cmd.AddField("itemType", itemType);
            cmd.AddField("num", num);

            GiftItemConfig giftConfig = WarehouseManager.GetInstance().GetGiftItemConfig(itemType);

            // Only fixed gifts send the chosen reward index; random gifts send just type and
            // quantity.
            if (!giftConfig.IsRandomGift())
            {
                cmd.AddField("targetIndex", selectIndex);
            }
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// 使用物品成功
        /// </summary>
        /// <param name="json"></param>
        private void Success(JsonValue json)
        {
            // Currency is processed before the status check, so it runs for failed replies too.
            RewardManager.GetInstance().ProcessCurrency(json);

            if (json.Get("sc").GetInt() == NetStatusCode.SUCCESS)
            {
                // The item to refresh comes from the first costInfo entry's type in the reply, not
                // from the request.
                int id = json.Get("costInfo").Get(0).Get("type").GetInt();
                RefreshItem(id);
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("use_item_fail"));
            }
        }

        /// <summary>
        /// 关闭按钮事件
        /// </summary>
        private void OnClickCloseBtn()
        {
            
            // Releases the shared warehouse strings before the slide-out. The panel closes only
            // when the tween completes.
            WarehouseString.GetInstance().Discard();
            TweenParms parms = new TweenParms();
            parms.Prop("localPosition", new Vector3(2000, 0, 0));
            parms.OnComplete(() =>
            {

                mRoot.CloseImmediately(false);
            });
            HOTween.To(mBehavior.transform, mMoveSpeed, parms).Play();
            // The detail pane slides out to x -4000 at the same time, without a completion action.
            HOTween.To(mItemInfoObj.transform, mMoveSpeed, new TweenParms().Prop("localPosition", new Vector3(-4000, 0, 0))).Play();
        }
        #endregion       
       

        /// <summary>
        /// Field initializer that caches the navigation path table when the controller is
        /// constructed; OnUse looks up use ids in it.
        /// </summary>
        private Dictionary<int, NavigationStepData> itemPathdata_ =  NavigationDataManager.instance.GetNavPathLst();

        private void ExitPanelImpl()
        {
            // Responds to back_refresh_panel by closing at once without the slide-out tween.
            Debug.Log("close now");
            mRoot.CloseImmediately(false);
        }
    }
}
