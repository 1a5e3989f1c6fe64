/*
 * Backs the delete/visit popup for one message-board entry. The constructor binds the popup's
 * buttons, and Init must then supply the message id, the sender's id and the list item before any
 * button is pressed. A delete sends a request and, on success, removes the entry from the
 * MessageManager cache, destroys its list item, broadcasts the refresh event that
 * MessageBoardController listens for, and closes the popup. A visit clears the message cache and
 * hands off to VisitManager.
 */
namespace Base {
    using UnityEngine;

    public class DeleteAndVisitController {
        private string id_;
        private string fromGpId_;
        private MessageItemController itemController_;
        private UIComponent root_;
        public GameObject deleteBtn_;
        public GameObject visitBtn_;
        public GameObject exitContainer;
        public GameObject grid_;
        private LSharpBehavior behavior_;

        public DeleteAndVisitController() { }
        public DeleteAndVisitController(LSharpBehavior behavior) {
            this.behavior_ = behavior;
            this.InitModle();
        }

        private void InitModle() {
            this.root_ = this.behavior_.gameObject.GetComponent<UIComponent>();
            this.deleteBtn_ = this.behavior_.GetCtrl("message_detail_delete_button");
            this.visitBtn_ = this.behavior_.GetCtrl("message_detail_visit_button");
            this.exitContainer = this.behavior_.GetCtrl("message_detail_container");
            this.grid_ = this.behavior_.GetCtrl("detail_message_grid");
            // Clicking the container closes the popup without sending anything.
            UIEventListener.Get(this.exitContainer).onClick = new UIEventListener.VoidDelegate(this.OnExitPanel);
            UIEventListener.Get(this.deleteBtn_).onClick = new UIEventListener.VoidDelegate(this.OnClickDelete);
            UIEventListener.Get(this.visitBtn_).onClick = new UIEventListener.VoidDelegate(this.OnClickVisit);
            // The visit flag is set by MessageBoardController.InitStart, so the board must be
            // initialized before this popup is built. When the board being viewed belongs to
            // someone else, the delete button is hidden and the grid is asked to lay out its
            // children again.
            if (MessageManager.GetInstance().GetIsVisit()) {
                this.deleteBtn_.SetActive(false);
                this.grid_.GetComponent<UIGrid>().repositionNow = true;
            }
        }

        public void Init(string id, string fromGpId, MessageItemController itemController) {
            this.id_ = id;
            this.fromGpId_ = fromGpId;
            this.itemController_ = itemController;
        }

        public void OnClickDelete(GameObject go) {
            // Only the message id and the current player's id are sent, and nothing changes
            // locally until DeleteMessageSuccess runs.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.DELETE_MESSAGE_BOARD_NEWS, new SystemDelegate.NetDelegate(this.DeleteMessageSuccess));
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("id", this.id_);
            SocketManager.GetInstance().Send(command);
        }

        public void OnClickVisit(GameObject go) {
            MessageManager.GetInstance().Clear();
            VisitManager.GetInstance().OnVisit(this.fromGpId_);
        }

        public void OnExitPanel(GameObject go) {
            this.root_.End();
        }

        private void DeleteMessageSuccess(JsonValue json) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("delete_message_success"), true);
            MessageManager.GetInstance().DeleteByMessageId(this.id_);
            this.itemController_.DestroyItem();
            EventNotificationCenter.GetInstance().Broadcast("message_need_refresh_event");
            this.root_.End();
        }

        public void Start()
        {
        }
    }
}
