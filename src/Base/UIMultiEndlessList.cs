/*
 * Shows a scrolling list where each UIEndlessList entry can hold several items. With a rowCount
 * under 2, Init hands the caller's callback straight to the endless list. Otherwise, each entry is
 * a clone of a shared sub-grid template, and OnBuildInObjInit fills it with up to rowCount items,
 * each given a flat item index. Init has to run before Refresh, which does nothing until then.
 * When every entry fits in the list's build count, Refresh re-runs the item callbacks on the
 * fewContainer children instead of asking the endless list to update.
 */
using System;
using UnityEngine;

namespace Base
{
    public class UIMultiEndlessList
    {
        private LSharpBehavior mBehavior;
        private UIEndlessList mEndlessList;
        private UIGrid mMultiEndlessPreGrid;
        /// <summary>
        /// Items per endless-list entry, taken from rowCount.
        /// </summary>
        private int mSubItemCount;
        /// <summary>
        /// Number of endless-list entries: the item count in single mode, or GetNeedRowCount in
        /// multi mode.
        /// </summary>
        private int mTotalBuildinCount;
        private int mTotalCount;
        private SystemDelegate.InitItemDelegate mInitSingleItem;
        private GameObject mPreItem;
        private GameObject mTempGo;

        private bool mIsEndlessListInited;

        private Vector2 mStartClipOffset;
        private Vector3 mStartPos;

        /// <summary>
        /// True when all entries fit within buildCount, which switches Refresh to walking the
        /// fewContainer children directly.
        /// </summary>
        private bool mIsUseGrid;

        public UIMultiEndlessList(LSharpBehavior behavior, int rowCount = 1, string key = "common_standitem")
        {
            mBehavior = behavior;
            mIsEndlessListInited = false;
            mIsUseGrid = false;
            mEndlessList = mBehavior.GetCtrl(key + "_multiendlesslist").GetComponent<UIEndlessList>();
            mMultiEndlessPreGrid = mBehavior.GetGrid("common_standpremultiitem_grid");
            // The pre grid serves only as the template that each entry is cloned from, so it is
            // hidden.
            mMultiEndlessPreGrid.gameObject.SetActive(false);
            mSubItemCount = rowCount;
        }

        // ini需要在setdata之前完成
        public void Init(SystemDelegate.InitItemDelegate onInitItem, int totalCount, GameObject preBuildObj)
        {
            mInitSingleItem = onInitItem;

            if (mSubItemCount < 2)
            {
                // Single mode: the endless list calls the caller's callback directly with the item
                // index.
                mEndlessList.Init(onInitItem, totalCount, preBuildObj);
                mTotalCount = totalCount;
                mTotalBuildinCount = totalCount;
                if (totalCount <= mEndlessList.buildCount)
                {
                    // 当前卸载的是否能展示所有
                    mIsUseGrid = true;
                }

                if (mEndlessList.scrollView.movement == UIScrollView.Movement.Horizontal)
                {
                    // The fewContainer is laid out along the scroll direction.
                    mEndlessList.fewContainer.arrangement = UIGrid.Arrangement.Horizontal;
                }
                else if(mEndlessList.scrollView.movement == UIScrollView.Movement.Vertical )
                {
                    mEndlessList.fewContainer.arrangement = UIGrid.Arrangement.Vertical;
                }
                
            }
            else
            {
                mTotalBuildinCount = GetNeedRowCount(mSubItemCount, totalCount);

                mPreItem = preBuildObj;

                mTotalCount = totalCount;

                if (mEndlessList.scrollView.movement == UIScrollView.Movement.Horizontal)
                {
                    // Each entry's sub-grid is laid out across the scroll direction, so a
                    // horizontal list stacks each entry's items vertically.
                    mMultiEndlessPreGrid.arrangement = UIGrid.Arrangement.Vertical;
                }
                else if (mEndlessList.scrollView.movement == UIScrollView.Movement.Vertical)
                {
                    mMultiEndlessPreGrid.arrangement = UIGrid.Arrangement.Horizontal;
                }

                // The endless list builds entries from the sub-grid template, and OnBuildInObjInit
                // fills each entry with items.
                mEndlessList.Init(OnBuildInObjInit, mTotalBuildinCount, mMultiEndlessPreGrid.gameObject);
                if (mTotalBuildinCount <= mEndlessList.buildCount)
                {
                    // 当前卸载的是否能展示所有
                    mIsUseGrid = true;
                }
            }

            // 记录状态
            mStartClipOffset = mEndlessList.scrollView.panel.clipOffset;
            mStartPos = mEndlessList.scrollView.gameObject.transform.localPosition;

            mIsEndlessListInited = true;
        }

        public void RefreshTotalCount(int newValue)
        {
            mTotalCount = newValue;
            // The entry count is recomputed in the same way as in Init before the list is
            // repositioned.
            mTotalBuildinCount = mSubItemCount < 2 ? mTotalCount : GetNeedRowCount(mSubItemCount, mTotalCount);
            mEndlessList.Reposition(mTotalBuildinCount);
        }

        private void OnBuildInObjInit(GameObject go, int realIndex)
        {
            // Entries before the last one hold mSubItemCount items, and the last holds the
            // remainder: with 10 items and 4 per entry, entries 0 and 1 get 4 each and entry 2
            // gets 10 % 4 = 2.
            int needCount = realIndex < mTotalBuildinCount - 1 ? mSubItemCount : mTotalCount % mSubItemCount;
            int childCount = go.transform.childCount;
            go.name = go.name.Replace("(Clone)", string.Empty);

            for (int i = 0; i < needCount; i++)
            { 
                // Existing children are reused, and new ones are cloned from mPreItem only when
                // the entry has fewer children than it needs.
                if (childCount - 1 < i)
                {
                    GameObject addedItemGo = NGUITools.AddChild(go, mPreItem);
                    addedItemGo.name = mPreItem.gameObject.name + realIndex;
                    addedItemGo.SetActive(true);
                    mInitSingleItem(addedItemGo, GetRealCount(i, realIndex));
                }
                else
                {
                    go.transform.GetChild(i).gameObject.SetActive(true);
                    go.name = mPreItem.gameObject.name + realIndex;
                    mInitSingleItem(go.transform.GetChild(i).gameObject, GetRealCount(i, realIndex));
                }
            }

            // Children beyond what this entry needs are hidden, so a reused entry does not show
            // stale items.
            for (int i = needCount; i < childCount; i++)
            {
                go.transform.GetChild(i).gameObject.SetActive(false);
            }

            UIGrid grid = go.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
        }

        private int GetNeedRowCount(int subCount, int totalCount)
        {
            // Integer division plus one: 10 items at 4 per entry gives 10 / 4 + 1 = 3 entries.
            return totalCount / subCount + 1; // 行数
        }

        private int GetRealCount(int buildinIndex, int row)
        {
            // Flat item index: entry 2 with 4 per entry and slot 1 gives 2 × 4 + 1 = 9.
            return row * mSubItemCount + buildinIndex;
        }

        public UIEndlessList endlessList
        {
            get
            {
                return mEndlessList;
            }
        }
        
        public UIGrid subItemGrid
        {
            get
            { 
                return mMultiEndlessPreGrid;
            }
        }

        public GameObject gameObject
        {
            get
            { 
                return mEndlessList.gameObject;
            }
        }

        public bool isInited
        {
            get
            {
                return mIsEndlessListInited;
            }
        }

        public void Refresh(bool isTurnToStartPos = false)
        {
            if (mIsEndlessListInited)
            {
                if (isTurnToStartPos && !mIsUseGrid)
                {
                    // Repositioning with the current entry count resets the scroll, but only when
                    // the list is not in grid mode.
                    mEndlessList.Reposition(mTotalBuildinCount);
                }
                else
                {
                    if (!mIsUseGrid)
                    {
                        mEndlessList.UpdateItem();
                    }
                    else
                    {
                        // In grid mode, every entry sits in fewContainer, so each child is
                        // refreshed with its index from GetItemIndex.
                        foreach (Transform child in mEndlessList.fewContainer.transform)
                        {
                            int index = mEndlessList.GetItemIndex(child);

                            if (mSubItemCount < 2)
                            {
                                mInitSingleItem(child.gameObject, index);
                            }
                            else
                            {
                                OnBuildInObjInit(child.gameObject, index);
                            }
                        }
                    }
                }
            }
        }
    }
}
