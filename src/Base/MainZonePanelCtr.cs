/*
 * Drives a player-zone panel that shows one player's profile, a paged message board, popularity
 * and flower logs, sharing to chat, and an intimacy-material exchange, all bound to widgets looked
 * up by name through the LSharpBehavior. Create or CreateFlower builds the panel and calls
 * ToZoneByGpId, which either reuses a cached MainZoneConfig or requests one from the server; both
 * paths end in Init, which fills the widgets and switches controls between the player's own zone
 * and someone else's. Most user actions send a SocketNetCommand and update mConfig and the labels
 * in the success callback, with bool flags blocking duplicate in-flight requests. mState selects
 * one of three views (main, popularity log, flower log); the two log views share mPlayerList, a
 * per-zone file cache and a UIMultiEndlessList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Base
{
    public class MainZonePanelCtr
    {
        /// <summary>
        /// Asset name that Create and CreateFlower build the panel's GameObject from.
        /// </summary>
        public const string PATH = "MainZonePanel";
        /// <summary>
        /// Effect prefab names chosen by CreateFlowerEffect; action ids above 3 reuse the third
        /// effect.
        /// </summary>
        public const string FLOWER_EFFECT_1 = "MainZone_flower_effect_1";
        public const string FLOWER_EFFECT_2 = "MainZone_flower_effect_2";
        public const string FLOWER_EFFECT_3 = "MainZone_flower_effect_3";
        /// <summary>
        /// Local position of the flower summary in the main view (state 1); FLOWER_POSITION_1
        /// replaces it in the flower-log view (state 3), where the popularity summary is hidden.
        /// </summary>
        private readonly Vector3 FLOWER_POSITION_0 = new Vector3(449, -38, 0);

        private readonly Vector3 FLOWER_POSITION_1 = new Vector3(17, -38, 0);
    
        /// <summary>
        /// Fixed-caption labels in the order set by the constructor. Index 1 is the title,
        /// formatted per zone in Init. Index 2 is the intimacy caption, which DoSelf shows only for
        /// friends. The rest get their text in RefreshLabel.
        /// </summary>
        private UILabel[] mLabs;
        private UILabel mNameLab;
        private UILabel mLevelValLab;
        private UILabel mBattlePowerValue;
        private UILabel mMateNameLab;
        private UILabel mGuildNameLab;
        private UILabel mHonorNameLab;
        private UILabel mPopularityValLabel;
        private UILabel mFlowerValLabel;
        private UILabel mSayLab;
        private UILabel mChatLab;
        private UILabel mSignLabel;
        private UILabel mIntimacyValue;
        private UILabel mIntimacyMaterial;
        private UILabel mIntimacyMaterialVal;
        private UILabel mIntimacyMaterialBtnLab;
        private GameObject mIntimacyMaterialBtn;


        private GameObject mCloseBtn;
        private GameObject mMateZoneBtn;
        private GameObject mPopularityBtn;
        private GameObject mFlowerBtn;
        private GameObject mExplainBtn;
        private GameObject mSendChatBrn;
        private GameObject mAddFriendBtn;
        private GameObject mPraiseBtn;
        private GameObject mSendFlowerBtn;
        private GameObject mPersonalZoneBtn;
        private GameObject mShareZoneBtn;
        private GameObject mChatControllerBtn;
        private GameObject mReturnBtn;
        private GameObject mCancelAnswerBtn;

        private LSharpBehavior mBehavior;

        private UIComponent mRoot;

        private UIInput mSigntureInput;
        private UIInput mChatInput;
        private GameObject mChatGrid;
        private UIEndlessList mChatEndLessList;

        /// <summary>
        /// Configs already loaded in this panel, keyed by gpid. Revisiting a zone (mate, own zone,
        /// or a player picked from a log list) then calls Init without a network request. Init
        /// keeps the first config stored for a gpid.
        /// </summary>
        private Dictionary<string, MainZoneConfig> mTempConfigs = new Dictionary<string, MainZoneConfig>();


        public MainZoneConfig mConfig;

        private KnapsackIconView mPlayerIcon;
        /// <summary>
        /// Number of chat messages at the last RefreshMsg call.
        /// </summary>
        public int tempCount { get; private set; }

        /// <summary>
        /// Localized reply prefix and title format. RefreshLabel reads them, and SelectOne and Init
        /// use them later.
        /// </summary>
        private string mSayString;
        private string mTitleString;

        /// <summary>
        /// Cleared while a zone request is in flight. ToZoneByGpId ignores uncached ids until
        /// FailGoTo or SuccessGoToZone sets it again.
        /// </summary>
        private bool isCanGo = true;
        /// <summary>
        /// While true, RefreshMsg initializes the chat list with the item template; otherwise it
        /// only repositions the list to the new count.
        /// </summary>
        private bool isFirst = true;

        private GameObject mBtns;

        private GameObject mPopularityObj;
        private GameObject mFlowerObj;
        private GameObject mMsgObj;
        private GameObject mShowPlayerObj;

        /// <summary>
        /// Item template for the log list being shown: mPreAllItem in the popularity view or
        /// mPreFlowerItem in the flower view.
        /// </summary>
        private GameObject mTempItem;
        private GameObject mPreFlowerItem;
        private GameObject mPreAllItem;
        private GameObject mRightObj;
        private GameObject mFlowerPanelObj;
        private GameObject mMaterialObj;

        private UISprite mChatBackground;

        /// <summary>
        /// Log entries for the popularity or flower view, newest first. A new list replaces it
        /// whenever a log view is requested. The file cache fills it first, then the server reply,
        /// and SuccessRequest caps it at 50 entries.
        /// </summary>
        private List<ShowPlayer> mPlayerList = new List<ShowPlayer>();
        /// <summary>
        /// Friend info for each zone loaded from the server, keyed by gpid and overwritten on every
        /// load.
        /// </summary>
        public Dictionary<string, FriendInfo> mTempInfos = new Dictionary<string, FriendInfo>();

        /// <summary>
        /// 1 is the main view, 2 the popularity log and 3 the flower log; ShowState does nothing
        /// for any other value.
        /// </summary>
        private int mState = 1;

        /// <summary>
        /// Paging guard, false while a SendRequestMsg request is waiting for its reply.
        /// </summary>
        private bool isCanAdd = true;

        /// <summary>
        /// Chat item template that RefreshMsg hands to the chat UIEndlessList.
        /// </summary>
        public GameObject preBuildItem { get; private set; }

        private UIMultiEndlessList mTempMultiEndless;
    
        /// <summary>
        /// Message the user is replying to. Null means the next post is sent without a toGpId.
        /// </summary>
        private MessageInfo mToMsgInfo;

        /// <summary>
        /// Guard for SendTo. It stays false until SendCallBack runs, which handles both success and
        /// failure.
        /// </summary>
        private bool isCanSend = true;

        private FlowerObjController mFlowerCtr;

        /// <summary>
        /// The own player's exchangeable intimacy material. RequestIntimacy sets it, and each
        /// successful exchange lowers it locally.
        /// </summary>
        private int mIntimacyMaterialNum;

        /// <summary>
        /// Count of loaded message-board entries. It is the offset of the next page and part of the
        /// check for whether more pages exist.
        /// </summary>
        private int mMsgCount;

        /// <summary>
        /// Set by CreateFlower so that the next Init opens the flower-sending panel once and then
        /// clears the flag.
        /// </summary>
        private bool isGoFlower;

        /// <summary>
        /// Returns null and creates nothing when a navigation config exists for this panel and its
        /// guide condition is not met. Otherwise it builds the panel and starts loading the zone
        /// for gpId.
        /// </summary>
        public static MainZonePanelCtr Create(string gpId)
        {
            //引导不满足条件退出
            NavigationStepData navCfg = NavigationDataManager.instance.GetNavPathConfig(NavigationId.MainZonePanel);
            if (navCfg != null && GuideCondition.IsFulfil(navCfg.conditionConfig, true) == false)  
            {
                return null;
            }

            var go = AssetBundleLoad.Instance.CreateGameObject(PATH);
            MainZonePanelCtr panel = go.GetControllerObj<MainZonePanelCtr>();
            // ToZoneByGpId may only send a request; in that case the widgets are filled later,
            // when SuccessGoToZone calls Init.
            panel.ToZoneByGpId(gpId);
            return panel;
        }
        /// <summary>
        /// Same guard and loading as Create, but the zone opens with the flower-sending panel
        /// shown.
        /// </summary>
        public static MainZonePanelCtr CreateFlower(string gpId)
        {
            //引导不满足条件退出
            NavigationStepData navCfg = NavigationDataManager.instance.GetNavPathConfig(NavigationId.MainZonePanel);
            if (navCfg != null && GuideCondition.IsFulfil(navCfg.conditionConfig, true) == false)
            {
                return null;
            }

            var go = AssetBundleLoad.Instance.CreateGameObject(PATH);
            MainZonePanelCtr panel = go.GetControllerObj<MainZonePanelCtr>();
            panel.ToZoneByGpId(gpId);
            // The flag is set after ToZoneByGpId returns, so it acts in the Init run by the server
            // reply. If Init already ran from a cached config, the flag waits for the next Init.
            panel.isGoFlower = true;
            return panel;
        }
        /// <summary>
        /// Resolves every widget by its object name on the behavior's GameObject, so these names
        /// must match the prefab. It then hides the log templates, wires the click handlers and
        /// fills the localized captions.
        /// </summary>
        public MainZonePanelCtr(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mLabs = new UILabel[17];
            mLabs[0] = mBehavior.GetLabel("ChatControllerBtnLabel");
            mLabs[1] = mBehavior.GetLabel("MainZoneTitleLab");
            mLabs[2] = mBehavior.GetLabel("IntimacyLab");
            mLabs[3] = mBehavior.GetLabel("LevelLabel");
            mLabs[4] = mBehavior.GetLabel("BattlePowerLabel");
            mLabs[5] = mBehavior.GetLabel("MateLabel");
            mLabs[6] = mBehavior.GetLabel("GuildLabel");
            mLabs[7] = mBehavior.GetLabel("HonorLab");
            mLabs[8] = mBehavior.GetLabel("PopularityLab");
            mLabs[9] = mBehavior.GetLabel("FlowerLab");
            mLabs[10] = mBehavior.GetLabel("SendBtnLabel");
            mLabs[11] = mBehavior.GetLabel("AddFriendLabel");
            mLabs[12] = mBehavior.GetLabel("PraiseBtnLabel");
            mLabs[13] = mBehavior.GetLabel("SendFlowerBtnLabel");
            mLabs[14] = mBehavior.GetLabel("PersonalZoneBtnLabel");
            mLabs[15] = mBehavior.GetLabel("ShareZoneBtnLabel");
            mLabs[16] = mBehavior.GetLabel("returnBtnLab");
            mNameLab = mBehavior.GetLabel("PlayerNameLab");
            mIntimacyMaterial = mBehavior.GetLabel("intimacyMaterial");
            mIntimacyMaterialVal = mBehavior.GetLabel("intimacyMaterialVal");
            mIntimacyMaterialBtnLab = mBehavior.GetLabel("intimacyMaterialBtnLab");
            mIntimacyValue = mBehavior.GetLabel("IntimacyValue");
            mLevelValLab = mBehavior.GetLabel("LevelValueLabel");
            mBattlePowerValue = mBehavior.GetLabel("BattlePowerValueLabel");
            mMateNameLab = mBehavior.GetLabel("MateNameLabel");
            mGuildNameLab = mBehavior.GetLabel("GuildNameLabel");
            mHonorNameLab = mBehavior.GetLabel("HonorNameLab");
            mPopularityValLabel = mBehavior.GetLabel("PopularityValLabel");
            mFlowerValLabel = mBehavior.GetLabel("FlowerValLabel");
            mSayLab = mBehavior.GetLabel("SayLab");
            mChatLab = mBehavior.GetLabel("ChatLab");
            mSignLabel = mBehavior.GetLabel("SignLabel");

            mMaterialObj = mBehavior.GetCtrl("material");

            mCloseBtn = mBehavior.GetCtrl("CloseBtn");
            mMateZoneBtn = mBehavior.GetCtrl("MateZoneBtn");
            mPopularityBtn = mBehavior.GetCtrl("PopularityBtn");
            mFlowerBtn = mBehavior.GetCtrl("FlowerBtn");
            mExplainBtn = mBehavior.GetCtrl("ExplainBtn");
            mSendChatBrn = mBehavior.GetCtrl("SendChatBrn");
            mAddFriendBtn = mBehavior.GetCtrl("AddFriendBtn");
            mPraiseBtn = mBehavior.GetCtrl("PraiseBtn");
            mSendFlowerBtn = mBehavior.GetCtrl("SendFlowerBtn");
            mPersonalZoneBtn = mBehavior.GetCtrl("PersonalZoneBtn");
            mShareZoneBtn = mBehavior.GetCtrl("ShareZoneBtn");
            mChatControllerBtn = mBehavior.GetCtrl("ChatControllerBtn");
            mReturnBtn = mBehavior.GetCtrl("ReturnBtn");
            mCancelAnswerBtn = mBehavior.GetCtrl("CancelAnswerBtn");
            mChatGrid = mBehavior.GetCtrl("CancelAnswerBtn");
            mBtns = mBehavior.GetCtrl("Btns");
            mIntimacyMaterialBtn = mBehavior.GetCtrl("intimacyMaterialBtn");

            mMsgObj = mBehavior.GetCtrl("MsgObj");
            mPopularityObj = mBehavior.GetCtrl("Popularity");
            mFlowerObj = mBehavior.GetCtrl("Flower");
            preBuildItem = mBehavior.GetCtrl("MsgItem");
            mShowPlayerObj = mBehavior.GetCtrl("ShowPlayersPanel");
            mChatBackground = mBehavior.GetSprite("ChatBackground");
            mRightObj = mBehavior.GetCtrl("RightObj");
            mFlowerPanelObj = mBehavior.GetCtrl("FlowerPanelObj");

            mSigntureInput = mBehavior.GetCtrl("SignInput").GetComponent<UIInput>();
            mChatInput = mBehavior.GetCtrl("ChatInput").GetComponent<UIInput>();
            mChatEndLessList = mBehavior.GetCtrl("ChatEndLessList").GetComponent<UIEndlessList>();
        
            mPreAllItem = mBehavior.GetCtrl("all_item_go");
            mPreFlowerItem = mBehavior.GetCtrl("flower_item_go");

            mPlayerIcon = mBehavior.GetCtrl("PlayerIcon").GetComponent<KnapsackIconView>();

            // Flower-sending sub-controller that lives under FlowerPanelObj. OnSendFlowerBtn hands
            // it this panel.
            mFlowerCtr = mFlowerPanelObj.GetControllerObj<FlowerObjController>();
        
            // The two log-item templates stay hidden; they are only handed to the multi endless
            // list through mTempItem.
            mPreAllItem.SetActive(false);
            mPreFlowerItem.SetActive(false);
            AddListener();
            // RefreshLabel fills mTitleString and mSayString, which Init and SelectOne format into
            // labels, so it has to run here before any Init.
            RefreshLabel();
        }
        /// <summary>
        /// Assigning onClick replaces any earlier handler on each object. The cancel-answer button
        /// clears the reply target through SelectOne(null).
        /// </summary>
        private void AddListener()
        {
            UIEventListener.Get(mCloseBtn).onClick = OnClose;
            UIEventListener.Get(mMateZoneBtn).onClick = OnMateZoneBtn;
            UIEventListener.Get(mPopularityBtn).onClick = OnPopularityBtn;
            UIEventListener.Get(mFlowerBtn).onClick = OnFlowerBtn;
            UIEventListener.Get(mExplainBtn).onClick = OnExpainBtn;
            UIEventListener.Get(mSendChatBrn).onClick = OnSendChatBrn;
            UIEventListener.Get(mAddFriendBtn).onClick = OnAddFriendBtn;
            UIEventListener.Get(mPraiseBtn).onClick = OnPraiseBtn;
            UIEventListener.Get(mSendFlowerBtn).onClick = OnSendFlowerBtn;
            UIEventListener.Get(mPersonalZoneBtn).onClick = OnPersonalZoneBtn;
            UIEventListener.Get(mShareZoneBtn).onClick = OnShareZoneBtn;
            UIEventListener.Get(mChatControllerBtn).onClick = OnChatControllerBtn;
            UIEventListener.Get(mReturnBtn).onClick = OnReturn;
            UIEventListener.Get(mIntimacyMaterialBtn).onClick = OnExchange;
            UIEventListener.Get(mCancelAnswerBtn).onClick = (o) =>
                {
                    SelectOne(null);
                };
        }
        private void RefreshLabel()
        {
            mIntimacyMaterial.text = LanguageManager.GetInstance().GetText("intimacyMaterial");
            mTitleString = LanguageManager.GetInstance().GetText("MainZoneTitleLab");
            mLabs[0].text = LanguageManager.GetInstance().GetText("ChatControllerBtnLabel");
            mLabs[2].text = LanguageManager.GetInstance().GetText("IntimacyLab");
            // Labels 3 to 7 get a full-width colon after the localized caption, because their
            // values sit in separate labels.
            mLabs[3].text = LanguageManager.GetInstance().GetText("hero_info_panel_grade") + "：";
            mLabs[4].text = LanguageManager.GetInstance().GetText("hero_info_panel_fighting") + "：";
            mLabs[5].text = LanguageManager.GetInstance().GetText("MateLabel") + "：";
            mLabs[6].text = LanguageManager.GetInstance().GetText("dialog_label_chat_type_2") + "：";
            mLabs[7].text = LanguageManager.GetInstance().GetText("HeroTitlePanelTitleLab") + "：";
            mLabs[8].text = LanguageManager.GetInstance().GetText("PopularityLab");
            mLabs[9].text = LanguageManager.GetInstance().GetText("FlowerLab");
            mLabs[10].text = LanguageManager.GetInstance().GetText("dialog_button_send_msg");
            mLabs[11].text = LanguageManager.GetInstance().GetText("detail_add_friend_button");
            mLabs[12].text = LanguageManager.GetInstance().GetText("PraiseBtnLabel");
            mLabs[13].text = LanguageManager.GetInstance().GetText("SendFlowerBtnLabel");
            mLabs[14].text = LanguageManager.GetInstance().GetText("PersonalZoneBtnLabel");
            mLabs[15].text = LanguageManager.GetInstance().GetText("ShareZoneBtnLabel");
            mLabs[16].text = LanguageManager.GetInstance().GetText("basic_return");
            mSignLabel.text = LanguageManager.GetInstance().GetText("arena_signature_label");
            mChatLab.text = LanguageManager.GetInstance().GetText("message_content_input_text");
            mSayString = LanguageManager.GetInstance().GetText("mail_for_reply_btn");

            mIntimacyMaterialBtnLab.text = LanguageManager.GetInstance().GetText("intimacyMaterialBtnLab");

        }
        /// <summary>
        /// Applies one zone config to the whole panel. The cached path and SuccessGoToZone both
        /// call it, so it also resets per-zone state: reply target, message-control mode, view
        /// state and the right-hand panel.
        /// </summary>
        public void Init(MainZoneConfig config)
        {
            mConfig = config;
            mPlayerIcon.Refresh(mConfig.GetIcon(), 0, true);
            mLabs[1].text = string.Format(mTitleString, mConfig.GetName());

            mIntimacyValue.text = mConfig.Intimacy.ToString();

            // These are reset before SelectOne and the chat rebuild, so items bound in RefreshMsg
            // see message-control mode switched off.
            mToMsgInfo = null;
            isMsgCtr = false;
            SelectOne(null);
            mState = 1;
            // Own zone only. One frame later, Wait requests the flower logs, and the reply can
            // play a flower effect.
            if (mConfig.GetIsSelf())
            {
                mBehavior.StartCoroutine(Wait());
            }
            ShowRight(true);
            ShowState();
            // Caches the config by gpid for later ToZoneByGpId calls; an entry that already exists
            // is not replaced.
            if (!mTempConfigs.ContainsKey(mConfig.GetGpid()))
            {
                mTempConfigs[mConfig.GetGpid()] = mConfig;
            }
            DoSelf(mConfig.GetIsSelf());

            mSigntureInput.value = mConfig.GetSignture();
            mBattlePowerValue.text = mConfig.GetBattlePower().ToString();
            mNameLab.text = mConfig.GetName();
            mLevelValLab.text = mConfig.GetLevel().ToString();
            mMateNameLab.text = mConfig.GetMateName();
            // Without a mate gpid, the mate zone button is hidden and the mate name shows the
            // localized none text.
            mMateZoneBtn.SetActive(!string.IsNullOrEmpty(mConfig.GetMateGpid()));
            if (string.IsNullOrEmpty(mConfig.GetMateGpid()))
            {
                mMateNameLab.text = LanguageManager.GetInstance().GetText("none_desc");
            }

            mGuildNameLab.text = mConfig.GetGuildName();
            mHonorNameLab.text = mConfig.GetHonorName();
            mPopularityValLabel.text = mConfig.MPopularityValue.ToString();
            mFlowerValLabel.text = mConfig.FlowerValue.ToString();

            // This count is the offset for the first SendRequestMsg and is compared with
            // mAddMsgCount in OnInitItem.
            mMsgCount = mConfig.GetChatInfo().Count;
            RefreshMsg();

            InitIntmacyMaterial();

            // One-shot flag from CreateFlower. It is cleared before the call, so the flower panel
            // opens only once per CreateFlower.
            if (isGoFlower)
            {
                isGoFlower = false;
                OnSendFlowerBtn(null);
            }
        }
        /// <summary>
        /// Switches controls between owner and visitor. Only the owner gets the signature collider
        /// (so the input can be edited), sharing and message control. Visitors get the
        /// personal-zone, send-flower and praise buttons. The gpid must parse as an int, or
        /// int.Parse throws.
        /// </summary>
        private void DoSelf(bool isSelf)
        {
            mSigntureInput.GetComponent<BoxCollider>().enabled = isSelf;
            mPersonalZoneBtn.SetActive(!isSelf);
            mSendFlowerBtn.SetActive(!isSelf);
            mPraiseBtn.SetActive(!isSelf);
            mShareZoneBtn.SetActive(isSelf);
            mChatControllerBtn.SetActive(isSelf);

            // A new signature-watching coroutine starts on every Init. It ends on its next frame
            // when the current zone is not the player's own.
            mBehavior.StartCoroutine(DoUpdata());

            // For a friend, the add-friend button is hidden and the intimacy caption is shown.
            // Otherwise add-friend is shown only to visitors and the intimacy caption is hidden.
            if (FriendManager.GetInstance().IsFrienByGpid(int.Parse(mConfig.GetGpid())))
            {
                mAddFriendBtn.SetActive(false);
                mLabs[2].gameObject.SetActive(true);
            }
            else
            {
                mAddFriendBtn.SetActive(!isSelf);
                mLabs[2].gameObject.SetActive(false);
            }

            // The grid is repositioned after the visibility changes so the remaining buttons close
            // up.
            mBtns.GetComponent<UIGrid>().Reposition();
        }
        /// <summary>
        /// Uses the current message count: the list is initialized from preBuildItem while isFirst
        /// holds; otherwise it is only repositioned, for example after SuccessSendChat inserts a
        /// message.
        /// </summary>
        private void RefreshMsg()
        {
            tempCount = mConfig.GetChatInfo().Count;

            if (isFirst)
            {
                mChatEndLessList.Init(OnInitItem, tempCount, preBuildItem);
            }
            else
            {
                mChatEndLessList.Reposition(tempCount);
            }
        }
        /// <summary>
        /// Log views hide the message board, explain button and button bar. State 2 also hides the
        /// popularity button and state 3 the flower button; state 1 turns both back on, so
        /// returning from either log view restores them.
        /// </summary>
        private void ShowState()
        {
            switch (mState)
            {
                case 1:
                    mPopularityObj.SetActive(true);
                    mFlowerObj.SetActive(true);
                    mFlowerObj.transform.localPosition = FLOWER_POSITION_0;
                    mExplainBtn.SetActive(true);
                    mMsgObj.SetActive(true);
                    mShowPlayerObj.SetActive(false);
                    mBtns.SetActive(true);

                    mPopularityBtn.SetActive(true);
                    mFlowerBtn.SetActive(true);
                    break;
                case 2:
                    mPopularityObj.SetActive(true);
                    mFlowerObj.SetActive(false);
                    mExplainBtn.SetActive(false);
                    mMsgObj.SetActive(false);
                    mShowPlayerObj.SetActive(true);
                    mBtns.SetActive(false);

                    mPopularityBtn.SetActive(false);
                    break;
                case 3:
                    mPopularityObj.SetActive(false);
                    mFlowerObj.SetActive(true);
                    mFlowerObj.transform.localPosition = FLOWER_POSITION_1;
                    mExplainBtn.SetActive(false);
                    mMsgObj.SetActive(false);
                    mShowPlayerObj.SetActive(true);
                    mBtns.SetActive(false);

                    mFlowerBtn.SetActive(false);
                    break;
            }
        }
        /// <summary>
        /// Endless-list callback that binds one chat item. Indices at or past the number of loaded
        /// messages hide the item. Each item receives UpdataList, SelectOne, the current isMsgCtr
        /// and this panel.
        /// </summary>
        private void OnInitItem(GameObject itemObj, int realIndex)
        {
            MainZoneChatItemCtr ctr = itemObj.GetControllerObj<MainZoneChatItemCtr>();
            if (realIndex < mConfig.GetChatInfo().Count)
            {
                if (!itemObj.activeSelf)
                {
                    itemObj.SetActive(true);
                }
                ctr.Init(mConfig.GetChatInfo()[realIndex], UpdataList, SelectOne, isMsgCtr, this);
                // Paging starts when the last loaded message is bound.
                if (realIndex + 1 == mConfig.GetChatInfo().Count)
                {
                    // A further page is requested only if every page loaded so far was full. For
                    // example, if mAddMsgCount is 1 and 20 messages are loaded, 20 / 20 = 1 and a
                    // request goes out. If that page brings 15 more, the count is 35 and
                    // mAddMsgCount becomes 2. Then 35 / 20 = 1 no longer matches, so paging stops.
                    if (mMsgCount / 20 == mConfig.mAddMsgCount)
                    {
                        SendRequestMsg();
                    }

                }
            }
            else
            {
                itemObj.SetActive(false);
            }

        }
        /// <summary>
        /// Asks for the next 20 board entries starting at offset mMsgCount. Because of isCanAdd,
        /// binding the last item again while the request is out sends nothing more.
        /// </summary>
        private void SendRequestMsg()
        {
            if (isCanAdd)
            {
                isCanAdd = false;
                SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.LOAD_MESSAGE_BOARD_NEWS, SuccessAddMsg, FailAddMsg);
                netCommand.AddField("targetGpId", mConfig.GetGpid());
                netCommand.AddField("mbIndex", mMsgCount);
                netCommand.AddField("mbPageSize", 20);
                SocketManager.GetInstance().Send(netCommand);
            }

        }

        private void FailAddMsg(JsonValue json)
        {
            isCanAdd = true;
        }
        /// <summary>
        /// Appends the page after the messages already loaded, refreshes the count, and increments
        /// mAddMsgCount so the paging check in OnInitItem works on the new page. The list's real
        /// count is updated before UpdateItem rebinds the visible items.
        /// </summary>
        private void SuccessAddMsg(JsonValue json)
        {
            var messageList = json.Get("messageList");
            for (int i = 0; i < messageList.GetLength(); i++)
            {
                MessageInfo info = new MessageInfo();
                info.Init(messageList.Get(i));
                mConfig.GetChatInfo().Add(info);
            }
            mMsgCount = mConfig.GetChatInfo().Count;
            mConfig.mAddMsgCount += 1;
            mChatEndLessList.SetRealCount(mMsgCount);
            mChatEndLessList.UpdateItem();

            isCanAdd = true;
        }
        private ChatInfo mTempChatInfo;
        /// <summary>
        /// Sets or clears the reply target and resizes the chat input around the cancel-answer
        /// button.
        /// </summary>
        private void SelectOne(MessageInfo info)
        {
            mToMsgInfo = info;
            if (mToMsgInfo == null)
            {
                mCancelAnswerBtn.SetActive(false);
                // With no reply target, the input and its background take the full 731 width; a
                // reply shrinks both to 638, leaving 93 for the cancel button.
                mChatBackground.width = 731;
                mChatInput.GetComponent<UIWidget>().width = 731;
                mSayLab.text = string.Empty;
            }
            else
            {
                mCancelAnswerBtn.SetActive(true);
                mChatBackground.width = 638;
                mChatInput.GetComponent<UIWidget>().width = 638;
                // NGUI color markup: the localized reply prefix in one color, then the author's
                // name and a colon in another.
                mSayLab.text = string.Format("[3AF1F7FF]{0}[-]  [e1e5f0ff]{1}[-]",mSayString,(mToMsgInfo.GetFromName() +":"));
            }
        }
        /// <summary>
        /// Callback given to chat items. It removes the passed message from the config's list if
        /// present, then resets the list count and rebinds the visible items; with no argument it
        /// only refreshes.
        /// </summary>
        public void UpdataList(MessageInfo info = null)
        {
            if (info != null)
            {
                if (mConfig.GetChatInfo().Contains(info))
                {
                    mConfig.GetChatInfo().Remove(info);
                }
            }
            mChatEndLessList.SetRealCount(mConfig.GetChatInfo().Count);
            mChatEndLessList.UpdateItem();
        }

        /// <summary>
        /// Opens another zone in this same panel. A cached config is applied at once; otherwise the
        /// zone is requested together with the first 20 board entries (index 0).
        /// </summary>
        public void ToZoneByGpId(string gpid)
        {
            if (mTempConfigs.ContainsKey(gpid))
            {
                Init(mTempConfigs[gpid]);
            }
            else
            {
                if (isCanGo)
                {
                    isCanGo = false;
                    SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.SHOW_PLAYER_EVENT_ID, SuccessGoToZone, FailGoTo);
                    netCommand.AddField("targetGpId", gpid);
                    netCommand.AddField("mbIndex", 0);
                    netCommand.AddField("mbPageSize", 20);
                    SocketManager.GetInstance().Send(netCommand);
                }
            }
        }

        private void FailGoTo(JsonValue json)
        {
            isCanGo = true;
        }
        /// <summary>
        /// Clears the guard first, then builds the config from the reply. Init then fills the panel
        /// and caches the config.
        /// </summary>
        private void SuccessGoToZone(JsonValue json)
        {
            isCanGo = true;

            var config = new MainZoneConfig(json);
            Init(config);

            // The target's friend info comes from "targetInfo" in the same reply.
            var friendInfo = new FriendInfo(json.Get("targetInfo"));
            mTempInfos[config.GetGpid()] = friendInfo; ;
        }

        /// <summary>
        /// Back to the main view from either log view.
        /// </summary>
        private void OnReturn(GameObject go)
        {
            mState = 1;
            ShowState();
        }

        /// <summary>
        /// The mate's zone opens in this panel through the same cache-or-request path.
        /// </summary>
        private void OnMateZoneBtn(GameObject go)
        {
            if (string.IsNullOrEmpty(mConfig.GetMateGpid()))
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("you_have_not_mate"), true);
                return;
            }
            ToZoneByGpId(mConfig.GetMateGpid());
        }
        /// <summary>
        /// Message-control mode on the own zone. Each chat item reads it when bound, and
        /// OnSendChatBrn refuses to post while it is on.
        /// </summary>
        private bool isMsgCtr = false;
        /// <summary>
        /// On the own zone, toggles the mode and swaps the button caption; on another zone, forces
        /// it off. Either way UpdateItem rebinds the visible items so they pick up the mode.
        /// </summary>
        private void OnChatControllerBtn(GameObject go)
        {
            if (mConfig.GetIsSelf())
            {
                isMsgCtr = !isMsgCtr;
                if (!isMsgCtr)
                {
                    mLabs[0].text = LanguageManager.GetInstance().GetText("ChatControllerBtnLabel");
                }
                else
                {
                    mLabs[0].text = LanguageManager.GetInstance().GetText("QuitChatControllerBtnLabel");
                }
                mChatEndLessList.UpdateItem();
            }
            else
            {
                isMsgCtr = false;
                mChatEndLessList.UpdateItem();
            }
        }

        /// <summary>
        /// Members of a guild choose world or guild chat in a confirm dialog; anyone else shares to
        /// world chat directly.
        /// </summary>
        private void OnShareZoneBtn(GameObject go)
        {
            //世界 or 公会
            if (GuildManager.GetInstance().GetIsInGuild())
            {
                TalraTo.ConfirmDlg.CreateConfirm(this.SendWorld,
                                                    this.SendGuild,
                                                    LanguageManager.GetInstance().GetText("select_send_chat_type"),
                                                    LanguageManager.GetInstance().GetText("main_share_tip"),
                                                    LanguageManager.GetInstance().GetText("main_share_world_lab"),
                                                    LanguageManager.GetInstance().GetText("main_share_guild_lab"))
                                                    .SetCloseBtnType(2);
            }
            else
            {
                ShareContent(ChatType.World);
            }
        }

        public void SendWorld(GameObject go)
        {
            ShareContent(ChatType.World);
        }

        public void SendGuild(GameObject go)
        {
            ShareContent(ChatType.Society);
        }

        /// <summary>
        /// Posts a zone-share message to world or guild chat. Nothing is sent before GameManager's
        /// mMsgCanSenTime, which SendCallBack pushes forward after each successful share.
        /// </summary>
        public void ShareContent(ChatType tempType)
        {
            if (GameManager.GetInstance().GetCurrentTime() < GameManager.GetInstance().mMsgCanSenTime)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("zone_can_send_msg_time_tip"), true);
                return;
            }

            ChatInfo info = new ChatInfo();
            info.SetTime(GameManager.GetInstance().GetCurrentTime());
            info.SetChatType(tempType);
            info.SetFromName(PlayerInfo.GetInstance().GetName());
            info.SetFromGpId(PlayerInfo.GetInstance().GetGpId());
            info.SetFromIcon(PlayerInfo.GetInstance().GetIcon());

            // A guild share is addressed to the player's guild id; a world share has no target id.
            if (tempType == ChatType.Society)
            {
                info.SetToGpId(GuildManager.GetInstance().GetGuildInfo().GetGuildId());
            }


            // The chat content is a serialized JSON object whose only key "t" holds
            // SendType.ChatTypeZone.
            JsonValue json = new JsonValue();
            json.Add("t", (int)SendType.ChatTypeZone);
            info.SetContent(JsonUtility.ToString(json));

            SendTo(info);

        }

        /// <summary>
        /// Sends a chat message; the call is ignored while a previous send is still waiting for
        /// SendCallBack.
        /// </summary>
        public void SendTo(ChatInfo info)
        {
            if (!isCanSend)
            {
                return;
            }
            else
            {
                isCanSend = false;
                mTempChatInfo = info;
                SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_SEND_CHAT,
                    SendCallBack, SendCallBack);
                netCommand.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
                netCommand.AddField("chat", info.ToJson());
                SocketManager.GetInstance().Send(netCommand);
            }
        }
        /// <summary>
        /// The command is built with this method for both the success and the failure route, so the
        /// result is read from the "sc" status code.
        /// </summary>
        void SendCallBack(JsonValue jsonData)
        {
            int statusCode = jsonData.Get("sc").GetInt();
            if (statusCode == NetStatusCode.SUCCESS)
            {
                //分享消息发送时间延迟
                GameManager.GetInstance().mMsgCanSenTime = GameManager.GetInstance().GetCurrentTime() + 60;

                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("share_over_tip"), true);

            }
            else
            {
                // Failures map to a localized key built from the code, for example sc 8000 gives
                // "chat_error_8000".
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("chat_error_" + jsonData.Get("sc").GetString()), true);
            }

            // Reset on both outcomes so the next share can be sent.
            isCanSend = true;
        }

        /// <summary>
        /// Returns to the player's own zone, from the cache if present, else through a server
        /// request.
        /// </summary>
        private void OnPersonalZoneBtn(GameObject go)
        {
            if (mTempConfigs.ContainsKey(PlayerInfo.GetInstance().GetGpId()))
            {
                Init(mTempConfigs[PlayerInfo.GetInstance().GetGpId()]);
            }
            else
            {
                ToZoneByGpId(PlayerInfo.GetInstance().GetGpId());
            }
        }

        /// <summary>
        /// Ignored on the own zone. Otherwise ShowRight(false) swaps the right-hand panel for the
        /// flower panel, and the flower controller gets this panel to work with.
        /// </summary>
        private void OnSendFlowerBtn(GameObject go)
        {
            if (PlayerInfo.GetInstance().GetGpId() == mConfig.GetGpid())
                return;
            ShowRight(false);
            mFlowerCtr.Init(this);
        }

        /// <summary>
        /// Blocked on the own zone. MHasPraise must be true (a praise is still available),
        /// otherwise a tip is shown; OnPraiseSuccess clears it. No failure callback is passed with
        /// the command.
        /// </summary>
        private void OnPraiseBtn(GameObject go)
        {
            if (!CanDoThisFuction())
            {
                return;
            }
            if (!mConfig.MHasPraise)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("player_info_has_praise_tip"), true);
                return;
            }
            SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_PRAISE_PLAYER, OnPraiseSuccess);
            netCommand.AddField("targetGpId", mConfig.GetGpid());
            SocketManager.GetInstance().Send(netCommand);

        }

        /// <summary>
        /// Already-friends get a tip; otherwise FriendAddPanelController handles the request, with
        /// this panel's tip on success and FriendManager's handler on failure.
        /// </summary>
        private void OnAddFriendBtn(GameObject go)
        {
            //如果是好友
            if (FriendManager.GetInstance().IsFrienByGpid(int.Parse(mConfig.GetGpid())))
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("has_been_friend"), true);
                return;
            }

            FriendAddPanelController.Create(OnAddFriendSuccess,
                                            FriendManager.GetInstance().OnAddFriendFail,
                                            mConfig.GetGpid());
        }

        private void OnAddFriendSuccess(JsonValue json)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_send_add_request.ToString()), true);
        }

        private void OnExpainBtn(GameObject go)
        {
            string title = LanguageManager.GetInstance().GetText("main_zone_explain_title");
            string content = LanguageManager.GetInstance().GetText("main_zone_explain_content");
            ArenaExplainController.Create(title, content);
        }

        /// <summary>
        /// Posts the input text to the zone's message board. Empty input is ignored, posting is
        /// refused during message-control mode, and a visitor must be a friend of the zone owner.
        /// </summary>
        private void OnSendChatBrn(GameObject go)
        {
            if (string.IsNullOrEmpty(mChatInput.value)) return;
            if (isMsgCtr)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("please_quit_msg_controller"), true);
                return;
            }
            if (!mConfig.GetIsSelf() && !FriendManager.GetInstance().IsFrienByGpid(int.Parse(mConfig.GetGpid())))
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("cant_send_mail_to_stranger"), true);
                return;
            }
            SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ADD_MESSAGE_BOARD_NEWS, SuccessSendChat, FailSendChat);
            netCommand.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            netCommand.AddField("content", mChatInput.value);
            netCommand.AddField("targetGpId", mConfig.GetGpid());
            // A reply is addressed to the author of the selected message.
            if (mToMsgInfo != null)
            {
                netCommand.AddField("toGpId", mToMsgInfo.GetFromId());
            }
            SocketManager.GetInstance().Send(netCommand);
        }
        /// <summary>
        /// When the reply's "isCanAdd" is 1, the zone-action rewards at index 4 are added to the
        /// counters and labels. A local MessageInfo is then built with the same field names as
        /// server entries, with "to" fields only for replies. The content is read from the input at
        /// reply time, so it must not change while the request is out.
        /// </summary>
        private void SuccessSendChat(JsonValue json)
        {
            if (json.Get("isCanAdd").GetInt() == 1)
            {
                mConfig.MPopularityValue += WarehouseManager.GetInstance().GetZoneActions()[4].popularity;
                mConfig.Intimacy += WarehouseManager.GetInstance().GetZoneActions()[4].intimacy;
                mConfig.FlowerValue += WarehouseManager.GetInstance().GetZoneActions()[4].flower;
                mIntimacyValue.text = mConfig.Intimacy.ToString();
                mFlowerValLabel.text = mConfig.FlowerValue.ToString();
                mPopularityValLabel.text = mConfig.MPopularityValue.ToString();
            }
            bool isToServer = mToMsgInfo == null;

            MessageInfo info = new MessageInfo();
            JsonValue jsonTemp = new JsonValue();
            jsonTemp.Add("id_", json.Get("id"));
            jsonTemp.Add("owner_gp_id_", mConfig.GetGpid());
            jsonTemp.Add("from_gp_id_", PlayerInfo.GetInstance().GetGpId());
            jsonTemp.Add("from_name_", PlayerInfo.GetInstance().GetName());
            jsonTemp.Add("from_icon_", PlayerInfo.GetInstance().GetIcon());
            jsonTemp.Add("from_level_", HeroManager.GetInstance().GetLevel());
            if (!isToServer)
            {
                jsonTemp.Add("to_gp_id_", mToMsgInfo.GetFromId());
                jsonTemp.Add("to_name_", mToMsgInfo.GetFromName());
                jsonTemp.Add("to_icon_", mToMsgInfo.GetLeaverIcon().ToString());
                jsonTemp.Add("to_level_", mToMsgInfo.GetLeaverLevel().ToString());
            }
            jsonTemp.Add("content_", mChatInput.value);
            jsonTemp.Add("created_at_", GameManager.GetInstance().GetCurrentTime());
            info.Init(jsonTemp);

            // Inserted at index 0 because the board is kept newest first. The input is then
            // cleared and the list resized.
            mConfig.GetChatInfo().Insert(0, info);
            mChatInput.value = string.Empty;
            RefreshMsg();
        }
        /// <summary>
        /// Status 8000 gets the stranger tip; any other code uses the "chat_error_" key for that
        /// code.
        /// </summary>
        private void FailSendChat(JsonValue json)
        {
            if (json.Get("sc").GetInt() == 8000)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("cant_send_mail_to_stranger"), true);
            }
            else
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("chat_error_" + json.Get("sc").GetString()), true);
            }
        }
        /// <summary>
        /// Opens the popularity log view. Cached entries are read before the request, and its
        /// "lastLogTime" is the time read from that cache.
        /// </summary>
        private void OnPopularityBtn(GameObject go)
        {
            mState = 2;
            ShowState();
            mTempMultiEndless = new UIMultiEndlessList(mBehavior, 2, "all");
            mTempItem = mPreAllItem;
            mPlayerList = new List<ShowPlayer>();
            // mState is passed as a ZoneShowType value; ReadLogData does nothing unless it equals
            // SHOW_ALL_RECORD or SHOW_FLOWER_RECORD.
            ReadLogData(mState);
            SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.REQUEST_CONTROLLER_EVENT_ID, SuccessRequest, FailRequest);
            netCommand.AddField("count", 50);
            netCommand.AddField("lastLogTime", mLastLogTime);
            netCommand.AddField("targetGpId", mConfig.GetGpid());
            SocketManager.GetInstance().Send(netCommand);
        }
        /// <summary>
        /// Skips one frame, then loads the flower logs for the own zone.
        /// </summary>
        private IEnumerator Wait()
        {
            yield return 0;
            RequestFlowerLogs();
        }
        /// <summary>
        /// Merges a log reply into mPlayerList in front of the cached entries. Walking from the end
        /// and inserting at index 0 keeps the server order: reply [A, B, C] with cache [X] gives
        /// [C, X], then [B, C, X], then [A, B, C, X]. The same handler serves both the popularity
        /// and the flower request.
        /// </summary>
        private void SuccessRequest(JsonValue json)
        {
            JsonValue jsonValue = json.Get("logs");
            if (jsonValue.IsNull())
                return;
            int maxEffectIndex = 0;
            for (int i = jsonValue.GetLength() - 1; i >= 0; i--)
            {
                JsonValue valueTemp = jsonValue.Get(i);
                int actTypeTemp = valueTemp.Get("actionType").GetInt();
                // Chat and add-friend actions are not shown in the logs.
                if (actTypeTemp == (int)ZoneActionType.CHAT ||
                    actTypeTemp == (int)ZoneActionType.CHAT ||
                    actTypeTemp == (int)ZoneActionType.ADD_FRIEND)
                    continue;
                ShowPlayer player;
                player = new ShowPlayer();
                player.Init(valueTemp);
                // An entry whose id is already listed, for example from the file cache, is
                // skipped.
                if (mPlayerList.Exists(p => p.GetId() == player.GetId()))
                {
                    continue;
                }
                // At 50 entries the last one is dropped to make room.
                if (mPlayerList.Count == 50)
                {
                    mPlayerList.RemoveAt(49);
                }

                // On the own zone, the player's own actions are left out.
                if (mConfig.GetIsSelf() && player.GetGpid() == PlayerInfo.GetInstance().GetGpId())
                {
                    continue;
                }
                mPlayerList.Insert(0, player);
                // Tracks the highest action id among flower sends; CreateFlowerEffect turns it
                // into an effect.
                if (player.GetActType() == (int)ZoneCallEffectType.SEND_FLOWER)
                {
                    if (maxEffectIndex < player.GetActionId())
                    {
                        maxEffectIndex = player.GetActionId();
                    }
                }
            }
            if (mConfig.GetIsSelf())
            {
                CreateFlowerEffect(maxEffectIndex);
            }

            // The list is built only while a log view is open. The request from Wait on the main
            // view only updates the cache and the effect.
            if (mState == 2 || mState == 3)
            {
                InitEndless();
            }
            // Writes the merged list back to the cache file for the view that was last read.
            SaveLogsData();
        }
        /// <summary>
        /// Maps an action id to an effect: 1 to 3 pick their own prefab, higher ids use the third,
        /// and 0 or less shows nothing. For example, a highest flower action id of 5 plays
        /// FLOWER_EFFECT_3, while no flower sends leave it at 0 and no effect appears.
        /// </summary>
        public void CreateFlowerEffect(int effectId)
        {
            GameObject flowerEffect;
            switch (effectId)
            {
                case 1:
                    flowerEffect = AssetBundleLoad.Instance.CreateGameObject(FLOWER_EFFECT_1);
                    break;
                case 2:
                    flowerEffect = AssetBundleLoad.Instance.CreateGameObject(FLOWER_EFFECT_2);
                    break;
                case 3:
                    flowerEffect = AssetBundleLoad.Instance.CreateGameObject(FLOWER_EFFECT_3);
                    break;
                default:
                    if (effectId > 3)
                        flowerEffect = AssetBundleLoad.Instance.CreateGameObject(FLOWER_EFFECT_3);
                    else
                        flowerEffect = null;
                    break;
            }
            if (flowerEffect != null)
            {
                // The effect is parented to the panel root and centered on it.
                NGUIUtility.SetParent(flowerEffect, mBehavior.gameObject);
                flowerEffect.transform.localPosition = Vector3.zero;
            }
        }
        private string mLogPath = string.Empty;
        private long mLastFlowerTime;
        private long mLastLogTime;
        /// <summary>
        /// Loads the cached log entries and last log time for one log view of the current zone. A
        /// missing file, a cache stored for a different gpid, or any exception resets that view's
        /// last time to 0.
        /// </summary>
        private void ReadLogData(int state)
        {
            if (state != (int)ZoneShowType.SHOW_ALL_RECORD && state != (int)ZoneShowType.SHOW_FLOWER_RECORD)
                return;
            try
            {
                // The path combines the login id, the view state and the zone gpid. SaveLogsData
                // writes to this same path, so a save always goes to the view and zone of the last
                // read.
                mLogPath = SessionManager.GetInstance().GetLoginId() + "Zone_" + state + "_Data" + mConfig.GetGpid();
                JsonValue json = BJUtility.ReadJsonFromFile(mLogPath);
                if (json == null)
                {
                    if (state == (int)ZoneShowType.SHOW_ALL_RECORD)
                        mLastLogTime = 0;
                    else
                        mLastFlowerTime = 0;
                    return;
                }

                // The stored gpId must match the current zone before its time and entries are
                // used.
                if (json.Get("gpId").GetString().Equals(mConfig.GetGpid()))
                {
                    if (state == (int)ZoneShowType.SHOW_ALL_RECORD)
                        mLastLogTime = json.Get("lastTime").GetLong();
                    else
                        mLastFlowerTime = json.Get("lastTime").GetLong();
                    JsonValue jsonValue = json.Get("logs");
                    if (jsonValue.IsNull())
                        return;
                    // Cached entries are appended in stored order, which is the newest-first order
                    // SaveLogsData wrote.
                    for (int i = 0; i < jsonValue.GetLength(); i++)
                    {
                        JsonValue valueTemp = jsonValue.Get(i);
                        ShowPlayer player;
                        player = new ShowPlayer();
                        player.Init(valueTemp);
                        mPlayerList.Add(player);
                    }
                }
                else
                {
                    if (state == (int)ZoneShowType.SHOW_ALL_RECORD)
                        mLastLogTime = 0;
                    else
                        mLastFlowerTime = 0;
                    return;
                }
            }
            catch
            {
                if (state == (int)ZoneShowType.SHOW_ALL_RECORD)
                    mLastLogTime = 0;
                else
                    mLastFlowerTime = 0;
            }
        }
        /// <summary>
        /// Stores the gpid, the creation time of the newest entry (index 0) as "lastTime" (0 when
        /// the list is empty), and at most the first 20 entries, although up to 50 are held.
        /// Nothing is written while the player's gpid is null.
        /// </summary>
        public void SaveLogsData()
        {
            long lastTime = 0;
            if (mPlayerList.Count > 0)
            {
                lastTime = mPlayerList[0].GetCreateT();
            }
            if (PlayerInfo.GetInstance().GetGpId() == null)
            {
                return;
            }

            JsonValue json = new JsonValue();
            json.Add("gpId", mConfig.GetGpid());
            json.Add("lastTime", lastTime);
            JsonValue jlist = JsonValue.Array();
            json.Add("logs", jlist);
            for (int i = 0; i < 20; i++)
            {
                if (i < mPlayerList.Count)
                {
                    jlist.Add(mPlayerList[i].ToJson());
                }
            }
            BJUtility.WriteJsonToFile(json, mLogPath);
        }
        private void FailRequest(JsonValue json)
        {
        }
        /// <summary>
        /// Opens the flower log view with the flower template, then loads cached and server flower
        /// logs.
        /// </summary>
        private void OnFlowerBtn(GameObject go)
        {
            mState = 3;
            ShowState();
            mTempMultiEndless = new UIMultiEndlessList(mBehavior, 1, "all");
            mTempItem = mPreFlowerItem;
            RequestFlowerLogs();
        }

        /// <summary>
        /// The number of exchanges the player can afford is the material divided by the configured
        /// cost, which must be positive or the integer division throws. For example, 250 material
        /// at cost 100 gives 2, and the dialog's maximum is set to 2. Below one exchange, a tip is
        /// shown.
        /// </summary>
        private void OnExchange(GameObject go)
        {
            int exchangeCost = GlobalConfig.GetInstance().GetGameIntByKey("ringLevelMaterialIntimacy", 0);
            int count = mIntimacyMaterialNum / exchangeCost;
            if (count <= 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("intimacyMaterialNotEnough"), true);
            }
            else
            {
                SnapUpBuyDialogController ctr = SnapUpBuyDialogController.Create(true,
                                                            1,
                                                            OnExchange,
                                                            LanguageManager.GetInstance().GetText("IntimacyMaterialExchangeLab"),
                                                            false,"mainzone_exchange_lab", exchangeCost);
                ctr.MaxNum = count;
            }
        }
        /// <summary>
        /// Sends the chosen exchange count. The success callback lets RewardManager apply the
        /// currency in the reply, then lowers the local material by num times the cost, for example
        /// 2 × 100 = 200. No failure callback is given.
        /// </summary>
        private void OnExchange(int num)
        {

            int exchangeCost = GlobalConfig.GetInstance().GetGameIntByKey("ringLevelMaterialIntimacy", 0);
            SocketNetCommand netCmd = new SocketNetCommand(NetProtocol.ON_EXCHANGE_INTIMACY_MATERIAL, delegate(JsonValue json)
            {
                RewardManager.GetInstance().ProcessCurrency(json, true, false);
                mIntimacyMaterialNum -= num * exchangeCost;
                mIntimacyMaterialVal.text = mIntimacyMaterialNum.ToString();
            });
            netCmd.AddField("num", num);
            SocketManager.GetInstance().Send(netCmd);

        }
        /// <summary>
        /// Asks for the own player's exchangeable intimacy. Success shows the server value; failure
        /// shows 0.
        /// </summary>
        private void RequestIntimacy()
        {
            SocketNetCommand netCmd = new SocketNetCommand(NetProtocol.ON_INTIMACY_REQUEST, OnSuccess, OnFail);
            SocketManager.GetInstance().Send(netCmd);
        }
        private void OnSuccess(JsonValue json)
        {
            mIntimacyMaterialNum = json.Get("exchangeableIntimacy").GetInt();
            mIntimacyMaterialVal.text = mIntimacyMaterialNum.ToString();
        }
        private void OnFail(JsonValue json)
        {
            mIntimacyMaterialNum = 0;
            mIntimacyMaterialVal.text = mIntimacyMaterialNum.ToString();
        }
        /// <summary>
        /// The material section and its request exist only on the own zone.
        /// </summary>
        private void InitIntmacyMaterial()
        {
            if (mConfig.GetIsSelf())
            {
                mMaterialObj.SetActive(true);
                RequestIntimacy();
            }
            else
            {
                mMaterialObj.SetActive(false);
            }
        }
        /// <summary>
        /// Starts a fresh list from the flower cache, then asks the server for up to 50 flower logs
        /// after the cached time. Wait and OnFlowerBtn both use it.
        /// </summary>
        private void RequestFlowerLogs()
        {
            mPlayerList = new List<ShowPlayer>();
            ReadLogData((int)ZoneShowType.SHOW_FLOWER_RECORD);
            SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.REQUEST_FLOWER_DATA_EVENT_ID, SuccessRequest, FailRequest);
            netCommand.AddField("count", 50);
            netCommand.AddField("lastLogTime", mLastFlowerTime);
            netCommand.AddField("targetGpId", mConfig.GetGpid());
            SocketManager.GetInstance().Send(netCommand);
        }
        /// <summary>
        /// Sizes the multi list to the current entries. It relies on mTempMultiEndless and
        /// mTempItem, which only OnPopularityBtn and OnFlowerBtn set.
        /// </summary>
        private void InitEndless()
        {
            int playerCount = mPlayerList.Count;
            mTempMultiEndless.Init(OnInitPlayer, playerCount, mTempItem);
        }
        /// <summary>
        /// Each log item gets ToZoneByGpId, so picking a player opens that zone in this panel.
        /// </summary>
        private void OnInitPlayer(GameObject itemObj, int realIndex)
        {
            ZonePlayerItemCtr ctr = itemObj.GetControllerObj<ZonePlayerItemCtr>();
            ctr.Init(mPlayerList[realIndex], ToZoneByGpId, this);
        }
        /// <summary>
        /// Sends the edited signature. Empty or unchanged text is ignored.
        /// </summary>
        private void OnSendSignture()
        {
            if (string.IsNullOrEmpty(mSigntureInput.value) || mSigntureInput.value.Equals(mConfig.GetSignture()))
            {
                return;
            }
            SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.SEND_SIGNTURE_EVENT_ID, SuccessSetSignture, FailSetSignture);
            netCommand.AddField("personalSign", mSigntureInput.value);
            SocketManager.GetInstance().Send(netCommand);
        }
        private void SuccessSetSignture(JsonValue json)
        {
            // The config keeps the new signature only after the server accepts it.
            mConfig.SetSignture(mSigntureInput.value);
            WeakTipController.Create(LanguageManager.GetInstance().GetText("arena_signTrue_writer_success"), true);
        }
        private void FailSetSignture(JsonValue json)
        { }
        /// <summary>
        /// Closes the panel through its UIComponent.
        /// </summary>
        private void OnClose(GameObject go)
        {
            mRoot.End();
        }

        /// <summary>
        /// Applies the zone-action rewards at index 3 to the counters and labels, then clears
        /// MHasPraise so OnPraiseBtn refuses a second praise.
        /// </summary>
        public void OnPraiseSuccess(JsonValue jsonData)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("MainZonePraise"), true);

            mConfig.MPopularityValue += WarehouseManager.GetInstance().GetZoneActions()[3].popularity;
            mConfig.Intimacy += WarehouseManager.GetInstance().GetZoneActions()[3].intimacy;
            mConfig.FlowerValue += WarehouseManager.GetInstance().GetZoneActions()[3].flower;
            mIntimacyValue.text = mConfig.Intimacy.ToString();
            mFlowerValLabel.text = mConfig.FlowerValue.ToString();
            mPopularityValLabel.text = mConfig.MPopularityValue.ToString();

            mConfig.MHasPraise = false;
        }

        /// <summary>
        /// The right-hand info panel and the flower panel are never shown together.
        /// </summary>
        public void ShowRight(bool o)
        {
            mRightObj.SetActive(o);
            mFlowerPanelObj.SetActive(!o);
        }

        /// <summary>
        /// Shows a tip and returns false on the own zone; visitors pass.
        /// </summary>
        private bool CanDoThisFuction()
        {
            if (mConfig.GetIsSelf())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("player_info_can_not_do"), true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds a flower action's rewards scaled by num. For example, if the action for flowerId
        /// has flower 10 and num is 3, FlowerValue rises by 30; popularity and intimacy scale the
        /// same way.
        /// </summary>
        internal void AddFlower(int flowerId,int num)
        {
            mConfig.FlowerValue += WarehouseManager.GetInstance().GetFlowerActions()[flowerId].flower * num;
            mFlowerValLabel.text = mConfig.FlowerValue.ToString();

            mConfig.MPopularityValue += WarehouseManager.GetInstance().GetFlowerActions()[flowerId].popularity * num;
            mConfig.Intimacy += WarehouseManager.GetInstance().GetFlowerActions()[flowerId].intimacy * num;
            mIntimacyValue.text = mConfig.Intimacy.ToString();
            mPopularityValLabel.text = mConfig.MPopularityValue.ToString();
        }
        /// <summary>
        /// Runs every frame while the zone is the player's own. When the signature input gets
        /// focus, the loop waits for it to lose focus and then sends the text once through
        /// OnSendSignture.
        /// </summary>
        private IEnumerator DoUpdata()
        {
            while (true)
            {
                yield return 0;

                if (!mConfig.GetIsSelf())
                {
                    break;
                }
                if (mSigntureInput.isSelected)
                {
                    while (mSigntureInput.isSelected)
                    {
                        yield return 0;
                    }
                    OnSendSignture();
                }
            }
        }
    }
}
