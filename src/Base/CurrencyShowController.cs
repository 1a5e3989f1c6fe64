/*
 * Builds a row of currency displays. Create instantiates the container prefab, parents it, fetches
 * its controller and calls Refresh. Refresh grows a pool of item controllers as needed and
 * initializes one per requested currency type, in list order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class CurrencyShowController
    {
        private const string OBJ_NAME = "CurrencyShow_Obj";
        private const string ITEM_NAME = "CurrencyShowItem_Obj";

        private LSharpBehavior mBehavior;
        private GameObject mGrid;
        private List<PlayerMoneyItemController> mItems = new List<PlayerMoneyItemController>();

        public CurrencyShowController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mGrid = mBehavior.GetCtrl("CurrencyShow_Grid");
        }

        public static CurrencyShowController Create(GameObject parent, bool isShowAdd, List<int> currencyTypes)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(OBJ_NAME);
            NGUIUtility.SetParent(obj, parent);
            CurrencyShowController ctrl = BaseBehavior.GetControllerObj<CurrencyShowController>(obj);
            ctrl.Refresh(isShowAdd, currencyTypes);
            return ctrl;
        }

        public void Refresh(bool isShowAdd, List<int> currencyTypes)
        {
            // Items go under the named grid when the prefab has one, otherwise directly under the
            // root object.
            GameObject parent = mGrid != null ? mGrid : mBehavior.gameObject;
            for (int i = 0; i < currencyTypes.Count; i++)
            {
                // Items are created only when the list outgrows the pool and are reused on later
                // calls; items beyond a shorter list keep their earlier state, so refreshing with
                // 2 types after 3 leaves the third as it was.
                if (i >= mItems.Count)
                {
                    GameObject obj = AssetBundleLoad.Instance.CreateGameObject(ITEM_NAME);
                    NGUIUtility.SetParent(obj, parent);
                    mItems.Add(BaseBehavior.GetControllerObj<PlayerMoneyItemController>(obj));
                }
                mItems[i].Init(currencyTypes[i]);
                mItems[i].Refresh();
                if (mItems[i].costAddBtn != null)
                {
                    mItems[i].costAddBtn.SetActive(isShowAdd);
                }
            }
        }
    }
}
