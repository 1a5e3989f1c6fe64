/*
 * Drives the arena main panel, which shows the player's defence team, ladder rank, battle counts,
 * cooldown, opponent models and rank rewards. The constructor looks up every widget on the host
 * behaviour by name and assigns text keys. It hides the content root, subscribes SetBattleVal to
 * "battleValChange" and calls Init. Init binds the click handlers, builds six defence slots and
 * asks ArenaManager for arena data with InitArenaHeroInfo as the callback. That callback stores
 * arenaHeroInfo_, shows the content and runs LoadArenaData, which fills the labels and starts the
 * countdown and opponent-model coroutines on the host behaviour. Handlers that read arenaHeroInfo_
 * depend on that callback having run first, and ExitPanel or OnDestroy remove the event listener
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Holoville.HOTween;

namespace Base
{
    /// <summary>
    /// A plain class rather than a component: it holds widget references, and every coroutine it
    /// needs runs through mBehavior.StartCoroutine.
    /// </summary>
    public class ArenaController
    {

        //天梯之枭雄榜
        public const string GUI_PATH = "ArenaPanel";

        /// <summary>
        /// 获取排行奖励时时间格式是小时整点,拼奖励说明
        /// </summary>
        private const string END_TIME_FORMAT = ":00";

        /// <summary>
        /// Host behaviour used for all control lookups by name and as the runner of every coroutine
        /// started here.
        /// </summary>
        private LSharpBehavior mBehavior;

        /// <summary>
        /// UIComponent on the same game object; ExitPanel calls End on it to block further queued
        /// events.
        /// </summary>
        private UIComponent mRoot;

        //竞技场英雄信息
        private ArenaHeroInfo arenaHeroInfo_;

        /// <summary>
        /// Signature labels, one per filled model slot, added by CreateSignature in the same order
        /// as mModelItemList, so index n in both lists refers to the same opponent.
        /// </summary>
        private List<UILabel> mSignatureLabs = new List<UILabel>();

        /// <summary>
        /// Signature tip objects that parallel mSignatureLabs index for index; ShowSignature
        /// toggles these, not the labels.
        /// </summary>
        private List<GameObject> mSignTips = new List<GameObject>();

        //天梯之枭雄榜文本
        private BJLanguageTextPair arenaMainTitle;

        //我的战力文本
        private BJLanguageTextPair arenaMainCombatpower;

        //我的排名文本
        private BJLanguageTextPair arenaMainRank;

        //竞技场奖励文本（艾尔法说明与奖励按钮）
        private BJLanguageTextPair arenaMainOperateReward;

        //竞技场排行（艾尔法说明与奖励按钮）
        private BJLanguageTextPair arenaMainOperateRank;

        //竞技场记录(艾尔法说明与奖励按钮)
        private BJLanguageTextPair arenaMainOperateRecord;

        //竞技场幸运排行（艾尔法说明与奖励按钮）
        private BJLanguageTextPair arenaMainOperateLucky;

        // 挑战文本座位：共用了游戏中的购买
        private BJLanguageTextPair arenaMainBuycount;

        //下场挑战文本座位
        private BJLanguageTextPair arenaMainRecovertime;

        // 悬赏商店文本
        private BJLanguageTextPair arenaStoreText;

        // 我的防守阵型文本
        private BJLanguageTextPair arenaDefendText;

        // 前中后排阵型文本
        private BJLanguageTextPair frontRowText;
        private BJLanguageTextPair backRowText;

        // 竞技场战力文本
        private BJLanguageTextPair arenaCombatpowerLabel;

        // 竞技场连胜文本
        private BJLanguageTextPair arenaWinningLabel;

        // 长艾尔法显示的文本
        private BJLanguageTextPair ckLongLabel;

        // 游侠艾尔法显示的页面的文本
        private BJLanguageTextPair ckYxLabel;

        //请选择艾尔法，上阵玩具对手吧
        private BJLanguageTextPair arenaSelectTipLabel;

        /// <summary>
        /// Model controllers in slot order; SetOpponentsInfo appends a new one when the list is as
        /// long as the current slot index and otherwise reuses the existing entry.
        /// </summary>
        private List<ArenaModelController> mModelItemList = new List<ArenaModelController>();

        private ArenaOpponentItemController[] opponentItemController;

        /// <summary>
        /// Both refresh captions receive the same localized text, once in LanguageTextPairInit and
        /// again in Init.
        /// </summary>
        private UILabel arenaMainRefresh;

        private UILabel arenaMainRefresh1;

        /// <summary>
        /// Each value label below has a twin with a "1" suffix, and the code always writes the same
        /// value to both of them.
        /// </summary>
        private UILabel combatPower;

        private UILabel combatPower1;

        private UILabel winningPower;

        private UILabel winningPower1;

        private UILabel rank;

        private UILabel rank1;

        /// <summary>
        /// Shows remaining and maximum battles as "current/max", for example "3/5".
        /// </summary>
        private UILabel battleTimes;

        /// <summary>
        /// Countdown text in m:ss form; it is visible only while the recover time is positive.
        /// </summary>
        private UILabel arenaRecoverTime;

        private UILabel arenaRecoverTimeLabel;

        /// <summary>
        /// Shows the wait before opponents can be refreshed again; RefreshTimeShow updates it once
        /// per timer tick.
        /// </summary>
        private UILabel refreshTimeLabel;

        private UILabel headLvLabel;

        private UILabel myNameLabel;

        private UILabel arenaEndTimelab;

        private UILabel arenaRankRewardLab;

        /// <summary>
        /// Six defence slots created by CreateMySelf; LoadDefendEmbattleInfo and
        /// LoadAttackEmbatttleInfo index it directly, so any team list passed to them must have at
        /// most eidolonCount entries.
        /// </summary>
        private ArenaEidolonItem[] arenaEidolonItem;

        /// <summary>
        /// Size of arenaEidolonItem, which matches the six explicit Create calls in CreateMySelf.
        /// </summary>
        private readonly int eidolonCount = 6;
        private readonly int enemyCount = 4;

        private UIGrid mLeftGrid;

        private UIGrid mRightGrid;

        /// <summary>
        /// Its child count sizes both mModel and mMdoelBg, one entry per model slot.
        /// </summary>
        private GameObject mModelGrid;
        /// <summary>
        /// Template for defence slot items; Init hides it so only its clones show in mLeftGrid.
        /// </summary>
        private GameObject mPreEidolonItemObj;

        private GameObject mPreOpponentItemObj;

        private GameObject mWriteSignBtn;

        private GameObject arenaBuyCountBtn;

        private GameObject mViewAwardBtn;

        private GameObject mViewRankListBtn;

        private GameObject mLuckyRankListBtn;

        private GameObject mViewFightRecoradBtn;

        private GameObject mRefreshEnemyBtn;

        private GameObject mRefreshEnemyBtn1;

        private GameObject mPreSignTipObj;

        public GameObject closeBtn_;

        public GameObject arenaStoreBtn;

        public GameObject tipSpriteObj;

        public GameObject luckyRedTip;

        /// <summary>
        /// Slot objects named "arena_model_rival" plus a number starting at 1; SetOpponentsInfo
        /// reads that number back out of the name.
        /// </summary>
        private GameObject[] mModel;

        /// <summary>
        /// Slot backgrounds named "arena_model_bg" plus a number, with the same index as mModel;
        /// the scroll target and the signature tips hang off these.
        /// </summary>
        private GameObject[] mMdoelBg;

        /// <summary>
        /// Template cloned into each model slot; it is hidden after lookup so only the clones
        /// appear.
        /// </summary>
        private GameObject mArenaModelItem;

        /// <summary>
        /// mCkLong and mCkYx are two toggle buttons, and only one of them is visible at a time;
        /// OnCkObjEnd swaps them after the flip animation.
        /// </summary>
        private GameObject mCkLong;

        private GameObject mCkYx;

        private GameObject explainBtn;

        /// <summary>
        /// Object whose x scale is tweened down and back up to animate the toggle flip.
        /// </summary>
        private GameObject mCkObj;

        /// <summary>
        /// Shown for the length of a flip and hidden again when the second tween completes.
        /// </summary>
        private GameObject mCkBox;

        private GameObject luckyRankTip;

        private GameObject awardItemObj;

        private GameObject rankGrid;

        private UILabel target_rank_text;
        private UILabel target_rank_val;
        private UILabel target_rank_val1;
        private UIGrid target_rank_reward_grid;
        /// <summary>
        /// Reward config name; ShowRankReward and ShowTargetReward each load it again every time
        /// they run.
        /// </summary>
        private string ARENA_AWARD_CONFIG_FILE_NAME = "GameConfigArenaReward";

        // 长艾尔法是否显示
        private bool longIsShow = false;

        /// <summary>
        /// Its alpha is set to 1 once the first opponent pass has scrolled into place.
        /// </summary>
        UIPanel mScrollPanel;

        /// <summary>
        /// Label of the slot whose gpId equals the player's own; it stays null until
        /// SetOpponentsInfo finds that slot, and SetSignature writes through it.
        /// </summary>
        private UILabel mSignature;

        private int defenseFightting = 0;

        /// <summary>
        /// Generation counter for ShowSignature: each new run increments it, and older loops notice
        /// the mismatch and stop.
        /// </summary>
        private int mShowCount = 0;

        /// <summary>
        /// Seconds left before the next battle; RefreshRecoverTime recomputes it each frame from
        /// timeCount_.
        /// </summary>
        private long recoverTime_;

        /// <summary>
        /// Absolute time at which the cooldown ends, computed as the current game time plus the
        /// recover seconds.
        /// </summary>
        private long timeCount_;

        private const string DATEFORMATE = "mm:ss";

        private Timer timer;

        /// <summary>
        /// Seconds left in the refresh wait; RefreshOpponent sets it and RefreshTimeShow decrements
        /// it by one per timer tick.
        /// </summary>
        private int mTime = REFRESH_WAIT_TIME;

        // 只加载一次模型
        private bool isLoadModel = false;

        // 五秒刷新一次
        private const int REFRESH_WAIT_TIME = 5;

        /// <summary>
        /// True until the first SetOpponentsInfo pass ends. The first pass scrolls to the player
        /// and always creates new model items, and OnCkLong ignores clicks while this is true.
        /// </summary>
        private bool mIsFirst = true;

        private bool isRefresh = true;

        // 我的英雄头像
        private GameObject mIconObj;

        /// <summary>
        /// Icon view on the head icon parent; Init refreshes it with the player's icon.
        /// </summary>
        private KnapsackIconView view_;

        /// <summary>
        /// Content root, hidden in the constructor and shown again only when InitArenaHeroInfo
        /// receives data.
        /// </summary>
        private GameObject obj;

        /// <summary>
        /// Arena log entries taken from ArenaManager in InitArenaHeroInfo, serialized by
        /// SaveArenaLogs and cleared on exit.
        /// </summary>
        private List<ArenaLogsInfo> mLogsInfoList = new List<ArenaLogsInfo>();
        /// <summary>
        /// Middle part of the cache file name; SaveArenaLogs writes to login id + this + gpId.
        /// </summary>
        private string ARENALOGS_DATA = "ArenaLogs_Cache";
        /// <summary>
        /// All lookups come first because Init binds handlers to the fetched objects and fills
        /// them. The content root is hidden before the network request goes out, and the
        /// battleValChange listener added here is removed in ExitPanel and OnDestroy.
        /// </summary>
        public ArenaController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

            mScrollPanel = mBehavior.GetPanel("arena_scroll_view");

            mWriteSignBtn = mBehavior.GetCtrl("arena_writer_btn");

            mPreSignTipObj = mBehavior.GetCtrl("arena_signature_tip");

            mModelGrid = mBehavior.GetCtrl("model_grid");

            awardItemObj = mBehavior.GetCtrl("arena_rankawarditem_go");

            rankGrid = mBehavior.GetCtrl("rank_reward_grid");

            arenaEndTimelab = mBehavior.GetLabel("arena_end_time_text");

            arenaRankRewardLab = mBehavior.GetLabel("arena_main_operate_reward");

            // 天梯之枭雄榜
            arenaMainTitle = mBehavior.GetTextPair("arena_standardtitle_label");
            // Keys set here take effect only when LanguageTextPairInit calls Refresh; pairs that
            // get no key here are refreshed with whatever key they already hold.
            arenaMainTitle.key = ArenaLanguageString.GetInstance().arena_main_title;
            // 战力
            arenaMainCombatpower = mBehavior.GetTextPair("arena_combatpower_label");
            arenaMainCombatpower.key = ArenaLanguageString.GetInstance().arena_main_combatpower;

            // 天梯排名
            arenaMainRank = mBehavior.GetTextPair("arena_rank_label");
            arenaMainRank.key = ArenaLanguageString.GetInstance().arena_main_rank;

            // 竞技场奖励
            arenaMainOperateReward = mBehavior.GetTextPair("arena_01arenaawardtitle_label");
            arenaMainOperateReward.key = ArenaLanguageString.GetInstance().arena_main_operate_reward;

            // 天梯排行
            arenaMainOperateRank = mBehavior.GetTextPair("arena_02arenaawardtitle_label");
            arenaMainOperateRank.key = ArenaLanguageString.GetInstance().arena_main_operate_rank;

            // 竞技场记录
            arenaMainOperateRecord = mBehavior.GetTextPair("arena_03arenaawardtitle_label");
            arenaMainOperateRecord.key = ArenaLanguageString.GetInstance().arena_main_operate_record;

            // 竞技场幸运排行
            arenaMainOperateLucky = mBehavior.GetTextPair("arena_04luckyranktitle_label");
            arenaMainOperateLucky.key = ArenaLanguageString.GetInstance().arena_main_operate_lucky;

            // 悬赏商店文本
            arenaStoreText = mBehavior.GetTextPair("arena_store_text_label");
            // No key is assigned to these pairs, so their Refresh in LanguageTextPairInit uses the
            // key each one already carries.
            arenaDefendText = mBehavior.GetTextPair("arena_panel_fend_team");
            frontRowText = mBehavior.GetTextPair("front_row_label");
            backRowText = mBehavior.GetTextPair("back_row_label");
            arenaCombatpowerLabel = mBehavior.GetTextPair("arena_combatpower_label");
            arenaWinningLabel = mBehavior.GetTextPair("arena_winning_label");
            ckLongLabel = mBehavior.GetTextPair("ck_long_label");
            ckYxLabel = mBehavior.GetTextPair("ck_yx_label");


            // 花费
            arenaMainBuycount = mBehavior.GetTextPair("arena_fightcount1_label");
            arenaMainBuycount.key = ArenaLanguageString.GetInstance().arena_main_buycount;

            // 下场对战时间
            arenaMainRecovertime = mBehavior.GetTextPair("arena_nextfighttime_label");
            // This pair is not refreshed in LanguageTextPairInit; LoadArenaData refreshes it only
            // when a cooldown is running.
            arenaMainRecovertime.key = ArenaLanguageString.GetInstance().arena_main_recovertime;

            // 更换对手立即刷新文本
            arenaMainRefresh = mBehavior.GetLabel("arena_refreshtitle_label");
            arenaMainRefresh1 = mBehavior.GetLabel("arena_refreshtitle_label1");

            headLvLabel = mBehavior.GetLabel("my_head_level_label");

            combatPower = mBehavior.GetLabel("arena_combatpowervalue_label");
            combatPower1 = mBehavior.GetLabel("arena_combatpowervalue_label1");

            winningPower = mBehavior.GetLabel("arena_winningvalue_label");
            winningPower1 = mBehavior.GetLabel("arena_winningvalue_label1");

            rank = mBehavior.GetLabel("arena_rankvalue_label");
            rank1 = mBehavior.GetLabel("arena_rankvalue_label1");

            battleTimes = mBehavior.GetLabel("arena_fightcount2_label");

            arenaRecoverTime = mBehavior.GetLabel("arena_nextfighttimevalue_label");

            // Looked up under the same control name as the arenaMainRecovertime text pair; it is
            // shown and hidden together with the countdown value.
            arenaRecoverTimeLabel = mBehavior.GetLabel("arena_nextfighttime_label");

            arenaBuyCountBtn = mBehavior.GetCtrl("arena_arenabuycount_btn");

            refreshTimeLabel = mBehavior.GetLabel("arena_refresh_time_label");

            mLeftGrid = mBehavior.GetGrid("arena_leftdefend_grid");

            mRightGrid = mBehavior.GetGrid("arena_right_grid");

            mPreEidolonItemObj = mBehavior.GetCtrl("arena_eidolonitem_go");

            mPreOpponentItemObj = mBehavior.GetCtrl("arena_opponentitem_go");

            tipSpriteObj = mBehavior.GetCtrl("tip_sprite");
            luckyRedTip = mBehavior.GetCtrl("lucky_tip_sprite");

            mViewAwardBtn = mBehavior.GetCtrl("arena_01arenaaward_btn");

            mViewRankListBtn = mBehavior.GetCtrl("arena_02arenarank_btn");

            mLuckyRankListBtn = mBehavior.GetCtrl("arena_04luckyrank_btn");

            mViewFightRecoradBtn = mBehavior.GetCtrl("arena_03arenarecord_btn");

            arenaStoreBtn = mBehavior.GetCtrl("arena_store_btn");

            mRefreshEnemyBtn = mBehavior.GetCtrl("arena_refresh_btn");
            mRefreshEnemyBtn1 = mBehavior.GetCtrl("arena_refresh_btn1");
            closeBtn_ = mBehavior.GetCtrl("close_panel_btn");

            mIconObj = mBehavior.GetCtrl("my_head_icon_parent");

            explainBtn = mBehavior.GetCtrl("arena_explain_btn");

            mCkObj = mBehavior.GetCtrl("ck_obj");

            mCkBox = mBehavior.GetCtrl("ck_box");

            obj = mBehavior.GetCtrl("obj");

            // The head icon parent must carry a KnapsackIconView, because Init calls Refresh on
            // it.
            view_ = mIconObj.GetComponent<KnapsackIconView>();

            arenaSelectTipLabel = mBehavior.GetTextPair("arena_select_tip_label");

            myNameLabel = mBehavior.GetLabel("arena_my_name_label");

            // 先隐藏panel防止数据未加载产生闪烁
            obj.SetActive(false);

            // 初始化列表数据
            mModel = new GameObject[mModelGrid.transform.childCount];
            mMdoelBg = new GameObject[mModelGrid.transform.childCount];
            // Control names are numbered from 1, so i = 0 fetches "arena_model_bg1" and
            // "arena_model_rival1".
            for (int i = 0, iMax_ = mModel.Length; i < iMax_; i++)
            {
                mMdoelBg[i] = mBehavior.GetCtrl("arena_model_bg" + (i + 1));
                mModel[i] = mBehavior.GetCtrl("arena_model_rival" + (i + 1));
            }

            mArenaModelItem = mBehavior.GetCtrl("arena_model_item");

            // Only the clones made with NGUITools.AddChild should be visible, so the template
            // itself is turned off.
            mArenaModelItem.SetActive(false);

            // mCkLong and mCkYx are flip toggles for the opponent model view; their click handlers
            // are bound in Init.
            mCkLong = mBehavior.GetCtrl("ck_long");

            mCkYx = mBehavior.GetCtrl("ck_yx");

            luckyRankTip = mBehavior.GetCtrl("arena_lucky_rank_tip");

            target_rank_text = mBehavior.GetLabel("target_rank_text");
            target_rank_val = mBehavior.GetLabel("target_rank_val");
            target_rank_val1 = mBehavior.GetLabel("target_rank_val1");
            target_rank_reward_grid = mBehavior.GetGrid("target_rank_reward_grid");

            // 注册刷新战斗力事件
            EventNotificationCenter.GetInstance().AddListener("battleValChange", SetBattleVal);

            // 网络完成后再初始化具体显示
            Init();
        }

        #region ===Static====================================================
        /// <summary>
        /// Instantiates the GUI_PATH prefab and returns the ArenaController that BaseBehavior
        /// attaches to it.
        /// </summary>
        public static ArenaController Create()
        {
            var go_ = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);

            var controller = BaseBehavior.GetControllerObj<ArenaController>(go_);

            return controller;
        }
        #endregion

        /// <summary>
        /// Refreshes every text pair with its key, then writes the plain labels straight from
        /// LanguageManager, adding a colon after the reward caption.
        /// </summary>
        private void LanguageTextPairInit()
        {
            arenaMainTitle.Refresh();
            arenaMainCombatpower.Refresh();
            arenaMainRank.Refresh();
            arenaMainOperateReward.Refresh();
            arenaMainOperateRank.Refresh();
            arenaMainOperateRecord.Refresh();
            arenaMainOperateLucky.Refresh();
            arenaMainBuycount.Refresh();
            arenaStoreText.Refresh();
            arenaDefendText.Refresh();
            frontRowText.Refresh();
            backRowText.Refresh();
            arenaCombatpowerLabel.Refresh();
            arenaWinningLabel.Refresh();
            ckLongLabel.Refresh();
            ckYxLabel.Refresh();
            arenaSelectTipLabel.Refresh();

            arenaMainRefresh1.text = LanguageManager.GetInstance().GetText("arena_main_refresh");
            arenaMainRefresh.text = LanguageManager.GetInstance().GetText("arena_main_refresh");
            arenaRankRewardLab.text = LanguageManager.GetInstance().GetText("arena_main_operate_reward") + ":";
        }
        /// <summary>
        /// 退出排行系统
        /// </summary>
        public void ExitPanel(GameObject go)
        {
            // The listener is removed before anything else, so a later battle value change does
            // not write to labels of a closed panel.
            EventNotificationCenter.GetInstance().RemoveListener("battleValChange", SetBattleVal);

            // 屏蔽事件队列
            mRoot.End();
            mLogsInfoList.Clear();
        }

        /// <summary>
        /// 显示排名奖励，即页面中间那个面板
        /// </summary>
        private void ShowRankReward()
        {

            // GetArenaEndTime supplies the hour and END_TIME_FORMAT adds ":00", so an hour of 22
            // renders as "(<localized text>22:00)".
            arenaEndTimelab.text = "(" + LanguageManager.GetInstance().GetText("arena_end_time_text") + arenaHeroInfo_.GetArenaEndTime() + END_TIME_FORMAT + ")";

            // Old reward items are removed first, so calling this again does not stack a second
            // set in the grid.
            BJUtility.PurgeChildren(rankGrid);

            // A non-numeric rank text leaves rank at 0, so no config entry matches and no reward
            // is shown.
            int rank;
            int.TryParse(arenaHeroInfo_.GetHeroRank(), out rank);
            int rankStart = 0;
            int rankEnd = 0;
            // The config root is an array of entries, each with an inclusive rankStart and rankEnd
            // and a rewardInfo string that is parsed as JSON.
            JsonValue rankRewardJson = BJUtility.LoadJsonConfig(ARENA_AWARD_CONFIG_FILE_NAME).Get("root");
            JsonValue itemJsonTemp;
            for (int i = 0; i < rankRewardJson.GetLength(); i++)
            {
                itemJsonTemp = rankRewardJson.Get(i);
                rankStart = itemJsonTemp.Get("rankStart").GetInt();
                rankEnd = itemJsonTemp.Get("rankEnd").GetInt();
                // The rewardInfo string is parsed for every entry, including entries whose range
                // does not contain the rank.
                JsonValue rewardInfoTemp = JsonUtility.ToObjectFromJS(itemJsonTemp.Get("rewardInfo").GetString());

                // 通过等级来找到对应的配置
                if (rank <= rankEnd && rank >= rankStart)
                {
                    // 铜币艾尔法碎片,奖励的顺序是这样的,但是是从右边向左边排序
                    for (int j = 0; j < rewardInfoTemp.GetLength(); j++)
                    {
                        ArenaAwardItem arenaAwardItemTemp = ArenaAwardItem.Create(awardItemObj, rankGrid);
                        // Rewards are read last to first: with three rewards, j = 0 takes index 2,
                        // j = 1 takes index 1 and j = 2 takes index 0.
                        arenaAwardItemTemp.AnalyseAwardInfo(rewardInfoTemp.Get(rewardInfoTemp.GetLength() - j - 1));
                        // These checks rename the items so the config's first reward is named "0",
                        // its second "1" and its third "2"; items from a fourth reward onward keep
                        // their cloned name.
                        if (j == 2)
                        {
                            // 氪石
                            arenaAwardItemTemp.gameObject.name = 0.ToString();
                        }
                        if (j == 1)
                        {
                            // 碎片是1
                            arenaAwardItemTemp.gameObject.name = 1.ToString();
                        }
                        if (j == 0)
                        {
                            // 艾尔法是2
                            arenaAwardItemTemp.gameObject.name = 2.ToString();
                        }
                    }

                }
                // Reposition runs once per config entry, so the final layout is the one made after
                // the last entry.
                rankGrid.GetComponent<UIGrid>().Reposition();
            }

        }

        /// <summary>
        /// Shows the reward for the next better bracket. It finds the entry that holds the player's
        /// rank and takes the entry before it, or the same entry when it is the first. Example:
        /// entries 1–1, 2–10 and 11–50 with rank 30 match index 2, so index 1's rewards are shown
        /// along with the target text "10".
        /// </summary>
        private void ShowTargetReward()
        {
            // Shown when no entry matches, for instance when the rank text is not numeric and rank
            // stays 0.
            int target_rank_show_text = 9999;
            BJUtility.PurgeChildren(target_rank_reward_grid.gameObject);

            int rank;
            int.TryParse(arenaHeroInfo_.GetHeroRank(), out rank);
            int rankStart = 0;
            int rankEnd = 0;
            JsonValue rewardInfoTemp = null;
            JsonValue itemJsonTemp;
            JsonValue rankRewardJson = BJUtility.LoadJsonConfig(ARENA_AWARD_CONFIG_FILE_NAME).Get("root");
            for (int i = 0; i < rankRewardJson.GetLength(); i++)
            {
                itemJsonTemp = rankRewardJson.Get(i);
                rankStart = itemJsonTemp.Get("rankStart").GetInt();
                rankEnd = itemJsonTemp.Get("rankEnd").GetInt();
                if (rank <= rankEnd && rank >= rankStart)
                {
                    // A player already in the first bracket has no better one, so that bracket's
                    // own reward and rankEnd are shown.
                    if (i == 0)
                    {
                        rewardInfoTemp = JsonUtility.ToObjectFromJS(rankRewardJson.Get(i).Get("rewardInfo").GetString());
                        target_rank_show_text = rankRewardJson.Get(i).Get("rankEnd").GetInt();
                    }
                    else
                    {
                        rewardInfoTemp = JsonUtility.ToObjectFromJS(rankRewardJson.Get(i - 1).Get("rewardInfo").GetString());
                        target_rank_show_text = rankRewardJson.Get(i - 1).Get("rankEnd").GetInt();
                    }
                }
            }
            target_rank_text.text = LanguageManager.GetInstance().GetText("arena_target_rank");
            target_rank_val.text = target_rank_show_text.ToString();
            target_rank_val1.text = target_rank_show_text.ToString();
            // With no match, no items are created, but the target labels still show the default
            // value.
            if(rewardInfoTemp != null)
            {
                for (int j = 0; j < rewardInfoTemp.GetLength(); j++)
                {
                    ArenaAwardItem arenaAwardItemTemp = ArenaAwardItem.Create(awardItemObj, target_rank_reward_grid.gameObject);
                    arenaAwardItemTemp.AnalyseAwardInfo(rewardInfoTemp.Get(rewardInfoTemp.GetLength() - j - 1));
                    // Naming follows the same reversed order as ShowRankReward, so the config's
                    // first reward ends up named "0".
                    if (j == 2)  
                    {
                        // 氪石
                        arenaAwardItemTemp.gameObject.name = 0.ToString();
                    }
                    if (j == 1) 
                    {
                        // 碎片是1
                        arenaAwardItemTemp.gameObject.name = 1.ToString();
                    }
                    if (j == 0)
                    {
                        // 艾尔法是2
                        arenaAwardItemTemp.gameObject.name = 2.ToString();
                    }
                }
                target_rank_reward_grid.Reposition();
            }
        }

        /// <summary>
        /// 保存竞技场日志
        /// </summary>
        public void SaveArenaLogs()
        {
            // Without a gpId the file name and content cannot be built, so nothing is written.
            if (PlayerInfo.GetInstance().GetGpId() == null)
            {
                return;
            }
            JsonValue json_ = new JsonValue();
            json_.Add("gpId", PlayerInfo.GetInstance().GetGpId());
            json_.Add("lastLogTime", ArenaManager.GetInstance().GetLastLongTime());
            json_.Add("isShowTip", ArenaManager.GetInstance().IsShowTip);
            JsonValue JsonValueLogs = JsonValue.Array();
            foreach (ArenaLogsInfo info in mLogsInfoList)
            {
                JsonValueLogs.Add(info.ToJson());
            }
            json_.Add("arenaLogs", JsonValueLogs);
            // File name is login id + ARENALOGS_DATA + gpId, which keeps caches for different
            // accounts apart.
            BJUtility.WriteJsonToFile(json_, SessionManager.GetInstance().GetLoginId() + ARENALOGS_DATA + PlayerInfo.GetInstance().GetGpId());
        }

        /// <summary>
        /// Sets the texts, hides the templates, builds the defence slots and binds the buttons. It
        /// then starts the async data request and at once loads the defence team, which needs only
        /// EmbattleManager and not the arena reply.
        /// </summary>
        private void Init()
        {
            LanguageTextPairInit();

            mPreEidolonItemObj.SetActive(false);

            mPreOpponentItemObj.SetActive(false);

            // 我的头像
            // 我的信息
            headLvLabel.text = HeroManager.GetInstance().GetLevel().ToString();
            // Must come before InitEmbattleInfo, which writes into the slots created here.
            CreateMySelf();

            #region ==== 绑定控件事件 ===================================

            UIEventListener.Get(arenaBuyCountBtn).onClick = ArenaCountBuy;
            // 查看排行榜详细介绍
            UIEventListener.Get(explainBtn).onClick = ExplainBtn;

            UIEventListener.Get(mViewAwardBtn).onClick = CreateArenaAwardPanel;

            UIEventListener.Get(mViewRankListBtn).onClick = ShowRank;
            UIEventListener.Get(mLuckyRankListBtn).onClick = ShowLuckyRank;

            UIEventListener.Get(mViewFightRecoradBtn).onClick = CreateArenaRecordPanel;

            // 关闭按钮
            UIEventListener.Get(closeBtn_).onClick = ExitPanel;

            // 悬赏商店

            UIEventListener.Get(arenaStoreBtn).onClick = OnArenaStore;

            UIEventListener.Get(mCkLong).onClick = OnCkLong;

            UIEventListener.Get(mCkYx).onClick = OnCkYx;

            // Only mRefreshEnemyBtn gets a handler; mRefreshEnemyBtn1 is shown in its place while
            // the refresh wait runs.
            UIEventListener.Get(mRefreshEnemyBtn).onClick = RefreshOpponent;

            UIEventListener.Get(mWriteSignBtn).onClick = OnWriteSignature;

            arenaMainRefresh.text = LanguageManager.GetInstance().GetText("arena_main_refresh");

            // Every model slot goes to OnModelRival, which works out the slot index from this same
            // mModel array.
            foreach (GameObject item in mModel)
            {
                UIEventListener.Get(item).onClick = OnModelRival;
            }

            #endregion ==== END =======================================

            // 加载头像
            view_.Refresh(PlayerInfo.GetInstance().GetIcon(), false);

            // 发送网络请求竞技场信息请求
            SendGetHeroInfoDataRequest();

            InitEmbattleInfo();
        }

        /// <summary>
        /// Creates six slots from the same template under the left grid, then lays the grid out
        /// once.
        /// </summary>
        private void CreateMySelf()
        {
            arenaEidolonItem = new ArenaEidolonItem[eidolonCount];

            arenaEidolonItem[0] = ArenaEidolonItem.Create(mPreEidolonItemObj, mLeftGrid.gameObject);
            arenaEidolonItem[1] = ArenaEidolonItem.Create(mPreEidolonItemObj, mLeftGrid.gameObject);
            arenaEidolonItem[2] = ArenaEidolonItem.Create(mPreEidolonItemObj, mLeftGrid.gameObject);
            arenaEidolonItem[3] = ArenaEidolonItem.Create(mPreEidolonItemObj, mLeftGrid.gameObject);
            arenaEidolonItem[4] = ArenaEidolonItem.Create(mPreEidolonItemObj, mLeftGrid.gameObject);
            arenaEidolonItem[5] = ArenaEidolonItem.Create(mPreEidolonItemObj, mLeftGrid.gameObject);

            mLeftGrid.Reposition();
        }

        /// <summary>
        /// 竞技场数据初始化
        /// </summary>
        public void InitArenaHeroInfo()
        {
            // Callback for the arena data request: it shows the content, takes the logs and hero
            // info from ArenaManager, sets both red dots, then fills the panel.
            obj.SetActive(true);
            mLogsInfoList = ArenaManager.GetInstance().GetLogsInfoList();
            BJDebug.LogCG("mLogsInfoList.Count = " + mLogsInfoList.Count);
            JsonValue tmpJson = ArenaManager.GetInstance().GetArenaHeroInfo().GetArenaLogs();
            arenaHeroInfo_ = ArenaManager.GetInstance().GetArenaHeroInfo();
            // The record dot shows when any log entry has a battleGpId different from the player's
            // own.
            tipSpriteObj.SetActive(IsShowTip(tmpJson));
            luckyRedTip.SetActive(IsShowLuckyTip());
            LoadArenaData();
        }

        /// <summary>
        /// Treats the current game time as seconds and takes its whole days, so 172800 gives day 2.
        /// The dot shows whenever that day differs from the day stored by ShowLuckyRank, that is,
        /// once per new day until the lucky rank panel is opened.
        /// </summary>
        private bool IsShowLuckyTip()
        {
            int assistDays = SessionManager.GetInstance().GetLuckyAssistDays();
            TimeSpan subTime = TimeSpan.FromSeconds(GameManager.GetInstance().GetCurrentTime());

            if (subTime.Days != assistDays)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true at the first log entry whose battleGpId is not the player's; an empty array
        /// or an array with only the player's own entries gives false.
        /// </summary>
        private bool IsShowTip(JsonValue json)
        {
            if (json.GetLength() > 0)
            {
                for (int i = 0, iMax_ = json.GetLength(); i < iMax_; i++)
                {
                    if (json.Get(i).Get("battleGpId").GetString() != PlayerInfo.GetInstance().GetGpId())
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 发送获取竞技场相关信息的时候，如果当前的竞技场数据为空，则重新向服务器请求，如果不为空，则
        /// 使用存储数据，并且调用后来传入的委托参数，进行刷新，不过一开始该委托为空，只有在请求竞技场数据，
        /// 并且在回调中刷新界面数据的时候发送的请求，会调用委托的方法，初始化 数据
        /// </summary>
        public void SendGetHeroInfoDataRequest()
        {
            // ArenaManager decides whether to call the server or reuse stored data, and calls
            // InitArenaHeroInfo when data is ready.
            ArenaManager.GetInstance().SendGetHeroInfoDataRequest(InitArenaHeroInfo);
        }

        /// <summary>
        /// 加载挑战队伍信息
        /// </summary>
        public void LoadAttackEmbatttleInfo(int power = -1)
        {
            List<int> embatttleInfo = EmbattleManager.GetInstance().GetEmbattleInfo().GetCurrentAttackTeam();
            int indexTemp = 0;
            int everyTopEidolonBattleVal = 0;
            foreach (int item in embatttleInfo)
            {
                arenaEidolonItem[indexTemp].Init(item);
                indexTemp++;
                EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(item);
                // IDs without an EidolonInfo still go into their slot, but they add nothing to the
                // running combat total.
                if (eidolonInfo == null)
                {
                    continue;
                }
                everyTopEidolonBattleVal += eidolonInfo.GetBattleCombat();
            }
            ArenaHeroInfo arenaHeroInfo = ArenaManager.GetInstance().GetArenaHeroInfo();
            SetBattleVal();
        }
        /// <summary>
        /// 加载竞技场队伍信息,这就是竞技场主UI
        /// </summary>
        public void LoadArenaData()
        {
            // 发送请求数据完成，此处加载具体数据

            #region ==== 初始化数据================================
            // 加载防守队伍的艾尔法
            LoadDefendEmbattleInfo(EmbattleManager.GetInstance().GetEmbattleInfo().GetAreaDefendTeam());

            // 防守队伍总战力
            defenseFightting = ArenaManager.GetInstance().GetTotalFightting();

            // 胜利数量
            winningPower.text = arenaHeroInfo_.GetStreakingNum().ToString();
            winningPower1.text = arenaHeroInfo_.GetStreakingNum().ToString();

            // 天梯排名
            rank.text = arenaHeroInfo_.GetHeroRank();
            rank1.text = arenaHeroInfo_.GetHeroRank();
            try
            {
                // int.Parse throws when the rank text is not a number, and the catch then hides
                // the lucky tip instead.
                luckyRankTip.SetActive(ArenaManager.GetInstance().CheckRankLuckyOrNot(int.Parse(arenaHeroInfo_.GetHeroRank())));
            }
            catch (Exception)
            {
                luckyRankTip.SetActive(false);
            }
            
            // 挑战次数
            battleTimes.text = arenaHeroInfo_.GetBattleTimes() + "/" + arenaHeroInfo_.GetMaxBattleCount();
            // Recover seconds plus the current time give the end time; for example, 90 seconds at
            // time 1000 ends at 1090.
            timeCount_ = arenaHeroInfo_.GetRecoverTime() + GameManager.GetInstance().GetCurrentTime();
            recoverTime_ = arenaHeroInfo_.GetRecoverTime();
            myNameLabel.text = ArenaManager.GetInstance().GetArenaHeroInfo().GetHeroName();
            // With no cooldown, the countdown and its caption are hidden and the active refresh
            // button is shown.
            if (recoverTime_ <= 0)
            {
                arenaRecoverTime.gameObject.SetActive(false);
                arenaRecoverTimeLabel.gameObject.SetActive(false);
                mRefreshEnemyBtn.SetActive(true);
                mRefreshEnemyBtn1.SetActive(false);
            }
            else
            {
                // 只有当有倒计时的时候才显示
                arenaMainRecovertime.Refresh();
                arenaRecoverTime.gameObject.SetActive(true);
                arenaRecoverTimeLabel.gameObject.SetActive(true);

                // The countdown coroutine stops by itself once the remaining time reaches zero.
                mBehavior.StartCoroutine(RefreshRecoverTime());
            }

            // Opponent models load over several frames, while the two reward panels below are
            // built at once in this call.
            mBehavior.StartCoroutine(SetOpponentsInfo());
            ShowRankReward();
            ShowTargetReward();
            #endregion ==== 初始化数据 END ===================
        }

        #region 绑定控件事件

        private void ExplainBtn(GameObject go)
        {
            ArenaExplainController.Create(INTRODUCE_MOD.ARENA_INTRODUCE);
        }

        /// <summary>
        /// 消除冷却时间
        /// </summary>
        /// <param name="go"></param>
        public void RemoveCDTime(GameObject go)
        {
            CostDialogController.Create(LanguageManager.GetInstance().GetText("arena_remove_cd_time"), arenaHeroInfo_.GetCostRemoveCD(), this.SendRemoveCDTime, (int)ITEM_ID.DIAMOND).SetAutoClose(true);
        }

        protected void SendRemoveCDTime(GameObject go)
        {
            // The diamond check runs on the client, so a short balance shows a tip and sends no
            // request.
            if (!KnapsackManager.GetInstance().IsDiamondEnough(arenaHeroInfo_.GetCostRemoveCD()))
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackNotEnoughTip((int)ITEM_ID.DIAMOND)));
                return;
            }
            SocketNetCommand netcmd = new SocketNetCommand(NetProtocol.ON_REMOVE_CD_TIME, RemoveCDTimeSuccess);
            SocketManager.GetInstance().Send(netcmd);
        }

        /// <summary>
        /// Applies the currency change from the reply, zeroes the cooldown, notifies ArenaManager
        /// and switches the view back to the active refresh button.
        /// </summary>
        protected void RemoveCDTimeSuccess(JsonValue json)
        {
            RewardInfo rewardInfo = new RewardInfo(json);
            RewardManager.GetInstance().ProcessCurrency(rewardInfo);
            arenaHeroInfo_.SetRecoverTime(0);
            ArenaManager.GetInstance().SetRemoveCDState();
            ArenaManager.GetInstance().ArenaNotifUi();
            arenaRecoverTime.gameObject.SetActive(false);
            arenaRecoverTimeLabel.gameObject.SetActive(false);
            mRefreshEnemyBtn.SetActive(true);
            mRefreshEnemyBtn1.SetActive(false);
        }

        /// <summary>
        /// Builds or updates one model item per opponent in the ranks JSON, yielding a frame after
        /// each filled slot. The isLoadModel guard makes a call that arrives while a pass is
        /// running end at once and do nothing.
        /// </summary>
        public IEnumerator SetOpponentsInfo()
        {
            if (!isLoadModel)
            {
                isLoadModel = true;

                JsonValue opponentsInfoJson = arenaHeroInfo_.GetRanks();

                JsonValue opponentInfoJson = null;

                int index_ = 0;
                int target = 0;
                // Finds the player's own index in the ranks; the last match wins, and with no
                // match target stays 0.
                for (int i = 0; i < opponentsInfoJson.GetLength(); i++)
                {
                    opponentInfoJson = opponentsInfoJson.Get(i);
                    if (opponentInfoJson.Get("gpId").ToString() == PlayerInfo.GetInstance().GetGpId())
                    {
                        target = i;
                    }
                }

                // Only the first pass scrolls. It maps the player's index to a background to drag
                // into view: 0–2 gives 0, 3–5 gives 3, 6–8 gives 5, 9–11 gives 6 and 12 or more
                // gives 7, so index 7 scrolls to background 5.
                if (mIsFirst)
                {
                    if (target < 3)
                    {
                        target = 0;
                    }
                    else if (target < 6)
                    {
                        target = 3;
                    }
                    else if (target < 9)
                    {
                        target = 5;
                    }
                    else if (target < 12)
                    {
                        target = 6;
                    }
                    else
                    {
                        target = 7;
                    }
                    BJUtility.DragToShow(mMdoelBg[target]);
                    mScrollPanel.alpha = 1;
                }

                foreach (GameObject modelMix in mModel)
                {
                    // Takes the slot number from the text after the last "l" in the name, so
                    // "arena_model_rival4" gives 4.
                    int modelIndex = int.Parse(modelMix.name.Substring(modelMix.name.LastIndexOf("l") + 1));

                    // A slot numbered past the opponent count is hidden, and the background right
                    // after the last filled one is shown; with 5 opponents, slot 7 hides
                    // background 6 and shows background 5.
                    if (opponentsInfoJson.GetLength() < modelIndex)
                    {
                        mMdoelBg[modelIndex - 1].SetActive(false);
                        mMdoelBg[opponentsInfoJson.GetLength()].SetActive(true);
                    }
                    else
                    {
                        opponentInfoJson = opponentsInfoJson.Get(modelIndex - 1);
                        // Later passes reuse items by position and create new ones only when the
                        // list is shorter than the current index.
                        if (!mIsFirst)
                        {
                            if (mModelItemList.Count == index_)
                            {
                                GameObject itemObj_ = NGUITools.AddChild(modelMix, mArenaModelItem);
                                itemObj_.SetActive(true);
                                var modelItem = BaseBehavior.GetControllerObj<ArenaModelController>(itemObj_);
                                modelItem.Init(this, opponentInfoJson);
                                mBehavior.StartCoroutine(modelItem.SetHeroModel());
                                mModelItemList.Add(modelItem);
                                // The signature tip goes under background index_, so
                                // mSignatureLabs grows in step with mModelItemList.
                                CreateSignature(mMdoelBg[index_]);
                                mSignatureLabs[index_].text = opponentInfoJson.Get("sign").GetString();
                                if (opponentInfoJson.Get("gpId").ToString() == PlayerInfo.GetInstance().GetGpId())
                                {
                                    mSignature = mSignatureLabs[index_];
                                }
                            }
                            else
                            {
                                mModelItemList[index_].Init(this, opponentInfoJson);
                                mSignatureLabs[index_].text = opponentInfoJson.Get("sign").GetString();
                                if (opponentInfoJson.Get("gpId").ToString() == PlayerInfo.GetInstance().GetGpId())
                                {
                                    mSignature = mSignatureLabs[index_];
                                }
                                mBehavior.StartCoroutine(mModelItemList[index_].SetHeroModel());
                            }
                        }
                        else
                        {
                            GameObject itemObj_ = NGUITools.AddChild(modelMix, mArenaModelItem);
                            itemObj_.SetActive(true);
                            var modelItem = BaseBehavior.GetControllerObj<ArenaModelController>(itemObj_);
                            modelItem.Init(this, opponentInfoJson);
                            mBehavior.StartCoroutine(modelItem.SetHeroModel());
                            mModelItemList.Add(modelItem);
                            CreateSignature(mMdoelBg[index_]);
                            mSignatureLabs[index_].text = opponentInfoJson.Get("sign").GetString();
                            if (opponentInfoJson.Get("gpId").ToString() == PlayerInfo.GetInstance().GetGpId())
                            {
                                mSignature = mSignatureLabs[index_];
                            }
                        }
                        index_++;
                        // One frame per filled slot spreads the cost of creating models over
                        // several frames.
                        yield return 0;
                    }
                }
                // Cleared only after every slot has been processed, so OnCkLong stays disabled
                // until the first pass is complete.
                mIsFirst = false;
                mScrollPanel.alpha = 1;

                // Starting a new rotation increments mShowCount, which makes any earlier rotation
                // loop exit.
                mBehavior.StartCoroutine(ShowSignature());

                GuidePause.SetReady(mBehavior.gameObject, true);
                // Releasing the guard lets the next RefreshOpponent reply start a new pass.
                isLoadModel = false;
            }
        }

        /// <summary>
        /// Clones the signature template, records its object and label in the parallel lists, and
        /// places it at the parent's origin.
        /// </summary>
        private void CreateSignature(GameObject parent)
        {
            GameObject signObj_ = GameObject.Instantiate(mPreSignTipObj);
            UILabel label_ = signObj_.GetComponentInChildren<UILabel>();
            mSignTips.Add(signObj_);
            mSignatureLabs.Add(label_);
            signObj_.SetActive(true);
            // The parent background must have a child named "signature_site".
            GameObject pos_ = parent.transform.Find("signature_site").gameObject;
            NGUIUtility.SetParent(signObj_, pos_);
            signObj_.transform.localPosition = new Vector3(0, 0, 0);
        }

        /// <summary>
        /// Every 4 seconds it shows the tips where i % 5 equals index_ % 5 and hides the rest, so
        /// one tip in five is visible at a time. With 12 tips and index_ 1, tips 1, 6 and 11 show,
        /// followed by 2, 7 and so on.
        /// </summary>
        private IEnumerator ShowSignature()
        {
            mShowCount++;
            int state_ = mShowCount;
            int index_ = state_;
            // If no labels exist when it starts, the coroutine ends at once and never rotates.
            if (mSignatureLabs.Count > 0)
            {
                while (true)
                {
                    if (state_ != mShowCount)
                    {
                        break;
                    }
                    for (int i = 0; i < mSignatureLabs.Count; i++)
                    {
                        if (i%5 == index_%5)
                        {
                            mSignTips[i].SetActive(true);
                        }
                        else
                        {
                            mSignTips[i].SetActive(false);
                        }
                    }
                    yield return new WaitForSeconds(4f);
                    index_++;
                }
            }
        }

        /// <summary>
        /// Opens the signature editor with the player's current text, or with an empty string if
        /// the player's own slot was not found.
        /// </summary>
        private void OnWriteSignature(GameObject go)
        {
            if (mSignature != null)
            {
                ArenaSignatureController.Create(this, mSignature.text);
            }
            else
            {
                ArenaSignatureController.Create(this, string.Empty);
            }
        }

        /// <summary>
        /// Needs mSignature to be set, which happens only when the player's own gpId appears among
        /// the loaded opponents.
        /// </summary>
        public void SetSignature(string value)
        {
            mSignature.text = value;
        }

        /// <summary>
        /// Ignored until the first opponent pass ends, so the model swap does not race the initial
        /// loading.
        /// </summary>
        private void OnCkLong(GameObject go)
        {
            if (mIsFirst)
            {
                return;
            }
            longIsShow = true;
            mCkBox.SetActive(true);
            OnCkObjBegin();
        }

        private void OnCkYx(GameObject go)
        {
            longIsShow = false;
            mCkBox.SetActive(true);
            OnCkObjBegin();
        }

        /// <summary>
        /// Shrinks the x scale by 1 over 0.2 seconds, for example from 1 to 0; OnCkObjEnd then
        /// swaps the toggles and scales back, while the model swap starts at once.
        /// </summary>
        private void OnCkObjBegin()
        {
            Vector3 scor_ = mCkObj.gameObject.transform.localScale;
            HOTween.To(mCkObj.gameObject.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(scor_.x - 1f, scor_.y, scor_.z)).OnComplete(OnCkObjEnd)).Play();
            if (longIsShow)
            {
                mBehavior.StartCoroutine(SetCkLong());
            }
            else
            {
                mBehavior.StartCoroutine(SetCkYx());
            }
        }

        private void OnCkObjEnd()
        {
            // After switching to the long view, the long toggle is hidden and the yx toggle shown,
            // and the reverse for the other view.
            mCkLong.SetActive(!longIsShow);
            mCkYx.SetActive(longIsShow);
            Vector3 scor_ = mCkObj.gameObject.transform.localScale;
            HOTween.To(mCkObj.gameObject.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(scor_.x + 1f, scor_.y, scor_.z)).OnComplete(OnCkBoxEnd)).Play();
        }

        private void OnCkBoxEnd()
        {
            mCkBox.SetActive(false);
        }

        /// <summary>
        /// Waits for each item's model change to finish before starting the next, so the models
        /// update one after another.
        /// </summary>
        private IEnumerator SetCkYx()
        {
            foreach (ArenaModelController modelItem in mModelItemList)
            {
                yield return mBehavior.StartCoroutine(modelItem.SetHeroModel());
            }
        }

        private IEnumerator SetCkLong()
        {
            foreach (ArenaModelController modelItem in mModelItemList)
            {
                yield return mBehavior.StartCoroutine(modelItem.SetDragonModel());
            }
        }

        /// <summary>
        /// Works out the clicked slot's position in mModel and forwards the click to the model item
        /// at that index, which must exist.
        /// </summary>
        private void OnModelRival(GameObject go)
        {
            int index_ = 0;
            foreach (GameObject item in mModel)
            {
                if (item == go)
                {
                    break;
                }
                index_++;
            }
            mModelItemList[index_].OnClickModel();
        }


        /// <summary>
        /// Timer tick: decrements the wait, and at zero shows the refresh button, hides the label,
        /// stops the timer and clamps the value at 0.
        /// </summary>
        public void RefreshTimeShow(float time)
        {
            mTime--;

            DateTime currtDay_ = new DateTime(0);
            if (mTime <= 0)
            {
                mRefreshEnemyBtn.SetActive(true);
                refreshTimeLabel.gameObject.SetActive(false);
                timer.StopTimer();
                mTime = 0;
            }
            currtDay_ = currtDay_.AddSeconds(mTime);
            // Seconds are added to a zero DateTime and shown as mm:ss, so 65 shows as "01:05".
            refreshTimeLabel.text = string.Format(currtDay_.ToString(DATEFORMATE), new object[0]);
        }

        /// <summary>
        /// Requests new opponents; the reply updates the lucky rank data and the ranks, resets the
        /// toggles and reloads the models. A new timer then counts the refresh wait down from the
        /// configured value.
        /// </summary>
        public void RefreshOpponent(GameObject go)
        {
            SocketNetCommand arenaRandomOpponentReqCmd = new SocketNetCommand(mBehavior, NetProtocol.ON_LOAD_ARENA_INFO, delegate (JsonValue json)
            {
                // 刷新幸运排行榜信息
                ArenaManager.GetInstance().InitLuckyRankInfo(json);
                arenaHeroInfo_.SetRanks(json);
                mCkLong.SetActive(true);
                mCkYx.SetActive(false);
                this.mBehavior.StartCoroutine(SetOpponentsInfo());
            });
            arenaRandomOpponentReqCmd.SetIsConfigRequest(true);
            arenaRandomOpponentReqCmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            arenaRandomOpponentReqCmd.AddField("count", GlobalConfig.GetInstance().GetArenaLogsShowCount());
            arenaRandomOpponentReqCmd.AddField("lastLogTime", GlobalConfig.GetInstance().GetArenaLastLogTime());
            SocketManager.GetInstance().Send(arenaRandomOpponentReqCmd);
            int enemyRefreshTime = GlobalConfig.GetInstance().GetEnemyRefreshTime();
            // A zero or negative wait leaves the buttons unchanged, and the first tick then ends
            // the countdown at once.
            if (enemyRefreshTime > 0)
            {
                mRefreshEnemyBtn.SetActive(false);
                mRefreshEnemyBtn1.SetActive(true);
                refreshTimeLabel.gameObject.SetActive(true);
            }
            mTime = enemyRefreshTime;
            // Stopping before starting restarts the count even if the timer was already running.
            timer = Timer.Create(mBehavior.gameObject, RefreshTimeShow);
            timer.StopTimer();
            timer.StartTimer();
        }

        public void ShowRank(GameObject go)
        {
            ArenaRankController.Create();
        }

        /// <summary>
        /// Hides the lucky dot and saves today's day count, so IsShowLuckyTip returns false until
        /// the day changes.
        /// </summary>
        public void ShowLuckyRank(GameObject noUse)
        {
            ArenaLuckyRankController.Create();
            luckyRedTip.SetActive(false);
            SessionManager.GetInstance().SetLuckyAssistDays();
            SessionManager.GetInstance().Save();
        }

        /// <summary>
        /// 设置艾尔法防守队伍
        /// </summary>
        public void InitEmbattleInfo(int power = -1)
        {
            defenseFightting = 0;
            ArenaManager.GetInstance().ClearTotalFightting();
            LoadDefendEmbattleInfo(EmbattleManager.GetInstance().GetEmbattleInfo().GetAreaDefendTeam());

            SetBattleVal();
        }

        /// <summary>
        /// 战力值改变的时候刷新
        /// </summary>
        public void SetBattleVal()
        {
            combatPower.text = PlayerInfo.GetInstance().GetBattleVal().ToString();
            combatPower1.text = PlayerInfo.GetInstance().GetBattleVal().ToString();
        }

        /// <summary>
        /// 加载防守队伍信息
        /// </summary>
        /// <param name="teamInfoMap"></param>
        public void LoadDefendEmbattleInfo(List<int> teamInfoMap)
        {
            int i = 0;
            foreach (int item in teamInfoMap)
            {
                arenaEidolonItem[i].Init(item);
                i++;
            }
        }

        /// <summary>
        /// 创建天梯之枭雄榜奖励界面
        /// </summary>
        public void CreateArenaAwardPanel(GameObject go)
        {
            ArenaAwardController.Create();
        }

        /// <summary>
        /// 天梯之枭雄记录
        /// </summary>
        public void CreateArenaRecordPanel(GameObject go)
        {
            tipSpriteObj.SetActive(false);
            ArenaManager.GetInstance().IsShowTip = false;
            EventNotificationCenter.GetInstance().Broadcast<bool>("arena_unit_tip", false);
            if (mLogsInfoList.Count > 0)
            {
                ArenaManager.GetInstance().SetLastLongTime(mLogsInfoList[0].createdAt);
            }
            SaveArenaLogs();
            ArenaRecordController.Create();
        }

        /// <summary>
        /// Recomputes the remaining time each frame from timeCount_. Minutes are taken mod 60, so
        /// 125 seconds shows "2:05" and any whole hours are dropped.
        /// </summary>
        private IEnumerator RefreshRecoverTime()
        {
            // 刷新恢复时间
            while (true)
            {
                recoverTime_ = timeCount_ - GameManager.GetInstance().GetCurrentTime();
                arenaRecoverTime.text = string.Format("{0}:{1:D2}", recoverTime_ / 60 % 60, recoverTime_ % 60);

                // 冷却时间次数归零
                if (recoverTime_ <= 0)
                {
                    // 冷却时间次数归零
                    arenaHeroInfo_.SetRecoverTime(0);

                    mBehavior.CancelInvoke("RefreshRecoverTime");
                    arenaRecoverTime.gameObject.SetActive(false);
                    arenaRecoverTimeLabel.gameObject.SetActive(false);
                    mRefreshEnemyBtn.SetActive(true);
                    UIEventListener.Get(mRefreshEnemyBtn).onClick = RefreshOpponent;
                    arenaMainRefresh.text = LanguageManager.GetInstance().GetText("arena_main_refresh");
                    ArenaManager.GetInstance().SetRemoveCDState();
                    ArenaManager.GetInstance().ArenaNotifUi();
                    yield break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Waits half a second before showing the not-enough-diamond tip.
        /// </summary>
        private IEnumerator WaitTip()
        {
            yield return new WaitForSeconds(0.5f);
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("tip_not_enough_diamon"));
        }

        /// <summary>
        /// Checks run in order: battles already full, purchase limit reached, then too few
        /// diamonds, each showing its own tip; only when all pass does the cost dialog open.
        /// </summary>
        public void ArenaCountBuy(GameObject go)
        {
            BJDebug.LogCG("GetBattleTimes ==" + arenaHeroInfo_.GetBattleTimes());
            BJDebug.LogCG("GetHasBuy ==" + arenaHeroInfo_.GetHasBuy());
            if (arenaHeroInfo_.GetBattleTimes() == arenaHeroInfo_.GetMaxBattleCount())
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("arena_have_times_tip"));
                return;
            }
            else
            {
                if (arenaHeroInfo_.GetHasBuy() == arenaHeroInfo_.GetMaxBuyBattleCount())
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("arena_has_buy_max_times"));
                    return;
                }
                else
                {
                    if (arenaHeroInfo_.GetCostMoney() > KnapsackManager.GetInstance().GetDiamond())
                    {
                        Currency.CreateNoEnoughCurrencyTip((int)ITEM_ID.DIAMOND);
                        return;
                    }
                    // The purchase amount comes from the "buyArenaCount" config value, and
                    // int.Parse throws if it is not numeric.
                    int buyCount = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("buyArenaCount"));
                    CostDialogController costDialog = CostDialogController.Create(string.Format(LanguageManager.GetInstance().GetText("arena_buy_times_tip"), buyCount), arenaHeroInfo_.GetCostMoney(), SendCommandForBuy, (int)ITEM_ID.DIAMOND);
                    costDialog.SetAutoClose(true);
                }
            }
        }



        protected void SendCommandForBuy(GameObject go)
        {
            SocketNetCommand netcmd = new SocketNetCommand(NetProtocol.ON_ARENA_BUY_COUNT_REQUEST, SuccessArenaBuyCount);
            netcmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            SocketManager.GetInstance().Send(netcmd);
        }

        /// <summary>
        /// The server's battleTimes replaces the local count, the bought count goes up by one, and
        /// the "current/max" label is rewritten.
        /// </summary>
        private void SuccessArenaBuyCount(JsonValue json)
        {
            RewardInfo rewardInfo = new RewardInfo(json);
            RewardManager.GetInstance().ProcessCurrency(rewardInfo);
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("arena_main_buycount_success"));
            arenaHeroInfo_.SetBattleTimes(json.Get("battleTimes").GetInt());
            arenaHeroInfo_.AddBattleBuyCount();
            ArenaManager.GetInstance().ArenaNotifUi();
            battleTimes.text = arenaHeroInfo_.GetBattleTimes() + "/" + arenaHeroInfo_.GetMaxBattleCount();
        }

        /// <summary>
        /// 悬赏商店
        /// </summary>
        /// <param name="go"></param>
        public void OnArenaStore(GameObject go)
        {
            StoreManager.GetInstance().curStoreType = StoreType.ArenaStore;
            StoreController.Create();
        }

        /// <summary>
        /// Undoes the constructor's subscription and clears the log list, the same as ExitPanel
        /// apart from mRoot.End.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("battleValChange", SetBattleVal);
            mLogsInfoList.Clear();
        }
        #endregion
    }
}
