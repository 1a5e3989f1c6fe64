/*
 * Builds and runs one chat panel, which is an NGUI panel in Unity. The constructor looks up every
 * widget by name, hooks up the click handlers and calls Init, which registers with ChatManager and
 * starts a polling coroutine. Incoming ChatInfo entries are sorted into world, guild and system
 * lists, and the selected channel's list is drawn by the UpdataChatView coroutine using pooled
 * PreChatItemCtr rows. Sending runs from OnClickSendButton through a channel-specific check to
 * MsgContent, then SendTo, then SendCallBack. OnClose unregisters the update callback and restores
 * the base panel and the map camera hold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// Holds one panel instance; the fields below are shared by the click handlers and by the two
    /// coroutines started on mBehavior.
    /// </summary>
    public class ChatController
    {
        #region Variant...

        /// <summary>
        /// Asset name that Create passes to AssetBundleLoad to instantiate the panel.
        /// </summary>
        private const string GUI_PATH = "ChatPanel";

        private LSharpBehavior mBehavior;

        private UIButton mPrivateBtn;
        private UIButton worldBtn;
        private UIButton sociatyBtn;
        private UIButton systemBtn;
        private UIButton crossBtn;

        private GameObject mCloseBtn;
        private GameObject sendBtn;

        private UIInput input;
        private UITable msgTable;

        private GameObject mBottomObj;
        private BJLanguageTextPair[] labs;

        private UILabel mPrivateChatName;

        private UILabel mToLab;
        private UILabel mSayLab;

        private UILabel mPrivateUnselectLab;
        private UILabel mWorldUnSeletcLabel;
        private UILabel mSystemUnSeletcLabel;
        private UILabel mGuildUnSeletcLabel;

        private UILabel mChatTypeLab;
        private UILabel mSelfInputLab;
        private UILabel mChatTypePrivateLab;
        private UILabel mChatTypeWorldLab;
        private UILabel mChatTypeGuildLab;

        private GameObject mChatTypePrivateBtn;
        private GameObject mChatTypeWorldBtn;
        private GameObject mChatTypeGuildBtn;
        private GameObject mChangeTypeParent;

        private GameObject mPhizBtn;
        private GameObject mPhizItem;
        private GameObject mPhizParent;
        private GameObject mPhizSite;
        private UIScrollView mPhizScrollView;

        private TweenAlpha alpha;
        private TweenScale scale;
        private Camera mCamera;

        /// <summary>
        /// Last result of ChatManager.IsSendMessage; the polling loop asks with false and a
        /// successful click asks with true.
        /// </summary>
        private bool mIsTime;

        /// <summary>
        /// Currently selected channel; it decides which list UpdateChatShow draws, which send path
        /// OnClickSendButton takes, and the ChatType stamped onto outgoing messages.
        /// </summary>
        private ChatType tempType;

        /// <summary>
        /// Private chat target id and name, set by SetTempChatInfo; while either is null, private
        /// messages are refused with a tip in MsgContent.
        /// </summary>
        private string mTempid;
        private string mTempName;
        /// <summary>
        /// Receives the last private ChatInfo built by MsgContent.
        /// </summary>
        private ChatInfo mTempChatInfo;
        private float timer;

        private GameObject selfChatItemPre;
        private GameObject otherChatItemPre;
        private GameObject mChatTypeBtn;
        private UITable titleTable;

        private ChatPanelState mChatPanelState;

        /// <summary>
        /// Item controller pools: CatchChatItems moves everything in the active self and other
        /// lists into these catch lists and clears the active ones.
        /// </summary>
        private List<ChatItemController> mSelfChatItemCatchList;
        private List<ChatItemController> mOtherChatItemCatchList;
        private List<ChatItemController> mSelfChatItemList;
        private List<ChatItemController> mOtherChatItemList;
        private Transform mCatchParent;
        private GameObject mCompletePanelParent;
        /// <summary>
        /// Set while UpdateChatItemListData runs, so UpdateChatListShow skips any call that arrives
        /// during a rebuild.
        /// </summary>
        private bool mIsLoadingData = false;
        private GameObject mPreChatItem;
        private GameObject mLockPanel;
        private GameObject mChatScrView;

        private UIComponent basePanel;
        private bool basePanelState; //判断是执行原来界面返回还是切换摄像机

        /// <summary>
        /// Direction flag for the type picker tween: true means the next OnChangeType plays
        /// forward, false means it plays in reverse.
        /// </summary>
        private bool isPlay = true;

        /// <summary>
        /// Row pool for the message table; after each refresh it holds the hidden leftover rows
        /// first and the rows currently shown last.
        /// </summary>
        private List<PreChatItemCtr> mPreitemList = new List<PreChatItemCtr>();
        /// <summary>
        /// Every ChatInfo already sorted into a channel list; UpdateChatItemListData skips entries
        /// it contains, so each message is added once.
        /// </summary>
        private List<ChatInfo> mAllChatList = new List<ChatInfo>();
        private List<ChatInfo> mWorldChatList = new List<ChatInfo>();
        private List<ChatInfo> mSystemChatList = new List<ChatInfo>();
        private List<ChatInfo> mGuildChatList = new List<ChatInfo>();
        /// <summary>
        /// Cleared on every accepted send and set back to true only by the Update loop once
        /// ChatManager reports the cooldown is over; OnClickSendButton refuses while it is false.
        /// </summary>
        private bool isCanSendMsg = true;

        private bool isHidePlayers; //之前界面是否显示玩家信息
        /// <summary>
        /// Seconds left until the next RequestChatInfo; it is counted down with unscaled time in
        /// Update and set to 1 after a successful send.
        /// </summary>
        private float mHeartbeatTimer = 30f;

        private SystemDelegate.VoidDelegate mCloseCb;

        /// <summary>
        /// Re-entry guard for SetWorldMapSceneCamera.
        /// </summary>
        private bool isClick;
        /// <summary>
        /// True while an UpdataChatView run is in progress; a run started meanwhile exits at once
        /// and draws nothing.
        /// </summary>
        private bool isRefreshing;
        /// <summary>
        /// Only the first UpdateChatItemListData call caps each channel list at 50 entries.
        /// </summary>
        private bool mIsFirstAddData = true;
        #endregion
        /// <summary>
        /// Widget lookups go by object name, so these strings must match the prefab. InitTextLabel
        /// must run after labs is filled, and Init must run last because it draws and starts
        /// polling.
        /// </summary>
        public ChatController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mCamera = UIManager.GetInstance().camera3D;

            mLockPanel = mBehavior.GetCtrl("LockPanel");
            mPreChatItem = mBehavior.GetCtrl("PreChatItem");
            mPhizBtn = mBehavior.GetCtrl("phiz_btn");
            mPhizItem = mBehavior.GetCtrl("phiz_icon");
            mPhizParent = mBehavior.GetCtrl("phiz_grid");
            mPhizSite = mBehavior.GetCtrl("phiz_site");
            mChatScrView = mBehavior.GetCtrl("chat_main_scrollview");
            mPhizScrollView = mBehavior.GetCtrl("phiz_scroll_view").GetComponent<UIScrollView>();
            mPrivateChatName = mBehavior.GetLabel("private_chat_name_labe");
            mChangeTypeParent = mBehavior.GetCtrl("change_type_parent");
            alpha = mChangeTypeParent.GetComponent<TweenAlpha>();
            scale = mChangeTypeParent.GetComponent<TweenScale>();
            mChatTypeGuildBtn = mBehavior.GetCtrl("chat_type_guild_btn");
            mChatTypeWorldBtn = mBehavior.GetCtrl("chat_type_world_btn");
            mChatTypePrivateBtn = mBehavior.GetCtrl("chat_type_private_btn");
            mChatTypePrivateLab = mBehavior.GetLabel("chat_type_private_lab");
            mChatTypeGuildLab = mBehavior.GetLabel("chat_type_guild_lab");
            mChatTypeWorldLab = mBehavior.GetLabel("chat_type_world_lab");
            mChatTypeLab = mBehavior.GetLabel("chat_type_msg");
            mSelfInputLab = mBehavior.GetLabel("self_input_content");

            mChatTypeBtn = mBehavior.GetCtrl("chat_type_btn");

            selfChatItemPre = mBehavior.GetCtrl("selfMsgItem");
            otherChatItemPre = mBehavior.GetCtrl("otherMsgItem");
            mPrivateBtn = mBehavior.GetButton("chat_private_btn");
            worldBtn = mBehavior.GetButton("chat_world_btn");
            sociatyBtn = mBehavior.GetButton("chat_social_btn");
            systemBtn = mBehavior.GetButton("chat_system_btn");
            crossBtn = mBehavior.GetButton("chat_cross_btn");
            mCompletePanelParent = mBehavior.GetCtrl("completePanelObj");
            titleTable = mBehavior.GetTabel("chat_title_table");
            msgTable = mBehavior.GetTabel("Table");
            sendBtn = mBehavior.GetCtrl("chat_send_btn");
            mCloseBtn = mBehavior.GetCtrl("chat_close_btn");
            input = mBehavior.GetUIInput("chat_bottom_input");
            mCatchParent = mBehavior.GetCtrl("catchObj").transform;
            mBottomObj = mBehavior.GetCtrl("chat_bottombutton_go");

            mPrivateUnselectLab = mBehavior.GetLabel("channel_private_un_select");
            mWorldUnSeletcLabel = mBehavior.GetLabel("channel_world_un_select");
            mSystemUnSeletcLabel = mBehavior.GetLabel("channel_system_un_select");
            mGuildUnSeletcLabel = mBehavior.GetLabel("channel_social_un_select");

            mToLab = mBehavior.GetLabel("self_input_content1");
            mSayLab = mBehavior.GetLabel("self_input_content");

            string fromOneToYouText = LanguageManager.GetInstance().GetText("chat_from_one_to_you");

            // Seven language text pairs; index 4 is the input hint label that every channel setter
            // overwrites, and indexes 0 and 3 use the same key.
            labs = new BJLanguageTextPair[7];
            labs[0] = mBehavior.GetTextPair("dialog_label_chat_type_1");
            labs[1] = mBehavior.GetTextPair("dialog_label_chat_type_2");
            labs[2] = mBehavior.GetTextPair("dialog_label_chat_type_3");
            labs[3] = mBehavior.GetTextPair("dialog_label_chat_type_1");
            labs[4] = mBehavior.GetTextPair("dialog_click_input_content");
            labs[5] = mBehavior.GetTextPair("dialog_button_send_msg");
            labs[6] = mBehavior.GetTextPair("dialog_label_chat_type_4");

            mPrivateChatName.text = string.Empty;

            // The bracketed hex codes are NGUI colour tags; choosing a type later copies these
            // coloured texts into mChatTypeLab.
            mChatTypeLab.text = "[6dffb6ff]" + LanguageManager.GetInstance().GetText("dialog_label_chat_type_1") + "[-]";
            mChatTypePrivateLab.text = "[fb83ffff]" + LanguageManager.GetInstance().GetText("dialog_label_chat_type_4") + "[-]";
            mChatTypeGuildLab.text = "[ffdc05ff]" + LanguageManager.GetInstance().GetText("dialog_label_chat_type_2") + "[-]";
            mChatTypeWorldLab.text = "[6dffb6ff]" + LanguageManager.GetInstance().GetText("dialog_label_chat_type_1") + "[-]";

            // The type button only toggles the picker's alpha and scale tweens.
            UIEventListener.Get(mChatTypeBtn).onClick = OnChangeType;

            UIEventListener.Get(mCloseBtn).onClick = OnClose;
            UIEventListener.Get(sendBtn).onClick = OnClickSendButton;

            UIEventListener.Get(mPrivateBtn.gameObject).onClick = SetTypePrivate;
            UIEventListener.Get(worldBtn.gameObject).onClick = SetTypeWorld;
            UIEventListener.Get(sociatyBtn.gameObject).onClick = SetTypeSociaty;
            UIEventListener.Get(systemBtn.gameObject).onClick = SetTypeSystem;
            UIEventListener.Get(crossBtn.gameObject).onClick = SetTypeCross;

            // All three picker buttons share OnSelectType, which branches on the clicked object's
            // name.
            UIEventListener.Get(mChatTypePrivateBtn).onClick = OnSelectType;
            UIEventListener.Get(mChatTypeGuildBtn).onClick = OnSelectType;
            UIEventListener.Get(mChatTypeWorldBtn).onClick = OnSelectType;

            UIEventListener.Get(mPhizBtn).onClick = OnOpenPhiz;
            // Clicking CloseImgZone also toggles the emoji site, so it can close the picker.
            UIEventListener.Get(mBehavior.GetCtrl("CloseImgZone")).onClick = OnOpenPhiz;

            InitTextLabel();
            Init();
            mChatTypePrivateBtn.SetActive(false);
        }

        /// <summary>
        /// Instantiates the panel prefab, parents it under parent, fetches its controller, and sets
        /// the World channel before activating the object.
        /// </summary>
        public static ChatController Create(GameObject parent)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            NGUIUtility.SetParent(go, parent);
            ChatController ctrl = BaseBehavior.GetControllerObj<ChatController>(go);
            ctrl.tempType = ChatType.World;
            go.SetActive(true);
            return ctrl;
        }

        /// <summary>
        /// Builds the emoji grid lazily: clones are made only while the grid has no children, so
        /// repeated opens reuse them. Each clone is named "#sprite#" so AddPhiz can insert it as
        /// text. The scroll view is reset on every open.
        /// </summary>
        void InitPhiz()
        {
            if (mPhizParent.transform.childCount == 0)
            {
                UIAtlas atlas = mPhizItem.GetComponent<UISprite>().atlas;
                List<string> sList = atlas.GetListOfSprites();
                foreach (string item in sList)
                {
                   // The sprite named "al" is left out of the grid.
                   if(item=="al")
                    {
                        continue;
                    }
                    GameObject go = NGUITools.AddChild(mPhizParent, mPhizItem);
                    go.name = string.Format("#{0}#", item);
                    go.GetComponent<UISprite>().spriteName = item;
                    UIEventListener.Get(go).onClick = AddPhiz;
                }
                // The template is hidden once the clones exist, and the grid is asked to lay them
                // out on its next update.
                mPhizItem.SetActive(false);
                mPhizParent.GetComponent<UIGrid>().repositionNow = true;
            }
            mPhizScrollView.ResetPosition();
        }

        void OnOpenPhiz(GameObject go)
        {
            // Toggles the emoji area, then makes sure the grid exists and scrolls it back to the
            // start.
            mPhizSite.SetActive(!mPhizSite.activeSelf);
            InitPhiz();
        }

        void AddPhiz(GameObject go)
        {
            // Appends the clicked clone's name, so a sprite x adds the text "#x#" at the end of
            // the input.
            input.value += go.name;
        }
        /// <summary>
        /// Handles a choice in the type picker. SetChannel reaches ClickSetType, which switches
        /// tempType when it differs. The branch then sets the type label and input hint, and the
        /// final OnChangeType call flips the picker tween.
        /// </summary>
        void OnSelectType(GameObject go)
        {
            string content;
            if (go.name == "chat_type_private_btn")
            {
                SetChannel(ChatType.PrivateChat, false);
                tempType = ChatType.PrivateChat;
                mChatTypeLab.text = mChatTypePrivateLab.text;
                // With no private target, the hint asks the player to choose someone and a tip is
                // shown; with a target, the hint is blank.
                if (mTempid == null || mTempName == null)
                {
                    content = LanguageManager.GetInstance().GetText("choose_chat_player");
                    labs[4].label.text = content;
                    input.defaultText = content;
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("choose_chat_player"), true);
                }
                else
                {
                    content = string.Empty;
                    labs[4].label.text =  content;
                    input.defaultText = content;
                }

            }
            else if (go.name == "chat_type_guild_btn")
            {
                mChatTypeLab.text = mChatTypeGuildLab.text;
                content = LanguageManager.GetInstance().GetText("dialog_click_input_content");
                labs[4].label.text = content;
                input.defaultText = content;
                SetChannel(ChatType.Society, false);
            }
            else if (go.name == "chat_type_world_btn")
            {
                SetChannel(ChatType.World, false);
                tempType = ChatType.World;
                mChatTypeLab.text = mChatTypeWorldLab.text;
                content = LanguageManager.GetInstance().GetText("dialog_click_input_content");
                labs[4].label.text = content;
                input.defaultText = content;
            }
            // Flips the picker tween the same way the type button does, so picking a type also
            // toggles the picker.
            OnChangeType(go);
        }

        /// <summary>
        /// Alternates between playing the alpha and scale tweens forward and in reverse, starting
        /// with forward on the first call.
        /// </summary>
        void OnChangeType(GameObject go)
        {
            if (isPlay)
            {
                alpha.PlayForward();
                scale.PlayForward();
            }
            else
            {
                alpha.PlayReverse();
                scale.PlayReverse();
            }
            isPlay = !isPlay;
        }

        /// <summary>
        /// 设置关闭按钮回调
        /// </summary>
        /// <param name="cb"></param>
        public void SetCloseCallBack(SystemDelegate.VoidDelegate cb)
        {
            mCloseCb = cb;
        }

        /// <summary>
        /// Sets the private chat target, clears the hint, switches to the private channel and ticks
        /// its toggle. MsgContent needs this target before a private message can be sent.
        /// </summary>
        public void SetTempChatInfo(string gpid, string toname)
        {
            mTempid = gpid;
            mTempName = toname;
            string emptyText = string.Empty;
            labs[4].label.text = emptyText;
            input.defaultText = emptyText;
            SetTypePrivate(mPrivateBtn.gameObject);
            mPrivateBtn.gameObject.GetComponent<UIToggle>().value = true;
        }

        /// <summary>
        /// When isHideOther is true, the four channel buttons are hidden and only the one for type
        /// is shown again; PrivateChat has no case there, so all four stay hidden. The second
        /// switch ticks the toggle and runs the matching setter with a null object, which those
        /// setters ignore.
        /// </summary>
        public void SetChannel(ChatType type, bool isHideOther)  //换频道，然后让频道按钮之外的按钮隐藏
        {
            if (isHideOther)
            {
                worldBtn.gameObject.SetActive(false);
                sociatyBtn.gameObject.SetActive(false);
                systemBtn.gameObject.SetActive(false);
                crossBtn.gameObject.SetActive(false);
                switch (type)
                {
                    case ChatType.World:
                        worldBtn.gameObject.SetActive(true);
                        break;
                    case ChatType.Society:
                        sociatyBtn.gameObject.SetActive(true);
                        break;
                    case ChatType.System:
                        systemBtn.gameObject.SetActive(true);
                        break;
                    case ChatType.Cross:
                        crossBtn.gameObject.SetActive(true);
                        break;
                }
            }

            switch (type)
            {
                case ChatType.World:
                    worldBtn.GetComponent<UIToggle>().Set(true);
                    SetTypeWorld(null);
                    break;
                case ChatType.Society:
                    sociatyBtn.GetComponent<UIToggle>().Set(true);
                    SetTypeSociaty(null);
                    break;
                case ChatType.System:
                    systemBtn.GetComponent<UIToggle>().Set(true);
                    SetTypeSystem(null);
                    break;
                case ChatType.Cross:
                    crossBtn.GetComponent<UIToggle>().Set(true);
                    SetTypeCross(null);
                    break;
                case ChatType.PrivateChat:
                    mPrivateBtn.GetComponent<UIToggle>().Set(true);
                    SetTypePrivate(null);
                    break;
            }
        }

        internal void RepositionTable()
        {
            msgTable.repositionNow = true;
        }

        /// <summary>
        /// Sets the map's camera hold flag. On open, it hides the base panel if it was active;
        /// unless other players were already hidden, it calls
        /// IsHideAllOtherPlayerAndFollower(false) and saves the session. On close, it restores the
        /// base panel's recorded state and calls IsHideAllOtherPlayerAndFollower(true).
        /// </summary>
        private void SetWorldMapSceneCamera(bool state)
        {
            WorldMapManager.Instance.isHoldMainCamera = state;
            // isClick drops a nested call made while the body is running.
            if (!isClick)
            {
                isClick = true;
                //隐藏主城的其他玩家
                if (basePanel != null)
                {
                    if (state && basePanelState)
                    {
                        basePanel.gameObject.SetActive(false);
                        if (!isHidePlayers)
                        {
                            WorldMapManager.Instance.IsHideAllOtherPlayerAndFollower(false);
                            SessionManager.GetInstance().Save();
                        }
                    }
                    else if (!state)
                    {
                        basePanel.gameObject.SetActive(basePanelState);
                        if (!isHidePlayers)
                        {
                            WorldMapManager.Instance.IsHideAllOtherPlayerAndFollower(true);
                            SessionManager.GetInstance().Save();
                        }
                    }
                }
                isClick = false;
            }
        }

        #region Update...
        /// <summary>
        /// The base panel state must be read before SetWorldMapSceneCamera(true) hides it,
        /// otherwise OnClose would restore it as inactive. The item lists must exist before
        /// UpdateChatListShow, because CatchChatItems reads them.
        /// </summary>
        private void Init()
        {
            basePanel = UIManager.GetInstance().mBasePanel;

            if (basePanel != null)
            {
                basePanelState = basePanel.gameObject.activeInHierarchy;
                isHidePlayers = WorldMapManager.dontInitOtherPlayer;
            }
            SetWorldMapSceneCamera(true);
            // Seeds the send gate from ChatManager's current cooldown, so the panel can open with
            // sending blocked.
            mIsTime =ChatManager.GetInstance().IsSendMessage(false);
            isCanSendMsg = mIsTime;
            timer = ChatManager.GetInstance().GetChatSpaceTime();
            
            tempType = ChatType.World;
            mChatPanelState = ChatPanelState.complete;
            mSelfChatItemCatchList = new List<ChatItemController>();
            mOtherChatItemCatchList = new List<ChatItemController>();
            mSelfChatItemList = new List<ChatItemController>();
            mOtherChatItemList = new List<ChatItemController>();
            input.gameObject.SetActive(true);
            sendBtn.SetActive(true);
            FilterTitleBtn();
            UpdateChatListShow();
            // Registers for ChatManager updates; OnClose removes the same delegate.
            ChatManager.GetInstance().AddChatUpdate(UpdateChatListShow);
            RequestChatInfo();
            // The polling loop runs on mBehavior for as long as that behaviour keeps it running.
            mBehavior.StartCoroutine(Update());
        }

        /// <summary>
        /// Unregisters from ChatManager first, so no refresh runs while the panel tears down. It
        /// then runs the close callback, re-enables NoticeWeakPanel, restores the camera and base
        /// panel, and ends the UIComponent.
        /// </summary>
        public void OnClose(GameObject go)
        {
            ChatManager.GetInstance().RemoveChatUpdate(UpdateChatListShow);
            if (mCloseCb != null)
            {
                mCloseCb();
            }
            NoticeWeakPanel.GetInstance().OnActive(true);
            SetWorldMapSceneCamera(false);
            mBehavior.GetComponent<UIComponent>().End();
        }

        private void OnInput()
        {

        }

        void FilterTitleBtn()
        {
            // The guild channel button is hidden for players outside a guild.
            if (!GuildManager.GetInstance().GetIsInGuild())
            {
                sociatyBtn.gameObject.SetActive(false);
            }
        }

        private void InitTextLabel()
        {
            // Refreshes every language pair, then fills the unselected tab labels for world, guild
            // and system.
            foreach (var lab in labs)
            {
                lab.Refresh();
            }

            mWorldUnSeletcLabel.text = LanguageManager.GetInstance().GetText("dialog_label_chat_type_1");
            mGuildUnSeletcLabel.text = LanguageManager.GetInstance().GetText("dialog_label_chat_type_2");
            mSystemUnSeletcLabel.text = LanguageManager.GetInstance().GetText("dialog_label_chat_type_3");
        }

        /// <summary>
        /// 世界聊天频率未写服务器配置，暂用此方法
        /// </summary>
        /// <returns></returns>
        private IEnumerator Update()
        {
            // The polling interval comes from the config key chatPanelRequestTime, with a default
            // of 30.
            mHeartbeatTimer = GlobalConfig.GetInstance().GetGameIntByKey("chatPanelRequestTime", 30);

            while (true)
            {
                // This only re-enables sending; disabling happens in OnClickSendButton.
                mIsTime = ChatManager.GetInstance().IsSendMessage(false);
                if (mIsTime && !isCanSendMsg)
                {
                    isCanSendMsg = true;
                }
                // Unscaled time keeps polling going when timeScale changes. For example, with an
                // interval of 30 the timer reaches 0 and triggers a request, then resets to 30.
                mHeartbeatTimer -= Time.unscaledDeltaTime;
                if (mHeartbeatTimer <= 0f)
                {
                    RequestChatInfo();
                    mHeartbeatTimer = GlobalConfig.GetInstance().GetGameIntByKey("chatPanelRequestTime", 30);
                }

                // The two yields make the loop body run once every two frames, and each pass
                // subtracts one frame's unscaled delta.
                yield return 0;
                yield return null;
            }
        }


        /// <summary>
        /// 拉取聊天
        /// </summary>
        private void RequestChatInfo()
        {
            // Asks the server for chat with lastRecvChatTime 0. The command is non-blocking and is
            // created with no callback.
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_GET_CHAT, null);
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            cmd.AddField("lastRecvChatTime", 0);
            cmd.SetIsBlock(false);
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// The world minimum level gates sending on every channel. Empty input and an active
        /// cooldown each produce a tip, and the cooldown tip shows ChatManager.GetTimerUpdate. Only
        /// after all three checks does the send go to the path for tempType; PrivateChat goes
        /// through SendWorldChat.
        /// </summary>
        public void OnClickSendButton(GameObject go)
        {
            int needLevel = ChatManager.GetInstance().GetChatMinLevelForWorld();
            if (HeroManager.GetInstance().GetHeroInfo().GetLevel() < needLevel)
            {
                WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_chat_min_level"), needLevel), true);
                return;
            }

            if (input.value == string.Empty)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_send_cannt_empty"), true);
            }
            else if (!isCanSendMsg)
            {
                WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("dialog_chat_space_time"), ChatManager.GetInstance().GetTimerUpdate()), true);
            }
            else
            {
                // The gate is cleared before the channel checks below, so a send that a guild,
                // cross or private check declines still keeps the button blocked until Update
                // re-enables it.
                isCanSendMsg = false;
                mIsTime = ChatManager.GetInstance().IsSendMessage(true);
                switch (tempType)
                {
                    case ChatType.World:
                        SendWorldChat();
                        break;
                    case ChatType.Society:
                        SendSocietyChat();
                        break;
                    case ChatType.Cross:
                        SendCrossChat();
                        break;
                    case ChatType.PrivateChat:
                        SendWorldChat();
                        break;
                }
            }
        }

        private void SendWorldChat()
        {
            MsgContent();
        }

        /// <summary>
        /// Without a guild, a tip is shown and the typed text is discarded; otherwise the message
        /// is built and sent.
        /// </summary>
        private void SendSocietyChat()
        {
            if (!GuildManager.GetInstance().HasGuild())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_has_not_social"), true);
                input.value = string.Empty;
            }
            else
            {
                MsgContent();
            }
        }

        /// <summary>
        /// When the time since the stored no-prompt start is more than 3600, a confirmation prompt
        /// with the cross chat cost appears and OnClickYes continues the send. Otherwise the
        /// diamond count is checked and the message is sent directly. For example, 3601 past the
        /// stored time shows the prompt.
        /// </summary>
        private void SendCrossChat()
        {
            int curDiamond = KnapsackManager.GetInstance().GetDiamond();
            //未选中不再提示/超出1小时
            if (GameManager.GetInstance().GetCurrentTime() - SessionManager.GetInstance().GetNoPromptedInitTime() > 3600L)
            {
                var promted = PromptedRefreshController.Create(1002, ChatManager.GetInstance().GetCrossChatCost(), 1, -1);
                promted.actClickYes = OnClickYes;
            }
            else
            {
                if (curDiamond < ChatManager.GetInstance().GetCrossChatCost())
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("store_diamond_insufficient"), true);
                    return;
                }
                MsgContent();
            }
        }

        /// <summary>
        /// Checks diamonds again before sending. When the first argument is true, the current time
        /// is stored and saved as the new no-prompt start, so sends inside the window skip the
        /// prompt.
        /// </summary>
        private void OnClickYes(bool isOrNot, int currencyType, int needCount)
        {
            int curDiamond = KnapsackManager.GetInstance().GetDiamond();
            if (curDiamond < ChatManager.GetInstance().GetCrossChatCost())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("store_diamond_insufficient"), true);
                return;
            }

            if (isOrNot)
            {
                SessionManager.GetInstance().SetNoPromptedInitTime(GameManager.GetInstance().GetCurrentTime());
                SessionManager.GetInstance().Save();
            }
            MsgContent();
        }

        /// <summary>
        /// Builds the outgoing ChatInfo from the player's name, id and icon. Guild messages target
        /// the guild id, and the input text passes through GetUnBBCodeString. A private message
        /// with no chosen target shows a tip and returns without sending, leaving the input as
        /// typed.
        /// </summary>
        public void MsgContent()
        {
            ChatInfo info = new ChatInfo();
            info.SetTime(GameManager.GetInstance().GetCurrentTime());
            info.SetChatType(tempType);
            info.SetFromName(PlayerInfo.GetInstance().GetName());
            info.SetFromGpId(PlayerInfo.GetInstance().GetGpId());
            info.SetFromIcon(PlayerInfo.GetInstance().GetIcon());
            if (tempType == ChatType.Society)
            {
                info.SetToGpId(GuildManager.GetInstance().GetGuildInfo().GetGuildId());
            }
            info.SetContent(GuildCommonFunc.GetUnBBCodeString(input.value));
            if (tempType == ChatType.PrivateChat)
            {
                if (mTempid != null && mTempName != null)
                {
                    info.SetToName(mTempName);
                    info.SetToGpId(mTempid);
                    mTempChatInfo = info;
                }
                else
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("choose_chat_player"), true);
                    return;
                }
            }
            SendTo(info);
        }
        #endregion

        /// <summary>
        /// Entry point for every refresh: ChatManager's update callback, Init and SendCallBack. It
        /// returns if mBehavior is null and skips while the lists are being rebuilt.
        /// </summary>
        private void UpdateChatListShow()
        {
            if (mBehavior == null)
            {
                return;
            }
            if (!mIsLoadingData)
            {
                UpdateChatItemListData();
                UpdateChatShow();
            }
        }

        /// <summary>
        /// Shows a channel list by reusing rows matched by message ID, recycling pooled rows from
        /// the front, or instantiating mPreChatItem under the table. It waits one frame per
        /// recycled or new row to spread the cost. The lock panel blocks input until the table is
        /// repositioned and the scroll view fades in.
        /// </summary>
        IEnumerator UpdataChatView(List<ChatInfo> chatTList)
        {
            if (!isRefreshing)
            {
                mLockPanel.SetActive(true);
                isRefreshing = true;
                List<ChatInfo> unCreateList = new List<ChatInfo>();
                List<PreChatItemCtr> useList = new List<PreChatItemCtr>();
                // The display limit is 50, or the pool size if the pool is larger; for example, 60
                // pooled rows make the limit 60.
                int showLimit = 50;
                if (mPreitemList.Count > showLimit)
                {
                    showLimit = mPreitemList.Count;
                }
                if (chatTList.Count > showLimit)
                {
                    // Only the last `showLimit` entries are displayed. Example: 70 messages with showLimit =
                    // 50 start at index 20.
                    int curt = chatTList.Count - showLimit;
                    for (int i = curt; i < chatTList.Count; i++)
                    {
                        // A linear search of the pool by ID; a matched row stays shown with its
                        // current data.
                        PreChatItemCtr itemCtr = mPreitemList.Find(g => g.Id == chatTList[i].GetID());
                        if (itemCtr == null)
                        {
                            unCreateList.Add(chatTList[i]);
                        }
                        else
                        {
                            useList.Add(itemCtr);
                            itemCtr.gameObject.SetActive(true);
                            // The matched row leaves the pool, so it cannot be recycled for
                            // another message further down.
                            mPreitemList.Remove(itemCtr);
                        }
                    }

                    yield return 0;
                    for (int i = 0; i < unCreateList.Count; i++)
                    {
                        // Recycling takes index 0; since hidden leftovers sit at the front after
                        // the last refresh, they are reused before shown rows.
                        if (mPreitemList.Count > 0)
                        {
                            mPreitemList[0].gameObject.SetActive(true);
                            mPreitemList[0].RefreshData(unCreateList[i], this);
                            useList.Add(mPreitemList[0]);
                            mPreitemList.RemoveAt(0);
                            yield return 0;
                        }
                        else
                        {
                            GameObject go = GameObject.Instantiate(mPreChatItem);
                            go.SetActive(true);
                            go.transform.SetParent(msgTable.transform);
                            PreChatItemCtr itemCtr = BaseBehavior.GetControllerObj<PreChatItemCtr>(go);
                            itemCtr.RefreshData(unCreateList[i], this);
                            useList.Add(itemCtr);
                            yield return 0;
                        }
                    }
                    // Rows still in the pool matched nothing and were not recycled, so they are
                    // hidden; the rows in use go to the end of the pool.
                    for (int i = 0; i < mPreitemList.Count; i++)
                    {
                        mPreitemList[i].gameObject.SetActive(false);
                    }
                    mPreitemList.AddRange(useList);
                }
                else
                {
                    // Same as the branch above, but over the whole list because it fits within the
                    // limit.
                    for (int i = 0; i < chatTList.Count; i++)
                    {
                        PreChatItemCtr itemCtr = mPreitemList.Find(g => g.Id == chatTList[i].GetID());
                        if (itemCtr == null)
                        {
                            unCreateList.Add(chatTList[i]);
                        }
                        else
                        {
                            useList.Add(itemCtr);
                            itemCtr.gameObject.SetActive(true);
                            mPreitemList.Remove(itemCtr);
                        }
                    }

                    yield return 0;
                    for (int i = 0; i < unCreateList.Count; i++)
                    {
                        if (mPreitemList.Count > 0)
                        {
                            mPreitemList[0].gameObject.SetActive(true);
                            mPreitemList[0].RefreshData(unCreateList[i], this);
                            useList.Add(mPreitemList[0]);
                            mPreitemList.RemoveAt(0);
                            yield return 0;
                        }
                        else
                        {
                            GameObject go = GameObject.Instantiate(mPreChatItem);
                            go.SetActive(true);
                            go.transform.SetParent(msgTable.transform);
                            PreChatItemCtr itemCtr = BaseBehavior.GetControllerObj<PreChatItemCtr>(go);
                            itemCtr.RefreshData(unCreateList[i], this);
                            useList.Add(itemCtr);
                            yield return 0;
                        }
                    }
                    for (int i = 0; i < mPreitemList.Count; i++)
                    {
                        mPreitemList[i].gameObject.SetActive(false);
                    }
                    mPreitemList.AddRange(useList);
                }
                yield return 0;
                // The table is repositioned one frame after the last row is placed, and only then
                // is the lock panel released.
                msgTable.repositionNow = true;
                mLockPanel.SetActive(false);
                isRefreshing = false;
                // Fades the scroll view from 0 to 1 over 0.4 seconds, undoing the zero alpha that
                // ClickSetType sets on a channel switch.
                TweenAlpha ta = BJUtility.AddComponentIfNull<TweenAlpha>(mChatScrView);
                ta.duration = 0.4f;
                ta.from = 0;
                ta.to = 1;
                ta.PlayForward();
            }
        }

        private void UpdateChatShow()
        {
            // Only World, Society and System have lists here; for Cross and PrivateChat, no
            // refresh is started.
            switch (tempType)
            {
                case ChatType.World:
                    mBehavior.StartCoroutine(UpdataChatView(mWorldChatList));
                    break;
                case ChatType.Society:
                    mBehavior.StartCoroutine(UpdataChatView(mGuildChatList));
                    break;
                case ChatType.System:
                    mBehavior.StartCoroutine(UpdataChatView(mSystemChatList));
                    break;
                default:
                    break;
            }
        }

        private UITable GetCurTable()
        {
            return msgTable;
        }

        //设置当前频道信息
        private void UpdateChatItemListData()
        {
            // The flag blocks UpdateChatListShow for the whole rebuild and is cleared at the end.
            mIsLoadingData = true;

            CatchChatItems();
            // Reads ChatManager's unshielded World data, then sorts each entry by its own chat
            // type rather than by the type requested.
            List<ChatInfo> tempList = ChatManager.GetInstance().GetDataWithoutShield(ChatType.World);
            for (int i = 0; i < tempList.Count; i++)
            {
                ChatInfo tempInfo = tempList[i];
                // Entries already placed are skipped, so repeated refreshes add only new messages.
                if (mAllChatList.Contains(tempInfo))
                {
                    continue;
                }
                switch (tempInfo.GetChatType())
                {
                    case ChatType.World:
                        if (!mWorldChatList.Contains(tempInfo))
                        {
                            // On the first call only, a list at 50 drops its oldest entry before
                            // adding; for example, 80 world messages leave the last 50. Later
                            // calls let the lists grow, and UpdataChatView limits what is drawn.
                            if (mIsFirstAddData && mWorldChatList.Count == 50)
                            {
                                mWorldChatList.RemoveAt(0);
                            }
                            mWorldChatList.Add(tempInfo);
                        }
                        if (!mAllChatList.Contains(tempInfo))
                        {
                            mAllChatList.Add(tempInfo);
                        }
                        break;
                    case ChatType.Society:
                        if (!mGuildChatList.Contains(tempInfo))
                        {
                            if (mIsFirstAddData && mGuildChatList.Count == 50)
                            {
                                mGuildChatList.RemoveAt(0);
                            }
                            mGuildChatList.Add(tempInfo);
                        }
                        if (!mAllChatList.Contains(tempInfo))
                        {
                            mAllChatList.Add(tempInfo);
                        }
                        break;
                    case ChatType.System:
                        if (!mSystemChatList.Contains(tempInfo))
                        {
                            if (mIsFirstAddData && mSystemChatList.Count == 50)
                            {
                                mSystemChatList.RemoveAt(0);
                            }
                            mSystemChatList.Add(tempInfo);
                        }
                        if (!mAllChatList.Contains(tempInfo))
                        {
                            mAllChatList.Add(tempInfo);
                        }
                        break;
                    default:
                        // Other types are stored only when the sender id is "10000", and then they
                        // go to the system list; everything else of those types is not kept here.
                        if (tempInfo.GetFromGpId() == "10000")
                        {
                            if (!mSystemChatList.Contains(tempInfo))
                            {
                                if (mIsFirstAddData && mSystemChatList.Count == 50)
                                {
                                    mSystemChatList.RemoveAt(0);
                                }
                                mSystemChatList.Add(tempInfo);
                            }
                            if (!mAllChatList.Contains(tempInfo))
                            {
                                mAllChatList.Add(tempInfo);
                            }
                        }
                        break;
                }
            }
            // Clearing this ends the 50-entry cap for all later calls.
            mIsFirstAddData = false;
            mIsLoadingData = false;
        }



        /// <summary>
        /// Moves the active self and other item controllers under the catch parent, appends them to
        /// the catch lists and empties the active lists.
        /// </summary>
        private void CatchChatItems()
        {
            if (mSelfChatItemList.Count > 0)
            {
                for (int i = 0; i < mSelfChatItemList.Count; i++)
                {
                    mSelfChatItemList[i].ChangeParent(mCatchParent);
                }
                mSelfChatItemCatchList.AddRange(mSelfChatItemList);
            }
            if (mOtherChatItemList.Count > 0)
            {
                for (int i = 0; i < mOtherChatItemList.Count; i++)
                {
                    mOtherChatItemList[i].ChangeParent(mCatchParent);
                }
                mOtherChatItemCatchList.AddRange(mOtherChatItemList);
            }
            mSelfChatItemList.Clear();
            mOtherChatItemList.Clear();
        }

        #region...Update...6.0.0
        /// <summary>
        /// Switches to world and resets the type label and hint; it is reached from the tab click
        /// and from SetChannel with a null object.
        /// </summary>
        public void SetTypeWorld(GameObject go)
        {
            ClickSetType(worldBtn, ChatType.World);
            mChatTypeLab.text = mChatTypeWorldLab.text;
            string content = LanguageManager.GetInstance().GetText("dialog_click_input_content");
            labs[4].label.text = content;
            input.defaultText = content;
        }

        /// <summary>
        /// Switches to private chat; with no target chosen, the hint and a tip ask for one each
        /// time this runs.
        /// </summary>
        public void SetTypePrivate(GameObject go)
        {
            ClickSetType(mPrivateBtn, ChatType.PrivateChat);
            mChatTypeLab.text = mChatTypePrivateLab.text;
            string content;
            if (mTempid == null || mTempName == null)
            {
                content = LanguageManager.GetInstance().GetText("choose_chat_player");
                labs[4].label.text = content;
                input.defaultText = content;
                WeakTipController.Create(LanguageManager.GetInstance().GetText("choose_chat_player"), true);
            }
            else
            {
                content = string.Empty;
                labs[4].label.text = content;
                input.defaultText = content;
            }
        }

        public void SetTypeSociaty(GameObject go)
        {
            // The tip does not stop the switch; sending is refused later in SendSocietyChat.
            if (!GuildManager.GetInstance().HasGuild())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("dialog_has_not_social"), true);
            }
            ClickSetType(sociatyBtn, ChatType.Society);
            mChatTypeLab.text = mChatTypeGuildLab.text;
            string content = LanguageManager.GetInstance().GetText("dialog_click_input_content");
            labs[4].label.text = content;
            input.defaultText = content;
        }

        public void SetTypeSystem(GameObject go)
        {
            ClickSetType(systemBtn, ChatType.System);
        }

        public void SetTypeCross(GameObject go)
        {
            // Below the cross minimum level only a tip appears, and the channel still switches.
            if (HeroManager.GetInstance().GetHeroInfo().GetLevel() < ChatManager.GetInstance().GetChatMinLevelForCross())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("chat_cross_min_level"), true);
            }
            ClickSetType(crossBtn, ChatType.Cross);
        }

        /// <summary>
        /// Does nothing when type is already selected. Otherwise it hides the scroll view by
        /// setting its panel alpha to 0, stores the type and starts a redraw. It then springs the
        /// scroll view to a fixed position and shows the input, send button and bottom bar on every
        /// channel except System.
        /// </summary>
        public void ClickSetType(UIButton btn, ChatType type)
        {
            if (tempType == type)
            {
                return;
            }

            mChatScrView.GetComponent<UIPanel>().alpha = 0;

            tempType = type;
            UpdateChatShow();
            SpringPanel spanel = BJUtility.AddComponentIfNull<SpringPanel>(mChatScrView);
            spanel.target = new Vector3(110, 33, 0);
            spanel.enabled = true;
            if (tempType == ChatType.System)
            {
                input.gameObject.SetActive(false);
                sendBtn.SetActive(false);
                //部分机型关闭聊天后，大菜单点击没有响应，暂时直接禁用
                mBottomObj.SetActive(false);
            }
            else
            {
                input.gameObject.SetActive(true);
                sendBtn.SetActive(true);
                mBottomObj.SetActive(true);
            }
        }
        #endregion

        #region...聊天表情
        public void OnClickInsertButton(GameObject go)
        {
            ChatInsertController.Create();
        }
        #endregion

        public void SendTo(ChatInfo info)
        {
            // SendCallBack handles both the success and failure responses; the message goes as
            // JSON in the chat field.
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_SEND_CHAT, SendCallBack, SendCallBack);
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            cmd.AddField("chat", info.ToJson());

            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// A zero sc clears the input and sets the heartbeat to 1, so Update requests chat again
        /// once that second runs out. Any other sc shows the text for "chat_error_" plus the code,
        /// for example "chat_error_3" for 3, and keeps the input. Currency in every reply is
        /// processed before the list is refreshed.
        /// </summary>
        private void SendCallBack(JsonValue jsonData)
        {
            int sc = jsonData.Get("sc").GetInt();
            if (sc == 0)
            {
                mHeartbeatTimer = 1;
                input.value = string.Empty;
            }
            else
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("chat_error_" + jsonData.Get("sc").GetString()), true);
            }
            RewardManager.GetInstance().ProcessCurrency(jsonData, true, false);
            UpdateChatListShow();
        }
    }
}
