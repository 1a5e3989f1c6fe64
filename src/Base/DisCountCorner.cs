/*
 * Shows a discount text on a corner badge: Create clears the parent, loads the DiscountCornerObj
 * prefab under it, gets the controller bound to that object from BaseBehavior.GetControllerObj and
 * writes the text through Init.
 */
using UnityEngine;

namespace Base
{
    public class DisCountCorner
    {
        public const string CORNER_DISCOUNT_PATH = "DiscountCornerObj";
        public UILabel valLab;



        public LSharpBehavior mBehavior;
        public DisCountCorner(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        private void InitModel()
        {

            // Init writes through this label, so the lookup by the name discountVal must succeed
            // before Init runs.
            valLab = mBehavior.GetLabel("discountVal");
        }



        public static DisCountCorner Create(GameObject parent, string val)
        {

            BJUtility.PurgeChildren(parent);

            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(CORNER_DISCOUNT_PATH);
            NGUIUtility.SetParent(obj, parent);

            DisCountCorner store = BaseBehavior.GetControllerObj<DisCountCorner>(obj);

            store.Init(val);

            return store;

        }


        public void Init(string val)
        {
           
            valLab.text = val;
           
        }

    }
}
