/*
 * Shows a tip dialog saying the coin-buying limit has been reached, with a button that opens the
 * VIP detail panel. Create instantiates the prefab, takes its controller and calls RefreshDig.
 * RefreshDig sets the title from a language key and fills the content text pair with the given
 * times string. The cancel button and the background container both close the dialog through its
 * UIComponent.
 */
using System;
using UnityEngine;

namespace Base
{
    /*
    购买金币次数已经达到上限
    */
    public class BuyMoneyNoTimesTipController
    {
        #region Field
        public const string DEFAULT_PREFAB_NAME = "BuyNoTimesTipDialog";
        //用来拼接多个text控件
        public BJLanguageTextPair contentText_;
        public UILabel titleLab_;
        public GameObject goVipBtn_;
        public BJLanguageTextPair goVipLabel_;
        protected LSharpBehavior behavior_;
        #endregion
        #region Init
        private Camera mCamera;
        private GameObject mExitBtn;
        private GameObject mExitBg;
        /// <summary>
        /// Wires the VIP button and both close targets once; the text is filled in later by
        /// RefreshDig.
        /// </summary>
        public BuyMoneyNoTimesTipController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            mCamera = UIManager.GetInstance().camera3D;

            titleLab_ = behavior_.GetLabel("tip_title_label");
            contentText_ = behavior_.GetTextPair("no_times_content_tip_lab");
            goVipBtn_ = behavior_.GetCtrl("no_times_go_vip_btn");
            UIEventListener.Get(goVipBtn_).onClick = OnToVipPanel;
            goVipLabel_ = behavior_.GetTextPair("no_times_go_vip_label");

            mExitBtn = behavior_.GetCtrl("cancle_btn");
            UIEventListener.Get(mExitBtn).onClick = OnExit;

            mExitBg = behavior_.GetCtrl("exit_no_times_panel_container");
            UIEventListener.Get(mExitBg).onClick = OnExit;
        }
        /// <summary>
        /// 创建购买金币次数已达上限提示.
        /// </summary>
        /// <returns>The dig.</returns>
        /// <param name="times">Times.</param>
        /// <param name="titleKey">Title key.</param>
        public static BuyMoneyNoTimesTipController Create(String times, String titleKey)
        {
            // The controller comes from the new instance, and its text is filled in before it is
            // returned.
            GameObject prefab = AssetBundleLoad.Instance.CreateGameObject(DEFAULT_PREFAB_NAME);
            BuyMoneyNoTimesTipController controller = BaseBehavior.GetControllerObj<BuyMoneyNoTimesTipController>(prefab);
            controller.RefreshDig(times, titleKey);
            return controller;
        }

        /// <summary>
        /// 对Dig进行赋值更新
        /// </summary>
        /// <param name="times">Times.</param>
        /// <param name="titleKey">Title key.</param>
        private void RefreshDig(String times, String titleKey)
       {
            // Passes the times string to the content text pair with a newline separator; the VIP
            // label is refreshed with no arguments.
            contentText_.Refresh(times, "\n");
            goVipLabel_.Refresh();
            // titleKey is a language key, so it is looked up rather than shown as given.
            titleLab_.text = LanguageManager.GetInstance().GetText(titleKey);
        }

        /// <summary>
        /// 进入vip panel
        /// </summary>
        private void OnToVipPanel(GameObject go)
        {
            // Opens the VIP panel on top of this tip. The tip is not closed here and stays until
            // the player exits it.
            AssetBundleLoad.Instance.CreateGameObject("VipDetailPanel");
        }

        private void OnExit(GameObject go)
        {
            // Closing goes through the UIComponent on the same object as the behavior.
            this.behavior_.GetComponent<UIComponent>().End();
        }
        #endregion
    }
}
