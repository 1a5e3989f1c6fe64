/*
 * Runs a panel for a floor-by-floor dungeon. It loads state from the server, shows the current and
 * highest floor, the rest and restart counts and the floor's rewards, and draws a scrolling column
 * of tower entries with a hero model standing on it. The constructor looks up the widgets, sets
 * the fixed text, sends the load request and binds the clicks; OnLoadOver stores the sweep
 * timestamps, then Refresh updates labels and buttons and CreateTowers builds the column. While
 * the sweep end time is still ahead, a one-second Timer compares it with server time and requests
 * each next floor, and every success moves the column up through MoveNext. State shared across
 * these paths is the two sweep timestamps, isShowTime_, the canReqSweep guard, and towerQueue, a
 * pool of at most ten reused tower controllers; OnDestroy removes the listener added in BindEvent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Holoville.HOTween;

namespace Base
{
    /// <summary>
    /// Holds the panel's widget references and sweep timing state; an instance is built from an
    /// LSharpBehavior, and Create obtains one by instantiating the GUI_PATH prefab.
    /// </summary>
    public class DarkCaveController
    {
        /// <summary>
        /// Asset name passed to AssetBundleLoad in Create to instantiate the panel prefab.
        /// </summary>
        const string GUI_PATH = "DarkCavePanel";

        #region private varible
        private LSharpBehavior mBehavior;
        private UILabel darkCavePanelTitle;
        private UILabel currentLevel;             //当前层数
        private UILabel currentLevelValue;
        private UILabel highestLevel;             //最高层数
        private UILabel highestLevelValue;
        private UILabel passRewardTitle;
        private UILabel FristPassRewardDesc;
        private UIGrid RewardGrid;
        private GameObject rewardItemPrefab;
        private GameObject FinishNowBtnObj;        //立即完成按钮
        private UILabel finishNowBtnLab;
        private Transform sweepBtnTrans;
        private GameObject sweepBtnObj;              //扫荡按钮
        private UILabel sweepBtnLab;
        private UILabel countDownTimeLab;
        private UILabel countDownTimeValue;
        private UILabel restTimes;
        private UILabel restTimesValue;
        private GameObject totalRewardsBtnObj;       //累计获得按钮
        private UILabel totalReardsBtnLab;
        private GameObject rankBtnObj;
        private UILabel rankBtnLab;
        private UILabel restartTimes;
        private UILabel restartTimesValue;
        private GameObject restartBtnObj;
        private UILabel restartBtnLab;
        private GameObject closeBtn;
        private GameObject helpBtn;

        private UIGrid leftObj;
        private GameObject towerObj;
        private GameObject heroObj;
        private GameObject redPoint;

        private GameObject randomItem;      //随机掉落的道具信息
        private GameObject mStoreBtn;

        /// <summary>
        /// Server time at which the next floor's sweep is due; once the current time reaches it,
        /// TimeTick requests the next floor.
        /// </summary>
        private long nextSweepTime_;
        /// <summary>
        /// Server time at which the whole sweep ends; SetSweepState treats the panel as sweeping
        /// only while this is later than the current time, and it is set to 0 on cancel and on
        /// instant finish.
        /// </summary>
        private long totalSweepTime_;
        private int finishSweepCount_;
        /// <summary>
        /// True while the sweep countdown is shown; it makes OnSweep cancel instead of start, and
        /// it makes CreateTowers hide the battle button on each tower.
        /// </summary>
        private bool isShowTime_;
        /// <summary>
        /// Created on first use by InitTimeTick and reused afterwards; stopped on cancel, on sweep
        /// failure, on close, on background return and when the countdown reaches zero.
        /// </summary>
        private Timer mTimer;

        /// <summary>
        /// Hero model loaded by CreateHeroMole; it stays null until the first MoveHeroMole, which
        /// loads it once and reuses it after that.
        /// </summary>
        private GameObject heroMoleObj;
        /// <summary>
        /// Allows only one auto-sweep request in flight: OnStartSweep and OnSweepNext clear it
        /// before sending, and OnStartSweepSuccess or OnStartSweepFail set it again. Without it,
        /// every one-second tick after nextSweepTime_ has passed would send another request before
        /// the reply moves that time forward.
        /// </summary>
        private bool canReqSweep = true;

        /// <summary>
        /// Pool of tower controllers, holding up to ten; once full, the oldest is dequeued,
        /// re-initialised for a new floor and enqueued at the back, so floors are recycled
        /// round-robin.
        /// </summary>
        private Queue<DarkCaveTowerController> towerQueue = new Queue<DarkCaveTowerController>();
        #endregion
        /// <summary>
        /// Local distance the tower column moves up for each floor in MoveNext.
        /// </summary>
        private float bodyDis = 240f;
        /// <summary>
        /// Number of floors above the current one, and below it once past floor 2, that
        /// GetCurFloors lists; MoveNext also adds it to the current floor to pick the floor to
        /// create.
        /// </summary>
        private int distanceCount = 3;
        /// <summary>
        /// Local y of the tower column at the default floor; MoveNext adds its absolute value to
        /// the step when the current floor is 2, so a column at -140 moves to -140 + 240 + 140 =
        /// 240.
        /// </summary>
        private float firstParentPos = -140f;
 
        /// <summary>
        /// Every widget is looked up by name first, because Init, the load reply and BindEvent all
        /// dereference these fields. Init fills the fixed text, OnLoadDarkCaveInfo sends the
        /// request whose reply drives Refresh and CreateTowers, and BindEvent wires the clicks.
        /// </summary>
        public DarkCaveController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mStoreBtn = mBehavior.GetCtrl("store_btn");
            darkCavePanelTitle = mBehavior.GetLabel("TitleLab");
            currentLevel = mBehavior.GetLabel("currentLevel");
            currentLevelValue = mBehavior.GetLabel("currentLevelValue");
            highestLevel = mBehavior.GetLabel("highestLevel");
            highestLevelValue = mBehavior.GetLabel("highestLevelValue");
            passRewardTitle = mBehavior.GetLabel("PsaaRewardTitle");
            FristPassRewardDesc = mBehavior.GetLabel("FristPassRewardDesc");
            RewardGrid = mBehavior.GetGrid("RewardGrid");
            rewardItemPrefab = mBehavior.GetCtrl("rewardItem");
            FinishNowBtnObj = mBehavior.GetCtrl("FinishNowBtn");
            finishNowBtnLab = mBehavior.GetLabel("FinishNowBtnLab");
            sweepBtnObj = mBehavior.GetCtrl("SweepBtn");
            sweepBtnLab = mBehavior.GetLabel("SweepBtnLab");
            countDownTimeLab = mBehavior.GetLabel("CountDownTimeLab");
            countDownTimeValue = mBehavior.GetLabel("CountDownTimeValue");
            restTimes = mBehavior.GetLabel("RestTimes");
            restTimesValue = mBehavior.GetLabel("RestTimesValue");
            totalRewardsBtnObj = mBehavior.GetCtrl("totalRewardsBtn");
            totalReardsBtnLab = mBehavior.GetLabel("totalRewardsBtnLab");
            rankBtnObj = mBehavior.GetCtrl("rankBtn");
            rankBtnLab = mBehavior.GetLabel("rankBtnLab");
            restartTimes = mBehavior.GetLabel("RestartTimes");
            restartTimesValue = mBehavior.GetLabel("RestartTimesValue");
            restartBtnObj = mBehavior.GetCtrl("RestartBtn");
            restartBtnLab = mBehavior.GetLabel("RestartBtnLab");
            closeBtn = mBehavior.GetCtrl("CloseBtn");
            helpBtn = mBehavior.GetCtrl("HelpBtn");

            // Only the transform is kept; SetSweepState moves it to x 150 while sweeping, at the
            // same time as the finish-now button is shown, and back to zero otherwise.
            sweepBtnTrans = mBehavior.GetCtrl("SweepBtnTrans").transform;
            leftObj = mBehavior.GetGrid("left_obj");
            towerObj = mBehavior.GetCtrl("tower_obj");
            heroObj = mBehavior.GetCtrl("hero_obj");
            redPoint = mBehavior.GetCtrl("redPoint");
            randomItem = mBehavior.GetCtrl("randomRewardItem");

            Init();
            OnLoadDarkCaveInfo();
            BindEvent();
        }

        /// <summary>
        /// Instantiates the panel prefab and returns the controller that BaseBehavior associates
        /// with the new object.
        /// </summary>
        public static DarkCaveController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            DarkCaveController ctrl = BaseBehavior.GetControllerObj<DarkCaveController>(go);
            return ctrl;
        }

        /// <summary>
        /// Each onClick is assigned, not added, so a handler replaces any earlier one on that
        /// button.
        /// </summary>
        private void BindEvent()
        {
            UIEventListener.Get(mStoreBtn).onClick = OnOpenStore;
            UIEventListener.Get(rankBtnObj).onClick = OnShowRank;
            UIEventListener.Get(totalRewardsBtnObj).onClick = OnShowReward;
            UIEventListener.Get(sweepBtnObj).onClick = OnSweep;
            UIEventListener.Get(restartBtnObj).onClick = OnRestartOrBuy;
            UIEventListener.Get(FinishNowBtnObj).onClick = OnFinishSweepNow;
            UIEventListener.Get(helpBtn).onClick = OnHelp;
            UIEventListener.Get(closeBtn).onClick = OnClose;
            // Triggers BackGroundReturn, which reloads state only while a sweep is running;
            // OnDestroy removes this listener.
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", BackGroundReturn);
        }

        public void OnDestroy()
        {
           EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", BackGroundReturn);
        }

        private void Init()
        {
            //设置文字
            darkCavePanelTitle.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_title.ToString());
            currentLevel.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_current_level.ToString());
            highestLevel.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_highest_level.ToString());
            passRewardTitle.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_pass_reward_title.ToString());
            // The first-clear description is a format string filled with
            // darkCaveFirstClearanceRewardTimes from GlobalConfig.
            FristPassRewardDesc.text = string.Format(LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_frist_pass_reward_desc.ToString()), GlobalConfig.GetInstance().darkCaveFirstClearanceRewardTimes);
            finishNowBtnLab.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_finish_now.ToString());
            restTimes.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_rest_time.ToString());
            totalReardsBtnLab.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_total_reward.ToString());
            rankBtnLab.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_rank.ToString());
            restartTimes.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_restart_times.ToString());
            restartBtnLab.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_restart.ToString());
            countDownTimeLab.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_count_down_time.ToString());
        }

        /// <summary>
        /// Rebuilds every state-dependent part of the panel from DarkCaveManager and the sweep
        /// fields, so callers store new data first and call this afterwards. It does not touch the
        /// tower column; callers that change floors also call CreateTowers, MoveNext or
        /// ResetTowers.
        /// </summary>
        private void Refresh()
        {
            //扫荡按钮状态
            SetSweepState();
            //重置按钮相关
            SetRestartBtn();
            //刷新红点
            SetRedPoint();
            //通关奖励
            InitCurCaveReward();
            currentLevelValue.text = DarkCaveManager.GetInstance().GetCurFloor().ToString();
            highestLevelValue.text = DarkCaveManager.GetInstance().GetMyRecordNum().ToString();
            // A negative rest count is shown as the has-dead text instead of a number; OnLoadEnemy
            // refuses to start a battle in the same case.
            if (DarkCaveManager.GetInstance().GetRestTimes() >= 0)
            {
                restTimesValue.text = DarkCaveManager.GetInstance().GetRestTimes().ToString();
            }
            else
            {
                restTimesValue.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_has_dead.ToString());
            }
            // A negative restart count is shown as 0.
            if (DarkCaveManager.GetInstance().GetRestartTimes() >= 0)
            {
                restartTimesValue.text = DarkCaveManager.GetInstance().GetRestartTimes().ToString();
            }
            else {
                restartTimesValue.text = "0";
            }
        }

        /// <summary>
        /// Shows the red dot only when a total reward info exists and holds at least one dark-cave
        /// reward item; OnShowReward also hands this method to the total-reward panel.
        /// </summary>
        private void SetRedPoint()
        {
            if (DarkCaveManager.GetInstance().GetTotalRewardInfo()!=null)
            {
                if (DarkCaveManager.GetInstance().GetTotalRewardInfo().GetDarkCaveRewardItems().Count > 0)
                {
                    redPoint.SetActive(true);
                }
                else
                {
                    redPoint.SetActive(false);
                }
            }
            else
            {
                redPoint.SetActive(false);
            }
        }

        //设置扫荡按钮状态
        private void SetSweepState()
        {
            // A positive remainder between two server timestamps means a sweep is still running;
            // after cancel or finish totalSweepTime_ is 0, so this branch is skipped.
            if (totalSweepTime_ - GameManager.GetInstance().GetCurrentTime() > 0)
            {
                isShowTime_ = true;
                sweepBtnLab.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_cancel_sweep.ToString());
                FinishNowBtnObj.SetActive(true);
                sweepBtnTrans.localPosition = new Vector3(150, 0, 0);
                countDownTimeLab.gameObject.SetActive(true);
                // Every call while sweeping restarts the one-second tick timer through
                // InitTimeTick.
                InitTimeTick();
            }
            else
            {
                isShowTime_ = false;
                if(mTimer != null)
                {
                    mTimer.StopTimer();
                }
                sweepBtnLab.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_start_sweep.ToString());
                FinishNowBtnObj.SetActive(false);
                sweepBtnTrans.localPosition = Vector3.zero;
                countDownTimeLab.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// When the grid has children, destroys them with DestroyImmediate so childCount drops to
        /// zero at once, then calls itself a single time to take the else branch. That branch adds
        /// one icon per item of the current floor's rewardInfo_, plus one random-drop placeholder
        /// when dropNum_ is above zero.
        /// </summary>
        private void InitCurCaveReward()
        {
            if (RewardGrid.transform.childCount != 0)
            {
                foreach (Transform child in RewardGrid.GetChildList())
                {
                    GameObject.DestroyImmediate(child.gameObject);
                }
                InitCurCaveReward();
            }
            else
            {
                List<KnapsackItem> rewards = new List<KnapsackItem>();
                rewards = DarkCaveManager.GetInstance().GetDarkCaveInfo().rewardInfo_.GetItems();
                foreach (KnapsackItem reward in rewards)
                {
                    KnapsackItemController.Create(rewardItemPrefab, RewardGrid.gameObject, reward, false, false);
                }
                if (DarkCaveManager.GetInstance().GetDarkCaveInfo().dropNum_ > 0)
                {
                    // randomItem acts as a template: each rebuild clones it and activates the
                    // copy.
                    GameObject go = GameObject.Instantiate(randomItem);
                    go.SetActive(true);
                    NGUIUtility.SetParent(go, RewardGrid.gameObject);
                }
                // Lays out the newly added children in grid order.
                RewardGrid.Reposition();
            }
        }

        /// <summary>
        /// Uses the same test as OnRestartOrBuy: with restarts left the button restarts; at zero or
        /// below it offers to buy one.
        /// </summary>
        private void SetRestartBtn()
        {
            if (DarkCaveManager.GetInstance().GetRestartTimes() > 0)
            {
                restartBtnLab.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_restart.ToString());
            }
            else
            {
                restartBtnLab.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_buy.ToString());
            }
        }

        private void OnLoadDarkCaveInfo()
        {
            // Success goes to OnLoadOver; OnLoadFail does nothing, so a failed load leaves the
            // panel as it was.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.DARK_CAVE_LOAD_INFO, OnLoadOver, OnLoadFail);
            SocketManager.GetInstance().Send(command);
        }

        //初始化数据
        //查询回调
        private void OnLoadOver(JsonValue jsonData)
        {
            // Manager state is loaded first because Refresh and CreateTowers read floors and
            // counts from it; the timestamps are stored before Refresh, whose SetSweepState
            // decides from totalSweepTime_ whether a sweep is running.
            DarkCaveManager.GetInstance().LoadDarkCave(jsonData);
            nextSweepTime_ = jsonData.Get("nextSweepTime").GetLong();
            totalSweepTime_ = jsonData.Get("totalSweepTime").GetLong();
            finishSweepCount_ = jsonData.Get("finishSweepCount").GetInt();
            Refresh();
            CreateTowers();
        }

        //查询失败回调
        private void OnLoadFail(JsonValue jsonData)
        {
        }

        //开始扫荡
        private void OnSweep(GameObject go)
        {
            // While sweeping, the same button cancels. Otherwise three checks run in order: the
            // current floor must not be above the record, the record must reach
            // darkCaveSweepCaveLimit, and record minus current must be at least
            // darkCaveSweepMaxCaveInc. With a limit of 10 and an increment of 5, record 20 and
            // current 12 leave a gap of 8 and start; current 17 leaves 3 and is refused.
            if (isShowTime_)
            {
                OnCancleSweep(go);
            }
            else
            {

                if (DarkCaveManager.GetInstance().GetCurFloor() > DarkCaveManager.GetInstance().GetMyRecordNum())
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_dialog_can_not_sweep.ToString()), true);
                    return;
                }
                if (DarkCaveManager.GetInstance().GetMyRecordNum() < GlobalConfig.GetInstance().darkCaveSweepCaveLimit)
                {
                    WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_sweep_cave_limit.ToString()), GlobalConfig.GetInstance().darkCaveSweepCaveLimit), true);
                    return;
                }
                if (DarkCaveManager.GetInstance().GetMyRecordNum() - DarkCaveManager.GetInstance().GetCurFloor() < GlobalConfig.GetInstance().darkCaveSweepMaxCaveInc)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_can_not_sweep.ToString()), true);
                    return;
                }
                OnStartSweep(go);
            }
        }

        //重置或购买重置次数
        private void OnRestartOrBuy(GameObject go)
        {
            // With restarts left, a confirmation leads to OnReset. Otherwise the diamond check
            // comes before the purchasability check, so a player short of diamonds sees that tip
            // even when no purchases remain.
            if (DarkCaveManager.GetInstance().GetRestartTimes() > 0)
            {
                string confirmMessage = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_confirm_restart.ToString());
                TalraTo.ConfirmDlg.CreateConfirm(OnReset, null, confirmMessage);
            }
            else
            {
                int cost = GlobalConfig.GetInstance().darkCaveBuyRestartTimeCost;
                if (KnapsackManager.GetInstance().GetDiamond() < cost)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("knapsack_item_1002_not_enough_tip"), true);
                    return;
                }
                if (DarkCaveManager.GetInstance().GetIsCanBuyRestart())
                {
                    string buyMessage = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_dialog_buy_restart_time.ToString());
                    // Confirming the cost dialog calls OnBuyResetCount, which sends the purchase.
                    CostDialogController.Create(buyMessage, cost, OnBuyResetCount, (int)ITEM_ID.DIAMOND).SetAutoClose(true);
                }
                else
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText(DarkCaveErrorKey.no_enough_buy_time.ToString()), true);
                    return;
                }
            }
        }

        //开始扫荡第一层
        private void OnStartSweep(GameObject go)
        {
            // Sends the current floor as caveId, while OnSweepNext sends the floor after it.
            if (canReqSweep == true)
            {
                canReqSweep = false;
                SocketNetCommand command = new SocketNetCommand(NetProtocol.DARK_CAVE_AUTO_SWEEP, OnStartSweepSuccess, OnStartSweepFail);
                command.AddField("caveId", DarkCaveManager.GetInstance().GetCurFloor());
                SocketManager.GetInstance().Send(command);
            }
        }

        //自动扫荡下一层
        private void OnSweepNext()
        {
            if (canReqSweep == true)
            {
                canReqSweep = false;
                SocketNetCommand command = new SocketNetCommand(NetProtocol.DARK_CAVE_AUTO_SWEEP, OnNextSweepSuccess, OnStartSweepFail);
                // Requests the current floor plus one, the floor the running sweep clears next.
                command.AddField("caveId", DarkCaveManager.GetInstance().GetCurFloor() + 1);
                SocketManager.GetInstance().Send(command);
            }
        }

        //开始扫荡成功回调(进入扫荡状态)
        private void OnStartSweepSuccess(JsonValue jsonData)
        {
            // Reopens the request guard, then loads the new manager state and timestamps before
            // Refresh; Refresh's SetSweepState restarts the tick timer while the end time is still
            // ahead. Battle buttons on every pooled tower are then hidden.
            canReqSweep = true;
            DarkCaveManager.GetInstance().LoadDarkCave(jsonData);
            nextSweepTime_ = jsonData.Get("nextSweepTime").GetLong();
            totalSweepTime_ = jsonData.Get("totalSweepTime").GetLong();
            Refresh();
            ResetBattleBtnState(false);
        }

        //自动扫荡下一层
        private void OnNextSweepSuccess(JsonValue jsonData)
        {
            // The battle floor is taken from the current floor before OnStartSweepSuccess loads
            // the new state, so MoveHeroMole can move the hero from the tower below that floor
            // onto it.
            DarkCaveManager.GetInstance().SetCurBattleDarkCaveId(DarkCaveManager.GetInstance().GetCurFloor());
            this.OnStartSweepSuccess(jsonData);
            MoveNext();
            // When the reply ends the sweep, the battle buttons hidden by OnStartSweepSuccess are
            // shown again.
            if(isShowTime_ == false)
            {
                ResetBattleBtnState(true);
            }
        }

        //开始扫荡失败回调
        private void OnStartSweepFail(JsonValue jsonData)
        {
            // Stops the countdown and reloads full state; that reply restarts the timer through
            // Refresh if a sweep is still running. The guard is reopened so later ticks or clicks
            // can send again.
            if (mTimer != null)
            {
                mTimer.StopTimer();
            }
            OnLoadDarkCaveInfo();     //服务器返回扫荡失败时，客户端直接请求一次数据
            canReqSweep = true;
            if (jsonData.Get("sc").GetInt() == NetStatusCode.NO_ENOUGH_REST_TIME)//重置次数不足
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(DarkCaveErrorKey.no_enough_rest_time.ToString()), true);
            }
            if (jsonData.Get("sc").GetInt() == NetStatusCode.DARK_CAVE_SWEEP_CAVE_LIMIT)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(string.Format(DarkCaveLanguageKey.dark_cave_sweep_cave_limit.ToString(), GlobalConfig.GetInstance().darkCaveSweepCaveLimit)), true);
            }
            if (jsonData.Get("sc").GetInt() == NetStatusCode.DARK_CAVE_CAN_NOT_SWEEP)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_can_not_sweep.ToString()), true);
            }
        }

        //取消扫荡
        private void OnCancleSweep(GameObject go)
        {
            // Leaves canReqSweep alone; the success reply sets both timestamps to 0, which ends
            // the countdown.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.DARK_CAVE_CANCLE_SWEEP, OnCancleSweepSuccess, OnCancleSweeepFail);
            command.AddField("caveId", DarkCaveManager.GetInstance().GetCurFloor());
            SocketManager.GetInstance().Send(command);
        }

        //取消扫荡成功回调
        private void OnCancleSweepSuccess(JsonValue jsonData)
        {
            // With both times at 0, SetSweepState takes its not-sweeping branch, which stops the
            // timer, restores the start label and hides the finish-now button.
            nextSweepTime_ = 0;
            totalSweepTime_ = 0;
            SetSweepState();
            ResetBattleBtnState(true);
        }

        //取消扫荡失败回调
        private void OnCancleSweeepFail(JsonValue jsonData)
        {
            if (jsonData.Get("sc").GetInt() == NetStatusCode.OUT_OF_SWEEPING)//未找到对应扫荡
            {

                WeakTipController.Create(LanguageManager.GetInstance().GetText(DarkCaveErrorKey.out_of_sweeping.ToString()), true);
            }
        }

        //立即完成扫荡
        private void OnFinishSweepNow(GameObject go)
        {
            //计算需要钻石数量
            int spendMoney = CalculationSpendMoney();
            // The cost comes from CalculationSpendMoney and is checked against the diamond balance
            // before the confirmation dialog is shown; confirming calls OnFinishSweep.
            if (KnapsackManager.GetInstance().GetDiamond() < spendMoney)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("knapsack_item_1002_not_enough_tip"), true);// "当前钻石数量不足。"
                return;
            }
            //立即完成点击后弹出确认框
            string messageT = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_dialog_use_money_sweep.ToString());
            CostDialogController.Create(messageT, spendMoney, this.OnFinishSweep, (int)ITEM_ID.DIAMOND).SetAutoClose(true);
        }
        //计算完成扫荡需要钻石数量
        private int CalculationSpendMoney()
        {
            // Cost is the floors left to sweep (record minus current) times sweepTimeOfDarkCave,
            // times ratioOfDarkCaveSweep, divided by baseTimeOfDarkCaveSweep and rounded up.
            // Example: record 20, current 15, sweep time 60, ratio 1, base 100 gives 5 * 60 = 300
            // and 300 / 100 = 3 diamonds; with base 120 the result is 2.5, which rounds up to 3.
            int currentFixloor = DarkCaveManager.GetInstance().GetCurFloor();       //已扫荡层数
            int currentFloor = DarkCaveManager.GetInstance().GetMyRecordNum();
            long gapTime = (currentFloor - currentFixloor) * GlobalConfig.GetInstance().sweepTimeOfDarkCave;       //剩余时间
            int spendMoney = Mathf.CeilToInt((float)(gapTime * GlobalConfig.GetInstance().ratioOfDarkCaveSweep) / GlobalConfig.GetInstance().baseTimeOfDarkCaveSweep);
            return spendMoney;
        }

        //立即完成扫荫
        private void OnFinishSweep(GameObject go)
        {
            // Sent with only a success callback.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.DARK_CAVE_FINISH_SWEEP, OnFinishSweepSuccess);
            SocketManager.GetInstance().Send(command);
        }

        //立即完成扫荫成功回调
        private void OnFinishSweepSuccess(JsonValue jsonData)
        {
            // Applies the rewards, reloads manager state and zeroes both timestamps so Refresh
            // shows the not-sweeping state; the tower column is then rebuilt from scratch with
            // CreateTowers rather than stepped with MoveNext.
            RewardInfo rewardInfo = new RewardInfo(jsonData);
            RewardManager.GetInstance().ProcessCurrency(rewardInfo, true, false);
            DarkCaveManager.GetInstance().LoadDarkCave(jsonData);
            totalSweepTime_ = 0;
            nextSweepTime_ = 0;
            Refresh();
            CreateTowers();
        }

        //打开累计获得界面
        private void OnShowReward(GameObject go)
        {
            // Uses the same empty test as SetRedPoint, and hands SetRedPoint to the reward panel
            // through SetDelegate.
            RewardInfo totalRewardInfo = DarkCaveManager.GetInstance().GetTotalRewardInfo();
            if(totalRewardInfo == null || totalRewardInfo.GetDarkCaveRewardItems().Count==0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("no_reward_tip"), true); //没有奖励
                return;
            }
            DarkCaveTotoalRewardCtrl ctrl = DarkCaveTotoalRewardCtrl.Create();
            ctrl.SetDelegate(SetRedPoint);
        }

        //打开排名界面
        private void OnShowRank(GameObject go)
        {
            DarkCaveRankController.Create();
        }

        //重置次数btn
        private void OnBuyResetCount(GameObject go)
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.DARK_CAVE_BUY_RESET_COUNT, OnBuyResetCountSuccess, OnBuyResetCountFail);
            SocketManager.GetInstance().Send(command);
        }

        //购买重置次数成功回调
        private void OnBuyResetCountSuccess(JsonValue jsonData)
        {
            // Only the restart count is updated, from resetCount; Refresh then switches the button
            // label back to restart.
            RewardInfo rewardInfo = new RewardInfo(jsonData);
            RewardManager.GetInstance().ProcessCurrency(rewardInfo, true, false);
            DarkCaveManager.GetInstance().SetRestartTimes(jsonData.Get("resetCount").GetInt());
            Refresh();
        }

        //购买重置次数失败回调
        private void OnBuyResetCountFail(JsonValue jsonData)
        {
            if (jsonData.Get("sc").GetInt() == NetStatusCode.HAS_TIME_NO_NEED_TO_BUY)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(DarkCaveErrorKey.has_time_no_need_to_buy.ToString()), true);
            }
            if (jsonData.Get("sc").GetInt() == NetStatusCode.NO_ENOUGH_BUY_TIME)//购买重置次数次数不足
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(DarkCaveErrorKey.no_enough_buy_time.ToString()), true);
            }
        }

        //重置
        public void OnReset(GameObject go)
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.DARK_CAVE_ON_RESET, OnResetSuccess, OnResetFail);
            SocketManager.GetInstance().Send(command);
        }

        //重置回调
        private void OnResetSuccess(JsonValue jsonData)
        {
            // rewardInfo in the reply is optional, and currencies are applied only when it is
            // present. Total rewards are cleared so that Refresh hides the red dot, and
            // ResetTowers tweens the column back before rebuilding it.
            DarkCaveManager.GetInstance().LoadDarkCave(jsonData);
            if (!jsonData.Get("rewardInfo").IsNull())
            {
                RewardInfo rewardInfo = new RewardInfo(jsonData);
                RewardManager.GetInstance().ProcessCurrency(rewardInfo, true, false);
            }
            DarkCaveManager.GetInstance().SetTotalRewardInfo(null);
            Refresh();
            ResetTowers();

        }

        //重置失败回调
        private void OnResetFail(JsonValue jsonData)
        {
            if (jsonData.Get("sc").GetInt() == NetStatusCode.NO_ENOUGH_RESTART_TIME)//重置次数不足
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(DarkCaveErrorKey.no_enough_restart_time.ToString()), true);
            }
            if (jsonData.Get("sc").GetInt() == NetStatusCode.SWEEPING_CAN_NOT_RESTRAT)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(DarkCaveErrorKey.sweep_can_not_restart.ToString()), true);
            }
        }

        //开始挑战（在层内）
        private void OnLoadEnemy(GameObject go)
        {
            // Only a negative rest count blocks the battle; a count of zero still sends the
            // request, which carries the current floor, and the reply opens the embattle panel.
            if (DarkCaveManager.GetInstance().GetRestTimes() < 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(DarkCaveErrorKey.no_enough_rest_time.ToString()), true);
                return;
            }
            SocketNetCommand command = new SocketNetCommand(NetProtocol.DARK_CAVE_ON_LOAD_ENEMY, OnLoadEnemyOver);
            command.AddField("caveId", DarkCaveManager.GetInstance().GetCurFloor());
            SocketManager.GetInstance().Send(command);
        }

        //开始挑战回调
        private void OnLoadEnemyOver(JsonValue jsonData)
        {
            DarkCaveEmbattleController.Create(jsonData);
        }

        //扫荡倒计时
        private void InitTimeTick()
        {
            // The Timer is created once on the behaviour's GameObject and reused; StartTimer runs
            // on every call.
            if (mTimer == null)
            {
                mTimer = Timer.Create(mBehavior.gameObject, TimeTick, 0, 1.0f);
            }
            mTimer.StartTimer();
        }

        /// <summary>
        /// Each tick shows the remaining total time, clamped at zero. When the whole sweep has
        /// ended, the timer stops, isShowTime_ is cleared and one more next-floor request goes out;
        /// otherwise a request is sent once nextSweepTime_ has passed. The comparison stays true
        /// until the reply moves nextSweepTime_, so canReqSweep is what keeps this to one request.
        /// </summary>
        private void TimeTick(float time)
        {
            long totalSweeptime = totalSweepTime_ - GameManager.GetInstance().GetCurrentTime();
            if (totalSweeptime < 0)
                totalSweeptime = 0;//防止显示为负值

            countDownTimeValue.text = Timer.GetFormatTime(totalSweeptime, false);

            if (totalSweeptime <= 0)
            {//扫荡时间到，本次扫荡结束                           
                mTimer.StopTimer();
                isShowTime_ = false;
                OnSweepNext();
            }
            else if (nextSweepTime_ - GameManager.GetInstance().GetCurrentTime() <= 0)
            {//下一层扫荡时间到了，请求下一次扫荡
                OnSweepNext();
            }
        }

        /// <summary>
        /// 获取当前层显示的楼层
        /// </summary>
        /// <returns></returns>
        private List<int> GetCurFloors()
        {
            List<int> arr = new List<int>();
            int curFloor = DarkCaveManager.GetInstance().GetCurFloor();
            int endFloor = curFloor;
            if (curFloor <= 2)
            {
                arr.Add(0);
                arr.Add(endFloor);
                if (endFloor - 1 > 0)
                {
                    arr.Add(endFloor - 1);
                }
                for (int i = 0; i < distanceCount; i++)
                {
                    int upperFloor = endFloor + 1 + i;
                    if (upperFloor > DarkCaveManager.GetInstance().GeDarkCaveEndId())
                    {
                        break;
                    }
                    arr.Add(upperFloor);
                }
            }
            else
            {
                arr.Add(endFloor);
                for (int i = 0; i < distanceCount; i++)
                {
                    int lowerFloor = endFloor - 1 - i;
                    if (lowerFloor <= 0)
                    {
                        // Floor 1 is already in the list, as the last lowerFloor counted down to it.
                        break;
                    }
                    arr.Add(lowerFloor);
                }
                for (int j = 0; j < distanceCount; j++)
                {
                    int upperFloor = endFloor + 1 + j;
                    if (upperFloor > DarkCaveManager.GetInstance().GeDarkCaveEndId())
                    {
                        break;
                    }
                    arr.Add(upperFloor);
                }
            }
            arr.Sort();
            return arr;
        }

        /// <summary>
        /// 创建关卡
        /// </summary>
        private void CreateTowers()
        {
            // Resets the column to y 0, hides every pooled tower, then for each floor creates a
            // controller from the towerObj template while fewer than ten exist, or else recycles
            // the oldest. With seven floors and an empty pool, seven are created; a later call
            // with seven floors creates three more and recycles the four oldest. The template is
            // active only while controllers are created from it.
            List<int> floors = GetCurFloors();
            var leftObjPos = leftObj.transform.localPosition;
            leftObjPos.y = 0;
            leftObj.transform.localPosition = leftObjPos;
            foreach (var item in towerQueue)
            {
                item.GetBehavior().SetActive(false);
            }

            towerObj.SetActive(true);
            DarkCaveTowerController ctrl = null;
            foreach (var item in floors)
            {
                if (towerQueue.Count < 10)
                {
                    ctrl = DarkCaveTowerController.Create(towerObj, leftObj.gameObject, item, OnBattleBtnCallBack);
                    towerQueue.Enqueue(ctrl);
                }
                else
                {
                    ctrl = towerQueue.Dequeue();
                    ctrl.GetBehavior().SetActive(true);
                    ctrl.Init(item, leftObj.gameObject, OnBattleBtnCallBack);
                    towerQueue.Enqueue(ctrl);
                }
                if (isShowTime_)
                {
                    ctrl.HideStartBattleBtn();
                }
            }
            towerObj.SetActive(false);


            // At the default floor the column sits at firstParentPos instead of 0.
            if (DarkCaveManager.GetInstance().GetCurFloor() == DarkCaveManager.GetInstance().GetDefaultId())
            {
                Vector3 temp = leftObj.transform.localPosition;
                temp.y = firstParentPos;
                leftObj.transform.localPosition = temp;
            }
            // Runs as a coroutine because the hero model may first need to be loaded.
            mBehavior.StartCoroutine(MoveHeroMole());
        }

        /// <summary>
        /// 往下拖
        /// </summary>
        private void MoveNext()
        {
            // Tweens the column up one floor step over half a second, then creates the floor
            // distanceCount above the current one and moves the hero. Example: at floor 5 with y
            // 960, the column goes to 1200 and floor 8 is created.
            int curFloor = DarkCaveManager.GetInstance().GetCurFloor();
            int  createNextFloor = curFloor + distanceCount;
            Vector3 temp = leftObj.transform.localPosition;
            temp.y = temp.y + bodyDis + (curFloor == 2 ? Mathf.Abs(firstParentPos) : 0);

         
            HOTween.To(leftObj.transform, 0.5f, new TweenParms().Prop("localPosition", temp).OnComplete((e) => {
                mBehavior.StartCoroutine(CreateNextFloor(createNextFloor));
                mBehavior.StartCoroutine(MoveHeroMole());
            }));
        }

        /// <summary>
        /// 创建下一个关卡
        /// </summary>
        /// <param name="createNextFloor"></param>
        /// <returns></returns>
        private IEnumerator CreateNextFloor(int createNextFloor)
        {

            // Stops when the floor is past the last one, and otherwise waits one frame first. A
            // recycled controller is detached, reparented under the column and set back to unit
            // scale before Init; a new one is cloned from the template. Either way its battle
            // button is hidden, since this runs only after a sweep step.
            if (createNextFloor > DarkCaveManager.GetInstance().GeDarkCaveEndId()) {
                yield break;
            }

            yield return 0;
            DarkCaveTowerController ctrl = null;
            const int MaxLength = 10;
            if (towerQueue.Count < MaxLength)
            {
                towerObj.SetActive(true);
                ctrl = DarkCaveTowerController.Create(towerObj, leftObj.gameObject, createNextFloor, OnBattleBtnCallBack);
                ctrl.HideStartBattleBtn();
                towerQueue.Enqueue(ctrl);
                towerObj.SetActive(false);
            }
            else
            {
                ctrl = towerQueue.Dequeue();
                ctrl.GetBehavior().SetActive(true);
                ctrl.GetBehavior().transform.parent = null;
                NGUIUtility.SetParent(ctrl.GetBehavior(), leftObj.gameObject);
                ctrl.GetBehavior().transform.localScale = Vector3.one;
                ctrl.Init(createNextFloor, leftObj.gameObject, OnBattleBtnCallBack);
                ctrl.HideStartBattleBtn();
                towerQueue.Enqueue(ctrl);
            }
        }

        /// <summary>
        /// Ignores the floor number passed in and challenges the manager's current floor.
        /// </summary>
        private void OnBattleBtnCallBack(int curLevel)
        {
            this.OnLoadEnemy(null);
        }

        /// <summary>
        /// Tweens the column to firstParentPos over 0.2 seconds, then hides every tower and calls
        /// CreateTowers. CreateTowers sets y to 0 and moves it back to firstParentPos only at the
        /// default floor.
        /// </summary>
        private void ResetTowers()
        {
            Vector3 temp = leftObj.transform.localPosition;
            temp.y = firstParentPos;
            HOTween.To(leftObj.transform, 0.2f, new TweenParms()
    .Prop("localPosition", temp)
    .OnComplete((e) =>
    {
        foreach (var item in towerQueue)
        {
            item.GetBehavior().SetActive(false);
        }
        CreateTowers();
    }));
        }

        /// <summary>
        /// Applies to every pooled tower, including hidden ones.
        /// </summary>
        private void ResetBattleBtnState(bool state)
        {
            foreach (var item in towerQueue)
            {
                if (state)
                    item.ShowStartBattleBtn();
                else
                    item.HideStartBattleBtn();
            }
        }

        private void OnHelp(GameObject go)
        {
            string title = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_rule_title.ToString());
            string mainMessage = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_rule_content.ToString());
            ArenaExplainController.Create(title, mainMessage);
        }
        
        //网络延迟，返回界面更新数据
        private void BackGroundReturn(JsonValue json)
        {
            // Only while sweeping: the timer is stopped and state reloaded, and OnLoadOver then
            // restarts it through Refresh from fresh timestamps.
            if (isShowTime_)
            {
                if (mTimer != null)
                {
                    mTimer.StopTimer();
                }
                OnLoadDarkCaveInfo();
            }
        }

        // 加载主角
        private IEnumerator CreateHeroMole()
        {
            // Builds the model from the current equipment list and character id; the yield waits
            // for the asynchronous load, and the callback stores the model so later calls do not
            // load it again.
            HeroModelInfoBLL mModelBll = new HeroModelInfoBLL();
            mModelBll.RefreshData();
            List<int> equipList = mModelBll.GetEquipList();
            int heroCharactorId = mModelBll.GetHeroCharactorId();
            yield return mBehavior.StartCoroutine(CharactorFactory.GetInstance().LoadHeroAsnyc(heroCharactorId, equipList, heroObj, (go) =>
            {
                heroMoleObj = go;
                CharactorFactory.GetInstance().AdaptToUIShow(go, true);
            }));
        }

        // 移动角色
        private IEnumerator MoveHeroMole()
        {
            // Finds positions by matching each pooled tower's GameObject name, dark_cave_tower_
            // plus a floor number. With no battle floor (-1), the hero is placed at the tower
            // below the current floor. With a battle floor, the hero tweens over 0.5 seconds from
            // the tower below it to its tower, and the id returns to -1 at the end. A tower
            // missing from the pool leaves its vector at zero.
            if (heroMoleObj == null)
            {
                yield return mBehavior.StartCoroutine(CreateHeroMole());
            }

            Vector3 startVc = Vector3.zero;
            Vector3 endVc = Vector3.zero;

            int curFloor = DarkCaveManager.GetInstance().GetCurFloor();
            int curBattleFloor = DarkCaveManager.GetInstance().GetCurBattleDarkCaveId();
            DarkCaveTowerController preCtrl = null;

            foreach (var item in towerQueue)
            {
                // Keeps the tower below the current floor, except at the default floor; its mole
                // is cleared partway through the move.
                if (curFloor != DarkCaveManager.GetInstance().GetDefaultId() && item.GetBehavior().name.Equals("dark_cave_tower_" + (curFloor - 1)))
                {
                    preCtrl = item;
                }
                if (curBattleFloor != -1)
                {
                    if (item.GetBehavior().name.Equals("dark_cave_tower_" + curBattleFloor))
                    {
                        endVc = item.GetMoleParent().transform.position;
                    }
                    if (item.GetBehavior().name.Equals("dark_cave_tower_" + (curBattleFloor - 1)))
                    {
                        startVc = item.GetMoleParent().transform.position;
                    }
                }
                else
                {
                    if (item.GetBehavior().name.Equals("dark_cave_tower_" + (curFloor - 1)))
                    {
                        endVc = item.GetMoleParent().transform.position;
                    }
                }
            }

            if (DarkCaveManager.GetInstance().GetCurBattleDarkCaveId() == -1)
            {
                heroObj.transform.position = endVc;

                // World x and y come from the tower, while local z is fixed at -200.
                Vector3 ls_pos = heroObj.transform.localPosition;
                ls_pos.z = -200f;
                heroObj.transform.localPosition = ls_pos;
               

                heroObj.transform.localRotation = new Quaternion(0, 180, 0, 0);
                heroObj.transform.localScale = new Vector3(120, 120, 120);
                heroObj.SetActive(true);
            }
            else
            {
                // The hero jumps to the start position only when the current scene reports itself
                // as a battle scene; otherwise it tweens from where it already stands.
                if (HTSceneManager.GetInstance().GetCurrentScene().IsBattleScene())
                {
                    heroObj.transform.position = startVc;

                    Vector3 ls_pos = heroObj.transform.localPosition;
                    ls_pos.z = -200f;
                    heroObj.transform.localPosition = ls_pos;

                    heroObj.transform.localRotation = new Quaternion(0, 180, 0, 0);
                    heroObj.transform.localScale = new Vector3(120, 120, 120);
                }

                HOTween.To(heroObj.transform, 0.5f, new TweenParms().Prop("position", endVc).OnComplete(() =>
                {
                    DarkCaveManager.GetInstance().SetCurBattleDarkCaveId(-1);
                }));

                if (preCtrl != null)
                {
                    // Waits 0.4 seconds, inside the 0.5-second tween, before clearing the lower
                    // tower's mole.
                    yield return new WaitForSeconds(0.4f);
                    preCtrl.ClearMole();
                }
              
            }
        }
        void OnOpenStore(GameObject go)
        {
            // The store type is set before the store is created.
            StoreManager.GetInstance().curStoreType = StoreType.EquipStore;
            StoreController.Create();
        }

        /// 关闭
        public void OnClose(GameObject go)
        {
            // Stops the countdown, broadcasts eidolon_info_click_created_prefab and ends the
            // panel's UIComponent; the fetch_player_info listener is removed separately in
            // OnDestroy.
            if (mTimer != null)
            {
                mTimer.StopTimer();
            }
            EventNotificationCenter.GetInstance().Broadcast("eidolon_info_click_created_prefab");
            mBehavior.GetComponent<UIComponent>().End();
        }
    }

}
