/*
 * Drives the right-hand chat area of the friend chat panel: a header for the selected contact, the
 * message list, a text input with an emoticon picker, and buttons whose actions depend on whether
 * the contact is a friend. BaseInit must run first; it looks up every widget, binds clicks and
 * starts with the "no contact" view. RefreshChatInfo(FriendData) then selects a contact,
 * subscribes to that contact's refresh callback and rebuilds the message list from pooled dialog
 * items. Sending goes to the server first; only SendSuccess stores the message locally and appends
 * it to the list. The left and right pools share index counters that every rebuild resets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Base
{
    public class FriendChatFriendObjRightController
    {
        /// <summary>
        /// Vertical gap in pixels between stacked dialog items. Each item's base height is taken as
        /// 92, so one item of normal height advances the stack by 98.
        /// </summary>
        public const int DIALOG_ITEM_SPACE = 6;

        private LSharpBehavior mBehavior;
        private FriendChatFriendObjController parent;

        private GameObject hasContacts;
        private GameObject noContacts;

        private BoxCollider inputBox;
        private BoxCollider imageBox;
        private BoxCollider sendBox;

        private UIInput inputField;
        private GameObject imageBtn;
        private GameObject sendBtn;
        private UILabel sendBtnLabel;

        private KnapsackIconView rightTopIcon;
        private UILabel rightTopLevelLabel;
        private UILabel rightTopName;
        private GameObject viewDetailBtn;
        private UILabel viewDetailLabel;

        private GameObject secondBtn;
        private UILabel secondLabel;
        private GameObject thirdBtn;
        private UILabel thirdLabel;

        /// <summary>
        /// Templates that are cloned to create incoming (left) and outgoing (right) dialog items.
        /// </summary>
        private GameObject leftPreItem;
        private GameObject rightPreItem;
        private UIScrollView scroller;
        private GameObject rightPos;
        private GameObject leftPos;

        private GameObject mPhizItem;
        private GameObject mPhizParent;
        private GameObject mPhizSite;
        private UIScrollView mPhizScrollView;

        private UILabel noContactsTip;

        /// <summary>
        /// Pools of dialog items. Entries past leftIndex or rightIndex are spare items that are
        /// kept hidden and reused later.
        /// </summary>
        private List<FriendChatFriendDialogController> leftList = new List<FriendChatFriendDialogController>();
        private List<FriendChatFriendDialogController> rightList = new List<FriendChatFriendDialogController>();

        private FriendData mData;

        /// <summary>
        /// Number of pool entries in use for the current contact, on each side. GetOrCreate*Item
        /// increases these, and InitProp sets them back to zero.
        /// </summary>
        private int leftIndex = 0;
        private int rightIndex = 0;
        /// <summary>
        /// Running y offset for the next item placed by SetAPosForDialog. It grows upward as each
        /// stored message is laid out.
        /// </summary>
        private int currentInputPosY = 0;

        private ChatInfo tempChatInfo;

        /// <summary>
        /// Copies of the target contact taken when a send starts. SendSuccess uses them even if
        /// another contact was selected while the request was pending.
        /// </summary>
        private string gpIdCache = string.Empty;
        private FriendData dataCache;

        public FriendChatFriendObjRightController(LSharpBehavior behavior)
        {

        }

        /// <summary>
        /// Must be called before any other member. It caches every widget by name from the
        /// behavior, then calls Init to bind events and show the empty-state panel.
        /// </summary>
        public void BaseInit(LSharpBehavior behavior, FriendChatFriendObjController parentCtrl)
        {
            mBehavior = behavior;
            parent = parentCtrl;

            hasContacts = mBehavior.GetCtrl("hasContacts");
            noContacts = mBehavior.GetCtrl("noContacts");

            inputBox = mBehavior.GetCtrl("inputArea").GetComponent<BoxCollider>();
            imageBox = mBehavior.GetCtrl("imageBtn").GetComponent<BoxCollider>();
            sendBox = mBehavior.GetCtrl("sendBtn").GetComponent<BoxCollider>();

            inputField = mBehavior.GetCtrl("inputArea").GetComponent<UIInput>();
            imageBtn = mBehavior.GetCtrl("imageBtn");
            sendBtn = mBehavior.GetCtrl("sendBtn");
            sendBtnLabel = mBehavior.GetLabel("sendBtnLabel");
            rightTopIcon = mBehavior.GetCtrl("rightTopIcon").GetComponent<KnapsackIconView>();
            rightTopLevelLabel = mBehavior.GetLabel("rightTopLevelLabel");
            rightTopName = mBehavior.GetLabel("rightTopName");
            viewDetailBtn = mBehavior.GetCtrl("viewDetailBtn");
            viewDetailLabel = mBehavior.GetLabel("viewDetailBtnLabel");
            secondBtn = mBehavior.GetCtrl("secondBtn");
            secondLabel = mBehavior.GetLabel("secondBtnLabel");
            thirdBtn = mBehavior.GetCtrl("thirdBtn");
            thirdLabel = mBehavior.GetLabel("thirdBtnLabel");
            leftPreItem = mBehavior.GetCtrl("leftDialogItem");
            rightPreItem = mBehavior.GetCtrl("rightDialogItem");
            scroller = mBehavior.GetCtrl("draggablePanel").GetComponent<UIScrollView>();
            rightPos = mBehavior.GetCtrl("rightPos");
            leftPos = mBehavior.GetCtrl("leftPos");

            mPhizItem = mBehavior.GetCtrl("phiz_icon");
            mPhizParent = mBehavior.GetCtrl("phiz_grid");
            mPhizSite = mBehavior.GetCtrl("phiz_site");
            mPhizScrollView = mBehavior.GetCtrl("phiz_scroll_view").GetComponent<UIScrollView>();
            noContactsTip = mBehavior.GetLabel("noContactsLabel");

            Init();
        }

        /// <summary>
        /// Builds the emoticon grid only once, the first time the grid has no children. Each later
        /// open only resets the scroll position.
        /// </summary>
        private void InitPhiz() 
        {
            if (mPhizParent.transform.childCount == 0)
            {
                UIAtlas atlas = mPhizItem.GetComponent<UISprite>().atlas;
                foreach (string str_tmp in atlas.GetListOfSprites())
                {
                    // The sprite named "al" is left out of the picker.
                    if (str_tmp == "al") continue;

                    GameObject item_phiz = NGUITools.AddChild(mPhizParent, mPhizItem);
                    // The clone's name is the sprite name wrapped in '#'. AddPhiz inserts exactly
                    // this token into the input.
                    item_phiz.name = string.Format("#{0}#", str_tmp);
                    item_phiz.GetComponent<UISprite>().spriteName = str_tmp;
                    UIEventListener.Get(item_phiz).onClick = AddPhiz;
                }

                // The template is hidden once it has been cloned, and the grid is marked to lay
                // out its new children.
                mPhizItem.SetActive(false);
                mPhizParent.GetComponent<UIGrid>().repositionNow = true;
            }

            mPhizScrollView.ResetPosition();
        }

        private void OnOpenPhiz(GameObject go) 
        {
            // The image button and the close area both use this handler, so each click toggles the
            // picker between shown and hidden.
            mPhizSite.SetActive(!mPhizSite.activeSelf);
            InitPhiz();
        }

        private void AddPhiz(GameObject go) 
        {
            // Appends the "#sprite#" token from the clicked item's name at the end of the current
            // input text.
            inputField.value += go.name;
        }

        /// <summary>
        /// Refreshes only the second and third button labels after a friend status change, for
        /// example after a deletion. It does nothing while no contact is selected.
        /// </summary>
        public void RefreshChatInfo()
        {
            if (mData == null) return;

            if (parent.IsFriend(mData.gpId))
            {
                secondLabel.text = LanguageManager.GetInstance().GetText("ToZoneBtnLab");
                thirdLabel.text = LanguageManager.GetInstance().GetText("friend_delete_btn_label");
            }
            else 
            {
                secondLabel.text = LanguageManager.GetInstance().GetText("add_friend");
                thirdLabel.text = LanguageManager.GetInstance().GetText("delete_chat_contacts");
            }
        }

        /// <summary>
        /// 刷新区域数据
        /// </summary>
        /// <param name="newData"></param>
        public void RefreshChatInfo(FriendData newData)
        {
            // The callback is moved from the old contact to the new one, so only the selected
            // contact's changes reach RefreshFriendData. Without this step, edits to a contact
            // that is no longer shown would overwrite the header.
            if (mData != null)
            {
                mData.refreshCallback -= RefreshFriendData;
            }
            mData = newData;
            mData.refreshCallback += RefreshFriendData;
            rightTopName.text = mData.name;
            rightTopLevelLabel.text = mData.level.ToString();
            rightTopIcon.Refresh(mData.icon, 1, true);
            if (parent.IsFriend(mData.gpId))
            {
                secondLabel.text = LanguageManager.GetInstance().GetText("ToZoneBtnLab");
                thirdLabel.text = LanguageManager.GetInstance().GetText("friend_delete_btn_label");
            }
            else
            {
                secondLabel.text = LanguageManager.GetInstance().GetText("add_friend");
                thirdLabel.text = LanguageManager.GetInstance().GetText("delete_chat_contacts");
            }
            // The counters must be reset before the items are reused, so that the stored dialog
            // fills the pools again from index 0 and the layout from y = 0.
            InitProp();
            SetPanelState(true);
            // Each stored message is routed by its "isSend" flag: true uses the right pool with
            // the player's own icon and name, false uses the left pool with the contact's. A null
            // list leaves both pools empty.
            List<JsonValue> dialogList = FriendChatDataManager.GetInstance().GetDialog(mData.gpId);
            if (dialogList != null)
            {
                foreach (JsonValue dialogJson in dialogList)
                {
                    if (dialogJson.Get("isSend").GetBoolean())
                    {
                        FriendChatFriendDialogController dialogCtrl = GetOrCreateRightItem(dialogJson);
                        SetAPosForDialog(dialogCtrl);
                    }
                    else
                    {
                        FriendChatFriendDialogController dialogCtrl = GetOrCreateLeftItem(dialogJson);
                        SetAPosForDialog(dialogCtrl);
                    }
                }
            }
            // The scroll view is reset after layout, and pool entries that this dialog did not use
            // are then hidden.
            scroller.ResetPosition();
            DisableUselessObj();
        }

        /// <summary>
        /// Returns null when no contact is selected. SendSuccess relies on this when it compares
        /// against the cached id.
        /// </summary>
        public string GetCurrentGpId()
        {
            if (mData == null)
            {
                return null;
            }
            return mData.gpId;
        }
        /// <summary>
        /// 增加一条消息
        /// </summary>
        /// <param name="msgJson"></param>
        public void AddNewMessage(JsonValue msgJson)
        {
            FriendChatFriendDialogController curCtrl;
            bool isSend = msgJson.Get("isSend").GetBoolean();
            if (isSend)
            {
                curCtrl = GetOrCreateRightItem(msgJson);
            }
            else
            {
                curCtrl = GetOrCreateLeftItem(msgJson);
            }

            // Only height beyond 92 counts. For example, an item 120 high gets extraHeight 28 and
            // is placed at y = 28, so its lower edge sits at the bottom of the list.
            int extraHeight = curCtrl.height - 92;
            
            if (extraHeight < 0)
                extraHeight = 0;

            Vector3 localPos = curCtrl.transform.localPosition;
            localPos.y = extraHeight;
            curCtrl.transform.localPosition = localPos;

            // The total shift for the older items is the extra height plus 92 plus the spacing.
            // With the example above, 28 + 6 + 92 = 126.
            extraHeight += DIALOG_ITEM_SPACE + 92;

            // The new item stays at the bottom, and every other item in use moves up by the
            // computed offset.
            AllDialogItemMoveUp(extraHeight, isSend);
            scroller.ResetPosition();
        }

        private void AllDialogItemMoveUp(int offset, bool isSend)
        {
            Vector3 offsetV3 = new Vector3(0, offset, 0);
            // The new item has just taken the last used index on its own side, so that side moves
            // one item fewer. For example, with isSend true, leftIndex 3 and rightIndex 2, all
            // three left items and one right item move.
            int leftCount = isSend ? leftIndex : leftIndex - 1;
            int rightCount = isSend ? rightIndex - 1 : rightIndex;
            for (int i = 0; i < leftCount; i++)
            {
                leftList[i].transform.localPosition += offsetV3;
            }
            for (int i = 0; i < rightCount; i++)
            {
                rightList[i].transform.localPosition += offsetV3;
            }
        }

        /// <summary>
        /// Hides the pool entries beyond the used counts, so a contact with fewer messages does not
        /// show items left over from the previous contact.
        /// </summary>
        private void DisableUselessObj()
        {
            for (int i = leftIndex; i < leftList.Count; i++)
            {
                leftList[i].SetActive(false);
            }
            for (int i = rightIndex; i < rightList.Count; i++)
            {
                rightList[i].SetActive(false);
            }
        }
        /// <summary>
        /// 根据消息控件 确定在右侧输入框上方的坐标
        /// </summary>
        /// <param name="ctrl"></param>
        private void SetAPosForDialog(FriendChatFriendDialogController ctrl)
        {
            // Items are stacked upward. Starting from 0, an item 92 high is placed at y = 0 and
            // moves the cursor to 98; a following item 120 high is placed at 98 + 28 = 126 and
            // moves the cursor to 224.
            int extraHeight = ctrl.height - 92;
            if (extraHeight < 0)
                extraHeight = 0;
            Vector3 localPos = ctrl.transform.localPosition;
            localPos.y = currentInputPosY + extraHeight;
            ctrl.transform.localPosition = localPos;
            currentInputPosY += extraHeight + DIALOG_ITEM_SPACE + 92;
        }
        /// <summary>
        /// 创建或者获取聊天右侧的item控件
        /// </summary>
        /// <param name="dialogJson"></param>
        /// <returns></returns>
        private FriendChatFriendDialogController GetOrCreateRightItem(JsonValue dialogJson)
        {
            // A hidden pooled item is reused when one is available; otherwise a new item is
            // created under rightPos and added to the pool. In both cases rightIndex ends one
            // higher.
            if (rightIndex < rightList.Count)
            {
                FriendChatFriendDialogController dialogCtrl = rightList[rightIndex++];
                // Outgoing items always show the local player's icon and name.
                dialogCtrl.RefreshData(PlayerInfo.GetInstance().GetIcon(), PlayerInfo.GetInstance().GetName(), dialogJson);
                dialogCtrl.SetActive(true);
                return dialogCtrl;
            }
            else
            {
                rightIndex++;
                FriendChatFriendDialogController dialogCtrl = FriendChatFriendDialogController.Create(rightPreItem, rightPos, PlayerInfo.GetInstance().GetIcon(), PlayerInfo.GetInstance().GetName(), dialogJson, this);
                rightList.Add(dialogCtrl);
                return dialogCtrl;
            }
        }
        /// <summary>
        /// 创建或者获取聊天左侧的Item控件
        /// </summary>
        /// <param name="dialogJson"></param>
        /// <returns></returns>
        private FriendChatFriendDialogController GetOrCreateLeftItem(JsonValue dialogJson)
        {
            if (leftIndex < leftList.Count)
            {
                FriendChatFriendDialogController dialogCtrl = leftList[leftIndex++];
                // Incoming items show the selected contact's icon and name, which
                // RefreshAllLeftItemName and RefreshAllLeftItemIcon keep up to date.
                dialogCtrl.RefreshData(mData.icon, mData.name, dialogJson);
                dialogCtrl.SetActive(true);
                return dialogCtrl;
            }
            else
            {
                leftIndex++;
                FriendChatFriendDialogController dialogCtrl = FriendChatFriendDialogController.Create(leftPreItem, leftPos, mData.icon, mData.name, dialogJson, this);
                leftList.Add(dialogCtrl);
                return dialogCtrl;
            }
        }
        /// <summary>
        /// 初始化计数属性
        /// </summary>
        private void InitProp()
        {
            leftIndex = 0;
            rightIndex = 0;
            currentInputPosY = 0;
        }
        /// <summary>
        /// 包括聊天框中的右侧区域
        /// 只要数据刷新就会触发
        /// </summary>
        /// <param name="state"></param>
        private void RefreshFriendData(int state)
        {
            // The state value is read as bit flags: bit 2 updates the name in the header and in
            // every visible incoming item, bit 8 updates the icon in the same places, and bit 16
            // updates only the level label. Other bits are ignored here.
            if ((state & 2) != 0)
            {
                rightTopName.text = mData.name;
                RefreshAllLeftItemName(mData.name);
            }
            if ((state & 8) != 0)
            {
                rightTopIcon.Refresh(mData.icon, 1, true);
                RefreshAllLeftItemIcon(mData.icon);
            }
            if ((state & 16) != 0)
            {
                rightTopLevelLabel.text = mData.level.ToString();
            }
        }
        /// <summary>
        /// 刷新所有被看见的左侧控件名字
        /// </summary>
        /// <param name="name"></param>
        private void RefreshAllLeftItemName(string name)
        {
            // Only items below leftIndex belong to the current dialog. Hidden spare items are
            // refreshed when they are reused.
            for (int i = 0; i < leftIndex; i++)
            {
                leftList[i].RefreshName(name);
            }
        }
        /// <summary>
        /// 刷新左侧控件头像
        /// </summary>
        /// <param name="icon"></param>
        private void RefreshAllLeftItemIcon(int icon)
        {
            for (int i = 0; i < leftIndex; i++)
            {
                leftList[i].RefreshIcon(icon);
            }
        }
        /// <summary>
        /// 初始化的操作
        /// </summary>
        private void Init()
        {
            // Runs at the end of BaseInit. The panel starts in the "no contact" state, with the
            // input controls disabled.
            BindEvent();
            InitStaticPart();
            SetPanelState(false);
        }
        /// <summary>
        /// 绑定按钮事件
        /// </summary>
        private void BindEvent()
        {
            UIEventListener.Get(sendBtn).onClick = OnMessageSend;
            UIEventListener.Get(viewDetailBtn).onClick = OnViewDetail;
            UIEventListener.Get(secondBtn).onClick = OnSecondFunc;
            UIEventListener.Get(thirdBtn).onClick = OnThirdFunc;
            UIEventListener.Get(imageBtn).onClick = OnOpenPhiz;
            // The close area shares the toggle handler with the image button.
            UIEventListener.Get(mBehavior.GetCtrl("CloseImgZone")).onClick = OnOpenPhiz;
        }
        /// <summary>
        /// 添加好友事件
        /// </summary>
        /// <param name="noUse"></param>
        public void OnSecondFunc(GameObject noUse)
        {
            // For a friend this opens the friend's zone panel; otherwise it opens the add-friend
            // request with the callbacks below.
            if (parent.IsFriend(mData.gpId))
            {
                MainZonePanelCtr.Create(mData.gpId);
            }
            else
            {
                FriendAddPanelController.Create(OnAddFriendSuccess,OnAddFriendFail,mData.gpId);
            }
        }
        /// <summary>
        /// 删除联系人事件
        /// </summary>
        /// <param name="noUse"></param>
        public void OnThirdFunc(GameObject noUse)
        {
            // For a friend, removal goes through a confirmation dialog and a server call. For
            // other contacts, the entry is removed from the local recent-contacts list at once,
            // the left list is rebuilt and the panel returns to the empty state.
            if (parent.IsFriend(mData.gpId))
            {
                TalraTo.ConfirmDlg.CreateConfirm(DeleteFriend, null, LanguageManager.GetInstance().GetText("whether_remove_friend"));
            }
            else
            {
                FriendChatDataManager.GetInstance().RemoveARecentContact(mData.gpId);
                parent.leftPart.InitDynamicPart(2, false);
                SetPanelState(false);
            }
        }
        
        /// <summary>
        /// 删除好友
        /// </summary>
        /// <param name="g"></param>
        private void DeleteFriend(GameObject g)
        {
            // Sends the player's id and the contact's id. OnGetDeleteFriendMsg runs only on a
            // server reply.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_DELETE_FRIEND_RELATION, OnGetDeleteFriendMsg);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("id", mData.gpId);
            SocketManager.GetInstance().Send(command);
        }
        /// <summary>
        /// 若删除好友，通知服务器成功，则移除本地相关数据，刷新UI
        /// </summary>
        /// <param name="json"></param>
        private void OnGetDeleteFriendMsg(JsonValue json)
        {
            // gpId is parsed as an int for the local friend manager, so it must be a numeric
            // string. After the removal, RefreshChatInfo() switches the button labels to the
            // non-friend texts.
            FriendManager.GetInstance().DeleteFriendByUid(int.Parse(mData.gpId));
            parent.RemoveFriend(mData);
            RefreshChatInfo();
        }
        /// <summary>
        /// 添加好友successCallback
        /// </summary>
        /// <param name="json"></param>
        private void OnAddFriendSuccess(JsonValue json)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_send_add_request.ToString()), true);
        }

        /// <summary>
        /// 添加好友FailedCallback
        /// </summary>
        /// <param name="json"></param>
        private void OnAddFriendFail(JsonValue json)
        {
            // Each status code is checked on its own and shows its own localized tip. Codes not
            // listed here show nothing.
            int sc = json.Get("sc").GetInt();
            if (sc==NetStatusCode.HAS_BEEN_FRIEND)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.has_been_friend.ToString()), true);
            }

            if (sc == NetStatusCode.FRIEND_COUNT_TO_MAX)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_fail_add_count_to_max.ToString()), true);
            }

            if (sc == NetStatusCode.HAS_SEND_FRIEND_REQUEST)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.has_send_friend_request.ToString()), true);
            }

            if (sc == NetStatusCode.CAN_NOT_ADD_SELF)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.can_not_ddd_self.ToString()), true);
            }

            if (sc == NetStatusCode.HAS_FRIEND_REQUEST_TO_BE_PROCESSED)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("has_friend_request_toBe_processed"), true);
                // On this code the parent's friend data is also refreshed.
                parent.RefreshFriendData(0f);
            }

            // These four codes use a text key built from the code, "chat_error_" followed by the
            // number.
            if (sc == NetStatusCode.NO_LEVEL_TO_SEND || sc == NetStatusCode.BE_BLACK_LIST || sc == NetStatusCode.TARGET_IN_MY_BLACK_LIST || sc == NetStatusCode.NO_LEVEL_TO_ADD)
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("chat_error_" + sc), true);

        }
        /// <summary>
        /// 显示玩家详情
        /// </summary>
        /// <param name="noUse"></param>
        private void OnViewDetail(GameObject noUse)
        {
            // The detail panel gets a FriendInfo built from the contact's data, with isFriend set
            // from the current friend status.
            FriendInfo newInfo = mData.ToFriendInfo();
            newInfo.isFriend = parent.IsFriend(mData.gpId);
            FriendInfoPanelController.Create(newInfo, null, this);
        }
        /// <summary>
        /// 点击了发送消息
        /// </summary>
        /// <param name="noUse"></param>
        private void OnMessageSend(GameObject noUse)
        {
            // Empty input does nothing. The message is built from the player's own identity and
            // the selected contact.
            if (inputField.value == string.Empty) return;
            ChatInfo chatinfo = new ChatInfo();
            chatinfo.SetTime(GameManager.GetInstance().GetCurrentTime());
            chatinfo.SetChatType(ChatType.PrivateChat);
            chatinfo.SetFromName(PlayerInfo.GetInstance().GetName());
            chatinfo.SetFromGpId(PlayerInfo.GetInstance().GetGpId());
            chatinfo.SetFromIcon(PlayerInfo.GetInstance().GetIcon());
            chatinfo.SetContent(inputField.value);
            chatinfo.SetToName(mData.name);
            chatinfo.SetToGpId(mData.gpId);
            // The target is stored before the request goes out, because the reply handler has no
            // other link to the contact this message was for.
            gpIdCache = mData.gpId;
            dataCache = mData;
            tempChatInfo = chatinfo;
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_SEND_CHAT, SendSuccess,SendFailed);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("chat",chatinfo.ToJson());
            SocketManager.GetInstance().Send(command);
        }
        /// <summary>
        /// 发送消息成功，刷新页面，本地创建对话数据，移除发送的消息内容
        /// </summary>
        /// <param name="jsonData"></param>
        private void SendSuccess(JsonValue jsonData)
        {
            // Clears the input and builds the local dialog entry: isSend true, plus the time and
            // text from the pending ChatInfo.
            inputField.value = string.Empty;
            JsonValue chatJson = new JsonValue();
            chatJson.Add("isSend", true);
            chatJson.Add("time", tempChatInfo.GetTime());
            chatJson.Add("txt", tempChatInfo.GetContent());
            bool isAdd = false;
            // When the target is still the selected contact, the left list's current id is set to
            // it so that contact stays selected.
            if (gpIdCache == GetCurrentGpId()) parent.leftPart.currentGpid = gpIdCache;
            FriendChatDataManager.GetInstance().SendOrReceiveMessage(gpIdCache, chatJson,dataCache,out isAdd);
            BJDebug.LogCG("================================== " + isAdd);           
            // isAdd reports whether the contact was newly added to the recent list. If it was, the
            // left list is rebuilt.
            if (isAdd) parent.leftPart.InitDynamicPart(2, false);   
            // The bubble is appended only if the user is still viewing the contact the message was
            // sent to. Otherwise it exists only in the stored dialog and appears when that contact
            // is opened.
            if (gpIdCache == GetCurrentGpId()) AddNewMessage(chatJson);
        }
        /// <summary>
        /// 发送消息失败
        /// </summary>
        /// <param name="jsonData"></param>
        private void SendFailed(JsonValue jsonData)
        {
            // The error text key is "chat_error_" followed by the server's "sc" field read as a
            // string.
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("chat_error_" + jsonData.Get("sc").GetString()), true);

        }

        /// <summary>
        /// 设置区域激活状态
        /// 如果是true则显示右侧面板
        /// false则显示无聊天数据面板
        /// </summary>
        /// <param name="newState"></param>
        private void SetPanelState(bool newState)
        {
            // The two root objects are toggled in opposite directions, so only one of the contact
            // view and the empty-state view is shown.
            hasContacts.SetActive(newState);
            noContacts.SetActive(!newState);
            // The colliders of the input, image and send controls are switched as well, so they do
            // not react to clicks while no contact is selected.
            inputBox.enabled = newState;
            imageBox.enabled = newState;
            sendBox.enabled = newState;
        }

        private void InitStaticPart()
        {
            sendBtnLabel.text = LanguageManager.GetInstance().GetText("dialog_button_send_msg");
            viewDetailLabel.text = LanguageManager.GetInstance().GetText("guild_view");
            noContactsTip.text = LanguageManager.GetInstance().GetText("please_choose_a_contact");
        }
        /// <summary>
        /// 与好友来一场交流赛吧
        /// </summary>
        private void ToFightWithFriend()
        {
            // Sends a friendly-match request for the selected contact. SuccessFriendsPlay handles
            // the reply.
            SocketNetCommand command = new SocketNetCommand(mBehavior,NetProtocol.ON_FRIENDSPLAY_BATTLE,SuccessFriendsPlay);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("friendGpId", mData.gpId);
            SocketManager.GetInstance().Send(command);
        }
        /// <summary>
        /// 交流赛返回
        /// </summary>
        /// <param name="jsonData"></param>
        private void SuccessFriendsPlay(JsonValue jsonData)
        {
            JsonValue battleParam = jsonData.Get("battleParam");
            // The reply's battle parameters are marked with isVideo = 1 and adjusted by the win
            // flag before the scene name is resolved.
            battleParam.Add("isVideo", 1);
            var isWin = jsonData.Get("isWin").GetInt();
            // 战报调整
            PlayerBattlePlaySceneHandler.Wrap(battleParam, isWin);

            string sceneName = BattleSceneFactory.GetSceneName(TBBattleType.friendsPlayBattle, battleParam);
            JsonValue jsonVal = JsonValue.Array();
            // A one-element path naming the friend chat panel is stored before the battle scene
            // loads.
            jsonVal.Add("FriendChatPanel");
            ReductionManager.GetInstance().SetReductNaviPath(jsonVal);

            //进入战斗场景
            BattlePlayerScene battleScene = new BattlePlayerScene(battleParam, sceneName);
            battleScene.Init();
            // The scene that is current before loading is recorded as the battle scene's previous
            // scene.
            battleScene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            HTSceneManager.GetInstance().LoadScene(battleScene);
        }

        public void OnDestroy()
        {
            // Detaches this controller from the last selected contact, so later data refreshes on
            // that contact no longer call into this controller.
            if (mData != null)
            {
                mData.refreshCallback -= RefreshFriendData;
            }
        }
    }
}
