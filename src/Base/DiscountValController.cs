/*
 * Works like the store badge but without the icon: CreateOnlyVal clears the parent and
 * instantiates DiscountDelValObj, and RefreshOnlyVal must follow to set the strike line width and
 * the discounted number.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// 商店折扣显示
    /// </summary>
    public class DiscountValController
    {
        public const string DISCOUNT_DEL_VAL_PATH = "DiscountDelValObj";

        public UISprite deleteLine;
        public UILabel discountValLab;

        private LSharpBehavior mBehavior;
        public DiscountValController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        public void InitModel()
        {
            deleteLine = mBehavior.GetSprite("deleteLine");
            discountValLab = mBehavior.GetLabel("discounted_val_lab");
        }



        public static DiscountValController CreateOnlyVal(GameObject parent)
        {

            BJUtility.PurgeChildren(parent);

            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(DISCOUNT_DEL_VAL_PATH);
            NGUIUtility.SetParent(obj, parent);

            DiscountValController store = BaseBehavior.GetControllerObj<DiscountValController>(obj);

            return store;

        }


        /// <summary>
        /// val is the discounted amount from CalculateDiscountVal, shown with int.ToString;
        /// lineWidth is applied unchanged as the widget width in pixels.
        /// </summary>
        public void RefreshOnlyVal(int lineWidth,int val)
        {
            deleteLine.width = lineWidth;
            discountValLab.text = val.ToString();
        }

    }
}
