/*
 * One selectable option in a list built from HeroPromoteStartConfig entries. Create clones the
 * prefab under the parent, fetches the controller and calls Init. Init fills the description, the
 * cost icon and count, and select/unselect icon names derived from the config id. A click on the
 * item's root object reports that id through the callback. An option costing zero or less hides
 * its cost icon and sets its UIToggle to start active.
 */
using UnityEngine;
namespace Base
{
    public class HeroPromoteStartItemController
    {
        LSharpBehavior mBehaviour;
        private UILabel descLabel;
        private UISprite costSprite;
        private UILabel costNumLabel;
        private UISprite selectIdIcon;
        private UISprite unSelectIdicon;
        private int strengethId;
        private SystemDelegate.IntDelegate callBack_;
        public HeroPromoteStartItemController(LSharpBehavior behaviour)
        {
            mBehaviour = behaviour;
            descLabel = mBehaviour.GetLabel("strenth_item_desc_label");
            costSprite = mBehaviour.GetSprite("strenth_cost_sprite");
            costNumLabel = mBehaviour.GetLabel("strenth_cost_label");
            selectIdIcon = mBehaviour.GetSprite("wish_icon_select");
            unSelectIdicon = mBehaviour.GetSprite("wish_icon_unselect");
            // The click handler is attached before Init runs, so OnItem guards against a callback
            // that is still null.
            UIEventListener.Get(mBehaviour.gameObject).onClick = OnItem; 
        }
        public static HeroPromoteStartItemController Create(GameObject parent, GameObject prefab, HeroPromoteStartConfig config, SystemDelegate.IntDelegate callBack)
        {
            GameObject go = NGUITools.AddChild(parent, prefab);
            go.SetActive(true);
            HeroPromoteStartItemController controller = BaseBehavior.GetControllerObj<HeroPromoteStartItemController>(go);
            controller.Init(config, callBack);
            return controller;
        }
        private void Init(HeroPromoteStartConfig config, SystemDelegate.IntDelegate callBack)
        {
            strengethId = config.GetId();
            callBack_ = callBack;
            // Icon names are built from id + 1, e.g. id 0 gives "1_select" and "1_unselect".
            selectIdIcon.spriteName = (strengethId + 1) + "_select";
            unSelectIdicon.spriteName = (strengethId + 1) + "_unselect";
            descLabel.text = config.GetDesc();
            // Only the first cost entry is used; its "type" string becomes the cost sprite name
            // and its "num" the shown count.
            JsonValue jValue = config.GetCostJson().Get(0);
            costSprite.spriteName = jValue.Get("type").GetString();
            int costNum = jValue.Get("num").GetInt();
            costNumLabel.text = costNum.ToString();
            // A cost of zero or less hides the icon and makes the toggle start selected.
            if (costNum <= 0)
            {
                costSprite.gameObject.SetActive(false);
                mBehaviour.gameObject.GetComponent<UIToggle>().startsActive = true;
            }
        }
        private void OnItem(GameObject go)
        {
            if (callBack_ != null)
            {
                callBack_(strengethId);
            }
        }
    }
}
