/*
 * Runs the guild browser with three tabs: search, rank list and apply list. Each tab is driven by
 * a sub-controller built on the same behavior. The constructor binds the titles, wires the tab
 * clicks, shows tab 0, registers the panel with GuildUIManager and subscribes to
 * "leave_guild_recovery_3d_ui". Create then calls Init to refresh the titles and initialise the
 * search tab. OnClose unregisters and ends the panel, and OnDestroy removes the subscription.
 */
using UnityEngine;

namespace Base
{
    public class GuildPanelController
    {
        protected const string GUI_PATH = "GuildPanel";
        protected const string close_btn_name = "guild_close_btn";
        protected LSharpBehavior mBehavior;
        protected UIComponent mRoot;
        protected GuildSearchController mGuildSearchCtrl;
        protected GuildRankListController mGuildRankCtrl;
        protected GuildApplyListController mGuildApplyListCtrl;

        protected BJLanguageTextPair guildFindTitleLabel;
        protected UILabel guildFindTitleUn;
        protected BJLanguageTextPair guildListTitleLabel;
        protected UILabel guildListTitileUn;
        protected BJLanguageTextPair serchGuildInputLabel;

        protected BJLanguageTextPair guildApplyListTitleLabel;
        protected UILabel guildApplyListTitileUn;
        protected UILabel mGuildTitleLabel;
        protected UILabel mGuildPresidentTip;

        /// <summary>
        /// Tab object names by index. OnSelectItem compares that index with the integer values of
        /// GuildTabType.
        /// </summary>
        protected string[] tab_toggle_name = new string[] { "guild_findtab_go", "guild_listtab_go", "guild_applylisttab_go" };
        protected GameObject[] mToggleObject = new GameObject[3];

        protected int mSelectIndex = 0;

        public GuildPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mGuildSearchCtrl = new GuildSearchController(mBehavior);
            mGuildRankCtrl = new GuildRankListController(mBehavior);
            mGuildApplyListCtrl = new GuildApplyListController(mBehavior);

            guildFindTitleLabel = mBehavior.GetTextPair("search_guild");
            guildFindTitleUn = mBehavior.GetLabel("search_guild_un");
            guildListTitleLabel = mBehavior.GetTextPair("guild_list");
            guildListTitileUn = mBehavior.GetLabel("guild_list_un");
            guildApplyListTitleLabel = mBehavior.GetTextPair("guild_apply_list_title");
            guildApplyListTitileUn = mBehavior.GetLabel("guild_apply_list_title_un");
            serchGuildInputLabel = mBehavior.GetTextPair("search_guild_input");
            mGuildTitleLabel = mBehavior.GetLabel("guild_title_label");
            mGuildTitleLabel.text = LanguageManager.GetInstance().GetText("guild_title_label");
            mGuildPresidentTip = mBehavior.GetLabel("guild_president_tip");
            mGuildPresidentTip.text = LanguageManager.GetInstance().GetText("guild_president_tip");
            serchGuildInputLabel.Refresh();

            for (int i = 0; i < mToggleObject.Length; i++)
            {
                mToggleObject[i] = mBehavior.GetCtrl(tab_toggle_name[i]);
                UIEventListener.Get(mToggleObject[i]).onClick = OnClickTabItem;
            }
            // Shows tab 0 before Init runs, so at this point the search controller has not been
            // initialised yet.
            OnSelectItem(0);

            GameObject closeBtn = mBehavior.GetCtrl(close_btn_name);
            UIEventListener.Get(closeBtn).onClick = OnClose;
            // Registration lets GuildUIManager track this panel; OnClose removes it again before
            // ending.
            GuildUIManager.GetInstance().RegistGuildPanel(mRoot);
            // Fires after a successful apply in GuildItemController, which then opens the judge
            // panel.
            EventNotificationCenter.GetInstance().AddListener<string>("leave_guild_recovery_3d_ui", LeaveGuild);
        }
        public static GuildPanelController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GuildPanelController gpc = BaseBehavior.GetControllerObj<GuildPanelController>(go);
            gpc.Init();
            return gpc;
        }

        /// <summary>
        /// Finds which of the three tabs was clicked. Clicks on the current tab, or on an object
        /// that is not a tab, change nothing.
        /// </summary>
        public void OnClickTabItem(GameObject obj)
        {
            for (int i = 0; i < 3; i++)
            {
                if (mToggleObject[i] == obj)
                {
                    if (i != mSelectIndex)
                    {
                        OnSelectItem(i);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Stores the index and shows the matching sub-controller. An index outside the enum values
        /// is still stored but shows nothing.
        /// </summary>
        protected void OnSelectItem(int index)
        {
            mSelectIndex = index;
            switch (index)
            {
                case (int)GuildTabType.search:
                    mGuildSearchCtrl.Show();
                    break;
                case (int)GuildTabType.rank:
                    mGuildRankCtrl.Show();
                    break;
                case (int)GuildTabType.apply:
                    mGuildApplyListCtrl.Show();
                    break;
                default:
                    break;
            }
        }

        protected void Init()
        {
            guildFindTitleLabel.Refresh();
            guildListTitleLabel.Refresh();
            guildApplyListTitleLabel.Refresh();

            // Copies the refreshed localized titles into the plain "_un" labels so both label
            // variants read the same.
            guildFindTitleUn.text = guildFindTitleLabel.label.text;
            guildListTitileUn.text = guildListTitleLabel.label.text;
            guildApplyListTitileUn.text = guildApplyListTitleLabel.label.text;
            mGuildSearchCtrl.Init();
        }

        /// <summary>
        /// Handler for the broadcast subscribed in the constructor; it passes null because OnClose
        /// ignores its argument.
        /// </summary>
        private void LeaveGuild(string key)
        {
            // 如果你现在正点着添加公会的情况下, 收到了一个推送,说你离开公会了
            // 我需要关闭该界面
            OnClose(null);
        }

        protected void OnClose(GameObject go)
        {
            GuildUIManager.GetInstance().RemoveGuildPanel(mRoot);
            mRoot.End();
        }

        /// <summary>
        /// Must pair with the constructor's AddListener; otherwise a destroyed panel's LeaveGuild
        /// would still run on later broadcasts.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<string>("leave_guild_recovery_3d_ui", LeaveGuild);
        }
    }
}
