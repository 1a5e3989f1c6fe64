/*
 * Builds the main guild panel: title, task, activity, fish and talk buttons, and a mini chat set
 * to the society channel. A "NextFrame" event on the root disables the other panels and
 * instantiates every guild sub-module prefab under the builds node. It listens for a leave-guild
 * event that closes the panel and for a task notification that toggles the task button tip.
 * OnDestroy removes those two listeners, so every registration in the constructor has a matching
 * removal there.
 */
using UnityEngine;

namespace Base
{
    public class GuildMainPanelController
    {
        public const string GUI_PATH = "GuildMainPanel";
        protected LSharpBehavior mBehavior;
        protected UIComponent mRoot;

        protected const string close_name = "guild_close_btn";
		protected const string infomgr_btn_name = "guild_infomgr_btn";
		protected const string guild_member_notif_tip = "guild_member_notif_tip";
        protected const string title_name = "guild_title_label";
        public GameObject mGuildFish{get; private set;}


        private GameObject mModulesSite;
		private GameObject notifTip;
        private GameObject mGuildTask;
        private GameObject mGuildTaskBtnTip;
        private GameObject mGuildActiveBtn;
        private GameObject mTalkIcon;
        
        private UILabel taskBtnLabel;
        private UILabel activeBtnLabel;

        public GuildMainPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            BJLanguageTextPair title = mBehavior.GetTextPair(title_name);
            title.Refresh();
            mModulesSite = mBehavior.GetCtrl("guild_builds");

            GameObject closeBtn = null;
            closeBtn = mBehavior.GetCtrl(close_name);
            UIEventListener.Get(closeBtn).onClick = OnClickClose;
            mGuildTask = mBehavior.GetCtrl("guild_task_btn");
            UIEventListener.Get(mGuildTask).onClick = OnGuildTask;
            mGuildTaskBtnTip = mBehavior.GetCtrl("guild_task_btn_tip");
            mTalkIcon = mBehavior.GetCtrl("guild_talk_btn");
            mGuildActiveBtn = mBehavior.GetCtrl("guild_active_btn");
            UIEventListener.Get(mGuildActiveBtn).onClick = OnGuildActive;

            mGuildFish = mBehavior.GetCtrl("guild_fish_btn");
            UIEventListener.Get(mGuildFish).onClick = OnGuildFish;

            taskBtnLabel = mBehavior.GetLabel("guild_task_btn_label");
            activeBtnLabel = mBehavior.GetLabel("guild_active_btn_label");

            taskBtnLabel.text = LanguageManager.GetInstance().GetText("guild_task_task_name");
            activeBtnLabel.text = LanguageManager.GetInstance().GetText("guild_active_name");

            CreateMiniChat();
            UIEventListener.Get(mTalkIcon).onClick = OnTalk;

            // The listener is keyed by this behaviour's instance id, and the module creation is
            // deferred to NextFrame rather than done in the constructor.
            mRoot.AddEventListener("NextFrame", NextFrame, mBehavior.GetInstanceID().ToString());
			// Both listeners registered here are removed in OnDestroy and must stay paired with
			// it.
			EventNotificationCenter.GetInstance().AddListener<string>("leave_guild_recovery_3d_ui", LeaveGuild);
            EventNotificationCenter.GetInstance().AddListener<bool>("guild_task_notif", ShowGuildTaskTip);
            EventNotificationCenter.GetInstance().Broadcast("eidolon_info_click_created_prefab");
        }

        public static GuildMainPanelController Create()
        {
            GameObject parent = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            var component = BaseBehavior.GetControllerObj<GuildMainPanelController>(parent);
            return (component);
        }

        void OnGuildFish(GameObject go)
        {
            CatchFishMainPanelController.Create();
        }

        private void CreateMiniChat()
        {
            GameObject obj = AssetBundleLoad.Instance.LoadObject<GameObject>("miniPanelobj", ".prefab");
            GameObject go = NGUITools.AddChild(mTalkIcon , obj);
            // The chat panel is placed one depth above this panel so it draws on top of it.
            NGUIUtility.AdjustPanelDepth(go, mBehavior.GetComponent<UIPanel>().depth + 1, false);
            MiniChatController controller = BaseBehavior.GetControllerObj<MiniChatController>(go);
            controller.SetChannel(ChatType.Society, true);
        }

        protected void OnTalk(GameObject go)
        {
            var chatFrame = AssetBundleLoad.Instance.CreateGameObject("ChatPanel");
        }
       
        protected void NextFrame(GameObject go)
        {
            // Disables every panel except this root; OnClickClose enables them again.
            UIManager.GetInstance().EnbaleAllPanel(false, mRoot);
            CreateGuildModules();
        }

        private void CreateGuildModules()
        {
			// Each value in moduleMap is a prefab name; prefabs that fail to load are skipped and
			// the others are parented under guild_builds.
			foreach(string managerCSharpName in GuildSubModule.moduleMap.Values)
			{
				GameObject go = AssetBundleLoad.Instance.CreateGameObject(managerCSharpName);
				if (go == null)
				{
					continue;
				}
				NGUIUtility.SetParent(go, mModulesSite);
			}

            // The applicant list is requested only for the president and vice-president duty values.
            if (GuildManager.GetInstance().GetPlayerGuildDuty() == GuildDuty.GUILD_DUTY_PRESIDENT 
                ||GuildManager.GetInstance().GetPlayerGuildDuty() == GuildDuty.GUILD_DUTY_VICEPRESIDENT)
            {
                GuildManager.GetInstance().GetGuildApplicantListFromServer();
            }
            GuildManager.GetInstance().SendPointRequence(false);
        }

        private void LeaveGuild(string key)
        {
            // An empty key closes the panel without a tip; any other key is shown as a weak tip
            // first.
            if (key != string.Empty)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(key), true);
            }
            // Passes null because the click handler does not use its game object.
            OnClickClose(null);
        }

        private void ShowGuildTaskTip(bool isShow)
        {
            mGuildTaskBtnTip.SetActive(isShow);
        }

        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<string>("leave_guild_recovery_3d_ui", LeaveGuild);
            EventNotificationCenter.GetInstance().RemoveListener<bool>("guild_task_notif", ShowGuildTaskTip);
        }

        protected void OnClickClose(GameObject go)
        {
            // Re-enables every panel disabled in NextFrame before this panel ends.
            UIManager.GetInstance().EnbaleAllPanel(true, null);
            mRoot.End();
        }

        //帮会任务
        private void OnGuildTask(GameObject go)
        {
            GuildTaskController.Create();
        }
        //帮会活动
        public void OnGuildActive(GameObject go)
        { 
            GuildActiveController.Create();
        }
    }
}
