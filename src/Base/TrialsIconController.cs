/*
 * Shows one reward icon inside a trials card and opens an item detail panel when it is tapped.
 * Init builds a knapsack item from the icon id and offset, places its display under the icon
 * parent, and keeps the item for the click handler.
 */
using UnityEngine;

namespace Base
{
    public class TrialsIconController
    {
        private LSharpBehavior mBehavior;
        private GameObject mParentObj;
        private GameObject mIconPar;
        private KnapsackItem mItem;
        private int mIconId;
        public TrialsIconController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mIconPar = mBehavior.GetCtrl("hero_story_icom_parent1");
            UIEventListener.Get(mBehavior.gameObject).onClick = OnIconBtn;
        }

        public void Init(int iconId, GameObject parentObj, int offset = 0)
        {
            mIconId = iconId;
            mParentObj = parentObj;
            mItem = KnapsackItem.Create(mIconId, offset, 0);
            GameObject go = AssetBundleLoad.Instance.LoadObject<GameObject>("BaseNoNameKnapsackItem", ".prefab");
            GameObject controller = KnapsackItemController.Create(go, mIconPar, mItem, false, false);
        }

        private void OnIconBtn(GameObject go)
        {
            // Before Init runs there is no item, so a click does nothing.
            if (mItem != null)
            {
                ItemDetailInfoPanelController.Create(mItem, mParentObj);
            }
        }
    }
}
