/*
 * Builds and maintains the equipment list of the training screen, with one EquipTrainItemView per
 * equipment id: dressed equipment first, then bag equipment, each in the controller's sorted
 * order. Cells are kept in mItemMap by id, and checking, hiding, masking and refreshing all look
 * the id up there and skip ids it does not hold. Init must run first, because it creates the
 * controller the other methods read. Cell clicks arrive through HandleItemCheckEvent and are
 * passed on to the callback installed by SetCheckItemCallback.
 */
using System.Collections.Generic;
namespace Base
{
    public class EquipTrainListView
    {
        public const string EQUIP_TRAIN_LIST_PATH = "EquipTrain_EquipList_Obj";

        private UnityEngine.GameObject itemObj;

        private UnityEngine.GameObject listGrid;

        private UIPanel mPanel;

        private UILabel mTrainMessageLab;
 
        private BJLanguageTextPair mEquipTrainTitleLable;
 
        private BJLanguageTextPair mEquipTrainBottomPRLab;

        private BJLanguageTextPair mShowDetailMessageLab;

        private LSharpBehavior mBehavior;

        private EquipTrainListController mListCtrl; 

        private Dictionary<string, EquipTrainItemView> mItemMap = new Dictionary<string, EquipTrainItemView>();

        private SystemDelegate.StringDelegate mCheckCallback;

        /// <summary>
        /// Id of the cell currently showing the checked marker, or empty when none; maintained by
        /// ReplaceCheckItem.
        /// </summary>
        private string mCurCheckEquip = string.Empty;

        /// <summary>
        /// Id that CheckFirstEquip selects: the first dressed item, or the first bag item when
        /// nothing is dressed, or empty when both lists are empty.
        /// </summary>
        private string mFirstEquip = string.Empty;

        #region Init
        public EquipTrainListView(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        private void InitModel()
        {
            mEquipTrainTitleLable = mBehavior.GetTextPair("EquipTrain_Title_Lab");
            mEquipTrainTitleLable.Refresh();

            mTrainMessageLab = mBehavior.GetLabel("EquipTrain_BottomPR_Lab");

            mShowDetailMessageLab = mBehavior.GetTextPair("EquipTrain_ShowDetail_lab");
            mShowDetailMessageLab.Refresh();

            this.itemObj = mBehavior.GetCtrl("EquipTrain_EquipItem_Obj");
            this.listGrid = mBehavior.GetCtrl("EquipTrain_List_Grid");
            this.mPanel = mBehavior.GetPanel("EquipTrain_List_Obj");
        }

        static public EquipTrainListView Create(UnityEngine.GameObject parent)
        {
            UnityEngine.GameObject obj = AssetBundleLoad.Instance.CreateGameObject(EQUIP_TRAIN_LIST_PATH);
            NGUIUtility.SetParentToIdentity(obj, parent);
            var ctrl = BaseBehavior.GetControllerObj<EquipTrainListView>(obj);  
            return ctrl;
        }

        public void Init()
        {
            // Draws the list one depth above the UI manager's current depth, so it sits over what
            // is already open.
            this.mPanel.depth = UIManager.GetInstance().curDepth + 1;
            this.mListCtrl = new EquipTrainListController();
            this.InitShowEquipList();
        }

        public void InitShowEquipList() 
        {
            this.InitSuitEquips();
            this.InitBagEquips();
            // repositionNow asks the NGUI grid to lay out on its next update, after all new
            // children exist; the refresh path calls Reposition() directly instead.
            listGrid.GetComponent<UIGrid>().repositionNow = true;
        }

        public void InitSuitEquips()
        {
            for (int i = 0; i < this.mListCtrl.GetSuitEquips().Length; ++i)
            {
               string equipId = this.mListCtrl.GetSuitEquips()[i].GetId();
               EquipTrainItemView itemView = EquipTrainItemView.Create(this.listGrid, this.itemObj);
               itemView.SetCallback(HandleItemCheckEvent);
               itemView.Init(equipId);
               itemView.ShowDressSign();
               // Indexer assignment: if an id also appears among bag equipment, InitBagEquips
               // overwrites this entry while both cells stay in the grid.
               this.mItemMap[equipId] = itemView;
               // Only ReplaceNewView resets mFirstEquip; with dressed items A, B and bag item C,
               // it becomes A.
               if (i == 0 && this.mFirstEquip == string.Empty)
               {
                   mFirstEquip = equipId;
               }
            }
        }
        public void InitBagEquips()
        {
            for (int i = 0; i < this.mListCtrl.GetBagEquips().Length; ++i)
            {
                string equipId = this.mListCtrl.GetBagEquips()[i].GetId();
                EquipTrainItemView itemView = EquipTrainItemView.Create(this.listGrid, this.itemObj);
                itemView.SetCallback(HandleItemCheckEvent);
                itemView.Init(equipId);
                this.mItemMap[equipId] = itemView;
                // Only reached with an empty mFirstEquip when there were no dressed items, so the
                // first bag item becomes the default selection.
                if (i == 0 && this.mFirstEquip == string.Empty)
                {
                    mFirstEquip = equipId;
                }
            }
        }

        public void CheckEquipById(string equipId) 
        {
            if (this.mItemMap.ContainsKey(equipId))
            {
                // Fires the cell's OnClickItem with a null argument; ids with no cell are ignored.
                this.mItemMap[equipId].OnClickItem(null);
            }
        }

        public void CheckFirstEquip() 
        {
            if (this.mFirstEquip != string.Empty && this.mItemMap.ContainsKey(this.mFirstEquip))
            {
                this.mItemMap[mFirstEquip].OnClickItem(null);
            }
        }

        /// <summary>
        /// Full rebuild: a fresh controller re-reads the equipment maps, the map and default id are
        /// reset before the old cells are destroyed, and new cells are created from scratch.
        /// </summary>
        public void ReplaceNewView()
        {
            this.mListCtrl = new EquipTrainListController();
            this.mItemMap.Clear();
            this.mFirstEquip = string.Empty;
            BJUtility.PurgeChildren(this.listGrid);
            this.InitShowEquipList();
 
        }

        public void RefreshView()
        {
            // A change in bag count means cells may be missing or stale, so the list is rebuilt
            // instead of refreshed; the early return skips the in-place refresh.
            if (this.mListCtrl != null && this.mListCtrl.IsChangeList())
            {
                ReplaceNewView();
                return;
            }
            if (this.mListCtrl == null)
            {
                mListCtrl = new EquipTrainListController();
            }
            // In-place path: existing cells are updated, and any id without a cell is skipped, so
            // new equipment only appears after a rebuild.
            this.RefreshShowEquipList();
        }

        public void RefreshShowEquipList()
        {
            this.RefreshSuitEquips();
            this.RefreshBagEquips();
            listGrid.GetComponent<UIGrid>().Reposition();
        }

        public void RefreshSuitEquips()
        {
            for (int i = 0; i < this.mListCtrl.GetSuitEquips().Length; ++i)
            {
                string equipId = this.mListCtrl.GetSuitEquips()[i].GetId();
                if (this.mItemMap.ContainsKey(equipId))
                {
                    // Refreshing also clears each cell's checked marker, so afterwards no cell
                    // looks checked even though mCurCheckEquip still holds the old id.
                    this.mItemMap[equipId].RefreshView(equipId);
                    this.mItemMap[equipId].ShowDressSign();
                    this.mItemMap[equipId].CancelCheckView();
                }
                if (i == 0 && this.mFirstEquip == string.Empty)
                {
                    mFirstEquip = equipId;
                }
            }
        }
        public void RefreshBagEquips()
        {
            for (int i = 0; i < this.mListCtrl.GetBagEquips().Length; ++i)
            {
                string equipId = this.mListCtrl.GetBagEquips()[i].GetId();
                if (this.mItemMap.ContainsKey(equipId))
                {
                    this.mItemMap[equipId].RefreshView(equipId);
                    this.mItemMap[equipId].CancelCheckView();
                }
                if (i == 0 && this.mFirstEquip == string.Empty)
                {
                    mFirstEquip = equipId;
                }
            }
        }

        public void RefreshItemView(string equipId)
        {
            if (equipId != string.Empty && this.mItemMap.ContainsKey(equipId))
            {
                this.mItemMap[equipId].RefreshView(equipId);
            }
        }

        #endregion

        public void SetCheckItemCallback(SystemDelegate.StringDelegate callback)
        { 
            this.mCheckCallback = callback;
        }

        /// <summary>
        /// Handler given to every cell; forwards the clicked id to the installed callback and does
        /// nothing after ClearCheckCallBack.
        /// </summary>
        public void HandleItemCheckEvent(string equipId)
        {
            if (this.mCheckCallback != null)
            {
                this.mCheckCallback(equipId);
            }
        }

        public void HideItem(string equipId)
        {
            if (this.mItemMap.ContainsKey(equipId))
            {
                this.mItemMap[equipId].HideMe();
            }
            this.listGrid.GetComponent<UIGrid>().Reposition();
        }

        public void ShowItem(string equipId)
        {
            if (this.mItemMap.ContainsKey(equipId))
            {
                this.mItemMap[equipId].ShowMe();
            }
            this.listGrid.GetComponent<UIGrid>().Reposition(); 
          
        }

        /// <summary>
        /// Moves the checked marker: the previous cell's marker is cleared first, then the new id
        /// is stored even if it has no cell, so passing an empty string just clears the selection.
        /// </summary>
        public void ReplaceCheckItem(string equipId)
        {
            //清除老的
            if (this.mCurCheckEquip != string.Empty && this.mItemMap.ContainsKey(this.mCurCheckEquip))
            {
                this.mItemMap[mCurCheckEquip].CancelCheckView();
            }
            //设置新的
            this.mCurCheckEquip = equipId;
            if (this.mCurCheckEquip != string.Empty && this.mItemMap.ContainsKey(this.mCurCheckEquip))
            {
                this.mItemMap[this.mCurCheckEquip].ShowCheckedView();
            }
        }

        public void ClearCheckCallBack()
        {
            this.mCheckCallback = null;
        }

        /// <summary>
        /// Does nothing for unknown ids; otherwise hides that cell and dims bag cells of other
        /// sets, leaving dressed cells and same-set bag cells at full alpha.
        /// </summary>
        public void HideAndMaskItems(string equipId)
        {
            if (!this.mItemMap.ContainsKey(equipId))
            {
                return;
            }
            this.HideItem(equipId);
            this.MaskOtherItemById(equipId);
        }

        public void MaskDressedItems()
        {
            for (int i = 0; i < this.mListCtrl.GetSuitEquips().Length; ++i)
            {
                string equipId = this.mListCtrl.GetSuitEquips()[i].GetId();
                if (this.mItemMap.ContainsKey(equipId))
                {
                    this.mItemMap[equipId].ShowMaskSign();
                }
            }
 
        }

        /// <summary>
        /// Restores full alpha on bag and dressed cells alike, undoing both MaskDressedItems and
        /// MaskOtherItemById.
        /// </summary>
        public void ClearItemsMask()
        {
            this.ClearBagItemsMask();
            this.ClearDressedItemsMask();
        }

        public void ClearBagItemsMask()
        {
            for (int i = 0; i < this.mListCtrl.GetBagEquips().Length; ++i)
            {
                string equipId = this.mListCtrl.GetBagEquips()[i].GetId();
                if (this.mItemMap.ContainsKey(equipId))
                {
                    this.mItemMap[equipId].HideMaskSign();
                }
            }
        }
        public void ClearDressedItemsMask()
        {
            for (int i = 0; i < this.mListCtrl.GetSuitEquips().Length; ++i)
            {
                string equipId = this.mListCtrl.GetSuitEquips()[i].GetId();
                if (this.mItemMap.ContainsKey(equipId))
                {
                    this.mItemMap[equipId].HideMaskSign();
                }
            }
        }

        public void MaskOtherItemById(string equipId) 
        {
            // If the chosen item has set 5, bag cells of set 5 stay at alpha 1 and cells of any
            // other set drop to MASK_ALPHA (0.5); a chosen bag item matches its own set and is not
            // dimmed.
            int suitId = this.mListCtrl.GetSuitById(equipId);
            for (int i = 0; i < this.mListCtrl.GetBagEquips().Length; ++i)
            {
                string otherId = this.mListCtrl.GetBagEquips()[i].GetId();
                if (this.mItemMap.ContainsKey(otherId) && this.mListCtrl.GetBagEquips()[i].GetSuitId() != suitId)
                {
                    this.mItemMap[otherId].ShowMaskSign();
                }
            }
        }
        public void SetTrainMessage(string keyVal)
        {
            // Builds the bottom text from the fixed prefix key followed by the text looked up for
            // keyVal.
            this.mTrainMessageLab.text = LanguageManager.GetInstance().GetText("EquipTrain_BottomPR_Lab") + LanguageManager.GetInstance().GetText(keyVal);
        }
        public HeroEquipmentInfo[] GetBagEquipDatas() 
        {
          return this.mListCtrl.GetBagEquips();
        }
    }
}
