/*
 * Shows the detail panel for the fashion worn in one slot type, or an empty state when nothing is
 * worn. The full panel has the fashion's icon, level, description, basic and extra properties, and
 * a set of selectable upgrade costs. Refresh loads a FashionData and rebuilds every section. The
 * dress button opens a list view for the slot, and the train button checks the chosen cost and
 * sends a train request. A successful reply updates the currency, fashion, hero and eidolon
 * managers and then calls Refresh again, and the cost type stored beforehand lets the rebuilt cost
 * toggles check the same option.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class FashionDetailView
    {
        private LSharpBehavior mBehavior;
        private UILabel mEmptyLab;
        private GameObject mPropScrollView;
        private GameObject mDressBtn;
        private KnapsackIconView mIconView;
        private UILabel mCurLv;
        private UILabel mNextLv;
        private UILabel mIconLv;
        private UILabel mDescLab;
        private UILabel mItemName;
        private GameObject mIconLvObj;

        private GameObject mPropTable;
        private GameObject mPropBasicGrid;
        private GameObject mPropBasicItem;
        private GameObject mPropExtraGrid;
        private GameObject mPropExtraItem;
        private GameObject mCostGrid;
        private GameObject mCostItem;
        private GameObject mCostObj;
        private GameObject mTrainBtn;
        private UISprite mIcon;
        private GameObject mMask;
        /// <summary>
        /// Cost type remembered across refreshes. RefreshCheck and OnTrain treat any value at or
        /// below 0 as unset, so both the initial -1 and the 0 from IsCostMoney mean nothing is
        /// remembered.
        /// </summary>
        private int mCurCostType = -1;

        private FashionData mData = new FashionData();
        /// <summary>
        /// Holds one cost widget per item type. It is cleared and rebuilt on every RefreshCostInfo,
        /// so its entries only reflect the current cost list.
        /// </summary>
        private Dictionary<int, FashionCostItem> mCostMap = new Dictionary<int, FashionCostItem>();
        private FashionListView mListView;
        /// <summary>
        /// Slot type from the last Refresh call; OnDress, the empty view and the refresh after
        /// training all reuse it.
        /// </summary>
        private int mType;

        public FashionDetailView(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }

        private void InitModel()
        {
            mMask = mBehavior.GetCtrl("PutedEquipIconMask");
            mIconView = mBehavior.GetCtrl("fashion_item_obj").GetComponent<KnapsackIconView>();
            mDressBtn = mBehavior.GetCtrl("fashion_dress_btn");
            mCurLv = mBehavior.GetLabel("fashion_cur_lv");
            mNextLv = mBehavior.GetLabel("fashion_next_lv");
            mPropTable = mBehavior.GetCtrl("fashion_prop_table");
            mPropBasicGrid = mBehavior.GetCtrl("fashion_basic_prop_grid");
            mPropBasicItem = mBehavior.GetCtrl("fashion_basic_prop_item");
            mPropBasicItem.SetActive(false);
            mPropExtraGrid = mBehavior.GetCtrl("fashion_extra_prop_grid");
            mPropExtraItem = mBehavior.GetCtrl("fashion_extra_prop_item");
            mPropExtraItem.SetActive(false);

            mEmptyLab = mBehavior.GetLabel("fashion_prop_detail_null");
            mPropScrollView = mBehavior.GetCtrl("fashion_prop_scrollview");

            mIconLv = mBehavior.GetLabel("fashion_item_icon_lv_lab");
            mIconLvObj = mBehavior.GetCtrl("fashion_item_icon_lv_bg");
            mDescLab = mBehavior.GetLabel("fashion_item_desc");
            mItemName = mBehavior.GetLabel("knapsack_item_name_lab");
            mCostGrid = mBehavior.GetCtrl("fashion_prop_cost_grid");
            mCostItem = mBehavior.GetCtrl("fashion_prop_cost_toggle");
            mCostItem.SetActive(false);
            mCostObj = mBehavior.GetCtrl("fashion_prop_cost_obj");
            mTrainBtn = mBehavior.GetCtrl("fashion_prop_do_train_btn");
            mIcon = mBehavior.GetSprite("fashion_icon_sprite");
        }

        private void ListenerEvent()
        {
            UIEventListener.Get(mDressBtn).onClick = OnDress;
            UIEventListener.Get(mTrainBtn).onClick = OnTrain;
        }

        public static FashionDetailView Create(GameObject go)
        {
            return BaseBehavior.GetControllerObj<FashionDetailView>(go);
        }

        /// <summary>
        /// The dressed id only decides between the empty and the full view; the data shown comes
        /// from GetFashionId, which picks an owned fashion of the same type. On the empty path
        /// mData is replaced by a new FashionData on which RefreshData is never called.
        /// </summary>
        public void Refresh(int type)
        {
            mType = type;
            var fashionId = FashionManager.GetInstance().GetDressId(type);
            if (fashionId <= 0)
            {
                mData = new FashionData();
                RefreshEmptyView();
                return;
            }
            var id = GetFashionId(mType);
            mData.RefreshData(id);
            RefreshView();
        }

        /// <summary>
        /// Walks the keys of the fashion info map and returns the first key whose config exists,
        /// whose config type equals type and which is in the hero's owned list. It returns 0 when
        /// nothing matches, and when several keys match, the dictionary's enumeration order decides
        /// which one wins.
        /// </summary>
        public int GetFashionId(int type)
        {
            var fashionInfoMap = FashionManager.GetInstance().GetFashionInfoMap();
            var ownFashions = HeroManager.GetInstance().GetHeroInfo().GetFashions();
            foreach (var id in fashionInfoMap.Keys)
            {
                var config = FashionManager.GetInstance().GetFashionConfig(id);
                if(config == null)
                {
                    continue;
                }
                if(config.GetType() == type && ownFashions.Contains(id))
                {
                    return id;
                }
            }
            return 0;
        }

        private void RefreshEmptyView()
        {
            // With nothing worn, the icon uses a sprite named after the type number; for example,
            // type 3 uses sprite "3".
            mIcon.spriteName = mType.ToString();
            mTrainBtn.SetActive(false);
            mPropScrollView.SetActive(false);
            mEmptyLab.gameObject.SetActive(true);
            mIconLvObj.SetActive(false);
            mDescLab.text = LanguageManager.GetInstance().GetText("fashion_plase_dress");
            mItemName.text = LanguageManager.GetInstance().GetText("none_desc");
            mItemName.color = Color.white;
            mCostObj.SetActive(false);
        }

        /// <summary>
        /// Turns on the sections the empty view hides, fills the header from mData and rebuilds the
        /// three lists. The outer table is repositioned last because its layout depends on the grid
        /// sizes set by the three rebuild calls.
        /// </summary>
        private void RefreshView()
        {
            mTrainBtn.SetActive(true);
            mPropScrollView.SetActive(true);
            mEmptyLab.gameObject.SetActive(false);
            mIconLvObj.SetActive(true);
            mCostObj.SetActive(true);

            mIconView.Refresh(mData.GetFashionId(), false);
            mIconLv.text = mData.GetFashionLv().ToString();
            mDescLab.text = mData.GetDesc();
            mItemName.text = mData.GetName();
            WarehouseManager.GetInstance().RefreshItemNameLabColor(mItemName, mData.GetFashionId());
            mCurLv.text = string.Format(LanguageManager.GetInstance().GetText("fashion_Main_lv_Label"), mData.GetFashionLv());
            mNextLv.text = string.Format(LanguageManager.GetInstance().GetText("fashion_Main_lv_Label"), mData.GetNextLv());

            RefreshPropView();
            RefreshExtraPropView();
            RefreshCostInfo();
            mPropTable.GetComponent<UITable>().Reposition();
        }

        private void RefreshPropView()
        {
            // Old rows are destroyed and new ones are cloned from the hidden template for each
            // property, so the grid shows exactly the current property list.
            BJUtility.PurgeChildren(mPropBasicGrid);
            var props = mData.GetProps();
            foreach(var prop in props)
            {
                var item = FashionBasicPropItem.Create(mPropBasicItem, mPropBasicGrid);
                item.Refresh(prop);
            }
            mPropBasicGrid.GetComponent<UIGrid>().Reposition();
        }

        private void RefreshExtraPropView()
        {
            var props = mData.GetExtraProps();
            BJUtility.PurgeChildren(mPropExtraGrid);
            foreach (var prop in props)
            {
                var item = FashionExtraPropItem.Create(mPropExtraItem, mPropExtraGrid);
                item.Refresh(prop);
            }
            mPropExtraGrid.GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// Rebuilds the cost toggles from the current data. A null cost list returns before
        /// RefreshCheck, which leaves the grid empty with nothing checked; OnTrain treats the same
        /// null as the max-level case. Items that share a type share one widget, and the last item
        /// refreshed into it is the one shown.
        /// </summary>
        private void RefreshCostInfo()
        {
            BJUtility.PurgeChildren(mCostGrid);
            mCostMap.Clear();
            var items = mData.GetFashionCostItems();
            if(items == null)
            {
                return;
            }
            foreach(var item in items)
            {
                if (!mCostMap.ContainsKey(item.GetItemType()))
                {
                    var costItem = FashionCostItem.Create(mCostItem, mCostGrid);
                    mCostMap[item.GetItemType()] = costItem;
                }
                mCostMap[item.GetItemType()].Refresh(item);
            }
            RefreshCheck();
            mCostGrid.GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// Chooses which cost toggle is checked. With no valid remembered type, it calls OnCheck on
        /// the 1002 entry and then on the first item of any other type, returning at once. For
        /// example, with items of types 1002 and 2001, 1002 is checked first and then 2001. With a
        /// valid remembered type, only that entry gets OnCheck.
        /// </summary>
        private void RefreshCheck()
        {
            if (mCurCostType <= 0 || !mCostMap.ContainsKey(mCurCostType))
            {
                mCostMap[1002].OnCheck(null);
                var items = mData.GetFashionCostItems();
                foreach(var item in items)
                {
                    if(item.GetItemType() != 1002)
                    {
                        mCostMap[item.GetItemType()].OnCheck(null);
                        return;
                    }
                }
            }
            if(mCostMap.ContainsKey(mCurCostType))
            {
                mCostMap[mCurCostType].OnCheck(null);
            }
        }

        /// <summary>
        /// Returns the cost type of the first checked widget in the map's enumeration order, or 0
        /// when none is checked. The result is a type, not a yes/no value.
        /// </summary>
        private int IsCostMoney()
        {
            foreach (var item in mCostMap.Values)
            {
                if (item.IsCheck())
                {
                    return item.GetCostType();
                }
            }
            return 0;
        }

        /// <summary>
        /// Shows a tip and stops when the slot has no pack ids. The list view is reused, but a new
        /// one is created when it was never made or when the panel parent has no child named
        /// FashionListPanel.
        /// </summary>
        private void OnDress(GameObject go)
        {
            var ids = FashionManager.GetInstance().GetPackIds(mType);
            if(ids.Count <= 0)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("fashion_pack_null"));
                return;
            }
            if(mListView == null || FindObjBJUtility.FindChild(FindObjBJUtility.panelParent.gameObject, "FashionListPanel") == null)
            {
                mListView = FashionListView.Create();
            }
            mListView.Refresh(mType);
        }

        /// <summary>
        /// The selection is read first, before any check, so a rejected attempt still updates the
        /// remembered type. The checks run in order: no cost list, no valid selection, then not
        /// enough material. Only when all three pass is the request sent, with isCostMoney set to 1
        /// for type 1002 and 0 for any other type.
        /// </summary>
        private void OnTrain(GameObject go)
        {
            mCurCostType = IsCostMoney();
            if(mData.GetFashionCostItems() == null)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("MedalLevelMaxTip"));
                return;
            }
            if(mCurCostType <= 0 || !mCostMap.ContainsKey(mCurCostType))
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("fashion_train_fail"));
                return;
            }
            if(!mData.IsEnoughTrain(mCostMap[mCurCostType].GetCostItem()))
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("no_enough_mat"));
                return;
            }
            var cmd = new SocketNetCommand(NetProtocol.ON_FASHION_TRAIN, SuccessTrain, FailTrain);
            cmd.AddField("fashionId", mData.GetFashionId());
            cmd.AddField("isCostMoney", mCurCostType == 1002 ? 1 : 0);
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// Applies the reply in stages: currency, then the fashion record, hero properties and
        /// changed eidolons. Each later stage returns early if its section is null, so the final
        /// Refresh and the success tip run only when all three sections are present.
        /// </summary>
        private void SuccessTrain(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json);
            //刷新时装
            if(json.Get("fashion").IsNull())
            {
                return;
            }
            var info = new FashionInfo(json.Get("fashion"));
            FashionManager.GetInstance().UpdateFashionInfo(info);
            //刷新属性
            if(json.Get("hero").IsNull())
            {
                return;
            }
            var heroInfo = new HeroInfo(json);
            HeroManager.GetInstance().HeroInfoPropChange(heroInfo);
            //刷新活宝
            if(json.Get("changeEidolons").IsNull())
            {
                return;
            }
            for(int i=0; i<json.Get("changeEidolons").GetLength(); i++)
            {
                var id = new EidolonInfo();
                id.Init(json.Get("changeEidolons").Get(i));
                EidolonManager.GetInstance().ChangeEidolonInfo(id);
            }
            Refresh(mType);
            mBehavior.StartCoroutine(CreatTip());
        }

        /// <summary>
        /// Waits half a second on the behaviour's coroutine, so the success tip appears after the
        /// refresh that runs just before it.
        /// </summary>
        private System.Collections.IEnumerator CreatTip()
        {
            yield return new UnityEngine.WaitForSeconds(0.5f);
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("fashion_train_success"));
        }

        private void FailTrain(JsonValue json)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("fashion_train_fail"));
        }

        /// <summary>
        /// Only drops the cost widget references; the widget objects under the grid are not
        /// destroyed here.
        /// </summary>
        public void Destroy()
        {
            mCostMap.Clear();
        }
    }
}
