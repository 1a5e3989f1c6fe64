/*
 * Renders one consortium log row and handles its two buttons. Init parses the row's JSON into a
 * ConsortiumLogInfo, and Refresh picks the layout by log type. Type 1 shows the escort panel with
 * its coin amount; any other type shows the battle panel with a win or loss backdrop and a
 * formatted description, and both show how long ago the entry happened. The visit button passes
 * the log's target id to VisitManager. The playback button sends a replay request with the log id,
 * and its reply is wrapped into a pillage battle scene that loads with the consortium panel as the
 * return path.
 */
using UnityEngine;
using System;

namespace Base
{
    public class ConsortiumLogItemController
    {
        public GameObject logBattleInfoObj;
        public GameObject logEscortInfoObj;
        public GameObject winSpriteObj;
        public GameObject loseSpriteObj;
        public GameObject playbackBtnObj;
        public GameObject visitBtnObj;
        public BJLanguageTextPair logTitelText;
        public BJLanguageTextPair playbackText;
        public BJLanguageTextPair visitText;
        public UILabel logDescText;
        public BJLanguageTextPair logEscortDescText;
        public UILabel logTimeText;

        private ConsortiumLogInfo mLogInfo;
        private LSharpBehavior mBehavior;

        /// <summary>
        /// Controls are resolved and click handlers attached once per row object, so Init can be
        /// called again with other entries without rebinding.
        /// </summary>
        public ConsortiumLogItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            logBattleInfoObj = mBehavior.GetCtrl("cl_log_battle_info");
            logEscortInfoObj = mBehavior.GetCtrl("cl_log_escort_info");
            winSpriteObj = mBehavior.GetCtrl("cl_log_item_win_bg");
            loseSpriteObj = mBehavior.GetCtrl("cl_log_item_lose_bg");
            playbackBtnObj = mBehavior.GetCtrl("c_log_item_playback_btn");
            visitBtnObj = mBehavior.GetCtrl("c_log_item_visit_btn");
            playbackText = mBehavior.GetTextPair("c_log_item_playback_btn_label");
            logDescText = mBehavior.GetLabel("c_log_item_desc_label");
            logEscortDescText = mBehavior.GetTextPair("cl_log_escort_desc_label");
            visitText = mBehavior.GetTextPair("c_log_item_visit_btn_label");
            logTimeText = mBehavior.GetLabel("c_log_item_time_label");

            UIEventListener.Get(playbackBtnObj).onClick = OnPlayback;
            UIEventListener.Get(visitBtnObj).onClick = OnVisit;
        }

        public void Init(JsonValue json)
        {
            mLogInfo = new ConsortiumLogInfo();
            mLogInfo.Init(json);
            Refresh();
        }

        private void Refresh()
        {
            playbackText.Refresh();
            visitText.Refresh();

            if (mLogInfo.GetLogType() == 1)
            {
                logBattleInfoObj.SetActive(false);
                logEscortInfoObj.SetActive(true);
                // Escort entries only carry a coin amount, which fills the localized escort text.
                logEscortDescText.Refresh(mLogInfo.GetRewardInfoCoinNum().ToString());
            }
            else
            {
                logBattleInfoObj.SetActive(true);
                logEscortInfoObj.SetActive(false);
                logDescText.text = GetLogDescInfo();

                if (mLogInfo.GetIsWin())
                {
                    winSpriteObj.SetActive(true);
                    loseSpriteObj.SetActive(false);
                }
                else
                {
                    winSpriteObj.SetActive(false);
                    loseSpriteObj.SetActive(true);
                }
            }

            // Elapsed seconds since the entry: the current time, narrowed to int through its text
            // form, minus the log's time.
            int tTime = int.Parse(GameManager.GetInstance().GetCurrentTime().ToString()) - mLogInfo.GetTime();
            TimeSpan tTimeSpan = TimeSpan.FromSeconds(tTime);

            // The thresholds pick the largest unit and floor it. 90000 s is 1.04 days and shows 1
            // day. Exactly 86400 s is not over one day, so it shows 24 hours. 5400 s shows 1 hour,
            // 3000 s shows 50 minutes, and 1 to 59 s show 0 minutes. If the elapsed time is zero
            // or negative, no branch runs and the label keeps its earlier text.
            if (tTimeSpan.TotalDays > 1)
            {
                logTimeText.text = String.Format(LanguageManager.GetInstance().GetText("arena_record_time_day"), (int)Math.Floor(tTimeSpan.TotalDays));
            }
            else if (tTimeSpan.TotalHours > 1)
            {
                logTimeText.text = String.Format(LanguageManager.GetInstance().GetText("arena_record_time_hour"), (int)Math.Floor(tTimeSpan.TotalHours));
            }
            else if (tTimeSpan.TotalMinutes > 0)
            {
                logTimeText.text = String.Format(LanguageManager.GetInstance().GetText("arena_record_time_min"), (int)Math.Floor(tTimeSpan.TotalMinutes));
            }
        }

        /// <summary>
        /// For a win, "log_desc_1" is filled with the target name, the max streak count and the
        /// streak coin; for a loss, "log_desc_2" is filled with the target name and the loss
        /// amount.
        /// </summary>
        public string GetLogDescInfo()
        {
            if (mLogInfo.GetIsWin())
            {
                return string.Format(LanguageManager.GetInstance().GetText("log_desc_1"),
                    mLogInfo.GetPillageName(), mLogInfo.GetMaxStreakingTimes.ToString(), mLogInfo.GetStreakingCoin.ToString());
            }
            else
            {
                return string.Format(LanguageManager.GetInstance().GetText("log_desc_2"), 
                    mLogInfo.GetPillageName(), mLogInfo.GetLoss().ToString());
            }
        }

        public void OnVisit(GameObject go)
        {
            VisitManager.GetInstance().OnVisit(mLogInfo.GetPillageGpId().ToString());
        }

        public void OnPlayback(GameObject go)
        {
            SendPlaybackRequest();
        }

        public void SendPlaybackRequest()
        {
            SocketNetCommand tSocket = new SocketNetCommand(NetProtocol.PLAYBACK_BATTLE, PlaybackSucceed);
            tSocket.AddField("logId", mLogInfo.GetLogId());
            SocketManager.GetInstance().Send(tSocket);
        }

        public void PlaybackSucceed(JsonValue json)
        {
            JsonValue battleParams = json.Get("battleParam");
            // The last amount is the streak coin for a win and the loss for a loss, matching the
            // description text; both hero levels are read from the replay's battle parameters.
            PillageBattleSceneHandler.Wrap(battleParams, 1, mLogInfo.GetIsWin() ? 1 : 0, mLogInfo.GetPillageName(), 
                mLogInfo.GetPillageIcon(), GetLogsHeroLevel(battleParams, false), GetLogsHeroLevel(battleParams, true), 
                mLogInfo.GetIsWin() ? mLogInfo.GetStreakingCoin : mLogInfo.GetLoss());

            string tBattleScene = BattleSceneFactory.GetSceneName(TBBattleType.pillageBattle, battleParams);

            // The return navigation is set before the scene loads, so leaving the replay goes back
            // to the consortium panel.
            JsonValue tNavi = JsonValue.Array();
            tNavi.Add("ConsortiumPanel");
            ReductionManager.GetInstance().SetReductNaviPath(tNavi);

            BattlePlayerScene tScene = new BattlePlayerScene(battleParams, tBattleScene);
            tScene.Init();
            // This is recorded before LoadScene, while the current scene is still the one that
            // holds this list.
            tScene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());

            HTSceneManager.GetInstance().LoadScene(tScene);
        }

        /// <summary>
        /// Reads "attacks" when isTarget is true and "defends" otherwise, and takes that side's
        /// first entry. Returns the level of its first member whose isHero is 1, or 0 when no
        /// member qualifies.
        /// </summary>
        protected int GetLogsHeroLevel(JsonValue json, bool isTarget)
        {
            JsonValue tData = null;
            if (isTarget)
            {
                tData = json.Get("attacks").Get(0).Get("members");
            }
            else
            {
                tData = json.Get("defends").Get(0).Get("members");
            }

            for (int i = 0; i < tData.GetLength(); i++)
            {
                if (tData.Get(i).Get("isHero").GetInt() == 1)
                {
                    return tData.Get(i).Get("level").GetInt();
                }
            }

            return 0;
        }
    }
}
