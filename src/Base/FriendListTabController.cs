/*
 * Drives the friend-list tab: one item per friend, kept in step with FriendManager's list, plus
 * the "get all" and "send all" vitality buttons. The constructor looks up the widgets, sets the
 * texts and the received/max counter, and subscribes to "refresh_item" and "refresh_label";
 * OnDestroy removes those listeners and the list callback. A "refresh_item" event makes Init the
 * list callback and requests the list, so Init runs when the data arrives. allItemCtrl and
 * infoList hold the same uids, one per shown item, and Init adds and trims both together.
 */
using System.Collections.Generic;
using SystemDelegate;
using UnityEngine;

namespace Base
{
    public class FriendListTabController 
    {
        public GameObject itemParent;
        public GameObject preFriendItem;
        /// <summary>
        /// Uids in the order their items were created; Init walks it from the end to find items to
        /// remove.
        /// </summary>
        private List<int> infoList = new List<int>();
        /// <summary>
        /// Keyed by uid, so a friend who already has an item is not given a second one.
        /// </summary>
        private Dictionary<int, FriendItemController> allItemCtrl = new Dictionary<int, FriendItemController>();

        private bool needRefresh_;
        private LSharpBehavior behavior_;
        private ListIsNullTipControl mTipControl;
        /// <summary>
        /// Uids whose vitality has been received, mapped to their JSON value; entries are only
        /// added, so it grows across get-all replies.
        /// </summary>
        private Dictionary<int, JsonValue> receiveGpIds_ = new Dictionary<int, JsonValue>();//领取的id

        public UILabel friend_all_get;

        public UILabel friend_all_send; /// <summary>
                                        ///  领取赠送界面数据 一键领取，一键赠送
                                        /// </summary>

        public GameObject request_get_all_btn;
        public UILabel get_all_label_title;
        public GameObject request_send_all_btn;
        public UILabel get_all_label_value;

        public FriendListTabController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }

        public void InitStart()
        {
            itemParent = behavior_.GetCtrl("friend_list_item_parent");
            preFriendItem = behavior_.GetCtrl("pre_list_item_obj");

            friend_all_get = behavior_.GetLabel("friend_all_get");
            friend_all_send = behavior_.GetLabel("friend_all_send");
            request_get_all_btn = behavior_.GetCtrl("request_get_all_btn");
            request_send_all_btn = behavior_.GetCtrl("request_send_all_btn");
            get_all_label_title = behavior_.GetLabel("get_all_label_title");
            get_all_label_value = behavior_.GetLabel("get_all_label_value");
            friend_all_get.text = LanguageManager.GetInstance().GetText("get_all_vitality");
            friend_all_send.text = LanguageManager.GetInstance().GetText("send_all_vitality");
            get_all_label_title.text = LanguageManager.GetInstance().GetText("friend_get_num_receive");

            UIEventListener.Get(request_get_all_btn).onClick = OnGetAll;
            UIEventListener.Get(request_send_all_btn).onClick = OnSendAll;
            // Counter text is "received/max", e.g. 3 received with a cap of 20 shows "3/20".
            get_all_label_value.text = (FriendManager.GetInstance().GetRecePpNum() + "/" + FriendManager.GetInstance().GetFriendRecePpMaxCount());
            EventNotificationCenter.GetInstance().AddListener("refresh_item", RefreshItem);
            EventNotificationCenter.GetInstance().AddListener("refresh_label", RefreshLabel);
        }

        public void OnGetAll(GameObject go)
        {
            // The request goes out while the received count is at or below the cap; above it only
            // a weak tip is shown.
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

        private void SuccessGetAll(JsonValue jsonData)
        {

            // Only "sc" 0 is handled; any other code leaves the tab unchanged with no message.
            if (jsonData.Get("sc").GetInt() == 0)
            {
                // An empty id list shows the failure tip and returns before the counter or any
                // item is touched.
                if (jsonData.Get("receiveGpIds").GetLength() == 0)
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("get_fail_vitality_all"), true);
                    return;
                }
                for (int a = 0; a < jsonData.Get("receiveGpIds").GetLength(); a++)
                {
                    // Guards Add against uids already stored, which would otherwise throw.
                    if (!receiveGpIds_.ContainsKey(jsonData.Get("receiveGpIds").Get(a).GetInt()))
                    {
                        receiveGpIds_.Add(jsonData.Get("receiveGpIds").Get(a).GetInt(), jsonData.Get("receiveGpIds").Get(a));
                    }
                }

                // Passes the number of uids in this reply, e.g. 5 ids gives 5, then redraws the
                // counter from FriendManager.
                FriendManager.GetInstance().SetRecePpNum(jsonData.Get("receiveGpIds").GetLength());
                get_all_label_value.text = (FriendManager.GetInstance().GetRecePpNum() + "/" + FriendManager.GetInstance().GetFriendRecePpMaxCount());

                foreach (FriendItemController item in allItemCtrl.Values)
                {
                    // Matches against the whole accumulated set, not just this reply; getV is set
                    // on the item's info and on FriendManager's copy before the button redraws.
                    if (receiveGpIds_.ContainsKey(item.ReturnFriendInfo().uid))
                    {
                        item.ReturnFriendInfo().getV = 1;
                        FriendManager.GetInstance().GetFriendByUid(item.ReturnFriendInfo().uid).getV = 1;
                        item.RefVitalityBtn();
                    }
                }
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("get_suc_vitality_all"), true);
                RewardInfo rewardInfo = RewardInfo.CreateRewardInfo(jsonData.Get("rewardInfo"));

                EventNotificationCenter.GetInstance().Broadcast<int>("guide_network_event", 0);

            }
        }

        public void OnSendAll(GameObject go)
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_FRIEND_VITALITY_SEND_ALL, SuccessSendAll);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            SocketManager.GetInstance().Send(command);
        }

        private void SuccessSendAll(JsonValue jsonData)
        {
            if (jsonData.Get("sc").GetInt() == 0)
            {
                // Every shown item is marked as sent; the reply's content is not checked beyond
                // "sc".
                foreach (FriendItemController item in allItemCtrl.Values)
                {
                    item.ReturnFriendInfo().sendV = 1;
                    FriendManager.GetInstance().GetFriendByUid(item.ReturnFriendInfo().uid).sendV = 1;
                    item.RefVitalityBtn();
                }
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("send_all_vitality_all"), true);
            }
        }

        public void RefreshItem()
        {
            // Replaces any earlier list callback; OnDestroy sets it back to null.
            FriendManager.GetInstance().onNotifyGetFriendList = Init;
            FriendManager.GetInstance().SendGetFriendRequest();
        }

        public void RefreshLabel()
        {
            int friendCount = FriendManager.GetInstance().GetFriendCount();
            get_all_label_value.text = (FriendManager.GetInstance().GetRecePpNum() + "/" + FriendManager.GetInstance().GetFriendRecePpMaxCount());
        }

        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("refresh_item", RefreshItem);
            EventNotificationCenter.GetInstance().RemoveListener("refresh_label", RefreshLabel);
            FriendManager.GetInstance().onNotifyGetFriendList = null;
        }

        /// <summary>
        /// Sorts by fightPower descending through the negated CompareTo, e.g. 900 before 500; a
        /// null f1 comes before a non-null f2 and two nulls compare equal.
        /// </summary>
        public static int FriendSort(FriendInfo f1, FriendInfo f2)
        {
            if (f1 == null)
            {
                if (f2 == null)
                {
                    return 0;
                }
                return -1;                
            }

            return -f1.fightPower.CompareTo(f2.fightPower);
        }

        public void Init()//登录之后获取列表数据
        {
            List<FriendInfo> list = FriendManager.GetInstance().GetFriendList();
            // List.Sort reorders the list returned by FriendManager in place.
            list.Sort(FriendSort);
            if (list.Count > 0)
            {
                foreach (FriendInfo info in list)
                {
                    // Existing items are kept untouched; only new uids get an item, appended to
                    // infoList.
                    if (allItemCtrl.ContainsKey(info.uid))
                    {
                        continue;
                    }
                    FriendItemController obj = FriendItemController.Create(itemParent, preFriendItem, info);
                    allItemCtrl.Add(info.uid, obj);
                    infoList.Add(info.uid);
                }
                // Trim pass from the last uid toward the front until counts match: items for A,B,C
                // with list A,C gives count 3 > 2, index 2 (C) is kept, index 1 (B) is removed and
                // destroyed, and the count of 2 ends the loop.
                int index = infoList.Count-1;
                while (infoList.Count > list.Count)
                {
                    bool isStillFriend = false;
                    int key = infoList[index];
                    foreach (FriendInfo info in list)
                    {
                        if (info.uid == key)
                        {
                            isStillFriend = true;
                            break;
                        }
                    }
                    if (!isStillFriend)
                    {
                        infoList.Remove(key);                        
                        allItemCtrl[key].Destroy();
                        allItemCtrl.Remove(key);
                    }
                    index--;
                }

                // Asks the grid to lay out its children again after adds and removals.
                itemParent.GetComponent<UIGrid>().repositionNow = true;
            }
            else
            {
                // With no friends, every child is removed, and allItemCtrl and infoList are
                // emptied with them.
                BJUtility.PurgeChildren(itemParent);
                allItemCtrl.Clear();
                infoList.Clear();
                // The empty-list tip is created once on the tab's object and shown again on later
                // empty refreshes.
                if (mTipControl != null)
                {
                    mTipControl.ShowTip();
                }
                else
                {
                    string tip = LanguageManager.GetInstance().GetText("select_friend_none_tip");
                    mTipControl = ListIsNullTipControl.Create(tip, behavior_.gameObject, true);
                }
            }            
        }
    }
}
