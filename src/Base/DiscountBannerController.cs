/*
 * Shows a banner with discount text: Create clears the parent, instantiates the DiscountBannerObj
 * prefab beneath it, takes its controller from BaseBehavior.GetControllerObj and sets the text
 * through Init, which relies on the label that InitModel looked up in the constructor.
 */
using UnityEngine;

namespace Base
{
    public class DiscountBannerController
    {
        public const string DISCOUNT_BANNER_PATH = "DiscountBannerObj";
        public UILabel valLab;

        private LSharpBehavior mBehavior;
        public DiscountBannerController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        private void InitModel()
        {
            valLab = mBehavior.GetLabel("discountVal");

        }



        public static DiscountBannerController Create(GameObject parent, string val)
        {

            // Clearing the parent first makes repeated calls replace the banner instead of
            // stacking new ones.
            BJUtility.PurgeChildren(parent);

            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(DISCOUNT_BANNER_PATH);
            NGUIUtility.SetParent(obj, parent);

            DiscountBannerController store = BaseBehavior.GetControllerObj<DiscountBannerController>(obj);

            store.Init(val);

            return store;

        }


        public void Init(string val)
        {
           
            valLab.text = val;

        }

    }
}
