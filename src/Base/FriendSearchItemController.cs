/*
 * Controls one row used both in the recommended/search list and in the blacklist, with a
 * remove-from-blacklist button and an add-friend button. The two Create overloads clone the prefab
 * under a parent and differ in the owner they keep: the blacklist one stores mBlackListCtr and
 * passes a null tab controller, the search one stores the tab controller. Adding opens
 * FriendAddPanelController for this player's uid after blacklist and level checks, and that
 * panel's replies come back to the handlers here. Removing from the blacklist talks to the server
 * directly and deletes the row on reply.
 */
using SystemDelegate;
using UnityEngine;

namespace Base
{
    public class FriendSearchItemController : FriendBaseItemController//搜索列表
    {
        /// <summary>
        /// Null for rows made by the blacklist Create; the add-reply handlers call into it.
        /// </summary>
        private FriendSearchTabController tabController_;
        /// <summary>
        /// Set only by the blacklist Create; the remove-reply handlers use its grid.
        /// </summary>
        private FriendBlackListTabController  mBlackListCtr;

        private LSharpBehavior behavior_;

        public FriendSearchItemController(LSharpBehavior behavior)
            : base(behavior)
        {
            behavior_ = behavior;
            InitStart();
        }

        public override void InitStart()
        {
            base.InitStart();
            UIEventListener.Get(secondBtn).onClick = OnRemoveBlackList;
            UIEventListener.Get(threeBtn).onClick = OnAdd;
        }

        public static FriendSearchItemController Create(GameObject parent, GameObject preItem, FriendBlackListTabController blackListCtr,FriendInfo info)
        {
            // NGUITools.AddChild clones preItem as a child of parent; the clone is then activated
            // because the template may be hidden.
            GameObject itemObj = NGUITools.AddChild(parent, preItem);
            itemObj.SetActive(true);
            FriendSearchItemController controller = BaseBehavior.GetControllerObj<FriendSearchItemController>(itemObj);
            controller.mBlackListCtr = blackListCtr;
            controller.Init(null, info);
            return controller;
        }

        public static FriendSearchItemController Create(GameObject parent, GameObject preItem, FriendSearchTabController tabController, FriendInfo info)
        {
            GameObject itemObj = NGUITools.AddChild(parent, preItem);
            itemObj.SetActive(true);
            FriendSearchItemController controller = BaseBehavior.GetControllerObj<FriendSearchItemController>(itemObj);
            controller.Init(tabController, info);
            return controller;
        }

        public void Init(FriendSearchTabController tabController, FriendInfo info)
        {
            base.Init(info);
            tabController_ = tabController;
            secondBtnLabel.text = LanguageManager.GetInstance().GetText("friend_delete_blackList");
            threeBtnLabel.text = LanguageManager.GetInstance().GetText("friend_add");
        }

        #region Player operation with search list.

        public void OnRemoveBlackList(GameObject go)
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_REMOVE_BLACKLIST, OnSuccessRemoveBlack, OnFailRemoveBlack);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("targetGpId", friendInfo_.uid);
            SocketManager.GetInstance().Send(command);
        }

        public void OnAdd(GameObject go)
        {
            // A player in the local blacklist cannot be added; only a tip is shown.
            if (FriendManager.GetInstance().IsInBlackList(friendInfo_.uid))
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("player_in_blackList_tip"), true);
            }
            else
            {
                if (friendInfo_.mLimit.ApplyIsEnough())
                {
                    // The uid goes to the panel as a string, which it sends as the "fGpId" field.
                    FriendAddPanelController.Create(OnAddFriendSuccess, OnAddFriendFail, friendInfo_.uid.ToString());
                }
                else
                {
                    // The localized text's placeholder is filled with the required level
                    // mAddLevel.
                    WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("add_friend_lv_limit"), friendInfo_.mLimit.mAddLevel),true);
                }
            }
        }

        private void OnSuccessRemoveBlack(JsonValue json)
        {
            // Object.Destroy takes effect at the end of the frame, so the grid is flagged to lay
            // out again rather than repositioned at once.
            UnityEngine.Object.Destroy(behavior_.gameObject);
            mBlackListCtr.container.repositionNow = true;
            FriendManager.GetInstance().DeleteBlackListByUid(friendInfo_.uid);
        }

        private void OnFailRemoveBlack(JsonValue json)
        {
           
            // Failure is handled exactly like success: the row is destroyed and the local
            // blacklist entry dropped.
            UnityEngine.Object.Destroy(behavior_.gameObject);
            mBlackListCtr.container.repositionNow = true;
            FriendManager.GetInstance().DeleteBlackListByUid(friendInfo_.uid);
        }

        // 添加好友-成功
        private void OnAddFriendSuccess(JsonValue json)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_send_add_request.ToString()), true);

            // Drops this row from the tab's list; the row itself stays in the grid.
            tabController_.AddFriendFinish(this);
        }

        // 添加好友-失败
        private void OnAddFriendFail(JsonValue json)
        {
            // Each known code shows its own tip; other codes show nothing, and AddFriendFinish
            // runs either way.
            int sc = json.Get("sc").GetInt();
            if (sc == NetStatusCode.HAS_BEEN_FRIEND)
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
            if (sc == NetStatusCode.HAS_FRIEND_REQUEST_TO_BE_PROCESSED)//有人向你发送请求
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("has_friend_request_toBe_processed"), true);
                // Another player has already asked, so the incoming request list is fetched again.
                FriendManager.GetInstance().SendGetFriendRequest();
            }

            if (sc == NetStatusCode.NO_LEVEL_TO_SEND
                || sc == NetStatusCode.BE_BLACK_LIST
                || sc == NetStatusCode.TARGET_IN_MY_BLACK_LIST
                || sc == NetStatusCode.NO_LEVEL_TO_ADD)
            {
                // These four codes share one text key built from the code's number, "chat_error_"
                // followed by sc.
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("chat_error_" + sc), true);
            }

            tabController_.AddFriendFinish(this);
        }

        #endregion
    }

}
