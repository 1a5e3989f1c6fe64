/*
 * Drives the guild member detail panel. The constructor looks up four localized labels and four
 * buttons on the behavior and binds each button's click handler. The static Create instantiates
 * the panel prefab, gets the controller attached to it and passes the member in through Init. Init
 * must run before any click, because the add-friend handler reads memberInfo_, which is set there.
 * Adding a friend first passes a level-limit check, then opens the friend request panel; its
 * callbacks report the server result as a short tip.
 */
using UnityEngine;
///////////////////工会成员信息中间界面
namespace Base
{
    public class GuildMemberViewInfoContriller
    {
        private const string GUI_PATH = "GuildMemberViewPanel";
        private LSharpBehavior behavior_; // UI GameObject

        private GuildMemberSimpleView simpleView;

        private BJLanguageTextPair addFriendLabel;
        private BJLanguageTextPair visitLabel;
        private BJLanguageTextPair learnFromEachLabel;
        private BJLanguageTextPair formationLabel;

        private GuildMemberInfo memberInfo_;

        private GameObject addFriendBtn_;
        private GameObject visitBtn_;
        private GameObject formationBtn_;
        private GameObject learnfeBtn_;

        public GuildMemberViewInfoContriller(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            // The simple view is built on the same behavior and is filled with the member data in
            // Init.
            simpleView = new GuildMemberSimpleView(behavior_);
            addFriendLabel = behavior_.GetTextPair("guild_add_friend");
            visitLabel = behavior_.GetTextPair("guild_visit");
            learnFromEachLabel = behavior_.GetTextPair("guild_learn_from_each");
            formationLabel = behavior_.GetTextPair("guild_formation");
            addFriendBtn_ = behavior_.GetCtrl("guild_addfriend_btn");
            visitBtn_ = behavior_.GetCtrl("guild_visit_btn");
            formationBtn_ = behavior_.GetCtrl("guild_formation_btn");
            learnfeBtn_ = behavior_.GetCtrl("guild_learnFromEach_btn");
            // Handlers are assigned with "=", so any earlier onClick delegate on each button is
            // replaced.
            UIEventListener.Get(addFriendBtn_).onClick = OnAddFriendBtnClick;
            UIEventListener.Get(visitBtn_).onClick = OnVisitBtnClick;
            UIEventListener.Get(formationBtn_).onClick = OnFormationBtnClick;
            UIEventListener.Get(learnfeBtn_).onClick = OnLearnFromEachBtnClick;
        }

        public static GuildMemberViewInfoContriller Create(GuildMemberInfo info)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GuildMemberViewInfoContriller controller = BaseBehavior.GetControllerObj<GuildMemberViewInfoContriller>(obj);
            // Init runs right after the controller is obtained, so the labels and simple view show
            // this member before the panel can be used.
            controller.Init(info);
            return controller;
        }

        private void Init(GuildMemberInfo info)
        {
            memberInfo_ = info;
            // Each text pair is refreshed so that it shows its localized text.
            addFriendLabel.Refresh();
            visitLabel.Refresh();
            learnFromEachLabel.Refresh();
            formationLabel.Refresh();
            simpleView.Refresh(info);
        }

        public void OnAddFriendBtnClick(GameObject go)
        {
            // A missing limit object skips the check. The request is blocked only when a limit
            // exists and ApplyIsEnough is false; the tip then shows the required level from
            // mAddLevel.
            if (memberInfo_.mLimit != null && !memberInfo_.mLimit.ApplyIsEnough())
            {
                WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("add_friend_lv_limit"), memberInfo_.mLimit.mAddLevel), true);
                return;
            }
            // The member id is passed so the friend panel targets this member; its success and
            // failure results come back to the two handlers below.
            FriendAddPanelController.Create(OnAddFriendSuccess, OnAddFriendFail, memberInfo_.GetId());
        }

        private void OnAddFriendFail(JsonValue json)
        {
            // The "sc" status field of the failure response decides which tip is shown; status
            // 2000 has its own text.
            int result = json.Get("sc").GetInt();
            if (result == 2000)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("tip_already_is_friend"), true);
            }
            else if (result == (int)MsgStatusCode.FRIEND_HAS_DEFAULTED_ADD || result == (int)MsgStatusCode.CHAT_STATUS_NO_ENOUGH_FRIEND || result == (int)MsgStatusCode.CHAT_STATUS_FRIEND_FULL_HIMSELF || result == (int)MsgStatusCode.CHAT_STATUS_FRIEND_APPLY_FULL)
            {
                // Each of the four listed statuses has its own text, keyed as "chat_error_" plus
                // the numeric code; for example, a code of 57 looks up "chat_error_57".
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("chat_error_" + result), true);
            }
            else
            {
                // Any other status falls back to a generic send-failure tip.
                WeakTipController.Create(LanguageManager.GetInstance().GetText("tip_friend_send_add_fail"), true);
            }
        }

        private void OnAddFriendSuccess(JsonValue json)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("tip_friend_send_add_request"), true);
        }

        public void OnVisitBtnClick(GameObject go)
        {
            WeakTipController.Create("OnVisitBtnClick", true);
        }

        public void OnLearnFromEachBtnClick(GameObject go)
        {
            WeakTipController.Create("OnLearnFromEachBtnClick", true);
        }

        public void OnFormationBtnClick(GameObject go)
        {
            WeakTipController.Create("OnFormationBtnClick", true);
        }
    }
}
