/*
 * Lists the ways to obtain an item. It hides the template row, asks NavigationDataManager for the
 * item's guide ids, creates one ItemGetPathItemController row per id in the grid, and then
 * repositions the grid.
 */
using UnityEngine;
using SystemDelegate;

namespace Base
{
    public class ItemGetPathController
    {
        private LSharpBehavior mBehavior;
        private GameObject mPreItem;
        private UIGrid mItemGrid;

        public ItemGetPathController(LSharpBehavior behavior, int itemId)
        {
            mBehavior = behavior;
            // The template stays inactive; each row is a clone that Create activates.
            mPreItem = mBehavior.GetCtrl("ItemGetPathItem");
            mPreItem.SetActive(false);
            mItemGrid = mBehavior.GetGrid("itemgetpath_way_grid");
            Init(itemId);
        }
        
        private void Init(int itemId)
        {
            NavigationData navData = NavigationDataManager.instance.GetNavDataConfig(itemId);
            // An item with no navigation data gets no rows, and the grid is not repositioned.
            if (navData == null)
                return;

            foreach (int navId in navData.guideIds)
                ItemGetPathItemController.Create(mItemGrid.gameObject, mPreItem,NavigationDataManager.instance.GetNavPathConfig(navId));

            mItemGrid.Reposition();
        }
    }
}
