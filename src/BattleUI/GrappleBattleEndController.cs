/*
 * Shows the result panel after a grapple battle. Create instantiates the panel under the UI anchor
 * and calls Init. Init binds the controls, wires the confirm and replay buttons, fills the panel
 * from EidolonGrappleManager data through RefreshUI, and listens for "battle_end_close".
 * Confirming hides the battle camera, closes all UI, reopens the grapple panel and destroys this
 * panel. Replay builds a battle scene from the stored battle params and the scores cached by
 * RefreshUI. OnDestroy removes the listener that Init added.
 */
using UnityEngine;

namespace BattleUI
{
    public class GrappleBattleEndController
    {
        protected const string GRAPPLE_BATTLEEND_PATH = "eidolon_grapple_result_panel";
        protected LSharpBehavior mBehaviour;
        protected GrappleBattleSceneHandler mHandler;
        private GameObject mWinLogoObj;
        private GameObject mLostLogoObj;
        private GameObject mBattleWin;
        /// <summary>
        /// Three reward slots. RefreshUI fills slot i from reward i of rewardInfo.
        /// </summary>
        public UISprite[] mCoinIcon = new UISprite[3];
        public UILabel[] mCoinNumLabel = new UILabel[3];
        private UILabel mAttackRoleJiFenLabel;
        private GameObject mAttackRoleLianShengJiFenTitleLabel;
        private UILabel mAttackRoleJiFenAddLabel;
        private UILabel mAttackRoleLianShengJiFenAddLabel;
        private UILabel mDefendRoleJiFenLabel;
        private UILabel mBattleRewardTip;
        private UILabel mAttackRoleJiFenTitleLabel;
        private UILabel mDefendRoleJiFenTitleLabel;
        private UILabel mAttackRoleVipLvLabel;
        private UILabel mAttackRoleNameLabel;
        private UILabel mAttackRoleLvLabel;
        private UISprite mAttackRoleIcon;
        private UILabel mDefendRoleVipLvLabel;
        private UILabel mDefendRoleNameLabel;
        private UILabel mDefendRoleLvLabel;
        private UISprite mDefendRoleIcon;
        private UISprite mCoinIconOne;
        private UILabel mCoinNumOneLabel;
        private UISprite mCoinIconTwo;
        private UILabel mCoinNumTwoLabel;
        private UISprite mCoinThreeIcon;
        private UILabel mCoinNumThreeLabel;
        private UILabel mVSLabel;
        private UILabel mVSLabel2;
        private GameObject mConfirmBtn;
        private GameObject mVideoBtn;
        private GameObject mListItemPar_L;
        private GameObject mListItem_L;
        private GameObject mListItemPar_R;
        private GameObject mListItem_R;
        private GameObject mAwardObj;
        private GameObject mRewardTipBg;
        /// <summary>
        /// mResult and the score fields below are cached from the battle-end summary in RefreshUI
        /// and passed again to the handler by OnReplay.
        /// </summary>
        private int mResult;
        private int mAttackScore;
        private int mDefendScore;
        private int mWinStreakScore;
        private int mWinAddScore;
        private int mLostScore;

        /// <summary>
        /// Only stores the behaviour; controls are bound later in Init, which Create calls.
        /// </summary>
        public GrappleBattleEndController(LSharpBehavior behavior)
        {
            this.mBehaviour = behavior;
        }

        public static GrappleBattleEndController Create(GrappleBattleSceneHandler handler)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GRAPPLE_BATTLEEND_PATH);
            // Parents the panel to the UI anchor before the controller is fetched and initialised.
            NGUIUtility.SetParent(go, UIManager.GetInstance().GetUIAnchor());
            GrappleBattleEndController arenaBattleEndController = BaseBehavior.GetControllerObj<GrappleBattleEndController>(go);
            arenaBattleEndController.Init(go, handler);
            return arenaBattleEndController;
        }

        protected void Init(GameObject obj, GrappleBattleSceneHandler handler)
        {
            mHandler = handler;
            mWinLogoObj = mBehaviour.GetCtrl("logo_win");

            mLostLogoObj = mBehaviour.GetCtrl("logo_lose");

            mBattleWin = mBehaviour.GetCtrl("battle_win");
            mAttackRoleJiFenLabel = mBehaviour.GetLabel("AttackRoleJiFenLabel");
            mAttackRoleLianShengJiFenTitleLabel = mBehaviour.GetCtrl("AttackRoleLianShengJiFenTitleLabel");
            mAttackRoleJiFenAddLabel = mBehaviour.GetLabel("AttackRoleJiFenAddLabel");
            mAttackRoleLianShengJiFenAddLabel = mBehaviour.GetLabel("AttackRoleLianShengJiFenAddLabel");
           
            mDefendRoleJiFenLabel = mBehaviour.GetLabel("DefendRoleJiFenLabel");

            mBattleRewardTip = mBehaviour.GetLabel("battle_reward_tip");
            mBattleRewardTip.text = LanguageManager.GetInstance().GetText("battle_reward_tip");

            mAttackRoleJiFenTitleLabel = mBehaviour.GetLabel("AttackRoleJiFenTitleLabel");
            mAttackRoleJiFenTitleLabel.text = LanguageManager.GetInstance().GetText("AttackRoleJiFenTitleLabel");
            mDefendRoleJiFenTitleLabel = mBehaviour.GetLabel("DefendRoleJiFenTitleLabel");
            // The defender's title reuses the attacker's title key, so both sides show the same
            // heading.
            mDefendRoleJiFenTitleLabel.text = LanguageManager.GetInstance().GetText("AttackRoleJiFenTitleLabel");
            mAttackRoleVipLvLabel = mBehaviour.GetLabel("AttackRoleVipLvLabel");
            mAttackRoleNameLabel = mBehaviour.GetLabel("AttackRoleNameLabel");
            mAttackRoleLvLabel = mBehaviour.GetLabel("AttackRoleLvLabel");
            mAttackRoleIcon = mBehaviour.GetSprite("AttackRoleIcon");
            mDefendRoleVipLvLabel = mBehaviour.GetLabel("DefendRoleVipLvLabel");
            mDefendRoleNameLabel = mBehaviour.GetLabel("DefendRoleNameLabel");
            mDefendRoleLvLabel = mBehaviour.GetLabel("DefendRoleLvLabel");
            mDefendRoleIcon = mBehaviour.GetSprite("DefendRoleIcon");
            mCoinIcon[0] = mBehaviour.GetSprite("coin_icon_one");
            mCoinNumLabel[0] = mBehaviour.GetLabel("coin_num_one_label");
            mCoinIcon[1] = mBehaviour.GetSprite("coin_icon_two");
            mCoinNumLabel[1] = mBehaviour.GetLabel("coin_num_two_label");

            // The third icon is looked up under the control name "coin_num_three"; the prefab must
            // use that name.
            mCoinIcon[2] = mBehaviour.GetSprite("coin_num_three");
            mCoinNumLabel[2] = mBehaviour.GetLabel("coin_num_three_label");

            mVSLabel = mBehaviour.GetLabel("VSLabel");
            mVSLabel2 = mBehaviour.GetLabel("VSLabel2");
            mConfirmBtn = mBehaviour.GetCtrl("confirm_btn");
            mVideoBtn = mBehaviour.GetCtrl("video_btn");
            mListItemPar_L = mBehaviour.GetCtrl("LeftGridList");
            mListItem_L = mBehaviour.GetCtrl("left_grid_list_item");
            mListItemPar_R = mBehaviour.GetCtrl("RightGridList");
            mListItem_R = mBehaviour.GetCtrl("right_grid_list_item");

            mAwardObj = mBehaviour.GetCtrl("award_obj");
            mRewardTipBg = mBehaviour.GetCtrl("reward_tip_bg");
            UIEventListener.Get(mConfirmBtn).onClick = OnGrapple;
            UIEventListener.Get(mVideoBtn).onClick = OnReplay;

            // RefreshUI uses the controls bound above, so it must run after all lookups.
            RefreshUI();

            // Both "battle_end_close" and the confirm button lead to OnGrapple; OnDestroy removes
            // this listener.
            EventNotificationCenter.GetInstance().AddListener("battle_end_close", Confirm);
        }

        /// <summary>
        /// Passes null because OnGrapple does not use its argument.
        /// </summary>
        public void Confirm()
        {
            OnGrapple(null);
        }

        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("battle_end_close", Confirm);
        }

        /// <summary>
        /// Hides the battle camera, closes all UI, reopens the grapple panel and switches back to
        /// main scene music. This panel is then destroyed.
        /// </summary>
        public void OnGrapple(GameObject o)
        {
            // Checks both the manager and its node, so a missing camera does not stop the panel
            // from closing.
            if (CameraManager.GetInstance() != null && CameraManager.GetInstance().cameraNode != null)
            {
                CameraManager.GetInstance().cameraNode.SetActive(false);
            }

            // A one-entry page list that NavigationManager opens once all UI has been closed.
            JsonValue newData = JsonValue.Array();
            newData.Add("eidolonGrapplePanel");
            UIManager.GetInstance().CloseAllUI(false, true);
            NavigationManager.Instance.OpenPage(newData);

            AudioManager.GetInstance().ChangeToMainScenceMusic();
            // Destroys this panel's object; the listener is removed in OnDestroy.
            Object.Destroy(mBehaviour.gameObject);
        }

        /// <summary>
        /// Turns record mode off and wraps the first battle param with the result and scores that
        /// RefreshUI cached. It then builds a player scene whose back state and last scene point at
        /// the current scene. The rounds controller is created for that scene with 1 as its second
        /// argument.
        /// </summary>
        public void OnReplay(GameObject o)
        {
            Base.EidolonGrappleManager manager = Base.EidolonGrappleManager.GetInstance();

            JsonValue param = manager.GetBattleParams();
            manager.SetIsRecordMode(false);
            // The cached scores are only set in RefreshUI, so replay depends on Init having
            // completed.
            GrappleBattleSceneHandler.Wrap(param.Get(0), mResult,
                manager.GetIsRever(), mAttackScore, mDefendScore, mWinStreakScore, mWinAddScore, mLostScore, manager.GetTargetJson().Get("defendJson"));
            string sceneName = BattleSceneFactory.GetSceneName(TBBattleType.grappleBattle, param.Get(0));
            BattlePlayerScene scene = new BattlePlayerScene(param.Get(0), sceneName);
            scene.Init(sceneName, true);
            scene.SetBackUIState(SceneBackUIState.storeContent);
            scene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());

            Base.GrappleRoundsController.Create(scene, 1);
        }

        private void RefreshUI()
        {
            Base.EidolonGrappleManager manager = Base.EidolonGrappleManager.GetInstance();
            JsonValue summaryJson = manager.GetBattleEndShowJson();
            // The teams and member info are read from fixed JSON paths under the target JSON; the
            // round loop below indexes attackTeams and defendTeams by round.
            JsonValue attackTeams = manager.GetTargetJson().Get("attackJson").Get("attackTeam");
            JsonValue defendTeams = manager.GetTargetJson().Get("defendJson").Get("fightingInfo").Get("attackTeams");
            JsonValue result = manager.GetResultJson();
            JsonValue attackTeamMemberInfo = manager.GetTargetJson().Get("defendJson").Get("fightingInfo").Get("memberInfoJo");

            JsonValue rewardJson = manager.GetTargetJson().Get("rewardInfo");
            // The reward section only appears when rewardInfo is present.
            if (rewardJson != null)
            {
                mRewardTipBg.gameObject.SetActive(true);
                for (int i = 0; i < rewardJson.GetLength(); i++)
                {
                    var rewardInfo = rewardJson.Get(i);
                    mCoinIcon[i].gameObject.SetActive(true);
                    mCoinIcon[i].spriteName = rewardInfo.Get("type").GetString();
                    mCoinNumLabel[i].text = rewardInfo.Get("num").GetString();
                    // A knapsack icon view is created on the slot and given the slot's depth and
                    // size. The plain sprite is then disabled, so only the icon view is visible.
                    KnapsackIconView icon = KnapsackManager.GetInstance().CreateIconBgView(rewardInfo.Get("type").GetInt(), mCoinIcon[i].gameObject, false, false);
                    icon.icon_.depth = mCoinIcon[i].depth;
                    icon.RefreshSize(mCoinIcon[i].width, mCoinIcon[i].height);
                    mCoinIcon[i].enabled = false;
                }
            }

            mResult = summaryJson.Get("result").GetInt();
            mAttackScore = summaryJson.Get("attackScore").GetInt();
            mDefendScore = summaryJson.Get("defendScore").GetInt();
            mWinStreakScore = summaryJson.Get("winStreakScore").GetInt();
            mWinAddScore = summaryJson.Get("winAddScore").GetInt();
            mLostScore = summaryJson.Get("lostScore").GetInt();
            // A result of 1 counts as a win. A win shows the streak bonus and a green "+N" gain,
            // such as "[61E16A]+15[-]" for a gain of 15 in NGUI colour markup. Any other value
            // hides the streak rows and shows a red "-lostScore".
            if (mResult == 1)//win
            {
                mWinLogoObj.SetActive(true);
                mBattleWin.SetActive(true);
                mLostLogoObj.SetActive(false);
                mAttackRoleLianShengJiFenTitleLabel.SetActive(true);
                mAttackRoleLianShengJiFenAddLabel.gameObject.SetActive(true);
                mAttackRoleLianShengJiFenAddLabel.text = "[61E16A]+" + mWinStreakScore + "[-]";
                mAttackRoleJiFenAddLabel.text = "[61E16A]+" + mWinAddScore + "[-]";
            }
            else//lose
            {
                mLostLogoObj.SetActive(true);
                mWinLogoObj.SetActive(false);
                mBattleWin.SetActive(false);
                mAttackRoleLianShengJiFenAddLabel.gameObject.SetActive(false);
                mAttackRoleLianShengJiFenTitleLabel.SetActive(false);
                mAttackRoleJiFenAddLabel.text = "[FF514C]-" + mLostScore + "[-]";
            }
            // In record mode the score-change label is hidden, whatever the result.
            if (manager.GetIsRecordMode())
            {
                mAttackRoleJiFenAddLabel.gameObject.SetActive(false);
            }
            //attackRole
            JsonValue attackRole = manager.GetTargetJson().Get("attackJson");
            // The attacker's VIP level and hero level come from local player data, while the name
            // and icon come from attackJson.
            mAttackRoleVipLvLabel.text = string.Format(LanguageManager.GetInstance().GetText("base_eidolon_vip_limit_value"), PlayerInfo.GetInstance().GetVipLevel());
            mAttackRoleNameLabel.text = attackRole.Get("attackName").GetString();
            mAttackRoleLvLabel.text = HeroManager.GetInstance().GetLevel().ToString();
            mAttackRoleIcon.spriteName = attackRole.Get("attackIcon").GetString();
            mAttackRoleJiFenLabel.text = mAttackScore.ToString();

            //defendRole
            mDefendRoleVipLvLabel.text = string.Format(LanguageManager.GetInstance().GetText("base_eidolon_vip_limit_value"),
                summaryJson.Get("targetInfo").Get("vipLevel").GetInt());
            mDefendRoleNameLabel.text = summaryJson.Get("targetInfo").Get("name").GetString();
            mDefendRoleLvLabel.text = summaryJson.Get("targetInfo").Get("level").GetString();
            mDefendRoleIcon.spriteName = summaryJson.Get("targetInfo").Get("icon").GetString();
            // Shows 0 when defendScore minus lostScore is zero or less, and the unchanged
            // defendScore otherwise. For example, a defend score of 10 with 12 lost gives "0", and
            // 30 with 12 lost gives "30".
            if (mDefendScore - mLostScore <= 0)
            {
                mDefendRoleJiFenLabel.text = 0.ToString();
            }
            else
            {
                mDefendRoleJiFenLabel.text = mDefendScore.ToString();
            }


            //show result
            int winNum = 0, loseNum = 0;
            // Each result entry is one round. A 1 marks the left (attacker) item as won and the
            // right (defender) item as lost. Both sides use the same index i into their team
            // arrays, and only the right side receives the member info.
            for (int i = 0; i < result.GetLength(); i++)
            {
                if (result.Get(i).GetInt() == 1)//win
                {
                    winNum++;
                    GrappleBattleEndItemController.Create(mListItem_L, mListItemPar_L, true, attackTeams.Get(i), null);
                    GrappleBattleEndItemController.Create(mListItem_R, mListItemPar_R, false, defendTeams.Get(i), attackTeamMemberInfo);
                }
                else//lose
                {
                    loseNum++;
                    GrappleBattleEndItemController.Create(mListItem_L, mListItemPar_L, false, attackTeams.Get(i), null);
                    GrappleBattleEndItemController.Create(mListItem_R, mListItemPar_R, true, defendTeams.Get(i), attackTeamMemberInfo);
                }
            }

            // Both VS labels show wins against losses; for example, two wins and one loss gives
            // "2:1".
            mVSLabel2.text = mVSLabel.text = winNum + ":" + loseNum;
        }
    }
}
