/*
 * Confirmation panel for recovering one or more offline tasks. Create loads the panel, records
 * each task ID both in mTaskIdList and in the JSON array sent to the server, then InitRewards sums
 * costs and rewards per item type across all tasks and RefreshRewards draws them. The confirm
 * button checks the held amount of item 1002 against the summed cost and sends the request. The
 * reply handler processes currency, asks OfflineTaskRecvController to refresh the listed tasks,
 * and closes the panel.
 */
using System.Collections.Generic;
using SystemDelegate;
using UnityEngine;

namespace Base
{
    public class OfflineTaskRecvPanelController
    {
        private const string KNAPSACK_SMALL_ATLAS = "knapsack_small_atlas";
        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private GameObject mCloseBtn;

        private GameObject mCloseZone;
        private GameObject mCostBtn;
        /// <summary>
        /// Summed cost of item type 1002 over all tasks; zero when no task costs it.
        /// </summary>
        private int mCurrentCostMoney;

        private GameObject mParent;
        protected GameObject mRewardIconPrefab;
        private GameObject mCostParent;
        private GameObject mCostPre;
        /// <summary>
        /// Reward item type mapped to its total amount over all tasks.
        /// </summary>
        private Dictionary<int, int> rewardDic = new Dictionary<int, int>();

        //可能存在多个任务奖励重叠，故列表储存
        private List<int> mTaskIdList = new List<int>();
        /// <summary>
        /// Cost item type mapped to its total amount over all tasks.
        /// </summary>
        private Dictionary<int, int> costDic = new Dictionary<int, int>();

        /// <summary>
        /// Task IDs exactly as sent in the taskIds field.
        /// </summary>
        private JsonValue jsonArray = JsonValue.Array();

        public OfflineTaskRecvPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mCloseBtn = mBehavior.GetCtrl("exit_panel_btn");
            mCloseZone = mBehavior.GetCtrl("close_zone");
            mCostParent = mBehavior.GetCtrl("cost_info_grid");
            mCostPre = mBehavior.GetCtrl("cost_info_pre");

            mCostBtn = mBehavior.GetCtrl("cost_confirm_btn");
            mBehavior.GetLabel("cost_confirm_btn_label").text = LanguageManager.GetInstance().GetText("equip_select_confirm_btn_lab");

            mBehavior.GetLabel("OfflineTaskPanelTitleLab").text = LanguageManager.GetInstance().GetText("offline_welfare_res_recv_title");
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

            mParent = mBehavior.GetCtrl("reward_items_grid");
            mRewardIconPrefab = mBehavior.GetCtrl("offlineKnapsackItem");
            // The template stays hidden; reward icons are built from it.
            mRewardIconPrefab.SetActive(false);
            UIEventListener.Get(mCloseBtn).onClick = OnCloseBtn;
            UIEventListener.Get(mCloseZone).onClick = OnCloseBtn;
            UIEventListener.Get(mCostBtn).onClick = OnCostBtn;
        }

        /// <summary>
        /// Task IDs are added in dictionary enumeration order and the rewards are built right away,
        /// so the panel is complete when Create returns.
        /// </summary>
        public static OfflineTaskRecvPanelController Create(Dictionary<int, DailyTaskConfig> rewardInfo)
        {
            var obj = AssetBundleLoad.Instance.CreateGameObject("OfflineTaskRecoveredPanel");
            var controller = BaseBehavior.GetControllerObj<OfflineTaskRecvPanelController>(obj);

            foreach (var info in rewardInfo)
            {
                controller.mTaskIdList.Add(info.Key);
                controller.jsonArray.Add(info.Key);
            }
            controller.InitRewards(rewardInfo);
            return controller;
        }

        /// <summary>
        /// Example: two tasks each cost 50 of type 1002 and give 3 and 2 of the same reward type.
        /// They yield a cost of 100 and one icon labelled X5. Both dictionaries are cleared first,
        /// so a repeat call starts from zero.
        /// </summary>
        private void InitRewards(Dictionary<int, DailyTaskConfig> rewardInfo)
        {
            rewardDic.Clear();
            costDic.Clear();
            foreach (var info in rewardInfo)
            {
                //计算花费
                var costRewardItemCount = info.Value.GetLastDayRecvCostInfo().GetCostItems().Count;
                for (int i = 0; i < costRewardItemCount; i++)
                {
                    int type = info.Value.GetLastDayRecvCostInfo().GetCostItems()[i].GetItemType();
                    if (!costDic.ContainsKey(type))
                        costDic[type] = 0;
                    costDic[type] += info.Value.GetLastDayRecvCostInfo().GetCostItems()[i].GetOffset();
                }

                //计算奖励
                for (int j = 0; j < info.Value.GetRewardInfo().GetItems().Count; j++)
                {
                    KnapsackItem item = info.Value.GetRewardInfo().GetItems()[j];
                    if (rewardDic.ContainsKey(item.GetItemType()))
                    {
                        rewardDic[item.GetItemType()] += item.GetOffset();
                    }
                    else
                    {
                        rewardDic.Add(item.GetItemType(), item.GetOffset());
                    }
                }
            }
            mCurrentCostMoney = costDic.ContainsKey(1002) ? costDic[1002] : 0;
            RefreshRewards();
        }

        private void RefreshRewards()
        {
            // Clears both grids before drawing so repeated calls do not stack widgets. One icon is
            // drawn per reward type and one cost entry per cost type.
            BJUtility.ClearChild(mParent);
            BJUtility.ClearChild(mCostParent);
            foreach (var iter in rewardDic)
            {
                var iconObj = KnapsackItemController.Create(mRewardIconPrefab, mParent, 
                    KnapsackItem.Create(iter.Key), false, false);
                iconObj.GetComponentInChildren<UILabel>().text = "X" + iter.Value;
            }

            foreach (var iter in costDic)
            {
                var infoObj = NGUITools.AddChild(mCostParent, mCostPre);
                infoObj.GetComponentInChildren<UILabel>().text = iter.Value.ToString();
                KnapsackIconView view = KnapsackManager.GetInstance().CreateIconBgView(iter.Key, infoObj, false, false);
                view.RefreshAtlas(iter.Key, KNAPSACK_SMALL_ATLAS);
                view.RefreshSize(45, 47);
                infoObj.SetActive(true);
            }
            mCostParent.GetComponent<UIGrid>().repositionNow = true;
        }

        /// <summary>
        /// The request is sent only when the player holds at least mCurrentCostMoney of currency
        /// 1002; otherwise a not-enough-currency tip appears.
        /// </summary>
        private void OnCostBtn(UnityEngine.GameObject go)
        {
            if (mCurrentCostMoney <= KnapsackManager.GetInstance().GetItemNum(1002))
            {
                SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.OFFLINE_TASK_GET_REWARD, CallOver);
                netCommand.AddField("taskIds", jsonArray);
                SocketManager.GetInstance().Send(netCommand);
            }
            else
            {
                Currency.CreateNoEnoughCurrencyTip(1002);
            }
        }

        /// <summary>
        /// Processes currency from the reply, refreshes every recovered task by ID, then closes the
        /// panel through mRoot.End.
        /// </summary>
        private void CallOver(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json);
            OfflineTaskRecvController.GetInstance().RefreshCurrentTask(mTaskIdList);
            ClosePanel();
        }

        private void ClosePanel()
        {
            mRoot.End();
        }

        /// <summary>
        /// The close button and the close zone both route here.
        /// </summary>
        private void OnCloseBtn(GameObject go)
        {
            ClosePanel();
        }
    }
}
