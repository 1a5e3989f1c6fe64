/*
 * Drives one pending friend request entry, with visit, refuse and agree buttons and a line showing
 * the applicant's message. Agree and refuse each send a one-element id array to the server. On a
 * success that should drop the entry, it hides itself and reports to the finish delegate whether
 * the player was added, along with the applicant's uid.
 */
using UnityEngine;
using SystemDelegate;

namespace Base
{
    public class FriendChatRequestItemController : FriendBaseItemController
    {
        /// <summary>
        /// Called with (true, uid) after a successful agree and with (false, uid) after a refuse or
        /// when the other side is full. It is skipped while null.
        /// </summary>
        private BoolIntDelegate finishDelegate_;
        private string playerGpId_;
        private LSharpBehavior behavior_;

        public FriendChatRequestItemController(LSharpBehavior behavior) : base(behavior)
        {
            behavior_ = behavior;
            this.InitStart();
        }
        public GameObject gameObject
        {
            get
            {
                return behavior_.gameObject;
            }
        }

        public override void InitStart()
        {
            base.InitStart();
            UIEventListener.Get(firstBtn).onClick = OnVisit;
            UIEventListener.Get(secondBtn).onClick = OnRefuse;
            UIEventListener.Get(threeBtn).onClick = OnAgree;
            firstBtnLabel.text = LanguageManager.GetInstance().GetText("friend_visit");
            secondBtnLabel.text = LanguageManager.GetInstance().GetText("basic_refuse");
            threeBtnLabel.text = LanguageManager.GetInstance().GetText("basic_agree");
        }

        /// <summary>
        /// The base fields are filled first, then the applicant message is put into the localized
        /// request text.
        /// </summary>
        public override void Init(FriendInfo info)
        {
            base.Init(info);
            behavior_.GetLabel("friend_request_info").text = string.Format(LanguageManager.GetInstance().GetText("friend_request_info"), info.applyMsg);
        }
        public void SetRemoveDelegate(BoolIntDelegate finishDelegate)
        {
            this.finishDelegate_ = finishDelegate;
        }

        /// <summary>
        /// The friends in "addFriends" are added to FriendManager before the list is notified, so
        /// the friend count is current for the next agree.
        /// </summary>
        private void OnAgreeSuccess(JsonValue json)
        {
            JsonValue friendInfo = json.Get("addFriends");
            FriendManager.GetInstance().AddFriends(friendInfo);
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_agree_to_add.ToString()), true);
            gameObject.SetActive(false);
            if (finishDelegate_ != null)
            {
                finishDelegate_(true, friendInfo_.uid);
            }
        }

        private void OnAgreeFail(JsonValue json)
        {
            int error_code = json.Get("sc").GetInt();
            // Only the full-list code is handled; for any other failure code the entry stays
            // visible and nothing is reported.
            if (error_code == NetStatusCode.FRIEND_COUNT_TO_MAX)
            {
                //如果是自己满了
                if (FriendManager.GetInstance().GetFriendCount() >= FriendManager.GetInstance().GetFriendMaxCount())
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_fail_add_count_to_max.ToString()), true);
                }
                else
                {
                    gameObject.SetActive(false);
                    if (finishDelegate_ != null)
                    {
                        finishDelegate_(false, friendInfo_.uid);
                    }

                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_fail_add_opposite_count_to_max.ToString()), true);
                }
            }
        }

        /// <summary>
        /// Checks the player's own cap locally first. With 50 friends and a cap of 50, no request
        /// is sent.
        /// </summary>
        public void OnAgree(GameObject go)
        {
            if (FriendManager.GetInstance().GetFriendCount() >= FriendManager.GetInstance().GetFriendMaxCount())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_fail_add_count_to_max.ToString()), true);
                return;
            }
            // The ids field is an array holding only this entry's uid.
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_AGREE_FRIEND_REQUEST, OnAgreeSuccess, OnAgreeFail);
            JsonValue array = JsonValue.Array();
            array.Add(friendInfo_.uid);
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            cmd.AddField("ids", array);
            SocketManager.GetInstance().Send(cmd);
        }

        public void OnRefuse(GameObject go)
        {
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_REFUSE_FRIEND_REQUEST, OnRefuseSuccess);
            JsonValue array = JsonValue.Array();
            array.Add(friendInfo_.uid);
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            cmd.AddField("ids", array);
            SocketManager.GetInstance().Send(cmd);
        }
        /// <summary>
        /// Refusing never reports an add, so the delegate gets false.
        /// </summary>
        private void OnRefuseSuccess(JsonValue json)
        {
            gameObject.SetActive(false);
            if (finishDelegate_ != null)
            {
                finishDelegate_(false, friendInfo_.uid);
            }
        }

        public GameObject GetItemObj()
        {
            return behavior_.gameObject;
        }
    }
}
