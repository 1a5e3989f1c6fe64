/*
 * Builds and manages the dragon list, with one DragonItemController per configured dragon kept in
 * a map by id. It tracks which cell shows the checked sign and forwards each selection to the
 * registered detail callbacks. Each build or refresh passes cells through RefreshStateCallback,
 * which remembers the lowest-weight cell. After the first build that cell is selected, so the
 * initial pick follows the weights computed in DragonItemBLL.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public class DragonListController
    {
        public GameObject list;
		public GameObject itemObj;

		private LSharpBehavior mBehavior;
        private DragonItemController mCurCheckedItem;
        private SystemDelegate.IntDelegate mDetailCallBack;
        private DragonItemController mInitCheckedItem;
        private Dictionary<int, DragonItemController> mItemMap 
            = new Dictionary<int,DragonItemController>();

        public DragonListController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        private void InitModel()
        {
            list = mBehavior.GetCtrl("dragon_list_grid");
			itemObj = mBehavior.GetCtrl("dragon_item");
        }

        public static DragonListController Create(GameObject go) {
            DragonListController ctrl = BaseBehavior.GetControllerObj<DragonListController>(go);
            return ctrl;
        }

		public void Init () {
            InitList();
		}

        public void InitList() {
            foreach(DragonConfig config in DragonManager.GetInstance().GetConfigMap().Values) {
                DragonItemBLL bll = new DragonItemBLL();
                bll.RefreshData(config.GetDragonId());
                DragonItemController itemCtrl = DragonItemController.Create(list, itemObj);
                itemCtrl.Init(bll);
                // The map entry is set before RefreshStateCallback so the first cell's OnCheckedMe
                // can find its id in ReplaceCheckedItem.
                mItemMap[config.GetDragonId()] = itemCtrl;
                RefreshStateCallback(bll,itemCtrl);
            }
            // The grid is repositioned once, after all cells exist.
            list.GetComponent<UIGrid>().Reposition();
            // Selecting the lowest-weight cell here overrides the first cell selected during the
            // loop.
            if(mInitCheckedItem != null) {
                ReplaceCheckedItem(mInitCheckedItem.GetBLL().GetDragonId());
                mInitCheckedItem.OnCheckedMe();
            }
        }

        /// <summary>
        /// The first cell checked through OnCheckedMe sets mCurCheckedItem. After that, any cell
        /// with a lower weight than the initial pick so far is remembered as the initial pick.
        /// </summary>
        private void RefreshStateCallback(DragonItemBLL bll,DragonItemController item) {
            item.SetListCtrl(this);
            if(mCurCheckedItem == null) {
                item.OnCheckedMe();
            }
            // Compares against the initial pick when one exists, otherwise against the current
            // selection; strict less-than keeps the earlier cell on ties.
            if(item.GetCurWeight() < (mInitCheckedItem != null ? mInitCheckedItem : mCurCheckedItem).GetCurWeight()) {
                mInitCheckedItem = item;
            }
        }

        public void AddDetailCallBack(SystemDelegate.IntDelegate callBack) {
            // Callbacks are combined, so each registered one runs on every selection.
            mDetailCallBack += callBack;
        }

        public void OnShowDetail(int id) {
            if(mDetailCallBack != null) {
                mDetailCallBack(id);
            }
            // Callbacks run before the checked sign moves.
            ReplaceCheckedItem(id);
        }

        public void ReplaceCheckedItem(int id) {
            // Unknown ids are ignored and the previous selection stays checked.
            if(mItemMap.ContainsKey(id)) {
                if(mCurCheckedItem != null) {
                    mCurCheckedItem.ResumeNoChecked();
                }
                mCurCheckedItem = mItemMap[id];
                mCurCheckedItem.CheckShow();
            }
        }
        /// <summary>
        /// 刷新单个列表item
        /// </summary>
        /// <param name="id">龙王ID</param>
        public void RefreshItem(int id) {
			// Unknown ids are ignored; a fresh BLL gives the cell current data before the weight
			// check and the reposition.
			if(mItemMap.ContainsKey(id)) {
				DragonItemBLL bll = new DragonItemBLL();
                bll.RefreshData(id);
				mItemMap[id].Refresh(bll);
                RefreshStateCallback(bll,mItemMap[id]);
                list.GetComponent<UIGrid>().Reposition();
			}
        }

        /// <summary>
        /// 刷新整体列表item
        /// </summary>
        /// <param name="id">龙王ID</param>
        public void RefreshList(int id) {
            // Every cell gets a fresh BLL and a weight check, followed by one reposition.
            foreach(DragonItemController item in mItemMap.Values) {
				DragonItemBLL bll = new DragonItemBLL();
                bll.RefreshData(item.GetDragonId());
				item.Refresh(bll);
                RefreshStateCallback(bll,item);
			}
            list.GetComponent<UIGrid>().Reposition();
        }


        public DragonItemController GetListCtrByDragonId(int id) {
            // Throws KeyNotFoundException for an id that has no cell.
            return mItemMap[id];
        }
    }
}
