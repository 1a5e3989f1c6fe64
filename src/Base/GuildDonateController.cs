/*
 * Drives the guild donation panel: one row per donation config, an activity bar with reward boxes,
 * the guild wealth and level display, and the remaining donation count. The constructor binds
 * widgets and calls Init, which builds the item controllers and the boxes and then runs the first
 * RefreshDonateUIPanel. After a successful donation, each item controller calls back into
 * RefreshDonateUIPanel and RefreshGuildCoin. The record button reads the locally stored log time
 * and requests newer guild logs. It opens the record panel only when a donation entry from the
 * current day is found. Closing refreshes guild info through GuildManager, then broadcasts whether
 * donations remain and ends the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Base
{
    public class GuildDonateController
    {
        public const string close_btn_name = "close_panel_btn";
        public const string container_name = "donate_list_container";
        public const string title_key = "guild_title_donate";
        private const string donate_item_name = "guild_donateitem_go";
        protected const string GUI_PATH = "GuildDonatePanel";
        /// <summary>
        /// Format for the wealth progress text; 450 wealth against 1000 needed becomes "450/1000".
        /// </summary>
        private const string SCORE = "{0}/{1}";
        protected LSharpBehavior mBehavior;

        /// <summary>
        /// Item templates found by name with the index appended, one per donation config.
        /// </summary>
        protected GameObject[] mPreItem;
        protected GameObject mCloseBtn;
        protected GameObject mExplainBtn;
        protected GameObject mRecordBtn;
        protected UITable mContainer;
        protected UILabel guildCoinLabel;
        private GameObject mBoxParent;
        private GameObject mBoxItem;
        private GameObject mActiveBar;
        private UILabel mActiveValLab;
        private UILabel mGuildDonateCountLab;
        private UILabel mGuildDonateCountValLab;
        private UISlider mGuildExpBar;
        private UILabel mGuildExpLab;
        private UILabel mGuildExpValLab;
        private UILabel mGuildLevelLab;
        private UILabel mGuildLevelValLab;
        private UISprite mGuildIcon;
        /// <summary>
        /// One controller per activity reward box. RefreshDonateUIPanel walks this array, so
        /// CreateBox has to run before the first refresh.
        /// </summary>
        private GuildDonateActiveController[] mBoxController;
        private UILabel mBoxScheduleLab;
        private UILabel mTimeClearLab;
        protected UIComponent mRoot;
        protected BJLanguageTextPair mDonateTitle;

        protected GuildDonateItemController[] itemCtrls;
        /// <summary>
        /// Remaining donations as last read from GuildManager; ExitPanel broadcasts whether it is
        /// above zero.
        /// </summary>
        private int mGuildDonateCount;
        private int mGuildDonateCountMax;
        /// <summary>
        /// Unix seconds. It holds the stored last-fetch time while the log request is built, then
        /// the current time, which serves as the reference day for filtering logs.
        /// </summary>
        private int mLastGetGuildLogUnixTime;

        private List<GuildLogInfo> mGuildInfoList = new List<GuildLogInfo>();
        public GuildDonateController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            guildCoinLabel = mBehavior.GetLabel("guild_donate_coin_label");
            mBoxScheduleLab = mBehavior.GetLabel("active_title");
            mTimeClearLab = mBehavior.GetLabel("record_time_clear");
            mCloseBtn = mBehavior.GetCtrl(close_btn_name);

            mContainer = mBehavior.GetTabel(container_name);
            mDonateTitle = mBehavior.GetTextPair(title_key);


            UIEventListener.Get(mCloseBtn).onClick = OnClose;

            mExplainBtn = mBehavior.GetCtrl("guild_donate_explain");
            UIEventListener.Get(mExplainBtn).onClick = OnOpenExplian;
            mRecordBtn = mBehavior.GetCtrl("guild_donate_record");
            UIEventListener.Get(mRecordBtn).onClick = OnOpenRecord;

            mBoxParent = mBehavior.GetCtrl("active_box_parent");
            mBoxItem = mBehavior.GetCtrl("active_box_obj");
            mActiveBar = mBehavior.GetCtrl("active_bar");
            mActiveValLab = mBehavior.GetLabel("active_score_val_lab");
            mGuildDonateCountLab = mBehavior.GetLabel("guild_donate_count_lab");
            mGuildDonateCountValLab = mBehavior.GetLabel("guild_donate_count_val_lab");
            mGuildExpBar = mBehavior.GetSlider("guild_exp_bar");
            mGuildExpLab = mBehavior.GetLabel("guild_exp_lab");
            mGuildExpValLab = mBehavior.GetLabel("guild_exp_val_lab");
            mGuildLevelLab = mBehavior.GetLabel("guild_level_lab");
            mGuildLevelValLab = mBehavior.GetLabel("guild_level_val_lab");
            mGuildIcon = mBehavior.GetSprite("guild_icon");

            Init();
            mDonateTitle.Refresh();

        }

        public static GuildDonateController Create()
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GuildDonateController p = BaseBehavior.GetControllerObj<GuildDonateController>(obj);

            return p;
        }


        protected void Init()
        {
            mGuildDonateCountLab.text = LanguageManager.GetInstance().GetText("guild_donate_count_lab");
            mRecordBtn.transform.Find("Label").GetComponent<UILabel>().text =
                LanguageManager.GetInstance().GetText("guild_donate_record_lab");

            mGuildLevelLab.text = LanguageManager.GetInstance().GetText("guild_level_lab");
            mGuildExpLab.text = string.Format(LanguageManager.GetInstance().GetText("guild_weath_label"), string.Empty);
            mBoxScheduleLab.text = LanguageManager.GetInstance().GetText("guild_donate_box_schedule");
            mTimeClearLab.text = LanguageManager.GetInstance().GetText("guild_donate_time_clear");

            GuildDonateInfo[] allGuildDonateInfo = GuildManager.GetInstance().GetAllDonateInfoes();
            int length = allGuildDonateInfo.Length;
            itemCtrls = new GuildDonateItemController[length];
            mPreItem = new GameObject[length];
            // Walks the configs from last to first. Index i pairs config i with the template named
            // "guild_donateitem_go" plus i, so three configs need templates ending in 0, 1 and 2.
            for (int i = length - 1; i >= 0; i--)
            {
                mPreItem[i] = mBehavior.GetCtrl(donate_item_name + i.ToString());
                itemCtrls[i] = GuildDonateItemController.Create(mContainer.gameObject, mPreItem[i], this, allGuildDonateInfo[i]);
            }

            // The table is laid out once all rows exist. CreateBox must precede
            // RefreshDonateUIPanel because the refresh walks mBoxController.
            mContainer.Reposition();
            GetDonateCountFromServer();
            RefreshGuildCoin();
            CreateBox();
            RefreshDonateUIPanel();
        }


        public void RefreshGuildCoin()
        {
            // Delegates the coin sync to the guild info object's SynPlayerDonate.
            GuildManager.GetInstance().GetGuildInfo().SynPlayerDonate();
        }

        public void RefreshDonateUIPanel()
        {
            // Multiplying by 1.0f makes the ratio a float division: 30 activity against a maximum
            // of 100 sets the bar to 0.3.
            float maxActive = GuildManager.GetInstance().GetGuildActiveMax() * 1.0f;
            int active = GuildManager.GetInstance().GetGuildActive();
            mActiveBar.GetComponent<UISlider>().value = active / maxActive;
            mActiveValLab.text = active.ToString();

            for (int i = 0; i < mBoxController.Length; i++)
            {
                mBoxController[i].RefreshState();
            }

            float weath = GuildManager.GetInstance().GetGuildInfo().GetSocietyWealth() * 1.0f;
            // Wealth progress is measured against the requirement of the next level, which is the
            // current level plus 1.
            GuildLevelConfig guildLvCfg =
                GuildManager.GetInstance().GetGuildLevelByLevel(GuildManager.GetInstance().GetGuildInfo().GetGuildLevel() + 1);
            float maxWealth = 1.0f;
            // When no config exists for the next level, the bar is shown full and labelled "Max".
            // Otherwise 450 wealth against 1000 needed gives 0.45 and "450/1000".
            if (guildLvCfg != null)
            {
                maxWealth = guildLvCfg.GetNeedExp() * 1.0f;
                mGuildExpBar.value = weath / maxWealth;
                mGuildExpValLab.text = string.Format(SCORE, (int)weath, (int)maxWealth);
            }
            else
            {
                mGuildExpBar.value = 1.0f;
                mGuildExpValLab.text = "Max";
            }

            // The localized level text is a format that receives the current level number.
            string guildLấtLv = LanguageManager.GetInstance().GetText("guild_level_val_lab");
            mGuildLevelValLab.text = string.Format(guildLấtLv, GuildManager.GetInstance().GetGuildInfo().GetGuildLevel());
            mGuildIcon.spriteName = GuildManager.GetInstance().GetGuildInfo().GetGuildLogoId().ToString();
            // The count is re-read here so ExitPanel's broadcast uses the latest value.
            mGuildDonateCount = GuildManager.GetInstance().GetDonateCount();
            mGuildDonateCountValLab.text = mGuildDonateCount.ToString();
            // At zero or below, the count turns red and each item's button is updated by
            // UpdateDonateBtnState, which reads the same count from GuildManager.
            if (mGuildDonateCount <= 0)
            {
                mGuildDonateCountValLab.color = Color.red;
                for (int i = 0; i < itemCtrls.Length; i++)
                {
                    itemCtrls[i].UpdateDonateBtnState();
                }
            }
        }

        private void CreateBox()
        {
            float maxActive = GuildManager.GetInstance().GetGuildActiveMax() * 1.0f;
            // Pixels per activity point, excluding 10 pixels of the bar's width: a 410-pixel bar
            // with a maximum of 100 gives 4.0.
            float width = (mActiveBar.GetComponent<UISprite>().width - 10) / maxActive;
            mBoxController = new GuildDonateActiveController[GuildManager.GetInstance().GetGuildActiveBox().Count];
            for (int i = 0; i < mBoxController.Length; i++)
            {
                // Boxes are numbered from 1. The shared template is hidden once all copies exist.
                mBoxController[i] = GuildDonateActiveController.Create(mBoxParent, mBoxItem, i + 1, width);
            }
            mBoxItem.SetActive(false);
        }

        protected void GetDonateCountFromServer()
        {

        }

        private void OnDonateFail(JsonValue json)
        {

        }

        protected void OnGetDonateInfoSuccess(JsonValue data)
        {

        }

        private void OnOpenExplian(GameObject go)
        {
            GuildDonateExplainController.Create();

        }

        private void OnOpenRecord(GameObject go)
        {
            SendGetLog();
        }

        protected void OnClose(GameObject obj)
        {
            // ExitPanel is passed as the callback of the guild info refresh rather than called
            // here, so closing waits on that refresh.
            GuildManager.GetInstance().RefreshGuildInfo(ExitPanel);
        }

        protected void ExitPanel()
        {
            // Listeners on "guild_donate_tip" receive true while donations remain.
            EventNotificationCenter.GetInstance().Broadcast("guild_donate_tip", mGuildDonateCount > 0);
            mRoot.End();
        }
        private void SendGetLog()
        {
            // The stored log file supplies the last fetch time. If the file is missing or null,
            // the field keeps its previous value, which is 0 on first use.
            JsonValue json = BJUtility.ReadJsonFromFile(GuildManager.GetInstance().GetGuildLogLocalDataPath());
            if (json != null && !json.IsNull())
            {
                mLastGetGuildLogUnixTime = json.Get("updateLogTime").GetInt();
            }
            GuildNetCommand command = new GuildNetCommand(mBehavior, NetProtocol.ON_GET_GUILD_LOG, GetMyGuildLog, GetLogFail);
            NetCommand netCommand = command.GetCommand();
            netCommand.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            int currentTime = (int)GameManager.GetInstance().GetCurrentTime();
            // The old time is sent as lastLogTime, and then the field is overwritten with the
            // current time. GetMyGuildLog therefore compares log dates against the current day.
            netCommand.AddField("lastLogTime", mLastGetGuildLogUnixTime);
            // Sends the guild config's log maximum as the requested count.
            netCommand.AddField("count", GuildManager.GetInstance().GetGuildConfig().guildLogContentMaxCount);
            mLastGetGuildLogUnixTime = currentTime;
            command.SendCommand();
        }

        private void GetMyGuildLog(JsonValue json)
        {
            // GuildManager builds the log list from the response and the new reference time.
            mGuildInfoList = GuildManager.GetInstance().GetGuildLog(json, mLastGetGuildLogUnixTime);
            bool showLog = false;
            // Only the last donation entry in the list decides the outcome. If it falls on the
            // reference day the record panel opens; otherwise the loop stops at that entry. Dates
            // are compared as short-date strings, so the time of day is ignored.
            for (int i = mGuildInfoList.Count - 1; i >= 0; i--)
            {
                if (mGuildInfoList[i].logType != GuildLogType.GUILD_LOG_DEVOTE)
                {
                    continue;
                }
                string currentTime = string.Format("{0:d}",
                    BJUtility.ToDataTimeSec(mGuildInfoList[i].createAt));
                string lastTime = string.Format("{0:d}",
                    BJUtility.ToDataTimeSec(mLastGetGuildLogUnixTime));
                if (lastTime != currentTime)
                {
                    break;
                }
                showLog = true;
                break;
            }
            if (!showLog)
            {
                // With no same-day donation, a localized weak tip is shown instead of the record
                // panel.
                WeakTipController.Create(LanguageManager.GetInstance().GetText("donate_log_is_null"), true);
            }
            else
            {
                GuildDonateRecordController.Create(mGuildInfoList, mLastGetGuildLogUnixTime);
            }
        }

        private void GetLogFail(JsonValue json)
        {

        }
    }


}
