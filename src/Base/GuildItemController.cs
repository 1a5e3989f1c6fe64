/*
 * Controls one row of a guild list. The constructor binds the row's info view, the detail and
 * apply buttons and three background objects. Create clones a template row and calls Init with a
 * GuildSimpleInfo. RefreshBtn works out a ButtonState from the info's apply flag, full flag and
 * limit type, and RefreshBtnBG shows the matching background and label colours. The apply button
 * sends an apply or a cancel-apply request depending on HasApply. The success handlers flip the
 * stored apply state, redraw the button and call the optional callback. The detail button opens a
 * GuildViewInfoController that routes its apply action back to this row.
 */
using UnityEngine;

namespace Base
{
    public class GuildItemController
    {
        protected const string apply_operator_btn = "guild_apply_operate";
        protected const string apply_operator_label = "guild_apply_label";

        protected const string guild_detail_btn = "guild_detail_btn";
        protected const string guild_detail_label = "guild_detail_label";

        protected const string guild_apply_obj = "guild_apply_obj";
        protected const string guild_cancer_obj = "guild_cancer_obj";
        protected const string guild_member_full_obj = "guild_member_full_obj";

        protected const string rank_num = "rank_num";
        protected const string rank_label = "rank_label";

        /// <summary>
        /// Label colours: normal and normalOutLine for active states, gray and disableOutLine for
        /// full rows or rows whose limit type blocks applying.
        /// </summary>
        Color normal = new Color32(132, 50, 00, 255);
        Color gray = new Color32(82, 60, 47, 255);
        Color normalOutLine = new Color32(255, 164, 20, 255);
        Color disableOutLine = new Color32(187, 176, 159, 255);

        protected LSharpBehavior mBehavior;
        protected GameObject mGameObject;
        protected GuildSimpleInfoController mInfoView;

        protected UILabel mApplyOperatorLabel;
        protected BJLanguageTextPair detailText;

        protected GuildSimpleInfo mGuildSimpleInfo;
        protected GuildViewInfoController mViewInfoController;

        GameObject detailBtn;
        GameObject applyBtn;

        GameObject applyBg;
        GameObject cancerBg;
        GameObject fullBg;
        UISprite rankLogo;
        UILabel rankLabel;
        UILabel mGuildPresidentTip;
        UILabel mGuildFighTip;

        UILabel mGuildApplyLimitTitle;
        UILabel mGuildApplyLimitValLab;

        ButtonState btnState;

        /// <summary>
        /// Optional callback set through Init or SetCallBack. It is invoked with this row's
        /// GameObject after a successful apply or cancel.
        /// </summary>
        UIEventListener.VoidDelegate onReponseApplyOperator = null;

        /// <summary>
        /// When true, RefreshBtn skips the IsFullMember check, so a full guild still shows apply or
        /// cancel. Changing it takes effect only on the next RefreshBtn.
        /// </summary>
        bool mIgnoreFull = false;

        public GuildItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mGameObject = mBehavior.gameObject;
            mInfoView = new GuildSimpleInfoController(mBehavior);
            mApplyOperatorLabel = mBehavior.GetLabel(apply_operator_label);
            mApplyOperatorLabel.gameObject.SetActive(true);

            detailText = mBehavior.GetTextPair(guild_detail_label);

            applyBg = mBehavior.GetCtrl(guild_apply_obj);
            cancerBg = mBehavior.GetCtrl(guild_cancer_obj);
            fullBg = mBehavior.GetCtrl(guild_member_full_obj);
            detailText.Refresh();
            detailBtn = mBehavior.GetCtrl(guild_detail_btn);

            mGuildPresidentTip = mBehavior.GetLabel("guild_president_tip");
            mGuildPresidentTip.text = LanguageManager.GetInstance().GetText("guild_president_tip");
            mGuildFighTip = mBehavior.GetLabel("guild_fight_tip");
            mGuildFighTip.text = LanguageManager.GetInstance().GetText("guild_fight_tip");

            UIEventListener.Get(detailBtn).onClick = OnViewBtnDown;

            applyBtn = mBehavior.GetCtrl(apply_operator_btn);
            UIEventListener.Get(applyBtn).onClick = OnApplyOperator;

            rankLogo = mBehavior.GetSprite(rank_num);
            rankLabel = mBehavior.GetLabel(rank_label);

            mGuildApplyLimitTitle = mBehavior.GetLabel("applyLimit");
            mGuildApplyLimitValLab = mBehavior.GetLabel("applyLimitValLab");

            // Runs before any info is set, so mGuildSimpleInfo is null here and the button starts
            // in the not-applied state.
            RefreshBtn();
        }
        /// <summary>
        /// Clones the template under the parent and activates the copy, since the template may be
        /// inactive. It then calls Init without a callback.
        /// </summary>
        public static GuildItemController Create(GameObject parent, GameObject preGuildItem, GuildSimpleInfo info)
        {
            GameObject go = NGUITools.AddChild(parent, preGuildItem);
            go.SetActive(true);
            GuildItemController ctrl = BaseBehavior.GetControllerObj<GuildItemController>(go);
            ctrl.Init(info);
            return ctrl;
        }
        public void SetIgnoreFull(bool flag)
        {
            mIgnoreFull = flag;
        }
        public void Init(GuildSimpleInfo guildInfo, UIEventListener.VoidDelegate applyOperator = null)
        {
            SetCallBack(applyOperator);
            mGuildSimpleInfo = guildInfo;
            mInfoView.Refresh(guildInfo);
            if (guildInfo.GetLimitType() == 0)
            {
                mApplyOperatorLabel.text = LanguageManager.GetInstance().GetText("guild_join_btn_label");
            }
            RefreshBtn();

            // Fills the limit title and description from the info object after the button is
            // redrawn.
            mGuildApplyLimitTitle.text = mGuildSimpleInfo.GetlimitTil();
            mGuildApplyLimitValLab.text = mGuildSimpleInfo.GetLimitDes();
        }

        public void SetCallBack(UIEventListener.VoidDelegate applyOperator)
        {
            onReponseApplyOperator = applyOperator;
        }
        public void RefreshBtn()
        {
            // Re-enables the button on every refresh, because an earlier full state may have
            // disabled it.
            applyBtn.GetComponent<UIButton>().enabled = true;
            bool isApply = (mGuildSimpleInfo == null) ? false : mGuildSimpleInfo.HasApply();
            string content = isApply ? GuildLanguageString.GetInstance().guild_cancal_applyfor : GuildLanguageString.GetInstance().guild_applyfor;
            // ButtonState names the row's status, not the action: "apply" means the player has
            // already applied, so the cancel text and cancel background show. "cancer" means not
            // yet applied and shows the apply background.
            if (isApply)
            {
                btnState = ButtonState.apply;
            }
            else
            {
                btnState = ButtonState.cancer;
            }

            // The full check overrides both states unless mIgnoreFull is set. It passes the raw
            // key "guild_member_full" to GetText and disables the button.
            if (mIgnoreFull == false)
            {
                if (mGuildSimpleInfo != null && mGuildSimpleInfo.IsFullMember())
                {
                    content = "guild_member_full";
                    btnState = ButtonState.full;
                    applyBtn.GetComponent<UIButton>().enabled = false;
                }
            }

            RefreshBtnBG(btnState);
            mApplyOperatorLabel.text = LanguageManager.GetInstance().GetText(content); ;
            // Limit type 1 swaps the apply background to the grey sprite. For a not-applied row it
            // also greys the label, overriding the colours RefreshBtnBG just set. For example,
            // type 1, HasApply false and not full gives the cancer state, with applyBg shown using
            // "btn_putong_hui" and a gray label.
            if (mGuildSimpleInfo != null && mGuildSimpleInfo.GetLimitType() == 1)
            {
                applyBg.GetComponent<UISprite>().spriteName = "btn_putong_hui";
                if (btnState == ButtonState.cancer) 
                {
                    BJDebug.LogCG("ddd" + (int)btnState);
                    mApplyOperatorLabel.color = gray;
                    mApplyOperatorLabel.effectColor = disableOutLine;
                }
            }
            else
            {
                applyBg.GetComponent<UISprite>().spriteName = "btn_putong";
            }
        }

        public UISprite GetRankLogo()
        {
            return rankLogo;
        }
        public UILabel GetRankLab()
        {
            return rankLabel;
        }

        /// <summary>
        /// Resets the label colour to normal first, so a row leaving the full state loses its grey.
        /// Exactly one of the three backgrounds stays active for each state.
        /// </summary>
        private void RefreshBtnBG(ButtonState state)
        {
            mApplyOperatorLabel.color = normal;
            switch (state)
            {
                case ButtonState.apply:
                    applyBg.SetActive(false);
                    cancerBg.SetActive(true);
                    fullBg.SetActive(false);


                    mApplyOperatorLabel.effectColor = normalOutLine;
                    break;
                case ButtonState.cancer:
                    applyBg.SetActive(true);
                    cancerBg.SetActive(false);
                    fullBg.SetActive(false);


                    mApplyOperatorLabel.effectColor = normalOutLine;
                    break;
                case ButtonState.full:
                    applyBg.SetActive(false);
                    cancerBg.SetActive(false);
                    fullBg.SetActive(true);

                    mApplyOperatorLabel.color = gray;
                    mApplyOperatorLabel.effectColor = disableOutLine;
                    break;
            }
        }
        public GuildSimpleInfo GetGuildSimpleInfo()
        {
            return mGuildSimpleInfo;
        }
        /// <summary>
        /// DestroyImmediate removes the row object at once rather than at the end of the frame.
        /// </summary>
        public void Destory()
        {
            GameObject.DestroyImmediate(mBehavior.gameObject);
        }

        /// <summary>
        /// Shared by the row's apply button and the detail view. It picks cancel or apply from the
        /// current apply state and does nothing when no info is set.
        /// </summary>
        public void OnApplyOperator(GameObject go)
        {
            if (mGuildSimpleInfo != null)
            {
                if (mGuildSimpleInfo.HasApply())
                {
                    SendCancelApplyGuildCommand();
                }
                else
                {
                    SendApplyGuildCommand();
                }
            }
        }
        public void OnViewBtnDown(GameObject go)
        {
            // Opens the detail view with this row's info. Its apply action calls back into
            // OnApplyOperator, so requests and button refreshes go through this row, and its close
            // callback clears the stored reference.
            mViewInfoController = GuildViewInfoController.Create(mGuildSimpleInfo);
            mViewInfoController.SetCallBack(OnApplyOperator, OnCloseGuildViewCallBack);
        }
        protected void OnCloseGuildViewCallBack()
        {
            mViewInfoController = null;
        }
        public void SendApplyGuildCommand()
        {
            // Checked on the client before sending. When CheckApplyLimit fails, a tip is chosen by
            // limit type (1, 2 or any other) and no request is sent.
            if (mGuildSimpleInfo.CheckApplyLimit() == false)
            {
                if (mGuildSimpleInfo.GetLimitType() == 1)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_apply_dont_apply"), true);
                }
                else if (mGuildSimpleInfo.GetLimitType() == 2)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_apply_dont_ accord_limit"), true);
                }
                else
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_join_dont_accord_limit"), true);
                }
                return;
            }

            GuildNetCommand netCmd = new GuildNetCommand(mBehavior, (short)GuildNetCommand.MsgId.APPLY_GUIlD_C, OnApplyGuild, OnApplyGuildFail);
            NetCommand cmd = netCmd.GetCommand();
            cmd.AddField("societyId", mGuildSimpleInfo.GetGuildId());
            netCmd.SendCommand();
        }

        protected void OnApplyGuild(JsonValue json)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().tip_guild_send_apply_seccess), true);
            // State 1 marks the guild as applied, so RefreshBtn switches to the cancel state.
            mGuildSimpleInfo.SetApplyState(1);
            RefreshBtn();
            if (onReponseApplyOperator != null)
                onReponseApplyOperator(mGameObject);

            // For limit type 0, if the player's battle value is at least the guild's limit value,
            // this broadcasts "leave_guild_recovery_3d_ui", which makes GuildPanelController close
            // itself. It then opens GuildJudgeController to reload guild info. For example, a
            // limit of 5000 and a battle value of 6000 opens the judge panel.
            if (mGuildSimpleInfo.GetLimitType() == 0 && mGuildSimpleInfo.GetLimitVal() <= PlayerInfo.GetInstance().GetBattleVal())
            {
                EventNotificationCenter.GetInstance().Broadcast("leave_guild_recovery_3d_ui", string.Empty);
                GuildJudgeController.Create();
            }

        }

        protected void OnApplyGuildFail(JsonValue json)
        {
            // The text stays null_key unless the code matches. The member-limit code also marks
            // the info full, which redraws the button disabled.
            string text = GuildLanguageString.GetInstance().null_key;
            int errorId = json.Get("sc").GetInt();
            if (errorId == NetStatusCode.GUILD_MEMBER_NUM_LIMIT)  //已达到最大人数
            {
                mGuildSimpleInfo.SetFullMember();
                RefreshBtn();
                text = GuildLanguageString.GetInstance().tip_guild_member_already_max;
            }else if(errorId == NetStatusCode.GUILD_EXIT_NOT_RECOVER)  //冷却时间内不能入会
            {
                text = GuildLanguageString.GetInstance().tip_quit_guild_cool_time;
            }
            WeakTipController.Create(LanguageManager.GetInstance().GetText(text), true);
        }

        public void SendCancelApplyGuildCommand()
        {
            GuildNetCommand netCmd = new GuildNetCommand(mBehavior, (short)GuildNetCommand.MsgId.CANCEL_APPLY_GUILD_C, OnCancelApplyGuild, OnCancelApplyGuildFail);
            NetCommand cmd = netCmd.GetCommand();
            cmd.AddField("societyId", mGuildSimpleInfo.GetGuildId());
            netCmd.SendCommand();
        }

        protected void OnCancelApplyGuild(JsonValue json)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().tip_send_cancel_apply_guild_success), true);
            // State 0 returns the row to not applied, so RefreshBtn shows the apply button again.
            mGuildSimpleInfo.SetApplyState(0);
            RefreshBtn();
            if (onReponseApplyOperator != null)
                onReponseApplyOperator(mGameObject);
        }

        protected void OnCancelApplyGuildFail(JsonValue json)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().tip_send_cancel_apply_guild_fail), true);
        }

        /// <summary>
        /// Values describe the row's status; see RefreshBtn for how each maps to a background.
        /// </summary>
        private enum ButtonState
        {
            apply,
            cancer,
            full
        }
    }
}
