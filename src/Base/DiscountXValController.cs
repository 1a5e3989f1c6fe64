/*
 * Shows a multiplier number on a badge: Create clears the parent, instantiates DiscountXValObj,
 * binds its controller and sets the label from a float in a single call.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// Badge that shows the multiplier, such as 2 for double or 1.5.
    /// </summary>
    public class DiscountXValController
    {
        
        //控件路径
        public const string DISCOUNT_X_PATH = "DiscountXValObj";
        public UILabel valLab;


        private LSharpBehavior mBehavior;
        public DiscountXValController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        private void InitModel()
        {
            valLab = mBehavior.GetLabel("double_sign_val");

        }



        public static DiscountXValController Create(GameObject parent,float val)
        {

            BJUtility.PurgeChildren(parent);

            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(DISCOUNT_X_PATH);
            NGUIUtility.SetParent(obj, parent);

            DiscountXValController store = BaseBehavior.GetControllerObj<DiscountXValController>(obj);
            store.Init(val);
            return store;

        }


        public void Init(float val)
        {
            // float.ToString gives "2" for 2f and "1.5" for 1.5f, using the decimal separator of
            // the current culture.
            valLab.text = val.ToString();
        }
    }
}
