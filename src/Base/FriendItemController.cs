/*
 * Controls one row of the friend list, extending the base item with extra buttons. Button three
 * opens the info panel for this friend, button four claims vitality from them and button five
 * sends vitality to them. Each vitality reply with sc == 0 updates both the row's own FriendInfo
 * and FriendManager's copy, then redraws the buttons through RefVitalityBtn. Deleting through the
 * row closes any info panel it opened and tells listeners to redraw the list.
 */
using UnityEngine;

namespace Base
{
    public class FriendItemController : FriendBaseItemController
    {
        private LSharpBehavior behavior_;
        private FriendInfo mInfo;
        /// <summary>
        /// Holds the info panel last opened from this row, so a confirmed deletion can close it.
        /// </summary>
        public FriendInfoPanelController mInfoPanCtr;

        public FriendItemController(LSharpBehavior behavior)
            : base(behavior)
        {
            behavior_ = behavior;
            // The extra buttons are wired here, after the base constructor, so that the base setup
            // runs first.
            InitStart();
        }

        public override void InitStart()
        {
            base.InitStart();
            UIEventListener.Get(threeBtn).onClick = OnDesBtn;
            UIEventListener.Get(fourBtn).onClick = OnGetV;
            UIEventListener.Get(fiveBtn).onClick = OnSendV;
        }

        public static FriendItemController Create(GameObject parent, GameObject preItem, FriendInfo info)
        {
            // The template item is cloned under the parent and activated before its controller is
            // fetched.
            GameObject obj = NGUITools.AddChild(parent, preItem);
            obj.SetActive(true);
            FriendItemController ctl = BaseBehavior.GetControllerObj<FriendItemController>(obj);
            ctl.Init(info);
            // mInfo is assigned after Init, so Init and RefVitalityBtn read the base class's
            // friendInfo_ rather than this field.
            ctl.mInfo = info;
            return ctl;
        }

        public override void Init(FriendInfo info)
        {
            base.Init(info);
            firstBtnLabel.text = LanguageManager.GetInstance().GetText("fight_for_play");
            secondBtnLabel.text = LanguageManager.GetInstance().GetText("friend_visit");
            threeBtnLabel.text = LanguageManager.GetInstance().GetText("friend_do_btn_lab");
            fourBtnLabel.text = LanguageManager.GetInstance().GetText("get_vitality");
            fiveBtnLabel.text = LanguageManager.GetInstance().GetText("send_vitality");
            RefVitalityBtn();
        }

        void OnDesBtn(GameObject go)
        {
            mInfoPanCtr = FriendInfoPanelController.Create(mInfo, this);
        }

        /// <summary>
        /// hasPp == 1 keeps the claim button visible; getV == 1 then disables it, dims it to alpha
        /// 0.31 and shows the claimed text. Any other hasPp hides the button. The send button is
        /// handled the same way through sendV and also loses its collider while it is disabled.
        /// </summary>
        public void RefVitalityBtn()
        {
            if (friendInfo_.hasPp == 1)
            {
                if (friendInfo_.getV == 1)
                {
                    fourBtn.GetComponent<UIButton>().enabled = false;
                    friend_four_btn_sprite.alpha = 0.31f;
                    fourBtnLabel.text = LanguageManager.GetInstance().GetText("get_vitalited");
                }
                else
                {
                    fourBtn.GetComponent<UIButton>().enabled = true;
                    fourBtnLabel.text = LanguageManager.GetInstance().GetText("get_vitality");
                }
            }
            else
            {
                fourBtn.SetActive(false);
            }


            if (friendInfo_.sendV == 1)
            {
                fiveBtn.GetComponent<UIButton>().enabled = false;
                fiveBtn.GetComponent<BoxCollider>().enabled = false;
                fiveBtnLabel.text = LanguageManager.GetInstance().GetText("send_vitalited");
                friend_five_btn_sprite.alpha = 0.31f;
            }
            else
            {
                fiveBtn.GetComponent<UIButton>().enabled = true;
                fiveBtn.GetComponent<BoxCollider>().enabled = true;
                fiveBtnLabel.text = LanguageManager.GetInstance().GetText("send_vitality");
            }
        }
        public FriendInfo ReturnFriendInfo()
        {
            return friendInfo_;
        }

        public void OnGetV(GameObject obj)
        {
            // The claim request is sent while FriendManager's received count is 30 or less, so a
            // count of 30 still sends and 31 shows the "full" tip.
            if (FriendManager.GetInstance().GetRecePpNum() <= 30)
            {
                SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_FRIEND_VITALITY_GET,SuccessGet);
                cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
                cmd.AddField("friendGpId", GetFriendItemUid());
                SocketManager.GetInstance().Send(cmd);
            }
            else
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("get_full_fail_msg"),true);
            }
        }

        private void SuccessGet(JsonValue jsonData)
        {
            // Replies with a nonzero sc are ignored and the buttons stay as they were.
            if (jsonData.Get("sc").GetInt() == 0)
            {
                friendInfo_.getV = 1;
                FriendManager.GetInstance().SetRecePpNum(1);
                // The manager's copy is looked up by uid and marked too, so the flag survives a
                // rebuild of the list.
                FriendManager.GetInstance().GetFriendByUid(friendInfo_.uid).getV = 1;
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("get_suc_vitality"), true);
                RewardInfo vitalityReward = RewardInfo.CreateRewardInfo(jsonData.Get("rewardInfo"));
                // The guide and label listeners are notified before the buttons are redrawn.
                EventNotificationCenter.GetInstance().Broadcast<int>("guide_network_event", 0);
                EventNotificationCenter.GetInstance().Broadcast("refresh_label");
                RefVitalityBtn();
            }
        }

        public void OnSendV(GameObject obj)
        {
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_FRIEND_VITALITY_SEND, SuccessSend);
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            cmd.AddField("friendGpId", GetFriendItemUid());
            SocketManager.GetInstance().Send(cmd);
        }

        private void SuccessSend(JsonValue jsonData)
        {
            if (jsonData.Get("sc").GetInt() == 0)
            {
                friendInfo_.sendV = 1;
                FriendManager.GetInstance().GetFriendByUid(friendInfo_.uid).sendV = 1;
                // The success tip puts the friend's nickname into the localized format string.
                BasicWidgetFactory.GetInstance().CreateWeakTip(string.Format(LanguageManager.GetInstance().GetText("send_suc_vitality"),friendInfo_.nickName), true);
                RefVitalityBtn();
            }
        }

        public void Destroy()
        {
            GameObject.Destroy(behavior_.gameObject);
        }

        public void RemoveFriend(GameObject go)
        {
            SendDeleteFriend();
        }

        /// <summary>
        /// Sends the friend's numeric uid, unlike the info panel's direct delete route, which sends
        /// it as text.
        /// </summary>
        public void SendDeleteFriend()
        {
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_DELETE_FRIEND_RELATION, OnGetDeleteFriendMsg);
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            cmd.AddField("id", friendInfo_.uid);
            SocketManager.GetInstance().Send(cmd);
        }

        public void OnGetDeleteFriendMsg(JsonValue json)
        {
            // An open info panel is closed and the reference cleared before the friend is removed
            // from the manager.
            if (mInfoPanCtr != null)
            {
                mInfoPanCtr.Exit();
                mInfoPanCtr = null;
            }
            FriendManager.GetInstance().DeleteFriendByUid(friendInfo_.uid);
            EventNotificationCenter.GetInstance().Broadcast("refresh_item");
        }
    }
}
