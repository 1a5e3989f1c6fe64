/*
 * Drives a tournament panel with three tabs. The main tab asks the server for the event state and
 * shows either a sign-up view with the top three ranks or a betting list split by round. The
 * records tab lists the player's past battles, and the last-session tab shows the previous event's
 * bets. Each tab click highlights its tab and sends one socket request whose callback rebuilds the
 * matching grid. One shared Timer runs either the sign-up countdown or the betting countdown, and
 * each countdown reloads the main tab when its phase changes or reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class BattleOfHonorController
    {
        /// <summary>
        /// Name of the JSON config that GetBetCost searches for the bet cost of a round type.
        /// </summary>
        private string EIDOLON_AWARD_CONFIG_FILE_NAME = "GameConfigWorldPvpBet";
        #region 界面
        private LSharpBehavior mBehavior;
        private UILabel Title;

        private GameObject mainPanelBtn;
        private UISprite mainPanelSpr;
        private UILabel mainPanelLab;

        private GameObject myBattlesBtn;
        private UISprite myBattleSpr;
        private UILabel myBattleLab;

        private GameObject lastSessionBtn;
        private UISprite lastSessionSpr;
        private UILabel lastSessionLab;

        private GameObject SignUpBtn;
        private UILabel SignUpLab;

        private GameObject UpdatePropBtn;
        private UILabel UpdatePropLab;

        private GameObject ReturnBtn;

        private UILabel ruleBtn;
        private UILabel rewardBtn;

        /// <summary>
        /// Raw betInfo array from the most recent main-tab or last-session response; betInfoList is
        /// parsed from it.
        /// </summary>
        private JsonValue betInfoJson_ = null;

        private GameObject SignUpPart;
        private GameObject BattlePart;
        private GameObject MyRecordPart;

        private UILabel battlePartTitle;
        private GameObject LeftBtn;
        private GameObject RightBtn;
        private int CurrentPart = 1;
        private string[] TYPE_STRING = 
        {
            "qualifier",
            "into16",
            "16Into8",
            "8Into4",
            "4Into2",
            "2Into1",
        };

        private UISprite currentTab;

        private GameObject battleOfHonorItemPrefab;
        private UIGrid battlePartGrid;
        private UIScrollView battleScrollView;

        private GameObject battleOfHonorRecordPrefab;
        private UIGrid recordPartGrid;

        /// <summary>
        /// Slots for the first, second and third rank entries, bound in InitModel to the "1st",
        /// "2nd" and "3rd" nodes. CallOver fills them in the order the server lists them.
        /// </summary>
        private BattleOfHonorRankItem[] items = new BattleOfHonorRankItem[3];
        //可竞猜的选手列表
        private List<BetInfo> betInfoList = new List<BetInfo>();
        //选手条目列表
        private List<BattleOfHonorItem> itemList = new List<BattleOfHonorItem>();
        /// <summary>
        /// Set to true only by the last-session load and to false by a main-tab load. It is handed
        /// to every BattleOfHonorItem created in ShowBetBattlePart.
        /// </summary>
        private bool IsLastSession_ = false;

        //竞猜剩余时间
        private long beginBetTime = 0;
        /// <summary>
        /// Bet window bounds and next-event start, kept from the last main-tab response that
        /// carried them. A response without a field leaves the old value in place.
        /// </summary>
        private long endBetTime = 0;
        private long nextStartTime = 0;
        //报名剩余时间
        private long beginTime = 0;
        //服务器开始时间和客户端开始时间计时误差
        private const long TIME_OFFSET = 600;
        //报名剩余时间
        private long signUpLeftTime = 0;
        /// <summary>
        /// Phase (0, 1 or 2) that TimeTick last showed for the betting countdown. A change of phase
        /// triggers a reload of the main tab.
        /// </summary>
        private int signUpState = 0;

        //竞猜剩余时间
        private long betLeftTime = 0;
        /// <summary>
        /// Phase (0 or 1) that SignUpTimeTick last showed, used the same way as signUpState but for
        /// the sign-up countdown.
        /// </summary>
        private int betState = 0;

        //竞猜倒计时UI
        private UILabel betCountDownTime = null;
        //竞猜倒计时
        private UILabel betCountDownTimeVal = null;
        //报名倒计时UI
        private UILabel signUpCountDownTime;
        //报名倒计时
        private UILabel signUpCountDownTimeVal = null;

        /// <summary>
        /// Created lazily by InitTimeTick and reused for both countdowns. Only the callback passed
        /// to StartTimer differs between them.
        /// </summary>
        private Timer mTimer = null;

        private CurrencyShowController mCurrencyShowController = null;
        private GameObject mCurrencyPos;
        private GameObject EmptyPart;
        private UILabel EmptyLab;

        /// <summary>
        /// Reward and schedule blocks from the latest main-tab response. They are read later by
        /// OnReward and OnRule, so those buttons show data from the last load.
        /// </summary>
        private JsonValue rewardJson;

        private JsonValue ruleTimeJson;
        #endregion
        #region C#自己编写内容

        /// <summary>
        /// Order matters here. InitModel fills the fields that ListenerBtnEven and
        /// RefreshCurrencyUI use. currentTab must be set before OnMainPanel, because OnClickTab
        /// resets the sprite of the current tab first.
        /// </summary>
        public BattleOfHonorController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerBtnEven();
            RefreshCurrencyUI();

            currentTab = mainPanelSpr;
            //默认显示主界面
            OnMainPanel(mainPanelBtn);
        }

        /// <summary>
        /// Instantiates the panel prefab through the asset bundle loader. It returns the controller
        /// that BaseBehavior attaches to the new object.
        /// </summary>
        public static BattleOfHonorController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject("BattleOfHonorPanel");
            BattleOfHonorController controller_ = BaseBehavior.GetControllerObj<BattleOfHonorController>(go);
            return controller_;
        }

        /// <summary>
        /// Looks up every widget by node name. The tab node names must stay equal to the strings
        /// that OnClickTab compares against ("MainPanel", "MyBattles", "LastSession").
        /// </summary>
        private void InitModel()
        {
            Title = mBehavior.GetLabel("Title");

            mainPanelBtn = mBehavior.GetCtrl("MainPanel");
            mainPanelSpr = mBehavior.GetSprite("MainPanel");
            mainPanelLab = mBehavior.GetLabel("MainPanelLab");

            myBattlesBtn = mBehavior.GetCtrl("MyBattles");
            myBattleSpr = mBehavior.GetSprite("MyBattles");
            myBattleLab = mBehavior.GetLabel("MyBattlesLab");

            lastSessionBtn = mBehavior.GetCtrl("LastSession");
            lastSessionSpr = mBehavior.GetSprite("LastSession");
            lastSessionLab = mBehavior.GetLabel("LastSessionLab");

            SignUpBtn = mBehavior.GetCtrl("SignUp");
            SignUpLab = mBehavior.GetLabel("SignUpLab");

            UpdatePropBtn = mBehavior.GetCtrl("UpdateProp");
            UpdatePropLab = mBehavior.GetLabel("UpdatePropLab");

            ReturnBtn = mBehavior.GetCtrl("ReturnButton");

            ruleBtn = mBehavior.GetLabel("RuleBtn");
            rewardBtn = mBehavior.GetLabel("RewardBtn");

            SignUpPart = mBehavior.GetCtrl("SignUpPart");
            BattlePart = mBehavior.GetCtrl("BattlePart");
            MyRecordPart = mBehavior.GetCtrl("MyRecordPart");

            battlePartTitle = mBehavior.GetLabel("TitleLab");
            LeftBtn = mBehavior.GetCtrl("LeftBtn");
            RightBtn = mBehavior.GetCtrl("RightBtn");

            battleOfHonorItemPrefab = mBehavior.GetCtrl("BattleOfHonorItem");
            battlePartGrid = mBehavior.GetGrid("BattlePartGrid");
            battleScrollView = mBehavior.GetCtrl("BattleScrollView").GetComponent<UIScrollView>();

            battleOfHonorRecordPrefab = mBehavior.GetCtrl("BattleOfHonorRecordItem");
            recordPartGrid = mBehavior.GetGrid("RecordPartGrid");

            betCountDownTime = mBehavior.GetLabel("BetCountDownTime");
            betCountDownTimeVal = mBehavior.GetLabel("BetCountDownTimeVal");

            signUpCountDownTime = mBehavior.GetLabel("SignUpCountDownTimeLab");
            signUpCountDownTimeVal = mBehavior.GetLabel("SignUpCountDownTimeVal");

            mCurrencyPos = mBehavior.GetCtrl("CurrencyPos");
            EmptyPart = mBehavior.GetCtrl("EmptyPart");
            EmptyLab = mBehavior.GetLabel("EmptyLab");

            items[0] = BaseBehavior.GetControllerObj<BattleOfHonorRankItem>(mBehavior.GetCtrl("1st"));
            items[1] = BaseBehavior.GetControllerObj<BattleOfHonorRankItem>(mBehavior.GetCtrl("2nd"));
            items[2] = BaseBehavior.GetControllerObj<BattleOfHonorRankItem>(mBehavior.GetCtrl("3rd"));

            Title.text = LanguageManager.GetInstance().GetText("battle_of_honor");
            mainPanelLab.text = LanguageManager.GetInstance().GetText("main_panel_lab");
            myBattleLab.text = LanguageManager.GetInstance().GetText("my_battle_record");
            lastSessionLab.text = LanguageManager.GetInstance().GetText("last_session_lab");
            ruleBtn.text = LanguageManager.GetInstance().GetText("battle_of_honor_rule");
            rewardBtn.text = LanguageManager.GetInstance().GetText("battle_of_honor_reward");
            SignUpLab.text = LanguageManager.GetInstance().GetText("sign_up_btn_lab");
            UpdatePropLab.text = LanguageManager.GetInstance().GetText("has_sign_up_lab");
            EmptyLab.text = LanguageManager.GetInstance().GetText("battle_of_honor_empty");
        }

        /// <summary>
        /// Tabs, arrows, rule/reward labels and both sign-up buttons all route here. Each
        /// assignment replaces any earlier onClick handler on that object.
        /// </summary>
        private void ListenerBtnEven()
        {
            UIEventListener.Get(mainPanelBtn).onClick = this.OnMainPanel;
            UIEventListener.Get(myBattlesBtn).onClick = this.OnMyBattles;
            UIEventListener.Get(lastSessionBtn).onClick = this.OnLastSession;
            UIEventListener.Get(SignUpBtn).onClick = this.OnSignUp;
            UIEventListener.Get(LeftBtn).onClick = this.OnLeft;
            UIEventListener.Get(RightBtn).onClick = this.OnRight;
            UIEventListener.Get(ruleBtn.gameObject).onClick = this.OnRule;
            UIEventListener.Get(rewardBtn.gameObject).onClick = this.OnReward;
            UIEventListener.Get(UpdatePropBtn).onClick = this.OnUpdateProp;
        }

        /// <summary>
        /// Used both for the tab click and for every countdown reload. Each call sends a fresh
        /// BATTLE_OF_HONOR_LOAD request and redraws in CallOver.
        /// </summary>
        public void OnMainPanel(GameObject go)
        {
            OnClickTab(go);
            SocketNetCommand netCommandData = new SocketNetCommand(NetProtocol.BATTLE_OF_HONOR_LOAD, CallOver);
            SocketManager.GetInstance().Send(netCommandData);
        }

        /// <summary>
        /// Handles the main-tab response. When "begin" is false, it shows the rank and sign-up
        /// view. When "begin" is true, it shows the betting list. The reward and schedule blocks
        /// are stored first, so OnReward and OnRule work in either state.
        /// </summary>
        private void CallOver(JsonValue json)
        {
            EmptyPart.SetActive(false);
            rewardJson = json.Get("worldPvpRewardInfo");
            ruleTimeJson = json.Get("worldPvpTimeInfo");
            if (!json.Get("begin").GetBoolean())
            {
                //显示选手排名部分
                SignUpPart.SetActive(true);
                BattlePart.SetActive(false);
                MyRecordPart.SetActive(false);
                LeftBtn.SetActive(false);
                RightBtn.SetActive(false);

                //按照排名顺序绘制前三名以及需要显示的数据
                if (!json.Get("rankInfo").IsNull())
                {
                    // Entry i goes to items[i], so the server order decides which slot shows
                    // first, second and third.
                    JsonValue RankInfoJson = json.Get("rankInfo");
                    for (int i = 0; i < RankInfoJson.GetLength(); i++)
                    {
                        items[i].Init(RankInfoJson.Get(i));
                    }
                }

                // A null "signUp" leaves both buttons as they were. Otherwise, false shows the
                // sign-up button and true shows the already-signed-up button.
                if (!json.Get("signUp").IsNull())
                {
                    if (!json.Get("signUp").GetBoolean())
                    {
                        //报名按钮
                        SignUpBtn.SetActive(true);
                        UpdatePropBtn.SetActive(false);
                    }
                    else
                    {
                        SignUpBtn.SetActive(false);
                        UpdatePropBtn.SetActive(true);
                    }
                }

                // 判断提示信息是即将开启还是倒计时
                beginTime = json.Get("beginTime").GetLong();
                // Once the start time has passed, the sign-up label switches to the not-open text,
                // and the method returns without starting the sign-up countdown.
                if (beginTime - GameManager.GetInstance().GetCurrentTime() <= 0)
                {
                    SignUpLab.text = LanguageManager.GetInstance().GetText("battle_of_honor_not_open");
                    return;
                }
                InitTimeTick(true);
            }
            else
            {
                //获取竞猜时间与下次开启时间
                if (!json.Get("beginBetTime").IsNull())
                {
                    beginBetTime = json.Get("beginBetTime").GetLong();
                }
                if (!json.Get("endBetTime").IsNull())
                {
                    endBetTime = json.Get("endBetTime").GetLong();
                }
                if (!json.Get("nextStartTime").IsNull())
                {
                    nextStartTime = json.Get("nextStartTime").GetLong();
                }

                // The bet countdown only runs while the next start lies in the future. Otherwise
                // the label shows a fixed state text with no value.
                if (nextStartTime - GameManager.GetInstance().GetCurrentTime() > 0)
                {
                    InitTimeTick(false);
                }
                else
                {
                    betCountDownTime.text = LanguageManager.GetInstance().GetText("activity_state_2");
                    betCountDownTimeVal.text = string.Empty;
                }

                //显示竞猜列表部分
                curentWorldPvpType = 16;
                if (!json.Get("betInfo").IsNull())
                {
                    betInfoJson_ = json.Get("betInfo");
                    SignUpPart.SetActive(false);
                    BattlePart.SetActive(true);
                    MyRecordPart.SetActive(false);
                    betInfoList.Clear();
                    for (int i = 0; i < betInfoJson_.GetLength(); i++)
                    {
                        BetInfo info = new BetInfo();
                        info.Load(betInfoJson_.Get(i));
                        betInfoList.Add(info);
                        // The list opens on the smallest round type present, which is the latest
                        // round. Example: entries of type 8, 8, 4 and 4 leave curentWorldPvpType
                        // at 4. With no entries it stays at 16.
                        if (info.GetWorldPvpType() < curentWorldPvpType)
                        {
                            curentWorldPvpType = info.GetWorldPvpType();
                        }
                    }

                    IsLastSession_ = false;
                    ShowBetBattlePart();
                }
            }
        }

        /// <summary>
        /// Callback given to each BattleOfHonorItem. It writes the item's betInfo_ back into
        /// betInfoList at the item's index_, so switching rounds redraws items from the updated
        /// data.
        /// </summary>
        public void RefreshBetInfo(GameObject go)
        {
            BattleOfHonorItem controller = BaseBehavior.GetControllerObj<BattleOfHonorItem>(go);
            betInfoList[controller.index_] = controller.betInfo_;
        }

        /// <summary>
        /// Round shown in the betting list: 8, 4, 2 or 1, as mapped by SetBattlePartTitle (8 is
        /// "16Into8", 1 is "2Into1"). The value 16 appears only as the starting value before
        /// entries are scanned.
        /// </summary>
        private int curentWorldPvpType = 16;

        /// <summary>
        /// Sets the arrows for the round, then deletes the grid's children. It rebuilds one item
        /// per betInfoList entry whose type equals curentWorldPvpType.
        /// </summary>
        private void ShowBetBattlePart()
        {
            // Round 8 is the earliest, so only the right arrow shows. Round 1 is the last, so only
            // the left arrow shows. Any other value, including 16, shows both arrows.
            if (curentWorldPvpType == 8)
            {
                LeftBtn.SetActive(false);
                RightBtn.SetActive(true);
            }
            else if (curentWorldPvpType == 1)
            {
                LeftBtn.SetActive(true);
                RightBtn.SetActive(false);
            }
            else
            {
                LeftBtn.SetActive(true);
                RightBtn.SetActive(true); 
            }

            SetBattlePartTitle();
            BJUtility.PurgeChildren(battlePartGrid.gameObject, true);

            itemList.Clear();
            for (int i = 0; i < betInfoList.Count; i++)
            {
                if (betInfoList[i].GetWorldPvpType() == curentWorldPvpType)
                {
                    // The list index i and RefreshBetInfo are handed to the item, so the item can
                    // report its changes back into betInfoList.
                    BattleOfHonorItem controller = BattleOfHonorItem.Create(battleOfHonorItemPrefab, battlePartGrid.gameObject, betInfoList[i], i, RefreshBetInfo, IsLastSession_, GetBetCost(betInfoList[i].GetWorldPvpType()));
                    // Betting closes outside the window from beginBetTime to endBetTime. Example:
                    // with beginBetTime 1000, endBetTime 2000 and now 2500, the button is closed.
                    if (endBetTime < GameManager.GetInstance().GetCurrentTime() || GameManager.GetInstance().GetCurrentTime() < beginBetTime)
                    {
                        controller.SetBetBtnClose();
                    }
                    itemList.Add(controller);
                }
            }

            battlePartGrid.repositionNow = true;
            battleScrollView.ResetPosition();
            // A grid with at most one child counts as empty and shows the empty notice.
            if (battlePartGrid.transform.childCount <= 1)
            {
                EmptyPart.SetActive(true);
            }
            else
            {
                EmptyPart.SetActive(false);
            } 
        }

        /// <summary>
        /// Steps back to an earlier round: 1 to 2, 2 to 4, 4 to 8. At 8 it returns without
        /// redrawing. Any other value redraws the same round.
        /// </summary>
        private void OnLeft(GameObject go)
        {
            switch (curentWorldPvpType)
            {
                case 8: return;
                case 4:
                    curentWorldPvpType = 8;
                    break;
                case 2:
                    curentWorldPvpType = 4;
                    break;
                case 1:
                    curentWorldPvpType = 2;
                    break;
            }
            ShowBetBattlePart();
        }

        /// <summary>
        /// Steps forward to a later round: 8 to 4, 4 to 2, 2 to 1. At 1 it returns without
        /// redrawing.
        /// </summary>
        private void OnRight(GameObject go)
        {
            switch(curentWorldPvpType)
            {
                case 1: return;
                case 2:
                    curentWorldPvpType = 1;
                    break;
                case 4:
                    curentWorldPvpType = 2;
                    break;
                case 8:
                    curentWorldPvpType = 4;
                    break;
            }
            ShowBetBattlePart();
        }

        /// <summary>
        /// A value outside 1, 2, 4 and 8 leaves the previous title text unchanged.
        /// </summary>
        private void SetBattlePartTitle()
        {
            switch (curentWorldPvpType)
            {
                case 1:
                    battlePartTitle.text = LanguageManager.GetInstance().GetText("2Into1");
                    break;
                case 2:
                    battlePartTitle.text = LanguageManager.GetInstance().GetText("4Into2");
                    break;
                case 4:
                    battlePartTitle.text = LanguageManager.GetInstance().GetText("8Into4");
                    break;
                case 8:
                    battlePartTitle.text = LanguageManager.GetInstance().GetText("16Into8");
                    break;
            }
        }

        /// <summary>
        /// Requests the player's battle records with lastLogTime 0.
        /// </summary>
        public void OnMyBattles(GameObject go)
        {
            OnClickTab(go);
            SocketNetCommand netCommandData = new SocketNetCommand(NetProtocol.BATTLE_OF_HONOR_MY_BATTLES, LoadOver);
            netCommandData.AddField("lastLogTime", 0);
            SocketManager.GetInstance().Send(netCommandData);
        }

        /// <summary>
        /// Shows only the record view and hides the round arrows. If "logs" is null, the grid is
        /// not cleared and keeps its earlier rows, which the empty check below then counts.
        /// </summary>
        private void LoadOver(JsonValue json)
        {
            SignUpPart.SetActive(false);
            BattlePart.SetActive(false);
            MyRecordPart.SetActive(true);
            EmptyPart.SetActive(false);
            LeftBtn.SetActive(false);
            RightBtn.SetActive(false);

            if (!json.Get("logs").IsNull())
            {
                JsonValue logs = json.Get("logs");
                BJUtility.PurgeChildren(recordPartGrid.gameObject, true);

                // Rows are created from the last log entry to the first, so the grid shows the
                // entries in reverse of the server order.
                for (int i = logs.GetLength() - 1; i >= 0 ; i-- )
                {
                    BattleOfHonorRecordItem.Create(battleOfHonorRecordPrefab, recordPartGrid.gameObject, logs.Get(i));                   
                }

                recordPartGrid.repositionNow = true;
            }
            if (recordPartGrid.transform.childCount <= 1)
            {
                EmptyPart.SetActive(true);
            }
            else
            {
                EmptyPart.SetActive(false);
            }
        }

        public void OnLastSession(GameObject go)
        {
            OnClickTab(go);
            SocketNetCommand netCommandData = new SocketNetCommand(NetProtocol.BATTLE_OF_HONOR_LASTSESSION, LoadLastSessionOver);
            SocketManager.GetInstance().Send(netCommandData);
        }

        /// <summary>
        /// Stops any running countdown and hides the bet countdown label, because a finished
        /// session has no bet window to count.
        /// </summary>
        private void LoadLastSessionOver(JsonValue json)
        {
            SignUpPart.SetActive(false);
            BattlePart.SetActive(true);
            MyRecordPart.SetActive(false);
            EmptyPart.SetActive(false);
            betCountDownTime.gameObject.SetActive(false);
            if (mTimer != null)
            {
                mTimer.StopTimer();
            }

            if (!json.Get("betInfo").IsNull())
            {
                betInfoJson_ = json.Get("betInfo");
                SignUpPart.SetActive(false);
                BattlePart.SetActive(true);
                MyRecordPart.SetActive(false);
                betInfoList.Clear();
                for (int i = 0; i < betInfoJson_.GetLength(); i++)
                {
                    BetInfo info = new BetInfo();
                    info.Load(betInfoJson_.Get(i));
                    betInfoList.Add(info);
                    // Assigned on each pass, so any non-empty list opens on round 1, the final. An
                    // empty list keeps the previous round value.
                    curentWorldPvpType = 1;
                }

                IsLastSession_ = true;
                ShowBetBattlePart();
            }
        }

        /// <summary>
        /// Checks run in this order: start time passed (silently ignored), player level below the
        /// configured limit, coin below the configured cost. Only then is the request sent.
        /// beginTime is set only when the server reports the event as not begun.
        /// </summary>
        public void OnSignUp(GameObject go)
        {
            if (beginTime - GameManager.GetInstance().GetCurrentTime() <= 0) return;
            if (HeroManager.GetInstance().GetLevel() < GlobalConfig.GetInstance().worldPvpSignUpLevelLimit)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("no_enough_player_level"), true);
                return;
            }
            if (KnapsackManager.GetInstance().GetCoin() < GlobalConfig.GetInstance().worldPvpSignUpCoinCost)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("no_enough_coin"), true);
                return;
            }
            SocketNetCommand netCommandData = new SocketNetCommand(NetProtocol.BATTLE_OF_HONOR_SIGN_UP, OnSignUpOver);
            SocketManager.GetInstance().Send(netCommandData);
        }

        /// <summary>
        /// Applies the currency change carried by the response and refreshes the coin display. It
        /// then swaps to the signed-up button.
        /// </summary>
        private void OnSignUpOver(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true);
            RefreshCurrencyUI();
            SignUpBtn.SetActive(false);
            UpdatePropBtn.SetActive(true);
        }


        /// <summary>
        /// The rule text template receives six formatted times in this order: beginTime,
        /// qualifierTime, 16Into8Time, 8Into4Time, 4Into2Time, 2Into1Time, as {0} to {5}. They come
        /// from ruleTimeJson, which the last main-tab load stored.
        /// </summary>
        public void OnRule(GameObject go)
        {
            string title = LanguageManager.GetInstance().GetText("battle_of_honor_rule_title");
            Debug.Log(LanguageManager.GetInstance().GetText("battle_of_honor_rule_content"));
            string content = string.Format(
                LanguageManager.GetInstance().GetText("battle_of_honor_rule_content"),
                FormatTime(ruleTimeJson.Get("beginTime").GetLong()),
                FormatTime(ruleTimeJson.Get("qualifierTime").GetLong()),
                FormatTime(ruleTimeJson.Get("16Into8Time").GetLong()),
                FormatTime(ruleTimeJson.Get("8Into4Time").GetLong()),
                FormatTime(ruleTimeJson.Get("4Into2Time").GetLong()),
                FormatTime(ruleTimeJson.Get("2Into1Time").GetLong())
                );
            
            ArenaExplainController.Create(title, content);
        }

        /// <summary>
        /// Converts the stored long timestamp to a date through BJUtility and prints it as
        /// year-month-day and 24-hour time.
        /// </summary>
        private string FormatTime(long time)
        {
            string strValue = string.Empty;
            strValue = BJUtility.ConvertLongDateTime(time).ToString("yyyy-MM-dd HH:mm:ss");
            return strValue;
        }

        /// <summary>
        /// Opens the reward popup and hands it the reward block from the last main-tab load.
        /// </summary>
        public void OnReward(GameObject go)
        {
            //弹出的背景底板
            BattleOfHonorAwardController controller = BattleOfHonorAwardController.Create();
            //修改底板中内容
            controller.LoadRewardJson(rewardJson);
        }

        public void OnUpdateProp(GameObject go)
        {
        }

        /// <summary>
        /// Resets the previously highlighted tab to the normal sprite, then highlights the clicked
        /// one by matching its object name. A name that matches no tab leaves none highlighted and
        /// currentTab unchanged.
        /// </summary>
        private void OnClickTab(GameObject go)
        {
            NGUIUtility.SetSprite("common_xintab2a", currentTab.transform);
            if (go.name == "MainPanel")
            {
                NGUIUtility.SetSprite("common_xintab2", mainPanelSpr.transform);
                currentTab = mainPanelSpr;
            }
            else if (go.name == "MyBattles")
            {
                NGUIUtility.SetSprite("common_xintab2", myBattleSpr.transform);
                currentTab = myBattleSpr;
            }
            else if (go.name == "LastSession")
            {
                NGUIUtility.SetSprite("common_xintab2", lastSessionSpr.transform);
                currentTab = lastSessionSpr;
            }
        }

        /// <summary>
        /// Creates the Timer once with TimeTick and reuses it afterwards. The flag picks which tick
        /// method StartTimer runs; only the bet mode also shows the bet countdown label.
        /// </summary>
        private void InitTimeTick(bool IsSignUp = false)
        {
            if (mTimer == null)
            {
                mTimer = Timer.Create(mBehavior.gameObject, TimeTick, 0f, 1.0f);
            }
            if (IsSignUp)
            {
                mTimer.StartTimer(mBehavior.gameObject, SignUpTimeTick);
            }
            else
            {
                mTimer.StartTimer(mBehavior.gameObject, TimeTick);
                betCountDownTime.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Chooses a phase each tick: before betting opens (0), betting open (1), or waiting for
        /// the next start (2). Example: with now 1000, beginBetTime 900, endBetTime 1300 and
        /// nextStartTime 5000, the phase is 1 and 300 is left. If no phase applies, the last value
        /// just counts down by one.
        /// </summary>
        private void TimeTick(float time)
        {
            if (beginBetTime - GameManager.GetInstance().GetCurrentTime() > 0)
            {
                if (signUpState != 0)
                {
                    // A phase change reloads the main tab so the list and buttons match the new
                    // phase. Entering phase 0 from the initial state does not reload.
                    this.OnMainPanel(mainPanelBtn);
                    signUpState = 0;
                }
                betCountDownTime.text = LanguageManager.GetInstance().GetText("bet_begin_conut_down_time");
                betLeftTime = beginBetTime - GameManager.GetInstance().GetCurrentTime();
            }
            else if (endBetTime - GameManager.GetInstance().GetCurrentTime() > 0)
            {
                if (signUpState != 1)
                {
                    this.OnMainPanel(mainPanelBtn);
                    signUpState = 1;
                }
                betCountDownTime.text = LanguageManager.GetInstance().GetText("bet_count_down_time");
                betLeftTime = endBetTime - GameManager.GetInstance().GetCurrentTime();
            }
            else if (nextStartTime - GameManager.GetInstance().GetCurrentTime() >= 0)
            {
                if (signUpState != 2)
                {
                    this.OnMainPanel(mainPanelBtn);
                    signUpState = 2;
                }
                betCountDownTime.text = LanguageManager.GetInstance().GetText("battle_of_honor_next_start");
                betLeftTime = nextStartTime - GameManager.GetInstance().GetCurrentTime();
            }
            else
            {
                betLeftTime--;
            }

            if (betLeftTime < 0)
            {
                betLeftTime = 0;
            }

            betCountDownTimeVal.text = Timer.GetFormatTime(betLeftTime);
            // At zero the timer stops, the label hides and the main tab reloads to pick up the
            // server's new state.
            if (betLeftTime < 1)
            {
                mTimer.StopTimer();
                betCountDownTime.gameObject.SetActive(false);
                this.OnMainPanel(mainPanelBtn);
            }
        }

        /// <summary>
        /// Splits the time before beginTime at beginTime minus TIME_OFFSET. Phase 0 counts down to
        /// that point. Phase 1 counts down to beginTime itself and hides the sign-up button.
        /// Example: beginTime 10000 and now 9500 give 10000 - 600 - 9500 = -100, so the phase is 1
        /// with 500 left.
        /// </summary>
        private void SignUpTimeTick(float time)
        {
            if (beginTime - TIME_OFFSET - GameManager.GetInstance().GetCurrentTime() > 0)
            {
                if (betState != 0)
                {
                    this.OnMainPanel(mainPanelBtn);
                    betState = 0;
                }
                signUpCountDownTime.text = LanguageManager.GetInstance().GetText("sign_up_count_down_time");
                signUpLeftTime = beginTime - TIME_OFFSET - GameManager.GetInstance().GetCurrentTime();
            }
            else if (beginTime - GameManager.GetInstance().GetCurrentTime() >= 0)
            {
                if (betState != 1)
                {
                    this.OnMainPanel(mainPanelBtn);
                    betState = 1;
                }
                signUpCountDownTime.text = LanguageManager.GetInstance().GetText("battle_of_honor_count_down_time");
                signUpLeftTime = beginTime - GameManager.GetInstance().GetCurrentTime();
                SignUpBtn.SetActive(false);
            }
            else
            {
                signUpLeftTime--;
            }

            if (signUpLeftTime < 0)
            {
                signUpLeftTime = 0;
            }

            signUpCountDownTimeVal.text = Timer.GetFormatTime(signUpLeftTime);
            // When the count reaches zero, the timer stops and the main tab reloads. Unlike the
            // bet countdown, no label is hidden here.
            if (signUpLeftTime < 1)
            {
                mTimer.StopTimer();
                this.OnMainPanel(mainPanelBtn);
            }
        }

        /// <summary>
        /// Shows only the coin balance. The display is created at mCurrencyPos on the first call
        /// and refreshed in place afterwards.
        /// </summary>
        private void RefreshCurrencyUI()
        {
            List<int> currencyTypeList;
            currencyTypeList = new List<int> { (int)TYPE_CURRENCY_ID.GC_CURRENCY_COIN };//只需要金钱显示
            if (mCurrencyShowController == null)
            {
                mCurrencyShowController = CurrencyShowController.Create(mCurrencyPos, true, currencyTypeList);
            }
            else
            {
                mCurrencyShowController.Refresh(true, currencyTypeList);
            }
        }

        /// <summary>
        /// Loads the config on every call and scans its "root" rows for the first one whose type
        /// equals the given round type. That row's costInfo is a JSON string, parsed to read "num".
        /// It returns 0 when no row matches.
        /// </summary>
        private int GetBetCost(int type)
        {
            JsonValue jon = BJUtility.LoadJsonConfig(EIDOLON_AWARD_CONFIG_FILE_NAME).Get("root");
            for (int i = 0; i < jon.GetLength(); i++)
            {
                if (type == jon.Get(i).Get("type").GetInt())
                {
                    JsonValue cost = JsonUtility.ToObjectFromJS(jon.Get(i).Get("costInfo").GetString());
                    return cost.Get("num").GetInt();
                }
            }
            return 0;
        }
        #endregion
    }
}
