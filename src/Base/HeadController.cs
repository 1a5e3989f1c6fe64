/*
 * Runs the player profile panel. InitStart looks up every label, button and text pair on the
 * behaviour, wires the click handlers, subscribes to the refresh_fb_btn_active event, fills the
 * text through InitText and starts a per-frame coroutine. InitText reads player, hero, guild and
 * session data once, and afterwards DoUpdate keeps only the name and icon in sync. Most buttons
 * open another panel by prefab name or hand off to the platform or session layer, while the exit
 * button and the background end the root UI component. OnDestroy removes the event listener that
 * InitStart added, so it has to be called when the panel goes away.
 */
using UnityEngine;
using System.Collections;

namespace Base
{
    public class HeadController
    {
        private UIComponent root_;                //root节点

        public UILabel playerNameLabel_;
        public UILabel levelNumLabel_;
        public UILabel expNumLabel_;
        public UILabel guildNameLabel_;
        private UILabel districtNameLabel_;
        public UILabel accountIdLabel_;        //账号id
        public UILabel mateLab;
        public UILabel mateNameLab;

        public GameObject modifyHeadBtn_;
        public GameObject modifyNameBtn_;
        public GameObject bbsBtn_;
        public GameObject problemFeedbackBtn_;
        public GameObject systemSetBtn_;
        public GameObject backLoginBtn_;
        public GameObject exitPanelBtn_;
        public GameObject iconParent_;
        public GameObject mainZoneBtn_;
        public GameObject BottomBtn_;
        public GameObject setTitleBtn;

        public GameObject vipBtn;

        public GameObject bindBtn;// 绑定按钮
        public UILabel bindBtnLab;
        public UILabel setTitleBtnLab;

        public BJLanguageTextPair modifyHeadBtnText_;
        public BJLanguageTextPair myInfoText_;
        public BJLanguageTextPair gameBbsBtnText_;
        public BJLanguageTextPair problemFeedbackBtnText_;
        public BJLanguageTextPair systemSetBtnText_;
        public BJLanguageTextPair backLoginBtnText_;
        public BJLanguageTextPair playerIdLabelText_;
        public BJLanguageTextPair playerGuildLabelText_;
        public BJLanguageTextPair playerHttpLabelText_;
        public BJLanguageTextPair playerDistrictLabelText_;
        private UILabel headHttpLabel_;
        public UISlider expSlider;
        private LSharpBehavior behavior_;          //拥有该脚本的物体
        private KnapsackIconView view_;            //拥有当前玩家头像的物体

        private int playerIconId_;                 //玩家图片id

        //新支持sdk相关
        private UnityEngine.Camera mCamera;
        private GameObject mExitBg;

        private GameObject userCenterBtn;
        private UILabel userCenterBtnLabel;

        private GameObject switchAccountBtn;
        private UILabel switchAccountBtnLabel;

        private GameObject FbBingBtn;
        private UILabel FbBingBtnLabel;

        public HeadController(LSharpBehavior behavior)
        {
            this.behavior_ = behavior;
            InitStart();
        }

        public void InitStart()
        {
            // root_ is the handle used to close the panel, and OnToZone and OnClickExitPanel both
            // call End on it.
            root_ = this.behavior_.gameObject.GetComponent<UIComponent>();
            mCamera = UIManager.GetInstance().camera3D;
            bindBtn = behavior_.GetCtrl("bind_btn");
            bindBtnLab = behavior_.GetLabel("bind_btn_lab");
            vipBtn = behavior_.GetCtrl("vip_btn");
            setTitleBtn = behavior_.GetCtrl("head_set_title_type_btn");
            setTitleBtnLab = behavior_.GetLabel("head_set_title_type_lab");
            BottomBtn_ = behavior_.GetCtrl("BottomBtn");
            playerNameLabel_ = behavior_.GetLabel("head_player_name_label");
            levelNumLabel_ = behavior_.GetLabel("head_player_level_label");
            expNumLabel_ = behavior_.GetLabel("head_player_exp_label");
            guildNameLabel_ = behavior_.GetLabel("head_guild_name_label");
            accountIdLabel_ = behavior_.GetLabel("head_account_id_label");
            districtNameLabel_ = behavior_.GetLabel("head_district_name_label");
            headHttpLabel_ = behavior_.GetLabel("head_http_label");
            mainZoneBtn_ = behavior_.GetCtrl("MainzoneBtn");
            modifyHeadBtn_ = behavior_.GetCtrl("head_modify_head_btn");
            modifyNameBtn_ = behavior_.GetCtrl("head_modify_name_btn");
            bbsBtn_ = behavior_.GetCtrl("head_bbs_btn");
            problemFeedbackBtn_ = behavior_.GetCtrl("head_proble_btn");
            systemSetBtn_ = behavior_.GetCtrl("head_system_set_btn");
            backLoginBtn_ = behavior_.GetCtrl("head_back_login_btn");
            exitPanelBtn_ = behavior_.GetCtrl("exit_panel_btn");
            iconParent_ = behavior_.GetCtrl("head_icon_parent");
            mateLab = behavior_.GetLabel("player_mate_lab");
            // mateLab and mateNameLab are checked before use, unlike the other lookups, so the
            // panel still builds when those labels are not found.
            if (mateLab)
            {
                mateLab.text = LanguageManager.GetInstance().GetText("MateLabel") + ":";
            }
            mateNameLab = behavior_.GetLabel("head_mate_name_label");
            if (mateNameLab)
            {
                mateNameLab.text = PlayerInfo.GetInstance().CoupleName_;
                // A player with no couple name shows the localized none_desc text instead of a
                // blank.
                if (mateNameLab.text == string.Empty)
                {
                    mateNameLab.text = LanguageManager.GetInstance().GetText("none_desc");
                }
            }

            // view_ is the KnapsackIconView on the icon parent, and both InitText and DoUpdate
            // refresh it with the current icon id.
            view_ = this.iconParent_.GetComponent<KnapsackIconView>();
            mExitBg = behavior_.GetCtrl("close_bg");
            modifyHeadBtnText_ = this.behavior_.GetTextPair("modify_head_btn_text");
            myInfoText_ = this.behavior_.GetTextPair("my_Info_label");
            gameBbsBtnText_ = this.behavior_.GetTextPair("game_bbs_btn_text");
            problemFeedbackBtnText_ = this.behavior_.GetTextPair("problem_feedback_btn_text");
            systemSetBtnText_ = this.behavior_.GetTextPair("system_setting_btn_text");
            backLoginBtnText_ = this.behavior_.GetTextPair("back_login_btn_text");
            playerIdLabelText_ = behavior_.GetTextPair("player_id_label_text");
            playerGuildLabelText_ = behavior_.GetTextPair("player_guild_label_text");
            playerHttpLabelText_ = behavior_.GetTextPair("player_http_label_text");
            playerDistrictLabelText_ = behavior_.GetTextPair("player_district_label_text");
            expSlider = behavior_.GetSlider("hero_exp_slider");

            userCenterBtn = behavior_.GetCtrl("user_center_btn");
            userCenterBtnLabel = behavior_.GetLabel("user_center_btn_label");
            switchAccountBtn = behavior_.GetCtrl("switch_account_btn");
            switchAccountBtnLabel = behavior_.GetLabel("switch_account_btn_label");

            FbBingBtn = behavior_.GetCtrl("FbBingBtn");
            FbBingBtnLabel = behavior_.GetLabel("FbBingBtnTxt");

            UIEventListener.Get(bindBtn).onClick = OnBjBind;
            UIEventListener.Get(mainZoneBtn_).onClick = OnToZone;
            UIEventListener.Get(modifyHeadBtn_).onClick = this.OnClickToModifyHeadIcon;
            UIEventListener.Get(modifyNameBtn_).onClick = this.OnClickModifyName;
            UIEventListener.Get(bbsBtn_).onClick = this.OnClickToBbs;
            // The problem-feedback button opens CDKeyPanel, the code-redemption dialog, through
            // OnClickToConvertCode.
            UIEventListener.Get(problemFeedbackBtn_).onClick = this.OnClickToConvertCode;
            UIEventListener.Get(systemSetBtn_).onClick = this.OnClickToSystemSetting;
            UIEventListener.Get(backLoginBtn_).onClick = this.OnClickToLogin;
         
            UIEventListener.Get(exitPanelBtn_).onClick = this.OnClickExitPanel;
            // The close button and the background share one handler, so both end the panel the
            // same way.
            UIEventListener.Get(mExitBg).onClick = this.OnClickExitPanel;
            UIEventListener.Get(this.headHttpLabel_.gameObject).onClick = this.OnClickHeadHttpBtn;
            UIEventListener.Get(userCenterBtn.gameObject).onClick = this.OnZhiyouUserCenter;
            UIEventListener.Get(switchAccountBtn.gameObject).onClick = this.OnZhiyouSwitchAccount;
            UIEventListener.Get(setTitleBtn).onClick = this.OpenSetTitlePanel;
            UIEventListener.Get(FbBingBtn.gameObject).onClick = this.OnFbBinding;
            UIEventListener.Get(vipBtn).onClick = OnVip;
            // The listener is added here and removed in OnDestroy. The same method group is passed
            // both times, so the two delegates compare equal and the removal matches.
            EventNotificationCenter.GetInstance().AddListener("refresh_fb_btn_active", RefreshFbBtn);
            // InitText runs before the coroutine starts, so DoUpdate first compares against the
            // icon id that InitText already stored and does no extra refresh.
            InitText();
            // The coroutine is hosted by the owning behaviour. It has no exit of its own and stops
            // only when that object is deactivated or destroyed.
            this.behavior_.StartCoroutine(DoUpdate());
        }
        private void OnVip(GameObject go)
        {
            AssetBundleLoad.Instance.CreateGameObject("VipDetailPanel");
        }
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("refresh_fb_btn_active", RefreshFbBtn);
        }

        private void OpenSetTitlePanel(GameObject go)
        {
            SetTitleTypeCtr.Create();
        }
        private void OnBjBind(GameObject go)
        {
            // When the session's account type equals 1000, the handler shows the
            // you_already_bind_bj_account tip and returns. Any other type opens the register
            // panel, switched to binding by SetBind.
            if(SessionManager.GetInstance().GetAccountType() == 1000)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageManager.GetInstance().GetText("you_already_bind_bj_account")),true);
                return;
            }
            RegisterController.Create().SetBind();
        }
        private void OnToZone(GameObject go)
        {
            // The zone panel is opened with the player's id before this panel is ended.
            MainZonePanelCtr.Create(PlayerInfo.GetInstance().GetGpId());
            root_.End();
        }

        /**
       * @des 循环刷新玩家名称和头像
       */
        IEnumerator DoUpdate() //玩家头像刷新
        {
            while (true)
            {
                // yield return 0 waits one frame, so both checks below run once per frame.
                yield return 0;

                // The text is compared first so that the label is only reassigned when the name
                // changed.
                if (!playerNameLabel_.text.Equals(PlayerInfo.GetInstance().GetName()))
                {
                    playerNameLabel_.text = PlayerInfo.GetInstance().GetName();
                }

                // playerIconId_ caches the last icon shown, and the icon view is refreshed only
                // when the player's icon id differs from it.
                if (playerIconId_ != PlayerInfo.GetInstance().GetIcon())
                {
                    playerIconId_ = PlayerInfo.GetInstance().GetIcon();
                    view_.Refresh(playerIconId_, 1, true);
                }
            }
        }
        /**
        * @des 初始话所有标签及获取相关数据
        */
        private void InitText()
        {
            bindBtnLab.text = LanguageManager.GetInstance().GetText("bind_btn_lab");
            modifyHeadBtnText_.Refresh();
            myInfoText_.Refresh();
            gameBbsBtnText_.Refresh();
            problemFeedbackBtnText_.Refresh();
            systemSetBtnText_.Refresh();
            backLoginBtnText_.Refresh();
            playerIdLabelText_.Refresh();
            playerGuildLabelText_.Refresh();
            playerHttpLabelText_.Refresh();
            playerDistrictLabelText_.Refresh();
            setTitleBtnLab.text = LanguageManager.GetInstance().GetText("head_set_title_type_lab");

            playerIconId_ = PlayerInfo.GetInstance().GetIcon();
            view_.Refresh(playerIconId_, 1, true);
            accountIdLabel_.text = PlayerInfo.GetInstance().GetGpId();
            playerNameLabel_.text = PlayerInfo.GetInstance().GetName();

            HeroInfo heroInfo = HeroManager.GetInstance().GetHeroInfo();
            int heroLevel = heroInfo.GetLevel();
            string levelText = LanguageManager.GetInstance().GetText("player_level_label");
            // The localized player_level_label is used as a format string with the level as
            // argument 0, so level 12 is passed in as "12".
            levelNumLabel_.text = string.Format(levelText, heroLevel.ToString());
            // At or above the configured max level, the exp label shows the max-level text and the
            // slider is set full.
            if (heroLevel >= GlobalConfig.GetInstance().GetHeroMaxLv())
            {
                expNumLabel_.text = LanguageManager.GetInstance().GetText("level_has_max_label");
                expSlider.value = 1f;
            }
            else
            {
                // The exp span of the current level is GetHeroLevelExp for level+1 minus
                // GetHeroLevelExp for level. For example, 1500 minus 1200 gives 300, and a current
                // exp of 80 then reads "80/300".
                int addExp = HeroManager.GetInstance().GetHeroLevelExp(heroInfo.GetCharactorId(), heroInfo.GetLevel() + 1) -
                    HeroManager.GetInstance().GetHeroLevelExp(heroInfo.GetCharactorId(), heroInfo.GetLevel());
                expNumLabel_.text = HeroManager.GetInstance().GetExp() + "/" + addExp;
                // The slider takes its fill from GetCurrentExpPercent rather than from the two
                // numbers shown in the label.
                expSlider.value = HeroManager.GetInstance().GetCurrentExpPercent();
            }

            // Without a loaded guild, the guild name is left blank.
            if (GuildManager.GetInstance().HasLoadGuild())
            {
                guildNameLabel_.text = GuildManager.GetInstance().GetGuildInfo().GetGuildName();
            }
            else
            {
                guildNameLabel_.text = string.Empty;
            }

			districtNameLabel_.text = SessionManager.GetInstance().GetLastLoginServer().GetName();
			headHttpLabel_.text = LanguageManager.GetInstance().GetText("bj_http");

	        // 较顶按钮
	        userCenterBtnLabel.text = LanguageManager.GetInstance().GetText("user_center_label");
	        switchAccountBtnLabel.text = LanguageManager.GetInstance().GetText("switch_account_label");
			// Both SDK buttons start hidden and are shown only on the Zhiyou platform, each one
			// only when its own flag is set.
			userCenterBtn.gameObject.SetActive(false);
			switchAccountBtn.gameObject.SetActive(false);

	        if (GamePlatform.GetInstance().IsZhiyou())
	        {
		        if (GamePlatform.GetInstance().IsZhiyouShowUserCenter())
		        {
			        userCenterBtn.gameObject.SetActive(true);
		        }
		        if (GamePlatform.GetInstance().IsZhiyouShowSwitchAccount())
		        {
			        switchAccountBtn.gameObject.SetActive(true);
		        }
	        }

			// On the BJHome or Yijie platforms, the bind button, the site link and its caption are
			// all hidden.
			if ( GamePlatform.GetInstance().IsBJHome() || GamePlatform.GetInstance().IsYijie())
            {
                bindBtn.SetActive(false);
                headHttpLabel_.gameObject.SetActive(false);
                playerHttpLabelText_.label.gameObject.SetActive(false);
            }

            FbBingBtnLabel.text = LanguageManager.GetInstance().GetText("fb_binding_label");
            // RefreshFbBtn is also the handler for refresh_fb_btn_active, so the initial state and
            // any later refresh follow the same rule.
            RefreshFbBtn();
        }

        private void RefreshFbBtn()
        {
            // The button is hidden by default and shown only on the BJThailand platform while the
            // login account for type 102 is null or empty.
            FbBingBtn.gameObject.SetActive(false);
            if (GamePlatform.GetInstance().IsBJThailand() && string.IsNullOrEmpty(SessionManager.GetInstance().GetLoginAccount(102)))
            {
                FbBingBtn.gameObject.SetActive(true);
            }
        }

        public void OnClickModifyName(GameObject go)
        {
            AssetBundleLoad.Instance.CreateGameObject("ModifyNamePanel");
        }

        public void OnClickToLogin(GameObject go)
        {
            HTSceneManager.GetInstance().Logout();
        }

        /*兑换码*/
        public void OnClickToConvertCode(GameObject go)
        {
            AssetBundleLoad.Instance.CreateGameObject("CDKeyPanel");
            
        }

        public void OnClickToSystemSetting(GameObject go)
        {
            AssetBundleLoad.Instance.CreateGameObject("SystemSettingPanel");
        }

        public void OnClickToModifyHeadIcon(GameObject go)
        {
            AssetBundleLoad.Instance.CreateGameObject("ModifyHeadPanel");
        }

        public void OnClickToBbs(GameObject go)
        {
        }

        public void OnClickHeadHttpBtn(GameObject go)
        {
            // The link opens the same localized bj_http value that headHttpLabel_ displays, so the
            // shown text and the opened URL match.
            string url = LanguageManager.GetInstance().GetText("bj_http");
            Application.OpenURL(url);
        }

        public void OnClickExitPanel(GameObject go)
        {
            root_.End();
        }

		//中游相关
	    private void OnZhiyouUserCenter(GameObject go)
	    {
		    GamePlatform.GetInstance().ShowZhiyouUserCenter();
	    }

	    private void OnZhiyouSwitchAccount(GameObject go)
	    {
		    GamePlatform.GetInstance().ShowZhiyouSwitchAccount();
	    }

        private void OnFbBinding(GameObject go)
        {
            // When the social manager is not logged in, a confirm dialog appears and its OK starts
            // OnClickFbBinding; when already logged in, a weak tip is shown instead.
            if (!SocialManager.GetInstance().IsLogined())
            {
                BasicWidgetFactory.GetInstance().CreateConfirmDlg(OnClickFbBinding, null, LanguageManager.GetInstance().GetText("fb_not_binding_is_go_binding"));
            }
            else
            {
                WeakTipController.Create("sign_up_fail_7", true);
            }
        }

        private void OnClickFbBinding(GameObject go)
        {
            // The binding flag is set on the login manager before the social login starts.
            GalrotraLoginManager.GetInstance().SetBindingAccount(true);
            SocialManager.GetInstance().Login();
        }

        private void OnChangeLanguage(GameObject go)
        {
            LanguageChangeController.Create();
        }

    }//end

}//end
