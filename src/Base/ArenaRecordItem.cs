/*
 * Fills one row of the arena record list from an ArenaLogsInfo and replays that battle on request.
 * Init works out whether the local player was the attacker or the defender. From that it chooses
 * the result sprite, the rank change, the opponent's name, level and power, and the rank and level
 * values kept for the replay. It also shows how long ago the battle happened. The review button
 * sends a replay request with the record id, and ReviewBattle passes the kept values to the PVP
 * scene and loads it.
 */
using UnityEngine;

namespace Base
{
    public class ArenaRecordItem
    {
        private string targetName_ = string.Empty;
        private LSharpBehavior mBehavior;
        private string battleId_;
        private string battleGpid_;
        /// <summary>
        /// 1 when the local player won as attacker or defender, otherwise 0; it is passed to the
        /// replay scene.
        /// </summary>
        private int mResult;
        //view
        public GameObject winAtkObj_;
        public GameObject winDefObj_;
        public GameObject lostAtkObj_;
        public GameObject lostDefObj_;

        public UILabel rankChangeValue;
        public UISprite icon;
        public UILabel level;
        public UILabel arenaName;
        public UILabel battleTime;
        public UILabel powerValueLabel_;
        private BJLanguageTextPair arenaPowerLabel;
        private BJLanguageTextPair recordViewLabel;
        private GameObject mRecordReviewBtn;
        private int targetIconId_;
        public UILabel mAtWinLab;
        public UILabel mDeLostLab;
        private ArenaLogsInfo logsInfo;

        /// <summary>
        /// Rank and level values worked out in Init and handed to the replay scene, seen from the
        /// local player's side.
        /// </summary>
        private int myRank;
        private int myLevel;
        private int targetLevel;

        // Use this for initialization
        public ArenaRecordItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mAtWinLab = mBehavior.GetLabel("arena_attack_win_label");
            mDeLostLab = mBehavior.GetLabel("arena_defend_lost_down_label");
            winAtkObj_ = mBehavior.GetCtrl("arena_recordresult_attck_win_sprite");
            winDefObj_ = mBehavior.GetCtrl("arena_recordresult_defend_win_sprite");
            lostAtkObj_ = mBehavior.GetCtrl("arena_recordresult_attack_lost_sprite");
            lostDefObj_ = mBehavior.GetCtrl("arena_recordresult_defend_lost_sprite");


            level = mBehavior.GetLabel("arena_recordlevelvalue_label");
            arenaName = mBehavior.GetLabel("arena_recordname_label");
            battleTime = mBehavior.GetLabel("arena_recordtime_label");

            mRecordReviewBtn = mBehavior.GetCtrl("arena_recordreview_btn");

            powerValueLabel_ = mBehavior.GetLabel("arena_powervalue_label");
            arenaPowerLabel = mBehavior.GetTextPair("arena_power_label");
            recordViewLabel = mBehavior.GetTextPair("arena_record_view_btn_label");

            UIEventListener.Get(mRecordReviewBtn).onClick = this.SendReviewBattleRequest;
            arenaPowerLabel.Refresh();
            recordViewLabel.Refresh();

            // All result sprites start hidden. Init turns on one of them for an isWin value of 0
            // or 1.
            winAtkObj_.SetActive(false);
            lostAtkObj_.SetActive(false);
            winDefObj_.SetActive(false);
            lostDefObj_.SetActive(false);



        }

        public void Start()
        {
        }
        #region attributes


        #endregion

        public void Init(ArenaLogsInfo info)
        {
            logsInfo = info;
            mResult = 0;
            battleId_ = info.id;
            string gpId = PlayerInfo.GetInstance().GetGpId();
            battleGpid_ = info.battleGpId;
            int battleRank = info.battleRank;
            string targetGpId = info.targetGpId;
            int targetRank = info.targetRank;
            int isWin = info.isWin;
            // The local player is matched against the attacker id first and then the defender id.
            // If the player matches neither, only the battle time is filled.
            if (gpId == battleGpid_)//如果攻击方是自己
            {
                if (isWin == 1)//如果胜利
                {
                    // mResult 1 marks a win for the local player, either as attacker or as
                    // defender. It is reset to 0 at the start of Init, so a loss leaves it at 0.
                    mResult = 1;
                    winAtkObj_.SetActive(true);
                    lostAtkObj_.SetActive(false);
                    winDefObj_.SetActive(false);
                    lostDefObj_.SetActive(false);
                    // The gain is the attacker's old rank minus the defender's rank, and it never
                    // goes below 0. For example, battleRank 50 and targetRank 30 show 20, and
                    // myRank becomes 30.
                    int rankGain = battleRank - targetRank;
                    if (rankGain < 0)
                    {
                        rankGain = 0;
                    }
                    BJDebug.LogCG("=========================================================" + rankGain);
                    myRank = targetRank;
                    mAtWinLab.text = rankGain.ToString();//逻辑发来多少，显示多少
                }
                else if (isWin == 0)
                {
                    winAtkObj_.SetActive(false);
                    lostAtkObj_.SetActive(true);
                    winDefObj_.SetActive(false);
                    lostDefObj_.SetActive(false);
                    // On a lost attack, the local player keeps their own rank.
                    myRank = battleRank;
                }
                targetName_ = info.targetName;
                arenaName.text = targetName_;
                level.text = info.targetLevel.ToString();
                targetLevel = info.targetLevel;

                targetIconId_ = info.targetIcon;
                myLevel = info.battleLevel;
                powerValueLabel_.text = info.defendPower.ToString();

                SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_GET_HEROINFO, (JsonValue json) =>
                {
                    string targetgpId = json.Get("gpId").GetString();
                });
            }
            else if (gpId == targetGpId)//防守方是自己
            {
                if (isWin == 1)
                {
                    winAtkObj_.SetActive(false);
                    lostAtkObj_.SetActive(false);
                    winDefObj_.SetActive(false);
                    lostDefObj_.SetActive(true);
                    // In this branch the attacker won, so the local player lost as defender. If
                    // the defender's rank number is larger than the attacker's, the label shows 0
                    // and the player keeps targetRank.
                    if (targetRank > battleRank)
                    {
                        mDeLostLab.text = "0";
                        myRank = targetRank;
                    }
                    else
                    {
                        // For example, targetRank 30 and battleRank 50 give -20, which is shown as
                        // 20, and the player's rank becomes 50.
                        int rankDrop = targetRank - battleRank;
                        myRank = battleRank;
                        mDeLostLab.text = rankDrop >= 0 ? rankDrop.ToString() : (-rankDrop).ToString();//逻辑发来多少，显示多少
                    }
                }
                else if (isWin == 0)
                {
                    mResult = 1;
                    winAtkObj_.SetActive(false);
                    lostAtkObj_.SetActive(false);
                    winDefObj_.SetActive(true);
                    lostDefObj_.SetActive(false);
                    myRank = targetRank;
                }
                // As defender, the opponent is the attacker, so the icon, name and level come from
                // the battle fields and the power shown is the attack power.
                targetIconId_ = info.battleIcon;
                targetName_ = info.battleName;
                arenaName.text = targetName_;
                level.text = info.battleLevel.ToString();
                targetLevel = info.battleLevel;
                myLevel = info.targetLevel;
                powerValueLabel_.text = info.attackPower.ToString();
            }

            // The elapsed time is the current time minus createdAt. A negative value is treated as
            // 1, and integer division picks the largest unit that is not zero.
            long second = GameManager.GetInstance().GetCurrentTime() - info.createdAt;//战斗时间都用这种方法计算      
            if (second < 0)
            {
                second = 1;
            }
            // For example, 90000 shows 1 day, 7200 shows 2 hours, 150 shows 2 minutes, and 45
            // shows 45 seconds.
            if (second / 60 / 60 / 24 != 0)//大于一天
            {
                battleTime.text = string.Format(LanguageManager.GetInstance().GetText("arena_record_time_day"), (second / 60 / 60 / 24).ToString());
            }            
            else if(second/60/60!=0)              //大于一小时
            {
                battleTime.text = string.Format(LanguageManager.GetInstance().GetText("arena_record_time_hour"), (second / 60 / 60).ToString());
            }
            else if(second/60!=0)                 //大于一分钟
            {
                battleTime.text = string.Format(LanguageManager.GetInstance().GetText("arena_record_time_min"), (second / 60).ToString());
            }
            else                                 //小于一分钟
            {
                battleTime.text = string.Format(LanguageManager.GetInstance().GetText("arena_record_time_sec"), second.ToString());
            }
    }

        public string GetBattleId()
        {
            return battleId_;
        }


        public void SendReviewBattleRequest(GameObject go)                       //复盘请求
        {
            // Sends the record id stored by Init, and the reply goes to ReviewBattle.
            SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_ARENA_RECORD_REVIEW, ReviewBattle);
            //	参数	    说明
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());			//玩家ID
            command.AddField("id", GetBattleId());										//战报ID
            
            SocketManager.GetInstance().Send(command);
        }

        private static SystemDelegate.NetDelegate reviewCallback;
        private void ReviewBattle(JsonValue battleJson)
        {
            JsonValue battleParam = battleJson.Get("battleParam");
            // True when the attacker id differs from the local player's id, which means the local
            // player defended in this battle.
            bool isThisPlayerAttack = battleGpid_ != PlayerInfo.GetInstance().GetGpId();
            string maxRank = ArenaManager.GetInstance().GetArenaHeroInfo().GetHeroTopRank();
            // The result, side, opponent details, ranks, levels and top rank are passed on before
            // the scene is built from the same battleParam.
            PVPBattleSceneHandler.Wrap(battleParam,mResult,isThisPlayerAttack,targetIconId_, targetName_, myRank, myLevel, maxRank, targetLevel);
            string sceneName = BattleSceneFactory.GetSceneName(TBBattleType.pvpBattle, battleParam);
            BattlePlayerScene battle = new BattlePlayerScene(battleParam, sceneName);
            battle.Init();
            // The current scene is recorded as the one to return to, and the back UI state is set
            // before the battle scene is loaded.
            battle.SetBackUIState(SceneBackUIState.storeContent);
            battle.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            HTSceneManager.GetInstance().LoadScene(battle);
        }
    }
}
