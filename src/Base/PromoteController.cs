/*
 * Runs a promotion panel that shows either the player's hero or one eidolon, keyed by eiId_.
 * InitStart looks up every widget by name, wires the click handlers and the notification
 * listeners, then runs Init and ISCloseToggle. Switching subjects goes through OnPlayerInit or
 * RefreshEidolonModleText: these set eiId_, reload the model and labels, and call RefreshTab,
 * which replays the current tab's click handler. Each tab handler records currentState, shows its
 * own content object and hides the others, and creates its sub-controller on first use or reloads
 * it with the current id. OnDestroy must run to remove the two global listeners and to reset the
 * static isOnCreate flag.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Base
{

    public class PromoteController
    {
        /// <summary>
        /// Set by Create before the panel is built and cleared by OnDestroy. While it is true, Init
        /// skips its default hero setup, so Create can choose the subject itself.
        /// </summary>
        public static bool isOnCreate = false;

        /// <summary>
        /// Stored in currentState as its int value. RefreshTab maps that value back to the matching
        /// tab click handler.
        /// </summary>
        public enum PanelState : int
        {
            levelup = 1,
            risingstar = 2,
            rune = 3,
            skill = 4,
            fate = 5,
            contract = 6,
        }

        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private GameObject eidolonGrid_;
        private GameObject eidolonItem_;
        private GameObject playerItem_;
        private GameObject playerIconParent_;
        private GameObject modle_offest;
        private UILabel playerLevel_;
        private UILabel rebirthMessage;
        private UILabel followMessage;
        private AwakeController mAwakeCtr;
        private EidolonLotTabController mLotTabCtr;
        private EidolonTalentController mSkillTabCtr;
        private EidolonAdvanceController mRasingTabCtr;
        private EidolonRunController mRunTabCtr;
        private EidolonDetailTabController mEidolonDetailCtr;
        private HeroDetailController mDetailController;
        /// <summary>
        /// Holds a PanelState cast to int. Each tab handler writes it, and RefreshTab replays it
        /// after a subject switch or a resume. A value outside the enum makes RefreshTab do
        /// nothing.
        /// </summary>
        private int currentState;
        private GameObject btn_tip_icon;
        /// <summary>
        /// Null while the hero is shown, because OnPlayerInit clears it. SetAdvaceStar() uses that
        /// null to decide between the hero's stars and this eidolon's stars.
        /// </summary>
        private EidolonInfo eidolonInfo;
        private HeroInfo heroInfo;
        /// <summary>
        /// Refetched from EidolonManager on every RefreshStarAndLevel call. It is kept apart from
        /// eidolonInfo.
        /// </summary>
        private EidolonInfo mEidolonInfo;
        /// <summary>
        /// Id of the subject on display. A value equal to the hero's character id means the hero,
        /// and any other value is an eidolon id. Nearly every method compares against it.
        /// </summary>
        private int eiId_;
        private UISprite center_bg;
        private UILabel eiLevelText_;
        private BJLanguageTextPair fighttingText_;
        private UISprite eiNatureSprite_;
        private UILabel eiNameLabel_;
        private GameObject tip_close_icon;
        /// <summary>
        /// 1 when the hero is shown and 2 for an eidolon. OnClickContract passes it to
        /// AwakeController.
        /// </summary>
        private int type;
        private GameObject tipsIcon;
        private UILabel playerStar_;
        private UILabel starParentObj;
        public BJLanguageTextPair evaluateText;
        private GameObject mGuideObj;
        public GameObject evaluateObj;
        private GameObject levelUpBtn;
        private GameObject risingStarBtn;
        private GameObject upgradeQualityBtn;
        private GameObject skillUpBtn;
        private GameObject fateBtn;
        private GameObject contractBtn;
        private GameObject mRebirthBtn;
        private GameObject chooseFollowerBtn;
        private GameObject chooseFollowerBtnTip;
        private GameObject mLevelTipObj;
        private GameObject mStarTipObj;
        private GameObject mRuneTipObj;
        private GameObject mSkillTipObj;
        private GameObject mAwakeTipObj;
        private GameObject contractPanel;
        private GameObject mAwakeCostItem;
        private GameObject mOtherCostItem;
        private GameObject runeObj;
        private GameObject talentObj;
        private GameObject lotObj;
        private GameObject awakeObj;
        private GameObject levelObj;
        private GameObject rasingObj;
        private int mNextLevel;
        private int mCurrentExpNum;
        private int mNeedExpNum;
        /// <summary>
        /// Written by OnChooseFollower and read by ChooseSuccess when the reply arrives. 0 means
        /// the follower is being cleared; any other value is the new follower's eidolon id. The
        /// local variable of the same name in OnRefreshInfo is a separate variable.
        /// </summary>
        private int toolInt;
        private GameObject mEidolonInfoSkillBottomObj;
        private UISprite risingCloseIcon;
        private UISprite contractCloseIcon;
        private UILabel viewDetail;
        private EidolonConfig mConfig;
        public bool mIsShowExp;
        protected UIEndlessList endlessList;
        /// <summary>
        /// Eidolons in SortEidolon order. Slot 0 of the endless list is the hero, so list slot i
        /// shows eList_[i - 1].
        /// </summary>
        private EidolonInfo[] eList_;

        public PromoteController(LSharpBehavior mBehavior_)
        {
            mBehavior = mBehavior_;
            InitStart();
        }

        public UILabel mEidolonInfoDescLab { get; private set; }
        /// <summary>
        /// The caller must pass either the hero's character id or an eidolon id that exists in
        /// EidolonManager's map, because the eidolon branch dereferences the looked-up info without
        /// a null check. ListInit runs in both branches, after the subject is set.
        /// </summary>
        public static PromoteController Create(int eidolonId)
        {
            isOnCreate = true;
            var go = AssetBundleLoad.Instance.CreateGameObject("EidolonPromotePanel");
            var ctrl = BaseBehavior.GetControllerObj<PromoteController>(go);
            ctrl.currentState = (int)PanelState.levelup;
            // At this point Init has skipped OnPlayerInit because isOnCreate is true. OnPlayerInit
            // therefore still finds eiId_ different from the hero id and does the full hero setup.
            if (eidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                ctrl.OnPlayerInit(null); ctrl.ListInit();
            }
            else
            {
                var eInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId);
                ctrl.RefreshEidolonModleText(eInfo);
                ctrl.ListInit();
            }
            return ctrl;
        }

        private void SetCenterBtn()
        {
            // Rebirth and follower buttons are shown only for eidolons. The rune and contract tabs
            // then hide them for everyone. Fate, skill and rising-star hide them again after
            // calling this, so in practice they stay visible only on the level-up tab for an
            // eidolon.
            if (eiId_ == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                mRebirthBtn.SetActive(false);
                chooseFollowerBtn.SetActive(false);
            }
            else
            {
                mRebirthBtn.SetActive(true);
                chooseFollowerBtn.SetActive(true);
            }
            if (currentState == (int)PanelState.rune || currentState == (int)PanelState.contract)
            { 
                mRebirthBtn.SetActive(false);
                chooseFollowerBtn.SetActive(false); 
            }
            // Updates the follower button label so it matches whether eiId_ is the current
            // follower.
            OnRefreshInfo();
        }

        private void InitStart()
        {

            // Every control is fetched by its name in the panel prefab. The lookups must come
            // before RefreshBtnTips, Init and ISCloseToggle below, since those methods use the
            // objects.
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mGuideObj = mBehavior.GetCtrl("guideObj");

            mAwakeCostItem = mBehavior.GetCtrl("awake_cost_item");
            mOtherCostItem = mBehavior.GetCtrl("other_cost_item");
            mLevelTipObj = mBehavior.GetCtrl("LevelNotifSprite");
            mSkillTipObj = mBehavior.GetCtrl("SkillNotifSprite");
            mStarTipObj = mBehavior.GetCtrl("StarNotifSprite");
            mRuneTipObj = mBehavior.GetCtrl("QualityNotifSprite");
            mAwakeTipObj = mBehavior.GetCtrl("awakeNotifSprite");

            evaluateText = mBehavior.GetTextPair("eidolon_evaluate_btn_text");
            evaluateText.Refresh();
            evaluateObj = mBehavior.GetCtrl("eidolon_info_info_evaluation_btn");

            chooseFollowerBtn = mBehavior.GetCtrl("eidolon_follow_btn");
            chooseFollowerBtnTip = mBehavior.GetCtrl("eidolon_follow_select");
            mRebirthBtn = mBehavior.GetCtrl("eidolon_rebirth_btn");
           
            eidolonGrid_ = mBehavior.GetCtrl("awake_bottom_grid");
            eidolonItem_ = mBehavior.GetCtrl("awake_eidolon_item");
            playerItem_ = mBehavior.GetCtrl("awake_player_item");
            playerIconParent_ = mBehavior.GetCtrl("awake_player_item_icon_parent");
            playerLevel_ = mBehavior.GetLabel("awake_player_item_level");
            rebirthMessage = mBehavior.GetLabel("eidolon_rebirth_btn_label");
            // The rebirth label is filled once here. The follower label is set later, by
            // OnRefreshInfo and ChooseSuccess, because its text depends on the current follower.
            rebirthMessage.text = LanguageManager.GetInstance().GetText("eidolon_rebirth_btn_label");
            followMessage = mBehavior.GetLabel("eidolon_follow_btn_label");

            btn_tip_icon = mBehavior.GetCtrl("btn_tip_open");
            modle_offest = mBehavior.GetCtrl("awake_modle_offest");
            center_bg = mBehavior.GetSprite("lineup_panel_bg");
            eiLevelText_ = mBehavior.GetLabel("awake_target_level_label");
            fighttingText_ = mBehavior.GetTextPair("awake_player_fightting_label");
            eiNatureSprite_ = mBehavior.GetSprite("awake_eidolon_nature_sprite");
            eiNameLabel_ = mBehavior.GetLabel("awake_eidolon_name_label");
            tip_close_icon = mBehavior.GetCtrl("btn_tip_close");
            tipsIcon = mBehavior.GetCtrl("awake_tip_icon");
            playerStar_ = mBehavior.GetLabel("awake_player_star_item");
            starParentObj = mBehavior.GetLabel("eidolon_info_star_Label_icon");

            levelUpBtn = mBehavior.GetCtrl("level_up_btn");
            risingStarBtn = mBehavior.GetCtrl("rising_star_btn");
            upgradeQualityBtn = mBehavior.GetCtrl("upgrade_quality_btn");
            skillUpBtn = mBehavior.GetCtrl("skill_up_btn");
            fateBtn = mBehavior.GetCtrl("fate_btn");
            contractBtn = mBehavior.GetCtrl("contract_btn");
            contractPanel = mBehavior.GetCtrl("awakePartPanel");
            runeObj = mBehavior.GetCtrl("eidolon_info_rune_tab_obj");
            talentObj = mBehavior.GetCtrl("eidolon_info_talent_obj");
            lotObj = mBehavior.GetCtrl("eidolon_info_lot_obj");
            awakeObj = mBehavior.GetCtrl("eidolon_info_awake_obj");
            levelObj = mBehavior.GetCtrl("eidolon_info_level_obj");
            rasingObj = mBehavior.GetCtrl("eidolon_info_advance_obj");

            risingCloseIcon = mBehavior.GetSprite("risingcloseIcon");
            contractCloseIcon = mBehavior.GetSprite("contractcloseIcon");
            mEidolonInfoDescLab = mBehavior.GetLabel("eidolon_info_detail_desc_label");
            mEidolonInfoSkillBottomObj = mBehavior.GetCtrl("EidolonInfo_SkillBottom_Obj");

            // The hero portrait item is hidden from the start. The hero appears as slot 0 of the
            // endless list instead.
            playerItem_.SetActive(false);
            heroInfo = HeroManager.GetInstance().GetHeroInfo();


            // RefreshBtnTips ignores every id other than eiId_. This call updates the badges only
            // if eiId_ already equals the hero's id.
            RefreshBtnTips(heroInfo.GetCharactorId(), true);

            viewDetail = mBehavior.GetLabel("view_detail_label");
            viewDetail.text = LanguageManager.GetInstance().GetText("view_detail_label");
            // The config is fetched from eiId_ at click time, so the detail panel always follows
            // the current subject. When no config exists for that id, the panel is created with
            // null.
            UIEventListener.Get(viewDetail.gameObject).onClick = delegate
            {
                mConfig = EidolonManager.GetInstance().GetEidolonConfig(eiId_);
                if (mConfig != null)
                {
                    PropDetailPanelController.Create(mConfig);
                }
                else
                {
                    PropDetailPanelController.Create(null);
                }
            };

            // The guide object jumps to the first non-null entry of eList_, which is the top of
            // the sorted order.
            UIEventListener.Get(mGuideObj).onClick = SelectEidolonItem;

            UIEventListener.Get(evaluateObj).onClick = OnEvaluate;

            UIEventListener.Get(levelUpBtn).onClick = OnClickLevelUp;
            UIEventListener.Get(risingStarBtn).onClick = OnClickRisingStar;
            // The rising-star lock icon is clickable too. It goes through OnClickRisingStar, which
            // checks the unlock condition again and falls back to level-up while the tab is
            // locked.
            UIEventListener.Get(risingCloseIcon.gameObject).onClick = OnClickRisingStar;
            UIEventListener.Get(upgradeQualityBtn).onClick = OnClickUpgradeQuality;
            UIEventListener.Get(skillUpBtn).onClick = OnClickSkillUp;
            UIEventListener.Get(fateBtn).onClick = OnClickFate;
            UIEventListener.Get(contractBtn).onClick = OnClickContract;
            UIEventListener.Get(mRebirthBtn).onClick = OnRebirth;
            UIEventListener.Get(chooseFollowerBtn).onClick = OnChooseFollower;

            // Both notification listeners are global. OnDestroy removes them. The OnResume
            // listener is registered on mRoot, keyed by the behaviour's instance id.
            EventNotificationCenter.GetInstance().AddListener<JsonValue, JsonValue>("refresh_hero_prop", ShowPropChange);
            EventNotificationCenter.GetInstance().AddListener<int, bool>("eidolon_is_can_promote", RefreshBtnTips);
            mRoot.AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());

            // Init runs before ISCloseToggle. When the panel was not built by Create, Init sets
            // the hero as subject first, and the lock icons are then evaluated for that subject.
            Init();
            ISCloseToggle();
        }
        void ShowPropChange(JsonValue before, JsonValue after)
        {
            // Passes the before and after property snapshots to a weak tip anchored on the info
            // model object.
            HeroPropWeakTipAction.Create(before, after, mBehavior.GetCtrl("EidolonInfo_InfoModel_Obj"));
        }
        private void SelectEidolonItem(GameObject go)
        {
            // eList_ is only assigned in ListInit. A click before the list is built would
            // dereference null. An empty list does nothing.
            if (eList_.Length > 0)
            {
                foreach (var item in eList_)
                {
                    if (item != null)
                    {
                        RefreshEidolonModleText(item);
                        break;
                    }
                }
            }
        }

        private void ISCloseToggle()
        {
            // The second argument here is false, while the click handlers pass true for the same
            // checks.
            bool isContractCondition = false;
            var contractPath = NavigationDataManager.instance.GetNavPathConfig(10120);
            // While the condition of navigation path 10120 is unmet, the contract tab shows its
            // lock icon and its toggle is disabled, so it can't start active or be selected.
            if (!GuideCondition.IsFulfil(contractPath.conditionConfig, isContractCondition))
            {
                isContractCondition = true;
                contractCloseIcon.gameObject.SetActive(true);
                contractBtn.GetComponent<UIToggle>().startsActive = false;
                contractBtn.GetComponent<UIToggle>().enabled = false;
            }
            else
            {
                contractCloseIcon.gameObject.SetActive(false);
                contractBtn.GetComponent<UIToggle>().enabled = true;
            }

            // The rising-star lock applies only to the hero. For an eidolon the lock icon is
            // always hidden.
            if (eiId_ == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                bool IsUpStar = false; 
                var risingStarPath = NavigationDataManager.instance.GetNavPathConfig(10121);
                if (!GuideCondition.IsFulfil(risingStarPath.conditionConfig, IsUpStar))
                {
                    IsUpStar = true;
                    risingCloseIcon.gameObject.SetActive(true);
                }
                else
                {
                    risingCloseIcon.gameObject.SetActive(false);
                }
            }
            else
            {
                risingCloseIcon.gameObject.SetActive(false);
            }
        }

        private void OnResume(GameObject go)
        {
            // Replays the current tab first so its sub-controller reloads, then refreshes the
            // header star and level texts for whichever subject is shown.
            RefreshTab();
            RefreshStarAndLevel();
        }

        public void RefreshStarAndLevel()
        {
            // The comparison uses the cached heroInfo, and only then refetches it. The eidolon
            // branch assumes eiId_ still exists in EidolonManager's map, because the result is
            // dereferenced directly.
            if (eiId_ == heroInfo.GetCharactorId())
            {
                heroInfo = HeroManager.GetInstance().GetHeroInfo();
                eiLevelText_.text = "LV." + heroInfo.GetLevel();
                starParentObj.text = BJUtility.CreateQualityStar(heroInfo.GetStar(), false);

            }
            else
            {
                mEidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eiId_);
                eiLevelText_.text = "LV." + mEidolonInfo.GetLevel();
                starParentObj.text = BJUtility.CreateQualityStar(mEidolonInfo.GetStar(), false);
            }
        }
        public void OnDestroy()
        {
            // Resetting the flag means a panel later built without Create does its own default
            // hero setup in Init.
            isOnCreate = false;
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue, JsonValue>("refresh_hero_prop", ShowPropChange);
            EventNotificationCenter.GetInstance().RemoveListener<int, bool>("eidolon_is_can_promote", RefreshBtnTips);
        }


        void SetCostItem(bool isAwake)
        {

            // The two cost rows swap places. With isAwake true, the other-cost row moves 100 units
            // up and the awake-cost row sits at the origin; otherwise it is the reverse. Only
            // OnClickContract passes true.
            Vector3 raisedPos = new Vector3(0, 100, 0);
            Vector3 originPos = Vector3.zero;
            mOtherCostItem.transform.localPosition = isAwake ? raisedPos : originPos;
            mAwakeCostItem.transform.localPosition = isAwake ? originPos : raisedPos;
        }

        //刷新小红点
        void RefreshBtnTips(int id, bool tip)
        {
            // The notification is broadcast with any eidolon id, so updates for subjects other
            // than the one on display are dropped here.
            if (eiId_ != id)
            {
                return;
            }
            if (eiId_ == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                // For the hero the level badge is always off. The star, skill and rune badges come
                // from HeroDataManager, and the awake badge comes from AwakeManager in both
                // branches.
                mLevelTipObj.SetActive(false);
                mStarTipObj.SetActive(HeroDataManager.GetInstance().IsPromote());
                mSkillTipObj.SetActive(HeroDataManager.GetInstance().IsGiftUp());
                mRuneTipObj.SetActive(HeroDataManager.GetInstance().IsRuneUp());
                mAwakeTipObj.SetActive(AwakeManager.GetInstance().GetTipHandler(eiId_).IsTip());
            }
            else
            {
                var tipHandler = EidolonManager.GetInstance().GetTipHandler(eiId_);
                // An eidolon without a tip handler gets all five badges cleared.
                if (tipHandler == null)
                {
                    mLevelTipObj.SetActive(false);
                    mStarTipObj.SetActive(false);
                    mSkillTipObj.SetActive(false);
                    mRuneTipObj.SetActive(false);
                    mAwakeTipObj.SetActive(false);
                    return;
                }
                mLevelTipObj.SetActive(tipHandler.IsExpPotionCanUse());
                mStarTipObj.SetActive(tipHandler.IsAdvance());
                mSkillTipObj.SetActive(tipHandler.IsGiftUp());
                mRuneTipObj.SetActive(tipHandler.IsRuneUp());
                mAwakeTipObj.SetActive(AwakeManager.GetInstance().GetTipHandler(eiId_).IsTip());
            }
        }
        public void OnEvaluate(GameObject go)
        {
            // The forum panel is created inactive, then initialised with the current subject's
            // eidolon config.
            var panelObj = AssetBundleLoad.Instance.CreateGameObject("SpriteForumPanel");
            SpriteForumController SpriteForumController = BaseBehavior.GetControllerObj<SpriteForumController>(panelObj);
            panelObj.SetActive(false);
            SpriteForumController.Init(panelObj, EidolonManager.GetInstance().GetEidolonConfig(eiId_));
        }

        private void OnRefreshInfo()
        {
            int toolInt;
            // Shows the cancel text when the subject is already the interlude follower, and the
            // follow text otherwise.
            if (PlayerInfo.GetInstance().GetInterludeFollower() == eiId_)
            {
                toolInt = 0;
            }
            else
            {
                toolInt = 1;
            }
            if (toolInt == 0)
            {
                followMessage.text = LanguageManager.GetInstance().GetText("dialog_follow_cancel");
            }
            else
            {
                followMessage.text = LanguageManager.GetInstance().GetText("dialog_follow");
            }
        }

        void OnChooseFollower(GameObject noUse)
        {
            var netCmd = new SocketNetCommand(mBehavior, NetProtocol.ON_UP_FOLLOWER_ID, ChooseSuccess);
            JsonValue subJson = JsonValue.Array();
            // Toggles the follower. Example: the follower is 1005. Viewing 1005 sends [0], which
            // clears it; viewing 1007 sends [1007]. The value is kept in the field so
            // ChooseSuccess applies the same choice, and a second click before the reply
            // overwrites it.
            toolInt = PlayerInfo.GetInstance().GetInterludeFollower() == eiId_ ? 0 : eiId_;
            subJson.Add(toolInt);
            netCmd.AddField("eidolonIds", subJson);
            SocketManager.GetInstance().Send(netCmd);
        }

        void ChooseSuccess(JsonValue json)
        {
            // The local state changes only after the server replies. The weak tip, the label, the
            // marker and the broadcast all follow the value that was sent.
            PlayerInfo.GetInstance().SetInterludeFollower(toolInt);
            if (toolInt == 0)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(string.Format(LanguageManager.GetInstance().GetText("eidolon_follow_cancel"), eiNameLabel_.text), true);
                followMessage.text = LanguageManager.GetInstance().GetText("dialog_follow");
            }
            else
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(string.Format(LanguageManager.GetInstance().GetText("eidolon_follow_confirm"), eiNameLabel_.text), true);
                followMessage.text = LanguageManager.GetInstance().GetText("dialog_follow_cancel");
            }
            RefreshChooseFollowerLabel();
            // Listeners receive 0 when the follower was cleared, or the new follower's id.
            EventNotificationCenter.GetInstance().Broadcast<int>("refresh_interlude_follower", toolInt);
        }

        public void RefreshChooseFollowerLabel()
        {
            // The marker is visible only while the current subject is the follower. With the hero
            // shown, it is visible only if the follower id equals the hero's id.
            chooseFollowerBtnTip.SetActive(PlayerInfo.GetInstance().GetInterludeFollower() == eiId_);
        }

        void OnRebirth(GameObject go)
        {
            // Rebirth passes three gates in order: the unlock condition of navigation path 10071,
            // the eidolon not being in an attack team, and IsFeedEidolon. A failed team or feed
            // gate shows a weak tip and returns.
            bool isTip = true;
            var rebirthPath = NavigationDataManager.instance.GetNavPathConfig(10071);
            if (!GuideCondition.IsFulfil(rebirthPath.conditionConfig, isTip))
            {
                return;
            }
            EidolonInfo info = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eiId_);
            if (EmbattleManager.GetInstance().GetEmbattleInfo().GetAttackTeamsByAttackId(eiId_) == true)
            {
                string tipMessage = LanguageManager.GetInstance().GetText("rebirth_on_team_tip");
                WeakTipController.Create(tipMessage, true);
                return;
            }
            if (!IsFeedEidolon(eiId_))
            {
                string tipMessage = LanguageManager.GetInstance().GetText("rebirth_no_feed_tip");
                WeakTipController.Create(tipMessage, true);
                return;
            }
            // Passes this controller along with the eidolon id when it opens the rebirth panel.
            EidolonRebirthController.Create(eiId_, this);
        }

        public bool IsFeedEidolon(int eidolonId)
        {
            // Returns true as soon as any growth is found: level above 1, star above 1, any of the
            // four awake levels above 0, or any talent level above 0. Example: level 1, star 1 and
            // awake levels 0, 0, 2, 0 return true in the awake loop. An unknown id returns false.
            EidolonInfo info = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId);
            if (info == null)
            {
                return false;
            }
            if (info.GetLevel() > 1)
            {
                return true;
            }
            EidolonConfig config = EidolonManager.GetInstance().GetEidolonMap()[eidolonId];
            int defaultStar = 1;
            int star = info.GetStar();
            if (star > defaultStar)
            {
                return true;
            }
            AwakeInfo awakeInfo = AwakeManager.GetInstance().GetCurItemDic(eidolonId);
            int[] awakeLevel = { awakeInfo.GetAttackLevel(), awakeInfo.GetArmoLevel(), awakeInfo.GetHPLevel(), awakeInfo.GetMagicAttackLevel() };
            for (int i = 0; i < awakeLevel.Length; i++)
            {
                if (awakeLevel[i] > 0)
                {
                    return true;
                }
            }
            Dictionary<int, EidolonGiftInfo> skillMap = info.GetGiftInfo();
            foreach (EidolonGiftInfo skill in skillMap.Values)
            {
                int nowLevel = skill.GetCurTalentLv();
                if (nowLevel > 0)
                {
                    return true;
                }
            }
            return false;
        }
        void Init()
        {
            // Refetches the hero info. The default hero setup runs only when the panel was not
            // built through Create.
            heroInfo = HeroManager.GetInstance().GetHeroInfo();
            if (isOnCreate == false)
            {
                currentState = (int)PanelState.levelup;
                OnPlayerInit(null);
                ListInit();
            }

            OnRefreshInfo();
            // The guide readiness flag is set from a coroutine started on the panel's behaviour.
            mBehavior.StartCoroutine(WaitForEidolon());
        }
        IEnumerator WaitForEidolon()
        {
            // Each yield of 0 waits one frame, so the guide is marked ready two frames after Init.
            yield return 0;
            yield return 0;
            GuidePause.SetReady(mBehavior.gameObject, true);
        }
        void ListInit()
        {
            endlessList = mBehavior.GetCtrl("eidolon_list_panel_obj").GetComponent<UIEndlessList>();
            eList_ = SortEidolon(EidolonManager.GetInstance().GetEidolonInfoMap());
            // One extra slot is added for the hero, and at least five slots are always created.
            // Example: 2 eidolons give 3 slots, raised to 5. 6 eidolons give 7 slots.
            int listNum = eList_.Length + 1;
            endlessList.Init(OnInitItem, listNum > 4 ? listNum : 5, eidolonItem_);
        }
        void OnInitItem(GameObject itemObj, int realIndex)
        {
            // The toggle is enabled first, so only the empty-slot branch below leaves it disabled,
            // whatever state the object had before.
            var toggle = itemObj.GetComponent<UIToggle>();
            toggle.enabled = true;
            if (realIndex == 0)
            {
                var heroCtrl = BaseBehavior.GetControllerObj<PromoteItemController>(itemObj);
                heroCtrl.InitH(HeroManager.GetInstance().GetHeroInfo(), this);
            }
            else
            {
                var eCtrl = BaseBehavior.GetControllerObj<PromoteItemController>(itemObj);
                // Slots past the last eidolon exist only to fill the five-slot minimum. They get
                // null data and a disabled toggle.
                if (realIndex > eList_.Length)
                {
                    toggle.enabled = false;
                    eCtrl.InitE(null, this);
                }
                else
                {
                    var eInfo = eList_[realIndex - 1];
                    eCtrl.InitE(eInfo, this);
                }
            };
        }
        public EidolonInfo[] SortEidolon(Dictionary<int, EidolonInfo> dic)
        {
            // Copies the dictionary values, then runs a bubble sort with one pass per element.
            // Ties keep the dictionary's enumeration order.
            EidolonInfo[] eList = new EidolonInfo[dic.Count];
            dic.Values.CopyTo(eList, 0);
            EidolonInfo temp;
            Dictionary<int, int> embatllePointMap = EmbattleManager.GetInstance().GetEmbattlePoints();
            Dictionary<int, int> reEmbatllePointsMap = new Dictionary<int, int>();
            // Inverts the embattle point map so an eidolon id leads to its point. If two points
            // hold the same id, the later one seen wins.
            foreach (var item in embatllePointMap)
            {
                reEmbatllePointsMap[item.Value] = item.Key;
            }
            for (int k = 0; k < eList.Length; k++)
            {
                for (int i = 0; i < eList.Length - 1; i++)
                {
                    bool isHave1 = EidolonManager.GetInstance().CheckEmbattleTeamTips(eList[i].GetEidolonID());
                    bool isHave2 = EidolonManager.GetInstance().CheckEmbattleTeamTips(eList[i + 1].GetEidolonID());
                    int combatValue1 = eList[i].GetBattleCombat();
                    int combatValue2 = eList[i + 1].GetBattleCombat();
                    // Both eidolons pass CheckEmbattleTeamTips. Among them, those with a point
                    // come first, ordered by ascending point. Those without a point come next,
                    // ordered by descending battle combat. Example: A at point 3 and B at point 1
                    // sort as B, A.
                    if (isHave1 && isHave2)
                    {
                        if (reEmbatllePointsMap.ContainsKey(eList[i].GetEidolonID()) && reEmbatllePointsMap.ContainsKey(eList[i + 1].GetEidolonID()))
                        {
                            if (reEmbatllePointsMap[eList[i].GetEidolonID()] > reEmbatllePointsMap[eList[i + 1].GetEidolonID()])
                            {
                                temp = eList[i];
                                eList[i] = eList[i + 1];
                                eList[i + 1] = temp;
                                temp = null;
                            }
                        }
                        else if (!reEmbatllePointsMap.ContainsKey(eList[i].GetEidolonID()) && reEmbatllePointsMap.ContainsKey(eList[i + 1].GetEidolonID()))
                        {
                            temp = eList[i];
                            eList[i] = eList[i + 1];
                            eList[i + 1] = temp;
                            temp = null;
                        }
                        else if (!reEmbatllePointsMap.ContainsKey(eList[i].GetEidolonID()) && !reEmbatllePointsMap.ContainsKey(eList[i + 1].GetEidolonID()) && combatValue1 < combatValue2)
                        {
                            temp = eList[i];
                            eList[i] = eList[i + 1];
                            eList[i + 1] = temp;
                            temp = null;
                        }
                    }
                    else if (!isHave1 && !isHave2)
                    {
                        if (combatValue1 < combatValue2)
                        {
                            temp = eList[i];
                            eList[i] = eList[i + 1];
                            eList[i + 1] = temp;
                            temp = null;
                        }
                    }
                    else if (isHave2)
                    {
                        temp = eList[i];
                        eList[i] = eList[i + 1];
                        eList[i + 1] = temp;
                        temp = null;
                    }
                }
            }

            return eList;
        }

        private void SetAdvaceStar()
        {
            // A non-null eidolonInfo means an eidolon is shown. Otherwise the hero's star count is
            // used.
            if (eidolonInfo != null)
            {
                EidolonConfig config = EidolonManager.GetInstance().GetEidolonConfig(eidolonInfo.GetEidolonID());
                starParentObj.text = BJUtility.CreateQualityStar(eidolonInfo.GetStar(), false);
            }
            else
            {
                starParentObj.text = BJUtility.CreateQualityStar(heroInfo.GetStar(), false);
            }
        }
        public void OnPlayerInit(GameObject go)
        {
            // Does nothing if the hero is already the subject, so calling it twice doesn't reload
            // the model.
            if (eiId_ == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                return;
            }
            btn_tip_icon.SetActive(false ); 
            evaluateObj.SetActive(false);
            bool isTip = false;
            var risingStarPath = NavigationDataManager.instance.GetNavPathConfig(10121);
            // Unlike ISCloseToggle, a locked rising-star tab also gets its toggle value cleared
            // here.
            if (!GuideCondition.IsFulfil(risingStarPath.conditionConfig, isTip))
            {
                risingCloseIcon.gameObject.SetActive(true);
                risingStarBtn.GetComponent<UIToggle>().value = false;
            }
            else
            {
                risingCloseIcon.gameObject.SetActive(false);
            }
            eidolonInfo = null;
            // eiId_ must change before RefreshBtnTips and RefreshTab below. The first filters on
            // eiId_, and the tab handlers load their sub-controllers by it.
            eiId_ = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
            BJUtility.ClearChild(modle_offest.gameObject);
            heroInfo = HeroManager.GetInstance().GetHeroInfo();
            RefreshBtnTips(heroInfo.GetCharactorId(), true);
            List<int> equipList = HeroManager.GetInstance().GetSuitEquipIds();
            // The hero model is loaded with the hero's current suit equipment ids.
            HeroModelView(equipList);
            eiNatureSprite_.spriteName = GlobalConfig.GetInstance().GetNature(heroInfo.GetNature());
            eiNameLabel_.text = PlayerInfo.GetInstance().GetName();
            eiLevelText_.text = "LV." + heroInfo.GetLevel();
            type = 1;
            SetAdvaceStar();
            // Replays the active tab for the hero. The two button hides after it then override
            // whatever SetCenterBtn did in the tab handler.
            RefreshTab();
            mRebirthBtn.SetActive(false);
            chooseFollowerBtn.SetActive(false);
        }

        void HeroModelView(List<int> equipIdList)
        {
            // Removes any previous model, then loads the hero through a coroutine on GameManager.
            // The callback adapts the loaded object for UI display and ties its render order to
            // center_bg.
            BJUtility.PurgeChildren(modle_offest, false, false);
            GameManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadHeroAsnyc
                (
                HeroManager.GetInstance().GetHeroInfo().GetCharactorId(),
                equipIdList,
                modle_offest,
                delegate(GameObject heroGo) {
                    CharactorFactory.GetInstance().AdaptToUIShow(heroGo, true);

                    WidgetRenderQueueModifierChange.AddIfNull(heroGo, center_bg, 10, false);
                }));
        }

        public void RefreshEidolonModleText(EidolonInfo eInfo)
        {
            // eInfo must be non-null. Its id becomes eiId_ before the follower marker, the model,
            // the tab and the badges are refreshed, since each of these reads eiId_. The
            // rising-star lock icon is always hidden for an eidolon.
            risingCloseIcon.gameObject.SetActive(false);
            BJUtility.ClearChild(modle_offest.gameObject);
            eidolonInfo = eInfo;
            eiId_ = eInfo.GetEidolonID();
            btn_tip_icon.SetActive(true);
            evaluateObj.SetActive(true);
            RefreshChooseFollowerLabel();
            EidolonConfig cInfo = EidolonManager.GetInstance().GetEidolonConfig(eiId_);
            EidolonModelView();
            eiLevelText_.text = "LV." + eInfo.GetLevel();
            eiNatureSprite_.gameObject.SetActive(true);
            // Nature and name come from the eidolon's config, not from its info. The name is a
            // language key looked up through LanguageManager.
            eiNatureSprite_.spriteName = GlobalConfig.GetInstance().GetNature(cInfo.GetNature());
            eiNameLabel_.text = LanguageManager.GetInstance().GetText(cInfo.GetNickName());
            type = 2;
            SetAdvaceStar();
            // The tip lock icon follows the eidolon's own tip-open flag.
            SetTipOpen(eidolonInfo.IsTipOpen());
            RefreshTab();
            RefreshBtnTips(eiId_, true);
        }
        /// <summary>
        /// 英灵Model的显示
        /// </summary>
        void EidolonModelView()
        {
            // Same pattern as HeroModelView, but loads the character for eiId_ without any
            // equipment list.
            BJUtility.PurgeChildren(modle_offest, false, false);
            GameManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(
                eiId_,
                modle_offest,
                delegate(GameObject chGo) {
                    CharactorFactory.GetInstance().AdaptToUIShow(chGo, true);
                    WidgetRenderQueueModifierChange.AddIfNull(chGo, center_bg, 10, false);
                }));
        }

        public void RefreshTab()
        {
            // Each case calls a tab handler with a null sender. That reapplies the toggle and
            // reloads the tab's sub-controller for the current eiId_.
            switch ((PanelState)currentState)
            {
                case PanelState.levelup:
                    OnClickLevelUp(null);
                    break;
                case PanelState.contract:
                    OnClickContract(null);
                    break;
                case PanelState.fate:
                    OnClickFate(null);
                    break;
                case PanelState.risingstar:
                    OnClickRisingStar(null);
                    break;
                case PanelState.rune:
                    OnClickUpgradeQuality(null);
                    break;
                case PanelState.skill:
                    OnClickSkillUp(null);
                    break;
            }
        }
        void SetTipOpen(bool isOpen)
        {
            // The lock icon is shown exactly when the tip is not open.
            if (isOpen)
            {
                tip_close_icon.SetActive(false);
            }
            else
            {
                tip_close_icon.SetActive(true);
            }
        }

        public int GetCurEidolonId()
        {
            return eiId_;
        }

        public UIComponent GetRoot()
        {
            return mRoot;
        }
        void OnClickContract(GameObject go)
        {
            // While navigation path 10120's condition is unmet, this returns before any state
            // changes, so currentState and the visible tab stay as they were.
            bool isTip = true;
            var contractPath = NavigationDataManager.instance.GetNavPathConfig(10120);
            if (!GuideCondition.IsFulfil(contractPath.conditionConfig, isTip))
            {
                return;
            }
            awakeObj.SetActive(true);
            currentState = (int)PanelState.contract;
            UIToggle toggle = contractBtn.GetComponent<UIToggle>();
            toggle.value = true;
            toggle.Start();
            SetCenterBtn();
            SetCenterBtn();
            // The awake controller is created on first use with the current id and type. Later
            // visits reload its item list for the current subject instead.
            if (mAwakeCtr == null)
            {
                if (eiId_ == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {
                    type = 1;
                }
                else
                {
                    type = 2;
                }
            mAwakeCtr = AwakeController.Create(eiId_, awakeObj, type);
            }
            else
            {
                if (GetCurEidolonId() == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {
                    type = 1;
                }
                else
                {
                    type = 2;
                }
                mAwakeCtr.GetAwakeItemList(GetCurEidolonId(), type);
            }
            
            // The contract tab is the only one that raises the other-cost row above the awake-cost
            // row.
            SetCostItem(true);

            runeObj.SetActive(false);
            talentObj.SetActive(false);
            lotObj.SetActive(false);
            levelObj.SetActive(false);
            rasingObj.SetActive(false);
        }

        void OnClickFate(GameObject go)
        {
            lotObj.SetActive(true);
            currentState = (int)PanelState.fate;
            UIToggle toggle = fateBtn.GetComponent<UIToggle>();
            toggle.value = true;
            toggle.Start();
            SetCenterBtn();
            SetCenterBtn();

            // The fate sub-controller is created once and later reloaded with the current id.
            if (mLotTabCtr == null)
            {
                mLotTabCtr = EidolonLotTabController.Create(eiId_, lotObj);
            }
            else
            {
                mLotTabCtr.LoadItem(GetCurEidolonId());
            }
            SetCostItem(false);
            runeObj.SetActive(false);
            talentObj.SetActive(false);
            awakeObj.SetActive(false);
            levelObj.SetActive(false);
            rasingObj.SetActive(false);
            mRebirthBtn.SetActive(false);
            chooseFollowerBtn.SetActive(false);
        }

        void OnClickSkillUp(GameObject go)
        {
            talentObj.SetActive(true);
            currentState = (int)PanelState.skill;
            UIToggle toggle = skillUpBtn.GetComponent<UIToggle>();
            toggle.value = true;
            toggle.Start();
            SetCenterBtn();
            SetCenterBtn();

            // The talent sub-controller is created once and later reloaded with the current id.
            if (mSkillTabCtr == null)
            {
                mSkillTabCtr = EidolonTalentController.Create(eiId_, talentObj);
            }
            else
            {
                mSkillTabCtr.LoadItem(GetCurEidolonId());
            }
            SetCostItem(false);
            runeObj.SetActive(false);
            lotObj.SetActive(false);
            awakeObj.SetActive(false);
            levelObj.SetActive(false);
            rasingObj.SetActive(false);
            mRebirthBtn.SetActive(false);
            chooseFollowerBtn.SetActive(false);
        }

        public void ShowRisingStar()
        {
            // Runs on the panel's behaviour so the tab switch happens two frames later.
            mBehavior.StartCoroutine(showRisingStarObj());
        }

        IEnumerator showRisingStarObj()
        {
            yield return 0;
            yield return 0;
            // The toggle is set before the handler runs. The handler may still fall back to
            // level-up if the tab is locked for the hero.
            risingStarBtn.GetComponent<UIToggle>().value = true;
            OnClickRisingStar(null);
        }
        void OnClickRisingStar(GameObject go)
        {
            // Refreshes both lock icons first, so they match the current subject before the gate
            // below.
            ISCloseToggle();
            if (eiId_ == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                bool isTip = true;
                var risingStarPath = NavigationDataManager.instance.GetNavPathConfig(10121);
                // For the hero, a locked rising-star tab switches to level-up through RefreshTab
                // instead of opening. Eidolons skip this check.
                if (!GuideCondition.IsFulfil(risingStarPath.conditionConfig, isTip))
                {
                    currentState = (int)PanelState.levelup;
                    RefreshTab();
                    return;
                }
            }
            rasingObj.SetActive(true);
            currentState = (int)PanelState.risingstar;
            UIToggle toggle = risingStarBtn.GetComponent<UIToggle>();
            toggle.value = true;
            toggle.Start();
            SetCenterBtn();
            SetCenterBtn();
            // The advance sub-controller is created once with a reference back to this panel, and
            // later refreshed with the current id.
            if (mRasingTabCtr == null)
            {
                mRasingTabCtr = EidolonAdvanceController.Create(eiId_, rasingObj, this);
            }
            else
            {
                mRasingTabCtr.Default_Refresh(GetCurEidolonId());
            }

            SetCostItem(false);
            runeObj.SetActive(false);
            talentObj.SetActive(false);
            lotObj.SetActive(false);
            awakeObj.SetActive(false);
            levelObj.SetActive(false);
            mRebirthBtn.SetActive(false);
            chooseFollowerBtn.SetActive(false);
        }

        void OnClickLevelUp(GameObject go)
        {
            levelObj.SetActive(true);
            currentState = (int)PanelState.levelup;
            UIToggle toggle = levelUpBtn.GetComponent<UIToggle>();
            toggle.value = true;
            toggle.Start();
            // Unlike the other tabs, level-up neither hides the rebirth and follower buttons nor
            // repeats SetCenterBtn, so the buttons stay visible here for an eidolon.
            SetCenterBtn();
            LevelInfo();
            SetCostItem(false);
            runeObj.SetActive(false);
            talentObj.SetActive(false);
            lotObj.SetActive(false);
            awakeObj.SetActive(false);
            rasingObj.SetActive(false);
        }
        void LevelInfo()
        {

            // The hero uses one persistent HeroDetailController, created on first use and
            // refreshed afterwards. Its panel depth is set one above the root panel each time.
            if (GetCurEidolonId() == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                if (mEidolonDetailCtr != null)
                {
                    mEidolonDetailCtr.HideMe(true);
                }
                if (mDetailController == null)
                {
                    mDetailController = HeroDetailController.Create(levelObj);
                }
                else
                {
                    mDetailController.RefreshDetail();
                }
                mDetailController.SetPanelDepth(mRoot.GetPanel().depth + 1);
            }
            else
            {
                // For an eidolon, any hero detail and any previous eidolon detail are hidden. A
                // new EidolonDetailTabController is then created on every call, with the
                // mIsShowExp flag.
                if (mDetailController != null)
                {
                    mDetailController.HideMe();
                }
                if (mEidolonDetailCtr != null)
                {
                    mEidolonDetailCtr.HideMe(false);
                }
                mEidolonDetailCtr = EidolonDetailTabController.Create(GetCurEidolonId(), levelObj, this, mIsShowExp);
            }
        }
        void OnClickUpgradeQuality(GameObject go)
        {
            runeObj.SetActive(true);
            currentState = (int)PanelState.rune;
            UIToggle toggle = upgradeQualityBtn.GetComponent<UIToggle>();
            toggle.value = true;
            toggle.Start();
            SetCenterBtn();
            SetCenterBtn();
            // The rune sub-controller is created once with a reference back to this panel, and
            // later reloads its list for the current id.
            if (mRunTabCtr == null)
            {
                mRunTabCtr = EidolonRunController.Create(eiId_, runeObj, this);
            }
            else
            {
                mRunTabCtr.GetRuneList(GetCurEidolonId());
            }
            SetCostItem(false);
            talentObj.SetActive(false);
            lotObj.SetActive(false);
            awakeObj.SetActive(false);
            levelObj.SetActive(false);
            rasingObj.SetActive(false);
        }

        
        public bool IsHero()
        {
            // Uses the same hero test as the rest of the class: eiId_ compared with the hero's
            // character id.
            return eiId_ == HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
        }

        public void SetAdvaceStar(EidolonInfo info)
        {
            // Sets the star text from the given info without changing eidolonInfo or eiId_.
            starParentObj.text = BJUtility.CreateQualityStar(info.GetStar(), false);
        }

        public void RefreshEidolonFightting(EidolonInfo eInfo = null)
        {
            bool isHero = eiId_ == HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
            if (isHero)
            {
                HeroInfo heroInfoTemp = HeroManager.GetInstance().GetHeroInfo();
            }
            else if (eInfo != null)
            {
            }
            else
            {
                return;
            }
        }
    }
}
