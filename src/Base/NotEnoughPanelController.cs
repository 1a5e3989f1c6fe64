/*
 * Shows a message pop-up with one confirm button. Create instantiates the prefab and sets the text
 * from a language key, after which the caller may assign callBackConfirm; OnConfirm invokes that
 * callback before ending the pop-up.
 */
using UnityEngine;

namespace Base
{
    public class NotEnoughPanelController
    {
        public SystemDelegate.VoidDelegate callBackConfirm;
        public UILabel contentLab_;

        public GameObject confirm_;

        protected UIComponent mRoot;

        private const string DEFAULT_PREFAB_NAME = "NotEnoughTipPanel";
        protected LSharpBehavior mBehavior;
	    public NotEnoughPanelController(LSharpBehavior behavior)
	    {
            mBehavior = behavior;
            // The UIComponent is read once here and used by OnConfirm to end the pop-up.
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
		    contentLab_ = mBehavior.GetLabel("not_enough_content_tip_lab");			
		    confirm_ = mBehavior.GetCtrl("not_enough_confirm_btn");
		    UIEventListener.Get(confirm_).onClick = OnConfirm;
	    }

        public static NotEnoughPanelController Create(string contenStr )
        {
            GameObject objPrefab = AssetBundleLoad.Instance.CreateGameObject(DEFAULT_PREFAB_NAME);
            NotEnoughPanelController controller = BaseBehavior.GetControllerObj<NotEnoughPanelController>(objPrefab);
            controller.Refresh(contenStr); 
            return controller;
        }
	    private void Refresh(string  str)
	    {
		    // The argument is a language key, not display text.
		    contentLab_.text = 	LanguageManager.GetInstance().GetText(str);
	    }

        public void OnConfirm(GameObject go)
        {
            if (callBackConfirm != null)
            {
                // The callback runs before the pop-up ends, while its objects still exist.
                callBackConfirm();
            }
            mRoot.End();
        }
    }
}
