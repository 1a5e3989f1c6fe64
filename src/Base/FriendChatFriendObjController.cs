/*
 * Runs the friend tab of the chat panel. It loads its prefab under the panel, links a left (list)
 * and right (chat) sub-controller, and holds the panel's friend dictionary plus a list sorted by
 * battle power that is built from it on demand. Adding or removing a friend updates both
 * collections and asks the left part to redraw. Two timers re-fetch friend data and poll for chat
 * messages. A "refresh_chat_after_fetch" listener sends fetched messages to the right part when
 * they belong to the open conversation, and OnDestroy removes that listener.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Base
{
    public class FriendChatFriendObjController
    {
        /// <summary>
        /// Prefab asset name that Create loads.
        /// </summary>
        const string OBJ_NAME = "friendChatPanel_friend";

        const float INFO_UPDATE_TIME = 60f;

        LSharpBehavior mBehavior;
        GameObject mZoneBtn;

        /// <summary>
        /// Keyed by gpId; Init replaces this empty dictionary with the one from the panel.
        /// </summary>
        Dictionary<string, FriendData> mFriendDic = new Dictionary<string, FriendData>();

        /// <summary>
        /// Built on the first GetSortedFriendList call and afterwards kept in step by AddAFriend
        /// and RemoveFriend instead of being rebuilt.
        /// </summary>
        List<FriendData> friendSortedList;

        public FriendChatPanelController parent;
        public FriendChatFriendObjLeftController leftPart;
        public FriendChatFriendObjRightController rightPart;

        public FriendChatFriendObjController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            leftPart = BaseBehavior.GetControllerObj<FriendChatFriendObjLeftController>(mBehavior.GetCtrl("leftPart"));
            rightPart = BaseBehavior.GetControllerObj<FriendChatFriendObjRightController>(mBehavior.GetCtrl("rightPart"));
            mZoneBtn = mBehavior.GetCtrl("ZoneBtn");
            UIEventListener.Get(mZoneBtn).onClick = OnZone;

        }

        public static FriendChatFriendObjController Create(GameObject parent, FriendChatPanelController parentCtrl)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(OBJ_NAME);
            NGUIUtility.SetParent(go, parent);

            FriendChatFriendObjController e = BaseBehavior.GetControllerObj<FriendChatFriendObjController>(go);

            e.Init(parentCtrl);

            // Depth is adjusted after Init, relative to the owning panel's depth.
            NGUIUtility.AdjustPanelDepth(go, parentCtrl.uiPanel.depth, false);

            return e;
        }

        void OnZone(GameObject go)
        {
            MainZonePanelCtr.Create(PlayerInfo.GetInstance().GetGpId());
        }

        public bool IsFriend(string gpId)
        {
            return mFriendDic.ContainsKey(gpId);
        }

        public FriendData GetFriendData(string gpId)
        {
            if (IsFriend(gpId))
            {
                return mFriendDic[gpId];
            }

            return null;
        }

        /// <summary>
        /// An unknown gpId only logs an error and returns.
        /// </summary>
        public void RemoveFriend(FriendData oldData)
        {
            if (!mFriendDic.ContainsKey(oldData.gpId))
            {
                BJDebug.LogError("∑(っ °Д °;)っ ！！！！ [Oops! Something is Wrong]：你想要删除的好友并不存在啊");
                return;
            }

            List<FriendData> sortedList = GetSortedFriendList();
            // Removes the instance stored in the dictionary, so a different FriendData object with
            // the same gpId still removes the right entry.
            sortedList.Remove(mFriendDic[oldData.gpId]);
            mFriendDic.Remove(oldData.gpId);



            leftPart.InitDynamicPart(1, false);
        }

        /// <summary>
        /// A gpId that is already present is logged and ignored. Otherwise the friend is placed
        /// before the first entry with equal or lower power, keeping the list in descending order.
        /// For example, adding 500 to [900, 500, 300] puts it at index 1, ahead of the existing
        /// 500.
        /// </summary>
        public void AddAFriend(FriendData newData)
        {
            if (mFriendDic.ContainsKey(newData.gpId))
            {
                BJDebug.Log("∑(っ °Д °;)っ ！！！！ [Oops! Something is Wrong]：你想要添加的好友已经存在了");
                return;
            }

            mFriendDic[newData.gpId] = newData;
            List<FriendData> sortedList = GetSortedFriendList();

            bool added = false;

            for (var i = 0; i < sortedList.Count; i++)
            {
                var ee = sortedList[i];
                if (newData.battlePower >= ee.battlePower)
                {
                    sortedList.Insert(i, newData);

                    added = true;
                    break;
                }
            }

            if (!added)
            {
                sortedList.Add(newData);
            }

            leftPart.InitDynamicPart(1, false);
            rightPart.RefreshChatInfo();
        }

        /// <summary>
        /// 根据战力排序，战力大的在top位置
        /// </summary>
        /// <returns></returns>
        public List<FriendData> GetSortedFriendList()
        {
            // The list is sorted from the highest battle power down.
            if (friendSortedList == null)
            {
                friendSortedList = new List<FriendData>();
                foreach(var friend in mFriendDic.Values)
                {
                    friendSortedList.Add(friend);
                }
                // Sorts from highest battle power down. Equal powers compare as 0 and, since the
                // sort is not stable, come out in no fixed order.
                friendSortedList.Sort(delegate (FriendData a, FriendData b)
                {
                    if (a.battlePower > b.battlePower)
                    {
                        return -1;
                    }

                    if (a.battlePower < b.battlePower)
                    {
                        return 1;
                    }

                    return 0;
                });
            }
            return friendSortedList;
        }

        public void OnChooseItem(FriendData data)
        {
            rightPart.RefreshChatInfo(data);
        }

        /// <summary>
        /// parent must be set before the friend dictionary is read from it.
        /// </summary>
        void Init(FriendChatPanelController parentCtrl)
        {
            parent = parentCtrl;

            mFriendDic = parent.GetFriendDic();

            leftPart.BaseInit(mBehavior, this);
            rightPart.BaseInit(mBehavior, this);

            UIPanel[] panels = mBehavior.transform.GetComponentsInChildren<UIPanel>(true);

            // One timer drives RefreshFriendData using INFO_UPDATE_TIME. The message poll uses the
            // configured chat refresh time and is attached to this object's parent rather than to
            // this object.
            Timer.Create(mBehavior.gameObject, RefreshFriendData, 1f, INFO_UPDATE_TIME).StartTimer();
            Timer.Create(mBehavior.transform.parent.gameObject, RefreshMessage, 1f, GlobalConfig.GetInstance().chatMsgRefreshTime).StartTimer();
            EventNotificationCenter.GetInstance().AddListener <JsonValue, bool, string> ("refresh_chat_after_fetch", WhenReceiveMessage);
        }

        /// <summary>
        /// The recent list is redrawn only when asked. A message is appended only if its gpId
        /// matches the conversation the right part shows.
        /// </summary>
        void WhenReceiveMessage(JsonValue dialogJson, bool isNeedRefreshRecent, string gpId)
        {

            if (isNeedRefreshRecent)
            {
                leftPart.InitDynamicPart(2, false);
            }

            if (rightPart.GetCurrentGpId() == gpId)
            {
                rightPart.AddNewMessage(dialogJson);
            }
        }

        /// <summary>
        /// The float comes from the timer and is unused.
        /// </summary>
        public void RefreshFriendData(float noUse)
        {
            //获取最新的好友数据，体力值等等
            parent.RefreshNetInit();
            leftPart.RefreshStranger();
        }

        private void RefreshMessage(float noUse)
        {
            // The command has no reply callback and is sent as non-blocking.
            SocketNetCommand net = new SocketNetCommand(NetProtocol.ON_GET_CHAT, null);
            net.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            net.SetIsBlock(false);
            SocketManager.GetInstance().Send(net);
        }

        public void OnDestroy()
        {
            Debug.Log("OnDestroy");
            // Pairs with AddListener in Init. Without this removal, the event center keeps calling
            // WhenReceiveMessage after the tab is gone.
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue, bool, string>("refresh_chat_after_fetch", WhenReceiveMessage);
        }
    }
}
