/*
 * Shows the guild territory panel: the player's held chapter, the number of chapters held, a
 * countdown to the next open or close, and one entry per chapter. The constructor finds the
 * widgets, wires exit and calls Init, which sets the titles and sends the info request. On success
 * the fields are filled and the chapter cache is rebuilt. A timer then starts calling
 * UpdateOpenTime, and the labels and entries are created. The failure callback is empty, so on
 * failure only the static titles show.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Base
{
    public class GuildTerritoryController
    {
  
        public const string GUI_PATH = "GuildTerritoryPanel";

        private LSharpBehavior mBehavior;
        private UIComponent root_;
        UILabel titleLabel;
        GameObject mExitBtn;
        GameObject mExitBg;
        UILabel mineStoryTLabel;
        UILabel mineStoryVLabel;

        UILabel guildStoryCountTLabel;
        UILabel guildStoryCountVLabel;

        UILabel storyOpenTimeTLabel;
        UILabel storyOpenTimeVLabel;

        GameObject preObj;
        UIGrid grid;

        /// <summary>
        /// Target time for the countdown, compared with GameManager's current time.
        /// </summary>
        long nextTime_;
        /// <summary>
        /// Chooses between the close-time and open-time title, and is passed to each territory
        /// entry.
        /// </summary>
        bool canOccupy_;
        /// <summary>
        /// 0 means the player holds no chapter.
        /// </summary>
        int chapterId_;

        ListIsNullTipControl tipC;
        private List<GuildTerritoryInfo> territoryCache_ = new List<GuildTerritoryInfo>();

        public GuildTerritoryController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            root_ = mBehavior.gameObject.GetComponent<UIComponent>();
            titleLabel = mBehavior.GetLabel("title_lab");
            mExitBtn = mBehavior.GetCtrl("exit_btn");
            mExitBg = mBehavior.GetCtrl("bg_exit");
            mineStoryTLabel = mBehavior.GetLabel("mine_story_hold_title_lab");
            mineStoryVLabel = mBehavior.GetLabel("mine_story_hold_value_lab");
            guildStoryCountTLabel = mBehavior.GetLabel("guild_story_hold_count_title_lab");
            guildStoryCountVLabel = mBehavior.GetLabel("guild_story_hold_count_value_lab");
            storyOpenTimeTLabel = mBehavior.GetLabel("story_hold_open_title_lab");
            storyOpenTimeVLabel = mBehavior.GetLabel("story_story_hold_open_value_lab");
            preObj = mBehavior.GetCtrl("territory_item");
            grid = mBehavior.GetGrid("reward_parent");
            UIEventListener.Get(mExitBtn).onClick = OnExit;
            UIEventListener.Get(mExitBg).onClick = OnExit;
            // Init runs inside the constructor, so the request goes out as soon as the controller
            // exists. That is why Create does not call Init.
            Init();
        }

        public static GuildTerritoryController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            var ctr = BaseBehavior.GetControllerObj<GuildTerritoryController>(go);
            return ctr;
        }



        void Init()
        {
            titleLabel.text = LanguageManager.GetInstance().GetText("guild_shadow_battle_info_title");
            mineStoryTLabel.text = LanguageManager.GetInstance().GetText("guild_mine_occupy_story");
            guildStoryCountTLabel.text = LanguageManager.GetInstance().GetText("guild_occupy_story_count");
            storyOpenTimeTLabel.text = LanguageManager.GetInstance().GetText("guild_story_open_time");
            OnRequestInfo();
        }


        private void OnRequestInfo()
        {
            SocketNetCommand socketNetCommand = new SocketNetCommand(NetProtocol.ON_GET_GUILD_SHADOW_INFO, OnRequestSuccess, OnRequestFail);
            SocketManager.GetInstance().Send(socketNetCommand);
        }
        private void OnRequestSuccess(JsonValue jsonData)
        {
            nextTime_ = jsonData.Get("nextTime").GetInt();
            // Any positive value counts as true, and 0 or a negative value as false.
            canOccupy_ = jsonData.Get("canOccupy").GetInt()>0?true:false;
            chapterId_ = jsonData.Get("chapterId").GetInt();

            // The cache is cleared before parsing, so a repeated response replaces the list
            // instead of appending to it.
            territoryCache_.Clear();
            var arr = jsonData.Get("chapterIds");
            for (int i = 0; i < arr.GetLength(); i++)
            {
                GuildTerritoryInfo info = new GuildTerritoryInfo();
                info.Init(arr.Get(i));
                int id = info.GetChapterId();
                territoryCache_.Add(info);
            }

            // Each successful response starts a new timer on the panel's object, which calls
            // UpdateOpenTime.
            Timer countDownTimer = Timer.Create(mBehavior.gameObject, UpdateOpenTime);
            countDownTimer.StartTimer();

            RefreshOccupyTimeLabel();
            CreateTerritoryItem();
        }


        private void OnRequestFail(JsonValue jsonData)
        {
        }

        #region opt label

        private void RefreshOccupyTimeLabel()
        {
            mineStoryVLabel.text = LanguageManager.GetInstance().GetText("guild_no_get_one_story");
            // With chapterId_ 0 the "no chapter" text stays. Otherwise the chapter's title key is
            // looked up in the land occupy config.
            if (chapterId_ != 0)
            {
                mineStoryVLabel.text = string.Format(LanguageManager.GetInstance().GetText(GuildManager.GetInstance().GetGuildLandOccupyConfig(chapterId_).GetTitle()));
            }
            // Shows the number of chapter entries from the response.
            guildStoryCountVLabel.text = territoryCache_.Count.ToString();
            if (canOccupy_)
            {
                storyOpenTimeTLabel.text = LanguageManager.GetInstance().GetText("guild_story_clse_time");
            }
            else
            {
                storyOpenTimeTLabel.text = LanguageManager.GetInstance().GetText("guild_story_open_time");
            }
        }

        private void UpdateOpenTime(float t)
        {
            storyOpenTimeTLabel.text = LanguageManager.GetInstance().GetText(canOccupy_ ? "guild_story_clse_time" : "guild_story_open_time");
            // Example: nextTime_ 10000 at current time 9000 gives 1000 seconds, shown as
            // "00:16:40". Once the time passes, the span turns negative and the label keeps its
            // last value.
            TimeSpan ts = TimeSpan.FromSeconds(nextTime_ - GameManager.GetInstance().GetCurrentTime());
            if (ts.Ticks>=0)
            {
                storyOpenTimeVLabel.text = ts.ToString();
            }
        }


        private void CreateTerritoryItem()
        {
            // With no chapters, the template is hidden and a tip is shown instead. The tip is
            // created once and reused on later calls.
            if (territoryCache_.Count==0)
            {
                NGUITools.SetActive(preObj.gameObject, false);
                if (tipC == null)
                {
                    tipC = ListIsNullTipControl.Create(LanguageManager.GetInstance().GetText("guild_cur_not_occupy_info_desc"), this.mBehavior.gameObject, true);
                    tipC.SetFontStyle(FontStyle.Normal);
                }
                else
                {
                    tipC.gameObject.SetActive(true);
                    tipC.ShowTip();
                }
                return;
            }
            if (tipC!=null)
            {
                tipC.gameObject.SetActive(false);
            }
            // The template is switched on only while cloning, so the clones start active. It is
            // hidden again afterwards.
            NGUITools.SetActive(preObj.gameObject, true);
            foreach (var item in territoryCache_)
            {
                GuildTerritoryItem t = GuildTerritoryItem.Create(preObj, grid.gameObject, item,canOccupy_);
            }
            NGUITools.SetActive(preObj.gameObject, false);
            grid.Reposition();
        }

        #endregion

        private void OnExit(GameObject go)
        {
            root_.End();
        }

    }
}
