/*
 * Runs the world boss screen: it asks the server for the current boss, builds the selectable boss
 * list, shows the chosen boss's model, health bar, ranking and challenge count, and sends
 * challenge and buy requests. The constructor only binds controls and sends SendFirst; LoadFirst
 * then builds the list in Init and starts a timer that calls RefreshTimeShow to re-send the
 * load-info and ranking requests. Selecting a boss goes through RefreshEidolonModleText, which
 * stores mEInfo_ and requests info, and LoadInfoSuccess redraws the panel from the reply. Two
 * flags, btnProtect and isClickChallenge, gate the challenge request between click and server
 * reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Newtonsoft.Json.Linq;
namespace Base
{
    public class WorldBossPanelController
    {
        private LSharpBehavior mBehaviour;
        private UIComponent mRoot;
        private GameObject mEexitBtn;
        private GameObject mModelParentObj;
        private GameObject mOwnRank;
        private GameObject mAtkMsg;
        private UIGrid btn_grid;
        private GameObject mChallenge;
        private GameObject mRecomendBtn;
        private GameObject mBossAwardBtn;
        private GameObject mBossRankBtn;
        private GameObject mBossBuZhenBtn;
        private GameObject mBossAwardTip;
        private GameObject mWorldBossPaneleffect;
        private Timer timer;  //定时刷新Boss状态
        private int mChallengeCount;//当前次数
        #region Left List Field
        private GameObject eidolonGrid_;
        private GameObject eidolonItem_;
        /// <summary>
        /// One controller per boss row created in Init; ClickEidolonModelByBossId walks this list
        /// to clear every selection before marking the clicked row.
        /// </summary>
        private List<BossPVEItemController> itemDic_ = new List<BossPVEItemController>();
        private List<BossPVEConfig> mBossArray_;
        /// <summary>
        /// The selected boss; null until Init or a click selects one, and every request that needs
        /// an "index" returns early or shows a tip while it is null.
        /// </summary>
        private BossPVEConfig mEInfo_;
        #endregion

        #region Right Field

        private UILabel mEidolonInfoTitleLab;
        private UILabel mWorldBossTitle;
        private UILabel mWorldBossName;
        private UILabel mWorldBossLevel;
        private UILabel mWorldBossReward;
        private UILabel xt_num;//显示倍数

        private UILabel mRecommendLab;
        private UILabel mGrappleBuzhenLabel;

        private GameObject mBtnAttack;//显示战斗按钮
        private GameObject mHpLineCount;//显示挑战次数
        private GameObject mDeathMessage;
        /// <summary>
        /// Second guard for the challenge request; cleared when the request is sent and set again
        /// by ChallengeFail or 0.5 seconds after ChallengeSuccess through WaitReset.
        /// </summary>
        private bool isClickChallenge = true;
        private UILabel mChallengeNumTitle;
        private GameObject mChallengeNumAddSprite;
        private UILabel mChallengeNumLabel;
        private UILabel mChallengeNumDesc;
        private UILabel mHpValueLabel;
        private UILabel mRankPaiMingLabel;
        private UILabel mRankXingMingLabel;
        private UILabel mRankShangHaiLabel;
        private UILabel mGrappleRankLabel;
        private UILabel mWorldBossAttackLabel;
        #endregion
        /// <summary>
        /// 进度条
        /// </summary>
        private GameObject mBlood;
        private UISprite mBloodFore;
        private UISprite mDi;
        private int hasBuyCount = 0;//今日已购次数
        /// <summary>
        /// True only when the last load reply showed a health percentage of zero; passed on to the
        /// award panel.
        /// </summary>
        private bool mBossDead = false;
		/// <summary>
		/// Click guard for OnChallenge, set before the time-window check and cleared on failure, on
		/// success, outside the window, and also by BuySuccess.
		/// </summary>
		private bool btnProtect = false;
        /// <summary>
        /// Level from the last "bossInfo" reply, or 0 when the selected boss is not the server's
        /// current one; LoadInfoSuccess falls back to level 1 for the model lookup when it is 0.
        /// </summary>
        private int mBossLevel;
        private int mBossId;
        /// <summary>
        /// Id of the boss the server reports as current; 0 after SendFirst means none, and Init
        /// then picks one by weekday.
        /// </summary>
        private int mCurBossIndex;
        private bool mIsAllowNext = true;
        /// <summary>
        /// When true, the next LoadInfoSuccess reloads the 3D model; RefreshEidolonModleText sets
        /// it and LoadInfoSuccess clears it, so timer refreshes keep the loaded model.
        /// </summary>
        private bool isChange = true;


        /// <summary>
        /// Binds every control by name and fills static localized labels, hides the attack message,
        /// own-rank row and death message until server data arrives, wires the button handlers,
        /// then sends SendFirst; all data-driven setup waits for its reply.
        /// </summary>
        public WorldBossPanelController(LSharpBehavior behaviour)
        {

            mBehaviour = behaviour;
            mRoot = mBehaviour.gameObject.GetComponent<UIComponent>();
            
            
            mEexitBtn = mBehaviour.GetCtrl("world_boss_close_sprite");
            mModelParentObj = mBehaviour.GetCtrl("world_boss_model_obj_site");
            mOwnRank = mBehaviour.GetCtrl("rank_item_owner");
            mAtkMsg = mBehaviour.GetCtrl("world_boss_attack");
            btn_grid =mBehaviour.GetCtrl("btn_grid").GetComponent<UIGrid>();
            this.mGrappleRankLabel = mBehaviour.GetLabel("grapple_rank_label");
            this.mGrappleRankLabel.text = LanguageManager.GetInstance().GetText("grapple_rank_label");

            // Hidden here and shown by LoadInfoSuccess only when the selected boss is the current
            // one and has boss info.
            mAtkMsg.SetActive(false);
            mOwnRank.SetActive(false);
            mWorldBossPaneleffect = mBehaviour.GetCtrl("WorldBossPanel_effect");
            this.mRecomendBtn = mBehaviour.GetCtrl("grapple_recommend_btn");
            this.mBossAwardBtn = mBehaviour.GetCtrl("grapple_award_btn");
            this.mBossRankBtn = mBehaviour.GetCtrl("grapple_rank_btn");
            this.mBossBuZhenBtn = mBehaviour.GetCtrl("grapple_buzhen_btn");
            eidolonGrid_ = mBehaviour.GetCtrl("boss_list_tabel");
            eidolonItem_ = mBehaviour.GetCtrl("boss_list_item_obj");

            mWorldBossTitle = mBehaviour.GetLabel("world_boss_title");
            mWorldBossTitle.text = LanguageManager.GetInstance().GetText("world_boss_panel_title");
            mWorldBossName = mBehaviour.GetLabel("world_boss_model_name_label");
            mWorldBossLevel = mBehaviour.GetLabel("world_boss_model_level_label");
            mWorldBossReward = mBehaviour.GetLabel("grapple_award_label");
            this.mRecommendLab = mBehaviour.GetLabel("grapple_recommend_label");
            this.mGrappleBuzhenLabel = mBehaviour.GetLabel("grapple_buzhen_label");
            this.mGrappleBuzhenLabel.text = LanguageManager.GetInstance().GetText("grapple_buzhen_label");

            this.mChallenge = mBehaviour.GetCtrl("world_boss_challenge");
            this.mBossAwardTip = mBehaviour.GetCtrl("award_btn_tip");
            
            mDeathMessage = mBehaviour.GetCtrl("wolrd_boss_dead");

            this.mBtnAttack = mBehaviour.GetCtrl("btn_attack");
            this.mHpLineCount = mBehaviour.GetCtrl("hp_line_count");

            this.mChallengeNumTitle = mBehaviour.GetLabel("challenge_num_title");
            this.mChallengeNumTitle.text = LanguageManager.GetInstance().GetText("arena_main_buycount");
            this.mChallengeNumAddSprite = mBehaviour.GetCtrl("challenge_num_add_sprite");
            this.mChallengeNumLabel = mBehaviour.GetLabel("challenge_num_label");
            this.mChallengeNumDesc = mBehaviour.GetLabel("challenge_num_desc");
            this.mHpValueLabel = mBehaviour.GetLabel("hp_value_label");
            xt_num = mBehaviour.GetLabel("xt_num");
            this.mRecommendLab.text = LanguageManager.GetInstance().GetText("recommend_team_title_lab");
            this.mWorldBossReward.text = LanguageManager.GetInstance().GetText("boss_award_keep_rank_title");
            this.mRankPaiMingLabel = mBehaviour.GetLabel("rank_paiming_label");
            this.mRankPaiMingLabel.text = LanguageManager.GetInstance().GetText("world_boss_rank_paiming_label");
            this.mRankXingMingLabel = mBehaviour.GetLabel("rank_xingming_label");
            this.mRankXingMingLabel.text = LanguageManager.GetInstance().GetText("world_boss_rank_xingming_label");
            this.mRankShangHaiLabel = mBehaviour.GetLabel("rank_shanghai_label");
            this.mRankShangHaiLabel.text = LanguageManager.GetInstance().GetText("world_boss_rank_shanghai_label");
            mBlood =mBehaviour.GetCtrl("blood");
            mBloodFore = mBehaviour.GetSprite("bloodFore");
            mDi = mBehaviour.GetSprite("di");
            mDeathMessage.SetActive(false);
            mWorldBossAttackLabel = mBehaviour.GetLabel("world_boss_attack_label");
            mWorldBossAttackLabel.text = LanguageManager.GetInstance().GetText("battle_prop_attack");

            #region 按钮事件
            // Each handler receives the clicked GameObject from NGUI's UIEventListener and ignores
            // it.
            UIEventListener.Get(mEexitBtn).onClick = OnExit;
            UIEventListener.Get(mRecomendBtn).onClick = CreateRecTeamPanel;
            UIEventListener.Get(mBossAwardBtn).onClick = CreateAwardPanel;
            UIEventListener.Get(mBossRankBtn).onClick = CreateRankPanel;
            UIEventListener.Get(mBossBuZhenBtn).onClick = CreateBuZhenPanel;
            UIEventListener.Get(mChallengeNumAddSprite).onClick = OnAddNum;
            UIEventListener.Get(mBtnAttack).onClick = OnChallenge;
            #endregion
            // Sending before any boss is selected; its reply, LoadFirst, is what builds the list
            // and starts the refresh timer.
            this.SendFirst();
            this.btn_grid.enabled = true;
        }

        /// <summary>
        /// Shows or hides the award and rank buttons together and re-enables the grid so the
        /// remaining buttons are laid out again.
        /// </summary>
        private void InitBtn(bool active_)
        {
            this.mBossAwardBtn.SetActive(active_);
            this.mBossRankBtn.SetActive(active_);
            btn_grid.enabled = true;
        }

        /// <summary>
        /// Timer callback; the elapsed time argument is not used, it just re-sends both requests
        /// for the selected boss.
        /// </summary>
        public void RefreshTimeShow(float time)
        {
            this.SendLoadInfoCommand();
            this.SendGetRankList();
        }

        #region Send Commands
        /// <summary>
        /// Requests the ranking for the selected boss; the command is built first, but nothing is
        /// sent while no boss is selected.
        /// </summary>
        public void SendGetRankList()
        {
            var cmd = new SocketNetCommand(mBehaviour, NetProtocol.ON_WORLD_BOSS_PVE_RANKLIST, SetRankList);
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            if (mEInfo_ == null)
            {
                return;
            }
            cmd.AddField("index", mEInfo_.GetId());
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// Only a reply whose "sc" field is "0" updates the ranking; any other code leaves the rows
        /// as they were.
        /// </summary>
        private void SetRankList(JsonValue json)
        {
            if (json.Get("sc").GetString() == "0")
            {
                var ranksJson = json.Get("rankInfo");
                ShowRankMessage(ranksJson, json);
            }
        }

        /// <summary>
        /// Fills ten fixed rows named rank_item_1 to rank_item_10 from the "rankInfo" array, and
        /// the player's own row from "myRank" and "myDemage". For example, with three entries rows
        /// 1 to 3 get rank, name and damage and rows 4 to 10 are set to empty text, so old values
        /// never remain.
        /// </summary>
        private void ShowRankMessage(JsonValue ranksJson, JsonValue json)
        {
            var cont = ranksJson.GetLength();
            // Row numbers start at 1 while array entries start at 0, hence the i - 1 index.
            for (int i = 1; i <= 10; i++)
            {
                if (cont >= i)
                {
                    mBehaviour.GetLabel("rank_item_" + i + "_rank").text = ranksJson.Get(i - 1).Get("worldBossRank").GetString().ToString();
                    mBehaviour.GetLabel("rank_item_" + i + "_name").text = ranksJson.Get(i - 1).Get("name").GetString().ToString();
                    mBehaviour.GetLabel("rank_item_" + i + "_demage").text = UnitConverterRes(ranksJson.Get(i-1).Get("bossDemage").GetLong()).ToString();
                }
                else
                {
                    mBehaviour.GetLabel("rank_item_" + i + "_rank").text = string.Empty;
                    mBehaviour.GetLabel("rank_item_" + i + "_name").text = string.Empty;
                    mBehaviour.GetLabel("rank_item_" + i + "_demage").text = string.Empty;
                }
            }
            // The own row uses the player's local name, not a name from the reply.
            mBehaviour.GetLabel("rank_item_o_rank").text = json.Get("myRank").GetString();
            mBehaviour.GetLabel("rank_item_o_name").text = PlayerInfo.GetInstance().GetName();
            mBehaviour.GetLabel("rank_item_o_demage").text = UnitConverterRes(json.Get("myDemage").GetLong()).ToString();
        }

        /// <summary>
        /// 资源（金币，钻石）的数值转换
        /// </summary>
        /// <param name="num"></param>
        /// <returns></returns>
        public static string UnitConverterRes(long num)
        {
            // Scales a count to at most three tiers with two decimals: 999 stays "999", 1234567
            // becomes 1.234567 and prints "1.23M", 2500000000 prints "2.50B".
            float resNum;

            string resStr = string.Empty;

            // Checks run from largest to smallest, so a value takes the largest suffix it reaches;
            // values below 1000 return without decimals or suffix.
            if (num >= 1000000000)
            {
                resNum = (float)num / 1000000000;
                resStr = "B";
            }
            else if (num >= 1000000)
            {
                resNum = (float)num / 1000000;
                resStr = "M";
            }
            else if (num >= 1000)
            {
                resNum = (float)num / 1000;
                resStr = "K";
            }
            else
            {
                return num.ToString();
            }

            // The quotient is a float, so large values keep only float precision before being
            // rounded to two decimals.
            return Convert.ToDouble(resNum).ToString("0.00") + resStr;
        }

        #endregion

        public void OnDestroy()
        {
        }

        /// <summary>
        /// Rebuilds the boss list from BossPVEManager's config list, deciding which row starts
        /// selected. Rows are created in config order; the row whose id equals mCurBossIndex is
        /// selected, or, when the server sent 0, the first boss whose day list holds today's
        /// weekday.
        /// </summary>
        private void Init()
        {
            bool isShow = false;
            bool isFind = false;
    
            //============ 清理子节点 ==============//
            BJUtility.PurgeChildren(eidolonGrid_);
            mBossArray_ = BossPVEManager.GetInstance().GetBossPVEConfigList();

            InitBtn(false);
            // DayOfWeek counts Sunday as 0, so adding one gives 1 for Sunday through 7 for
            // Saturday; the days arrays from GetDays are compared on that scale.
            int dayWeek = (int)ActivityDataManager.instance.GetNetTimeDate().DayOfWeek+1;
            foreach (BossPVEConfig eInfo in mBossArray_)
            {
                if (eInfo.GetId() == mCurBossIndex)
                {
                    isShow = true;
                }
                    
                // isFind stops the weekday search after the first match; once a match sets
                // mCurBossIndex it is no longer 0, so later rows are not tested.
                if (mCurBossIndex == 0 && !isFind)
                {
                    int[] dayArr = eInfo.GetDays();
                    for (int i = 0; i < dayArr.Length; i++)
                    {
                        if (dayWeek == dayArr[i])
                        {
                            mCurBossIndex = eInfo.GetId();
                            isShow = true;
                            isFind = true;
                            break;
                        }
                    }
                }

                BossPVEItemController item = BossPVEItemController.Create(eidolonGrid_, eidolonItem_, eInfo, this);
                item.Select(false);
                itemDic_.Add(item);
                // Selecting a row shows the award and rank buttons, marks the row's toggle active,
                // and requests that boss's info; isShow is reset so following rows stay
                // unselected.
                if (isShow)
                {
                    InitBtn(true);
                    isShow = false;
                    item.GetGameObject().GetComponent<UIToggle>().startsActive = true;//BossPve currrent click sprite
                    RefreshEidolonModleText(eInfo, item);
                }
            }

        }

        private static List<BossPVEConfig> SortCompare(List<BossPVEConfig> mBossList)
        {
            long currentTime = GameManager.GetInstance().GetCurrentTime() * 1000;
            DateTime time = BJUtility.ConvertToTimeSec(currentTime.ToString());
            return new List<BossPVEConfig>();
        }
        /// <summary>
        /// Closes the panel through the UIComponent on the behaviour's object.
        /// </summary>
        private void OnExit(GameObject go)
        { 
            mRoot.End();
        }

        /// <summary>
        /// Opens a purchase dialog for one extra challenge. Checks run in order: no boss selected,
        /// count already at the default maximum, today's purchases at the buy limit; each shows a
        /// tip and stops.
        /// </summary>
        private void OnAddNum(GameObject go)
        {
            if (mEInfo_ == null)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("boss_challenge_error_tip_2"));
                return;
            }
            //已满
            if (mChallengeCount >= EidolonGrappleManager.GetInstance().GetWorldBossDefaultChallengeCount())
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("boss_add_error_tip"));
                return;
            }

            if (hasBuyCount >= EidolonGrappleManager.GetInstance().GetWorldBossBuyCountLimit())
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("world_buy_limit_tip"));
                return;
            }
            string text = string.Format(LanguageManager.GetInstance().GetText("boss_buy_challenge_count_tip"), 1);
			// The price comes from GetWorldBossBuyCountMoneyCost with the number bought so far, so
			// it can change with each purchase; confirming calls OnBuyCountCommand.
			CostDialogController.Create(text, EidolonGrappleManager.GetInstance().GetWorldBossBuyCountMoneyCost(hasBuyCount), OnBuyCountCommand, 1002).SetAutoClose(true);
        }

        /// <summary>
        /// Sends the buy request for the selected boss; it is only reached from the dialog opened
        /// by OnAddNum, after that method checked mEInfo_.
        /// </summary>
        private void OnBuyCountCommand(GameObject go)
        {
            var cmd = new SocketNetCommand(NetProtocol.ON_WORLD_BOSS_PVE_BUY_CHALLENGE_COUNT, BuySuccess, BuyFail);
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            cmd.AddField("index", mEInfo_.GetId());
            SocketManager.GetInstance().Send(cmd);
        }
        /// <summary>
        /// On "sc" equal to "0" it applies the currency change, takes the new count from
        /// "availableCount", stores it in EidolonGrappleManager and shows it as "count/default",
        /// e.g. "3/5".
        /// </summary>
        private void BuySuccess(JsonValue json)
        {
            if (json.Get("sc").GetString() == "0")
            {
	            // Also clears the challenge click guard.
	            btnProtect = false;//点击保护
                var info = new RewardInfo(json);
                RewardManager.GetInstance().ProcessCurrency(info, false, false);
                mChallengeCount = json.Get("availableCount").GetInt();
                EidolonGrappleManager.GetInstance().worldBossChallengeCount = mChallengeCount;
                mChallengeNumLabel.text = mChallengeCount + "/" + EidolonGrappleManager.GetInstance().GetWorldBossDefaultChallengeCount();
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("boss_challenge_buy_success_tip"));
            }
        }

        /// <summary>
        /// Only codes "8610" and "8614" show a tip; any other failure code is silent.
        /// </summary>
        private void BuyFail(JsonValue json)
        {
            if (json.Get("sc").GetString() == "8610")
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("boss_challenge_error_tip_1"));
            }
            else if(json.Get("sc").GetString() == "8614")
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("boss_challenge_buy_fail_tip"));
            }
        } 

        /// <summary>
        /// 创建推荐阵容
        /// </summary>
        /// <param name="go"></param>
        public void CreateRecTeamPanel(GameObject go)
        {
            RecommendTeamControler.Create(RecTeamType.WorldBoss);
        }

        /// <summary>
        /// 世界Boss 奖励
        /// </summary>
        /// <param name="go"></param>
        public void CreateAwardPanel(GameObject go)
        {
            // Passes the boss, level, id and dead flag as last set by LoadInfoSuccess, so the
            // panel reflects the most recent load reply.
            WorldBossAwardController.Create(mEInfo_,mBossLevel,mBossId,mBossDead);
        }

        /// <summary>
        /// Reads "hasNewWorldbossReward" from a load reply: 1 means a reward is waiting, any other
        /// value means none.
        /// </summary>
        public void SetAwardTip(JsonValue json)
        {
            var isShow = true;
            int reviceVal = json.Get("hasNewWorldbossReward").GetInt();
            if (reviceVal == 1)
            {
                isShow = true;
            }
            else
            {
                isShow = false;
            }
            EidolonGrappleManager.GetInstance().hasWorldBossReward = isShow;
            // The Unity object test skips the tip when the object is missing or destroyed, but the
            // manager flag above is still updated.
            if (mBossAwardTip)
            {
                this.mBossAwardTip.SetActive(isShow);
            }
        }

        /// <summary>
        /// 世界boss排行
        /// </summary>
        /// <param name="go"></param>
        public void CreateRankPanel(GameObject go)
        {
            WorldBossRankController.Create(mEInfo_);
        }
        /// <summary>
        /// 世界boss 布阵
        /// </summary>
        /// <param name="go"></param>
        public void CreateBuZhenPanel(GameObject go)
        {
            AssetBundleLoad.Instance.CreateGameObject("EmbattleUIPanel");
        }

        /// <summary>
        /// Sends a request to buy inspiration with only the player's group id; replies go to
        /// BuyInspireSuccess or BuyInspireFail.
        /// </summary>
        private void OnBuyInspireCountCommand(GameObject go)
        {
            var cmd = new SocketNetCommand(NetProtocol.ON_WORLD_BOSS_PVE_BUY_INSPIRE_COUNT, BuyInspireSuccess, BuyInspireFail);
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            SocketManager.GetInstance().Send(cmd);
        }
        /// <summary>
        /// On success applies the currency change from the reply and shows a tip.
        /// </summary>
        private void BuyInspireSuccess(JsonValue json)
        {
            if (json.Get("sc").GetString() == "0")
            {
                var info = new RewardInfo(json);
                RewardManager.GetInstance().ProcessCurrency(info, false, false);
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("boss_inspire_buy_success_tip"));
            }
        }
        /// <summary>
        /// Only codes "8610" and "8615" show a tip.
        /// </summary>
        private void BuyInspireFail(JsonValue json)
        {
            if (json.Get("sc").GetString() == "8610")
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("boss_challenge_error_tip_1"));
            }
            else if (json.Get("sc").GetString() == "8615")
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("boss_inspire_buy_error_tip"));
            }
        }

        /// <summary>
        /// 挑战BOSS
        /// </summary>
        /// <param name="go"></param>

        private void OnChallenge(GameObject go)
        {
	        //防止一次性点击多次
	        if (btnProtect) {
		        // A click while a challenge is already in progress returns here without a tip.
		        return;
	        }
	        
            if (mEInfo_ == null)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("boss_challenge_error_tip_2"));
                return;
            }
	        // Set before the time check; every return path below that does not send a request
	        // clears it again, except when isClickChallenge is already false.
	        btnProtect = true;
            long addTime = GameManager.GetInstance().GetCurrentTime();
            
            DateTime beginTimeStr = ActivityDataManager.instance.GetNetTimeDate();
            // Builds today's begin and end moments from the network date plus the configured begin
            // and end hours, converted with the network time zone, so the window follows server
            // time rather than the device clock.
            long beginTime = BJUtility.ConvertDateTimeLong(BJUtility.ConvertToDateTime(beginTimeStr.ToString("yyyy-MM-dd " + GlobalConfig.GetInstance().GetGameValueByKey("worldBossBeginHour") + ":00")), ActivityDataManager.instance.NetTimeZone);
            long endTime = BJUtility.ConvertDateTimeLong(BJUtility.ConvertToDateTime(beginTimeStr.ToString("yyyy-MM-dd " + GlobalConfig.GetInstance().GetGameValueByKey("worldBossEndHour") + ":00")), ActivityDataManager.instance.NetTimeZone);
            // Both ends are inclusive: a current time equal to the begin or end moment still
            // allows the challenge.
            if ((addTime>=beginTime) && (addTime <= endTime))
            {
                if (this.isClickChallenge)
                {
                    this.isClickChallenge = false;
                    var cmd = new SocketNetCommand(NetProtocol.ON_WORLD_BOSS_PVE_CHALLENGE_START, ChallengeSuccess, ChallengeFail);
                    cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
                    SocketManager.GetInstance().Send(cmd);
                }
            }else{
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("boss_challenge_error_tip_1"));
	            btnProtect = false;
                return;
            }
        }

        /// <summary>
        /// On "sc" equal to "0" updates the challenge count, applies the currency in the reply,
        /// hands the battle parameters, boss, reward info, damage and rank to
        /// WorldBossBattleSceneHandler, and loads a battle scene that remembers the current scene
        /// as the one to go back to.
        /// </summary>
        private void ChallengeSuccess(JsonValue json)
        {
            if (json.Get("sc").GetString() == "0")
            {
                // The count comes from the server reply, not from decreasing the local value.
                mChallengeCount = json.Get("availableCount").GetInt();
                EidolonGrappleManager.GetInstance().worldBossChallengeCount = mChallengeCount;
                mChallengeNumLabel.text = mChallengeCount + "/" + EidolonGrappleManager.GetInstance().GetWorldBossDefaultChallengeCount();
                // information for the reward
                RewardManager.GetInstance().ProcessCurrency(json, false, false);
                var rewardInfo = json.Get("rewardInfo");

                // information for battle scene
                var battleinfo = json.Get("battleParam");
                var demage = json.Get("demage").GetInt();
                var myRank = json.Get("myRank").GetInt();
                // Wrap must run before the scene is built, since the scene is created from the
                // same battle parameters.
                WorldBossBattleSceneHandler.Wrap(battleinfo, mEInfo_, rewardInfo,demage,myRank);
                string sceneName = BattleSceneFactory.GetSceneName(TBBattleType.worldBossBattle, battleinfo);
                BattlePlayerScene scene = new BattlePlayerScene(battleinfo, sceneName);
                scene.Init();
                scene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());

				// set the background for battle UI
				scene.SetBackUIState(SceneBackUIState.removeContent);

                HTSceneManager.GetInstance().LoadScene(scene);

				// isClickChallenge is restored half a second later, while btnProtect is cleared at
				// once.
				mBehaviour.StartCoroutine(WaitReset(0.5f));
				btnProtect = false;
            }
        }

        /// <summary>
        /// Waits the given seconds on the behaviour's coroutine runner, then allows the next
        /// challenge request.
        /// </summary>
        IEnumerator WaitReset(float p)
        {
            yield return new WaitForSeconds(p);
            //挑战完成后修正可挑战状态
            this.isClickChallenge = true;
        }
        /// <summary>
        /// Any failure re-enables both guards first, so the player can try again; codes "8610" to
        /// "8613" each show their own tip, others none.
        /// </summary>
        private void ChallengeFail(JsonValue json)
        {
            this.isClickChallenge = true;
	        btnProtect = false;
            if (json.Get("sc").GetString() == "8610")
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("boss_challenge_error_tip_1"));
            }
            else if (json.Get("sc").GetString() == "8611")
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("boss_challenge_fail_tip"));
            }
            else if (json.Get("sc").GetString() == "8612")
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("boss_challenge_fail_tip_2"));
            }
            else if (json.Get("sc").GetString() == "8613")
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("boss_challenge_fail_tip_3"));
            }
            return;
        }

        /// <summary>
        /// Removes the current model and starts an async load of the character with the given id
        /// under the model parent; when it arrives it is fitted for UI display and its render order
        /// adjusted.
        /// </summary>
        public void SetModleInfo(int id)
        {
            BJUtility.ClearChild(mModelParentObj);

            // The coroutine runs on GameManager, not on this panel's behaviour.
            GameManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(id, mModelParentObj, delegate(GameObject chGo)
            {
                CharactorFactory.GetInstance().AdaptToUIShow(chGo,true);
                WidgetRenderQueueModifier.AddIfNull(chGo, mEidolonInfoTitleLab, 2);
                mIsAllowNext = true;
            }));
        }

        /// <summary>
        /// Row click handler: deselects every row, then selects the clicked one and loads its info.
        /// </summary>
        public void ClickEidolonModelByBossId(BossPVEConfig eInfo, BossPVEItemController item)
        {
            foreach (BossPVEItemController itemController in itemDic_)
            {
                itemController.Select(false);
            }
            RefreshEidolonModleText(eInfo, item);
        }
        /// <summary>
        /// Makes the given boss the selected one and marks the model for reload, then requests its
        /// info; LoadInfoSuccess draws the result.
        /// </summary>
        public void RefreshEidolonModleText(BossPVEConfig eInfo, BossPVEItemController item)
        {
            isChange = true;
            mEInfo_ = eInfo;
            item.Select(true);
            SendLoadInfoCommand();
        }

        /// <summary>
        /// Same load-info request as SendFirst but for the selected boss, with LoadInfoSuccess as
        /// the handler; nothing is sent while no boss is selected.
        /// </summary>
        public void SendLoadInfoCommand()
        {
            var cmd = new SocketNetCommand(NetProtocol.ON_WORLD_BOSS_PVE_LOADINFO, LoadInfoSuccess);
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            if (mEInfo_ == null)
            {
                return;
            }
            cmd.AddField("index", mEInfo_.GetId());
            SocketManager.GetInstance().Send(cmd);
        }
        public void SendFirst()
        {
            var cmd = new SocketNetCommand(NetProtocol.ON_WORLD_BOSS_PVE_LOADINFO, LoadFirst);
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            // Index 1 is sent because no boss is chosen yet; LoadFirst only uses the
            // "curBossIndex" field of the reply.
            cmd.AddField("index", 1);
            SocketManager.GetInstance().Send(cmd);
            
        }

        /// <summary>
        /// Takes the server's current boss id, builds the list (which selects a boss and sends its
        /// own load request), starts the refresh timer and schedules the grid layout.
        /// </summary>
        private void LoadFirst(JsonValue json)
        {
            this.mCurBossIndex = json.Get("curBossIndex").GetInt();
            Init();
            // The timer's callback, RefreshTimeShow, re-sends the load-info and ranking requests
            // for whichever boss is selected at that time.
            timer = Timer.Create(mBehaviour.gameObject, RefreshTimeShow, 0, 15);
            timer.StopTimer();
            timer.StartTimer();
            // Runs after Init has added the rows so the grid lays them out.
            mBehaviour.StartCoroutine(OnGrid());
        }

        /// <summary>
        /// Redraws the panel from a load-info reply: award tip, challenge area and health bar for
        /// the current boss, model and name, challenge count and recovery timer.
        /// </summary>
        public void LoadInfoSuccess(JsonValue json)
        {
            // Runs before the other checks, so the award tip updates even when the rest of the
            // reply is not used.
            this.SetAwardTip(json);
			if (mBehaviour == null)
			{
				return;
			}
            // Only "sc" equal to "0" updates the panel.
            if (json.Get("sc").GetString() == "0")
            {
                mCurBossIndex = json.Get("curBossIndex").GetInt();
                hasBuyCount = json.Get("hasBuyCount").GetInt();
                // The full challenge area is shown only when the selected boss is the one the
                // server reports as current.
                if (mEInfo_.GetId() == mCurBossIndex)
                {
                    // Both a missing and a JSON-null "bossInfo" skip the health display, leaving
                    // the previous state.
                    if (json.Get("bossInfo")!=null&&!json.Get("bossInfo").IsNull())
                    {
                        WorldBossInfo info = new WorldBossInfo(json);
                        if (mDeathMessage)
                        {
                            InputDeathMessage(info);
                        }
                        
                        BJDebug.Log("               :" + deadTim);
                        BJDebug.Log("               :" + deadTim);
                        mChallenge.SetActive(true);
                        mHpLineCount.SetActive(true);
                        mOwnRank.SetActive(true);
                        mAtkMsg.SetActive(true);
                        mBossLevel = json.Get("bossInfo").Get("level").GetInt();
                        mBossId = json.Get("bossInfo").Get("bossId").GetInt();
                        mBtnAttack.SetActive(true);
                        var remainHp = json.Get("bossInfo").Get("remainHp").GetInt();
                        // A missing "totalHp" counts as 0, which makes the percentage 0 below and
                        // the boss is treated as dead.
                        var totalHp = (json.Get("bossInfo").Get("totalHp") == null) ? 0 : json.Get("bossInfo").Get("totalHp").GetInt();

                        // With no health left the attack button's collider is turned off so it
                        // cannot be clicked.
                        if (remainHp <= 0)
                        {
                            mBtnAttack.GetComponent<BoxCollider>().enabled = false;
                        }
                        else {
                            mBtnAttack.GetComponent<BoxCollider>().enabled = true;
                        }

                        mHpValueLabel.text = string.Format(LanguageManager.GetInstance().GetText("world_boss_hp_value_label"), remainHp, totalHp);

                        // Percentage of health left, rounded to three decimals before scaling:
                        // remainHp 600 of totalHp 1000 gives 0.600, then 60.0.
                        decimal count = (totalHp == 0) ? 0 : remainHp / decimal.Parse(totalHp.ToString());
                        count = decimal.Round(count,3)*100;
                        string fillText = string.Empty;

                        mDi.gameObject.SetActive(true);

                        mBossDead = false;
                        // The bar is drawn as four stacked bands of 25 percent. Above 75 the
                        // multiplier shows 4, 50 to 75 shows 3, 25 to 50 shows 2, and 0 to 25
                        // shows none; the slider shows the fraction inside the band, e.g. 60 gives
                        // (60 - 50) / 25 = 0.4 with multiplier 3.
                        if(count>75)
                        {
                            
                            xt_num.text = string.Format(LanguageManager.GetInstance().GetText("world_mul_num"),4);
                            this.mBloodFore.spriteName = "xuetiao_04";
                            this.mDi.spriteName = "xuetiao_03";
                            fillText = ((count-75)/25).ToString();
                            mBlood.GetComponent<UISlider>().value = float.Parse(fillText);
                        }
                        else if(count<=75&&count>50)
                        {
                    
                            xt_num.text = string.Format(LanguageManager.GetInstance().GetText("world_mul_num"),3);
                            this.mBloodFore.spriteName = "xuetiao_03";
                            this.mDi.spriteName = "xuetiao_02";
                            fillText = ((count - 50) / 25).ToString();
                            mBlood.GetComponent<UISlider>().value = float.Parse(fillText);

                        }
                        else if(count<=50&&count>25)
                        {
                            
                             xt_num.text = string.Format(LanguageManager.GetInstance().GetText("world_mul_num"),2);
                            this.mBloodFore.spriteName = "xuetiao_02";
                            this.mDi.spriteName = "xuetia_01";
                            fillText = ((count - 25) / 25).ToString();
                            mBlood.GetComponent<UISlider>().value = float.Parse(fillText);
                        }
                        else if (count > 0) {
                            xt_num.text = string.Empty;
                            this.mBloodFore.spriteName = "xuetia_01";
                            this.mDi.spriteName = "xuetia_0baitiao";
                            fillText = (count / 25).ToString();
                            mBlood.GetComponent<UISlider>().value = float.Parse(fillText);
                            mDi.gameObject.SetActive(false);
                        } else {
                            // Only a percentage of exactly 0 marks the boss dead, empties the bar
                            // and hides the backing sprite.
                            mBossDead = true;
                            xt_num.text = string.Empty;
                            fillText = 0+string.Empty;
                            mBlood.GetComponent<UISlider>().value = float.Parse(fillText);
                            mDi.gameObject.SetActive(false);
                        }
                    }

                }
                else {
                    // For a boss that is not current, the id is read from the reply only once the
                    // network hour has reached the configured begin hour; before that mBossId
                    // keeps its old value.
                    if (GlobalConfig.GetInstance().GetGameIntByKey("worldBossBeginHour") <= ActivityDataManager.instance.GetNetTimeDate().Hour)
                    {
                        mBossId = json.Get("bossId").GetInt();
                    }
                    mChallenge.SetActive(false);
                    mAtkMsg.SetActive(false);
                    mBossLevel = 0;
                    this.mOwnRank.SetActive(false);
                    this.mHpLineCount.SetActive(false);

                }
                // Model lookup key is "bossId_level" with the level from boss info or 1, e.g. boss
                // 5 with no level gives "5_1"; when no config matches, the whole model area is
                // hidden.
                int mLvl = 1;

                int mBossIdCurrentTime = json.Get("bossId").GetInt();
                if (this.mBossLevel != 0)
                {
                    mLvl = this.mBossLevel;
                }
                BossLevelConfig bossModle = BossPVEManager.GetInstance().GetBossLevelInfoByBossLevel(mBossIdCurrentTime + "_" + mLvl);
                if (bossModle != null)
                {
                     mModelParentObj.transform.parent.gameObject.SetActive(true);
                  // Only the first reply after a selection change reloads the model; timer
                  // refreshes just update the name and level text.
                  if (isChange) 
                    {
                        isChange = false;
                        this.SetModleInfo(bossModle.GetEndilonId());
                    }
                  this.mWorldBossName.text = EidolonManager.GetInstance().GetEidolonConfig(bossModle.GetEndilonId()).GetName();
                  this.mWorldBossLevel.text = "LV " + (mLvl).ToString();
                }else{
                  mModelParentObj.transform.parent.gameObject.SetActive(false);
                }

                // The count always comes from the reply and is shown as "count/default".
                mChallengeCount = json.Get("availableCount").GetInt();
                EidolonGrappleManager.GetInstance().worldBossChallengeCount = mChallengeCount;
                mChallengeNumLabel.text = mChallengeCount + "/" + EidolonGrappleManager.GetInstance().GetWorldBossDefaultChallengeCount();
                // A new timer on the count label calls RecoverTime, which updates the recovery
                // text and the boss death message.
                recoverTime = Timer.Create(mChallengeNumLabel.gameObject, RecoverTime, 1, 5);
                recoverTime.StopTimer();
                recoverTime.StartTimer();

                // When the count is full the description shows the full tip and the last recovery
                // time is not read, so mLastRecoverTime keeps its older value.
                if (mChallengeCount >= EidolonGrappleManager.GetInstance().GetWorldBossDefaultChallengeCount())
                {
                    mChallengeNumDesc.text = LanguageManager.GetInstance().GetText("boss_add_error_tip");
                }
                else {
                    mLastRecoverTime = json.Get("lastRecoverTime").GetLong();
                }
                mBehaviour.StartCoroutine(OnGrid());
                
            }
        }

        private long mLastRecoverTime;
        private Timer recoverTime;
        /// <summary>
        /// Updates the recovery countdown text, then the death message through BackTime.
        /// </summary>
        private void RecoverTime(float time){
            BJDebug.Log("RecoverTime");
            if (mChallengeCount >= EidolonGrappleManager.GetInstance().GetWorldBossDefaultChallengeCount())
            {
                mChallengeNumDesc.text = LanguageManager.GetInstance().GetText("boss_add_error_tip");
            }
            else
            {
                long currentTime = GameManager.GetInstance().GetCurrentTime();
                // Both elapsed time since the last recovery and the configured recovery interval
                // are divided by 60 before subtracting; an interval of 1800 with 300 elapsed shows
                // 30 - 5 = 25.
                long cuDown = (currentTime - mLastRecoverTime) / 60L;
                long recoverTime = EidolonGrappleManager.GetInstance().GetWorldBossCountRecoverTime() / 60 - cuDown; 
                mChallengeNumDesc.text = string.Format(LanguageManager.GetInstance().GetText("world_boss_huifu_desc"), recoverTime);
            }
            // The death countdown is driven by this same timer.
            BackTime(time);
        }
        /// <summary>
        /// Waits two frames before enabling the boss list grid, so the newly created rows are in
        /// place when it lays them out.
        /// </summary>
        IEnumerator OnGrid()
        {
            yield return 1;
            yield return 1;
            this.eidolonGrid_.GetComponent<UIGrid>().enabled = true;
        }
        long rebornTime;
        private Timer deadTim;
        const string nameColor = "[7FE1FFFF]{0}[-]";
        /// <summary>
        /// Stores the reborn time for BackTime and writes the killer's name, wrapped in NGUI colour
        /// markup from nameColor, into the first death-message label.
        /// </summary>
        public void InputDeathMessage(WorldBossInfo bossInfo)
        {
            if (!mDeathMessage)
            {
                return;
            }
            rebornTime = bossInfo.rebornTime;
            string killName = string.Format(nameColor, bossInfo.killName);
            mBehaviour.GetLabel("world_boss_dead_msg_1").text = string.Format(LanguageManager.GetInstance().GetText("wolrd_kill_boss_person"), killName);
        }

        /// <summary>
        /// Shows the death message only while the reborn time is set and still in the future; a
        /// zero reborn time or one already passed hides it.
        /// </summary>
        private void BackTime(float time)
        {
            long currentTime = GameManager.GetInstance().GetCurrentTime();
            long chaTime = rebornTime - currentTime;
            if (chaTime <= 0 || rebornTime == 0)
            {
                if (mDeathMessage)
                {
                    mDeathMessage.SetActive(false);
                }
            }
            else {
                if (mDeathMessage)
                {
                    mDeathMessage.SetActive(true);
                }
            }
            // The countdown label is written every time, even when the message is hidden, using
            // the raw difference, which can be zero or negative.
            mBehaviour.GetLabel("world_boss_dead_msg_2").text = string.Format(LanguageManager.GetInstance().GetText("world_kill_boss_time"), chaTime);

        }
    }
}
