/*
 * Builds the guild land-occupation panel and keeps it in step with the server. The constructor
 * fetches the buttons, the time labels and the twelve node objects, attaches a guild-channel mini
 * chat and sends the occupation-info request. The reply binds one node controller to each entry of
 * "occupyInfo". It then either shows the configured active hours or starts a countdown to
 * "nextTime". OnResume sends the same request again, so nodes and countdown are rebuilt whenever
 * the panel comes back. SetTime and RefreshTime share mEndTime and a single Timer that is created
 * once and then reused.
 */
namespace Base
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    public class GuildLandOccupyController
    {
        private const string GUI_PATH = "GuildLandOccupyPanel";
        /// <summary>
        /// Instantiates the panel prefab and returns the controller that GetControllerObj finds on
        /// the new object.
        /// </summary>
        public static GuildLandOccupyController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GuildLandOccupyController controller = BaseBehavior.GetControllerObj<GuildLandOccupyController>(go);
            return controller;
        }

        public GuildLandOccupyController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.GetComponent<UIComponent>();
            // The listener is keyed by this behaviour's instance ID as a string, so each panel
            // instance registers its own OnResume.
            mRoot.AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());
            // InitModel ends by calling Init, so the info request is already sent before the two
            // text pairs below are created and refreshed.
            InitModel();
            mGuildLandOccupyLabs = new BJLanguageTextPair[2];
            mGuildLandOccupyLabs[0] = mBehavior.GetTextPair("guild_task_title_name_label");
            mGuildLandOccupyLabs[1] = mBehavior.GetTextPair("guild_quick_LandOccupy_label");
            foreach (var item in mGuildLandOccupyLabs)
            {
                item.Refresh();
            }
        }
        private void InitModel()
        {
            //特权
            mGuildLandOccupyExplainBtn = mBehavior.GetCtrl("guild_LandOccupy_explain_btn");
            UIEventListener.Get(mGuildLandOccupyExplainBtn).onClick = OnClickGuildLandOccupyExplainBtn;

            //快速抢地
            mGuildQuickLandOccupyBtn = mBehavior.GetCtrl("guild_quick_LandOccupy_btn");
            UIEventListener.Get(mGuildQuickLandOccupyBtn).onClick = OnClickGuildQuickLandOccupyBtn;
            mGuildQuickLandOccupyBtnTip = mBehavior.GetCtrl("guild_quick_LandOccupy_btn_tip");

            mTimeTil = mBehavior.GetLabel("time_til");
            mTimeLab = mBehavior.GetLabel("time_lab");

            // Nodes are looked up as "node1" to "node12", and list position i-1 later pairs with
            // occupyInfo[i-1], so the order of this list matters.
            for (int i = 1; i <= mLandOccupyChapterMaxVal; i++)
            {
                string placeId = "node" + i;
                mNodeObjList.Add(mBehavior.GetCtrl(placeId));
            }

            mTalkIcon = mBehavior.GetCtrl("guild_talk_btn");
            UIEventListener.Get(mTalkIcon).onClick = OnTalk;
            // mTalkIcon must be assigned before this call because the chat board is parented under
            // it.
            CreateMiniChat();
            Init();
        }
        private void CreateMiniChat()
        {
            GameObject miniPanelObj = AssetBundleLoad.Instance.LoadObject<GameObject>("miniPanelobj", ".prefab");
            GameObject chatBoard = NGUITools.AddChild(mTalkIcon, miniPanelObj);
            // Puts the chat board one depth above this panel so it draws over the panel's widgets.
            NGUIUtility.AdjustPanelDepth(chatBoard, mBehavior.GetComponent<UIPanel>().depth + 1, false);
            MiniChatController contrlller = BaseBehavior.GetControllerObj<MiniChatController>(chatBoard);
            contrlller.SetChannel(ChatType.Society, true);
        }
        protected void OnTalk(GameObject go)
        {
        }
        /// <summary>
        /// 帮会占城规则说明信息
        /// </summary>
        /// <param name="go"></param>
        private void OnClickGuildLandOccupyExplainBtn(GameObject go)
        {
            BJDebug.LogCG("OnClickGuildLandOccupyExplainBtn");
            GuildPointMessagePanelController.Create(ExplainType.GuildOccupyExilain);
        }
        /// <summary>
        /// 快速抢地
        /// </summary>
        /// <param name="go"></param>
        private void OnClickGuildQuickLandOccupyBtn(GameObject go)
        {
            BJDebug.LogCG("OnClickGuildQuickLandOccupyBtn");
            GuildLandQuickOccupyPanelController.Create();
        }

        private void Init()
        {
            GetGuildLandOccupyInfo();
        }

        public void GetGuildLandOccupyInfo()
        {
            // Only a success callback is passed, so the panel shows nothing new if the request
            // fails.
            GuildNetCommand cmd = new GuildNetCommand(mBehavior, NetProtocol.ON_GUILD_OCCUPY_INFO, OnGetGuildLandOccupyInfoSuccess);
            cmd.SendCommand();
        }

        private void OnGetGuildLandOccupyInfoSuccess(JsonValue json)
        {
            // The list is cleared on every reply so repeated OnResume calls replace the
            // controllers rather than add duplicates.
            mNodeObjItemList.Clear();
            for (int i = 1; i <= mNodeObjList.Count; i++)
            {
                mNodeObjItemList.Add(BaseBehavior.GetControllerObj<GuildLandOccupyNodeItemController>(mNodeObjList[i - 1]));
                // Each node gets i*100 plus its slot of "occupyInfo"; for example node 3 receives
                // 300 and occupyInfo[2].
                mNodeObjItemList[i - 1].SetNodeInfo(i * 100, json.Get("occupyInfo").Get(i-1));
            }

            // 时间，是否开启判断
            if (json.Get("canOccupy").GetInt() == 0)
            {
                ChangeUnOpenState();
            }
            else
            {
                mTimeTil.text = LanguageManager.GetInstance().GetText("guild_occupy_still_time_lab");
                // The remainder is cast to int and later shown as seconds. For example, nextTime
                // 5000 and current time 4400 give a 600-second countdown.
                int time = (int)(json.Get("nextTime").GetLong() - GameManager.GetInstance().GetCurrentTime());
                SetTime(time);
            }
        }

        // 返回该界面执行此操作重新接受信息
        private void OnResume(GameObject go)
        {
            GetGuildLandOccupyInfo();
        }

        private void SetTime(int time)
        {
            mEndTime = time;
            // The timer is created lazily once. Stopping it before starting it restarts the
            // countdown cleanly when a new reply arrives while it is still running.
            if (mTimer == null)
            {
                mTimer = Timer.Create(mBehavior.gameObject, RefreshTime);
            }
            mTimer.StopTimer();
            mTimer.StartTimer();
        }

        private void RefreshTime(float time)
        {
            // The value is decremented before it is checked, so a starting value of 1 or less
            // switches straight to the active-hours text on the first tick. For example, 3661
            // becomes 3660, which is shown as "01:00:00".
            mEndTime--;
            if (mEndTime <= 0)
            {
                mTimer.StopTimer();
                mEndTime = 0;
                ChangeUnOpenState();
            }
            else
            {
                DateTime datetime = new DateTime(0);
                datetime = datetime.AddSeconds(mEndTime);
                mTimeLab.text = string.Format(datetime.ToString("HH:mm:ss"));
            }
        }

        /// <summary>
        /// Shows the configured hours, e.g. begin "20" and end "22" give "20:00 — 22:00". The
        /// config values are strings that are concatenated, not parsed.
        /// </summary>
        private void ChangeUnOpenState() 
        {
            mTimeTil.text = LanguageManager.GetInstance().GetText("guild_occupy_active_time_lab");
            string beginTime = GlobalConfig.GetInstance().GetGameValueByKey("beginHourOfDay4OccupyLand");
            string endTime = GlobalConfig.GetInstance().GetGameValueByKey("endHourOfDay4OccupyLand");
            mTimeLab.text = beginTime + ":00" + " — " + endTime + ":00";
        }

        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        //抢地个数
        private const int mLandOccupyChapterMaxVal = 12;
        //对话图标
        private GameObject mTalkIcon;
        //抢地特权说明按钮
        private GameObject mGuildLandOccupyExplainBtn;
        //快速抢地按钮
        private GameObject mGuildQuickLandOccupyBtn;
        private GameObject mGuildQuickLandOccupyBtnTip;
        //抢地各控件的标签
        protected BJLanguageTextPair[] mGuildLandOccupyLabs;
        /// <summary>
        /// Node objects in placement order; mNodeObjItemList holds their controllers at the same
        /// indexes.
        /// </summary>
        private List<GameObject> mNodeObjList = new List<GameObject>();
        private List<GuildLandOccupyNodeItemController> mNodeObjItemList = new List<GuildLandOccupyNodeItemController>();

        private UILabel mTimeTil;
        private UILabel mTimeLab;
        private Timer mTimer;
        /// <summary>
        /// Remaining countdown, decremented once per timer callback and clamped to 0 when it ends.
        /// </summary>
        private int mEndTime;
    }
}
