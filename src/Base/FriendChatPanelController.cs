/*
 * Runs the friend panel: it fetches its widgets by name, loads friend and request data from the
 * server, and creates one sub-controller per tab on first click. Opening the panel runs
 * InitContent, which binds the tab clicks, sends the load request and fills the fixed labels.
 * LoadFriendInfo then merges the reply into friendDataDic and requestDataDic, updates the red tips
 * and, while isFirst holds, opens the friend tab. The request sub-controller and the friend
 * sub-controller work on these dictionaries through GetRequestDic, RemoveARequest and friendCtrl.
 * Three notification listeners added in the constructor are removed in OnDestroy, so OnDestroy
 * must run before the panel goes away.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public class FriendChatPanelController
    {
        private const string OBJ_NAME = "FriendChatPanel";
        /// <summary>
        /// Every widget below is looked up on this behavior by its node name, so renaming a node in
        /// the prefab breaks the matching lookup.
        /// </summary>
        private LSharpBehavior mBehaivor;
        private UILabel panelTitleLabel;
        private UIToggle friendToggle;

        private UILabel friendBtnSelectLabel;
        private UILabel friendBtnUnSelectLabel;
        private GameObject friendBtnRedTip;

        private UIToggle requestToggle;
        private UILabel requestBtnSelectLabel;
        private UILabel requestBtnUnselectLabel;
        private GameObject requestBtnRedTip;

        private UIToggle recommendToggle;
        private UILabel recommendBtnSelectLabel;
        private UILabel recommendBtnUnSelectLabel;
        private GameObject recommendBtnRedTip;

        private UIToggle optionToggle;
        private UILabel optionBtnSelectLabel;
        private UILabel optionBtnUnSelectLabel;
        private GameObject optionBtnRedTip;


        private GameObject friendObj;
        private GameObject requestObj;
        private GameObject recommendObj;
        private GameObject optionObj;

        public FriendChatFriendObjController friendCtrl;
        public FriendChatRequestObjController requestCtrl;
        public FriendChatRecommendObjController recommendCtrl;
        public FriendChatOptionObjController optionCtrl;

        private UIPanel mPanel;
        /// <summary>
        /// Keyed by gpId. Existing entries are refreshed in place rather than replaced, so any
        /// sub-controller holding a FriendData still sees current values.
        /// </summary>
        private Dictionary<string, FriendData> friendDataDic = new Dictionary<string, FriendData>();
        /// <summary>
        /// Keyed by uid as a string. The request sub-controller takes this same instance through
        /// GetRequestDic, so removals made here show up there too.
        /// </summary>
        private Dictionary<string, FriendInfo> requestDataDic = new Dictionary<string, FriendInfo>();
        /// <summary>
        /// Friend to open first when the panel was made through Create; stays null otherwise.
        /// </summary>
        private FriendData initData;
        /// <summary>
        /// Stays true until the friend tab has been built with a non-null initData, so without
        /// initData every friend-list reload calls InitDynamicPart again.
        /// </summary>
        private bool isFirst = true;

        public FriendChatPanelController(LSharpBehavior behavior)
        {
            this.mBehaivor = behavior;
            panelTitleLabel = mBehaivor.GetLabel("PanelTitleTxt");
            friendToggle = mBehaivor.GetCheck("friendBtn");
            friendBtnSelectLabel = mBehaivor.GetLabel("friendBtnLabelSelect");
            friendBtnUnSelectLabel = mBehaivor.GetLabel("friendBtnLabelUnSelect");
            friendBtnRedTip = mBehaivor.GetCtrl("friendBtnRedTip");

            requestToggle = mBehaivor.GetCheck("requestBtn");
            requestBtnSelectLabel = mBehaivor.GetLabel("requestBtnLabelSelect");
            requestBtnUnselectLabel = mBehaivor.GetLabel("requestBtnLabelUnSelect");
            requestBtnRedTip = mBehaivor.GetCtrl("requestBtnRedTip");

            recommendToggle = mBehaivor.GetCheck("recommendBtn");
            recommendBtnSelectLabel = mBehaivor.GetLabel("recommendBtnLabelSelect");
            recommendBtnUnSelectLabel = mBehaivor.GetLabel("recommendBtnLabelUnSelect");
            recommendBtnRedTip = mBehaivor.GetCtrl("recommendBtnRedTip");

            optionToggle = mBehaivor.GetCheck("optionBtn");
            optionBtnSelectLabel = mBehaivor.GetLabel("optionBtnLabelSelect");
            optionBtnUnSelectLabel = mBehaivor.GetLabel("optionBtnLabelUnSelect");
            optionBtnRedTip = mBehaivor.GetCtrl("optionBtnRedTip");

            friendObj = mBehaivor.GetCtrl("friendObj");
            requestObj = mBehaivor.GetCtrl("requestObj");
            recommendObj = mBehaivor.GetCtrl("recommendObj");
            optionObj = mBehaivor.GetCtrl("optionObj");

            // InitContent runs only once the open animation has finished, not at construction
            // time.
            this.mBehaivor.GetComponent<UIComponent>().openAction.onFinish.Add(new EventDelegate(InitContent));
            // Kept in step with the friend data manager's state: notif_ui updates the friend tab
            // tip, a received message updates a friend's red flag, and a request refresh reloads
            // everything.
            EventNotificationCenter.GetInstance().AddListener<int, bool>("notif_ui", RefreshFriendObjRed);
            EventNotificationCenter.GetInstance().AddListener<string,bool>("receive_msg_and_refresh_red",SetFriendDataRed);
            EventNotificationCenter.GetInstance().AddListener("need_refresh_friend_request", RefreshNetInit);
        }


        /// <summary>
        /// Looked up once on first use and then cached. Sub-controllers read its depth to place
        /// their own panels above it.
        /// </summary>
        public UIPanel uiPanel
        {
            get
            {
                if (mPanel == null)
                {
                    mPanel = this.mBehaivor.gameObject.GetComponent<UIPanel>();
                }
                return mPanel;
            }
        }
        /// <summary>
        /// Converts the info to FriendData and opens the panel with that friend as the first chat.
        /// </summary>
        public static void Create(FriendInfo info)
        {
            FriendData data = FriendChatDataManager.FriendInfoToFriendData(info);
            Create(data);
        }

        /// <summary>
        /// Instantiates the panel prefab and passes the data to Init, which queues the first chat
        /// to open after the panel's open animation.
        /// </summary>
        public static void Create(FriendData data)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(OBJ_NAME);
            FriendChatPanelController behavior = BaseBehavior.GetControllerObj<FriendChatPanelController>(obj);
            behavior.Init(data);
        }

        /// <summary>
        /// Returns the live dictionary, not a copy; changes made by callers affect the panel's own
        /// state.
        /// </summary>
        public Dictionary<string, FriendData> GetFriendDic()
        {
            return friendDataDic;
        }
        public Dictionary<string, FriendInfo> GetRequestDic()
        {
            return requestDataDic;
        }

        /// <summary>
        /// Updates the cached entry when the friend is loaded here, and always forwards the new
        /// state to the data manager, even for unknown ids.
        /// </summary>
        public void SetFriendDataLock(string gpId, bool newState)
        {
            if (friendDataDic.ContainsKey(gpId))
            {
                friendDataDic[gpId].redLock = newState;
            }

            FriendChatDataManager.GetInstance().SetFriendDataLock(gpId, newState);
        }

        /// <summary>
        /// Also handles receive_msg_and_refresh_red. The local copy is updated only if present, and
        /// the data manager is always told.
        /// </summary>
        public void SetFriendDataRed(string gpId, bool isRed)
        {
            if (friendDataDic.ContainsKey(gpId))
            {
                friendDataDic[gpId].ResetIsRed(isRed);
            }

            FriendChatDataManager.GetInstance().ChangeFriendDataRed(gpId, isRed);
        }
        #region 初始化面板

        /// <summary>
        /// Events are bound before the load is sent so the tab clicks work when LoadFriendInfo
        /// opens the friend tab.
        /// </summary>
        private void InitContent()
        {
            this.BindEvent();
            RefreshNetInit();
            this.InitStaticPart();
        }
        /// <summary>
        /// Sends the player's gpId; the reply goes to LoadFriendInfo. It is also called on
        /// need_refresh_friend_request.
        /// </summary>
        public void RefreshNetInit()
        {
            SocketNetCommand cmd = new SocketNetCommand(mBehaivor, NetProtocol.ON_LOAD_FRIEND_INFO, LoadFriendInfo);
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// The request tip is shown when at least one request is pending. For example, 2 requests
        /// turn it on and 0 turn it off.
        /// </summary>
        public void RefreshRequestRed()
        {
            if (GetRequestDic().Count > 0)
            {
                requestBtnRedTip.SetActive(true);
            }
            else
            {
                requestBtnRedTip.SetActive(false);
            }

            FriendManager.hasNewRequest = GetRequestDic().Count > 0 ? true : false;
            // The navigation badge stays lit if either friends need attention or requests are
            // pending. This panel's own RefreshFriendObjRed also receives this broadcast, because
            // it uses the same type 10006.
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10006, FriendChatDataManager.GetInstance().BasePanelIsNeedRed() || FriendManager.hasNewRequest);
        }

        /// <summary>
        /// Missing ids are ignored, so removing the same request twice is harmless.
        /// </summary>
        public void RemoveARequest(string gpId)
        {
            if (requestDataDic.ContainsKey(gpId))
            {
                requestDataDic.Remove(gpId);
            }
        }

        /// <summary>
        /// Registered after InitContent on the same open-finish list, so the first chat is chosen
        /// once content setup has been queued.
        /// </summary>
        private void Init(FriendData data)
        {
            this.initData = data;

            //panel的OpenAction完成之后初始化chat
            this.mBehaivor.GetComponent<UIComponent>().openAction.onFinish.Add(new EventDelegate(RefreshChatPanelFriendObj));
        }

        /// <summary>
        /// All four tabs share one handler, which tells them apart by their GameObject names.
        /// </summary>
        private void BindEvent()
        {
            UIEventListener.Get(friendToggle.gameObject).onClick = OnToggleClick;
            UIEventListener.Get(requestToggle.gameObject).onClick = OnToggleClick;
            UIEventListener.Get(recommendToggle.gameObject).onClick = OnToggleClick;
            UIEventListener.Get(optionToggle.gameObject).onClick = OnToggleClick;
        }
        //加载数据，为了保持引用，要把最外层的东西都放进去
        private void LoadFriendInfo(JsonValue jsonData)
        {
            // The whole reply also goes to FriendManager, and each friend's red state is taken
            // from the data manager rather than from the reply.
            JsonValue friendInfos = jsonData.Get("friends");
            FriendManager.GetInstance().LoadFriendList(jsonData);
            for (int i = 0; i < friendInfos.GetLength(); ++i)
            {
                JsonValue friend = friendInfos.Get(i);
                FriendData data = new FriendData(friend);
                data.ResetIsRed(FriendChatDataManager.GetInstance().GetFriendIsRed(data.gpId));
                // Known friends are refreshed in the existing object to keep references valid; new
                // ones are added.
                if (friendDataDic.ContainsKey(data.gpId))
                {
                    friendDataDic[data.gpId].RefreshData(data);
                }
                else
                {
                    friendDataDic[data.gpId] = data;
                }
            }

            // Entries are only added or overwritten here; requests leave the dictionary through
            // RemoveARequest.
            List<FriendInfo> requestFriendsInfo = FriendManager.ParseFriendList(jsonData.Get("requestFriends"));
            foreach (var info in requestFriendsInfo)
            {
                this.requestDataDic[info.uid.ToString()] = info;
            }

            RefreshRequestRed();


            //防止刷新数据的时候界面初始化了
            if (requestCtrl != null)
            {
                // Only done when the request tab already exists. Otherwise its own Init will read
                // the dictionary when it is first created.
                requestCtrl.RefreshData();
            }

            // Opens the friend tab after the first load. With a null initData isFirst never
            // clears, but the null check in OnToggleClick stops a second friend controller from
            // being made.
            if (isFirst)
            {
                this.InitDynamicPart();
            }
        }
        /// <summary>
        /// Each tab's selected and unselected labels get the same localized text.
        /// </summary>
        private void InitStaticPart()
        {

            panelTitleLabel.text = LanguageManager.GetInstance().GetText("nav_page_10006");

            friendBtnSelectLabel.text = LanguageManager.GetInstance().GetText("nav_page_10006");
            friendBtnUnSelectLabel.text = LanguageManager.GetInstance().GetText("nav_page_10006");

            this.requestBtnSelectLabel.text = LanguageManager.GetInstance().GetText("friend_request_label");
            this.requestBtnUnselectLabel.text = LanguageManager.GetInstance().GetText("friend_request_label");

            this.recommendBtnSelectLabel.text = LanguageManager.GetInstance().GetText("friend_add");
            this.recommendBtnUnSelectLabel.text = LanguageManager.GetInstance().GetText("friend_add");

            this.optionBtnSelectLabel.text = LanguageManager.GetInstance().GetText("system_setting_btn_text");
            this.optionBtnUnSelectLabel.text = LanguageManager.GetInstance().GetText("system_setting_btn_text");
            // The friend tab tip reflects the data manager's state as it stands at open time.
            friendBtnRedTip.SetActive(FriendChatDataManager.GetInstance().BasePanelIsNeedRed());
        }

        /// <summary>
        /// Simulates a click on the friend tab so it is built without user input.
        /// </summary>
        private void InitDynamicPart()
        {
            OnToggleClick(friendToggle.gameObject);
        }

        #endregion

        #region 控制面板二级逻辑

        /// <summary>
        /// Each tab controller is created once, on the first click of its tab, under that tab's
        /// container object. Later clicks reuse it.
        /// </summary>
        private void OnToggleClick(GameObject toggleObj)
        {
            switch (toggleObj.name)
            {
                case "friendBtn":
                    if (friendCtrl == null)
                    {
                        friendCtrl = FriendChatFriendObjController.Create(friendObj, this);
                        // Opens the chat for initData only on the first build of the friend tab,
                        // then clears isFirst so later loads no longer pick this friend.
                        if (isFirst && initData != null)
                        {
                            friendCtrl.OnChooseItem(initData);
                            isFirst = false;

                            // Marks the left list's current friend before rebuilding it, so the
                            // list can show initData's gpId as the chosen entry.
                            friendCtrl.leftPart.currentGpid = initData.gpId;
                            friendCtrl.leftPart.InitDynamicPart(2,false);
                        }
                    }
                    break;
                case "requestBtn":
                    if (requestCtrl == null)
                    {
                        requestCtrl = FriendChatRequestObjController.Create(requestObj, this);
                    }
                    break;
                case "recommendBtn":
                    if (recommendCtrl == null)
                    {
                        recommendCtrl = FriendChatRecommendObjController.Create(recommendObj, this);
                    }
                    break;
                case "optionBtn":
                    if (optionCtrl == null)
                    {
                        optionCtrl = FriendChatOptionObjController.Create(optionObj, this);
                    }
                    break;
            }
        }

        /// <summary>
        /// Acts only if the friend tab exists, initData is set and isFirst is still true.
        /// </summary>
        private void RefreshChatPanelFriendObj()
        {
            if (friendCtrl != null && initData != null && isFirst)
            {
                friendCtrl.OnChooseItem(initData);
            }
        }

        //刷新好友列表右上角的的红点
        void RefreshFriendObjRed(int type, bool state)
        {
            // Only type 10006 updates the friend tab tip; any other notif_ui type is ignored.
            if (type == 10006)
            {
                friendBtnRedTip.SetActive(FriendChatDataManager.GetInstance().BasePanelIsNeedRed());
            }
        }

        #endregion

        #region 析构函数
        /// <summary>
        /// Removes exactly the three listeners added in the constructor, with the same type
        /// arguments and handlers.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int,bool>("notif_ui", RefreshFriendObjRed);
            EventNotificationCenter.GetInstance().RemoveListener<string, bool>("receive_msg_and_refresh_red", SetFriendDataRed);
            EventNotificationCenter.GetInstance().RemoveListener("need_refresh_friend_request", RefreshNetInit);
        }
        #endregion
    }
}
