/*
 * Shows up to three navigation rows for an item id. RefreshData looks up the item's navigation
 * data and, when it is found, fills rows from its guide ids. The three rows are created under the
 * grid on first use and reused afterwards.
 */
using UnityEngine;
using Base;

namespace Base
{
    public class MatNavListController
    {
        private const string MAT_NAV_LIST_PATH = "mat_nav_list";

        public GameObject itemParent;

        private LSharpBehavior mBehavior;
        /// <summary>
        /// Starts empty so that the first GetNavList knows to create the rows.
        /// </summary>
        private MatNavItemController[] items = new MatNavItemController[0];
        private NavigationData mNavData;

        public MatNavListController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        private void InitModel()
        {
            itemParent = mBehavior.GetCtrl("mat_nav_stone_get_grid");
        }

        public static MatNavListController Create(GameObject parent)
        {
            GameObject listObj = AssetBundleLoad.Instance.CreateGameObject(MAT_NAV_LIST_PATH);
            NGUIUtility.SetParentToIdentity(listObj, parent);
            MatNavListController controller = BaseBehavior.GetControllerObj<MatNavListController>(listObj);
            return controller;
        }

        public void RefreshData(int itemId)
        {
            mNavData = NavigationDataManager.instance.GetNavDataConfig(itemId);
            // Without data, the rows from any earlier refresh stay as they were.
            if (mNavData == null)
            {
                return;
            }
            GetNavList();
        }

        private void GetNavList()
        {
            if (items.Length <= 0)
            {
                items = new MatNavItemController[3];
                for (int i = 0; i < items.Length; i++)
                {
                    items[i] = MatNavItemController.Create(itemParent);
                }
            }

            // Rows beyond guideIds.Count are hidden, and ids beyond the third are not shown; e.g.
            // two ids fill rows 0 and 1 and hide row 2.
            for (int i = 0; i < items.Length; i++)
            {
                if (i < mNavData.guideIds.Count)
                {
                    items[i].RefreshData(mNavData.guideIds[i]);
                }
                else
                {
                    items[i].HideMe();
                }
            }
            itemParent.GetComponent<UIGrid>().repositionNow = true;
        }
    }
}
