/*
 * Controls one row of the incoming friend-request list, using the visit, refuse and agree buttons
 * set up by FriendBaseItemController. Init stores the request's FriendInfo through the base plus a
 * finish callback that receives the requester's uid once the request leaves the list. Agree and
 * refuse each send that single uid wrapped in a JSON array under "ids". On success the request is
 * removed from FriendManager and the callback fires; agreeing also adds the player as a friend.
 */
using SystemDelegate;
using UnityEngine;
using System;

namespace Base
{
    public class FriendRequestItemController : FriendBaseItemController//请求界面
    {
        /// <summary>
        /// May be null; every call site checks before invoking.
        /// </summary>
        private IntDelegate finishDelegate_ = null;
        private string playerGpId_;
        private LSharpBehavior behavior_;

        public FriendRequestItemController(LSharpBehavior behavior)
            : base(behavior)
        {
            behavior_ = behavior;
            InitStart();
        }
        public override void InitStart()
        {
            base.InitStart();
            UIEventListener.Get(firstBtn).onClick = OnVisit;
            UIEventListener.Get(secondBtn).onClick = OnRefuse;
            UIEventListener.Get(threeBtn).onClick = OnAgree;
        }
        public void Init(FriendInfo info,IntDelegate finishDelegate)
        {
            base.Init(info);
            finishDelegate_ = finishDelegate;
            firstBtnLabel.text = LanguageManager.GetInstance().GetText("friend_visit");
            secondBtnLabel.text = LanguageManager.GetInstance().GetText("basic_refuse");
            threeBtnLabel.text = LanguageManager.GetInstance().GetText("basic_agree");
        }

        // 同意好友申请-成功
        private void OnAgreeSuccess(JsonValue json)
        {
            JsonValue jsonData = json.Get("addFriendIds");
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_agree_to_add.ToString()), true);
            // The request is removed before the callback, so a list rebuilt from FriendManager
            // inside the callback no longer contains it.
            FriendManager.GetInstance().RemoveFriendRequest(friendInfo_);
            if (finishDelegate_ != null)
            {
                finishDelegate_(friendInfo_.uid);
            }
            FriendManager.GetInstance().AddFriend(friendInfo_);
        }

        // 同意好友申请-失败
        private void OnAgreeFail(JsonValue json)
        {
            int sc = json.Get("sc").GetInt();
            // Only FRIEND_COUNT_TO_MAX is handled. If the local list is full the tip says so and
            // the row stays; otherwise the other player's list is full, so the request is dropped
            // and the row finished.
            if (sc == NetStatusCode.FRIEND_COUNT_TO_MAX)
            {
                if (FriendManager.GetInstance().GetFriendCount() >= FriendManager.GetInstance().GetFriendMaxCount())
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_fail_add_count_to_max.ToString()), true);
                }
                else
                {
                    FriendManager.GetInstance().RemoveFriendRequest(friendInfo_);
                    if (finishDelegate_ != null)
                    {
                        finishDelegate_(friendInfo_.uid);
                    }
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_fail_add_opposite_count_to_max.ToString()), true);
                }
            }
        }

        #region Player operation with request list.

        public void OnAgree(GameObject go)
        {
            // At or over the local cap only a tip is shown and no request is sent.
            if (FriendManager.GetInstance().GetFriendCount() >= FriendManager.GetInstance().GetFriendMaxCount())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_fail_add_count_to_max.ToString()), true);
            }
            else
            {
                SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_AGREE_FRIEND_REQUEST, OnAgreeSuccess, OnAgreeFail);
                // The uid is sent as a one-element array; the request tab's agree-all calls this
                // once per row.
                JsonValue jsonValue = JsonValue.Array();
                jsonValue.Add(friendInfo_.uid);
                command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
                command.AddField("ids", jsonValue);
                SocketManager.GetInstance().Send(command);
            }
        }

        public void OnRefuse(GameObject go)
        {
            // No failure handler is given, so only a successful reply removes the row.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_REFUSE_FRIEND_REQUEST, OnRefuseSuccess);
            JsonValue jsonValue = JsonValue.Array();
            jsonValue.Add(friendInfo_.uid);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("ids", jsonValue);
            SocketManager.GetInstance().Send(command);
        }

        private void OnRefuseSuccess(JsonValue json)
        {
            FriendManager.GetInstance().RemoveFriendRequest(friendInfo_); 
            if (finishDelegate_ != null)
            {
                finishDelegate_(friendInfo_.uid);
            }    
        }
        #endregion

        public GameObject GetItemObj()
        {
            // Returns the row's own GameObject from the behavior it was built on.
            return behavior_.gameObject;
        }

    }

}
