/*
 * Shows where an item can be obtained. Create instantiates the panel and stores the item id; the
 * longer overload also stores the needed count and the auto-close flag. The content is only filled
 * in OpenAniFinish, after the open animation ends, so those fields are already set by then. It
 * lists one entry per guide id from the navigation data, or shows a tip when there are none.
 * OnDestroy runs the exit callback, resets the story UI's auto-close state and removes the event
 * listeners.
 */
namespace Base
{
    using System.IO;
	using System.Collections.Generic;
	using UnityEngine;

    public class GetPathPanelController
    {
        public const string DEFAULT_PREFAB_NAME = "GetPathPanel";

        public UILabel getPathText_;

        public GameObject getItem_;

        public GameObject itemParent_;

        public GameObject exitBtn_;

        private GameObject itemObj;

        private KnapsackIconView icon;

        private UILabel itemName;

        private UILabel itemNumLabel;

        private UILabel itemNum;

        private UITable table;

        protected LSharpBehavior behavior_;

        private SystemDelegate.VoidDelegate mExitCallBack;

        private UIComponent mRoot;

        private int mItemId;

        /// <summary>
        /// Passed to the story UI as the needed amount, but only when autoClose is set.
        /// </summary>
        private int needNum;

        /// <summary>
        /// Stays false with the one-argument Create; the longer overload defaults it to true.
        /// </summary>
        private bool autoClose;

        public GetPathPanelController(LSharpBehavior behavior)
        {
            this.behavior_ = behavior;
            this.mRoot = this.behavior_.GetComponent<UIComponent>();
            this.exitBtn_ = this.behavior_.GetCtrl("get_path_panel_exit_btn");
            this.getPathText_ = this.behavior_.GetLabel("eidolon_rune_advace_detail_get_label");
            this.getItem_ = this.behavior_.GetCtrl("get_path_item_obj");
            this.itemParent_ = this.behavior_.GetCtrl("get_path_item_parent_grid");
            this.itemObj = behavior.GetCtrl("get_path_current_num_obj");
            this.icon = behavior.GetCtrl("get_path_item_icon_part").GetComponent<KnapsackIconView>();
            this.itemName = behavior.GetLabel("get_path_item_name");
            this.itemNumLabel = behavior.GetLabel("get_path_item_num_label");
            this.itemNum = behavior.GetLabel("get_path_item_num");
            this.table = behavior.GetTabel("num_table");
            // Filling is deferred until the open animation completes.
            this.behavior_.GetComponent<UIComponent>().openAction.onFinish.Add(new EventDelegate(new EventDelegate.Callback(this.OpenAniFinish)));
            // Any back_refresh_panel broadcast closes this panel.
            EventNotificationCenter.GetInstance().AddListener("back_refresh_panel", new EventNotificationCenter.Callback(this.ExitPanelImpl));
            UIEventListener.Get(this.exitBtn_).onClick = new UIEventListener.VoidDelegate(this.ExitPanel);
        }

        public static GetPathPanelController Create(int itemId)
        {
            GameObject asset = AssetBundleLoad.Instance.CreateGameObject("GetPathPanel");
            GetPathPanelController controllerObj = BaseBehavior.GetControllerObj<GetPathPanelController>(asset);
            controllerObj.Init(itemId);
            return controllerObj;
        }

        public static GetPathPanelController Create(int itemId, int needNum, bool autoClose = true)
        {
            GameObject asset = AssetBundleLoad.Instance.CreateGameObject("GetPathPanel");
            GetPathPanelController controllerObj = BaseBehavior.GetControllerObj<GetPathPanelController>(asset);
            controllerObj.Init(itemId);
            controllerObj.autoClose = autoClose;
            controllerObj.needNum = needNum;
            return controllerObj;
        }

        /// <summary>
        /// Shared handler for both close events; it uses CloseImmediately instead of End.
        /// </summary>
        private void ExitPanelImpl()
        {
            Debug.Log("close now");
            this.mRoot.CloseImmediately(false);
        }

        public void OnDestroy()
        {
            if (this.mExitCallBack != null)
            {
                this.mExitCallBack();
            }
            StoryUIManager.GetInstance().SetAutoClosePanel(false);
            StoryUIManager.GetInstance().SetNeenKnapsackItem(null);
            EventNotificationCenter.GetInstance().RemoveListener("back_refresh_panel", new EventNotificationCenter.Callback(this.ExitPanelImpl));
            EventNotificationCenter.GetInstance().RemoveListener("close_rune_panels", new EventNotificationCenter.Callback(this.ExitPanelImpl));
        }

        public void SetExitCallBack(SystemDelegate.VoidDelegate callback)
        {
            this.mExitCallBack = callback;
        }

        /// <summary>
        /// The null default lets code call it without a button object.
        /// </summary>
        public void ExitPanel(GameObject obj = null)
        {
            this.mRoot.End();
        }

        public GameObject GetObjParent()
        {
            // Looks for a sibling named StoryChapMapPanel under this panel's parent and returns
            // null if there is none; the panel must have a parent.
            Transform transform = this.behavior_.gameObject.transform.parent.Find("StoryChapMapPanel");
            if (transform != null)
            {
                return transform.gameObject;
            }
            return null;
        }

        protected void Init(int itemId)
        {
            this.mItemId = itemId;
        }

        private void OpenAniFinish()
        {
            this.icon.Refresh(this.mItemId, true);
            this.itemName.text = KnapsackManager.GetInstance().GetItemName(this.mItemId);
            // With autoClose, the panel also closes on close_rune_panels, and the story UI is told
            // which item and count are needed.
            if (this.autoClose)
            {
                EventNotificationCenter.GetInstance().AddListener("close_rune_panels", new EventNotificationCenter.Callback(this.ExitPanelImpl));
                StoryUIManager.GetInstance().SetAutoClosePanel(true);
                StoryUIManager.GetInstance().SetNeenKnapsackItem(KnapsackItem.Create(this.mItemId, this.needNum, this.needNum));
            }
            // Items without a price config use quality 0 for the name color.
            ItemPriceConfig itemPriceConfig = WarehouseManager.GetInstance().GetItemPriceConfig(this.mItemId);
            int quality = 0;
            if (itemPriceConfig != null)
            {
                quality = itemPriceConfig.GetQuality();
            }
            Color qualityColor = GlobalConfig.GetInstance().GetQualityColor(quality);
            this.itemName.color = qualityColor;
            this.itemNumLabel.text = LanguageManager.GetInstance().GetText("awake_right_have_label");
            this.itemNum.text = KnapsackManager.GetInstance().GetItemNum(this.mItemId).ToString();
            this.table.repositionNow = true;
            this.getPathText_.text = LanguageManager.GetInstance().GetText("eidolon_rune_advace_detail_get_label");
            NavigationData navDataConfig = NavigationDataManager.instance.GetNavDataConfig(this.mItemId);
            // No path list is shown when the item has no nav config, when that config has no guide
            // ids, or when the item is missing from the nav list. In that case the current-count
            // row is hidden and a tip is placed on the background.
            if (navDataConfig == null || navDataConfig.guideIds.Count == 0 || !NavigationDataManager.instance.GetNavLst().ContainsKey(this.mItemId))
            {
                this.itemObj.SetActive(false);
                ListIsNullTipControl.Create(LanguageManager.GetInstance().GetText("has_no_get_path_tip_label"), this.behavior_.GetCtrl("get_path_panel_bg"), true).SetFontStyle(FontStyle.Normal);
            }
            else
            {
                this.itemObj.SetActive(true);
                Dictionary<int, NavigationStepData> navPathLst = NavigationDataManager.instance.GetNavPathLst();
                // Each guide id must be present in the path list, because the dictionary indexer
                // throws KeyNotFoundException otherwise.
                foreach (int guideId in navDataConfig.guideIds)
                {
                    EidolonRuneMatGetItemController.Create(this.itemParent_, this.getItem_, guideId, navPathLst[guideId], this);
                }
                this.itemParent_.GetComponent<UIGrid>().repositionNow = true;
            }
        }
    }
}
