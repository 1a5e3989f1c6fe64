/*
 * Drives the guild management panel. Create loads the prefab and gets the controller, whose
 * constructor binds the labels and buttons; Init then refreshes the localized texts. The badge,
 * bulletin and member buttons each open their own panel on top of this one. The dismiss button
 * asks for confirmation before telling GuildManager to dismiss the guild, and the close button
 * ends the panel.
 */
using UnityEngine;

namespace Base
{
    public class GuildManagePanelController
    {
        protected LSharpBehavior mBehavior;
        protected UIComponent mRoot;
        public const string GUI_PATH = "GuildManagePanel";
        public const string close_btn_name = "guild_close_btn";
        protected GuildSimpleInfoController mSimpleInfoView;

        protected BJLanguageTextPair mTitleLabel;
        protected BJLanguageTextPair mApplyGuildLabel;
        protected BJLanguageTextPair mModifyBulletinLabel;
        protected BJLanguageTextPair mModifyBadgeLabel;
        protected BJLanguageTextPair mMemberManageLabel;
        protected BJLanguageTextPair mDismissGuildLabel;

        protected GameObject mJoinGuildApplyBtn;
        protected GameObject mChangeIconBtn;
        protected GameObject mChangeAnnounceBtn;
        protected GameObject mMemberMgrBtn;
        protected GameObject mDismissGuildBtn;

        /// <summary>
        /// Binds references only; the localized texts are applied later by Init through Refresh.
        /// </summary>
        public GuildManagePanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mTitleLabel = mBehavior.GetTextPair("guild_manage_title");
            mApplyGuildLabel = mBehavior.GetTextPair("guild_join_apply");
            mModifyBulletinLabel = mBehavior.GetTextPair("guild_modify_bulletin");
            mModifyBadgeLabel = mBehavior.GetTextPair("guild_change_badge");
            mMemberManageLabel = mBehavior.GetTextPair("guild_member_manage");
            mDismissGuildLabel = mBehavior.GetTextPair("guild_dismiss");
            mJoinGuildApplyBtn = mBehavior.GetCtrl("guild_apply_btn");
            mChangeIconBtn = mBehavior.GetCtrl("guild_changeIcon_btn");
            mChangeAnnounceBtn = mBehavior.GetCtrl("guild_changebulletin_btn");
            mMemberMgrBtn = mBehavior.GetCtrl("guild_membermgr_btn");
            mDismissGuildBtn = mBehavior.GetCtrl("guild_dismiss_btn");

            GameObject closeBtn = mBehavior.GetCtrl(close_btn_name);
            UIEventListener.Get(mChangeIconBtn).onClick = OnChangeGuildIconBtnClick;
            UIEventListener.Get(mChangeAnnounceBtn).onClick = OnChangeAnnounceBtnClick;
            UIEventListener.Get(mMemberMgrBtn).onClick = OnMemberManageBtnClick;
            UIEventListener.Get(mDismissGuildBtn).onClick = OnDismissGuildBtnClick;
            UIEventListener.Get(closeBtn).onClick = OnClose;
        }
        /// <summary>
        /// Init must follow the constructor so the labels show localized text.
        /// </summary>
        public static GuildManagePanelController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GuildManagePanelController gmpc = BaseBehavior.GetControllerObj<GuildManagePanelController>(go);
            gmpc.Init();
            return gmpc;
        }

        protected void Init()
        {
            Refresh();
        }

        protected void Refresh()
        {
            mTitleLabel.Refresh();
            mApplyGuildLabel.Refresh();
            mModifyBadgeLabel.Refresh();
            mModifyBulletinLabel.Refresh();
            mMemberManageLabel.Refresh();
            mDismissGuildLabel.Refresh();
        }

        /// <summary>
        /// Opens the badge panel; this panel stays open underneath, and the same holds for the
        /// bulletin and member handlers.
        /// </summary>
        public void OnChangeGuildIconBtnClick(GameObject go)
        {
            GuildChangeBadgeInfoController ctrl = GuildChangeBadgeInfoController.Create();
        }

        public void OnChangeAnnounceBtnClick(GameObject go)
        {
            GuildModifyBulletinInfoController ctrl = GuildModifyBulletinInfoController.Create();
        }
        public void OnMemberManageBtnClick(GameObject go)
        {
            GuildMemberManagerController ctrl = GuildMemberManagerController.Create();
        }
        public void OnDismissGuildBtnClick(GameObject go)
        {
            // Shows a confirm dialog with the dismiss warning. Confirming calls
            // OnConfirmDismissGuild, and the cancel action is null.
            TalraTo.ConfirmDlg.CreateConfirm(OnConfirmDismissGuild, null, LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().tip_dismiss_guild));
        }

        protected void OnConfirmDismissGuild(GameObject go)
        {
            // Dismissal goes through GuildManager; this panel does not close itself here.
            GuildManager.GetInstance().SendDismissGuildCommand();
        }

        protected void OnClose(GameObject go)
        {
            // Ends this panel only; the sub-panels it opened are not touched.
            mRoot.End();
        }
    }
}
