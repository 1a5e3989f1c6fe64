/*
 * Item detail view built on ItemShowBaseController that shows one item's equipment info, with the
 * buy count and cost parts hidden.
 */
namespace Base {
    using UnityEngine;

    public class ItemShowTempWarehouse : ItemShowBaseController {
        public ItemShowTempWarehouse(LSharpBehavior behavior) {
            this.mBehavior = behavior;
            this.InitStart();
        }

        public static ItemShowTempWarehouse Create(int itemId, string equipId) {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            // Attaches the behavior by class name before the controller is fetched from the
            // object.
            BaseBehavior.Create(obj, "Base.ItemShowTempWarehouse");
            ItemShowTempWarehouse controllerObj = BaseBehavior.GetControllerObj<ItemShowTempWarehouse>(obj);
            controllerObj.Init(itemId, equipId);
            return controllerObj;
        }

        public override void Init(int itemId, string equipId) {
            this.mItemId = itemId;
            this.OnShowTempAndWarehouse(false);
            this.ShowEquipInfo(itemId, equipId, true);
            this.mBuyNums.gameObject.SetActive(false);
            this.mCostController.Show(false);
        }
    }
}
