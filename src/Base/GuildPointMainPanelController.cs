/*
 * Shows the guild point battle screen. On construction it binds every widget, wires the button
 * handlers, builds one item controller per guild point and asks the server for the point state,
 * sending the time stored in the local invade-log file. The reply fills GuildManager counters,
 * merges the new invade logs with the cached file and redraws the player info and every point.
 * Whether the panel shows the player's own point or another player's is held in mIsminePoint
 * together with the gp id kept in GuildManager. Seeking, revenge and record entries switch to
 * another point, and the exit button either returns to the own point or closes the panel.
 */
using System.Collections.Generic;

using System.Text;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// 联盟大作战 据点详情 进入页面
    /// </summary>
    public class GuildPointMainPanelController
    {
        private const string PANEL_NAME = "GuildPointPanel";         //prefab名

         //据点号
        private const string POINT_NAME = "point_";
        private const string SCORE = "{0}/{1}";      //得分
        private LSharpBehavior mBehavior;                        //behavior对象 

        /// <summary>
        /// Taken once when the panel opens and passed with the invade logs on every save;
        /// RefreshPanel does not update it.
        /// </summary>
        private long mRequenstTime;
        private UILabel mTitleLab;      //title
        private GameObject mExitBtn;        //退出按钮
        /// <summary>
        /// Searches made today: loaded from the server, then raised by one after each successful
        /// seek and compared with the free limit to pick the next seek's cost.
        /// </summary>
        private int mSeekCount;          //已找寻的次数
        /// <summary>
        /// Coins needed for the next seek; it stays 0 while free searches remain, so the coin check
        /// in OnSeek passes.
        /// </summary>
        private int mSeekCost;             //查找的消耗
        /// <summary>
        /// True while the panel shows the player's own point; it decides the title, each point's
        /// flag, which player info is shown and what the exit button does.
        /// </summary>
        private bool mIsminePoint;            //是否是我自己的据点
        private UISprite mPlayerIcon;            //头像框
        private UILabel mPlayerNameLab;           //名字
        private UILabel mPlayerLevelLab;         //Lv
        private UILabel mPlayerVipLevelLab;         //vip
        private UILabel mPlayerGuildNameLab;        //联盟
        private UILabel mPlayerGuildNameValLab;        //联盟名字
        private GameObject mExplainBtn;        //玩法说明
        private GameObject mFightRecordBtn;         //战斗记录   
        private GameObject mRevengeBtn;         //复仇
        private GameObject mSeekBtn;        //查找按钮
        private GameObject mHelpBtn;  //修复据点
        private UILabel mFightRecordBtnLab;           //战斗记录文本
        private UILabel mRevengeBtnLab;           //复仇文本
        private UILabel mSeekBtnLab;            //查找按钮文本
        private UILabel mHelpBtnLab;           //援助文本
        private UILabel mAttackLab;         //攻击
        private UILabel mHelpLab;           //援助
        private UILabel mAttackValLab;          //攻击值
        private UILabel mHelpValLab;            //援助值
        private int mInvadeCount;           //攻击值
        private int mHelpCount;             //援助值
        private int mInvadeCoutMax;         //攻击最大值
        private int mHelpCountMax;          //援助最大值
        private GameObject mFreeSeekWidgh;          //免费查找
        private GameObject mCostSeekWidgh;           //收费查找
        private UILabel mFreeSeekMessage;            //免费查找消息
        private UILabel mCostSeekMessage;           //收费查找消息
        private UILabel mCostSeekTitle;                 //消费查找标题
        private UISprite mCostSeekIcon;      //消费查找金币Icon
        private GameObject[] mPoints;       //据点(0-31)
        private GuildPointItemController[] mGuildPointItems;        //小据点item
        private GameObject mGuildPointItem;         //item原始模型
        private JsonValue mBattleFightJson;         //战斗记录
        /// <summary>
        /// Invade logs from the server with the cached ones appended; revenge entries are marked in
        /// place here and saved back through GuildManager.
        /// </summary>
        private JsonValue mBeInvadeJson;           //被攻击记录
        /// <summary>
        /// Log id of the revenge in progress, set by TargetSomeOne and cleared when the target
        /// request answers; it is empty when the target request is not a revenge.
        /// </summary>
        private string mRevengeLogId = string.Empty;            //复仇id

        /// <summary>
        /// The constructor binds the widgets and runs the whole Init, so the first init request
        /// goes out as soon as the controller is built.
        /// </summary>
        public GuildPointMainPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        /// <summary>
        /// 创建一个界面
        /// </summary>
        /// <returns></returns>
        public static GuildPointMainPanelController Create()
        {
            // Instantiates the prefab and returns the controller attached to the new object; no
            // further setup call is made here.
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            GuildPointMainPanelController panelController = BaseBehavior.GetControllerObj<GuildPointMainPanelController>(obj);
            return panelController;
        }

        /// <summary>
        /// 初始化所有控件模型
        /// </summary>
        private void InitModel()
        {
            mTitleLab = mBehavior.GetLabel("title");
            mExitBtn = mBehavior.GetCtrl("exit_btn");
            mPlayerIcon = mBehavior.GetSprite("player_icon");
            mPlayerNameLab = mBehavior.GetLabel("player_name");
            mPlayerLevelLab = mBehavior.GetLabel("player_level");
            mPlayerVipLevelLab = mBehavior.GetLabel("vip_level");
            mPlayerGuildNameLab = mBehavior.GetLabel("player_guild");
            mPlayerGuildNameValLab = mBehavior.GetLabel("player_guild_val");
            mExplainBtn = mBehavior.GetCtrl("playing_explain_btn");
            mFightRecordBtn = mBehavior.GetCtrl("fight_record_btn");
            mRevengeBtn = mBehavior.GetCtrl("revenge_btn");
            mSeekBtn = mBehavior.GetCtrl("seek_btn");
            mHelpBtn = mBehavior.GetCtrl("help_btn");
            mFightRecordBtnLab = mBehavior.GetLabel("fight_record_btn_lab");
            mRevengeBtnLab = mBehavior.GetLabel("revenge_btn_lab");
            mSeekBtnLab = mBehavior.GetLabel("seek_btn_lab");
            mHelpBtnLab = mBehavior.GetLabel("help_btn_lab");
            mAttackLab = mBehavior.GetLabel("attack_count");
            mHelpLab = mBehavior.GetLabel("help_count");
            mAttackValLab = mBehavior.GetLabel("attack_count_val");
            mHelpValLab = mBehavior.GetLabel("help_count_val");
            mFreeSeekWidgh = mBehavior.GetCtrl("free_seek_bg");
            mCostSeekWidgh = mBehavior.GetCtrl("cost_seek_bg");
            mCostSeekTitle = mBehavior.GetLabel("cost_seek_title");
            mFreeSeekMessage = mBehavior.GetLabel("free_seek_message");
            mCostSeekMessage = mBehavior.GetLabel("cost_seek_message");
            mCostSeekIcon = mBehavior.GetSprite("cost_seek_icon");
            mGuildPointItem = mBehavior.GetCtrl("point_status_obj");
            // Init comes last because it assigns handlers and texts to the widgets looked up
            // above.
            Init();
        }

        /// <summary>
        /// 初始化界面文本
        /// </summary>
        private void Init()
        {
            mIsminePoint = true;
            // Registered here and removed in OnDestroy; the event closes the panel through
            // LeavePoint.
            EventNotificationCenter.GetInstance().AddListener<string>("guild_point_dongt_have", LeavePoint);
            UIEventListener.Get(mExitBtn).onClick = OnExit;
            UIEventListener.Get(mExplainBtn).onClick = OnExplain;
            UIEventListener.Get(mFightRecordBtn).onClick = OnRecord;
            UIEventListener.Get(mRevengeBtn).onClick = OnReven;
            UIEventListener.Get(mSeekBtn).onClick = OnSeek;
            UIEventListener.Get(mHelpBtn).onClick = OnHelp;
            mTitleLab.text = LanguageManager.GetInstance().GetText("guild_point_main_title");
            mPlayerGuildNameLab.text = LanguageManager.GetInstance().GetText("basePlayerInfoTip_guild_tex");          //所属联盟文本
            mAttackLab.text = LanguageManager.GetInstance().GetText("guild_point_remain_invade_lab");   //攻击文本
            mHelpLab.text = LanguageManager.GetInstance().GetText("guild_point_remain_help_lab");       //援助文本
            mFightRecordBtnLab.text = LanguageManager.GetInstance().GetText("guild_point_fight_record_btn_lab");        //战斗记录
            mRevengeBtnLab.text = LanguageManager.GetInstance().GetText("guild_point_revenge_btn_lab");        //复仇
            mHelpBtnLab.text = LanguageManager.GetInstance().GetText("guild_point_help_btn_lab");      //援助文本
            mSeekBtnLab.text = LanguageManager.GetInstance().GetText("guild_point_seek_btn_lab");      //查找Title
            mCostSeekTitle.text = LanguageManager.GetInstance().GetText("guild_point_seek_cost_lab");      //查找消费Title
            mFreeSeekMessage.text = LanguageManager.GetInstance().GetText("guild_point_seek_free_lab");         //免费寻找文本
            // There are 32 slots so that position ids can index the array directly; the loop
            // starts at 1, so slot 0 stays null and only ids 1 to 31 resolve to an object.
            mPoints = new GameObject[32];
            for (int i = 1; i < mPoints.Length; i++)
            {
                mPoints[i] = mBehavior.GetCtrl(POINT_NAME + i.ToString());
            }

            // One item controller per entry in the point map; point info is looked up by a 1-based
            // id, so item i shows point i + 1, placed at that point's position slot.
            int count = GuildManager.GetInstance().GetGuildPointInfoMap().Count;
            mGuildPointItems = new GuildPointItemController[count];
            // The template is active only while the items are built from it and is hidden again
            // afterwards.
            mGuildPointItem.SetActive(true);
            for (int i = 0; i < count; i++)
            {
                GameObject go = mPoints[GuildManager.GetInstance().GetGuildPointInfo(i + 1).GetPosId()];
                // RefreshDateMessage is the item callback, so an action on a point updates the
                // counters here without a new init request.
                mGuildPointItems[i] = GuildPointItemController.Create(i + 1, go, mGuildPointItem, RefreshDateMessage);
                mGuildPointItems[i].SetFlag(GuildManager.GetInstance().GetGuildInfo().GetGuildLogoId());
                mGuildPointItems[i].SetDel(RefreshPanel);
            }

            mGuildPointItem.SetActive(false);
            // Stays 0 when no cache file exists, so 0 is sent as lastBeInvadeLogTime.
            long time = 0;
            JsonValue invadeRecordJson = BJUtility.ReadJsonFromFile(GuildManager.GetInstance().GetGuildPointInvadeFileName());
            if (invadeRecordJson != null && !invadeRecordJson.IsNull())
            {
                // The cached updateLogTime is read as an int and widened to long.
                time = invadeRecordJson.Get("updateLogTime").GetInt();
            }
            mRequenstTime = GameManager.GetInstance().GetCurrentTime();
            SocketNetCommand command = new SocketNetCommand((short)GuildNetCommand.MsgId.Guild_Point_Init, InitPointSuccess, PointError);
            command.AddField("lastBeInvadeLogTime", time);
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// Handed to every point item through SetDel; it repeats the init request with the cached
        /// log time so InitPointSuccess redraws everything, but keeps the mRequenstTime taken at
        /// opening.
        /// </summary>
        public void RefreshPanel()
        {
            long time = 0;
            JsonValue invadeRecordJson = BJUtility.ReadJsonFromFile(GuildManager.GetInstance().GetGuildPointInvadeFileName());
            if (invadeRecordJson != null && !invadeRecordJson.IsNull())
            {
                time = invadeRecordJson.Get("updateLogTime").GetInt();
            }
            SocketNetCommand command = new SocketNetCommand((short)GuildNetCommand.MsgId.Guild_Point_Init, InitPointSuccess, PointError);
            command.AddField("lastBeInvadeLogTime", time);
            SocketManager.GetInstance().Send(command);
        }
        /// <summary>
        /// 初始化界面成功
        /// </summary>
        /// <param name="json"></param>
        private void InitPointSuccess(JsonValue json)
        {
            BJDebug.LogCG("刚进据点：" + JsonUtility.ToString(json));
            mBattleFightJson = json.Get("battleLogs");
            ////缓存战斗记录
            GuildManager.GetInstance().SetGuildPointBattleRecord(mBattleFightJson);
            // The new logs from the reply come first, then each cached log is appended, and the
            // merged list is saved with the opening time.
            mBeInvadeJson = json.Get("beInvadeLogs");
            ////缓存复仇记录
            JsonValue invadeRecordJson = BJUtility.ReadJsonFromFile(GuildManager.GetInstance().GetGuildPointInvadeFileName());
            if (invadeRecordJson != null && !invadeRecordJson.IsNull())
            {
                for (int i = 0; i < invadeRecordJson.Get("logs").GetLength(); i++)
                {
                    mBeInvadeJson.Add(invadeRecordJson.Get("logs").Get(i));
                }
            }
            GuildManager.GetInstance().SaveGuildPointInvadeRecord(mBeInvadeJson, mRequenstTime);
            mSeekCount = json.Get("todaySearchCount").GetInt();

            //免费查找还是消费查找
            SetSeekType(mSeekCount);
            mInvadeCoutMax = GuildManager.GetInstance().GetGuildPointInvadeCountMax();
            mHelpCountMax = GuildManager.GetInstance().GetGuildPointHelpCountMax();

            //立刻攻打
            GuildManager.GetInstance().SetGuildPointInvadeImediatelyCount(json.Get("todayInvadeByMoneyCount").GetInt());

            //立刻援助
            GuildManager.GetInstance().SetGuildPointRecerveImmediatelyCount(json.Get("todayRecoverByMoneyCount").GetInt());

            // Remaining counts are stored as max minus used today; for example, a max of 5 with 2
            // invades used gives 3, shown as "3/5".
            GuildManager.GetInstance().SetGuildPointInvadeCount(mInvadeCoutMax - json.Get("todayInvadeCount").GetInt());
            GuildManager.GetInstance().SetGuildPointHelpCount(mHelpCountMax - json.Get("todayHelpRecoverCount").GetInt());
            mInvadeCount = GuildManager.GetInstance().GetGuildPointInvadeCount();
            mHelpCount = GuildManager.GetInstance().GetGuildPointHelpCount();
            mAttackValLab.text = string.Format(SCORE, mInvadeCount, mInvadeCoutMax);
            mHelpValLab.text = string.Format(SCORE, mHelpCount, mHelpCountMax);
            GuildManager.GetInstance().SetPointInvadeTeam(json.Get("invadeTeamJa"));
            GuildManager.GetInstance().SetPointInvadeTeamCombat(json.Get("invadeTeamCombat").GetInt());
            GuildManager.GetInstance().SetPointRecoverTeamCombat(json.Get("recoverTeamCombat").GetInt());
            GuildManager.GetInstance().SetTodayReliveCount(json.Get("todayReliveCount").GetInt());
            GuildManager.GetInstance().SetPointRecoverTeam(json.Get("recoverTeamJa"));
            GuildManager.GetInstance().SetPointInvadeAgentHp(json.Get("invadeAgentHpJa"));
            GuildManager.GetInstance().SetToEnterPoint();

            //获取副本Id
            string guildId = GuildManager.GetInstance().GetGuildPointOfGpId();
            if (guildId != null && guildId != string.Empty)
            {
                SocketNetCommand command = new SocketNetCommand((short)GuildNetCommand.MsgId.Guild_Point_Target_Some, TargetSomeOneSuccess, PointError);
                command.AddField("targetGpId", guildId);
                SocketManager.GetInstance().Send(command);
                return;
            }
            else
            {                                              //胜利和失败都会回来据点
                mIsminePoint = true;
            }

            InitPlayerMessage();                          //刷新玩家信息
            RefreshPointMessage(json);                    //刷新据点信息
        }

        /// <summary>
        /// 错误返回信息
        /// </summary>
        /// <param name="json"></param>
        private void PointError(JsonValue json)
        {
            // Only a missing guild is handled: the gp id is cleared, the panel closed, a tip shown
            // and the leave_guild_recovery_3d_ui event broadcast. Other codes are ignored here.
            int errorCode = json.Get("sc").GetInt();
            if (errorCode == NetStatusCode.GUILD_ID_NOT_EXIST)
            {
                GuildManager.GetInstance().SetGuildPointOfGpId(string.Empty);
                mBehavior.gameObject.GetComponent<UIComponent>().End();
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("has_not_in_any_guild"), true);
                //通知恢复池离开调用
                EventNotificationCenter.GetInstance().Broadcast<string>("leave_guild_recovery_3d_ui", string.Empty);
            }
        }

        /// <summary>
        /// 刷新玩家信息
        /// </summary>
        private void InitPlayerMessage()
        {
            // Own-point info comes from local player, hero and guild data, not from the server
            // reply.
            mPlayerIcon.spriteName = PlayerInfo.GetInstance().GetIcon().ToString();
            mPlayerNameLab.text = PlayerInfo.GetInstance().GetName();
            mPlayerLevelLab.text = HeroManager.GetInstance().GetLevel().ToString();
            mPlayerVipLevelLab.text = string.Format(LanguageManager.GetInstance().GetText("vip_level_intro"), PlayerInfo.GetInstance().GetVipLevel());
            mPlayerGuildNameValLab.text = GuildManager.GetInstance().GetGuildInfo().GetGuildName();
        }

        /// <summary>
        /// 刷新玩家的信息
        /// </summary>
        private void RefreshPlayerMessage(JsonValue json)
        {
            // The gp id kept in GuildManager follows what is shown. It is cleared for the own
            // point and set to the target's gpId otherwise, and the next init uses it to reopen
            // that point.
            if (mIsminePoint == true)
            {//我自己的据点
                mTitleLab.text = LanguageManager.GetInstance().GetText("guild_point_main_title");
                GuildManager.GetInstance().SetGuildPointOfGpId(string.Empty);
                InitPlayerMessage();
            }
            else
            {                                               //查找的据点
                mTitleLab.text = LanguageManager.GetInstance().GetText("guild_point_back_my_point");
                // On another player's point the reply must carry targetPlayerInfo with gpId, icon,
                // name, level, vipLevel and societyName.
                JsonValue value = json.Get("targetPlayerInfo");
                GuildManager.GetInstance().SetGuildPointOfGpId(value.Get("gpId").ToString());
                mPlayerIcon.spriteName = value.Get("icon").ToString();
                mPlayerNameLab.text = value.Get("name").GetString();
                mPlayerLevelLab.text = value.Get("level").GetString();
                mPlayerVipLevelLab.text = string.Format(LanguageManager.GetInstance().GetText("vip_level_intro"), value.Get("vipLevel").GetInt());
                mPlayerGuildNameValLab.text = value.Get("societyName").GetString();
            }
        }

        /// <summary>
        /// 单独刷新数据，不刷新整个界面
        /// </summary>
        public void RefreshDateMessage()
        {
            // Rereads the counts GuildManager holds after an item action; the maxima stay as
            // InitPointSuccess loaded them, and logs and seek state are not touched.
            mBattleFightJson = GuildManager.GetInstance().GetGuildPointBattleRecord();
            mInvadeCount = GuildManager.GetInstance().GetGuildPointInvadeCount();
            mHelpCount = GuildManager.GetInstance().GetGuildPointHelpCount();
            mAttackValLab.text = string.Format(SCORE, mInvadeCount, mInvadeCoutMax);
            mHelpValLab.text = string.Format(SCORE, mHelpCount, mHelpCountMax);
        }

        /// <summary>
        /// 刷新据点
        /// </summary>
        private void RefreshPointMessage(JsonValue json)
        {
            // Each item reads its own state from the same reply. The flag shows the own guild's
            // logo, or the target's societyLogo, so a reply for another point must include
            // targetPlayerInfo.
            for (int i = 0; i < mGuildPointItems.Length; i++)
            {
                mGuildPointItems[i].RefreshPoint(json);
                if (mIsminePoint == true)
                {
                    mGuildPointItems[i].SetFlag(GuildManager.GetInstance().GetGuildInfo().GetGuildLogoId());
                }
                else
                {
                    mGuildPointItems[i].SetFlag(json.Get("targetPlayerInfo").Get("societyLogo").GetInt());
                }
            }
        }

        /// <summary>
        /// 查找消费
        /// </summary>
        /// <param name="freeCount"></param>
        private void SetSeekType(int freeCount)
        {
            // Seeking is free while today's count is below the free limit. For example, a limit of
            // 3 with 4 searches made gives seekValue 1, whose cost is looked up, stored and shown.
            if (mSeekCount < GuildManager.GetInstance().GetGuildPointFreeSeekCountMax())
            {
                mSeekCost = 0;
                mFreeSeekWidgh.SetActive(true);
                mCostSeekWidgh.SetActive(false);
            }
            else
            {
                int seekValue = mSeekCount - GuildManager.GetInstance().GetGuildPointFreeSeekCountMax();
                mFreeSeekWidgh.SetActive(false);
                mCostSeekWidgh.SetActive(true);
                mSeekCost = GuildManager.GetInstance().GetGuildPointPaySeekCost(seekValue);
                mCostSeekMessage.text = GuildManager.GetInstance().GetGuildPointPaySeekCost(seekValue).ToString();     //消费查找文本
                // The coin icon's x is set to the label width plus 7, so it follows the length of
                // the cost text; y is kept.
                float x = mCostSeekMessage.width + 7;
                float y = mCostSeekIcon.gameObject.transform.localPosition.y;
                mCostSeekIcon.gameObject.transform.localPosition = new Vector3(x, y, 0);   //金币位置要修改
            }
        }

        /// <summary>
        /// 玩法说明
        /// </summary>
        /// <param name="go"></param>
        private void OnExplain(GameObject go)
        {
            // Opens the rules text panel.
            GuildPointMessagePanelController.Create(ExplainType.GuildPointExplain);
        }

        /// <summary>
        /// 查找战斗记录
        /// </summary>
        /// <param name="go"></param>
        private void OnRecord(GameObject go)
        {
            // Each record list gets TargetSomeOne as its callback, so choosing an entry enters
            // that player's point; the help list receives no logs.
            GuildPointRecordPanelController.Create(GuildPointActionType.attack, TargetSomeOne, mBattleFightJson);
        }

        /// <summary>
        /// 查找复仇
        /// </summary>
        /// <param name="go"></param>
        private void OnReven(GameObject go)
        {
            GuildPointRecordPanelController.Create(GuildPointActionType.revenge, TargetSomeOne, mBeInvadeJson);
        }
        /// <summary>
        /// 查找援助
        /// </summary>
        /// <param name="go"></param>
        private void OnHelp(GameObject go)
        {
            GuildPointRecordPanelController.Create(GuildPointActionType.help, TargetSomeOne, null);
        }
        /// <summary>
        /// 寻找
        /// </summary>
        /// <param name="go"></param>
        private void OnSeek(GameObject go)
        {
            // The seek is refused while point 1 holds a monster, or when the next seek's cost is
            // above the player's coins.
            if (GuildManager.GetInstance().GetGuildPointInfo(1).IsMonster() == true)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_point_seek_limit"), true);
                return;
            }
            if (mSeekCost > KnapsackManager.GetInstance().GetCoin())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("knapsack_item_1001_not_enough_tip"), true);
                return;
            }

            SocketNetCommand command = new SocketNetCommand((short)GuildNetCommand.MsgId.Guild_Point_Seek_Point, SeekPointSuccess, SeekPointFail);
            SocketManager.GetInstance().Send(command);

        }
        /// <summary>
        /// Charges coins only when the reply has costInfo, then counts the seek and recomputes the
        /// next cost before showing the found player's point.
        /// </summary>
        private void SeekPointSuccess(JsonValue json)
        {
            //消费查找金币
            if (json.Get("costInfo").IsNull() == false && json.Get("costInfo") != null)
            {
                RewardManager.GetInstance().ProcessCurrency(json,true,false);
            }
            // The flag is set before the refresh so that RefreshPlayerMessage stores the target gp
            // id and the points take the target's logo.
            mIsminePoint = false;
            mSeekCount = mSeekCount + 1;
            SetSeekType(mSeekCount);
            RefreshPlayerMessage(json);
            RefreshPointMessage(json);
        }

        /// <summary>
        /// 寻找失败
        /// </summary>
        private void SeekPointFail(JsonValue json)
        {
            int errorCode = json.Get("sc").GetInt();
            // This code means no point was found and only shows a tip; any other code goes to
            // PointError.
            if (errorCode == (int)ServerCode.GUILD_POINT_OCCUPY_PLAYER_IS_NULL)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_point_no_seek_point"), true);
            }
            else
            {
                PointError(json);
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="go"></param>
        private void OnExit(GameObject go)
        {
            // On the own point, the gp id is cleared, the guild panel tip refreshed and the invade
            // logs saved, so revenge marks are kept before the panel closes. On another point, the
            // first tap only returns home.
            if (mIsminePoint == true)
            {
                GuildManager.GetInstance().SetGuildPointOfGpId(string.Empty);
                GuildManager.GetInstance().SetGuildPointTipInGuildPanel();
                GuildManager.GetInstance().SaveGuildPointInvadeRecord(mBeInvadeJson, mRequenstTime);
                mBehavior.gameObject.GetComponent<UIComponent>().End();
            }
            else
            {
                // Sent without lastBeInvadeLogTime; BackMyPointSuccess redraws only the points and
                // player info, not the counters or logs.
                SocketNetCommand command = new SocketNetCommand((short)GuildNetCommand.MsgId.Guild_Point_Init, BackMyPointSuccess, PointError);
                SocketManager.GetInstance().Send(command);
            }
        }

        /// <summary>
        /// 回到我自己的据点，
        /// </summary>
        private void BackMyPointSuccess(JsonValue json)
        {
            // Set first so that the refresh clears the gp id and shows the own guild's flag.
            mIsminePoint = true;
            RefreshPointMessage(json);
            RefreshPlayerMessage(json);
        }

        /// <summary>
        /// 复仇的时候，进入该玩家的据点
        /// </summary>
        /// <param name="playerId"></param>
        private void TargetSomeOne(string playerId, string revengeLogId)
        {
            // The log id is kept so the reply handlers can mark that entry avenged; a non-empty id
            // must be numeric, since long.Parse throws otherwise.
            mRevengeLogId = revengeLogId;
            SocketNetCommand command = new SocketNetCommand((short)GuildNetCommand.MsgId.Guild_Point_Target_Some, TargetSomeOneSuccess, TarGetSomeOneFail);
            command.AddField("targetGpId", playerId);
            if (revengeLogId != null && revengeLogId != string.Empty)
            {
                command.AddField("logId", long.Parse(revengeLogId));
            }
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// 进入失败
        /// </summary>
        /// <param name="json"></param>
        private void TarGetSomeOneFail(JsonValue json)
        {
            // Shows the server's er text, marks the matching revenge entry avenged just as on
            // success, then passes the reply to PointError for the missing-guild case.
            WeakTipController.Create(json.Get("er").GetString(), true);
            for (int i = 0; i < mBeInvadeJson.GetLength(); i++)
            {
                if (mRevengeLogId == null || mRevengeLogId == string.Empty)
                {
                    break;
                }
                if (mBeInvadeJson.Get(i).Get("id").GetString() == mRevengeLogId)
                {
                    // Remove followed by Add replaces the hasAvenge value with 1; the list is
                    // saved at once.
                    mBeInvadeJson.Get(i).Remove("hasAvenge");
                    mBeInvadeJson.Get(i).Add("hasAvenge", 1);
                    GuildManager.GetInstance().SaveGuildPointInvadeRecord(mBeInvadeJson, mRequenstTime);
                    break;
                }
            }
            mRevengeLogId = string.Empty;
            PointError(json);
        }

        /// <summary>
        /// 进入到某个玩家的据点成功
        /// </summary>
        /// <param name="json"></param>
        private void TargetSomeOneSuccess(JsonValue json)
        {
            // The loop stops at once when no revenge id is set, as for the gp-id request sent from
            // InitPointSuccess.
            for (int i = 0; i < mBeInvadeJson.GetLength(); i++)
            {
                if (mRevengeLogId == null || mRevengeLogId == string.Empty)
                {
                    break;
                }
                if (mBeInvadeJson.Get(i).Get("id").GetString() == mRevengeLogId)
                {
                    mBeInvadeJson.Get(i).Remove("hasAvenge");
                    mBeInvadeJson.Get(i).Add("hasAvenge", 1);
                    GuildManager.GetInstance().SaveGuildPointInvadeRecord(mBeInvadeJson, mRequenstTime);
                    break;
                }
            }
            // Cleared so that the next target request does not mark an entry again.
            mRevengeLogId = string.Empty;
            mIsminePoint = false;
            RefreshPlayerMessage(json);
            RefreshPointMessage(json);
        }

        /// <summary>
        /// 销毁面板时候移除监听
        /// </summary>
        public void OnDestroy()
        {
            // Must run when the panel is destroyed; otherwise the listener stays registered with
            // this panel's LeavePoint.
            EventNotificationCenter.GetInstance().RemoveListener<string>("guild_point_dongt_have", LeavePoint);
        }

        /// <summary>
        /// 网络错误返回
        /// </summary>
        /// <param name="key"></param>
        private void LeavePoint(string key)
        {
            // Same exit as the missing-guild branch of PointError: clear the gp id, close, show a
            // tip, broadcast.
            GuildManager.GetInstance().SetGuildPointOfGpId(string.Empty);
            mBehavior.gameObject.GetComponent<UIComponent>().End();
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("has_not_in_any_guild"), true);
            EventNotificationCenter.GetInstance().Broadcast<string>("leave_guild_recovery_3d_ui", string.Empty);
        }
    }
}
