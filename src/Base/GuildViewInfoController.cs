/*
 * Popup that shows one guild's details (summary, notice, logo, member count) with a button to
 * apply to join or to cancel an existing application. Create loads the panel, takes its controller
 * and passes the guild info to Init; by then the constructor has bound the widgets, set the fixed
 * texts and wired the apply button. The caller supplies click and close handlers through
 * SetCallBack. The apply click and OnClose both run their handler first and then end the panel
 * through its UIComponent.
 */
using SystemDelegate;
using UnityEngine;

namespace Base
{
    public class GuildViewInfoController
    {
        protected const string announce_title_key = "guild_notice_title_label";
        protected const string announce_content = "guild_notice_desc_label";
        protected const string close_btn_name = "guild_check_close_btn";
        protected const string guild_info_icon = "guildsampleinfo_icon_mount";
        protected const string GUI_PATH = "GuildViewPanel";


        protected LSharpBehavior mBehavior;
        protected GameObject mGameObject;
        protected UIComponent mRoot;

        protected GuildSimpleInfoController mInfoView;
        protected BJLanguageTextPair mAnnounceTitleTextPair;
        protected BJLanguageTextPair guildMemberText;
        protected UILabel mBtnTitleLabel;
        protected UILabel mGuildAnnounceLabel;
        protected UILabel mCreateGuildTitle;

        protected UILabel mGuildFightTip;
        protected UILabel mGuildPresidentTip;


        protected GameObject itemParent;
        protected GuildSimpleInfo mInfo;
        protected GameObject guildIcon;

        protected UIEventListener.VoidDelegate clickCallback;
        protected SystemDelegate.VoidDelegate onCloseCallBack;

        public GuildViewInfoController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mGameObject = mBehavior.gameObject;
            mRoot = mGameObject.GetComponent<UIComponent>();
            // The summary part of the panel is drawn by its own controller, which shares this
            // behaviour.
            mInfoView = new GuildSimpleInfoController(mBehavior);
            mAnnounceTitleTextPair = mBehavior.GetTextPair(announce_title_key);
            mGuildAnnounceLabel = mBehavior.GetLabel(announce_content);
            guildIcon = mBehavior.GetCtrl(guild_info_icon);
            mBtnTitleLabel = mBehavior.GetLabel("mBtnTitleLabel");
            mCreateGuildTitle = mBehavior.GetLabel("create_guild_title");
            mCreateGuildTitle.text = LanguageManager.GetInstance().GetText("guild_view_title");

            mGuildFightTip = mBehavior.GetLabel("guild_fight_tip");
            mGuildFightTip.text = LanguageManager.GetInstance().GetText("guild_fight_tip");
            mGuildPresidentTip = mBehavior.GetLabel("guild_president_tip");
            mGuildPresidentTip.text = LanguageManager.GetInstance().GetText("guild_president_tip");
            GameObject okBtn = mBehavior.GetCtrl("guild_apply_btn");
            guildMemberText = mBehavior.GetTextPair("guild_member_lablel");
            // The apply button is wired here, but what a click does beyond closing the panel is
            // supplied later through SetCallBack.
            UIEventListener.Get(okBtn).onClick = OnApplyBtnDown;
        }

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static GuildViewInfoController Create(GuildSimpleInfo info)
        {
            GameObject itemObject = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GuildViewInfoController cs = itemObject.GetControllerObj<GuildViewInfoController>();
            cs.Init(info);
            return cs;
        }

        /// <summary>
        /// 点击（申请，取消） 回调
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="closeCallback"> 点右上角x关闭需要回调 </param>
        public void SetCallBack(UIEventListener.VoidDelegate callback, SystemDelegate.VoidDelegate closeCallback = null)
        {
            onCloseCallBack = closeCallback;
            clickCallback = callback;
        }

        /// <summary>
        /// mInfo is stored before RefreshBtn runs, since the button label depends on it.
        /// </summary>
        protected void Init(GuildSimpleInfo info)
        {
            mAnnounceTitleTextPair.Refresh();
            mInfo = info;
            mInfoView.Refresh(info);
            mGuildAnnounceLabel.text = mInfo.GetGuildDes();
            KnapsackIconView view = guildIcon.GetComponent<KnapsackIconView>();
            view.Refresh(info.GetGuildLogoId(), false);
            RefreshBtn();
            // The member count is passed as two strings, current then maximum, for example "12"
            // and "30".
            guildMemberText.Refresh(info.GetGuildCurMemberCount().ToString(), info.GetGuildMaxMemberCount().ToString());
        }


        /// <summary>
        /// Public so the caller can relabel the button after an apply or cancel; with no info yet
        /// the label defaults to the apply text.
        /// </summary>
        public void RefreshBtn()
        {
            string key = GuildLanguageString.GetInstance().guild_apply_join;
            if (mInfo != null && mInfo.HasApply())
            {
                key = GuildLanguageString.GetInstance().guild_cancel_apply_join;
            }

            mBtnTitleLabel.text = LanguageManager.GetInstance().GetText(key);
        }

        /// <summary>
        /// Does nothing until Init has set mInfo; after that it invokes the click callback, if any,
        /// with the panel's GameObject and then ends the panel.
        /// </summary>
        protected void OnApplyBtnDown(GameObject go)
        {
            if (mInfo != null)
            {
                if (clickCallback != null)
                {
                    clickCallback(mGameObject);
                }
                mRoot.End();
            }
        }

        /// <summary>
        /// The close callback is optional, and the panel ends whether or not one was set.
        /// </summary>
        public void OnClose(GameObject obj)
        {
            if (onCloseCallBack != null)
            {
                onCloseCallBack();
            }

            mRoot.End();
        }
    }
}
