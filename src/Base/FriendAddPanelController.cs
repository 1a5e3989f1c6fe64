/*
 * Shows a friend-request dialog for one target player and sends the add-friend request over the
 * socket. The public Create loads the panel prefab, gets its controller, stores the two callbacks,
 * then calls Init, which binds the send button, fills the localized texts and records the target
 * id. A send click builds the request from the local player's id, the target id and an optional
 * typed message. Server replies go to the stored callbacks, and the panel ends itself only on
 * success.
 */
using UnityEngine;
using SystemDelegate;


namespace Base
{
    public class FriendAddPanelController
    {
        private const string OBJ_NAME = "FriendAddPanel";
        /// <summary>
        /// Behavior the panel is attached to; child widgets are looked up on it by name, and its
        /// UIComponent is ended after a successful send.
        /// </summary>
        private LSharpBehavior mBehavior;

        private UILabel title;
        private UILabel addTip;
        private UILabel inputTxt;
        private UILabel cancelBtnLabel;
        private GameObject sendBtn;
        private UILabel sendBtnLabel;

        /// <summary>
        /// Supplied by the caller and may be null; both handlers check before calling and pass on
        /// the raw server JSON.
        /// </summary>
        private NetDelegate successFunc;
        private NetDelegate failedFunc;

        private string gpId = string.Empty;

        public FriendAddPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            title = mBehavior.GetLabel("title_lab");
            addTip = mBehavior.GetLabel("addTip");
            inputTxt = mBehavior.GetLabel("inputLabel");
            cancelBtnLabel = mBehavior.GetLabel("cancelBtnLabel");
            sendBtn = mBehavior.GetCtrl("sendBtn");
            sendBtnLabel = mBehavior.GetLabel("sendBtnLabel");

               
        }

        /// <summary>
        /// Only stores the callbacks; the target id is set afterwards by the public overload
        /// through Init.
        /// </summary>
        private static FriendAddPanelController Create(NetDelegate success, NetDelegate failed)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(OBJ_NAME);
            FriendAddPanelController controller = BaseBehavior.GetControllerObj<FriendAddPanelController>(obj);
            controller.successFunc = success;
            controller.failedFunc = failed;
            return controller;
        }

        public static FriendAddPanelController Create(NetDelegate success, NetDelegate failed,
            string id)
        {
           FriendAddPanelController controller = Create(success, failed);
            controller.Init(id);
            return controller;
        }

        private void Init(string id)
        {
            BaseInit();
            this.gpId = id;
        }

        private void BaseInit()
        {
            BindEvent();
            InitStaticPart();
        }

        private void InitStaticPart()
        {
            title.text = LanguageManager.GetInstance().GetText("friend_request");
            addTip.text = LanguageManager.GetInstance().GetText("friend_request_tip");
            cancelBtnLabel.text = LanguageManager.GetInstance().GetText("cost_cancel");
            sendBtnLabel.text = LanguageManager.GetInstance().GetText("dialog_button_send_msg");

           
        }

        private void BindEvent()
        {
            // Assigning onClick replaces any handler already on the button rather than adding
            // another.
            UIEventListener.Get(sendBtn).onClick = OnAddFriend;
        }


        #region Request

        private void OnAddFriend(GameObject noUse)
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_ASK_FOR_ADD_FRIEND, OnAddFriendSuccess, OnAddFriendFail);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("fGpId", gpId);
            // The "msg" field is left out entirely when the input label is empty.
            if (inputTxt.text != string.Empty)
            {
                command.AddField("msg", inputTxt.text);
            }

            SocketManager.GetInstance().Send(command);
        }


        private void OnAddFriendSuccess(JsonValue json)
        {
            if (successFunc != null)
            {
                successFunc(json);
            }
            // On failure the panel stays open, so the player can send again.
            mBehavior.GetComponent<UIComponent>().End();
        }
        private void OnAddFriendFail(JsonValue json)
        {
            if (failedFunc != null)
            {
                failedFunc(json);
            }
        }

        #endregion
    }
}
