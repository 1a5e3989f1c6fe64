/*
 * Drives the left column of the friend chat panel: up to three collapsible headers (partner,
 * recent contacts, friends) share one pool of item rows under a single grid, and at most one
 * section is open at a time. BaseInit must run first; it looks up the widgets, lays out the
 * headers by marriage status, binds clicks and opens either the recent or the friend list. Each
 * ChangeTo method resets listIndex, fills rows in order through GetOrCreateItem, hides leftover
 * rows with DisableUselessObj, then moves the headers and the scroll panel. It also asks the
 * server for last-online times of recent contacts who are not friends, and handles the collect-all
 * and send-all buttons for friendship points.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public class FriendChatFriendObjLeftController
    {
        /// <summary>
        /// All widget lookups and bindings happen in BaseInit, which must be called before any
        /// other member is used.
        /// </summary>
        public FriendChatFriendObjLeftController(LSharpBehavior behavior)
        {
        }

        /// <summary>
        /// Source for every widget lookup in BaseInit, and passed into the stranger-time request.
        /// </summary>
        private LSharpBehavior mBehavior;

        /// <summary>
        /// Supplies friend data and the sorted friend list; its own parent holds the per-gpId lock
        /// and red-dot flags changed by currentItem.
        /// </summary>
        private FriendChatFriendObjController parent;
        private UIGrid middleGrid;
        private Transform coupleBtn;//伴侣按钮  
        private UILabel coupleBtnLabel;
        private UILabel coupleNum;
        private Transform coupleTip;
        private GameObject coupleRedTip;
        private Transform recentBtn;//最近按钮
        private UILabel recentBtnLabel;
        private UILabel recentNum;
        private Transform recentTip;//箭头
        private GameObject recentRedTip;//红点
        private Transform totalBtn;//联系人按键
        private UILabel totalBtnLabel;
        private UILabel totalNum;
        private Transform totalTip;//箭头
        private GameObject totalRedTip;//红点
        private Transform middleTrans;
        private UIScrollView middleScroller;
        private GameObject preObj;

        /// <summary>
        /// Filled only when the partner request from ProcessMarriage gets its reply; until then it
        /// is null, and ChangeToCouple uses it only when the parent has no local entry for the
        /// partner.
        /// </summary>
        private FriendData coupleData;
        private bool isMarried;

        private FriendChatFriendItemController currentItem_;//当前显示的FriendItem

        public UILabel friendAllGet;//友情值小喇叭
        public UILabel friendAllSend;

        public GameObject requestGetAllBtn;//一键领取
        public GameObject requestSendAllBtn; //全部赠送

        /// <summary>
        /// Used as a set (key equals value) of gpIds reported as collected by SuccessGetAll; it
        /// grows across calls and is not cleared here.
        /// </summary>
        private Dictionary<string, string> receiveGpIds_ = new Dictionary<string, string>();
      
        //最近联系人按钮位置
        private Vector2 recentBtnUpPos = Vector2.zero;
        /// <summary>
        /// The up/down values here are overwritten by ProcessMarriage in both branches. When
        /// unmarried, recent stays at the origin and total sits 67.6 below it, one header height.
        /// </summary>
        private Vector2 recentBtnDownPos = Vector2.zero;
        //联系人按钮位置
        private Vector2 totalBtnUpPos = new Vector2(0, -67.6f);
        /// <summary>
        /// Far enough down to push the friend header below the open recent or partner list;
        /// ProcessMarriage does not change it.
        /// </summary>
        private Vector2 totalBtnDownPos = new Vector2(0, -600f);
        //滚动区域位置
        private Vector2 scrollPanelUpPos = new Vector2(0, 10.3f);
        /// <summary>
        /// Up is used while recent is open (just under the recent header), down while the friend
        /// list is open (under both headers).
        /// </summary>
        private Vector2 scrollPanelDownPos = new Vector2(0, -61.25f);
        //伴侣打开时滚动区域位置
        private Vector2 scrollPanelCouplePos = new Vector2(0, 47);

        public string currentGpid = string.Empty;

        public void BaseInit(LSharpBehavior behavior, FriendChatFriendObjController parentCtrl)
        {
            mBehavior = behavior;
            parent = parentCtrl;

            middleGrid = mBehavior.GetGrid("middleGrid");
            coupleBtn = mBehavior.GetCtrl("coupleBtn").transform;
            coupleBtnLabel = mBehavior.GetLabel("coupleBtnLabel");
            coupleNum = mBehavior.GetLabel("coupleNum");
            coupleTip = mBehavior.GetCtrl("coupleTip").transform;
            coupleRedTip = mBehavior.GetCtrl("coupleRedTip");
            recentBtn = mBehavior.GetCtrl("recentBtn").transform;
            recentBtnLabel = mBehavior.GetLabel("recentBtnLabel");
            recentNum = mBehavior.GetLabel("recentNum");
            recentTip = mBehavior.GetCtrl("recentTip").transform;
            recentRedTip = mBehavior.GetCtrl("recentRedTip");
            totalBtn = mBehavior.GetCtrl("totalBtn").transform;
            totalBtnLabel = mBehavior.GetLabel("totalBtnLabel");
            totalNum = mBehavior.GetLabel("totalNum");
            totalTip = mBehavior.GetCtrl("totalTip").transform;
            totalRedTip = mBehavior.GetCtrl("totalRedTip");
            middleTrans = mBehavior.GetCtrl("panelTrans").transform;
            middleScroller = mBehavior.GetCtrl("leftScrollPanel").GetComponent<UIScrollView>();
            preObj = mBehavior.GetCtrl("friendPreItem");

            friendAllGet = mBehavior.GetLabel("friend_all_get");
            friendAllSend = mBehavior.GetLabel("friend_all_send");
            requestGetAllBtn = mBehavior.GetCtrl("request_get_all_btn");
            requestSendAllBtn = mBehavior.GetCtrl("request_send_all_btn");

            UIEventListener.Get(requestGetAllBtn).onClick = OnGetAll;
            UIEventListener.Get(requestSendAllBtn).onClick = OnSendAll;
            friendAllGet.text = LanguageManager.GetInstance().GetText("get_all_vitality");
            friendAllSend.text = LanguageManager.GetInstance().GetText("send_all_vitality");
            //判断是否已婚
            isMarried = MarriageManager.GetInstance().isMarried;
            // Must run before Init, because the first ChangeToRecent or ChangeToTotal applies the
            // header and panel positions set here.
            ProcessMarriage();

            Init();

            // Removed again in OnDestroy; every notif_ui event reaches RefreshRed, which reacts
            // only to type 10006.
            EventNotificationCenter.GetInstance().AddListener<int, bool>("notif_ui", RefreshRed);
        }

        void Init()
        {
            BindEvent();
            InitStaticPart();
            // With isInit true, the recent list opens when it has entries, otherwise the friend
            // list.
            InitDynamicPart(1, true);
        }

        /// <summary>
        /// When married, the partner header takes the top slot, so recent moves down one row
        /// (-67.6) and total two rows (-134), and both scroll positions shift down to match. The
        /// partner request is sent without waiting, so coupleData stays null until its reply
        /// arrives.
        /// </summary>
        void ProcessMarriage()
        {
            if (isMarried)
            {
                coupleBtn.gameObject.SetActive(true);
                coupleBtnLabel.text = LanguageManager.GetInstance().GetText("MateLabel");
                coupleNum.text = string.Empty;

                //已婚，拿伴侣信息
                int mCoupleId = MarriageManager.GetInstance().mCouple;
                SocketNetCommand netViewTarget = new SocketNetCommand(NetProtocol.ON_GET_TARGET_EMBATTLEINFO_REQUEST, (jsonData) =>
                {
                    JsonValue targetInfo = jsonData.Get("targetInfo");
                    coupleData = new FriendData(targetInfo);
                });
                netViewTarget.AddField("targetGpId", mCoupleId);
                netViewTarget.AddField("teamKey", "attackTeam");
                SocketManager.GetInstance().Send(netViewTarget);

                totalBtnUpPos = new Vector2(0, -134);
                recentBtnUpPos = new Vector2(0, -67.6f);
                recentBtnDownPos = new Vector2(0, -532.4f);
                scrollPanelUpPos = new Vector2(0, -20);
                scrollPanelDownPos = new Vector2(0, -90);
                //变大显示区域
                Vector4 v4 = middleScroller.panel.baseClipRegion;
                // Only the married layout enlarges the clip height to 470 so more rows show; the
                // unmarried branch keeps the prefab's height.
                v4.w = 470f;
                middleScroller.panel.baseClipRegion = v4;
            }
            else
            {
                coupleBtn.gameObject.SetActive(false);
                totalBtnUpPos = new Vector2(0, -67.6f);
                recentBtnUpPos = new Vector2(0, 0);
                recentBtnDownPos = new Vector2(0, 0);
                scrollPanelUpPos = new Vector2(0, 10.3f);
                scrollPanelDownPos = new Vector2(0, -61.25f);
            }

            // Both headers start at their collapsed, stacked positions until a section is opened.
            recentBtn.localPosition = recentBtnUpPos;
            totalBtn.localPosition = totalBtnUpPos;
        }

        /// <summary>
        /// 绑定各种消息
        /// </summary>
        void BindEvent()
        {
            UIEventListener.Get(recentBtn.gameObject).onClick = ChangeToRecent;
            UIEventListener.Get(totalBtn.gameObject).onClick = ChangeToTotal;
            UIEventListener.Get(coupleBtn.gameObject).onClick = ChangeToCouple;
        }

        /// <summary>
        /// A second click on the open header sets CloseAll; programmatic calls never produce it.
        /// </summary>
        enum CurrentState
        {
            OpenCouple,
            OpenRecent,
            OpenTotal,
            CloseAll
        }

        private CurrentState stateType = CurrentState.CloseAll;

        /// <summary>
        /// noUse is non-null only for a real click, so only a click on the already open header
        /// collapses it; calls with null always open. Collapsing after listIndex = 0 hides every
        /// pooled row.
        /// </summary>
        void ChangeToCouple(GameObject noUse)
        {
            listIndex = 0;
            if (noUse != null && stateType == CurrentState.OpenCouple)
            {
                DisableUselessObj();
                coupleTip.localRotation = Quaternion.Euler(0, 0, 0);
                recentBtn.localPosition = recentBtnUpPos;
                totalBtn.localPosition = totalBtnUpPos;
                stateType = CurrentState.CloseAll;
                return;
            }
            stateType = CurrentState.OpenCouple;

            //更新伴侣信息(从本地FriendData里面拿数据)
            FriendData friendData = parent.GetFriendData(MarriageManager.GetInstance().mCouple.ToString());
            if (friendData == null)
            {
                friendData = coupleData;
            }
            if (friendData != null)
                GetOrCreateItem(friendData);

            DisableUselessObj();

            middleGrid.Reposition();
            middleScroller.ResetPosition();
            middleScroller.UpdatePosition();


            // Example, married: recent drops to -532.4 and total to -600, below the single partner
            // row, and the list panel sits at y 47 under the partner header.
            recentBtn.localPosition = recentBtnDownPos;
            totalBtn.localPosition = totalBtnDownPos;
            middleTrans.localPosition = scrollPanelCouplePos;

            coupleTip.localRotation = Quaternion.Euler(0, 0, -90);
            recentTip.localRotation = Quaternion.Euler(0, 0, 0);
            totalTip.localRotation = Quaternion.Euler(0, 0, 0);
        }

        void InitStaticPart()
        {
            recentBtnLabel.text = LanguageManager.GetInstance().GetText("friend_chat_recent_contacts");
            totalBtnLabel.text = LanguageManager.GetInstance().GetText("friend_chat_friend_contacts");

            middleGrid.inactiveSelfHide = true;

            // Called directly with the same type the event uses, so both red dots are correct
            // before the first notification arrives.
            RefreshRed(10006, true);
        }

        /// <summary>
        /// refreshType 1 rebuilds whichever list is open, 2 only the recent list, 3 only the friend
        /// list. Example: with the friend list open and refreshType 2, only the count labels
        /// change. With the partner section open or all closed, no list is rebuilt.
        /// </summary>
        public void InitDynamicPart(int refreshType = 1, bool isInit = false)
        {
            RefreshLabel();
            if (isInit == true)
            {
                if (FriendChatDataManager.GetInstance().GetRecentList().Count > 0)
                {
                    ChangeToRecent(null);
                }
                else
                {
                    ChangeToTotal(null);
                }
            }
            else
            {
                if (stateType == CurrentState.OpenRecent)
                {
                    if (refreshType == 1 || refreshType == 2)
                    {
                        ChangeToRecent(null);
                    }
                }
                else if (stateType == CurrentState.OpenTotal)
                {
                    if (refreshType == 1 || refreshType == 3)
                    {
                        ChangeToTotal(null);
                    }
                }
            }
        }

        public void RefreshLabel()
        {
            // Counts show as current/max, e.g. three recent contacts with a maximum of 20 show
            // 3/20.
            recentNum.text = FriendChatDataManager.GetInstance().GetRecentList().Count + "/" + GlobalConfig.maxRecentContactsCount;
            totalNum.text = parent.GetSortedFriendList().Count + "/" + GlobalConfig.friendMaxCount;
        }

        public void RefreshStranger()
        {
            // Requests times again for every stranger collected so far, not only new ones; nothing
            // is sent when the list is empty.
            GetStrangerTimeFromNet(strangerList);
        }

        void ChangeToRecent(GameObject noUse)
        {
            listIndex = 0;
            if (noUse != null && stateType == CurrentState.OpenRecent)
            {
                DisableUselessObj();

                recentTip.localRotation = Quaternion.Euler(0, 0, 0);
                recentBtn.localPosition = recentBtnUpPos;
                totalBtn.localPosition = totalBtnUpPos;
                stateType = CurrentState.CloseAll;
                return;
            }
            stateType = CurrentState.OpenRecent;

            // Collects only gpIds resolved for the first time in this call that are not friends;
            // only these are sent to the server at the end.
            List<string> womanGpId = new List<string>();
            for (int i = 0; i < FriendChatDataManager.GetInstance().GetRecentList().Count; i++)
            {
                string gpId = FriendChatDataManager.GetInstance().GetRecentList()[i];
                // recentDic caches each gpId across calls; once cached, an entry is not resolved
                // again, and strangerList is only updated on that first resolution.
                if (!recentDic.ContainsKey(gpId))
                {
                    FriendData friendData = parent.GetFriendData(gpId);
                    if (friendData == null)
                    {
                        // Non-friends get their data from the chat contact store and are kept in
                        // strangerList so RefreshStranger can refresh their times later.
                        recentDic[gpId] = FriendChatDataManager.GetInstance().GetContactsData(gpId);
                        womanGpId.Add(gpId);
                        if (!strangerList.Contains(gpId))
                        {
                            strangerList.Add(gpId);
                        }
                    }
                    else
                    {
                        recentDic[gpId] = friendData;
                        if (strangerList.Contains(gpId))
                        {
                            strangerList.Remove(gpId);
                        }
                    }
                }
                // Rows follow the recent list's order, one pooled row per entry.
                GetOrCreateItem(recentDic[gpId]);
            }

            DisableUselessObj();

            middleGrid.Reposition();
            middleScroller.ResetPosition();
            middleScroller.UpdatePosition();

            recentBtn.localPosition = recentBtnUpPos;
            totalBtn.localPosition = totalBtnDownPos;
            middleTrans.localPosition = scrollPanelUpPos;

            recentTip.localRotation = Quaternion.Euler(0, 0, -90);
            totalTip.localRotation = Quaternion.Euler(0, 0, 0);

            // Sent after the layout; GetTimeSuccess writes into the same FriendData objects held
            // by recentDic.
            GetStrangerTimeFromNet(womanGpId);
        }

        void ChangeToTotal(GameObject noUse)
        {
            listIndex = 0;
            if (noUse != null && stateType == CurrentState.OpenTotal)
            {
                DisableUselessObj();

                recentBtn.localPosition = recentBtnUpPos;
                totalTip.localRotation = Quaternion.Euler(0, 0, 0);
                totalBtn.localPosition = totalBtnUpPos;
                stateType = CurrentState.CloseAll;
                return;
            }
            stateType = CurrentState.OpenTotal;

            // One row per friend in the parent's sorted order.
            foreach (FriendData data in parent.GetSortedFriendList())
            {
                GetOrCreateItem(data);
            }

            DisableUselessObj();

            middleGrid.Reposition();
            // The scroll position is reset only on a click, so a refresh through InitDynamicPart
            // (noUse null) rebuilds the rows without jumping the list back to the top.
            if (noUse != null)
            {
                middleScroller.ResetPosition();
                middleScroller.UpdatePosition();
            }

            // With the friend list open, both headers stay at their up positions and the list
            // panel sits under the friend header.
            recentBtn.localPosition = recentBtnUpPos;
            totalBtn.localPosition = totalBtnUpPos;
            middleTrans.localPosition = scrollPanelDownPos;

            totalTip.localRotation = Quaternion.Euler(0, 0, -90);
            recentTip.localRotation = Quaternion.Euler(0, 0, 0);
        }

        /// <summary>
        /// Maps gpId to the data shown in the recent list; GetTimeSuccess also looks up reply
        /// entries here.
        /// </summary>
        private Dictionary<string, FriendData> recentDic = new Dictionary<string, FriendData>();
        private List<string> strangerList = new List<string>();

        /// <summary>
        /// Pool of rows that are hidden but never destroyed; listIndex counts how many rows the
        /// current build has used.
        /// </summary>
        private List<FriendChatFriendItemController> itemList = new List<FriendChatFriendItemController>();
        private int listIndex;

        /// <summary>
        /// The setter unlocks the previous item, clears the new item's red flag, saves its data,
        /// then locks it; OnDestroy unlocks the last one. The value must be non-null, since its
        /// mData is read.
        /// </summary>
        public FriendChatFriendItemController currentItem
        {
            set
            {
                if (currentItem_ != null)
                {
                    parent.parent.SetFriendDataLock(currentItem_.mData.gpId, false);
                }
                parent.parent.SetFriendDataLock(value.mData.gpId,false);
                parent.parent.SetFriendDataRed(value.mData.gpId, false);
                FriendChatDataManager.GetInstance().ReSaveData(value.mData.gpId, value.mData);
                parent.parent.SetFriendDataLock(value.mData.gpId, true);
                currentItem_ = value;
            }

            get
            {
                return currentItem_;
            }
        }

        FriendChatFriendItemController GetOrCreateItem(FriendData data)
        {
            // Reuses the pooled row at listIndex, otherwise creates one from preObj under the
            // grid. Example: with 5 pooled rows and 3 recent contacts, rows 0 to 2 are reused and
            // rows 3 and 4 are hidden afterwards; with 7 friends, 5 rows are reused, 2 are
            // created, and the pool becomes 7.
            if (listIndex < itemList.Count)
            {
                FriendChatFriendItemController item = itemList[listIndex++];
                item.RefreshFriendData(data);
                item.SetActive(true);
                return item;
            }
            else
            {
                // Advancing before the add keeps listIndex equal to itemList.Count, so
                // DisableUselessObj never hides the new row.
                listIndex++;
                FriendChatFriendItemController item = FriendChatFriendItemController.Create(preObj, middleGrid.gameObject, data, parent);
                itemList.Add(item);
                return item;
            }
        }
        
        void DisableUselessObj()
        {
            // Hides every row from listIndex onward; right after listIndex is reset to 0, this
            // hides all rows.
            for (int i = listIndex; i < itemList.Count; i++)
            {
                itemList[i].SetActive(false);
            }
        }

        //发送陌生人gpId获取最后在线时间
        private void GetStrangerTimeFromNet(List<string> gpIdList)
        {
            // An empty list sends no request.
            if(gpIdList.Count==0)
            {
                return;
            }

            SocketNetCommand netCommand = new SocketNetCommand(mBehavior, NetProtocol.ON_GET_STRANGER_TIME, GetTimeSuccess);

            JsonValue targetGpIds = JsonValue.Array();
            foreach (string gpId in gpIdList)
            {
                targetGpIds.Add(gpId);
            }
            netCommand.AddField("targetGpIds", targetGpIds);

            SocketManager.GetInstance().Send(netCommand);
        }

        /// <summary>
        /// Each entry's time is subtracted from the current game time and the difference is passed
        /// to ResetLastTime, e.g. current 1000 and time 400 give 600. Every gpId sent comes from
        /// recentDic (strangerList entries are added together with recentDic entries), so the
        /// dictionary lookup relies on the reply returning only those ids.
        /// </summary>
        private void GetTimeSuccess(JsonValue jsonData)
        {
            JsonValue timeInfo = jsonData.Get("timeInfo");
            for (var i = 0; i < timeInfo.GetLength(); i++)
            {
                JsonValue info = timeInfo.Get(i);
                FriendData data = recentDic[info.Get("gpId").GetString()];
                data.ResetLastTime((int)(GameManager.GetInstance().GetCurrentTime() - info.Get("time").GetLong()));
            }
        }



        /// <summary>
        /// Mirrors BaseInit: removes the listener and releases the lock held by the current row.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int, bool>("notif_ui", RefreshRed);
            if (currentItem != null)
            {
                parent.parent.SetFriendDataLock(currentItem.mData.gpId, false);
            }
        }

        /// <summary>
        /// Only type 10006 is handled, and the state argument is not read.
        /// </summary>
        void RefreshRed(int type ,bool state)
        {
            if(type== 10006)
            {
                recentRedTip.SetActive(FriendChatDataManager.GetInstance().BasePanelIsNeedRed());
                totalRedTip.SetActive(GetFriendRed());
            }
        }

        /// <summary>
        /// Returns true at the first friend whose red flag is set; an empty friend list gives
        /// false.
        /// </summary>
        bool GetFriendRed()
        {
            foreach (FriendData data in parent.GetSortedFriendList())
            {
                if (data.isRed)
                {
                    return true;
                }
            }
            return false;
        }

        public void OnGetAll(GameObject go)
        {
            // A request is sent only while the collected count is not above the maximum; otherwise
            // only a tip is shown.
            if (FriendManager.GetInstance().GetRecePpNum() <= FriendManager.GetInstance().GetFriendRecePpMaxCount())
            {
                SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_FRIEND_VITALITY_GET_ALL, SuccessGetAll);
                command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
                SocketManager.GetInstance().Send(command);
            }
            else
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("get_full_fail_msg"), true);
            }
        }
        void SuccessGetAll(JsonValue jsonData)
        {
            // The reply is acted on only when sc is 0; an empty receiveGpIds then shows the
            // failure tip instead.
            if (jsonData.Get("sc").GetInt() == 0)
            {
                if (jsonData.Get("receiveGpIds").GetLength() == 0)
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("get_fail_vitality_all"), true);
                }
                else
                {
                    for (int i = 0; i < jsonData.Get("receiveGpIds").GetLength(); i++)
                    {
                        if (!receiveGpIds_.ContainsKey(jsonData.Get("receiveGpIds").Get(i).GetString()))
                        {
                            receiveGpIds_.Add(jsonData.Get("receiveGpIds").Get(i).GetString(), jsonData.Get("receiveGpIds").Get(i).GetString());
                        }
                    }
                    // The count passed is this reply's length, not the size of receiveGpIds_.
                    FriendManager.GetInstance().SetRecePpNum(jsonData.Get("receiveGpIds").GetLength());
                    // Because receiveGpIds_ keeps ids from earlier replies, friends collected in
                    // previous calls are marked again with ResetGetV(1).
                    foreach (FriendData data in parent.GetSortedFriendList())
                    {
                        if (receiveGpIds_.ContainsKey(data.gpId))
                        {
                            data.ResetGetV(1);
                        }
                    }
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("get_suc_vitality_all"), true);

                    RewardInfo rewardInfo = RewardInfo.CreateRewardInfo(jsonData.Get("rewardInfo"));
                }
            }
        }

        public void OnSendAll(GameObject go)
        {
            // Only the player's own gpId is sent; there is no local limit check as in OnGetAll.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_FRIEND_VITALITY_SEND_ALL, SuccessSendAll);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            SocketManager.GetInstance().Send(command);
        }
        void SuccessSendAll(JsonValue jsonData)
        {
            if (jsonData.Get("sc").GetInt() == 0)
            {
                // When sc is 0, every friend in the sorted list is marked with ResetSendV(1),
                // without any per-friend list from the reply.
                foreach (FriendData data in parent.GetSortedFriendList())
                {
                    data.ResetSendV(1);
                }
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("send_all_vitality_all"), true);
            }
        }
    }
}
