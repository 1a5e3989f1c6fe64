/*
 * Fills a grid with the ways an item can be obtained. Refresh clears the grid and looks up the
 * item's navigation config. It turns each guide id into a row, using the navigation step table
 * fetched once in the constructor. Guide ids in one range are gathered into a single collapsible
 * story block, which is appended after the direct rows. When the item has no config, no guide ids
 * or no entry in the navigation list, only the no-path label is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Zip;
using ResInfo = System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Collections.Generic.Dictionary<System.IO.FileInfo, long>>>;

namespace Base
{
    public class WarehouseItemGetPathController
    {


        private LSharpBehavior mBehavior;
		private GameObject getItem_;
		private GameObject mGetPathParent;
        private GameObject mStoryPathPreItem;
		private UILabel noPathLabel_;
        private Dictionary<int,NavigationStepData> itemPathDic_;
        private Dictionary<int, NavigationStepData> itemStoryPathDic_ ;
        private UIScrollView mOuterScrollView;
        private GameObject OutDragContainer;
        /// <summary>
        /// Starts at -1 so the first Refresh always rebuilds; later calls with the same id return
        /// at once.
        /// </summary>
        private int mCurrentId=-1;
        private WarehouseItemGetStoryPathController mStoryPathCtl;



        public WarehouseItemGetPathController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            getItem_ = mBehavior.GetCtrl("get_path_item_obj");
            mStoryPathPreItem = mBehavior.GetCtrl("story_path_obj");
            mGetPathParent = mBehavior.GetCtrl("get_path_item_parent_grid");
            noPathLabel_ = mBehavior.GetLabel("eidolon_info_has_no_path_label");
            noPathLabel_.text = LanguageManager.GetInstance().GetText("has_no_get_path_tip_label");
            mOuterScrollView = mBehavior.GetCtrl("OuterScrollView").GetComponent<UIScrollView>();
            OutDragContainer = mBehavior.GetCtrl("UIDragScrollView");
            itemPathDic_ = NavigationDataManager.instance.GetNavPathLst();
            
        }

        public void Refresh(int itemId)
        {
            if (itemId == mCurrentId)
            {
                return;
            }
            // The id is stored before the no-path check, so calling again with an item that has no
            // path also returns early.
            mCurrentId = itemId;
            BJUtility.ClearChild(mGetPathParent);
            noPathLabel_.gameObject.SetActive(false);
            NavigationData itemPathData = NavigationDataManager.instance.GetNavDataConfig(itemId);
            if (null == itemPathData || itemPathData.guideIds.Count == 0 || NavigationDataManager.instance.GetNavLst().ContainsKey(itemId) == false)
            {
                noPathLabel_.gameObject.SetActive(true);
                return;
            }
            itemStoryPathDic_ = new Dictionary<int, NavigationStepData>();
            mStoryPathCtl = null;
            foreach (int id in itemPathData.guideIds)
            {
                // Ids from 100 to 10000 inclusive go to the story block, and all others become
                // rows directly. Each id must be a key of itemPathDic_ or the indexer throws, and
                // a repeated story id makes Add throw.
                if (id >=100 && id<=10000)
                {
                    itemStoryPathDic_.Add(id,itemPathDic_[id]);
                    continue;
                }
                else
                {
                    EidolonRuneMatGetItemController pathGetItem = EidolonRuneMatGetItemController.Create(mGetPathParent, getItem_, id, itemPathDic_[id],null);
                }
            }
            //如果有剧情功能，进行剧情生成
            if (itemStoryPathDic_.Count>0)
            {

                mStoryPathCtl = WarehouseItemGetStoryPathController.Create(mGetPathParent, mStoryPathPreItem,itemStoryPathDic_);
            }
            
            // Asks the UIGrid to lay out the new children, story block included, on its next
            // update.
            mGetPathParent.GetComponent<UIGrid>().repositionNow = true;
        }
    }
}
