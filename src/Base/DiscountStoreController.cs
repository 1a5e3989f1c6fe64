/*
 * Builds a store price badge with a strike line, the discounted amount and a type icon.
 * CreateOnlyVal clears the parent and instantiates the DiscountStoreValObj prefab. It sets no
 * values, so the caller must then call RefreshOnlyVal to fill the badge.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// 打折容器 + 图标
    /// </summary>
    public class DiscountStoreController
    {
        public const string DICOUNT_STORE_PATH = "DiscountStoreValObj";

        public UISprite deleteLine;
        public UILabel discountValLab;
        public UISprite typeSprite;

        private LSharpBehavior mBehavior;
        public DiscountStoreController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        public void InitModel()
        {
            deleteLine = mBehavior.GetSprite("deleteLine");
            discountValLab = mBehavior.GetLabel("discounted_val_lab");
            typeSprite = mBehavior.GetSprite("discount_icon");
        }



        public static DiscountStoreController CreateOnlyVal(GameObject parent)
        {

            BJUtility.PurgeChildren(parent);

            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(DICOUNT_STORE_PATH);
            NGUIUtility.SetParent(obj, parent);

            DiscountStoreController store = BaseBehavior.GetControllerObj<DiscountStoreController>(obj);

            return store;

        }


        /// <summary>
        /// lineWidth sizes the deleteLine sprite, and typeIcon is used as a sprite name in decimal
        /// form, so 3 selects the sprite named "3".
        /// </summary>
        public void RefreshOnlyVal(int lineWidth,int val,int typeIcon)
        {
            deleteLine.width = lineWidth;
            discountValLab.text = val.ToString();

            typeSprite.spriteName = typeIcon.ToString();
        }

    }
}
