/*
 * Shows the guild land occupation panel: one card per chapter from the server's occupation info,
 * plus a countdown for the current occupation window. The panel sends ON_GUILD_OCCUPY_INFO when
 * created and again on each OnResume event. Each reply creates a card the first time a chapter id
 * is seen and refreshes that card afterwards, keyed by chapter id in mItemCtrs. Each card shows
 * the holding guild and either a countdown until the point is fully occupied or the fully-occupied
 * text, and its go button opens the team screen for its chapter. Each class reuses one Timer whose
 * callback subtracts one from a remaining-seconds counter per tick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class GuildLandQuickOccupyItemController
    {
        private LSharpBehavior mBehavior;
        private GameObject mFlagSpr;
        private UILabel mGuildNameLab;
        private UILabel mStateLab;
        private UILabel mPointNameLab;
        private GameObject mGoBtn;
        private UILabel mGoBtnLab;
        private UISprite mItemBg;
        private UILabel mGuildCaptainLab;
        private UITexture mChapterTex;
        private GameObject mGuildNoHave;
        private UILabel mGuildNameTil;
        private UILabel mGuildCaptainTil;

        private GuildLandOccupyConfig mOccupyConfig;

        /// <summary>
        /// Seconds left until the point is fully occupied. If the server difference is zero or
        /// negative, the first tick drives it to zero or below and ChangeState runs at once.
        /// </summary>
        private int mFullTime;
        private Timer mTimer;

        private const string CHAPTER_NAME = "land_occupy_";
        /// <summary>
        /// Indexed by (chapterId - 100) / 300 in Init. Chapter ids 100 to 1299 map to indexes 0 to
        /// 3; an index of 4 or more would fall outside these four entries.
        /// </summary>
        private string[] mItemBgStr = { "ayd_ks_lvse", "ayd_ks_lanse", "ayd_ks_zise", "ayd_ks_hongse" };

        public GuildLandQuickOccupyItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mFlagSpr = mBehavior.GetCtrl("guild_flag_spr");
            mGuildNameLab = mBehavior.GetLabel("guild_name_lab");
            mStateLab = mBehavior.GetLabel("state_lab");
            mPointNameLab = mBehavior.GetLabel("chapter_name");
            mGoBtn = mBehavior.GetCtrl("point_go_btn");
            mGoBtnLab = mBehavior.GetLabel("point_go_btn_lab");
            mItemBg = mBehavior.GetSprite("point_bg");
            mGuildCaptainLab = mBehavior.GetLabel("guild_captain_lab");
            mChapterTex = mBehavior.GetTexture("chapter_tex");
            mGuildNoHave = mBehavior.GetCtrl("guild_flag_nohave");
            mGuildNameTil = mBehavior.GetLabel("guild_name_til");
            mGuildCaptainTil = mBehavior.GetLabel("guild_captain_til");

            UIEventListener.Get(mGoBtn).onClick = OnEnter;
            mGoBtnLab.text = LanguageManager.GetInstance().GetText("nav_go_lab");
            mGuildNameTil.text = LanguageManager.GetInstance().GetText("detail_player_social_label");
            mGuildCaptainTil.text = LanguageManager.GetInstance().GetText("guild_occupy_captain_til");
        }

        /// <summary>
        /// Clones the template under parent and activates the clone, because the panel keeps the
        /// template itself inactive; the controller is then fetched from the clone and filled by
        /// Init.
        /// </summary>
        public static GuildLandQuickOccupyItemController Creaete(GameObject parent, GameObject item, GuildLandOccupyConfig config, JsonValue json)
        {
            GameObject go_ = NGUITools.AddChild(parent, item);
            go_.SetActive(true);
            GuildLandQuickOccupyItemController behavior = BaseBehavior.GetControllerObj<GuildLandQuickOccupyItemController>(go_);
            behavior.Init(config, json);
            return behavior;
        }

        private void Init(GuildLandOccupyConfig config, JsonValue json)
        {
            mOccupyConfig = config;
            mPointNameLab.text = LanguageManager.GetInstance().GetText(mOccupyConfig.GetTitle());
            // Reset to green on every Init because ChangeState turns the label red; without this,
            // a refreshed card could keep red text from an earlier full state.
            mStateLab.color = Color.green;

            // A missing or JSON-null name means no guild holds the point, so the card shows the
            // occupy-now text and the no-guild marker instead of a flag.
            if (json.Get("name") != null && !json.Get("name").IsNull())
            {
                mGuildNameLab.text = json.Get("name").GetString();
                mFlagSpr.SetActive(true);
                mGuildNoHave.SetActive(false);
                mFlagSpr.GetComponent<UISprite>().spriteName = json.Get("logo").GetString();

                // The first entry of occupyMembers is shown as captain; an empty list clears the
                // label.
                if (json.Get("occupyMembers").GetLength() == 0)
                {
                    mGuildCaptainLab.text = string.Empty;
                }
                else
                {
                    mGuildCaptainLab.text = json.Get("occupyMembers").Get(0).Get("name").GetString();
                }
                if (json.Get("isFullyOccupy").GetInt() == 1)
                {
                    ChangeState();
                }
                else
                {
                    // The difference is narrowed to int and counted down by one per tick; for
                    // example, occupyTime 1000 with current time 940 gives 60.
                    long difTime = json.Get("occupyTime").GetLong() - GameManager.GetInstance().GetCurrentTime();
                    mFullTime = (int)difTime;
                    SetTime();
                }

            }
            else
            {
                mStateLab.text = LanguageManager.GetInstance().GetText("guild_occupy_immediaty_occupy");
                mGuildNameLab.text = string.Empty;
                mGuildCaptainLab.text = string.Empty;
                mFlagSpr.SetActive(false);
                mGuildNoHave.SetActive(true);
            }

            // Integer division keeps only the hundreds: chapter id 305 gives 305 / 100 = 3, so the
            // texture name ends in _3.
            string chapterBg_ = CHAPTER_NAME + mOccupyConfig.GetChapterId() / 100;
            Texture tex = AssetBundleLoad.Instance.LoadObject<Texture>(chapterBg_, ".png");
            mChapterTex.mainTexture = tex;

            // For example, chapter id 705 gives (705 - 100) / 300 = 2, the third background and
            // the third colour set below.
            int bgIndex = (mOccupyConfig.GetChapterId() - 100) / 300;
            mItemBg.spriteName = mItemBgStr[bgIndex];

            // Each background index has its own gradient and outline colours for the point name;
            // any index other than 0, 1 or 2 takes the last branch.
            if (bgIndex == 0)
            {
                mPointNameLab.gradientTop = new Color(13.0f / 255.0f, 200.0f / 255.0f, 52.0f / 255.0f);
                mPointNameLab.gradientBottom = new Color(164.0f / 255.0f, 255.0f / 255.0f, 168.0f / 255.0f);
                mPointNameLab.effectColor = Color.black;
            }
            else if (bgIndex == 1)
            {
                mPointNameLab.gradientTop = new Color(0, 201.0f / 255.0f, 1.0f);
                mPointNameLab.gradientBottom = new Color(164.0f / 255.0f, 236.0f / 255.0f, 1.0f);
                mPointNameLab.effectColor = new Color(0, 29.0f / 255.0f, 55.0f / 255.0f);
            }
            else if (bgIndex == 2)
            {
                mPointNameLab.gradientTop = new Color(162.0f / 255.0f, 0, 1.0f);
                mPointNameLab.gradientBottom = new Color(1.0f, 168.0f / 255.0f, 254.0f / 255.0f);
                mPointNameLab.effectColor = new Color(55.0f / 255.0f, 0, 86.0f / 255.0f);
            }
            else
            {
                mPointNameLab.gradientTop = new Color(241.0f / 255.0f, 177.0f / 255.0f, 61.0f / 255.0f);
                mPointNameLab.gradientBottom = new Color(1.0f, 240.0f / 255.0f, 154.0f / 255.0f);
                mPointNameLab.effectColor = new Color(87.0f / 255.0f, 20.0f / 255.0f, 0);
            }
        }

        public void Refresh(JsonValue json)
        {
            // The running countdown is stopped first. Init restarts it only when the new data is
            // held but not full, so a card that has become full or unheld would otherwise keep
            // ticking.
            if (mTimer != null)
            {
                mTimer.StopTimer();
            }
            Init(mOccupyConfig, json);
        }

        /// <summary>
        /// Shows whole minutes while 60 or more seconds remain, and seconds after that; for
        /// example, 125 gives 2 minutes and 45 gives 45 seconds. Returns null at zero or below.
        /// </summary>
        private string GetWaitTime(int time)
        {
            string label = string.Empty;
            int min = time / 60;
            if (min > 0)
            {
                label = string.Format(LanguageManager.GetInstance().GetText("guild_occupy_minute_occupy"), min);
                return label;
            }
            int secend = time;
            if (secend > 0)
            {
                label = string.Format(LanguageManager.GetInstance().GetText("guild_occupy_secend_occupy"), secend);
                return label;
            }
            return null;
        }

        private void SetTime()
        {
            // The timer is created once and reused for each countdown. Stopping before starting
            // makes it begin from a fresh tick.
            if (mTimer == null)
            {
                mTimer = Timer.Create(mBehavior.gameObject, refreshTime);
            }
            mTimer.StopTimer();
            mTimer.StartTimer();
        }

        private void refreshTime(float time)
        {
            // The counter is decremented before display, so the label shows the time left after
            // this tick. On the last tick GetWaitTime returns null, and ChangeState then
            // overwrites that text.
            mFullTime--;
            mStateLab.text = GetWaitTime(mFullTime);
            if (mFullTime <= 0)
            {
                mTimer.StopTimer();
                mFullTime = 0;
                ChangeState();
            }
        }

        private void ChangeState()
        {
            mStateLab.color = new Color(252.0f / 255.0f, 89.0f / 255.0f, 93.0f / 255.0f);
            mStateLab.text = LanguageManager.GetInstance().GetText("guild_occupy_full_occupy");
        }

        private void OnEnter(GameObject go)
        {
            BJDebug.LogCG(" go to land occputy");
            // Uses the config kept from Init, which Refresh also reuses, so the button always
            // targets this card's chapter.
            GuildLandOccupyTeamController.Create(mOccupyConfig.GetChapterId());
        }
    }

    public class GuildLandQuickOccupyPanelController
    {
        private const string PANEL_NAME = "GuildLandQuickOccupyPanel";
        private LSharpBehavior mBehavior;
        private UILabel mTitle;
        private UILabel mTimeLab;
        private UILabel mTimeValLab;
        private GameObject mExplainBtn;
        private GameObject mExitBtn;
        private GameObject mPointParent;
        private GameObject mPointItem;

        /// <summary>
        /// Holds one card per chapter id, so repeated replies refresh existing cards instead of
        /// adding duplicates under the grid.
        /// </summary>
        private Dictionary<int, GuildLandQuickOccupyItemController> mItemCtrs =
            new Dictionary<int, GuildLandQuickOccupyItemController>();

        /// <summary>
        /// Seconds left in the current occupation window; RefreshTime counts it down.
        /// </summary>
        private int mEndTime;
        private Timer mTimer;

        public GuildLandQuickOccupyPanelController(LSharpBehavior behacior)
        {
            mBehavior = behacior;
            InitModel();
            // On OnResume the panel sends the info request again, so cards and the countdown catch
            // up when the panel comes back. The listener is tagged with this object's instance id.
            mBehavior.gameObject.GetComponent<UIComponent>().AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());
        }

        public static GuildLandQuickOccupyPanelController Create()
        {
            GameObject go_ = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            GuildLandQuickOccupyPanelController behavior = BaseBehavior.GetControllerObj<GuildLandQuickOccupyPanelController>(go_);
            behavior.Init();
            return behavior;
        }

        private void InitModel()
        {
            mTitle = mBehavior.GetLabel("title_lab");
            mTimeLab = mBehavior.GetLabel("time_lab");
            mTimeValLab = mBehavior.GetLabel("time_val_lab");
            mExplainBtn = mBehavior.GetCtrl("explain_btn");
            mExitBtn = mBehavior.GetCtrl("exit_btn");
            mPointParent = mBehavior.GetCtrl("point_parent");
            mPointItem = mBehavior.GetCtrl("point_item");
            UIEventListener.Get(mExitBtn).onClick = OnExit;
            UIEventListener.Get(mExplainBtn).onClick = OnExplain;
        }

        private void Init()
        {
            mTitle.text = LanguageManager.GetInstance().GetText("guild_occupy_title");
            mPointItem.SetActive(false);
            SendOccupyCommond();
        }

        private void OnResume(GameObject go)
        {
            SendOccupyCommond();
        }

        private void SendOccupyCommond()
        {
            SocketNetCommand nc = new SocketNetCommand(NetProtocol.ON_GUILD_OCCUPY_INFO, SendOccupySuccess);
            SocketManager.GetInstance().Send(nc);
        }

        private void SendOccupySuccess(JsonValue json)
        {
            // OnDestroy clears mBehavior, so a reply that arrives after the panel is gone returns
            // here without touching any widget.
            if (mBehavior == null)
            {
                return;
            }
            JsonValue jv_ = json.Get("occupyInfo");
            for (int i = 0; i < jv_.GetLength(); i++)
            {
                int cId_ = jv_.Get(i).Get("chapterId").GetInt();
                GuildLandOccupyConfig config_ = GuildManager.GetInstance().GetGuildLandOccupyConfig(cId_);
                // Chapters with no local config are skipped and get no card.
                if (config_ != null)
                {
                    if (!mItemCtrs.ContainsKey(cId_))
                    {
                        mItemCtrs[cId_] = GuildLandQuickOccupyItemController.Creaete(mPointParent, mPointItem, config_, jv_.Get(i));
                    }
                    else
                    {
                        mItemCtrs[cId_].Refresh(jv_.Get(i));
                    }
                }
            }
            // The template stays hidden; only its clones are shown. The grid is re-laid out
            // because new cards may have been added.
            mPointItem.SetActive(false);
            mPointParent.GetComponent<UIGrid>().Reposition();
            // When canOccupy is 0, the configured daily hours are shown instead of a countdown.
            // Otherwise nextTime minus the game clock gives the seconds to count down.
            if (json.Get("canOccupy").GetInt() == 0)
            {
                ChangeUnOpenState();
            }
            else
            {
                mTimeLab.text = LanguageManager.GetInstance().GetText("guild_occupy_still_time_lab");
                int difTime_ = (int)(json.Get("nextTime").GetLong() - GameManager.GetInstance().GetCurrentTime());
                SetTime(difTime_);
            }
        }

        private void SetTime(int time)
        {
            mEndTime = time;
            if (mTimer == null)
            {
                mTimer = Timer.Create(mBehavior.gameObject, RefreshTime);
            }
            mTimer.StopTimer();
            mTimer.StartTimer();
        }

        private void RefreshTime(float time)
        {
            // At zero the timer stops and the label switches to the daily hours; the time text is
            // only written on ticks that leave time remaining.
            mEndTime--;
            if (mEndTime <= 0)
            {
                mTimer.StopTimer();
                mEndTime = 0;
                ChangeUnOpenState();
                return;
            }

            // The seconds are added to DateTime tick zero and formatted as HH:mm:ss; for example,
            // 3725 gives 01:02:05. Days are not shown, so the hour part restarts after 24 hours.
            DateTime dt = new DateTime(0);
            dt = dt.AddSeconds(mEndTime);
            mTimeValLab.text = string.Format(dt.ToString("HH:mm:ss"));
        }

        private void ChangeUnOpenState()
        {
            mTimeLab.text = LanguageManager.GetInstance().GetText("guild_occupy_active_time_lab");
            string sTime_ = GlobalConfig.GetInstance().GetGameValueByKey("beginHourOfDay4OccupyLand");
            string eTime_ = GlobalConfig.GetInstance().GetGameValueByKey("endHourOfDay4OccupyLand");
            // Config values are shown as whole hours; for example, 12 and 14 give "12:00 — 14:00".
            mTimeValLab.text = sTime_ + ":00" + " — " + eTime_ + ":00";
        }

        private void OnExplain(GameObject go)
        {
            BJDebug.LogCG("explain for GuildLandQuickOccupy");
            GuildPointMessagePanelController.Create(ExplainType.GuildOccupyExilain);
        }

        private void OnExit(GameObject go)
        {
            mBehavior.GetComponent<UIComponent>().End();
        }

        public void OnDestroy()
        {
            mBehavior = null;
        }
    }
}
