/*
 * Builds the list rows of an honor-battle screen from prefabs: a bet row for one attacker/defender
 * pairing, a ranking row showing a player with a hero model, a record row for a past fight, and a
 * reward row of up to three award slots. Each row type binds its widgets by name in its
 * constructor. A static Create instantiates and parents it, and Init then fills it from a BetInfo
 * or from JSON. The bet and record rows talk to the server through SocketNetCommand. A bet
 * request's reply updates the BetInfo and redraws the row, and a replay request's reply builds and
 * loads a battle replay scene.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Object = UnityEngine.Object;
using UnityEngine;


namespace Base
{
    /// <summary>
    /// Controller for one betting row; the widgets below are looked up once by name in the
    /// constructor, then shown or hidden by Init according to the BetInfo's bet and result state.
    /// </summary>
    public class BattleOfHonorItem
    {
        public LSharpBehavior mBehavior;

        private KnapsackIconView attackIcon;
        private UILabel attackName;
        private UILabel attackCombat;
        private UILabel attackCombatGray;
        private GameObject attackBetBtn;
        private UILabel attackBetBtnLab;
        private GameObject attackHasBet;
        private UILabel attackHasBetLab;
        private GameObject attackBetWin;
        private GameObject attackBetLose;
        private UILabel attackServer;
        private UITable attackTab;

        private KnapsackIconView defendIcon;
        private UILabel defendName;
        private UILabel defendCombat;
        private UILabel defendCombatGray;
        private GameObject defendBetBtn;
        private UILabel defendBetBtnLab;
        private GameObject defendHasBet;
        private UILabel defendHasBetLab;
        private GameObject defendBetWin;
        private GameObject defendBetLose;
        private UILabel defendServer;
        private UITable defendTab;

        private UILabel groupNumLab;
        private GameObject ReplayBtn;

        private GameObject BetResult;
        private UILabel BetRight;
        private UILabel BetFail;


        private int betCost_;
        public BetInfo betInfo_;
        public int index_;
        /// <summary>
        /// Side chosen by the last bet click: 1 for attacker, 0 for defender, -1 before any click;
        /// BetOver reads it to record which side was backed.
        /// </summary>
        private int IsBetAttack = -1;
        private bool IsLastSession_;

        /// <summary>
        /// Invoked with this row's GameObject after a bet reply arrives, before the row redraws
        /// itself.
        /// </summary>
        private SystemDelegate.GoDelegate CallBack_;

        /// <summary>
        /// Binds every widget by the names used in the prefab, such as "BetRigth" for the right-bet
        /// label, and wires the two bet buttons and the replay button to their handlers.
        /// </summary>
        public BattleOfHonorItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            attackIcon = mBehavior.GetCtrl("AttackIcon").GetComponent<KnapsackIconView>();
            attackName = mBehavior.GetLabel("AttackName");
            attackCombat = mBehavior.GetLabel("AttackBattleCombat");
            attackCombatGray = mBehavior.GetLabel("AttackBattleCombatGray");
            attackBetBtn = mBehavior.GetCtrl("AttackBetBtn");
            attackBetBtnLab = mBehavior.GetLabel("AttackBetBtnLab");
            attackHasBet = mBehavior.GetCtrl("AttackHasBet");
            attackHasBetLab = mBehavior.GetLabel("AttackHasBetLab");
            attackServer = mBehavior.GetLabel("AttackServer");
            attackTab = mBehavior.GetTabel("AttackTab");

            defendIcon = mBehavior.GetCtrl("DefendIcon").GetComponent<KnapsackIconView>();
            defendName = mBehavior.GetLabel("DefendName");
            defendCombat = mBehavior.GetLabel("DefendBattleCombat");
            defendCombatGray = mBehavior.GetLabel("DefendBattleCombatGray");
            defendBetBtn = mBehavior.GetCtrl("DefendBetBtn");
            defendBetBtnLab = mBehavior.GetLabel("DefendBetBtnLab");
            defendHasBet = mBehavior.GetCtrl("DefendHasBet");
            defendHasBetLab = mBehavior.GetLabel("DefendHasBetLab");
            defendServer = mBehavior.GetLabel("DefendServer");
            defendTab = mBehavior.GetTabel("DefendTab");

            groupNumLab = mBehavior.GetLabel("GroupNumLab");

            ReplayBtn = mBehavior.GetCtrl("RePlayBtn");

            BetResult = mBehavior.GetCtrl("BetResult");
            BetRight = mBehavior.GetLabel("BetRigth");
            BetFail = mBehavior.GetLabel("BetFail");

            attackBetLose = mBehavior.GetCtrl("AttackBetLose");
            attackBetWin = mBehavior.GetCtrl("AttackBetWin");
            defendBetLose = mBehavior.GetCtrl("DefendBetLose");
            defendBetWin = mBehavior.GetCtrl("DefendBetWin");

            UIEventListener.Get(attackBetBtn).onClick = OnBetAttack;
            UIEventListener.Get(defendBetBtn).onClick = OnBetDefend;
            UIEventListener.Get(ReplayBtn).onClick = OnReplay;
        }

        /// <summary>
        /// Instantiates the prefab, parents it under parent, activates it and fetches the
        /// BattleOfHonorItem controller bound to the new object through
        /// BaseBehavior.GetControllerObj, then fills it through Init.
        /// </summary>
        public static BattleOfHonorItem Create(GameObject prefab, GameObject parent, BetInfo betInfo, int index, SystemDelegate.GoDelegate CallBack, bool IsLastSession, int betCost)
        {
            GameObject go = Object.Instantiate(prefab);
            NGUIUtility.SetParent(go, parent);
            go.SetActive(true);

            BattleOfHonorItem battleOfHonorItem = BaseBehavior.GetControllerObj<BattleOfHonorItem>(go);
            battleOfHonorItem.Init(betInfo, index, CallBack, IsLastSession, betCost);

            return battleOfHonorItem;
        }

        /// <summary>
        /// Stores its arguments so BetOver can call Init again with the same values, then draws
        /// both sides and picks a display state. With a bet placed, the backed side's "has bet"
        /// mark shows, and the backed side's isWin decides the rest. A value of -1 means not
        /// fought; 1 or 0 decides which side gets win/lose marks, grey combat label and grey icon,
        /// plus the right/fail banner and replay. Without a bet, a known attack result marks winner
        /// and loser with replay, and an unknown one shows both bet buttons.
        /// </summary>
        public void Init(BetInfo betInfo, int index, SystemDelegate.GoDelegate CallBack, bool IsLastSession, int betCost)
        {
            betInfo_ = betInfo;
            index_ = index;
            CallBack_ = CallBack;
            IsLastSession_ = IsLastSession;
            betCost_ = betCost;
            // group_num is a format string whose {0} receives the group number.
            groupNumLab.text = string.Format(LanguageManager.GetInstance().GetText("group_num"), betInfo.GetGroupNum());

            // attack data
            attackIcon.Refresh(betInfo.GetAttackIcon(), 0, true);
            attackName.text = betInfo.GetAttackName();
            // Server labels are "S" followed by the area id, so area 12 shows "S12".
            attackServer.text = "S" + betInfo.GetAttackAreaId();
            // Asks the table to lay out its children again now that the name and server text have
            // changed.
            attackTab.repositionNow = true;
            attackCombat.text = string.Format(LanguageManager.GetInstance().GetText("fight_value"), betInfo.GetAttackBattleCombat());
            // The grey copy gets the same text and is switched on below only when this side lost.
            attackCombatGray.text = string.Format(LanguageManager.GetInstance().GetText("fight_value"), betInfo.GetAttackBattleCombat());

            // defend data
            defendIcon.Refresh(betInfo.GetDefendIcon(), 0, true);
            defendName.text = betInfo.GetDefendName();
            defendServer.text = "S" + betInfo.GetDefendAreaId();
            defendTab.repositionNow = true;
            defendCombat.text = string.Format(LanguageManager.GetInstance().GetText("fight_value"), betInfo.GetDefendBattleCombat());
            defendCombatGray.text = string.Format(LanguageManager.GetInstance().GetText("fight_value"), betInfo.GetDefendBattleCombat());

            BetRight.text = LanguageManager.GetInstance().GetText("bet_right");
            BetFail.text = LanguageManager.GetInstance().GetText("bet_fail");

            // GetAttackBetWin and GetDefendBetWin tell which side this player backed; if a bet is
            // recorded but neither flag is set, none of the widgets below change.
            if (betInfo.GetHasBet())
            {
                // 已经投注了
                if (betInfo.GetAttackBetWin())
                {
                    // 押注攻方
                    attackBetBtn.SetActive(false);
                    attackHasBet.SetActive(true);
                    defendBetBtn.SetActive(false);
                    defendHasBet.SetActive(false);

                    // -1 comes from IsAttackWin when attackJson has no isWin field; this hides
                    // every result widget and the replay button and shows only the has_bet text.
                    if (betInfo.IsAttackWin() == -1)
                    {
                        // 战斗未进行
                        attackHasBetLab.gameObject.SetActive(true);

                        attackBetLose.SetActive(false);
                        attackBetWin.SetActive(false);
                        defendBetLose.SetActive(false);
                        defendBetWin.SetActive(false);
                        attackCombatGray.gameObject.SetActive(false);
                        defendCombatGray.gameObject.SetActive(false);

                        BetResult.SetActive(false);

                        attackHasBetLab.text = LanguageManager.GetInstance().GetText("has_bet");

                        ReplayBtn.SetActive(false);
                    }
                    else if (betInfo.IsAttackWin() == 1)
                    {
                        // 攻方胜利
                        attackHasBetLab.gameObject.SetActive(false);

                        attackBetLose.SetActive(false);
                        attackBetWin.SetActive(true);
                        defendBetLose.SetActive(true);
                        defendBetWin.SetActive(false);
                        attackCombatGray.gameObject.SetActive(false);
                        defendCombatGray.gameObject.SetActive(true);
                        // Switches the defender icon to the grey atlas under the icon's numeric
                        // name, then refreshes the icon with the same icon id.
                        NGUIUtility.SetAtlas("player_icons_gray_atlas", defendIcon.transform, betInfo.GetDefendIcon().ToString());
                        defendIcon.Refresh(betInfo.GetDefendIcon(), 0, true);

                        // Backing the attacker when the attacker won (isWin 1) shows the bet_right
                        // text; the next branch, isWin 0, shows bet_fail instead.
                        BetResult.SetActive(true);
                        BetRight.gameObject.SetActive(true);
                        BetFail.gameObject.SetActive(false);

                        ReplayBtn.SetActive(true);
                    }
                    else if (betInfo.IsAttackWin() == 0)
                    {
                        // 守方胜利
                        attackHasBetLab.gameObject.SetActive(false);

                        attackBetLose.SetActive(true);
                        attackBetWin.SetActive(false);
                        defendBetLose.SetActive(false);
                        defendBetWin.SetActive(true);
                        attackCombatGray.gameObject.SetActive(true);
                        defendCombatGray.gameObject.SetActive(false);
                        NGUIUtility.SetAtlas("player_icons_gray_atlas", attackIcon.transform, betInfo.GetAttackIcon().ToString());
                        attackIcon.Refresh(betInfo.GetAttackIcon(), 0, true);

                        BetResult.SetActive(true);
                        BetRight.gameObject.SetActive(false);
                        BetFail.gameObject.SetActive(true);

                        ReplayBtn.SetActive(true);
                    }
                }
                else if (betInfo.GetDefendBetWin())
                {
                    // 押注了守方
                    attackBetBtn.SetActive(false);
                    attackHasBet.SetActive(false);
                    defendBetBtn.SetActive(false);
                    defendHasBet.SetActive(true);

                    // For a defender bet the result is read from the defender's own isWin, so 1
                    // here means the defender won and the bet was right, the mirror of the attack
                    // branch.
                    if (betInfo.IsDefendWin() == -1)
                    {
                        // 战斗未进行
                        defendHasBetLab.gameObject.SetActive(true);

                        attackBetLose.SetActive(false);
                        attackBetWin.SetActive(false);
                        defendBetLose.SetActive(false);
                        defendBetWin.SetActive(false);
                        attackCombatGray.gameObject.SetActive(false);
                        defendCombatGray.gameObject.SetActive(false);

                        BetResult.SetActive(false);

                        ReplayBtn.SetActive(false);

                        defendHasBetLab.text = LanguageManager.GetInstance().GetText("has_bet");
                    }
                    else if (betInfo.IsDefendWin() == 1)
                    {
                        // 守方胜利
                        defendHasBetLab.gameObject.SetActive(false);

                        attackBetLose.SetActive(true);
                        attackBetWin.SetActive(false);
                        defendBetLose.SetActive(false);
                        defendBetWin.SetActive(true);
                        attackCombatGray.gameObject.SetActive(true);
                        defendCombatGray.gameObject.SetActive(false);
                        NGUIUtility.SetAtlas("player_icons_gray_atlas", attackIcon.transform, betInfo.GetAttackIcon().ToString());
                        attackIcon.Refresh(betInfo.GetAttackIcon(), true);

                        BetResult.SetActive(true);
                        BetRight.gameObject.SetActive(true);
                        BetFail.gameObject.SetActive(false);

                        ReplayBtn.SetActive(true);
                    }
                    else if (betInfo.IsDefendWin() == 0)
                    {
                        // 攻方胜利
                        defendHasBetLab.gameObject.SetActive(false);

                        attackBetLose.SetActive(false);
                        attackBetWin.SetActive(true);
                        defendBetLose.SetActive(true);
                        defendBetWin.SetActive(false);
                        attackCombatGray.gameObject.SetActive(false);
                        defendCombatGray.gameObject.SetActive(true);
                        NGUIUtility.SetAtlas("player_icons_gray_atlas", defendIcon.transform, betInfo.GetDefendIcon().ToString());
                        defendIcon.Refresh(betInfo.GetDefendIcon(), true);

                        BetResult.SetActive(true);
                        BetRight.gameObject.SetActive(false);
                        BetFail.gameObject.SetActive(true);

                        ReplayBtn.SetActive(true);
                    }
                }
            }
            else
            {
                // Without a bet the right/fail banner stays hidden whatever the result.
                BetResult.SetActive(false);
                // 未投注的情况下 
                if (IsLastSession)
                {
                    // For the last session the bet buttons and "has bet" marks are hidden and
                    // replay is offered; the result checks below still run afterwards.
                    attackBetBtn.SetActive(false);
                    attackHasBet.SetActive(false);
                    defendBetBtn.SetActive(false);
                    defendHasBet.SetActive(false);
                    ReplayBtn.SetActive(true);
                }

                // Here the attacker's isWin alone decides: 1 marks the attacker as winner and
                // greys the defender, 0 does the reverse, and -1 (no result yet) opens betting on
                // both sides.
                if (betInfo.IsAttackWin() == 1)
                {
                    attackBetLose.SetActive(false);
                    attackBetWin.SetActive(true);
                    defendBetLose.SetActive(true);
                    defendBetWin.SetActive(false);
                    attackCombatGray.gameObject.SetActive(false);
                    defendCombatGray.gameObject.SetActive(true);
                    NGUIUtility.SetAtlas("player_icons_gray_atlas", defendIcon.transform, betInfo.GetDefendIcon().ToString());
                    defendIcon.Refresh(betInfo.GetDefendIcon(), 0, true);

                    ReplayBtn.SetActive(true);
                }
                else if (betInfo.IsAttackWin() == 0)
                {
                    // 守方胜利
                    attackBetLose.SetActive(true);
                    attackBetWin.SetActive(false);
                    defendBetLose.SetActive(false);
                    defendBetWin.SetActive(true);
                    attackCombatGray.gameObject.SetActive(true);
                    defendCombatGray.gameObject.SetActive(false);
                    NGUIUtility.SetAtlas("player_icons_gray_atlas", attackIcon.transform, betInfo.GetAttackIcon().ToString());
                    attackIcon.Refresh(betInfo.GetAttackIcon(), 0, true);

                    ReplayBtn.SetActive(true);
                }
                else
                {
                    // Both buttons get the same bet_btn text; the bet cost is checked only when a
                    // button is clicked.
                    attackBetBtnLab.text = LanguageManager.GetInstance().GetText("bet_btn");
                    defendBetBtnLab.text = LanguageManager.GetInstance().GetText("bet_btn");

                    attackBetBtn.SetActive(true);
                    attackHasBet.SetActive(false);
                    defendBetBtn.SetActive(true);
                    defendHasBet.SetActive(false);

                    ReplayBtn.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Click handlers store the chosen side before sending, since the reply handler BetOver
        /// receives only the server JSON and reads IsBetAttack to know which side was backed.
        /// </summary>
        private void OnBetAttack(GameObject go)
        {
            IsBetAttack = 1;
            OnBet(betInfo_.GetWorldPvpType(), betInfo_.GetAttackGpId());
        }

        private void OnBetDefend(GameObject go)
        {
            IsBetAttack = 0;
            OnBet(betInfo_.GetWorldPvpType(), betInfo_.GetDefendGpId());
        }

        /// <summary>
        /// Checks the coin balance against betCost_ first: with 90 coins and a cost of 100 it shows
        /// the no_enough_coin tip and sends nothing. Otherwise it sends the round's winner count
        /// from GetWorldPvpType, for example 8 for "16Into8", and the gp id of the chosen side,
        /// with BetOver as reply handler.
        /// </summary>
        private void OnBet(int worldPvpCount, string betGpId)
        {
            if (KnapsackManager.GetInstance().GetCoin() < betCost_)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("no_enough_coin"), true);
                return;
            }

            SocketNetCommand sendMsg = new SocketNetCommand(NetProtocol.BATTLE_OF_HONOR_BET, BetOver);
            sendMsg.AddField("worldPvpCount", worldPvpCount);
            sendMsg.AddField("betGpId", betGpId);
            SocketManager.GetInstance().Send(sendMsg);
        }

        /// <summary>
        /// Applies the currency changes in the reply through RewardManager, marks the BetInfo as
        /// bet with the side flag taken from IsBetAttack, notifies the owner through the callback,
        /// and finally runs Init again with the stored arguments so the row switches to its "has
        /// bet" state.
        /// </summary>
        private void BetOver(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            betInfo_.SetHasBet(true);
            betInfo_.SetAttackBetWin(IsBetAttack == 1 ? true : false);
            betInfo_.SetDefendBetWin(IsBetAttack == 0 ? true : false);
            if (CallBack_ != null)
            {
                CallBack_.Invoke(mBehavior.gameObject);
            }
            Init(betInfo_, index_, CallBack_, IsLastSession_, betCost_);
        }

        /// <summary>
        /// Asks the server for the stored battle of this pairing by its logId; CallBattleOver
        /// handles the reply.
        /// </summary>
        private void OnReplay(GameObject go)
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.BATTLE_OF_HONOR_CALL_BATTLE, CallBattleOver);
            command.AddField("logId", betInfo_.GetLogId());
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// Marks the returned battle parameters as a replay with isVideo 1 and passes the
        /// attacker's isWin as win flag to PlayerBattlePlaySceneHandler.Wrap. It then creates a
        /// battleOfHonor player scene that returns to the store-content UI and to the current
        /// scene, and loads it.
        /// </summary>
        private void CallBattleOver(JsonValue json)
        {
            JsonValue jsonn = json.Get("battleParam");
            jsonn.Add("isVideo", 1);
            int winFlag = betInfo_.IsAttackWin();
            PlayerBattlePlaySceneHandler.Wrap(jsonn, winFlag);

            TBBattleType battleType = TBBattleType.battleOfHonor;
            string sceneName = BattleSceneFactory.GetSceneName(battleType, jsonn);
            BattlePlayerScene newScene = new BattlePlayerScene(jsonn, sceneName);
            newScene.Init();
            newScene.SetBackUIState(SceneBackUIState.storeContent);
            newScene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            HTSceneManager.GetInstance().LoadScene(newScene);
        }

        /// <summary>
        /// Hides only the two bet buttons; a later Init can show them again.
        /// </summary>
        public void SetBetBtnClose()
        {
            attackBetBtn.SetActive(false);
            defendBetBtn.SetActive(false);
        }
    }

    /// <summary>
    /// Row for one ranked player: Init fills server, name and combat power and loads the player's
    /// hero model under ModelPoint.
    /// </summary>
    public class BattleOfHonorRankItem
    {
        public LSharpBehavior mBehavior;

        private UILabel ServerLab;
        private UILabel NameLab;
        private UILabel BattleCombat;
        private UILabel BattleCombatVal;
        private GameObject ModelPoint;

        public BattleOfHonorRankItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            ServerLab = mBehavior.GetLabel("Server");
            NameLab = mBehavior.GetLabel("Name");
            BattleCombat = mBehavior.GetLabel("BattleCombat");
            BattleCombatVal = mBehavior.GetLabel("BattleCombatVal");
            ModelPoint = mBehavior.GetCtrl("ModelPoint");
        }

        public void Init(JsonValue Json)
        {
            // A null JSON leaves the row as it was.
            if (!Json.IsNull())
            {
                // areaId is read as a string, so the label is "S" plus the text as sent.
                ServerLab.text = "S" + Json.Get("areaId").GetString();
                NameLab.text = Json.Get("name").GetString();
                BattleCombat.text = LanguageManager.GetInstance().GetText("arena_main_combatpower");
                BattleCombatVal.text = Json.Get("battleCombat").GetString();

                // Collects the equipmentIds array into a list that is passed to LoadHero together
                // with the hero id.
                List<int> equips = new List<int>();
                var jsonEquips = Json.Get("equipmentIds");
                for (int i = 0; i < jsonEquips.GetLength(); i++)
                {
                    equips.Add(jsonEquips.Get(i).GetInt());
                }

                // The model is loaded only while ModelPoint has no child, so calling Init again
                // adds no second model and keeps the one already there.
                if (ModelPoint.transform.childCount <= 0)
                {
                    GameObject goModel = CharactorFactory.GetInstance().LoadHero(Json.Get("heroId").GetInt(), equips, ModelPoint).gameObject;
                    // Moves the children of ModelPoint, including the new model, to layer 8 and
                    // turns the point 180 degrees around Y.
                    NGUITools.SetChildLayer(ModelPoint.transform, 8);
                    ModelPoint.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                }
            }
        }
    }

    /// <summary>
    /// Row for one past honor-battle fight: result, enemy info and a replay button; json_ keeps the
    /// record so the type label and the replay can read it later.
    /// </summary>
    public class BattleOfHonorRecordItem
    {
        public LSharpBehavior mBehavior;
        private JsonValue json_;

        private UILabel worldPvpTypeLab;
        private GameObject resultWin;
        private GameObject resultLose;

        private KnapsackIconView icon;
        private UILabel name;
        private UILabel battleCombat;
        private UILabel server;

        private GameObject playRecoedBtn;

        public BattleOfHonorRecordItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            worldPvpTypeLab = mBehavior.GetLabel("BattleTypeLab");
            resultWin = mBehavior.GetCtrl("Win");
            resultLose = mBehavior.GetCtrl("Lose");

            icon = mBehavior.GetCtrl("IconSpr").GetComponent<KnapsackIconView>();
            name = mBehavior.GetLabel("Name");
            battleCombat = mBehavior.GetLabel("BattleCombat");
            server = mBehavior.GetLabel("Server");

            playRecoedBtn = mBehavior.GetCtrl("PlayRecordBtn");

            UIEventListener.Get(playRecoedBtn).onClick = OnPalyRecord;
        }

        /// <summary>
        /// Instantiates, parents, activates and fetches the controller as the bet row does; Init is
        /// private, so Create is the way this row gets filled.
        /// </summary>
        public static BattleOfHonorRecordItem Create(GameObject prefab, GameObject parent, JsonValue json)
        {
            GameObject go = Object.Instantiate(prefab);
            NGUIUtility.SetParent(go, parent);
            go.SetActive(true);

            BattleOfHonorRecordItem battleOfHonorRecordItem = BaseBehavior.GetControllerObj<BattleOfHonorRecordItem>(go);
            battleOfHonorRecordItem.Init(json);

            return battleOfHonorRecordItem;
        }

        private void Init(JsonValue json)
        {
            json_ = json;

            // SetWorldPvpType reads json_, so json_ has to be assigned first.
            SetWorldPvpType();

            // Only isWin equal to 1 counts as a win; 0 or any other value shows the lose mark.
            if (json.Get("isWin").GetInt() == 1)
            {
                resultLose.SetActive(false);
                resultWin.SetActive(true);
            }
            else
            {
                resultLose.SetActive(true);
                resultWin.SetActive(false);
            }

            // Icon, name, combat power and server all come from the enemy object; the server label
            // is "S" plus the areaId text.
            JsonValue enemyJson = json.Get("enemy");
            icon.Refresh(enemyJson.Get("icon").GetInt(), 0, true);
            name.text = enemyJson.Get("name").GetString();
            battleCombat.text = string.Format(LanguageManager.GetInstance().GetText("fight_value"), enemyJson.Get("battleCombat").GetInt());
            server.text = "S" + enemyJson.Get("areaId").GetString();
        }

        /// <summary>
        /// Maps the worldGvgType string to the text key of the same name; a value outside these
        /// five cases leaves the label text as it was.
        /// </summary>
        private void SetWorldPvpType()
        {
            switch (json_.Get("worldGvgType").GetString())
            {
                case "qualifier":
                    worldPvpTypeLab.text = LanguageManager.GetInstance().GetText("qualifier");
                    break;
                case "2Into1":
                    worldPvpTypeLab.text = LanguageManager.GetInstance().GetText("2Into1");
                    break;
                case "4Into2":
                    worldPvpTypeLab.text = LanguageManager.GetInstance().GetText("4Into2");
                    break;
                case "8Into4":
                    worldPvpTypeLab.text = LanguageManager.GetInstance().GetText("8Into4");
                    break;
                case "16Into8":
                    worldPvpTypeLab.text = LanguageManager.GetInstance().GetText("16Into8");
                    break;
            }
        }

        private void OnPalyRecord(GameObject go)
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.BATTLE_OF_HONOR_CALL_BATTLE, CallBattleOver);
            // The record's log field is sent as logId, the same request the bet row builds from
            // BetInfo.GetLogId.
            command.AddField("logId", json_.Get("log").GetLong());
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// Builds and loads the replay scene as the bet row does, except the win flag is this
        /// record's isWin rather than the attacker's.
        /// </summary>
        private void CallBattleOver(JsonValue json)
        {
            JsonValue jsonn = json.Get("battleParam");
            jsonn.Add("isVideo", 1);
            int winFlag = json_.Get("isWin").GetInt();
            PlayerBattlePlaySceneHandler.Wrap(jsonn, winFlag);

            TBBattleType battleType = TBBattleType.battleOfHonor;
            string sceneName = BattleSceneFactory.GetSceneName(battleType, jsonn);
            BattlePlayerScene newScene = new BattlePlayerScene(jsonn, sceneName);
            newScene.Init();
            newScene.SetBackUIState(SceneBackUIState.storeContent);
            newScene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            HTSceneManager.GetInstance().LoadScene(newScene);
        }
    }

    /// <summary>
    /// Row showing up to REWARD_COUNT award slots and a round label; the slots are the first three
    /// children of RewardGrid.
    /// </summary>
    public class BattleOfHonorRewardItem
    {
        public LSharpBehavior mBehavior;
        private JsonValue json_;

        private UILabel worldPvpType;
        /// <summary>
        /// Its length matches REWARD_COUNT, and the loops index it up to that constant, so both
        /// change together.
        /// </summary>
        private ArenaAwardItem[] items = new ArenaAwardItem[3];
        private GameObject rewardGrid;
        private bool isBet_;

        private const int REWARD_COUNT = 3;

        public BattleOfHonorRewardItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            worldPvpType = mBehavior.GetLabel("WorldPvpType");
            rewardGrid = mBehavior.GetCtrl("RewardGrid");

            // RewardGrid needs at least three children, since Transform.GetChild throws for an
            // index past the child count; every slot starts hidden and Init switches on only the
            // ones it fills.
            for (int i = 0; i < REWARD_COUNT; i++)
            {
                items[i] = BaseBehavior.GetControllerObj<ArenaAwardItem>(rewardGrid.transform.GetChild(i).gameObject);
                items[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Activates the copy before parenting it, then fills it through the private Init.
        /// </summary>
        public static BattleOfHonorRewardItem Create(GameObject prefab, GameObject parent, JsonValue json, bool isBet)
        {
            GameObject go = Object.Instantiate(prefab);
            go.SetActive(true);
            NGUIUtility.SetParent(go, parent);

            BattleOfHonorRewardItem battleOfHonorRewardItem = BaseBehavior.GetControllerObj<BattleOfHonorRewardItem>(go);
            battleOfHonorRewardItem.Init(json, isBet);
            return battleOfHonorRewardItem;
        }

        /// <summary>
        /// Uses the given string directly as a text key, for example "qualifier".
        /// </summary>
        public void SetTypeLab(string type)
        {
            worldPvpType.text = LanguageManager.GetInstance().GetText(type);
        }

        /// <summary>
        /// Turns a winner count back into a round key, the reverse of BetInfo.GetWorldPvpType: 8
        /// gives "16Into8", 1 gives "2Into1"; other numbers leave the label unchanged.
        /// </summary>
        private void SetTypeLab(int type)
        {
            switch (type)
            {
                case 1:
                    worldPvpType.text = LanguageManager.GetInstance().GetText("2Into1");
                    break;
                case 2:
                    worldPvpType.text = LanguageManager.GetInstance().GetText("4Into2");
                    break;
                case 4:
                    worldPvpType.text = LanguageManager.GetInstance().GetText("8Into4");
                    break;
                case 8:
                    worldPvpType.text = LanguageManager.GetInstance().GetText("16Into8");
                    break;
            }
        }

        private void Init(JsonValue json, bool isBet)
        {
            json_ = json;
            isBet_ = isBet;

            // In bet mode costInfo and rewardInfo arrive as JSON text and are parsed, and the
            // round label is set from type; otherwise json itself is the award array and the label
            // is not touched here.
            if (isBet_)
            {
                // rewards info : costInfo rewardInfo type 
                JsonValue costJson = JsonUtility.ToObjectFromJS(json.Get("costInfo").GetString());
                JsonValue rewardJson = JsonUtility.ToObjectFromJS(json.Get("rewardInfo").GetString());

                // Cost entries take the first slots, capped at three: 5 entries use 3 slots, 2
                // entries use 2.
                int hasCostInfoCount = costJson.GetLength() < REWARD_COUNT ? costJson.GetLength() : REWARD_COUNT;

                for (int i = 0; i < hasCostInfoCount; i++)
                {
                    items[i].AnalyseAwardInfo(costJson.Get(i));
                    items[i].gameObject.SetActive(true);
                }

                // This loop fills the remaining slots, up to three in all, with the rewardJson
                // entries there are, as the non-bet path below does.
                for (int i = hasCostInfoCount; i < REWARD_COUNT && i - hasCostInfoCount < rewardJson.GetLength(); i++)
                {
                    // Rewards continue after the costs: with 2 cost and 3 reward entries, slots 0
                    // and 1 hold costs, slot 2 holds reward 0, and rewards 1 and 2 are not shown.
                    items[i].AnalyseAwardInfo(rewardJson.Get(i - hasCostInfoCount));
                    items[i].gameObject.SetActive(true);
                }

                SetTypeLab(json.Get("type").GetInt());
            }
            else
            {
                // Only the first three awards are shown; with 5 entries, entries 3 and 4 are
                // dropped.
                int hasCostInfoCount = json.GetLength() < REWARD_COUNT ? json.GetLength() : REWARD_COUNT;

                for (int i = 0; i < hasCostInfoCount; i++)
                {
                    items[i].AnalyseAwardInfo(json.Get(i));
                    items[i].gameObject.SetActive(true);
                }
            }
        }
    }
}
