/*
 * Shows one convoy target's details in the RobInfoPanel and starts a pillage battle against it.
 * Create instantiates the panel, activates it and calls Init, which fills labels from the RobInfo,
 * builds a reward preview scaled by the pillage percent and lays out the target's team. The start
 * button sends REQ_BEGIN_PILLAGE_CONVOY_BATTLE with the target's gpId. It does so directly when
 * pillage attempts remain, or after a cost dialog otherwise. On success, the battle scene is built
 * and loaded with the current scene recorded as its previous one.
 */
using Base;
using UnityEngine;


namespace Base
{
    public class RobInfoController
    {
        private const string GUI_PATH = "RobInfoPanel";

        private const short REQ_BEGIN_PILLAGE_CONVOY_BATTLE = 29107;

        LSharpBehavior mBehavior;

        private RobInfo mInfo;

        private UISprite mInfoIcon;
        private UILabel mRobTeamFront;
        private UILabel mRobTeamBack;
        private UILabel mRobRewardTitle;
        private UILabel mRobEidolon;
        private UILabel mRobGuild;
        private UILabel mRobCombat;
        private UILabel mRobTitle;

        private UILabel mInfoLv;

        private UILabel mInfoName;

        private UILabel mInfoGuild;

        private UILabel mInfoCombat;

        private UILabel mRobBtnLabel;

        private UILabel mMyHeadLevelLabel;
        private GameObject mRobInfoStartBtn;

        private GameObject mRobRewardParent;

        private GameObject mRobRewardItem;

        private GameObject mTeamFrontParent;

        private GameObject mTeamBackParent;

        private GameObject mTeamItem;

        /// <summary>
        /// teamJson lists one model id per slot, with 0 for empty. teamInfoJson holds one entry per
        /// non-empty slot, in the same order.
        /// </summary>
        private JsonValue teamJson;

        private JsonValue teamInfoJson;




        public RobInfoController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mInfoIcon = mBehavior.GetSprite("my_head_item_icom_sprite");

            mRobInfoStartBtn = mBehavior.GetCtrl("rob_info_start_btn");

            mRobRewardParent = mBehavior.GetCtrl("item_knap_parent");

            mRobRewardItem = mBehavior.GetCtrl("item_knap");

            mTeamItem = mBehavior.GetCtrl("embattle_icon");

            mTeamFrontParent = mBehavior.GetCtrl("FrontGrid");

            mTeamBackParent = mBehavior.GetCtrl("BackGrid");

            mRobTeamBack = mBehavior.GetLabel("teamBackLabel");
            mRobTeamFront = mBehavior.GetLabel("teamFrontLabel");
            mRobRewardTitle = mBehavior.GetLabel("RobRewardTitle");
            mRobEidolon = mBehavior.GetLabel("rob_team_ftont_label");
            mRobGuild = mBehavior.GetLabel("player_societyLordLabel");
            mRobCombat = mBehavior.GetLabel("player_bc_label");
            mRobTitle = mBehavior.GetLabel("rank_player_info_title_label");
            mInfoLv = mBehavior.GetLabel("vip_label");

            mInfoName = mBehavior.GetLabel("name_label");

            mInfoGuild = mBehavior.GetLabel("player_societyLordNameLabel");

            mInfoCombat = mBehavior.GetLabel("player_bc_num_label");

            mRobBtnLabel = mBehavior.GetLabel("rob_info_start_label");

            mMyHeadLevelLabel = mBehavior.GetLabel("my_head_level_label");

            // The start button is wired to OnDownFightAdd, which decides between fighting now and
            // paying first.
            UIEventListener.Get(mRobInfoStartBtn).onClick = OnDownFightAdd;

        }

        /// <summary>
        /// Init must run after GetControllerObj returns, because the constructor only caches
        /// widgets and mInfo is set in Init.
        /// </summary>
        public static RobInfoController Create(RobInfo info)
        {

            GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);

            gameObject.SetActive(true);

            RobInfoController robInfoController = BaseBehavior.GetControllerObj<RobInfoController>(gameObject);

            robInfoController.Init(info);

            return robInfoController;
        }

        /// <summary>
        /// Slots 0 to 2 go to the front grid and the rest to the back grid. A model id of 0 creates
        /// an empty icon without consuming team info, while a non-zero id takes the next
        /// teamInfoJson row; for example, team [5,0,7] uses rows 0 and 1 for slots 0 and 2.
        /// </summary>
        private void SetTeam()
        {

            BJUtility.ClearChild(mTeamFrontParent);
            BJUtility.ClearChild(mTeamBackParent);

            GameObject temprarent = null;

            teamJson = mInfo.GetTeam();

            teamInfoJson = mInfo.GetTeamInfo();

            // When team info is missing, both grids stay cleared and no icons are drawn.
            if (teamInfoJson == null || teamInfoJson.IsNull())
            {
                return;
            }

            int infoRow = 0;

            for (int i = 0; i < teamJson.GetLength(); i++)
            {
                bool isFontGrid = i < 3;

                if (isFontGrid)
                {
                    temprarent = mTeamFrontParent;
                }
                else
                {
                    temprarent = mTeamBackParent;
                }

                int modelId = teamJson.Get(i).GetInt();

                if (modelId == 0)
                {
                    
                    PlayerInfoEmbattleIconCtrl.Create(mTeamItem, temprarent, 0, 0, 0, 0, 0);
                }
                else
                {
                    JsonValue teamIfo = teamInfoJson.Get(infoRow);
 
                    int level = teamIfo.Get("level").GetInt();

                    int star = teamIfo.Get("star").GetInt();

                    int nature = teamIfo.Get("nature").GetInt();

                    int runesLevel = teamIfo.Get("runesLevel").GetInt();

                    PlayerInfoEmbattleIconCtrl.Create(mTeamItem, temprarent, modelId, level, star, nature, runesLevel);

                    infoRow++;
                }
            }

            // The grids are enabled only after all icons exist, so each grid works on its full set
            // of children.
            mTeamFrontParent.GetComponent<UIGrid>().enabled = true;
            mTeamBackParent.GetComponent<UIGrid>().enabled = true;
        }

        private void Init(RobInfo info)
        {
            mRobBtnLabel.text = LanguageManager.GetInstance().GetText("pillageBattle_battle");
            mRobTeamFront.text = LanguageManager.GetInstance().GetText("embattle_teamFront");
            mRobTeamBack.text = LanguageManager.GetInstance().GetText("embattle_teamBack");
            mRobRewardTitle.text = LanguageManager.GetInstance().GetText("rob_info_reward_title");
            mRobEidolon.text = LanguageManager.GetInstance().GetText("grapple_sprite_title_lab");
            mRobGuild.text = LanguageManager.GetInstance().GetText("detail_player_social_label");
            mRobCombat.text = LanguageManager.GetInstance().GetText("awake_player_fightting_label");

            mRobTitle.text = LanguageManager.GetInstance().GetText("rob_info_title");

            // Every step after this assignment, including InitKnaps and SetTeam, reads mInfo, so
            // it must come before them.
            mInfo = info;

            mInfoLv.text = string.Format(LanguageManager.GetInstance().GetText("guild_level_val_lab"), mInfo.GetLevel());

            mInfoName.text = mInfo.GetName();

            mInfoGuild.text = mInfo.GetSocietyName();

            // Concatenating with an empty string turns the int into its text.
            mInfoCombat.text = string.Concat(mInfo.GetBattleCombat(), string.Empty);

            mInfoIcon.spriteName = string.Concat(mInfo.GetIcon(), string.Empty);

            mMyHeadLevelLabel.text = mInfo.GetLevel().ToString();

            InitKnaps(mInfo.GetRewardInfo());

            SetTeam();

            RefreshItems();
        }

        /// <summary>
        /// Each reward's offset is scaled by the pillage percent and rounded up. At 30 percent,
        /// offset 101 gives 30.3, which truncates to 30 and is then bumped to 31; offset 150 gives
        /// exactly 45 and stays 45. The item is changed in place before its view is created.
        /// </summary>
        public void InitKnaps(JsonValue rewardJson)
        {
            BJUtility.ClearChild(mRobRewardParent);

            RewardInfo _rewardInfo = RewardInfo.CreateRewardInfo(rewardJson);

            for (int i = 0; i < _rewardInfo.GetItems().Count; i++)
            {
                KnapsackItem item = _rewardInfo.GetItems()[i];

                BJDebug.Log("item.GetOffset ();  " + item.GetOffset());

                float tempPercent = item.GetOffset() * RobManager.GetInstance().GetPillageConvoyRewardPercent() * 0.01f;

  
                int getPercentResult = (int)tempPercent;

                getPercentResult = getPercentResult < tempPercent ? getPercentResult + 1 : getPercentResult;


                item.SetOffset(getPercentResult);


                GameObject rewardObj = KnapsackItemController.Create(mRobRewardItem, mRobRewardParent, item, false, false);

                rewardObj.SetActive(true);
            }

            mRobRewardParent.GetComponent<UIGrid>().enabled = true;
        }

        void RefreshItems()
        {

        }

        /// <summary>
        /// Public, and also used as the cost dialog's confirm callback.
        /// </summary>
        public void RobBattle(GameObject go)
        {
            SocketNetCommand socketNetCommand = new SocketNetCommand(REQ_BEGIN_PILLAGE_CONVOY_BATTLE,
                                                            OnBattleSuccess, OnBattleFail);

            socketNetCommand.AddField("targetGpId", mInfo.GetGpId());

            SocketManager.GetInstance().Send(socketNetCommand);
        }

        /// <summary>
        /// With attempts left, the battle starts at once; otherwise the cost dialog is shown, and
        /// confirming it calls RobBattle.
        /// </summary>
        void OnDownFightAdd(GameObject go)
        {
            if (RobManager.GetInstance().GetPillagedCountLast() > 0)
            {
                RobBattle(go);
            }
            else
            {
                string tip = LanguageManager.GetInstance().GetText("rob_buy_num_info_label");
                int costMoney = RobManager.GetInstance().GetBuyPillageCountMoneyCost();
                CostDialogController.Create(tip, costMoney, RobBattle, 1002);
            }
        }

        /// <summary>
        /// The battle handler is wrapped with the result, team info and reward before the scene is
        /// created. The current scene is stored as the last scene before loading.
        /// </summary>
        void OnBattleSuccess(JsonValue json)
        {
            JsonValue battleParam = json.Get("battleParam");

            JsonValue reward = json.Get("rewardInfo");

            RewardManager.GetInstance().ProcessCurrency(json, false, false);

            int isWin = json.Get("isWin").GetInt();

            RobBattleSceneHandler.Wrap(battleParam, isWin, RobManager.GetInstance().GetTeamInfo(), reward);

            string sceneName = BattleSceneFactory.GetSceneName(TBBattleType.robBattle, battleParam);

            BattlePlayerScene scene = new BattlePlayerScene(battleParam, sceneName);
            scene.Init();
            scene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            HTSceneManager.GetInstance().LoadScene(scene);


        }

        /// <summary>
        /// Two status codes show tips; any other code shows nothing.
        /// </summary>
        void OnBattleFail(JsonValue jsonData)
        {
            int sc = jsonData.Get("sc").GetInt();

            if (sc == NetStatusCode.ROB_IS_DOWN_OR_NO_ROB)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_is_down_or_no_rob"), true);
            }

            if (sc == NetStatusCode.ROB_LAST_NOT_COMPELETE)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("rob_count_is_null"), true);
            }

        }
    }
}
