/*
 * Window that shows where an item can be obtained, by hosting an ItemGetPathController on this
 * panel. Create loads the prefab and passes the item id through Init to Refresh, and the window's
 * close callback ends the root component.
 */
namespace Base {
    using UnityEngine;

    public class ItemGetPathShowController {
        private const string GUI_PATH = "ItemGetPathShowPanel";
        private LSharpBehavior mBehavior;
        private ItemGetPathController mItemPathController;
        private BaseStandWindowUiController mWindowUiController;
        private UIComponent mRoot;
        private GameObject mItemPathParent;

        public ItemGetPathShowController(LSharpBehavior behavior) {
            this.mBehavior = behavior;
            this.mRoot = this.mBehavior.gameObject.GetComponent<UIComponent>();
            // The standard window frame gets the label key and calls OnClose to end the window.
            this.mWindowUiController = new BaseStandWindowUiController(this.mBehavior, "wii_obtain_btn_label", new SystemDelegate.VoidDelegate(this.OnClose));
            this.mItemPathParent = this.mBehavior.GetCtrl("itempath_parent_go");
        }

        public static ItemGetPathShowController Create(int itemId) {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            ItemGetPathShowController controllerObj = BaseBehavior.GetControllerObj<ItemGetPathShowController>(obj);
            controllerObj.Init(itemId);
            return controllerObj;
        }

        private void Init(int itemId) {
            this.Refresh(itemId);
        }

        /// <summary>
        /// Builds the path view only once. Later calls with a different item id leave the first
        /// view in place.
        /// </summary>
        public void Refresh(int itemId) {
            if (mItemPathController == null) {
                this.mItemPathController = new ItemGetPathController(this.mBehavior, itemId);
           }
        }

        private void OnClose() {
            this.mRoot.End();
        }
    }
}
