/*
 * Shows a clickable icon for one medal config. Create clones a prefab, activates it, parents it,
 * fetches the MedalItem controller for the clone, then Init stores the config and callback and
 * sets the icon sprite. Clicks pass the tile's GameObject to the callback.
 */
using UnityEngine;

namespace Base
{
    public class MedalItem
    {
        private LSharpBehavior mBehavior;
        private UISprite medalIcon;
        private MedalConfig config_;
        private SystemDelegate.GoDelegate callback_;
        public MedalItem(LSharpBehavior behavior) 
        {
            mBehavior = behavior;
                
            
            medalIcon = mBehavior.GetSprite("medal_icon");

            //道具图标点击
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClick;
			
        }

        public static MedalItem Create(GameObject prefab, GameObject parent, MedalConfig config, SystemDelegate.GoDelegate callback)
        {

            //初始化外观
            GameObject medalItem_ = GameObject.Instantiate(prefab);
            medalItem_.SetActive(true);
            NGUIUtility.SetParent(medalItem_, parent);
                
            MedalItem item = BaseBehavior.GetControllerObj<MedalItem>(medalItem_);
            item.Init(config, callback);
            return item;
        }

        private void Init(MedalConfig config, SystemDelegate.GoDelegate callback)
        {
            config_ = config;
            callback_ = callback;

            // The sprite name is the config id as text, looked up in the ornament icon atlas.
            NGUIUtility.SetAtlas("ornament_icon_atlas", medalIcon.transform, config.GetId().ToString());
        }

        public MedalConfig GetConfig()
        {
            return config_;
        }

        private void OnClick(GameObject go)
        {
            // With no callback, a click does nothing.
            if (callback_ != null)
                callback_ (mBehavior.gameObject);
        }
    }
}
