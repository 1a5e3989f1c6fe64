/*
 * Drives the guild-fight panel that shows a row of city slots for the player's guild and a row for
 * the enemy guild. Create loads the panel, Refresh stores the fight data and stage and fills the
 * header, and Init builds the city items on the root's "NextFrame" event, adjusts buttons for the
 * stage and starts a repeating 10-second timer. The timer hands control to the owner through
 * actRefreshGuildFightData, new data comes back through RefreshAllInfo, and the "End" event stops
 * the timer and the notification listener. The stage decides which buttons show and what a city
 * click opens; per the code's own comment, stage 3 is the attack stage.
 */
using UnityEngine;
using TalraTo;
using System.Collections.Generic;

namespace Base
{
    public class GuildCityController
    {
        private const string GUI_PATH = "GuildSetDefencePanel";

        private LSharpBehavior mBehavior;
        private UIComponent mRoot;

        private GuildStandScrollViewController mScrollView;

        private GameObject mCloseBtn, mAutoSetBtn;
        private BJLanguageTextPair mSetMemberTitle;
        private UILabel mFightTimeLabel;
        private UILabel mCanAttackNums;
        private UILabel mSelfGuildName;
        private UILabel mSelfBadgeNum;
        private UILabel mEnemyGuildName;
        private UILabel mEnemyBadgeNum;
        private GameObject[] mSelfCityParent;
        private GameObject[] mEnemyCityParent;
        private GameObject mPreItem;
        private GameObject mDefenceLineUpBtn;
        private BJLanguageTextPair mDefenceLineUpTitle;
        private GameObject mAttackLineUpBtn;
        private BJLanguageTextPair mAttackLineUpTitle;

        /// <summary>
        /// Read once from the guild config in the constructor; it sets the length of both
        /// city-parent arrays and so how many items Init builds per side.
        /// </summary>
        private int mGuildFightMaxCityNum;
        private GuildFightInfo mGuildFightSelfInfo;
        private GuildFightInfo mGuildFightEnemyInfo;
        private List<GuildCityItemController> mGuildSelfCityItemController;
        private List<GuildCityItemController> mGuildEnemyCityItemController;

        /// <summary>
        /// Fight stage passed to Refresh: 1 and 2 open the defender picker on click, 3 is the
        /// attack stage; Init and OnCityClick both branch on it.
        /// </summary>
        private int mStage;
        private JsonValue mEnemyGuildBasicInfo;
        /// <summary>
        /// City last clicked; OnRefreshBadgeNum writes into it, so OnCityClick must have set it
        /// before a city view reports a new badge count.
        /// </summary>
        private GuildCityItemController mCurChoseCityItem;
        private Timer mTimer;

        /// <summary>
        /// Invoked after the server accepts the auto-assign request, once the member-to-city map
        /// has been cleared.
        /// </summary>
        public System.Action actAutoSetMember;
        /// <summary>
        /// Invoked on each timer tick; this class fetches no data itself, so the owner must supply
        /// any reload.
        /// </summary>
        public System.Action actRefreshGuildFightData;

        //刷新工会贡献信息间隔时间：10秒
        private readonly float guild_refresh_guild_fight_data_interval_time = 10f;

        /// <summary>
        /// Looks up every widget by name and sets the fixed title keys; fight data is not available
        /// yet and arrives through Refresh.
        /// </summary>
        public GuildCityController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

            mScrollView = new GuildStandScrollViewController(mBehavior, "");

            mCloseBtn = mBehavior.GetCtrl("guild_close_btn");

            mAutoSetBtn = mBehavior.GetCtrl("guild_setmember_btn");

            mSetMemberTitle = mBehavior.GetTextPair("guild_setmembertitle_label");
            mSetMemberTitle.key = GuildLanguageString.GetInstance().guild_title_setmember;

            mFightTimeLabel = mBehavior.GetLabel("guild_fighttime_label");

            mCanAttackNums = mBehavior.GetLabel("guild_canattacknums_label");
            mSelfGuildName = mBehavior.GetLabel("guild_selfguildname_label");
            mSelfBadgeNum = mBehavior.GetLabel("guild_selfbadgenum_label");

            mEnemyGuildName = mBehavior.GetLabel("guild_enemyguildname_label");
            mEnemyBadgeNum = mBehavior.GetLabel("guild_enemybadgenum_label");

            mGuildFightMaxCityNum = GuildManager.GetInstance().GetGuildConfig().guildFightCityNum;
            mSelfCityParent = new GameObject[mGuildFightMaxCityNum];
            mEnemyCityParent = new GameObject[mGuildFightMaxCityNum];
            // Slots are numbered from 1 in the widget names: with a city count of 3, indexes 0 to
            // 2 look up guild_selfcitypos_go1 to go3 and the enemy equivalents.
            for (int i = 0; i < mGuildFightMaxCityNum; i++)
            {
                mSelfCityParent[i] = mBehavior.GetCtrl("guild_selfcitypos_go" + (i + 1).ToString());
                mEnemyCityParent[i] = mBehavior.GetCtrl("guild_enemycitypos_go" + (i + 1).ToString());
            }

            mPreItem = mBehavior.GetCtrl("guild_cityitem_go");
            // The template stays hidden; each clone is activated by
            // GuildCityItemController.Create.
            mPreItem.SetActive(false);

            mDefenceLineUpBtn = mBehavior.GetCtrl("guild_defencelineup_btn");
            mDefenceLineUpTitle = mBehavior.GetTextPair("guild_defencelineup_label");
            mDefenceLineUpTitle.key = GuildLanguageString.GetInstance().guild_title_defencelineup;
            mAttackLineUpBtn = mBehavior.GetCtrl("guild_attacklineup_btn");
            mAttackLineUpTitle = mBehavior.GetTextPair("guild_attacklineup_label");
            mAttackLineUpTitle.key = GuildLanguageString.GetInstance().guild_title_attacklineup;

            // Removed again in OnClose so the listener does not outlive the panel.
            EventNotificationCenter.GetInstance().AddListener("event_guildfight_refresh_attackbadgenums", RefreshAttackAndBadgeNums);

            // Init is deferred to the NextFrame event, so both item lists stay null until it fires
            // and RefreshAllInfo must not run before then.
            mRoot.AddEventListener("NextFrame", NextFrame, mBehavior.gameObject.GetInstanceID().ToString());
            mRoot.AddEventListener("End", OnClose, mBehavior.gameObject.GetInstanceID().ToString());
        }

        /// <summary>
        /// Loads the panel prefab, fetches its controller and stores the data right away; the city
        /// items are built later in Init, which reads what Refresh stored here.
        /// </summary>
        public static GuildCityController Create(GuildFightInfo selfInfo, GuildFightInfo enemyInfo, int stage, JsonValue enemyGuildBasicInfo)
        {
            GameObject bannerObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GuildCityController mController = BaseBehavior.GetControllerObj<GuildCityController>(bannerObj);
            mController.Refresh(selfInfo, enemyInfo, stage, enemyGuildBasicInfo);
            
            return mController;
        }

        void NextFrame(GameObject go)
        {
            Init();
        }

        /// <summary>
        /// Stores the data that Init and RefreshTitleInfo read, re-applies the three title keys and
        /// redraws the header; it does not rebuild city items.
        /// </summary>
        public void Refresh(GuildFightInfo selfInfo, GuildFightInfo enemyInfo, int stage, JsonValue enemyGuildBasicInfo)
        {
            mStage = stage;
            mGuildFightSelfInfo = selfInfo;
            mGuildFightEnemyInfo = enemyInfo;
            mEnemyGuildBasicInfo = enemyGuildBasicInfo;
            mSetMemberTitle.Refresh();
            mDefenceLineUpTitle.Refresh();
            mAttackLineUpTitle.Refresh();
            RefreshTitleInfo();
        }

        /// <summary>
        /// Pushes new data into the existing city items in place. Both sides are replaced even when
        /// null, but a null side skips its loop and its items keep showing old data; the header is
        /// redrawn only when non-null basic info arrives.
        /// </summary>
        public void RefreshAllInfo(GuildFightInfo guildSelfCityInfo, GuildFightInfo guildEnemyCityInfo = null, JsonValue basicInfo = null)
        {
            mGuildFightSelfInfo = guildSelfCityInfo;
            if (mGuildFightSelfInfo != null)
            {
                for (int i = 0; i < mGuildSelfCityItemController.Count; i++)
                {
                    // Item i always receives city i of the new data, then redraws, which also
                    // re-registers its defenders in the member-to-city map.
                    mGuildSelfCityItemController[i].SetData(mGuildFightSelfInfo.GetCityData(i));
                    mGuildSelfCityItemController[i].Refresh();
                }
            }

            mGuildFightEnemyInfo = guildEnemyCityInfo;
            if (mGuildFightEnemyInfo != null)
            {
                for (int i = 0; i < mGuildEnemyCityItemController.Count; i++)
                {
                    mGuildEnemyCityItemController[i].SetData(guildEnemyCityInfo.GetCityData(i));
                    mGuildEnemyCityItemController[i].Refresh();
                }
            }
            
            mEnemyGuildBasicInfo = basicInfo;
            // The cast to object forces a reference null check, bypassing any == overload
            // JsonValue may declare.
            if ((object)mEnemyGuildBasicInfo != null && !mEnemyGuildBasicInfo.IsNull())
            {
                RefreshTitleInfo();
            }
        }

        /// <summary>
        /// Rebuilds the slots from stored data. The member-to-city map is cleared first because
        /// each item's Refresh re-registers its defenders in it; then both rows are created,
        /// buttons are set by stage and the refresh timer starts.
        /// </summary>
        private void Init()
        {
            //重新获取成员对应城市
            GuildManager.GetInstance().GetGuildMemberMappedCity().Clear();
            //重新排序我的城市成员，按战斗力从高往低
            GuildManager.GetInstance().ResettGuildCityDefMemOrderByFightCapacity();

            mGuildSelfCityItemController = new List<GuildCityItemController>();
            mGuildEnemyCityItemController = new List<GuildCityItemController>();

            for (int i = 0; i < mSelfCityParent.Length; i++)
            {
                GuildCityItemController itemController = GuildCityItemController.Create(mSelfCityParent[i], mPreItem, mGuildFightSelfInfo.GetCityData(i), OnCityClick);
                mGuildSelfCityItemController.Add(itemController);

            }
            for (int i = 0; i < mEnemyCityParent.Length; i++)
            {
                // Enemy cities respond to clicks only in stage 3; in other stages they get a null
                // callback.
                if (mStage == 3)
                {
                    mGuildEnemyCityItemController.Add(GuildCityItemController.Create(mEnemyCityParent[i], mPreItem, mGuildFightEnemyInfo.GetCityData(i), OnCityClick));
                }
                else
                {
                    mGuildEnemyCityItemController.Add(GuildCityItemController.Create(mEnemyCityParent[i], mPreItem, mGuildFightEnemyInfo.GetCityData(i), null));
                }
            }

            //如果不属于进攻阶段，隐藏相关按钮
            if (mStage == 2 || mStage == 1)
            {
                // Stage 1 or 2 hides both lineup buttons and stage 3 hides auto-assign; any other
                // stage value leaves all three visible.
                mDefenceLineUpBtn.SetActive(false);
                mAttackLineUpBtn.SetActive(false);
            }
            else if (mStage == 3)
            {
                mAutoSetBtn.SetActive(false);
            }

            UIEventListener.Get(mAutoSetBtn).onClick = OnAutoSetMember;
            UIEventListener.Get(mDefenceLineUpBtn).onClick = OnDefenceLineUp;
            UIEventListener.Get(mAttackLineUpBtn).onClick = OnAttackLineUp;

            // Both timing arguments use the 10-second constant, and the timer is attached to the
            // panel object; OnClose stops it.
            mTimer = Timer.Create(mBehavior.gameObject, OnRefreshGuildFightDataTimer, guild_refresh_guild_fight_data_interval_time, guild_refresh_guild_fight_data_interval_time);
            mTimer.StartTimer();
        }

        /// <summary>
        /// Timer tick; forwards to the owner's callback only if one is set.
        /// </summary>
        private void OnRefreshGuildFightDataTimer(float time)
        {
            if (actRefreshGuildFightData != null)
            {
                actRefreshGuildFightData();
            }
        }


        /// <summary>
        /// Own name and badge count are always shown; enemy name, badges and fight window only when
        /// the enemy data is initialized and basic info is present, otherwise placeholder texts and
        /// "0".
        /// </summary>
        private void RefreshTitleInfo()
        {
            //可攻击次数
            mCanAttackNums.text = GuildCommonFunc.GetTextFromKeyArgs(GuildLanguageString.GetInstance().guild_title_can_attack_times,
                GuildManager.GetInstance().GetGuildFightCanAttackCounts().ToString());
            mSelfGuildName.text = GuildManager.GetInstance().GetGuildInfo().GetGuildName();
            // Needs mGuildFightSelfInfo non-null, which is why Refresh stores the data before
            // calling this.
            mSelfBadgeNum.text = mGuildFightSelfInfo.badgeNums.ToString();

            if (mGuildFightEnemyInfo != null && mGuildFightEnemyInfo.initialized && mEnemyGuildBasicInfo != null && !mEnemyGuildBasicInfo.IsNull())
            {
                mEnemyGuildName.text = mEnemyGuildBasicInfo.Get("name").GetString();
                mEnemyBadgeNum.text = mGuildFightEnemyInfo.badgeNums.ToString();
                // Builds the daily window from config hours: with begin 20 and end 21 the label
                // reads "20:00~21:59:59".
                mFightTimeLabel.text = GuildManager.GetInstance().GetGuildConfig().guildFightBeginHour.ToString() + ":00~" + GuildManager.GetInstance().GetGuildConfig().guildFightEndHour.ToString() + ":59:59";
            }
            else
            {
                mEnemyGuildName.text = GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().guild_title_unknow);
                mEnemyBadgeNum.text = "0";
                mFightTimeLabel.text = GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().guild_title_notinwar);
            }
        }

        /// <summary>
        /// Only asks for confirmation; the request is sent from OnConfirmAutoSetMember, and
        /// cancelling does nothing.
        /// </summary>
        private void OnAutoSetMember(GameObject go)
        {
            TalraTo.ConfirmDlg.CreateConfirm(OnConfirmAutoSetMember, OnCancelAutoSetMember, 
                GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().guild_tip_is_sure_auto_set_member));
        }

        private void OnConfirmAutoSetMember(GameObject go)
        {
            // The command carries only the protocol id and the two result handlers; the answer
            // arrives in AutoSetMemberSuccess or AutoSetMemberFail.
            SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_GUILD_FIGHT_AUTO_SET_ALL_DEFENCE_TEAM, AutoSetMemberSuccess, AutoSetMemberFail);
            SocketManager.GetInstance().Send(command);
        }

        private void OnCancelAutoSetMember(GameObject go)
        {
            
        }

        private void AutoSetMemberSuccess(JsonValue jsonValue)
        {
            // Assignments changed on the server, so the cached member-to-city map is emptied
            // before the owner reloads.
            GuildManager.GetInstance().GetGuildMemberMappedCity().Clear();
            if (actAutoSetMember != null)
            {
                actAutoSetMember();
            }
        }

        private void AutoSetMemberFail(JsonValue jsonValue)
        {
            GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().guild_tip_auto_set_fail);
        }

        /// <summary>
        /// Runs on the root's End event; the timer may still be null if Init never ran.
        /// </summary>
        private void OnClose(GameObject go)
        {
            //保证接口请求数据正常，关掉计时器，以免接口冲掉导致红屏
            if (mTimer != null)
            {
                mTimer.StopTimer();
            }
            EventNotificationCenter.GetInstance().RemoveListener("event_guildfight_refresh_attackbadgenums", RefreshAttackAndBadgeNums);
        }

        private void OnDefenceLineUp(GameObject go)
        {
            OwnEmbattleUIController.Create(1, false);
        }

        private void OnAttackLineUp(GameObject go)
        {
            OwnEmbattleUIController.Create(0, false);
        }

        /// <summary>
        /// Remembers the item, then opens the defender picker in stages 1 and 2 or the city view in
        /// stage 3, wiring the view's badge callback back to OnRefreshBadgeNum; other stages only
        /// record the click.
        /// </summary>
        private void OnCityClick(GuildCityItemController cityItem)
        {
            mCurChoseCityItem = cityItem;
            if (mStage == 1 || mStage == 2)
            {
                GuildSetDefenceMemberListController.Create(cityItem);
            }
            else if (mStage == 3)
            {
                GuildCityViewController viewController = GuildCityViewController.Create(cityItem.cityData);
                viewController.actRefreshBadgeNum = OnRefreshBadgeNum;
            }
        }

        private void OnRefreshBadgeNum(int newNum)
        {
            // Updates the shared city data as well as the star label, so a later Refresh of the
            // item shows the same count.
            mCurChoseCityItem.cityData.badgeNum = newNum;
            mCurChoseCityItem.SetCityBadgeNum(newNum);
        }

        /// <summary>
        /// Notification handler: reads totals straight from GuildManager instead of the stored
        /// fight info, and writes the attack count as a plain number.
        /// </summary>
        private void RefreshAttackAndBadgeNums()
        {
            mSelfBadgeNum.text = GuildManager.GetInstance().GetGuildFightTotalBadgeNums().ToString();
            mCanAttackNums.text = GuildManager.GetInstance().GetGuildFightCanAttackCounts().ToString();
        }
    }
}
