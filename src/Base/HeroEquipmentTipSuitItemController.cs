/*
 * One icon slot in the suit row. Init draws the given icon id from the gray atlas, creating the
 * KnapsackIconView on the first call and refreshing it on later calls. LightUpSuit redraws the
 * same id from the normal atlas, so it needs a prior Init.
 */
using UnityEngine;

namespace Base
{
    public class HeroEquipmentTipSuitItemController
    {
        int suitIcon_;
        public UISprite icon;

        KnapsackIconView iconView_;
        LSharpBehavior mBehavior;

        public HeroEquipmentTipSuitItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            icon = mBehavior.GetSprite("EquipmentTip_SuitIcon_Sprite");
        }

        public static HeroEquipmentTipSuitItemController Create(GameObject preObj, GameObject parent)
        {
            GameObject gameObj = NGUITools.AddChild(parent, preObj);
            gameObj.SetActive(true);
            HeroEquipmentTipSuitItemController ctrl = BaseBehavior.GetControllerObj<HeroEquipmentTipSuitItemController>(gameObj);
            return ctrl;
        }
        public void Init(int suitIcon)
        {
            suitIcon_ = suitIcon;
            GameObject iconBGHolder = icon.transform.parent.gameObject;
            if (iconView_ != null)
            {
                iconView_.RefreshAtlas(suitIcon_, HeroEquipmentInfo.GetGrayAtlasName());
            }
            else
            {
                // On the first call the view is built under the sprite's parent and takes the
                // sprite's depth and size, so it sits where the placeholder sprite is.
                iconView_ = KnapsackManager.GetInstance().CreateIconBgView(suitIcon_, iconBGHolder, HeroEquipmentInfo.GetGrayAtlasName());
                iconView_.SetDepth(icon.depth);
                iconView_.RefreshSize(icon.width, icon.height);
            }
        }

        public void LightUpSuit()
        {
            iconView_.RefreshAtlas(suitIcon_, HeroEquipmentInfo.GetAtlasName());
        }
    }
}
