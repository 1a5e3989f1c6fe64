/*
 * Controls NGUI info, confirm and choose dialogs through a scripted behaviour and its named
 * controls. Static factories instantiate a dialog prefab from Resources or the asset-bundle
 * loader, get this controller from it, set the text, then wire the buttons. The constructor looks
 * up buttons, labels and caption pairs and moves the root to the UI manager's maximum world z.
 * Button clicks go through OnCloseDlg, which runs the callback for the clicked button, then ends
 * the root UI component or, without one, deactivates the object. InitConfirm builds on InitInfo;
 * calling InitInfo again afterward would set confirmFun_ back to the close callback.
 */
using UnityEngine;

namespace TalraTo
{
    public class ConfirmDlg
    {
        /// <summary>
        /// The scripted behaviour that owns the dialog's GameObject; every control lookup goes
        /// through it.
        /// </summary>
        private LSharpBehavior behavior_;

        private const string INFO_DLG_NAME = "GUI/Base/InfoDlg";
        private const string CONFIRM_DLG_NAME_PATH = "GUI/Base/ConfirmDlg";
        /// <summary>
        /// Bundle object name used by the six-argument CreateConfirm, unlike the Resources paths
        /// above.
        /// </summary>
        private const string PATH = "NewConfirmDlg";

        private UIEventListener.VoidDelegate confirmFun_ = null;
        private UIEventListener.VoidDelegate closeFun_ = null;

        private UIComponent root_ = null;

        /// <summary>
        /// Colours are 0-255 components divided by 255, e.g. 132/255f is about 0.52.
        /// </summary>
        private Color closeTypeYellow = new Color(132/255f, 50/255f, 0/255f);
        private Color closeTypeYellowOutLine = new Color(255/255f, 164/255f, 20/255f);
        private string closeTypeYellowSprite = "common_xinhuang";

        private Color closeTypeBlue = new Color(252/255f, 238/255f, 238/255f);
        private Color closeTypeBlueOutLine = new Color(39/255f, 51/255f, 123/255f);
        /// <summary>
        /// Both close styles use the same sprite name, so SetCloseBtnType differs only in label
        /// colours.
        /// </summary>
        private string closeTypeBlueSprite = "common_xinhuang";

        /// <summary>
        /// Caption pairs for the close and confirm buttons, refreshed or overwritten by InitInfo,
        /// InitConfirm and InitBtnText.
        /// </summary>
        private BJLanguageTextPair close_ = null;
        private BJLanguageTextPair confirm_ = null;

        private GameObject confirmBtn_ = null;
        private GameObject closeBtn_ = null;
        /// <summary>
        /// An optional extra close control named CloseBtn; InitInfo checks it before wiring.
        /// </summary>
        private GameObject closeBtn1_=null;

        private UILabel content_ = null;
        private UILabel title_ = null;

        /// <summary>
        /// The title background, shown by the two-argument InitText and hidden by the one-argument
        /// overload.
        /// </summary>
        private GameObject titleObj=null;

        public ConfirmDlg(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            root_ = behavior_.gameObject.GetComponent<UIComponent>();
            close_ = behavior_.GetTextPair("dialog_btn_close");
            confirm_ = behavior_.GetTextPair("dialog_button_enter");
            confirmBtn_ = behavior_.GetCtrl("info_confirm_btn");
            closeBtn_ = behavior_.GetCtrl("info_close_btn");
            closeBtn1_ = behavior_.GetCtrl ("CloseBtn");
            content_ = behavior_.GetLabel("info_content_label");
            title_ = behavior_.GetLabel ("info_title_label");
            titleObj = behavior_.GetCtrl ("title_bg");

            if (root_ != null)
            {
                Vector3 pos = root_.transform.position;
                // Only z changes, taken from the UI manager's maximum world z; x and y keep their
                // values.
                pos.z = UIManager.GetInstance().GetMaxWorldZ();
                root_.transform.position = pos;
                UIPanel p = root_.gameObject.GetComponent<UIPanel>();
            }
        }

        public static GameObject CreateInfo(UIEventListener.VoidDelegate closeFun, string text)
        {
            GameObject go = GameObject.Instantiate(Resources.Load(INFO_DLG_NAME)) as GameObject;
            // The controller is fetched from the new object, its text is set, then its buttons are
            // wired.
            ConfirmDlg dlg = BaseBehavior.GetControllerObj<ConfirmDlg>(go);
            dlg.InitText(text);
            dlg.InitInfo(closeFun);
            return go;
        }

        public static GameObject CreateInfo(string text)
        {            
            GameObject go = GameObject.Instantiate(Resources.Load(INFO_DLG_NAME)) as GameObject;
            ConfirmDlg dlg = BaseBehavior.GetControllerObj<ConfirmDlg>(go);
            dlg.InitText(text);
            // The close callback is TestClose, which only logs.
            dlg.InitInfo(TestClose);
            return go;
        }

        public static GameObject CreateConfirm(UIEventListener.VoidDelegate confirmFun, UIEventListener.VoidDelegate closeFun, string text)
        {
            GameObject go = GameObject.Instantiate(Resources.Load(CONFIRM_DLG_NAME_PATH)) as GameObject;
            ConfirmDlg dlg = BaseBehavior.GetControllerObj<ConfirmDlg>(go);
            dlg.InitText(text);
            dlg.InitConfirm(confirmFun, closeFun);
            return go;
        }

        public static GameObject CreateConfirm(UIEventListener.VoidDelegate confirmFun, 
            UIEventListener.VoidDelegate closeFun, string content, string title) 
        {

            GameObject go = GameObject.Instantiate(Resources.Load(CONFIRM_DLG_NAME_PATH)) as GameObject;
            ConfirmDlg dlg = BaseBehavior.GetControllerObj<ConfirmDlg>(go);
            dlg.InitText(content, title);
            dlg.InitConfirm(confirmFun, closeFun);
            return go;
        }

        public static ConfirmDlg CreateConfirm(UIEventListener.VoidDelegate confirmFun, UIEventListener.VoidDelegate closeFun, string content, string title, string confirmText, string cancelText)
        {
            // Loads by bundle name and returns the controller rather than the GameObject, so
            // callers can adjust buttons afterward.
            GameObject go = AssetBundleLoad.Instance.CreateGameObject (PATH);
            ConfirmDlg dlg = BaseBehavior.GetControllerObj<ConfirmDlg>(go);
            dlg.InitText(content, title);
            dlg.InitConfirm(confirmFun, closeFun);
            // Captions are set last, replacing the defaults that InitInfo and InitConfirm applied.
            dlg.InitBtnText(confirmText, cancelText);
            return dlg;
        }

        public static ConfirmDlg CreateChoose(UIEventListener.VoidDelegate confirmFun, UIEventListener.VoidDelegate closeFun, string content, string title, string confirmText, string cancelText)
        {
            // Same sequence as the six-argument CreateConfirm, but with the choose form.
            GameObject go = AssetBundleLoad.Instance.CreateGameObject ("ChoosePayForm");
            ConfirmDlg dlg = BaseBehavior.GetControllerObj<ConfirmDlg>(go);
            dlg.InitText(content, title);
            dlg.InitConfirm(confirmFun, closeFun);
            dlg.InitBtnText(confirmText, cancelText);
            return dlg;
        }


        private static void TestClose(GameObject go)
        {
            Debug.Log("test close");
        }

        public void HideInfoCloseBtn()
        {
            closeBtn_.SetActive(false);
            // Recentres the confirm button horizontally, keeping its y and zeroing its local z.
            confirmBtn_.transform.localPosition = new Vector3(0, confirmBtn_.transform.localPosition.y, 0);
        }

        public void HideCloseBtn()
        {
            closeBtn1_.SetActive(false);
        }

        /// <summary>
        /// Any value other than 1 selects the yellow style.
        /// </summary>
        public void SetCloseBtnType(int color)
        {
            if(color == 1)
            {
                closeBtn_.GetComponent<UISprite>().spriteName = closeTypeBlueSprite;
                close_.label.color = closeTypeBlue;
                close_.label.effectColor = closeTypeBlueOutLine;
            }
            else
            {
                closeBtn_.GetComponent<UISprite>().spriteName = closeTypeYellowSprite;
                close_.label.color = closeTypeYellow;
                close_.label.effectColor = closeTypeYellowOutLine;
            } 
        }

        public void InitInfo(UIEventListener.VoidDelegate closeFun)
        {
            BJDebug.LogCR("init info dlg ");
            closeFun_ = closeFun;
            // Both callbacks point at closeFun, so in an info dialog either button runs the same
            // callback.
            confirmFun_ = closeFun;
            UIEventListener.Get(confirmBtn_).onClick = OnCloseDlg;
            UIEventListener.Get(closeBtn_).onClick = OnCloseDlg;
            if (closeBtn1_)
            {
                // This button ends the dialog directly and does not call closeFun_.
                UIEventListener.Get (closeBtn1_).onClick = delegate { 
					if (root_ != null) {
						root_.End ();
					} else {
						behavior_.gameObject.SetActive (false);
					}
				};
            }
            // The close caption comes from its text pair, while the confirm caption is set from
            // the dialog_button_enter key.
            close_.Refresh();
            confirm_.label.text = LanguageManager.GetInstance().GetText("dialog_button_enter");
        }

        public void InitConfirm(UIEventListener.VoidDelegate confirmFun, UIEventListener.VoidDelegate closeFun)
        {
            // InitInfo wires both buttons and default captions first; confirmFun_ is then
            // replaced, so the confirm button runs confirmFun instead of closeFun.
            InitInfo(closeFun);
            confirmFun_ = confirmFun;
            confirm_.Refresh();
            UIEventListener.Get(confirmBtn_).onClick = OnCloseDlg;
            // Overwrites the close caption that InitInfo just refreshed.
            close_.label.text = LanguageManager.GetInstance().GetText("dialog_button_close");
        }

        public void InitText(string text)
        {
			// Only this overload recentres the dialog in x and y, keeping its z.
			float z = behavior_.gameObject.transform.localPosition.z;
			behavior_.gameObject.transform.localPosition = new Vector3 (0, 0, z);
            content_.gameObject.SetActive(true);
            content_.text = text;
            if (titleObj != null)
            {
                titleObj.SetActive(false);
            }
        }

        public void InitText(string text, string title)
        {
            content_.text = text;
            content_.gameObject.SetActive(true);
            title_.text = title;
            if (titleObj != null)
            {
                titleObj.SetActive(true);
            }
        }

        void OnCloseDlg(GameObject go)
        {
            // Matching compares the clicked object by reference. The callback runs before the
            // dialog closes, and a null callback or an unrecognised object only closes it.
            if (confirmFun_ != null && go == confirmBtn_)
            {
                confirmFun_(go);
            }
            else if (closeFun_ != null && go == closeBtn_)
            {
                closeFun_(go);
            }
            else if (closeFun_ != null && go == closeBtn1_)
            {
                closeFun_(go);
            }
            // The dialog closes whichever button was clicked.
            if (root_ != null)
            {
                root_.End();
            }
            else
            {
                behavior_.gameObject.SetActive(false);
            }
        }

        public void SetActivity(bool isActivity)
        {
            behavior_.gameObject.SetActive(isActivity);
        }

        /// <summary>
        /// Used by the factories that take caption arguments, after InitConfirm.
        /// </summary>
        private void InitBtnText(string confirmText, string cancelText)
        {
            confirm_.label.text = confirmText;
            close_.label.text = cancelText;
        }
    }
}
