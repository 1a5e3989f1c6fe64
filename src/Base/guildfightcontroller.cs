/*
 * Runs the guild fight entry panel. It fetches the fight state from the server and shows the tip
 * text and buttons that match the stage and whether the guild has signed up. The constructor wires
 * the buttons, and Init hides them all before requesting the state. The reply stores the stage,
 * the sign-up flag, the attack count and both guilds' fight info. It then either redraws the stage
 * or, when the city panel asked for the refresh, pushes the fresh data into that panel. Sign-up,
 * defence setup, entering the fight and the badge ranking are all reached from here.
 */
using UnityEngine;

namespace Base
{
    public class GuildFightController
    {
        public const string GUI_PATH = "GuildFightPanel";

        private LSharpBehavior mBehavior;
        private UIComponent mRoot;

        private GameObject mCloseBtn;
        private UILabel mTitleLabel;
        private UILabel mTipLabel;
        private GameObject mSignUpBtn;
        private GameObject mSetDefenceBtn;
        private GameObject mEnterFightBtn;
        private GameObject mBadgeRankBtn;

        private BJLanguageTextPair mRegisterTitle;
        private BJLanguageTextPair mSetDefenceTitle;
        private BJLanguageTextPair mEnterFightTitle;
        private BJLanguageTextPair mBadgeRankTitle;

        /// <summary>
        /// societyBattleInfo from the last reply, or null when the server sent JSON null.
        /// </summary>
        private JsonValue mGuildBattleInfo = null;
        /// <summary>
        /// Stage number from the server, mapped to a layout in RefreshStage.
        /// </summary>
        private int mStage;
        private bool mIsSign;
        /// <summary>
        /// Self and enemy fight info are only replaced when societyBattleInfo is present, so a
        /// reply without it keeps the earlier values.
        /// </summary>
        private GuildFightInfo mGuildFightSelfInfo;
        private GuildFightInfo mGuildFightEnemyInfo;
        private JsonValue mEnemyGuildBasicInfo;

        private bool mIsGetGuildFihtInfoDueToAutoSetMember;//是否是自动布防跳转当前界面

        /// <summary>
        /// City panel last opened by the defence or enter-fight button; it receives the data when a
        /// refetch it triggered comes back.
        /// </summary>
        private GuildCityController mGuildCityController;

        public GuildFightController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mCloseBtn = mBehavior.GetCtrl("guild_close_btn");
            mTitleLabel = mBehavior.GetLabel("guild_title_label");
            mTipLabel = mBehavior.GetLabel("guild_tip_label");
            mSignUpBtn = mBehavior.GetCtrl("guild_register_btn");
            mSetDefenceBtn = mBehavior.GetCtrl("guild_setdefence_btn");
            mEnterFightBtn = mBehavior.GetCtrl("guild_enterfight_btn");
            mBadgeRankBtn = mBehavior.GetCtrl("guild_badgerank_btn");
            mRegisterTitle = mBehavior.GetTextPair("guild_registertitle_label");
            mRegisterTitle.key = GuildLanguageString.GetInstance().guild_title_register;
            mSetDefenceTitle = mBehavior.GetTextPair("guild_setdefencetitle_label");
            mSetDefenceTitle.key = GuildLanguageString.GetInstance().guild_title_setdefence;
            mEnterFightTitle = mBehavior.GetTextPair("guild_enterfighttitle_label");
            mEnterFightTitle.key = GuildLanguageString.GetInstance().guild_title_enter_fight;
            mBadgeRankTitle = mBehavior.GetTextPair("guild_badgeranktitle_label");
            mBadgeRankTitle.key = GuildLanguageString.GetInstance().guild_title_badge_rank;

            UIEventListener.Get(mCloseBtn).onClick = OnClose;
            UIEventListener.Get(mSignUpBtn).onClick = OnSignUp;
            UIEventListener.Get(mSetDefenceBtn).onClick = OnSetDefence;
            UIEventListener.Get(mEnterFightBtn).onClick = OnEnterFight;
            UIEventListener.Get(mBadgeRankBtn).onClick = OnBadgeRand;
            // Init runs from the constructor, so the request goes out as soon as the panel is
            // built; Create only instantiates it.
            Init();
        }

        public static GuildFightController Create()
        {
            GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GuildFightController c = BaseBehavior.GetControllerObj<GuildFightController>(panelObj);

            return c;
        }

        private void Init()
        {
            mIsGetGuildFihtInfoDueToAutoSetMember = false;
            // Buttons start hidden so none shows before the server state is known.
            SetAllBtnUnActive();
            Refresh();
            SendGetGuildFightInfo();
        }

        public void Refresh()
        {
            mRegisterTitle.Refresh();
            mSetDefenceTitle.Refresh();
            mEnterFightTitle.Refresh();
            mBadgeRankTitle.Refresh();
        }

        // send
        private void SendGetGuildFightInfo()
        {
            GuildNetCommand command = new GuildNetCommand(mBehavior, NetProtocol.ON_GUILD_GET_GUILDFIGHT_INFO, GetGuildFightInfo,GetGuildFightInfoFail);
            NetCommand rawCommand = command.GetCommand();
            command.SendCommand();
        }
        // get
        private void GetGuildFightInfo(JsonValue jsonValue)
        {
            mGuildBattleInfo = jsonValue.Get("societyBattleInfo");
            mStage = jsonValue.Get("stage").GetInt();
            // Only 1 counts as signed up; any other value gives false.
            mIsSign = jsonValue.Get("isSign").GetInt() == 1;

            // The manager's attack count is set from availableCount on every reply, with true as
            // the second argument.
            GuildManager.GetInstance().ChangeGuildFightCanAttackCounts(jsonValue.Get("availableCount").GetInt(),true);

            if (mGuildBattleInfo.IsNull())
            {
                mGuildBattleInfo = null;
            }
            else
            {
                mGuildFightSelfInfo = new GuildFightInfo(mGuildBattleInfo.Get("localSocietyBattleInfo"), false);
                // The guild badge total in the manager is taken from our own side's badge count.
                GuildManager.GetInstance().ChangeGuildFightTotalBageNums(mGuildFightSelfInfo.badgeNums,true);
                mGuildFightEnemyInfo = new GuildFightInfo(mGuildBattleInfo.Get("targetSocietyBattleInfo"), true);
                mEnemyGuildBasicInfo = mGuildBattleInfo.Get("targetSocietyBasicInfo");
            }

            // When the city panel asked for this reply, the flag is cleared and only that panel is
            // refreshed; this panel's stage layout is left as it was.
            if (mIsGetGuildFihtInfoDueToAutoSetMember)
            {
                mIsGetGuildFihtInfoDueToAutoSetMember = false;
                mGuildCityController.RefreshAllInfo(mGuildFightSelfInfo, mGuildFightEnemyInfo, mEnemyGuildBasicInfo);
            } else
            {
                RefreshStage();
            }
            BJDebug.LogCG("GetGuildFightInfo");
        }

        private void GetGuildFightInfoFail(JsonValue jsonValue)
        {
        }

        private void RefreshStage()
        {
            // Reset first because RefreshStage can run again after a sign-up failure, and each
            // stage turns on only its own buttons. Example: stage 2 and signed shows the disabled
            // enter-fight button; stage 2 and unsigned shows the disabled sign-up button with the
            // sign-up period. Any stage outside 1 to 5 leaves every button hidden and the tip
            // unchanged.
            SetAllBtnUnActive();
            switch (mStage)
            {
                case 1://报名阶段
                    if (mIsSign)
                    {
                        AlreadySignUpStage();
                    }
                    else
                    {
                        NoSignUpStage();
                    }
                    break;
                case 2: //等待战斗阶段
                    if (mIsSign)
                    {
                        ReadyStage();
                    }
                    else
                    {
                        CantSignUpStage();
                    }
                    break;
                case 3://战斗阶段
                    if (mIsSign)
                    {
                        FightStage();
                    }
                    else
                    {
                        CantSignUpStage();
                    }
                    break;
                case 4: //获胜阶段
                case 5: //败利阶段
                    FightFinishStage();
                    break;
                default:
                    break;
            }
        }

        private void SetAllBtnUnActive()
        {
            mSignUpBtn.SetActive(false);
            mSetDefenceBtn.SetActive(false);
            mEnterFightBtn.SetActive(false);
            mBadgeRankBtn.SetActive(false);
        }

        //为报名
        private void NoSignUpStage()
        {
            mTipLabel.text = GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().tip_your_guild_not_sign);
            mSignUpBtn.SetActive(true);
        }

        //已经报名
        private void AlreadySignUpStage()
        {
            mTipLabel.text = GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().tip_your_guild_already_sign);
            //团员报名阶段可甩甩布防
            if (GuildManager.GetInstance().GetPlayerGuildDuty() == GuildDuty.GUILD_DUTY_MEMBER)
            {
                mSetDefenceBtn.SetActive(true);
            }
            // Enter-fight is shown but disabled during sign-up.
            SetFightBtnState(true,false);
        }

        //报名时间段无法报名
        private void CantSignUpStage()
        {
            // The localized tip is wrapped in NGUI colour tags and formatted with the configured
            // sign-up start and end times through ConventDay.
            mTipLabel.text = string.Format("[ff0000]" + GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().tip_cant_sign_tip) +
                     "[-]",GuildCommonFunc.ConventDay(GuildManager.GetInstance().GetGuildConfig().guildFightSignUpBeginTime),
                    GuildCommonFunc.ConventDay(GuildManager.GetInstance().GetGuildConfig().guildFightSignUpEndTime));
            mSignUpBtn.SetActive(true);
            // Besides disabling the UIButton, the BoxCollider is destroyed so the button takes no
            // clicks. Nothing in this class adds it back, even if a later RefreshStage shows the
            // button again.
            mSignUpBtn.GetComponent<UIButton>().isEnabled = false;
            GameObject.Destroy(mSignUpBtn.GetComponent<BoxCollider>());
        }

        //等待战斗阶段
        public void ReadyStage()
        {
            mTipLabel.text = GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().guild_tip_signupend_fight_not_begin);
            // The defence button is hidden again once sign-up has ended.
            mSetDefenceBtn.SetActive(false);
            SetFightBtnState(true,false);
        }

        private void FightStage()
        {
            mTipLabel.text = string.Format(GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().tip_guild_fight_already_begin),
                8, 23);
            mEnterFightBtn.SetActive(true);
        }
        private void FightFinishStage()
        {
            mTipLabel.text = GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().tip_fight_aleady_finish);
            mBadgeRankBtn.SetActive(true);
        }

        //跟是否战斗开放时间有关
        private void SetFightBtnState(bool isShow, bool isEnable)
        {
            // Writes the formatted open-time tip straight into the enter-fight title's label.
            mEnterFightTitle.label.text = string.Format(GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().
            tip_battlefield_open_time), 6, 21, 8);

            mEnterFightBtn.SetActive(isShow);
            // With isEnable false the button is disabled and its collider destroyed, the same way
            // as the blocked sign-up button.
            if (!isEnable)
            {
                mEnterFightBtn.GetComponent<UIButton>().isEnabled = false;
                GameObject.Destroy(mEnterFightBtn.GetComponent<BoxCollider>());
            }
        }

        private void OnSignUp(GameObject go)
        {
            // Sign-up sends no fields. On success the whole state is fetched again instead of
            // being patched locally.
            SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_GUILD_FIGHT_SIGN, SignUp, SignUpFail);
            SocketManager.GetInstance().Send(command);
        }

        private void SignUp(JsonValue jsonValue)
        {
            SendGetGuildFightInfo();
        }

        private void SignUpFail(JsonValue jsonValue)
        {
            int sc = jsonValue.Get("sc").GetInt();

            // Already-signed-up is treated as success: the flag is set locally and the stage is
            // redrawn without another request.
            if (sc == NetStatusCode.GUILD_FIGHT_ALREADY_SIGNUP)
            {
                mIsSign = true;
                RefreshStage();
                GuildCommonFunc.CreateWeakTipFromKey( GuildLanguageString.GetInstance().tip_guild_aleady_signup);

            }
            else 
            {
                GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().tip_guild_fight_signup_fail);
            }
        }

        private void OnSetDefence(GameObject go)
        {
            // Both buttons open the city panel with the cached info. That info is still null if no
            // reply has yet carried battle info.
            mGuildCityController = GuildCityController.Create(mGuildFightSelfInfo, mGuildFightEnemyInfo, mStage, mEnemyGuildBasicInfo);
            // Auto defence on the city panel calls back here to refetch, and the reply is routed
            // to that panel.
            mGuildCityController.actAutoSetMember = OnAutoSetMember;
        }

        //自动布防
        private void OnAutoSetMember()
        {
            // The flag must be set before sending so that GetGuildFightInfo routes the reply to
            // the city panel.
            mIsGetGuildFihtInfoDueToAutoSetMember = true;
            SendGetGuildFightInfo();
        }

        private void OnEnterFight(GameObject go)
        {
            BJDebug.LogCR("OnEnterFight");
            mGuildCityController = GuildCityController.Create(mGuildFightSelfInfo, mGuildFightEnemyInfo, mStage, mEnemyGuildBasicInfo);
            // Here the same refetch is hooked to the panel's data-refresh callback instead of auto
            // defence.
            mGuildCityController.actRefreshGuildFightData = OnAutoSetMember;
        }

        private void OnBadgeRand(GameObject go)
        {
            GuildBadgeRankController.Create();
        }

        private void OnClose(GameObject go)
        {
            // Clears the member-to-city map, then resets it through the manager, before ending the
            // panel.
            GuildManager.GetInstance().GetGuildMemberMappedCity().Clear();
            GuildManager.GetInstance().ResetGuildMemberMappedCity();//每次打开界面重新读入
            mRoot.End();
        }
    }
}
