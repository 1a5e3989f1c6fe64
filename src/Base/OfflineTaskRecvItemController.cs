/*
 * Shows one offline task row: its icon, title, cost and rewards, plus a button that opens the
 * recovery panel for just this task. Init stores the task config and button state. InitData then
 * sizes a pool of reward objects that persists across calls and starts two coroutines that fill
 * the cost and reward widgets over later frames. The coroutines start only while the row's
 * GameObject is active in the hierarchy, so an inactive row keeps its pooled objects unfilled.
 */
using System.Collections;
using System.Collections.Generic;
using SystemDelegate;
using UnityEngine;

namespace Base
{
    public class OfflineTaskRecvItemController
    {
        private const string KNAPSACK_SMALL_ATLAS = "knapsack_small_atlas";
        private LSharpBehavior mBehavior;
        private UISprite mTaskIcon;
        private UILabel mTaskName;

        //挂载节点,prefab
        private GameObject mRewardPreItem;
        private GameObject mRewardParent;

        private DailyTaskConfig mConfig;

        //两个按钮状态
        private GameObject mRecoveredBtn;
        private GameObject mRecoveredFinishBtn;

        //cost标签
        private GameObject mCostParent;
        private GameObject mCostInfoPre;

        private int mTaskId;

        private List<KnapsackItem> mItemIconDatas = new List<KnapsackItem>();
        //缓存
        private List<GameObject> delayObjList = new List<GameObject>();

        public OfflineTaskRecvItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mTaskIcon = mBehavior.GetSprite("dailyTask_item_iconTest");
            mTaskName = mBehavior.GetLabel("dailyTask_item_name_label");

            mRewardPreItem = mBehavior.GetCtrl("offlineTaskKnapsackItem");
            mRewardParent = mBehavior.GetCtrl("dailyTask_item_reward_grid");

            mRecoveredBtn = mBehavior.GetCtrl("dailyTask_item_getBtn");
            mRecoveredBtn.GetComponentInChildren<UILabel>().text = LanguageManager.GetInstance().GetText("offline_reward_recv_btn");

            mRecoveredFinishBtn = mBehavior.GetCtrl("dailyTask_item_finish");
            mRecoveredFinishBtn.GetComponentInChildren<UILabel>().text = LanguageManager.GetInstance().GetText("offline_reward_already_recv_btn");              

            mCostParent = mBehavior.GetCtrl("cost_info_grid");
            mCostInfoPre = mBehavior.GetCtrl("cost_info_pre");
            mBehavior.GetLabel("dailyTask_item_reward_label").text = LanguageManager.GetInstance().GetText("dailyTask_item_reward_label");

            UIEventListener.Get(mRecoveredBtn).onClick = OnRecoveredBtn;
        }

        /// <summary>
        /// isRecovered true shows the recovery button; false shows the finished one instead.
        /// </summary>
        public void Init(DailyTaskConfig info,bool isRecovered)
        {
            mItemIconDatas = info.GetRewardInfo().GetItems();
            mConfig = info;
            mTaskId = info.GetTaskId();
            SetRecoveredBtn(isRecovered);
            InitData();
        }

        public void OnDestroy()
        {
        }

        /// <summary>
        /// Makes the pool match the reward count. Example: with 2 pooled objects and 4 rewards,
        /// both are activated, 2 clones are added, and none are hidden. With 5 pooled and 3
        /// rewards, 3 are activated and the last 2 are hidden.
        /// </summary>
        private void InitData()
        {
            mTaskIcon.spriteName = mConfig.GetIcon().ToString();
            mTaskName.text = LanguageManager.GetInstance().GetText(mConfig.GetTitle());

            //缓存处理
            for (int i = 0; i < mConfig.GetRewardInfo().GetItems().Count;i++)
            {
                if (i >= delayObjList.Count)
                {
                    break;
                }
                delayObjList[i].SetActive(true);
            }

            for (int i = delayObjList.Count; i < mConfig.GetRewardInfo().GetItems().Count; i++)
            {
                delayObjList.Add(NGUITools.AddChild(mRewardParent, mRewardPreItem));
                delayObjList[i].SetActive(true);
            }

            for (int i = mConfig.GetRewardInfo().GetItems().Count; i < delayObjList.Count; i++)
            {
                delayObjList[i].SetActive(false);
            }
            // Unity will not start a coroutine on an inactive object, hence the check.
            if (mBehavior.gameObject.activeInHierarchy)
            {
                mBehavior.StartCoroutine(DelayInitCostInfo());
                mBehavior.StartCoroutine(DelayInitReward());
            } 
        }

        /// <summary>
        /// Rebuilds the cost widgets from scratch on each call. Three or more costs switch the grid
        /// to a TopRight pivot at x 516; fewer use a Center pivot at x 452, both at y 37.6. Each
        /// entry shows the amount and a 45 by 47 icon from the small atlas.
        /// </summary>
        private IEnumerator DelayInitCostInfo()
        {
            BJUtility.ClearChild(mCostParent);
            var costCount_ = mConfig.GetLastDayRecvCostInfo().GetCostItems().Count;
            if (costCount_ >= 3)
            {
                mCostParent.GetComponent<UIGrid>().pivot = UIWidget.Pivot.TopRight;
                mCostParent.transform.localPosition = new Vector3(516f, 37.6f, 0);
            } 
            else
            {
                mCostParent.GetComponent<UIGrid>().pivot = UIWidget.Pivot.Center;
                mCostParent.transform.localPosition = new Vector3(452f, 37.6f, 0);
            }

            for (int i = 0; i < costCount_; i++)
            {
                GameObject costInfoObj = NGUITools.AddChild(mCostParent, mCostInfoPre);
                costInfoObj.GetComponentInChildren<UILabel>().text = mConfig.GetLastDayRecvCostInfo().GetCostItems()[i].GetOffset().ToString();
                int itemtype = mConfig.GetLastDayRecvCostInfo().GetCostItems()[i].GetItemType();
                KnapsackIconView view = KnapsackManager.GetInstance().CreateIconBgView(itemtype, costInfoObj, false,false);
                view.RefreshAtlas(itemtype, KNAPSACK_SMALL_ATLAS);
                view.RefreshSize(45,47);
                costInfoObj.SetActive(true);
            }
            // Waits a frame so the new children exist before the grid is asked to reposition.
            yield return 0;
            mCostParent.GetComponent<UIGrid>().repositionNow = true;
        }

        /// <summary>
        /// Fills one reward per frame: the count label gets X plus the amount, then the icon is
        /// refreshed in the small atlas. It stops as soon as the index passes the reward count.
        /// </summary>
        private IEnumerator DelayInitReward()
        {
            for (int i = 0; i < delayObjList.Count; i++)
            {
                if (i >= mConfig.GetRewardInfo().GetItems().Count)
                {
                    yield break;
                }

                delayObjList[i].GetComponentInChildren<UILabel>().text = "X" + mConfig.GetRewardInfo().GetItems()[i].GetOffset();
                var itemController = BaseBehavior.GetControllerObj<KnapsackItemController>(delayObjList[i]);
                itemController.Refresh(mConfig.GetRewardInfo().GetItems()[i],false,false);

                itemController.RefreshSmallAtlas();
                //间隔1帧，防卡死
                yield return 1;
            }
            mRewardParent.GetComponent<UIGrid>().repositionNow = true;
        }

        /// <summary>
        /// Opens the recovery panel with a one-entry dictionary keyed by this task's ID.
        /// </summary>
        private void OnRecoveredBtn(GameObject go)
        {
            Dictionary<int, DailyTaskConfig> recoverDic = new Dictionary<int, DailyTaskConfig>();
            recoverDic[mTaskId] = mConfig;
            OfflineTaskRecvPanelController.Create(recoverDic);
        }

        /// <summary>
        /// Exactly one of the two buttons is visible at a time.
        /// </summary>
        private void SetRecoveredBtn(bool isReward)
        {
            mRecoveredBtn.SetActive(isReward);
            mRecoveredFinishBtn.SetActive(!isReward);
        }
    }
}
