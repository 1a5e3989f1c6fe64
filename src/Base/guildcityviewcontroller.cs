/*
 * Shows one city of the guild fight: its title, remaining badge count, and one row per defending
 * player's team, padded with empty rows up to the configured maximum. Create builds the panel from
 * a prefab and calls Init. Init sends one team-info request per defender. It also starts a timer,
 * built with the 10-second interval field, whose callback asks the server for the city's badge
 * count again. Each team reply, successful or failed, bumps a shared counter, and the empty rows
 * are added only when that counter equals the defender count. Attacking an enemy city first checks
 * the remaining attack count and may ask for confirmation. It then either enters a battle or
 * applies a direct capture locally.
 */
using System;
using UnityEngine;
using System.Linq;

namespace Base
{
    public class GuildCityViewController
    {
        private const string GUI_PATH = "GuildCityViewPanel";
        LSharpBehavior mBehavior;
        UIComponent mRoot;
        BaseStandWindowUiController mUiController;
        UILabel mStarLabel;
        GameObject mPreItem;
        GameObject mLeaveBtn;
        BJLanguageTextPair mLeaveTitle;
        GameObject mAttackBtn;
        BJLanguageTextPair mAttackTitle;
        GameObject mAttackLogBtn;
        BJLanguageTextPair mAttacklogTitle;
        GuildStandScrollViewController mScrollView;

        /// <summary>
        /// City being shown. Its defender list drives both the team requests and the number of
        /// placeholder rows, and its badgeNum is the base for local badge updates.
        /// </summary>
        GuildCityInfo mCityInfo;
        /// <summary>
        /// Number of defender team requests answered so far, failures included; compared with
        /// defenceInfo.Count to know when every reply is in.
        /// </summary>
        int mCurGetDefInfoNum;
        /// <summary>
        /// Optional listener told the badge number each time the star label is redrawn, whether
        /// from Init, a timer poll or a direct capture.
        /// </summary>
        public Action<int> actRefreshBadgeNum;

        Timer mTimer;
        readonly float guild_city_badge_refresh_interval_time = 10f; //军团城市霸座次数刷新倒计时

        public GuildCityViewController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mUiController = new BaseStandWindowUiController(mBehavior, string.Empty, null);
            mUiController.actOnClose = OnClose;
            mStarLabel = mBehavior.GetLabel("guild_star_label");
            mPreItem = mBehavior.GetCtrl("guild_cityviewitem_go");
            // The item template stays hidden; each row is a clone of it that the item's Create
            // activates.
            mPreItem.SetActive(false);
            mLeaveBtn = mBehavior.GetCtrl("guild_leave_btn");
            mLeaveTitle = mBehavior.GetTextPair("guild_leavetitle_label");
            mLeaveTitle.key = GuildLanguageString.GetInstance().guild_title_leave;
            mAttackBtn = mBehavior.GetCtrl("guild_attack_btn");
            mAttackTitle = mBehavior.GetTextPair("guild_attacktitle_label");
            mAttackTitle.key = "battle_prop_attack";
            mAttackLogBtn = mBehavior.GetCtrl("guild_attacklog_btn");
            mAttacklogTitle = mBehavior.GetTextPair("guild_attacklogtitle_label");
            mAttacklogTitle.key = GuildLanguageString.GetInstance().guild_title_attacklog;
            mScrollView = new GuildStandScrollViewController(mBehavior, "1");
        }

        public static GuildCityViewController Create(GuildCityInfo cityInfo)
        {
            GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GuildCityViewController c = BaseBehavior.GetControllerObj<GuildCityViewController>(panelObj);
            // Init is private, so Create is the only way a city panel receives its data.
            c.Init(cityInfo);
            return c;
        }

        private void Init(GuildCityInfo cityInfo)
        {
            mCityInfo = cityInfo;
            Refresh();
            // The counter must be zero before the requests below go out, since every reply
            // increments it.
            mCurGetDefInfoNum = 0;
            string cityName = string.Empty;
            // Enemy cities get a localized prefix before the name. Only one of the attack and
            // attack-log buttons is shown: attack for enemy cities, the log for own ones.
            if (cityInfo.isEnemy)
            {
                cityName = GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().guild_title_enemy_city_prefix);
            }
            mUiController.RefreshTitle(cityName + cityInfo.cityName);
            mAttackBtn.SetActive(cityInfo.isEnemy);
            mAttackLogBtn.SetActive(!cityInfo.isEnemy);
            RefreshBadgeNum(mCityInfo.badgeNum);
            UIEventListener.Get(mLeaveBtn).onClick = OnLeave;
            UIEventListener.Get(mAttackBtn).onClick = OnAttack;
            UIEventListener.Get(mAttackLogBtn).onClick = OnAttackLog;
            // One team request per defender, keyed by gpId; a row is added only when its reply
            // arrives.
            for (int i = 0; i < cityInfo.defenceInfo.Count; ++i)
            {
                SendGetPlayerTeamInfo(cityInfo.defenceInfo[i].gpId);
            }
            // With no defenders the counter already equals the count (0 == 0), so all placeholder
            // rows are added here at once. Otherwise nothing happens yet and the last reply
            // triggers it.
            AddNoDataItem();

            // Polling timer for the remaining badge count; OnClose stops it.
            mTimer = Timer.Create(mBehavior.gameObject, OnRefreshBadgeTimer, 0f, guild_city_badge_refresh_interval_time);
            mTimer.StartTimer();
        }

        public void Refresh()
        {
            mLeaveTitle.Refresh();
            mAttackTitle.Refresh();
            mAttacklogTitle.Refresh();
        }

        private void RefreshBadgeNum(int num)
        {
            // The second argument is the configured initial badge number minus the current one.
            // For example, an initial 5 and num 2 gives GetStarString(2, 3).
            mStarLabel.text = GuildCommonFunc.GetStarString(num, GuildManager.GetInstance().GetGuildConfig().guildFightCityInitialBadgeNum - num);
            if (actRefreshBadgeNum != null)
            {
                actRefreshBadgeNum(num);
            }
        }

        private void OnRefreshBadgeTimer(float time)
        {
            // Ignores the elapsed time and only requests this city's badge count.
            SendGetCityRemainBadgeNumCommand(mCityInfo.cityId);
        }

        private void SendGetCityRemainBadgeNumCommand(string cityId)
        {
            SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_GUILD_FIGHT_GET_CITY_BADGE_INFO,
                                                                 SendGetCityRemainBadgeNum,
                                                                 SendGetCityRemainBadgeNumFail);
            command.AddField("cityId", cityId);

            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// Reads the field spelled badageNum as the server sends it and redraws the star label. A
        /// failed poll leaves the label unchanged.
        /// </summary>
        private void SendGetCityRemainBadgeNum(JsonValue jsonValue)
        {
            int badgeNum = jsonValue.Get("badageNum").GetInt();
            RefreshBadgeNum(badgeNum);
        }

        private void SendGetCityRemainBadgeNumFail(JsonValue jsonValue)
        {

        }

        // request player battle team info
        private void SendGetPlayerTeamInfo(string gpid)
        {
            SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_GET_TARGET_EMBATTLEINFO_REQUEST,
                                                                    GetPlayerTeamInfo,
                                                                    GetPlayerTeamInfoFail);
            command.AddField("targetGpId", gpid);
            command.AddField("teamKey", "arenaDefendTeam");
            SocketManager.GetInstance().Send(command);
        }

        private void GetPlayerTeamInfo(JsonValue jsonValue)
        {
            // Each successful reply becomes a filled row under the scroll grid, cloned from the
            // hidden template.
            GuildCityViewItemController.Create(mScrollView.grid.gameObject, mPreItem, jsonValue);
            mScrollView.Reposition();
            mCurGetDefInfoNum++;
            AddNoDataItem();
        }
        private void GetPlayerTeamInfoFail(JsonValue jsonValue)
        {
            // A failed reply still counts as answered so the placeholder step is not blocked; no
            // row is added for that defender.
            mCurGetDefInfoNum++;
            AddNoDataItem();
        }

        private void AddNoDataItem()
        {
            // Runs once the last reply is counted. Example: a maximum of 5 and 3 defenders gives 2
            // rows built with null data, which the item shows as empty. If the defender count
            // reaches the maximum, left is 0 or less and no rows are added.
            if (mCurGetDefInfoNum == mCityInfo.defenceInfo.Count)
            {
                int allCount = GuildManager.GetInstance().GetGuildConfig().guildFightCityMaxDefencePlayerNum;
                int left = allCount - mCityInfo.defenceInfo.Count;
                for (int i = 0; i < left; ++i)
                {
                    GuildCityViewItemController.Create(mScrollView.grid.gameObject, mPreItem, null);
                }
                mScrollView.Reposition();
            }
        }

        private void OnClose()
        {
            // The timer is stopped before the panel ends so no further badge polls are sent for
            // it.
            if (mTimer != null)
            {
                mTimer.StopTimer();
            }
            mRoot.End();
        }

        private void OnLeave(GameObject go)
        {
            OnClose();
        }

        private void OnAttackLog(GameObject go)
        {
            GuildAttackLogController.Create(mCityInfo.cityId);
        }

        private void OnAttack(GameObject go)
        {
            //行动力不足
            int canAttackCount = GuildManager.GetInstance().GetGuildFightCanAttackCounts();
            // Order of checks: with no attacks left it stops with a tip; a city with no defenders
            // is attacked at once; a defended city with zero badges needs confirmation; any other
            // defended city is attacked directly.
            if (canAttackCount < 1)
            {
                GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().tip_attack_counts_not_enough);
                return;
            }

            if (mCityInfo.defenceInfo.Count == 0)
            {
                AttackCity();
            }
            else if (mCityInfo.badgeNum == 0)
            {
                // Confirm starts the attack; cancel does nothing.
                TalraTo.ConfirmDlg.CreateConfirm(OnNoBadgeAttackConfirm, OnNoBadgeAttackCancel,
                    GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().guild_tip_attack_not_badge_city));
            }
            else
            {
                AttackCity();
            }
        }

        private void OnNoBadgeAttackConfirm(GameObject go)
        {
            AttackCity();
        }

        private void OnNoBadgeAttackCancel(GameObject go) {}

        private void AttackCity()
        {
            // Only the target city id is sent. The reply decides between a direct capture and a
            // real battle.
            SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_GUILD_FIGHT_BEGIN_FIGHT,
                                                                    OnBeginAttackCity,
                                                                    OnBeginAttackCityFail);
            command.AddField("targetCityId", mCityInfo.cityId);
            SocketManager.GetInstance().Send(command);
        }

        private void OnBeginAttackCity(JsonValue jsonValue)
        {
            JsonValue battleParam = jsonValue.Get("battleParam");
            // A missing or JSON-null battleParam means there is no battle to fight, and the reply
            // carries the gained badge count instead.
            if (battleParam == null || battleParam.IsNull())
            {
                //直接攻陷
                int gainBadgeNum = jsonValue.Get("gainBadageNum").GetInt();
                TalraTo.ConfirmDlg.CreateInfo(GuildCommonFunc.GetTextFromKeyArgs( GuildLanguageString.GetInstance().guild_tip_not_defence_direct_victory,gainBadgeNum.ToString()));
                OnAttackNoDefenceMemCity(gainBadgeNum);
            }
            else
            {
                // Path list handed to EnterBattleScene together with the whole reply and the guild
                // battle type.
                JsonValue stack = JsonValue.Array();
                stack.Add("GuildMainPanel/;23318");
                stack.Add("GuildMainPanel/guild_fight_btn/;23338");
                stack.Add("GuildFightPanel/guild_enterfight_btn");
                GuildCommonFunc.EnterBattleScene(jsonValue, TBBattleType.societyBattle, stack);
            }
        }

        private void OnBeginAttackCityFail(JsonValue jsonValue)
        {
            // A failed start only shows a tip; no counts change.
            GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().guild_tip_get_attack_info_fail);
        }

        private void OnAttackNoDefenceMemCity(int gainBadgeNum)
        {
            // Local update only: the badge shown is the cached city badgeNum minus the gain, for
            // example 3 - 1 = 2. It stays until the next timer poll replaces it with the server
            // value.
            RefreshBadgeNum(mCityInfo.badgeNum - gainBadgeNum);
            GuildManager.GetInstance().ChangeGuildFightCanAttackCounts(-1, false); //成功攻陷一个节点则可攻陷次数减1
            // The gain is added to the guild badge total. Both manager calls here pass false,
            // whereas the fight-info reply passes server values with true.
            GuildManager.GetInstance().ChangeGuildFightTotalBageNums(gainBadgeNum, false);
            EventNotificationCenter.GetInstance().Broadcast("event_guildfight_refresh_attackbadgenums"); //行动力变化
        }
    }
}
