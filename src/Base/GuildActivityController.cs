/*
 * Shows the guild activity list: four fixed activity items plus a guild boss item whose button
 * state comes from the server. The constructor only registers a "NextFrame" listener. When that
 * event fires, Init fills the grid, then either requests boss info or, if the level check fails,
 * adds the boss item as not opened. Boss info responses set mPreOpenTime and mOpenedCount, which
 * feed both the remaining-opens text and the fight-time check. Every item click goes through
 * OnActivityClick, which dispatches on the item's title key. Boss clicks then branch on the item's
 * current button key.
 */
using UnityEngine;
using System;
namespace Base
{
    /// <summary>
    /// 公会活动界面
    /// </summary>
    public class GuildActivityController
    {
        public const string GUI_PATH = "GuildActivityPanel";


        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        /// <summary>
        /// 关闭界面按钮
        /// </summary>
        private GameObject mCloseBtn;
        /// <summary>
        /// 装配活动小界面节点
        /// </summary>
        private UIGrid mItemGrid;
        /// <summary>
        /// 节点预设组件
        /// </summary>
        private GameObject mPreItem;
        /// <summary>
        /// 公会Boss节点的控制器
        /// </summary>
        private GuildActivityItemController mGuildBossItemController;
        /// <summary>
        /// Opening time taken from the last boss info response and compared with the current time
        /// in OnBeginGuildBossFight. It stays 0 until a response arrives with a non-null bossInfo.
        /// </summary>
        private int mPreOpenTime;
        /// <summary>
        /// Number of boss opens already used. It is subtracted from guildBossCanOpenCounts for the
        /// description text and for the finished-or-reopen choice.
        /// </summary>
        private int mOpenedCount;
        public GuildActivityController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mCloseBtn = mBehavior.GetCtrl("guild_close_btn");
            mItemGrid = mBehavior.GetCtrl("guild_standitem_grid").GetComponent<UIGrid>();
            mPreItem = mBehavior.GetCtrl("guild_activityitem_go");
            // The template stays hidden, so only the clones made from it by
            // GuildActivityItemController.Create are visible in the grid.
            mPreItem.SetActive(false);
            UIEventListener.Get(mCloseBtn).onClick = OnClose;
            // Init is not called from the constructor. The item list is built only when
            // "NextFrame" is raised on the root, and the listener is keyed by this panel's
            // instance ID.
            mRoot.AddEventListener("NextFrame", NextFrame, mBehavior.gameObject.GetInstanceID().ToString());
        }

        /// <summary>
        /// 创建活动弹版
        /// </summary>
        /// <returns></returns>
        public static GuildActivityController Create()
        {
            // No Init call here, because the items are built later by the NextFrame listener.
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            var ctr = BaseBehavior.GetControllerObj<GuildActivityController>(go);
            return ctr;
        }

        private void Init()
        {
            // All four fixed items are cloned from the same template under the grid and share
            // OnActivityClick. That handler tells them apart only by their title key.
            GuildActivityItemController.Create(mItemGrid.gameObject, mPreItem,
                new GuildActivityInfo(GuildLanguageString.GetInstance().guild_title_worshipincentive, GuildLanguageString.GetInstance().guild_title_icoming)).onClick
                += OnActivityClick;
            GuildActivityItemController.Create(mItemGrid.gameObject, mPreItem,
                new GuildActivityInfo(GuildLanguageString.GetInstance().guild_title_rainbowfruit, GuildLanguageString.GetInstance().guild_title_pickup)).onClick
                += OnActivityClick;

            GuildActivityItemController.Create(mItemGrid.gameObject, mPreItem,
                new GuildActivityInfo(GuildLanguageString.GetInstance().guild_title_darkhit, GuildLanguageString.GetInstance().guild_title_join)).onClick
                += OnActivityClick;
            GuildActivityItemController.Create(mItemGrid.gameObject, mPreItem,
                new GuildActivityInfo(GuildLanguageString.GetInstance().guild_title_lockdemon, GuildLanguageString.GetInstance().guild_title_join_lock)).onClick
                += OnActivityClick;
            mItemGrid.Reposition();
            // The server is asked only when the guild level passes the boss check. Otherwise the
            // boss item is created directly with state 0 (not opened) and no request is sent.
            if (GuildCommonFunc.JudgeWhetherCanOpenModule(GuildManager.GetInstance().GetGuildConfig().guildBossOpenLv))
            {
                SendGetGuildBossInfo();
            }
            else
            {
                CreateOrRefreshGuildBossItem(0);
            }
            
        }

        void NextFrame(GameObject go)
        {
            Init();
        }

        /// <summary>
        /// 触发活动点击事件
        /// </summary>
        /// <param name="activityItemController"></param>
        private void OnActivityClick(GuildActivityItemController acitivityItemController)
        {
            // A click on an item whose title key matches none of these three branches has no
            // effect here.
            if (acitivityItemController.guildActivityInfo.activityTitlekey.Equals(GuildLanguageString.GetInstance().guild_title_worshipincentive))
            {
                GuildWorshipIncentiveController.Create();
            }
            else if (acitivityItemController.guildActivityInfo.activityTitlekey.Equals(GuildLanguageString.GetInstance().guild_title_lockdemon))
            {
                GuildLockDemonController.Create();
            }
            else if (acitivityItemController.guildActivityInfo.activityTitlekey.Equals(GuildLanguageString.GetInstance().guild_title_guildboss))
            {
                OnGuildBossClick(acitivityItemController);
            }
        }

        /// <summary>
        /// 点击工会boss活动的时候
        /// </summary>
        /// <param name="activityItemController"></param>
        private void OnGuildBossClick(GuildActivityItemController activityItemController)
        {
            if (activityItemController == null)
            {
                return;
            }

            // The button key doubles as the boss state. It is last set by
            // CreateOrRefreshGuildBossItem, RefreshBtnKey or OnBeginGuildBossFight. In the
            // not-opened state, only the president gets a confirm dialog; other members get a tip.
            if (activityItemController.guildActivityInfo.btnTitleKey.Equals(GuildLanguageString.GetInstance().guild_title_dont_turnon))
            {
                if (GuildManager.GetInstance().GetPlayerGuildDuty() == GuildDuty.GUILD_DUTY_PRESIDENT)
                {
                    TalraTo.ConfirmDlg.CreateConfirm(OnYesOpenGuildBoss, OnNoOpenGuildBoss,
                        GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().tip_is_sure_open_guild_boss));
                }
                else
                {
                    GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().guild_title_president_not_open_activity);
                }
            }
            else if (activityItemController.guildActivityInfo.btnTitleKey.Equals(GuildLanguageString.GetInstance().guild_already_finish))
            {
                GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().guild_title_activity_already_finish);
            }
            else if (activityItemController.guildActivityInfo.btnTitleKey.Equals(GuildLanguageString.GetInstance().guild_title_fight))
            {
                OnBeginGuildBossFight();
            }
        }

        private void OnYesOpenGuildBoss(GameObject go)
        {
            // Confirming sends the open request. The matching no-handler is empty, so declining
            // triggers nothing in this class.
            SendOpenGuildBossCommand();
        }

        private void OnNoOpenGuildBoss(GameObject go)
        {

        }

        #region Guild Boss主界面请求和Boss通知开启处理
        private void SendGetGuildBossInfo()
        {
            SocketNetCommand command = new SocketNetCommand(mBehavior,
                                                                NetProtocol.ON_GUILD_GET_GUILDBOSS_INFO,
                                                                 GetGuildBossInfo,
                                                                 GetGuildBossInfoFail);
            SocketManager.GetInstance().Send(command);
        }
        private void GetGuildBossInfo(JsonValue jsonValue)
        {
            // bossActiveStatus is passed straight to CreateOrRefreshGuildBossItem, which maps 0, 1
            // and 2 to button keys.
            int state = jsonValue.Get("bossActiveStatus").GetInt();
            var bossInfo = jsonValue.Get("bossInfo");
            // When bossInfo is null, the previous open time and count are kept, and they start at
            // 0.
            if (!bossInfo.IsNull())
            {
                mPreOpenTime = bossInfo.Get("openTime").GetInt();
                mOpenedCount = bossInfo.Get("openCount").GetInt();
            }
            CreateOrRefreshGuildBossItem(state);
        }

        private void GetGuildBossInfoFail(JsonValue jsonValue)
        {
            // On failure no boss item is created. A level shortfall reruns the module check with
            // true, ignoring its result, and any other code shows a generic tip.
            int sc = jsonValue.Get("sc").GetInt();

            //工会没有达到等级
            if (sc == NetStatusCode.GUILD_LEVEL_NOT_ENOUGH)
            {
                GuildCommonFunc.JudgeWhetherCanOpenModule(GuildManager.GetInstance().GetGuildConfig().guildBossOpenLv, true);
            }
            else
            {
                GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().tip_get_guild_boss_info_fail);
            }
        }

        /// <summary>
        /// 创建创建或者更新工会Boss节点，state=0 未开启， state=1 可以挑战， state=2活动已经结束
        /// </summary>
        private void CreateOrRefreshGuildBossItem(int bossState)
        {
            // A state outside 0, 1 and 2 leaves the button key empty.
            string btnkey = string.Empty;
            if (bossState == 0)
            {
                btnkey = GuildLanguageString.GetInstance().guild_title_dont_turnon;
            }
            else if (bossState == 1)
            {
                btnkey = GuildLanguageString.GetInstance().guild_title_fight;
            }
            else if (bossState == 2)
            {
                btnkey = GuildLanguageString.GetInstance().guild_already_finish;
            }
            // Only the first call creates the item and subscribes to its click. Later calls update
            // the key and description in place, so no duplicate item or handler appears.
            if (mGuildBossItemController == null)
            {
                mGuildBossItemController = GuildActivityItemController.Create(mItemGrid.gameObject, mPreItem,
                new GuildActivityInfo(GuildLanguageString.GetInstance().guild_title_guildboss, btnkey, GetGuildBossDesc()));
                mGuildBossItemController.onClick += OnActivityClick;
            }
            else
            {
                mGuildBossItemController.RefreshBtnKey(btnkey);
                mGuildBossItemController.RefreshDesc(GetGuildBossDesc());
            }
            mItemGrid.Reposition();
        }

        private string GetGuildBossDesc()
        {
            var guildConfig = GuildManager.GetInstance().GetGuildConfig();
            // Example: begin hour 20, end hour 22, can-open count 3 and mOpenedCount 1 format as
            // 20, 22 and 2 remaining opens.
            return string.Format(GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().tip_guild_boss_can_open_hour), guildConfig.guildBossOpenBeginHour,
                guildConfig.guildBossOpenEndHour, guildConfig.guildBossCanOpenCounts - mOpenedCount);
        }

        private void SendOpenGuildBossCommand()
        {
            SocketNetCommand command = new SocketNetCommand(mBehavior,
                                                                NetProtocol.ON_GUILD_OPEN_GUILDBOSS_ACTIVITY,
                                                                 OpenGuildBossCommand,
                                                                 OpenGuildBossCommandFail);
            SocketManager.GetInstance().Send(command);
        }
        private void OpenGuildBossCommand(JsonValue jsonValue)
        {
            // After a successful open, the boss info is fetched again so the item shows the
            // server's new state instead of a locally guessed one.
            SendGetGuildBossInfo();
            GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().tip_open_activity_success);
        }
        private void OpenGuildBossCommandFail(JsonValue jsonValue)
        {
            int sc = jsonValue.Get("sc").GetInt();
            if (sc == NetStatusCode.GUILD_BOSS_NOT_IN_OPEN_TIME)
            {
                GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().tip_guild_boss_not_in_open_time);
            }
            else if (sc == NetStatusCode.GUILD_BOSS_ACTIVITY_ALREADY_OPEN)
            {
                GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().tip_guild_boss_already_open);
                // If the server reports the boss as already open, the button switches to fight
                // locally without fetching the info again.
                OnGuildBossActivityAlreadyOpen();
            }
            else
            {
                GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().guild_title_dont_turnon);
            }
        }

        /// <summary>
        /// 公会BOSS已经开启
        /// </summary>
        private void OnGuildBossActivityAlreadyOpen()
        {
            // The boss item exists at this point, because this path is reached only from a click
            // on it.
            mGuildBossItemController.RefreshBtnKey(GuildLanguageString.GetInstance().guild_title_fight);
        }

        private void OnBeginGuildBossFight()
        {
            // Example: opened at 1000 with a 30-minute duration gives an end of 1000 + 1800 =
            // 2800, with minutes treated as seconds via ×60. At a current time of 2800 or later
            // the fight is over. The button then shows finished when no opens remain (limit 3,
            // opened 3 gives 0 < 1) and not-opened otherwise. Before 2800 the fight request is
            // sent.
            if (mPreOpenTime + 60 * GuildManager.GetInstance().GetGuildConfig().guildBossContinuesMins
                <= GameManager.GetInstance().GetCurrentTime())
            {
                GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().guild_title_activity_already_finish);
                if (GuildManager.GetInstance().GetGuildConfig().guildBossCanOpenCounts - mOpenedCount < 1)
                {
                    mGuildBossItemController.RefreshBtnKey(GuildLanguageString.GetInstance().guild_already_finish);
                }
                else
                {
                    mGuildBossItemController.RefreshBtnKey(GuildLanguageString.GetInstance().guild_title_dont_turnon);
                }
            }
            else
            {
                SendGuildBossFightCommand();
            }
        }

        private void SendGuildBossFightCommand()
        {
            SocketNetCommand command = new SocketNetCommand(mBehavior,
                                                                NetProtocol.ON_GUILD_BOSS_FIGHT,
                                                                 GuildBossFightCommand,
                                                                 GuildBossFightCommandFail);
            SocketManager.GetInstance().Send(command);

        }
        private void GuildBossFightCommand(JsonValue jsonValue)
        {
            // The two entries are gathered into a JSON array and handed to EnterBattleScene with
            // the server response and the boss battle type.
            JsonValue requestData = JsonValue.Array();
            requestData.Add("GuildMainPanel/;23318");
            requestData.Add("GuildMainPanel/guild_activites_btn/;23335");
            GuildCommonFunc.EnterBattleScene(jsonValue, TBBattleType.societyBossBattle, requestData);
        }
        private void GuildBossFightCommandFail(JsonValue jsonValue)
        {
            GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().guild_tip_get_attack_info_fail);
        }

        #endregion
        private void OnClose(GameObject go)
        {
            mRoot.End();
        }
    }
}
