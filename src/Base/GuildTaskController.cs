/*
 * Runs the guild daily task panel. Create loads the panel prefab and calls Init, which asks
 * GuildManager for task data and draws the list in the ShowGuildTaskItem callback. Rows are
 * created only for tasks allowed at the current guild level, and later refreshes reuse rows by
 * index. Each row's name is set from its progress and reward state. The panel refreshes again on
 * "OnResume" while it is active and the player is in a guild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Base
{
    public class GuildTaskController
    {
        private const string GUI_PATH = "GuildTaskPanel";

        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private GameObject mGuildClosePanelBtn;

        private UILabel mGuildTaskTitleNameLabel;
        private GameObject gmGuildTaskContentGrid;
        private GameObject mGuildTaskItem;

        private GameObject mGuildTaskPanel;
        /// <summary>
        /// True until the first draw; the list entry animation component is added only on that
        /// draw.
        /// </summary>
        private bool isfirst = true;
        /// <summary>
        /// Rows in creation order; later refreshes reuse them by position instead of rebuilding the
        /// grid.
        /// </summary>
        private List<GuildTaskItemController> mGuildTaskItems = new List<GuildTaskItemController>();
        private GameObject mGuildTaskContentScrollView;

        private Coroutine mCorountine;
        private GuildTaskConfig mConfig;

        public GuildTaskController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.GetComponent<UIComponent>();
            InitModel();
        }

        public static GuildTaskController Create()
        {
            var go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            var panel = BaseBehavior.GetControllerObj<GuildTaskController>(go);
            panel.Init();
            return panel;
        }

        private void InitModel()
        {
            mGuildTaskTitleNameLabel = mBehavior.GetLabel("guild_task_title_name_label");
            mGuildTaskPanel = mBehavior.GetCtrl("guild_task_panel");
            mGuildTaskItem = mBehavior.GetCtrl("guild_task_item");
            gmGuildTaskContentGrid = mBehavior.GetCtrl("guild_task_content_grid");
            mGuildTaskContentScrollView = mBehavior.GetCtrl("guild_task_content_scrollView");
            mGuildClosePanelBtn = mBehavior.GetCtrl("guild_close_panel_btn");

            if (mGuildClosePanelBtn)
                UIEventListener.Get(mGuildClosePanelBtn).onClick = OnGuildTaskClose;
            // The listener is registered under this object's instance id as a string, which ties
            // it to this panel instance.
            if (mRoot)
                mRoot.AddEventListener("OnResume", (go) => { OnResume(go); },
                    mBehavior.gameObject.GetInstanceID().ToString());
        }

        public void Init()
        {
            if (mGuildTaskTitleNameLabel)
                mGuildTaskTitleNameLabel.text = LanguageManager.GetInstance().GetText("guild_task_task_name");

            RefreshItem();
        }

        /// <summary>
        /// Refreshes only while the task panel object is active and the player still belongs to a
        /// guild.
        /// </summary>
        public void OnResume(GameObject go)
        {
            if (mGuildTaskPanel.activeSelf
                && GuildManager.GetInstance().GetIsInGuild())
            {
                RefreshItem();
            }
        }

        /// <summary>
        /// The draw happens inside GuildManager's callback, which can run after this method
        /// returns.
        /// </summary>
        public void RefreshItem()
        {
            GuildManager.GetInstance().GetGuildTaskInfo(ShowGuildTaskItem);
        }

        private void ShowGuildTaskItem()
        {
            // GameObject.Find only finds active objects, so a callback that arrives after the
            // panel is hidden or destroyed returns without drawing.
            if (GameObject.Find("guild_task_panel") == null)
            {
                return;
            }

            var i = 0;

            // An empty grid means the first draw, so one row is created for each task allowed at
            // the current level.
            if (gmGuildTaskContentGrid.transform.childCount == 0)
            {
                foreach (var config in GuildManager.GetInstance().GetGuildTaskConfig().Values)
                {
                    if (config.IsMeetLevel())
                    {
                        var guildTaskItemController = GuildTaskItemController.Create(gmGuildTaskContentGrid,
                            mGuildTaskItem, config, this);
                        SetItemName(guildTaskItemController, config);
                        mGuildTaskItems.Add(guildTaskItemController);
                    }
                }
            }
            else
            {
                foreach (var config in GuildManager.GetInstance().GetGuildTaskConfig().Values)
                {
                    if (config.IsMeetLevel())
                    {
                        // Matching tasks refill existing rows in order, and new rows are added
                        // only when there are more tasks than rows.
                        if (i < mGuildTaskItems.Count)
                        {
                            mGuildTaskItems[i].RefreshConfig(config);
                            SetItemName(mGuildTaskItems[i], config);
                            i++;
                        }
                        else
                        {
                            var guildTaskItemController = GuildTaskItemController.Create(gmGuildTaskContentGrid,
                                mGuildTaskItem, config, this);
                            SetItemName(guildTaskItemController, config);
                            mGuildTaskItems.Add(guildTaskItemController);
                            i++;
                        }
                    }
                }
            }

            // Resets the scroll position and repositions the grid after rows change, so the list
            // starts at the top.
            mGuildTaskContentScrollView.GetComponent<UIScrollView>().ResetPosition();
            gmGuildTaskContentGrid.GetComponent<UIGrid>().Reposition();
            if (isfirst)
            {
                isfirst = false;
                var uiList = BJUtility.AddComponentIfNull<UIListItemAnim>(gmGuildTaskContentGrid);
                uiList.dir = direction.downToUp;
            }
        }

        /// <summary>
        /// Exactly one of the three branches applies. Reached but unclaimed gives prefix "10", not
        /// reached gives "20", and claimed gives "30": task 7 with progress 3 of 5 and no claim is
        /// named "207".
        /// </summary>
        private void SetItemName(GuildTaskItemController item, GuildTaskConfig config)
        {
            if (GuildManager.GetInstance().GetGuildTaskInfoId(config.GetTaskId()).GetDtv() >=
                config.GetTargetValue() &&
                !GuildManager.GetInstance().DailyTaskIsGetCompleteReward(config.GetTaskId()))
            {
                var cfgName = 10.ToString() + config.GetTaskId();
                item.SetName(cfgName);
            }

            if (GuildManager.GetInstance().GetGuildTaskInfoId(config.GetTaskId()).GetDtv() <
                config.GetTargetValue() &&
                !GuildManager.GetInstance().DailyTaskIsGetCompleteReward(config.GetTaskId()))
            {
                var cfgName = 20.ToString() + config.GetTaskId();
                item.SetName(cfgName);
            }

            if (GuildManager.GetInstance().DailyTaskIsGetCompleteReward(config.GetTaskId()))
            {
                var cfgName = 30.ToString() + config.GetTaskId();
                item.SetName(cfgName);
            }
        }

        private void OnGuildTaskClose(GameObject go)
        {
            mRoot.End();
        }
    }
}
