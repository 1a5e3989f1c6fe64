/*
 * Builds the grapple battle record list and a separate buff picker panel. EidolonRecordController
 * asks EidolonGrappleManager for the grapple data and, in the response callback, clones one hidden
 * row template per log entry and hands each clone its GrappleLogsInfo through
 * EidolonRecordItem.Init. Each row compares the player's gpId with the log's two gpIds to pick the
 * attacker or defender view, then fills the result sprite, score change, opponent name, power and
 * elapsed time. The review button requests the battle detail, reshapes it with ToJson into attack
 * and defend descriptions stored on the manager, and opens a replay scene.
 * GrappleAdjustBuffController highlights one of four buffs and hands the confirmed choice to a
 * caller-supplied callback.
 */
using UnityEngine;
using SystemDelegate;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Base
{
    /// <summary>
    /// Owns the record panel: finds its widgets in the constructor, then fills the list once the
    /// grapple data request answers.
    /// </summary>
    public class EidolonRecordController
    {
        private const string GUI_PATH = "EidolonRecordPanel";

        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        public GameObject recordItemTemp;
        private GameObject mRankParent;
        private GameObject mRankItem;
        public UILabel noRecordLabel;
        private GameObject mNoApplySpriteBg;
        private BJLanguageTextPair mArenaStandardtitleLabel;

        /// <summary>
        /// Looks up every widget by name on the behavior. The row template and the empty-state
        /// background both start hidden, so each appears only when SetList turns it on.
        /// </summary>
        public EidolonRecordController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

            noRecordLabel = mBehavior.GetLabel("arena_has_no_record_label");
            mArenaStandardtitleLabel = mBehavior.GetTextPair("arena_standardtitle_label");
            mRankParent = mBehavior.GetCtrl("arena_record_message_parent");
            mRankItem = mBehavior.GetCtrl("arena_recorditem_go");
            // Only the clones made in SetList are meant to show; without this the template itself
            // would stay visible among them.
            mRankItem.SetActive(false);
            mNoApplySpriteBg = mBehavior.GetCtrl("no_apply_sprite_bg");
            mNoApplySpriteBg.SetActive(false);
            mArenaStandardtitleLabel.Refresh();
        }

        /// <summary>
        /// Instantiates the panel prefab named by GUI_PATH, takes its controller and starts the
        /// data request. Rows appear only when the manager invokes SetList, so the returned
        /// controller may have an empty list at first.
        /// </summary>
        public static EidolonRecordController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);

            EidolonRecordController ctrl = BaseBehavior.GetControllerObj<EidolonRecordController>(go);
            ctrl.Init();
            return ctrl;
        }
        private void Init()
        {
            // SetList is the completion callback. It reads the count and the entries straight from
            // the manager, so it depends on the manager holding the log data when it is called.
            EidolonGrappleManager.GetInstance().SendGetGrappleInfoDataRequest(SetList);
        }

        /// <summary>
        /// Builds one row per log entry, or shows the empty-state label and background when there
        /// are none.
        /// </summary>
        private void SetList()
        {
            int logCount = EidolonGrappleManager.GetInstance().GetGrappleLogsInfoCount();
            // With zero logs the loop below does nothing, so this branch is the only visible
            // output.
            if( logCount == 0)
            {
                noRecordLabel.gameObject.SetActive(true);
                mNoApplySpriteBg.SetActive(true);
                noRecordLabel.text = LanguageManager.GetInstance().GetText("arena_no_record_label");
            }
            // Row i comes from entry index i, so the list keeps the manager's order.
            for (int i = 0; i < logCount; i++)
            {
                GameObject go = NGUITools.AddChild(mRankParent, mRankItem);
                // Rows are stacked 110 units apart going down: row 0 at y 0, row 2 at y -220.
                go.transform.localPosition = new Vector3(0, -i * 110, 0);
                go.SetActive(true);
                OnInitItem(go, i);
            }
        }
        /// <summary>
        /// A null entry leaves the clone active but uninitialised, showing whatever the template
        /// holds.
        /// </summary>
        private void OnInitItem(GameObject go, int realIndex)
        {
            GrappleLogsInfo info = EidolonGrappleManager.GetInstance().GetGrappleLogsInfoByIndex(realIndex);
            if( info != null)
            {
                EidolonRecordItem item = BaseBehavior.GetControllerObj<EidolonRecordItem>(go);
                item.Init(info);
            }
        }

    }
    /// <summary>
    /// Controller for one record row. Init fills it from a GrappleLogsInfo, and the review button
    /// replays that battle from the same stored log.
    /// </summary>
    public class EidolonRecordItem
    {
        private const short REQ_ROLE_GET_INFO_PROTOCOL = 25000;
        /// <summary>
        /// Protocol id used by SendReviewBattleRequest to ask for the battle detail.
        /// </summary>
        private const short REQ_GET_GRAPPLE_RECORD_DETAIL = 28805;

        private LSharpBehavior mBehavior;
        /// <summary>
        /// Log id as a string; sent as the "id" field of the review request.
        /// </summary>
        private string battleId_;
        /// <summary>
        /// Attacker gpId from the log; ReviewBattle compares it with the player's gpId to decide
        /// whether the replay is seen from the defending side.
        /// </summary>
        private string battleGpid_; 
        public GameObject winAtkObj_;
        public GameObject winDefObj_;
        public GameObject lostAtkObj_;
        public GameObject lostDefObj_;
        private GameObject mManIcon;
        private GameObject mWomenIcon;
        private GameObject mArenaAttackIcon;
        private GameObject mArenaDefendIcon;
        public UILabel rankChangeAlValue;
        public UILabel rankChangeDlValue;
        public UILabel rankChangeAwValue;
        public UILabel rankChangeDwValue;
        public UILabel arenaName;
        public UILabel battleTime;
        public UILabel powerValueLabel_; 
        private BJLanguageTextPair arenaPowerLabel;
        private BJLanguageTextPair recordViewLabel;
        private GameObject mRecordReviewBtn;
        private int targetIconId_;
        private string targetName_= string.Empty;
        private GameObject iconParent;
        private KnapsackIconView view_;
        private bool isAttack = true;
        /// <summary>
        /// Kept from Init because ReviewBattle and ToJson read ranks, scores, names and buffs from
        /// it.
        /// </summary>
        private GrappleLogsInfo logsInfo;
        private int myRank;
        private int myLevel;
        private int targetLevel;
        /// <summary>
        /// Set to 1 only when the player's side won; otherwise unchanged, 0 for a fresh row.
        /// Forwarded to GrappleBattleSceneHandler.Wrap on review.
        /// </summary>
        private int mResult;

        /// <summary>
        /// Binds widgets by name and wires the review click. All four result sprites start hidden,
        /// so an isWin value other than 0 or 1 leaves the row with no result sprite.
        /// </summary>
        public EidolonRecordItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            winAtkObj_ = mBehavior.GetCtrl("arena_recordresult_attck_win_sprite");
            winDefObj_ = mBehavior.GetCtrl("arena_recordresult_defend_win_sprite");
            lostAtkObj_ = mBehavior.GetCtrl("arena_recordresult_attack_lost_sprite");
            lostDefObj_ = mBehavior.GetCtrl("arena_recordresult_defend_lost_sprite");
            mManIcon = mBehavior.GetCtrl("arena_man_icon");
            mWomenIcon = mBehavior.GetCtrl("arena_women_icon");
            mArenaAttackIcon = mBehavior.GetCtrl("arena_attack_icon");
            mArenaDefendIcon = mBehavior.GetCtrl("arena_defend_icon");
            rankChangeAlValue = mBehavior.GetLabel("arena_rankchangevalue_al_label");
            rankChangeDlValue = mBehavior.GetLabel("arena_rankchangevalue_dl_label");
            rankChangeAwValue = mBehavior.GetLabel("arena_rankchangevalue_aw_label");
            rankChangeDwValue = mBehavior.GetLabel("arena_rankchangevalue_dw_label");
            arenaName = mBehavior.GetLabel("arena_recordname_label");
            battleTime = mBehavior.GetLabel("arena_recordtime_label");
            mRecordReviewBtn = mBehavior.GetCtrl("arena_recordreview_btn");
            powerValueLabel_ = mBehavior.GetLabel("arena_powervalue_label");
            arenaPowerLabel = mBehavior.GetTextPair("arena_power_label");
            recordViewLabel = mBehavior.GetTextPair("arena_record_view_btn_label");
            UIEventListener.Get(mRecordReviewBtn).onClick = SendReviewBattleRequest;
            arenaPowerLabel.Refresh();
            recordViewLabel.Refresh();
            winAtkObj_.SetActive(false);
            lostAtkObj_.SetActive(false);
            winDefObj_.SetActive(false);
            lostDefObj_.SetActive(false);
        }

        /// <summary>
        /// Fills the row from one log. The player's gpId decides the branch: equal to the attacker
        /// gpId gives the attack view, equal to the defender gpId the defend view, and neither
        /// leaves the icons and texts untouched except the time.
        /// </summary>
        public void Init(GrappleLogsInfo info)
        {
            logsInfo = info;
            battleId_ = info.GetId().ToString();
            string gpid = PlayerInfo.GetInstance().GetGpId();
            battleGpid_ = info.GetBGpId();
            string defendGpId = info.GetTGpId();
            int isWin = info.GetIsWin();

            // Attack view: the opponent's data comes from the T-prefixed getters.
            if (gpid == battleGpid_)
            {
                isAttack = true;
                mArenaAttackIcon.SetActive(true);
                mArenaDefendIcon.SetActive(false);
                // isWin counts from the attacker's side, so 1 here means the player won.
                if (isWin == 1)
                {
                    mResult = 1;
                    winAtkObj_.SetActive(true);
                    lostAtkObj_.SetActive(false);
                    winDefObj_.SetActive(false);
                    lostDefObj_.SetActive(false);
                    rankChangeAwValue.text = info.GetBAS().ToString();
                    // A value of 1 shows the man icon and any other value the women icon. The
                    // defend branch makes the same choice from GetBH().
                    if (info.GetTH()==1)
                    {
                        mManIcon.SetActive(true);
                        mWomenIcon.SetActive(false);
                    }
                    else
                    {
                        mManIcon.SetActive(false);
                        mWomenIcon.SetActive(true);
                    }
                }
                else if (isWin == 0)
                {
                    winAtkObj_.SetActive(false);
                    lostAtkObj_.SetActive(true);
                    winDefObj_.SetActive(false);
                    lostDefObj_.SetActive(false);
                    // A loss shows the score change without its sign: -15 becomes "15", while the
                    // win branch above prints the raw value.
                    rankChangeAlValue.text = info.GetBAS()>=0?info.GetBAS().ToString():(-info.GetBAS()).ToString();
                    if (info.GetTH() == 1)
                    {
                        mManIcon.SetActive(true);
                        mWomenIcon.SetActive(false);
                    }
                    else
                    {
                        mManIcon.SetActive(false);
                        mWomenIcon.SetActive(true);
                    }
                }
                targetName_ = info.GetTN();
                arenaName.text = targetName_;
                targetLevel = info.GetTL();
                targetIconId_ = info.GetTI()  ;
                myLevel = info.GetTL();
                powerValueLabel_.text = info.GetTC().ToString();

                SocketNetCommand command = new SocketNetCommand(mBehavior, REQ_ROLE_GET_INFO_PROTOCOL, (json) => {
                    string gpId = json.Get("gpId").GetString();
                    return;
                });
            }
            else if (gpid == defendGpId)
            {
                isAttack = false;
                mArenaAttackIcon.SetActive(false);
                mArenaDefendIcon.SetActive(true);
                if (isWin == 1)
                {
                    winAtkObj_.SetActive(false);
                    lostAtkObj_.SetActive(false);
                    winDefObj_.SetActive(false);
                    lostDefObj_.SetActive(true);
                    rankChangeDlValue.text = info.GetBAS().ToString();
                    if (info.GetBH() == 1)
                    {
                        mManIcon.SetActive(true);
                        mWomenIcon.SetActive(false);
                    }
                    else
                    {
                        mManIcon.SetActive(false);
                        mWomenIcon.SetActive(true);
                    }
                }
                else if (isWin == 0)
                {
                    // isWin 0 means the attacker lost, which is a win for the defending player, so
                    // mResult is set here.
                    mResult = 1;
                    winAtkObj_.SetActive(false);
                    lostAtkObj_.SetActive(false);
                    winDefObj_.SetActive(true);
                    lostDefObj_.SetActive(false);
                    // Same sign stripping as the attacker's loss branch, applied to the defend-win
                    // label.
                    rankChangeDwValue.text = info.GetBAS() >= 0 ? info.GetBAS().ToString() : (-info.GetBAS()).ToString();
                    if (info.GetBH() == 1)
                    {
                        mManIcon.SetActive(true);
                        mWomenIcon.SetActive(false);
                    }
                    else
                    {
                        mManIcon.SetActive(false);
                        mWomenIcon.SetActive(true);
                    }
                }
                targetIconId_ = info.GetBI();
                targetName_ = info.GetBN();
                arenaName.text = targetName_;
                targetLevel = info.GetBL();
                myLevel = info.GetBL(); 
                powerValueLabel_.text = info.GetBC().ToString();
            }
            // Elapsed time since the battle, treated as seconds by the 60/60/24 divisions below.
            long t = GameManager.GetInstance().GetCurrentTime() - info.GetCreatedAt();
            // A negative difference, where the log time is ahead of the local clock, is shown as 1
            // rather than a negative count.
            if(t < 0)
            {
                t = 1;
            }
            // Integer division picks the largest unit that is nonzero. For example 45 gives 45
            // seconds, 300 gives 5 minutes, 3700 gives 1 hour (3700/60/60 = 1, /24 = 0), and 90000
            // gives 1 day.
            if (t / 60 == 0)
            {
                battleTime.text = string.Format(LanguageManager.GetInstance().GetText("arena_record_time_sec"),(t).ToString());
            }
            else if (t / 60 / 60 == 0)
            {
                battleTime.text = string.Format(LanguageManager.GetInstance().GetText("arena_record_time_min"), (t / 60).ToString());
            }
            else if (t / 60 / 60 /24 ==0)
            {
                battleTime.text = string.Format(LanguageManager.GetInstance().GetText("arena_record_time_hour"), (t / 60 / 60).ToString());
            }
            else
            { 
                battleTime.text =  string.Format(LanguageManager.GetInstance().GetText("arena_record_time_day"), (t / 60 / 60 / 24).ToString());
            }

        }
        public string GetBattleId()
        {
            return battleId_;
        }
        /// <summary>
        /// Click handler for the review button. It sends the player's gpId and this row's log id,
        /// and ReviewBattle handles the reply.
        /// </summary>
        public void SendReviewBattleRequest(GameObject go)
        {
            SocketNetCommand command = new SocketNetCommand(mBehavior, REQ_GET_GRAPPLE_RECORD_DETAIL, ReviewBattle);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("id", GetBattleId());
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// Turns the detail reply into a replay. It stores the result and target data on the
        /// manager, prepares the battle handler and scene, then opens the rounds view.
        /// </summary>
        private void ReviewBattle(JsonValue json)
        {
            EidolonGrappleManager eidolonManager = EidolonGrappleManager.GetInstance();
            JsonValue battleParams = json.Get("battleParams");
            // Rank and score values come from the stored log, not from the reply.
            int battleRank = logsInfo.GetBS();
            int targetRank = logsInfo.GetTS();
            int targetLevel = logsInfo.GetBSAS();
            int battleScore = logsInfo.GetBAS();
            int targetScore = logsInfo.GetTAS();
            // True when the player was not the attacker. The same flag is passed to Wrap,
            // SetIsRever and SetIsRecordMode.
            bool selfIsResult = !(battleGpid_.Equals(PlayerInfo.GetInstance().GetGpId()));

            eidolonManager.SetResultJson(json.Get("isWinJa"));
            // Runs before Wrap, which reads the "defendJson" part of the manager's target JSON.
            eidolonManager.SetTargetInfo(ToJson(battleParams));

            // Only the first entry of battleParams seeds the handler and the scene name below.
            GrappleBattleSceneHandler.Wrap(battleParams.Get(0), mResult, selfIsResult, battleRank, targetRank, targetLevel, battleScore, targetScore, eidolonManager.GetTargetJson().Get("defendJson"));
            string scene = BattleSceneFactory.GetSceneName(TBBattleType.grappleBattle, battleParams.Get(0));
            eidolonManager.SetIsRever(selfIsResult);
            eidolonManager.SetIsRecordMode(selfIsResult);
            eidolonManager.SetBattleParams(battleParams);

            // The replay scene remembers the current scene as its last scene and uses the
            // storeContent back state when it is left.
            BattlePlayerScene playerScene = new BattlePlayerScene(battleParams.Get(0), scene);
            playerScene.Init(scene, true);
            playerScene.SetBackUIState(SceneBackUIState.storeContent);
            playerScene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());

            // Creates the rounds controller over the prepared scene; this is the last step, after
            // all manager state above is set.
            GrappleRoundsController.Create(playerScene, 1);
        }
        /// <summary>
        /// Rebuilds the opponent description from the reply's per-round entries plus the stored
        /// log. It returns an object with "attackJson" and "defendJson".
        /// </summary>
        private JsonValue ToJson(JsonValue jsonParams)
        {
            JsonValue teams = JsonValue.Array();
            JsonValue defTeams = JsonValue.Array();
            JsonValue memberInfoJ = new JsonValue();
            JsonValue memberInfoDefJ = new JsonValue();
            Dictionary<string,JsonValue> memberInfoDic = new Dictionary<string, JsonValue>();
            Dictionary<string,JsonValue> memberInfoDefDic = new Dictionary<string,JsonValue>();
            // One iteration per round entry. Only the first attacks and defends group of each
            // entry is read.
            for (int i = 0; i < jsonParams.GetLength();i++ )
            {
                JsonValue attackMembers = jsonParams.Get(i).Get("attacks").Get(0).Get("members");
                JsonValue team = JsonValue.Array();
                for (int j = 0; j < attackMembers.GetLength(); j++) 
                {
                    // The team arrays keep every connectId in order, duplicates across rounds
                    // included, so there is one team per round.
                    team.Add(attackMembers.Get(j).Get("connectId").GetInt());
                    // Member info is de-duplicated by connectId text. The first round that lists a
                    // member supplies its star, level and combat, and later rounds do not
                    // overwrite it.
                    if (!memberInfoDic.ContainsKey(attackMembers.Get(j).Get("connectId").GetString()))
                    {
                        JsonValue info = new JsonValue();
                        info.Add("icon", attackMembers.Get(j).Get("connectId").GetInt());
                        info.Add("star", attackMembers.Get(j).Get("star").GetInt());
                        info.Add("level", attackMembers.Get(j).Get("level").GetInt());
                        // Team combat is split evenly with integer division: 10000 over 3 members
                        // gives 3333 each. The divisor is never zero, because this runs only while
                        // the member loop has entries.
                        info.Add("battleCombat", jsonParams.Get(i).Get("battleInfo").Get("attackBattleCombat").Get(0).GetInt() / attackMembers.GetLength());

                        memberInfoDic.Add(attackMembers.Get(j).Get("connectId").GetString(), info);
                        memberInfoJ.Add(attackMembers.Get(j).Get("connectId").GetString(), info);
                    }
                }
                // The attack team is added after its loop, so an entry with no members still adds
                // an empty team.
                teams.Add(team);

                // Mirrors the attack side, using the defend members and defendBattleCombat.
                JsonValue defendMembers = jsonParams.Get(i).Get("defends").Get(0).Get("members");
                JsonValue defTeam = JsonValue.Array();
                for (int k = 0; k < defendMembers.GetLength();k++ )
                {
                    defTeam.Add(defendMembers.Get(k).Get("connectId").GetInt());
                    if (!memberInfoDefDic.ContainsKey(defendMembers.Get(k).Get("connectId").GetString()))
                    {
                        JsonValue info = new JsonValue();
                        info.Add("icon", defendMembers.Get(k).Get("connectId").GetInt());
                        info.Add("star", defendMembers.Get(k).Get("star").GetInt());
                        info.Add("level", defendMembers.Get(k).Get("level").GetInt());
                        info.Add("battleCombat", jsonParams.Get(i).Get("battleInfo").Get("defendBattleCombat").Get(0).GetInt() / defendMembers.GetLength());

                        memberInfoDefDic.Add(defendMembers.Get(k).Get("connectId").GetString(), info);
                        memberInfoDefJ.Add(defendMembers.Get(k).Get("connectId").GetString(), info);
                    }
                }
                defTeams.Add(defTeam);
            }

            // The attacker's side is filled from the log's B-prefixed getters, plus the member
            // info and teams gathered above.
            JsonValue attackJson = new JsonValue();

            attackJson.Add("attackVip", logsInfo.GetBVL());
            attackJson.Add("attackName", logsInfo.GetBN());
            attackJson.Add("attackIcon", logsInfo.GetBI());
            attackJson.Add("attackBuffId", logsInfo.GetBB());
            attackJson.Add("attackMemberInfoJ", memberInfoJ);
            attackJson.Add("attackTeam", teams);
            // The defender's profile comes from the log's T-prefixed getters. The icon id is
            // reused for heroId, icon and connectId.
            JsonValue defendJson = new JsonValue();
            defendJson.Add("gpId", logsInfo.GetTGpId().ToString());
            defendJson.Add("name", logsInfo.GetTN());
            defendJson.Add("heroId", logsInfo.GetTI());
            defendJson.Add("icon", logsInfo.GetTI());
            defendJson.Add("level", logsInfo.GetTL());
            defendJson.Add("battleCombat", logsInfo.GetTC());
            defendJson.Add("connectId", logsInfo.GetTI());
            // Fields that the log does not carry are filled with fixed zeros, empty arrays or
            // empty text.
            defendJson.Add("arenaRank", 0);
            defendJson.Add("fromLastUpdateTime", 0);
            defendJson.Add("equipmentIds", JsonValue.Array());
            defendJson.Add("dragonId", 0);
            defendJson.Add("dragonStar", 0);
            defendJson.Add("vipLevel", logsInfo.GetTVL());
            defendJson.Add("societyName", string.Empty);
            // The defend teams are stored under "attackTeams" inside fightingInfo, next to both
            // sides' buffs from the log.
            JsonValue defendInfo = new JsonValue();
            defendInfo.Add("attackTeams", defTeams);
            defendInfo.Add("attackDragonId", 0);
            defendInfo.Add("attackBuff", logsInfo.GetBB());
            defendInfo.Add("defendDragonId", 0);
            defendInfo.Add("defendBuff", logsInfo.GetTB());
            defendInfo.Add("memberInfoJo", memberInfoDefJ);
            defendInfo.Add("score", 0);
            defendInfo.Add("rank", 0);
            defendJson.Add("fightingInfo", defendInfo);

            JsonValue targetInfo = new JsonValue();
            targetInfo.Add("attackJson", attackJson);
            targetInfo.Add("defendJson", defendJson);

            return targetInfo;
        }
    }

    /// <summary>
    /// Buff picker panel: four buttons map to buff types 1 to 4. A click moves the highlight, and
    /// confirming passes the chosen type to the callback before the panel closes.
    /// </summary>
    public class GrappleAdjustBuffController
    {
        /// <summary>
        /// Size of each per-buff widget array. Button index idx stands for buff type idx + 1.
        /// </summary>
        private const int ALL_BUFF_COUNT = 4;
        private const int ATTACK_TEAM = 0;
        private const int DEFENE_TEAM = 1;
        private const int BUFF_ATACK = 1;  //攻击
        private const int BUFF_DEFEND = 2; //生命
        private const int BUFF_MAGIC_DEFEND = 3; //魔防
        private const int BUFF_CURE = 4; //治疗

        private const string GUI_PATH = "grappleAdjstBuffPanel";

        private int mBuffTeam;
        private int mBuffType = BUFF_ATACK;
        private LSharpBehavior mBehaviour;
        private UIComponent mRoot;
        private UIComponent mUIComponent;
        private GrappleInfo mGrappleInfo;
        private GrappleBuffConfig mGrappleBuffConfig;
        private GameObject mClose;
        /// <summary>
        /// Indexed 0 to 3 in the same order as the BUFF_ constants 1 to 4. The constructor binds
        /// the click handlers in that order.
        /// </summary>
        private GameObject[] mBuffBtnObj = new GameObject[ALL_BUFF_COUNT];
        private GameObject mBuffSelectSure;
        private UILabel mBuffSelectSureLabel;
        private UILabel mTitleLabel;
        private UILabel[] mBuffNameLabs = new UILabel[ALL_BUFF_COUNT];
        private UILabel[] mBuffIntroduceLab = new UILabel[ALL_BUFF_COUNT];
        SystemDelegate.IntDelegate callBack_;

        private GameObject[] buffSelectObj = new GameObject[ALL_BUFF_COUNT];


        /// <summary>
        /// Loads the fixed labels and the four buff widgets by name. Widget and text keys use the
        /// 1-based buff number, so index 0 reads "buff_select_name_1_label".
        /// </summary>
        public GrappleAdjustBuffController(LSharpBehavior behaviour)
        {
            mBehaviour = behaviour;
            mRoot = mBehaviour.GetComponent<UIComponent>();

            mGrappleInfo = EidolonGrappleManager.GetInstance().GetGrappleInfo();
            mClose = mBehaviour.GetCtrl("close_btn");
            mBuffSelectSure = mBehaviour.GetCtrl("buff_select_sure");
            mBuffSelectSureLabel = mBehaviour.GetLabel("buff_select_sure_label");
            mBuffSelectSureLabel.text = LanguageManager.GetInstance().GetText("dialog_button_enter");
            mTitleLabel = mBehaviour.GetLabel("title_label");
            mTitleLabel.text = LanguageManager.GetInstance().GetText("buff_title_label");
            // Each pass binds one buff's name, description, highlight and button.
            for (int idx = 0; idx < ALL_BUFF_COUNT; ++idx)
            {
                mBuffNameLabs[idx] = mBehaviour.GetLabel(string.Format("buff_select_name_{0}_label", idx + 1));
                mBuffNameLabs[idx].text = LanguageManager.GetInstance().GetText("buff_icon_name_" + (idx + 1));
                mBuffIntroduceLab[idx] = mBehaviour.GetLabel(string.Format("buff_select_introduce_{0}_label", idx + 1));
                mBuffIntroduceLab[idx].text = LanguageManager.GetInstance().GetText("game_config_fighting_buff_desc_" + (idx + 1));
                buffSelectObj[idx] = mBehaviour.GetCtrl("buff_select_light_" + (idx + 1));
                mBuffBtnObj[idx] = mBehaviour.GetCtrl("buff_select_icon_" + (idx + 1));
            }

            UIEventListener.Get(mClose).onClick = OnClose;
            UIEventListener.Get(mBuffSelectSure).onClick = OnBuffSelectSure;
            // Index 0 to 3 get the handlers for attack, life, magic defend and cure, which set
            // types 1 to 4.
            UIEventListener.Get(mBuffBtnObj[0]).onClick = OnBuffAttack;
            UIEventListener.Get(mBuffBtnObj[1]).onClick = OnBuffLife;
            UIEventListener.Get(mBuffBtnObj[2]).onClick = OnBuffMagicDefend;
            UIEventListener.Get(mBuffBtnObj[3]).onClick = OnBuffCure;
        }

        /// <summary>
        /// Instantiates the panel and preselects BuffType. SetCallBack can be called on the
        /// returned controller, since the callback is only read on confirm.
        /// </summary>
        public static GrappleAdjustBuffController Create(int BuffType)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);

            GrappleAdjustBuffController ctrl = BaseBehavior.GetControllerObj<GrappleAdjustBuffController>(go);
            ctrl.Init(BuffType);
            return ctrl;
        }

        private void Init(int BuffType)
        {
            mBuffType = BuffType;
            LanguageTextPairInit();
            InitShowLight();         
        }
        /// <summary>
        /// The callback receives the selected buff type (1 to 4) only when the confirm button is
        /// pressed.
        /// </summary>
        public void SetCallBack(SystemDelegate.IntDelegate callBack)
        {
            callBack_ = callBack;
        }
        private void LanguageTextPairInit()
        { 
         
        }

        /// <summary>
        /// Lights only the highlight whose 1-based number equals mBuffType. A type outside 1 to 4,
        /// such as 0, lights none.
        /// </summary>
        private void InitShowLight()
        {
            GrappleInfo info = EidolonGrappleManager.GetInstance().GetGrappleInfo();
            for (int idx = 0; idx < ALL_BUFF_COUNT; ++idx)
            {
                if (mBuffType == idx + 1)
                {
                    buffSelectObj[idx].SetActive(true);
                }
                else
                {
                    buffSelectObj[idx].SetActive(false);
                }
            }
        }
        private void InitHeroRankInfo()
        { 
        
        }


        /// <summary>
        /// Each buff handler sets its type and redraws the highlights, so exactly one light is on
        /// after any click.
        /// </summary>
        private void OnBuffAttack(GameObject go)
        {
            mBuffType = BUFF_ATACK;
            InitShowLight();
        }
        private void OnBuffLife(GameObject go)
        {
            mBuffType = BUFF_DEFEND;
            InitShowLight();
        }
        private void OnBuffMagicDefend(GameObject go)
        {
            mBuffType = BUFF_MAGIC_DEFEND;
            InitShowLight();
        }
        private void OnBuffCure(GameObject go)
        {
            mBuffType = BUFF_CURE;
            InitShowLight();
        }
        /// <summary>
        /// Reports the current selection, if a callback is set, and then ends the panel. With no
        /// callback the panel still closes.
        /// </summary>
        private void OnBuffSelectSure(GameObject go)
        {
            if (callBack_ != null)
            {
                callBack_(mBuffType);
            }
            mRoot.End();
        }
        /// <summary>
        /// Closes without calling the callback, so the caller keeps its previous buff.
        /// </summary>
        private void OnClose(GameObject go)
        {
            mRoot.End();
        }
    }
}
