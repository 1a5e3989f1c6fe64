/*
 * Lets the player edit their arena signature in a pop-up panel. Create loads the panel, remembers
 * the parent controller and the current signature, and fills the input with it. On confirm, an
 * empty input shows a tip, and an unchanged input just closes the panel. Any other value is sent
 * to the server. On success the parent gets the new text and the panel closes; on failure a tip is
 * shown and the panel stays open.
 */
using UnityEngine;

namespace Base
{
    public class ArenaSignatureController
    {
        private const string PANEL_NAME = "ArenaSignaturePanel";

        //view
        public UIInput codeInput;
        public GameObject confirmBtn;
        public BJLanguageTextPair titleText;
        public UILabel confirmLab;
        private UILabel mSignatureLabel;

        public GameObject closeObj;
        #region Data

        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private ArenaController mParentCtr;

        /// <summary>
        /// The signature as it was when the panel opened; confirming without a change closes the
        /// panel and sends no request.
        /// </summary>
        private string mValue = string.Empty;

        #endregion

        // Use this for initialization
        public ArenaSignatureController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }

        /// <summary>
        /// The constructor has already looked up the input by the time the initial value is written
        /// into it.
        /// </summary>
        public static ArenaSignatureController Create(ArenaController parentCtr, string value)
        {
            var obj = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            var controller = LSharpBehavior.GetControllerObj<ArenaSignatureController>(obj);
            controller.mParentCtr = parentCtr;
            controller.mValue = value;
            controller.codeInput.value = value;
            return controller;
        }
        
        private void InitModel()
        {
            mRoot = mBehavior.GetComponent<UIComponent>();
            codeInput = mBehavior.GetUIInput("arena_signature_input");
            mSignatureLabel = mBehavior.GetLabel("arena_signature_label");
            mSignatureLabel.text = LanguageManager.GetInstance().GetText("arena_signature_label");

            confirmBtn = mBehavior.GetCtrl("arena_signature_confirm_btn");
            titleText = mBehavior.GetTextPair("arena_signature_title_lab");
            titleText.Refresh();
            confirmLab = mBehavior.GetLabel("arena_signature_confirm_lab");
            confirmLab.text = LanguageManager.GetInstance().GetText("confirm_title");

            // The Container backdrop acts as the close area.
            closeObj = mBehavior.GetCtrl("Container");
        }

        private void ListenerEvent()
        {
            UIEventListener.Get(confirmBtn).onClick = OnConvertCode;
            UIEventListener.Get(closeObj).onClick = OnClose;
        }

        private void OnConvertCode(GameObject go)
        {
            string value = codeInput.value;
            if (value == string.Empty)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_signtrue_is_null"));
                return;
            }

            // Confirming the same text as before closes the panel without a server request.
            if (value == mValue)
            {
                OnClose(null);
            }
            else
            {
                ConvertCode(value);
            }
        }

        private void ConvertCode(string code)
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_SET_ARENA_SIGN, SuccessConvert, FailConvert);

            // 添加 网络请求 所需要的参数
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("arenaSign", code);

            SocketManager.GetInstance().Send(command);
        }

        
        // 兑换成功回调
        private void SuccessConvert(JsonValue json)
        {
            if (mParentCtr != null)
            {
                // The parent is given the input's current text, and the update is skipped when
                // there is no parent.
                mParentCtr.SetSignature(codeInput.value);
            }
            WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_signTrue_writer_success"));
            OnClose(null);
        }

        //兑换失败的回调处理机制
        private void FailConvert(JsonValue json)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_signTrue_writer_fail"));

        }

        private void OnClose(GameObject go)
        {
            if (mRoot != null)
            {
                // The panel is ended through its UIComponent when it has one; otherwise its
                // GameObject is destroyed directly.
                mRoot.End();
            }
            else
            {
                GameObject.Destroy(mBehavior.gameObject);
            }
        }
    }
}
