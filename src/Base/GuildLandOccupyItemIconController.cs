/*
 * Shows one item icon. Init looks up the "signIn_item_icon_parent" control, creates the knapsack
 * item icon under it, and makes a click on the passed object open the detail panel for the stored
 * item. Init must run before any click, since the handler reads item_.
 */
namespace Base
{
    using UnityEngine;
    //------------------------------
    // 道具控制器
    //------------------------------
    public class GuildLandOccupyItemIconController
    {
        public GameObject itemParent_;                  // 道具父节点
        private GameObject iconObj_;                    // 道具图标
        private KnapsackItem item_;                     // 道具

        private LSharpBehavior behavior_;
        public GuildLandOccupyItemIconController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
        }
        public void Start()
        {
            
        }

        public void InitModel(GameObject go)
        {
            itemParent_ = behavior_.GetCtrl("signIn_item_icon_parent");
            // The click is bound to the object passed in, not to the icon parent or the created
            // icon.
            UIEventListener.Get(go).onClick = OnClickSignInItem;
        }

        public void Init(GameObject go, KnapsackItem item)
        {
            InitModel(go);
            item_ = item;
            GameObject itemObj = AssetBundleLoad.Instance.LoadObject<GameObject>("BaseNoNameKnapsackItem", ".prefab");
            iconObj_ = KnapsackItemController.Create(itemObj, itemParent_, item_, false, false);
        }

        public void OnClickSignInItem(GameObject go)
        {
            ItemDetailInfoPanelController.Create(item_, null);
        }
    }
}
