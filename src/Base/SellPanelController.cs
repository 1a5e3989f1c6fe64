/*
 * Confirms a sale in a popup showing the price. Create instantiates the prefab under the shared
 * panel parent and gives it the price and an optional callback. Cancel or the close area just ends
 * the panel, and the sure button ends it and then runs the callback.
 */
using UnityEngine;

namespace Base
{
    public class SellPanelController
    {
        public UILabel priceLabel;
        public GameObject canelBtn;
        public GameObject sureBtn;
        public GameObject closeContain;

        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        /// <summary>
        /// Optional; set in Init and left null by the single-argument Create.
        /// </summary>
        protected SystemDelegate.VoidDelegate mCallBack;

        
        public SellPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitStart();
        }

        public void InitStart()
        {
            mRoot = mBehavior.GetComponent<UIComponent>();

            priceLabel = mBehavior.GetLabel("SellPanel_price_label");
            canelBtn = mBehavior.GetCtrl("SellPanel_CanelSell_Btn");
            sureBtn = mBehavior.GetCtrl("SellPanel_Sure_Btn");
            closeContain = mBehavior.GetCtrl("SellPanel_CloseContain_Obj");
            
            // Cancel and the close area both end the panel without running the callback.
            UIEventListener.Get(canelBtn).onClick = OnClose;
            UIEventListener.Get(closeContain).onClick = OnClose;
            UIEventListener.Get(sureBtn).onClick = OnSure;            
        }


        public static SellPanelController Create(int price)
        {
            return Create(price, null);
        }

        public static SellPanelController Create(int price, SystemDelegate.VoidDelegate callback)
        {
            GameObject sellPanel = AssetBundleLoad.Instance.CreateGameObject("PreUISellPanel");
            NGUIUtility.SetParent(sellPanel, FindObjBJUtility.panelParent.gameObject);

            SellPanelController controller = BaseBehavior.GetControllerObj<SellPanelController>(sellPanel);
            controller.Init(price, callback);
            return controller;
        }

        private void Init(int price, SystemDelegate.VoidDelegate callback)
        {
            mCallBack = callback;
            // N0 groups thousands without decimals, for example 12500 becomes "12,500" under a
            // culture that uses comma separators.
            priceLabel.text = string.Format("{0:N0}", price);
        }


        public void OnClose(GameObject go)
        {
            mRoot.End();
        }

        public void OnSure(GameObject go)
        {
            // The panel is ended before the callback runs, so the callback fires after the close
            // has been requested.
            mRoot.End();
            if(mCallBack != null)
            {
                mCallBack();
            }

        }

    }
}
