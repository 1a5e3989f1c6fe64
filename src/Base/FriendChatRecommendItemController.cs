/*
 * Drives one entry in the recommended-friends list, adding a "send friend request" action on the
 * third button. Clicking it opens the add-friend panel for this entry's uid. Whether the request
 * succeeds or fails, the entry hides itself and calls the remove delegate so its list can
 * re-layout.
 */
using UnityEngine;
using SystemDelegate;

namespace Base
{
    public class FriendChatRecommendItemController : FriendBaseItemController
    {
        /// <summary>
        /// Set by the list that owns this entry. It is null until SetRemoveDelegate is called, and
        /// calls are skipped while it is null.
        /// </summary>
        private VoidDelegate removeDelegate;
        private LSharpBehavior behavior_;

        public FriendChatRecommendItemController(LSharpBehavior behavior) : base(behavior)
        {
            behavior_ = behavior;
            this.InitStart();
        }

        /// <summary>
        /// The base setup runs first so threeBtn and the button labels exist before they are used
        /// here.
        /// </summary>
        public override void InitStart()
        {
            base.InitStart();
            UIEventListener.Get(threeBtn).onClick = OnAdd;
            secondBtnLabel.text = LanguageManager.GetInstance().GetText("friend_delete_blackList");
            threeBtnLabel.text = LanguageManager.GetInstance().GetText("friend_add");
        }

        public void SetRemoveDelegate(VoidDelegate func)
        {
            this.removeDelegate = func;
        }
        public void SetActive(bool newState)
        {
            behavior_.gameObject.SetActive(newState);
        }

        /// <summary>
        /// Uses friendInfo_ from the base class, so Init must have been called with this entry's
        /// info first.
        /// </summary>
        public void OnAdd(GameObject go)
        {
            FriendAddPanelController.Create(OnAddFriendSuccess, OnAddFriendFail, friendInfo_.uid.ToString());
        }

        /// <summary>
        /// The entry is hidden before removeDelegate runs, so the grid re-layout no longer counts
        /// it.
        /// </summary>
        private void OnAddFriendSuccess(JsonValue json)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_send_add_request.ToString()), true);
            SetActive(false);
            //移除item
            if (removeDelegate != null)
            {
                removeDelegate();
            }
        }
        /// <summary>
        /// Reads the status code from "sc". Each known code shows its own tip, and four blocking
        /// codes share a "chat_error_" key built from the number itself.
        /// </summary>
        private void OnAddFriendFail(JsonValue json)
        {
            int error_code = json.Get("sc").GetInt();
            if (error_code == NetStatusCode.HAS_BEEN_FRIEND)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.has_been_friend.ToString()), true);
            }
            if (error_code == NetStatusCode.FRIEND_COUNT_TO_MAX)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_fail_add_count_to_max.ToString()), true);
            }
            if (error_code == NetStatusCode.HAS_SEND_FRIEND_REQUEST)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.has_send_friend_request.ToString()), true);
            }
            if (error_code == NetStatusCode.CAN_NOT_ADD_SELF)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.can_not_ddd_self.ToString()), true);
            }

            if (error_code == NetStatusCode.HAS_FRIEND_REQUEST_TO_BE_PROCESSED)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("has_friend_request_toBe_processed"), true);
            }
            if (error_code == NetStatusCode.NO_LEVEL_TO_SEND || error_code == NetStatusCode.BE_BLACK_LIST || error_code == NetStatusCode.TARGET_IN_MY_BLACK_LIST || error_code == NetStatusCode.NO_LEVEL_TO_ADD)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("chat_error_" + error_code), true);
            }
            // Whatever the code, including ones not listed above, the entry is hidden and removed
            // just as on success.
            SetActive(false);
            //移除item
            if (removeDelegate != null)
            {
                removeDelegate();
            }
        }

    }
}
