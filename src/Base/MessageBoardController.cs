/*
 * Runs the message board panel for either the player's own board or a visited player's board,
 * chosen by whether the current scene is MainScene. InitStart binds controls, sets
 * MessageManager's visit flag, requests page 1 and starts a per-frame coroutine that can request
 * further pages. Each reply appends its messages to MessageManager's shared list, which is the
 * single source the endless list reads from through OnInitItem. Posting a message resets to page
 * 1, clears the grid and the cache, and reloads; exiting clears the cache and removes the refresh
 * listener.
 */
namespace Base {
    using Holoville.HOTween.Core;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class MessageBoardController {
        /// <summary>
        /// Scene name compared in InitStart; any other current scene puts the board into visit
        /// mode.
        /// </summary>
        private const string OWNER_SCENE = "MainScene";
        private const int ITEM_SIZE = 200; //item矩形的大小
        private const int INITIAL_SIZE = 111; //初始高度，用于算法
        private const int RAISE_DISTANCE = 150; //GRID上升的距离
        public GameObject grid_;
        public GameObject preItem_;
        public UIInput messageContentInput_;
        public GameObject leaveMessageButton_;
        public GameObject exitPanelButton_;
        public GameObject deleteAndVisit_;
        public GameObject settingButton_;
        public UIScrollView scroll;
        public BJLanguageTextPair messageTitleText_;
        public BJLanguageTextPair messageSetText_;
        public BJLanguageTextPair messageLeaveText_;
        public BJLanguageTextPair messageInputText_;
        /// <summary>
        /// 1-based page number sent with each load; it is advanced by DoUpdate and reset to 1 after
        /// a post.
        /// </summary>
        private int page_ = 1;
        public UIEndlessList endlessList;
        private bool canPageNExt;
        /// <summary>
        /// Together with ITEM_SIZE and INITIAL_SIZE, sets the scroll position at which DoUpdate
        /// asks for the next page.
        /// </summary>
        private int remainCount;
        private UIComponent root_;
        private string playerGpId_;
        private const int PAGH_SIZE = 10; //显示的个数
        private LSharpBehavior behavior_;

        public MessageBoardController(LSharpBehavior behavior) {
            this.behavior_ = behavior;
            this.InitStart();
        }

        public void InitStart() {
            this.root_ = this.behavior_.gameObject.GetComponent<UIComponent>();
            this.grid_ = this.behavior_.GetCtrl("message_board_grid");
            this.preItem_ = this.behavior_.GetCtrl("message_board_item");
            this.messageContentInput_ = this.behavior_.GetUIInput("message_content_input");
            this.settingButton_ = this.behavior_.GetCtrl("message_setting_button");
            this.scroll = this.behavior_.GetCtrl("message_scroll_view").GetComponent<UIScrollView>();
            this.leaveMessageButton_ = this.behavior_.GetCtrl("message_leave_button");
            this.exitPanelButton_ = this.behavior_.GetCtrl("exit_panel_button");
            this.deleteAndVisit_ = this.behavior_.GetCtrl("message_detail_panel");
            this.messageTitleText_ = this.behavior_.GetTextPair("messeage_board_title");
            this.messageSetText_ = this.behavior_.GetTextPair("message_setting_btn_text");
            this.messageLeaveText_ = this.behavior_.GetTextPair("message_leave_button_text");
            this.messageInputText_ = this.behavior_.GetTextPair("message_content_input_text");
            this.endlessList = this.behavior_.GetCtrl("message_endless_list").GetComponent<UIEndlessList>();
            UIEventListener.Get(this.settingButton_).onClick = new UIEventListener.VoidDelegate(this.OnClickSetting);
            UIEventListener.Get(this.leaveMessageButton_).onClick = new UIEventListener.VoidDelegate(this.OnClickLeaveMessage);
            UIEventListener.Get(this.exitPanelButton_).onClick = new UIEventListener.VoidDelegate(this.ExitPanel);
            EventNotificationCenter.GetInstance().AddListener("message_need_refresh_event", new EventNotificationCenter.Callback(this.RefreshList));
            // The visit flag must be set before RefreshText runs and before any
            // DeleteAndVisitController is created, since both read it.
            if (!HTSceneManager.GetInstance().GetCurrentScene().ToString().Equals(OWNER_SCENE)) {
                this.playerGpId_ = VisitManager.GetInstance().GetTarGetGpId();
                MessageManager.GetInstance().SetIsVisit(true);
            } else {
                this.playerGpId_ = PlayerInfo.GetInstance().GetGpId();
                MessageManager.GetInstance().SetIsVisit(false);
            }
            this.Init();
            this.RefreshText();
            this.behavior_.StartCoroutine(this.DoUpdate());
        }

        private void Init() {
            this.LoadMessage();
        }

        private void LoadMessage() {
            SocketNetCommand command = new SocketNetCommand(0x6dc7, new SystemDelegate.NetDelegate(this.LoadMessageSuccess));
            // gpId is always the viewer and targetGpId the board owner; on one's own board the two
            // are equal.
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("targetGpId", this.playerGpId_);
            command.AddField("page", this.page_);
            command.AddField("pageSize", PAGH_SIZE);
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// Each page is appended to the shared cache. The endless list is then set up again using
        /// the count of the whole cache.
        /// </summary>
        private void LoadMessageSuccess(JsonValue json) {
            if (!JsonUtility.IsNull(json)) {
                MessageManager.GetInstance().SetPermissionType(json.Get("messageBoardPermission").GetInt());
                JsonValue jsonValue = json.Get("messageList");
                for (int i = 0; i < jsonValue.GetLength(); i++) {
                    MessageInfo info = new MessageInfo();
                    info.Init(jsonValue.Get(i));
                    MessageManager.GetInstance().GetData().Add(info);
                }
                this.endlessList.Init(new SystemDelegate.InitItemDelegate(this.OnInitItem), MessageManager.GetInstance().GetData().Count, this.preItem_);
            }
        }

        private void RefreshText() {
            this.messageSetText_.Refresh();
            this.messageLeaveText_.Refresh();
            this.messageInputText_.Refresh();
            if (!MessageManager.GetInstance().GetIsVisit()) {
                this.settingButton_.SetActive(true);
                this.messageTitleText_.Refresh(LanguageManager.GetInstance().GetText("message_from_myself"));
            } else {
                this.settingButton_.SetActive(false);
                this.messageTitleText_.Refresh(VisitManager.GetInstance().GetVisitInfo().GetName());
            }
        }

        private void OnInitItem(GameObject go, int realIndex) {
            MessageItemController controllerObj = BaseBehavior.GetControllerObj<MessageItemController>(go);
            // realIndex from the endless list indexes straight into the cache, so the cache must
            // stay in display order.
            controllerObj.Init(MessageManager.GetInstance().GetData()[realIndex], realIndex);
        }

        private IEnumerator DoUpdate() {
            while (true) {
                yield return 0;
                // Polled once per frame. A new page is requested only when paging is enabled, no
                // drag is in progress, and the scroll view's y equals remainCount * ITEM_SIZE +
                // INITIAL_SIZE exactly; with remainCount 3 that is 3 * 200 + 111 = 711.
                // canPageNExt is cleared first, so one match yields one request.
                if ((this.canPageNExt && !this.scroll.isDragging) && (this.scroll.transform.localPosition.y == ((this.remainCount * ITEM_SIZE) + INITIAL_SIZE))) {
                    BJDebug.LogCR(string.Empty + this.grid_.transform.childCount);
                    this.canPageNExt = false;
                    this.page_++;
                    this.Init();
                }
            }
        }

        public void OnClickSetting(GameObject go) {
            AssetBundleLoad load = AssetBundleLoad.Instance;
            GameObject target = load.CreateGameObject("message_setting_Panel");
            MessageBoardSetController controllerObj = BaseBehavior.GetControllerObj<MessageBoardSetController>(target);
            // The setting panel is created from an asset bundle and given this controller
            // instance.
            controllerObj.Init(this);
        }

        private void OnClickLeaveMessage(GameObject go) {
            // Only an exactly empty string is rejected; whitespace-only text is still sent.
            if (this.messageContentInput_.value != string.Empty) {
                this.SendMessageNews();
            } else {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("message_content_empty"), true);
            }
        }

        public void SendMessageNews() {
            // The failure handler shows a permission tip, so any failed post is reported as not
            // permitted.
            SocketNetCommand command = new SocketNetCommand(0x6dc4, new SystemDelegate.NetDelegate(this.AddMessageSuccess), new SystemDelegate.NetDelegate(this.AddMessageFail));
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("targetGpId", this.playerGpId_);
            command.AddField("content", this.messageContentInput_.value);
            SocketManager.GetInstance().Send(command);
        }

        private void AddMessageSuccess(JsonValue json) {
            this.page_ = 1;
            WeakTipController.Create(LanguageManager.GetInstance().GetText("messge_leave_success"), true);
            this.messageContentInput_.value = string.Empty;
            // Grid children and the cache are cleared before reloading because LoadMessageSuccess
            // appends to the cache; without this, page 1 would be added after the old entries.
            BJUtility.ClearChild(this.grid_.gameObject);
            MessageManager.GetInstance().Clear();
            this.Init();
        }

        private void AddMessageFail(JsonValue json) {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("message_have_not_permit"), true);
            // The input is cleared on failure too, so the typed text is lost.
            this.messageContentInput_.value = string.Empty;
        }

        public void ExitPanel(GameObject go) {
            // Clearing the cache here means a reopened board starts empty until its first page
            // arrives.
            MessageManager.GetInstance().Clear();
            EventNotificationCenter.GetInstance().RemoveListener("message_need_refresh_event", new EventNotificationCenter.Callback(this.RefreshList));
            this.root_.End();
        }

        private void RefreshList() {
            // Raised by DeleteAndVisitController after a delete; only the grid layout is redone,
            // and no new page is requested.
            this.grid_.GetComponent<UIGrid>().repositionNow = true;
        }
    }
}
