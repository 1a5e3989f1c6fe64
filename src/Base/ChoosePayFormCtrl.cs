/*
 * Shows a small form for choosing the shop type. Three of its buttons store a type in
 * BjShopMoreController's static field, create the BjShopMorePanel asset, and end this form, so the
 * new panel requests goods for the chosen type. Create loads the form asset and then calls Init to
 * fill in the title and captions. The constructor alone only finds the controls and wires their
 * click handlers.
 */
using UnityEngine;

namespace Base
{
    public class ChoosePayFormCtrl
    {
        public LSharpBehavior mBehavior;
        private UILabel title;
        private GameObject UnipinBtn;
        private UILabel UnipinLabel;
        private GameObject CodaBtn;
        private UILabel CodaLabel;
        private GameObject BluePayBtn;
        private UILabel BluePayLabel;
        private GameObject XsoBtn;
        private UILabel XsoLab;
        private GameObject CloseBtn;

        private UIGrid grid;
        UIComponent root;

        public ChoosePayFormCtrl(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            root = mBehavior.GetComponent<UIComponent>();
            title = mBehavior.GetLabel("info_title_label");
            UnipinBtn = mBehavior.GetCtrl("Unipin");
            UnipinLabel = mBehavior.GetLabel("UnipinLab");
            CodaBtn = mBehavior.GetCtrl("Coda");
            CodaLabel = mBehavior.GetLabel("CodaLab");
            BluePayBtn = mBehavior.GetCtrl("BluePay");
            BluePayLabel = mBehavior.GetLabel("BluePayLab");
            XsoBtn = mBehavior.GetCtrl("Xso");
            XsoLab = behavior.GetLabel("XsoLab");
            CloseBtn = mBehavior.GetCtrl("CloseBtn");
            grid = mBehavior.GetGrid("Grid");
            UIEventListener.Get(UnipinBtn).onClick = OnUnipin;
            UIEventListener.Get(CodaBtn).onClick = OnCoda;
            UIEventListener.Get(BluePayBtn).onClick = OnBluePay;
            UIEventListener.Get(XsoBtn).onClick = OnXso;
            UIEventListener.Get(CloseBtn).onClick = OnClose;
            
        }

        /// <summary>
        /// Init depends on the labels that the constructor resolved, so it runs only after
        /// GetControllerObj has produced the controller for the new object.
        /// </summary>
        public static ChoosePayFormCtrl Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject("ChoosePayForm");
            ChoosePayFormCtrl controller = BaseBehavior.GetControllerObj<ChoosePayFormCtrl>(go);
            controller.Init();
            return controller;
        }

        void Init()
        {
            title.text = LanguageManager.GetInstance().GetText("choose_shop_type");
            // The button captions are fixed strings. Only the title goes through LanguageManager.
            UnipinLabel.text = "Unipin";
            CodaLabel.text = "Coda";
            BluePayLabel.text = "BluePay";
            XsoLab.text = "Xso";
        }

        void OnCoda(GameObject go)
        {
            // The type is stored before the panel asset is created, so the new panel's constructor
            // already sees it.
            BjShopMoreController.SetShopType(ThirdShopType.coda);
            GameObject mask = AssetBundleLoad.Instance.CreateGameObject("BjShopMorePanel");
            // Ending the root closes only this form and leaves the newly created panel open.
            root.End();
        }

        void OnUnipin(GameObject go)
        {
            BjShopMoreController.SetShopType(ThirdShopType.unipin);
            GameObject mask = AssetBundleLoad.Instance.CreateGameObject("BjShopMorePanel");
            root.End();
        }

        void OnBluePay(GameObject go)
        {
            BjShopMoreController.SetShopType(ThirdShopType.bluepay);
            GameObject mask = AssetBundleLoad.Instance.CreateGameObject("BjShopMorePanel");
            root.End();
        }

        void OnXso(GameObject go)
        {
        }

        /// <summary>
        /// Closes the form without setting a shop type or opening the panel.
        /// </summary>
        void OnClose(GameObject go)
        {
            root.End();
        }
    }
}
