/*
 * Drives a code-redemption dialog. The constructor finds the input, labels and buttons on the
 * behaviour, fills in the localized text, and then wires the button clicks. Confirm sends the
 * typed code to the server as a socket command. A success reply goes to the reward manager, and a
 * failure reply's status code picks a localized weak tip. Cancel, or a click on the container,
 * ends the root UI component, or destroys the object when there is none.
 */
using UnityEngine;

namespace Base
{
    public class CDKeyController
    {
        public UIInput codeInput;
        public GameObject cancelBtn;
        public GameObject confirmBtn;
        public BJLanguageTextPair titleText;
        public UILabel cancelLab;
        public UILabel confirmLab;
        public GameObject closeObj;

        private UILabel mCDKeyLabel;
        private LSharpBehavior mBehavior;
        private UIComponent mRoot;

        public CDKeyController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // InitModel must run first, because ListenerEvent reads confirmBtn, cancelBtn and
            // closeObj, and those are only assigned in InitModel.
            InitModel();
            ListenerEvent();
        }

        public static CDKeyController Create(GameObject parent, string goName)
        {
            // The prefab is loaded by name from the asset bundles and instantiated under parent.
            GameObject go = AssetBundleLoad.Instance.LoadObject<GameObject>(goName, ".prefab");
            GameObject inst = NGUITools.AddChild(parent, go);


            // The returned controller is fetched from the new instance by
            // BaseBehavior.GetControllerObj rather than being constructed here.
            CDKeyController ctr = BaseBehavior.GetControllerObj<CDKeyController>(inst);
            return ctr;
        }

        private void InitModel()
        {
            mRoot = mBehavior.GetComponent<UIComponent>();
            codeInput = mBehavior.GetUIInput("cdKey_code_input");
            mCDKeyLabel = mBehavior.GetLabel("cdkey_label");
            mCDKeyLabel.text = LanguageManager.GetInstance().GetText("cdkey_label");
            cancelBtn = mBehavior.GetCtrl("cdKey_cancel_btn");
            confirmBtn = mBehavior.GetCtrl("cdKey_confirm_btn");
            titleText = mBehavior.GetTextPair("cdKey_top_title_lab");
            titleText.Refresh();
            cancelLab = mBehavior.GetLabel("cdKey_cancel_lab");
            cancelLab.text = LanguageManager.GetInstance().GetText("cost_cancel");
            confirmLab = mBehavior.GetLabel("cdKey_confirm_lab");
            confirmLab.text = LanguageManager.GetInstance().GetText("confirm_title");
            closeObj = mBehavior.GetCtrl("Container");
        }

        private void ListenerEvent()
        {
            UIEventListener.Get(confirmBtn).onClick = OnConvertCode;
            UIEventListener.Get(cancelBtn).onClick = OnClose;
            UIEventListener.Get(closeObj).onClick = OnClose;
        }

        private void OnConvertCode(GameObject go)
        {
            string code = codeInput.value;
            // Only the exact empty string is filtered, so an empty input sends nothing while a
            // whitespace-only code still goes to the server.
            if (code == string.Empty)
            {
                return;
            }
            ConvertCode(code);
        }

        private void ConvertCode(string code)
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_CDKEY_CODE, SuccessConvert, FailConvert);
            command.AddField("code", code);
            SocketManager.GetInstance().Send(command);
        }


        private void SuccessConvert(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
        }

        private void FailConvert(JsonValue  json)
        {
            // The failure reply carries its reason in the sc field, and any status code other than
            // the three handled here shows no tip.
            int sc = json.Get("sc").GetInt();
            if (sc == NetStatusCode.CDKEY_USELESS)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("cdkey_useless"), true);
            }
            else if (sc == NetStatusCode.CDKEY_USEED)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("cdkey_used"), true);
            }
            else if (sc == NetStatusCode.CDKEY_ONLYONCE)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("cdkey_only_once"), true);
            }
        }

        private void OnClose(GameObject go)
        {
            // Ending goes through the UIComponent looked up once in InitModel; destroying the
            // object is the fallback when the prefab has no such component.
            if (mRoot != null)
            {
                mRoot.End();
            }
            else
            {
                GameObject.Destroy(mBehavior.gameObject);
            }
        }

        public void Close()
        {
            if (mBehavior != null && mBehavior.gameObject != null)
            {
                // The object is deactivated before being destroyed so it vanishes at once, since
                // Unity's Destroy only takes effect after the current update.
                mBehavior.gameObject.SetActive(false);
                GameObject.Destroy(mBehavior.gameObject);
            }
        }
    }
}
