/*
 * Runs a pop-up with two description lines and a go button for a navigation tip. After Create,
 * RefreshData must be given the tip, because the labels and OnGoTo read it. The go button looks up
 * the tip's navigation path and starts navigation when a config exists. Both the go button and the
 * background close the pop-up.
 */
using UnityEngine;

namespace Base
{
    public class NavGotoController
    {

        private const string NAVGOTOPATH = "NavGotoPanel";

        protected GameObject closeBg;
        protected GameObject gotoBtn;

        protected UIComponent mRoot;

        protected UILabel desc1;

        protected UILabel desc2;

        protected BJLanguageTextPair gotoLab;

        protected NavShowTip mTip;
        protected LSharpBehavior mBehavior;

        public NavGotoController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }

        public void InitModel()
        {
            mRoot = mBehavior.GetComponent<UIComponent>();
            closeBg = mBehavior.GetCtrl("closeBg");
            gotoBtn = mBehavior.GetCtrl("nav_go_btn");
            desc1 = mBehavior.GetLabel("nav_desc_1");
            desc2 = mBehavior.GetLabel("nav_desc_2");
            gotoLab = mBehavior.GetTextPair("nav_go_lab");
            // Refreshes the button's text pair once, when the pop-up is built.
            gotoLab.Refresh();
        }

        public void ListenerEvent()
        {
            UIEventListener.Get(closeBg).onClick = OnClose;
            UIEventListener.Get(gotoBtn).onClick = OnGoTo;
        }

        public static NavGotoController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(NAVGOTOPATH);
            NavGotoController controller = BaseBehavior.GetControllerObj<NavGotoController>(go);
            return controller;
        }

        public void RefreshData(NavShowTip tip)
        {
            mTip = tip;
            desc1.text = LanguageManager.GetInstance().GetText(mTip.GetDescKey1());
            desc2.text = LanguageManager.GetInstance().GetText(mTip.GetDescKey2());
        }

        /// <summary>
        /// Ends the pop-up through its UIComponent when one is present, and otherwise destroys the
        /// GameObject directly.
        /// </summary>
        public void OnClose(GameObject go)
        {
            if (mRoot != null)
            {
                mRoot.End();
            }
            else
            {
                Object.Destroy(mBehavior.gameObject);
            }
        }

        public void OnGoTo(GameObject go)
        {
            // A missing path config still closes the pop-up, only without navigating.
            NavigationStepData stepData = NavigationDataManager.instance.GetNavPathConfig(mTip.GetNavId());
            if(stepData == null)
            {
                OnClose(null);
                return;
            }
            // Navigation starts before the pop-up is closed.
            NavigationDataManager.instance.StartNav(stepData);
            OnClose(null);
        }
    }

}
