/*
 * Drives the message board settings panel. Construction looks up the buttons, the two permission
 * toggles and four localized text pairs by control name, wires the click handlers, presets the
 * toggles from the permission cached in MessageManager and refreshes the texts. Clicking a toggle
 * stores 0 for the friend toggle or 1 for the everyone toggle and sends it to the server with the
 * player's gpId, showing a tip on success. Clearing sends a request whose success handler empties
 * the grid of the MessageBoardController passed to Init and the cached message list, then ends the
 * panel, so Init must be called before a clear can succeed.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace  Base
{
    /*
     * 留言设置页的脚本
    */
    public class MessageBoardSetController
    {
        /// <summary>
        /// Permission value sent by SendMessageSet. It is set only by the two toggle handlers, just
        /// before each send.
        /// </summary>
        private int permissionType;

        //按钮
        public GameObject exitBtn_;
        public GameObject clearBtn_;

        //root节点
        private UIComponent root_;

        //设置权限的节点
        public GameObject onlyFriendToggle_;

        public GameObject allPeopleToggle_;

        //文本
        public BJLanguageTextPair messageSetTitleText_;

        public BJLanguageTextPair messagePermissionFriendText_;

        public BJLanguageTextPair messagePermissionAllText_;

        public BJLanguageTextPair messageClearAllBtnText_;

        //controller
        private MessageBoardController messageC_;

        private LSharpBehavior behavior_;

        public MessageBoardSetController()
        {
        }

        public MessageBoardSetController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            // InitStart runs at construction, so the behavior's named controls must already exist
            // when the controller is created.
            InitStart();
        }

        public void InitStart()
        {
            root_ = behavior_.gameObject.GetComponent<UIComponent>();

            exitBtn_ = behavior_.GetCtrl("message_Set_Exit_Button");
            clearBtn_ = behavior_.GetCtrl("message_Set_Clear_All_Button");
            onlyFriendToggle_ = behavior_.GetCtrl("message_set_onlyFriend_toggle");
            allPeopleToggle_ = behavior_.GetCtrl("message_set_allPeople_toggle");

            messageSetTitleText_ = behavior_.GetTextPair("message_set_title");
            messagePermissionFriendText_ = behavior_.GetTextPair("message_permission_for_friend");
            messagePermissionAllText_ = behavior_.GetTextPair("message_permission_for_all");
            messageClearAllBtnText_ = behavior_.GetTextPair("message_clear_all");

            UIEventListener.Get(clearBtn_).onClick = ClearAllMessage;
            UIEventListener.Get(onlyFriendToggle_).onClick = OnClickOnlyFriendToggle;
            UIEventListener.Get(allPeopleToggle_).onClick = OnClickAllPeopleToggle;

            // startsActive only sets the state a toggle takes when it starts, so the cached
            // permission must be known before the panel is shown. Any value other than 0 selects
            // the everyone toggle.
            if (MessageManager.GetInstance().GetPermissionType() == 0)
            {
                onlyFriendToggle_.GetComponent<UIToggle>().startsActive = true;
                allPeopleToggle_.GetComponent<UIToggle>().startsActive = false;
            }
            else
            {
                onlyFriendToggle_.GetComponent<UIToggle>().startsActive = false;
                allPeopleToggle_.GetComponent<UIToggle>().startsActive = true;
            }

            InitText();
        }

        public void InitText()
        {
            messageSetTitleText_.Refresh();
            messagePermissionFriendText_.Refresh();
            messagePermissionAllText_.Refresh();
            messageClearAllBtnText_.Refresh();
        }

        public void Init(MessageBoardController messageC)
        {
            messageC_ = messageC;
        }

        //清空所有留言
        public void ClearAllMessage(GameObject go)
        {
            // The failure callback does nothing, so the grid, the cache and the panel stay as they
            // were when the server rejects the clear.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.CLEAR_MESSAGE_BOARD_NEWS, clearMessageSuccess, clearMessageFail);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            SocketManager.GetInstance().Send(command);
        }

        private void clearMessageSuccess(JsonValue json)
        {
            // Removes the row objects from the board grid and then drops the cached MessageInfo
            // list, so the view and the cache stay in step before the panel closes. messageC_ must
            // have been set by Init.
            BJUtility.ClearChild(messageC_.grid_.gameObject);
            MessageManager.GetInstance().Clear();
            root_.End();
        }

        private void clearMessageFail(JsonValue json)
        {
        }

        private void OnClickOnlyFriendToggle(GameObject go)
        {
            // The request is sent on every click, even when that toggle was already selected.
            permissionType = 0;
            SendMessageSet();
        }

        private void OnClickAllPeopleToggle(GameObject go)
        {
            permissionType = 1;
            SendMessageSet();
        }

        private void SendMessageSet()
        {
            // Only a success callback is given, so the player gets feedback only when the change
            // succeeds. MessageManager's cached permission is not updated here.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.SET_MESSAGE_BOARD_PERMISSION, SetMessageSuccess);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("messageBoardPermission", permissionType);
            SocketManager.GetInstance().Send(command);
        }

        private void SetMessageSuccess(JsonValue json)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("message_set_success_tip"), true);
        }
    }
}
