/*
 * Shows a confirmation panel for removing a build. Create loads the panel prefab, and Init binds
 * it to a shop detail, fills the message with the localized unit name and shows the first removal
 * cost item. The panel is registered with GuidePause on construction and marked ready on its
 * NextFrame event. Pressing confirm runs the detail's button delegate if it has one, and otherwise
 * just ends the panel.
 */
using UnityEngine;

namespace Base
{
    public class BuildRemoveController 
    {
        /// <summary>
        /// Language key whose text is a format string taking the unit name as {0}.
        /// </summary>
        private const string SHOW_TEXT = "build_remove_show_text";
        public UIButton btn;
        UILabel showText;
        UISprite costItemSprite;
        UILabel costItemNum;
        UIComponent root_;
        LSharpBehavior behavior_;

        UnitConfig mConfig;
        BaseBuildShopDetail mDetail;

        public BuildRemoveController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            root_=behavior_.gameObject.GetComponent<UIComponent>();
            btn = behavior_.GetButton("confirm_btn");
            showText =  behavior_.GetLabel("show_text");
            costItemSprite = behavior_.GetSprite("cost_item_sprite");
            costItemNum = behavior_.GetLabel("cost_num_label");
            UIEventListener.Get(btn.gameObject).onClick = OnRemove;
            GuidePause.AddReadyComponent(behavior_.gameObject);
        } 

        public static BuildRemoveController Create(BaseBuildShopDetail detail)
        {
            GameObject ctrl= AssetBundleLoad.Instance.CreateGameObject("BuildRemovePanel");
            BuildRemoveController c = BaseBehavior.GetControllerObj<BuildRemoveController>(ctrl);
            c.Init(detail);
            return c;
        }

        void Init(BaseBuildShopDetail detail)
        {
            // The listener is keyed by this behavior's instance id.
            root_.AddEventListener("NextFrame", NextFrame, behavior_.GetInstanceID().ToString());
            mDetail = detail;
            mConfig=mDetail.GetConfig();
            RefreshInfo();
    
        }

        void NextFrame(GameObject go)
        {
            GuidePause.SetReady(behavior_.gameObject, true);
        }

        public void RefreshInfo()
        {
            var name=LanguageManager.GetInstance().GetText(mConfig.GetName());
            showText.text =string.Format(LanguageManager.GetInstance().GetText(SHOW_TEXT),name);  
            // Only the first removal cost item is shown, so the cost list must hold at least one
            // item or the index throws.
            costItemSprite.spriteName=mConfig.GetRemoveCostInfo().GetCostItems()[0].GetItemType().ToString(); 
            costItemNum.text=mConfig.GetRemoveCostInfo().GetCostItems()[0].GetOffset().ToString();
        }

        public void OnRemove(GameObject go)
        {
            // When a delegate exists, the panel is not ended here; closing is left to the
            // delegate.
            var del=mDetail.GetBtnDel();
            if(del!=null)
            {
                del();
                return;
            }
            OnClose();
        }

        public void OnClose()
        {
            root_.End();
        }

    }
}
