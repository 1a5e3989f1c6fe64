/*
 * Lists the current day's guild donation records in a grid. Create receives the log list and the
 * reference time from the donation panel, sets the title and calls ShowLog. ShowLog clones the row
 * template for each qualifying donation entry and fills in the member name. It also adds a
 * localized line chosen by matching the donated value to a donation config. The template is then
 * hidden and the grid repositioned, and clicks on the exit button or background end the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Base
{
    public class GuildDonateRecordController
    {
        private const string PANEL_NAME = "GuildDonateRecordPanel";
        private LSharpBehavior mBehavior;
        private GameObject mExitBg;
        private GameObject mExitBtn;
        private GameObject mRecordParent;
        private GameObject mRecordItem;
        private UILabel mTitleLab;
        private int mLastGetGuildLogUnixTime;

        private List<GuildLogInfo> mMyGuildLogInfo = new List<GuildLogInfo>();
        public GuildDonateRecordController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModol();
        }

        public static GuildDonateRecordController Create(List<GuildLogInfo> guildLogInfo, int nowTime)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            GuildDonateRecordController p = BaseBehavior.GetControllerObj<GuildDonateRecordController>(obj);

            p.Init(guildLogInfo, nowTime);
            return p;
        }

        private void InitModol()
        {
            mExitBg = mBehavior.GetCtrl("exit_bg");
            mExitBtn = mBehavior.GetCtrl("exit_btn");
            UIEventListener.Get(mExitBg).onClick = OnExit;
            UIEventListener.Get(mExitBtn).onClick = OnExit;

            mRecordParent = mBehavior.GetCtrl("record_parent");
            mRecordItem = mBehavior.GetCtrl("record_item");
            mTitleLab = mBehavior.GetLabel("record_title_lab");
        }

        private void Init(List<GuildLogInfo> guildLogInfo, int nowTime)
        {
            mTitleLab.text = LanguageManager.GetInstance().GetText("guild_donate_record_title");
            mMyGuildLogInfo = guildLogInfo;
            mLastGetGuildLogUnixTime = nowTime;
            ShowLog();
        }

        private void ShowLog()
        {
            // Walks from the end of the list and skips other log types. It stops at the first
            // donation entry whose short date differs from the reference time's date, so only the
            // trailing same-day donations are shown.
            for (int i = mMyGuildLogInfo.Count - 1; i >= 0; i--)
            {
                if (mMyGuildLogInfo[i].logType != GuildLogType.GUILD_LOG_DEVOTE)
                {
                    continue;
                }
                
                string currentTime = string.Format("{0:d}",
                    BJUtility.ToDataTimeSec(mMyGuildLogInfo[i].createAt));
                string lastTime = string.Format("{0:d}",
                    BJUtility.ToDataTimeSec(mLastGetGuildLogUnixTime));
                if (lastTime != currentTime)
                {
                    break;
                }
                GameObject obj = NGUITools.AddChild(mRecordParent, mRecordItem);

                obj.gameObject.transform.Find("record_name_lab").gameObject.GetComponent<UILabel>().text = mMyGuildLogInfo[i].name;
                int devoteNum = mMyGuildLogInfo[i].devoteNum;
                int donateNameNum = 0;
                // Maps the donated value to a donate id by comparing it with each config's
                // donation value. The last match wins, and 0 remains when nothing matches. A value
                // of 50 matching the config with id 2 selects "guild_donate_record_item_lab_2".
                for (int j = 0;
                    j < GuildManager.GetInstance().GetAllDonateInfoes().Length;
                    j++)
                {
                    if (devoteNum == GuildManager.GetInstance().GetAllDonateInfoes()[j].GetDonateConfig().GetGuildDonateValue())
                    {
                        donateNameNum = GuildManager.GetInstance().GetAllDonateInfoes()[j].GetDonateId();
                    }
                }
                string donateSuccess = LanguageManager.GetInstance().GetText("guild_donate_record_item_lab_" + donateNameNum);
                obj.gameObject.transform.Find("record_active_lab").gameObject.GetComponent<UILabel>().text = donateSuccess;
            }
            // The template is hidden only after all clones exist, and then the grid lays them out.
            mRecordItem.SetActive(false);
            mRecordParent.GetComponent<UIGrid>().Reposition();
        }

        private void OnExit(GameObject go)
        {
            mBehavior.GetComponent<UIComponent>().End();
        }
    }
}
