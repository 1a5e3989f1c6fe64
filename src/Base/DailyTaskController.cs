/*
 * Drives the daily task tab. Init sets up the list, shows the current tasks and schedules a timed
 * refresh. The guide system is held not ready from construction until the list animation reports
 * that it has finished. OnInitItem builds one DailyTaskItemController per row from
 * DailyTaskManager's show list. RefreshItem runs from the timer or after an item claims a reward;
 * it rebuilds the rows, updates the active score on the owning TaskUIController and reschedules
 * the timer while a wait remains.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class DailyTaskController : TaskBaseController
    {
        private const string TAB_PREFAB_NAME = "DailyTaskPanel";
        private const string DAILY_TASK = "dailyTask";

        Coroutine mCorountine;

        DailyTaskConfig mConfig;

        TaskUIController mCtrl;

        UIListItemAnim mListAnimControl = null;

        #region field
        UILabel DailyTaskPanelTimeLabel;
        GameObject BaseTaskKnapsackItem;

        /// <summary>
        /// Collects the item controllers created by OnInitItem; RefreshItem empties it before the
        /// rows are rebuilt.
        /// </summary>
        List<DailyTaskItemController> mDailyTaskItem = new List<DailyTaskItemController>();
        List<string> mStrList = new List<string>();
        List<int> mIndexList = new List<int>();

        #endregion
        public DailyTaskController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            GuidePause.SetReady(mBehavior.gameObject, false);
            mListAnimControl = mBehavior.GetCtrl("dailyTask_content_grid").GetComponent<UIListItemAnim>();
            mListAnimControl.SetFinishDel(AniFinsh);
            DailyTaskPanelTimeLabel = mBehavior.GetLabel("DailyTaskPanelTimeLabel");
            DailyTaskPanelTimeLabel.text = LanguageManager.GetInstance().GetText("DailyTaskPanelTimeLabel");

            BaseTaskKnapsackItem = mBehavior.GetCtrl("BaseTaskKnapsackItem");
        }

        /// <summary>
        /// Finish callback of the list animation: it hides boxObj and lets the guide resume,
        /// undoing the false set in the constructor.
        /// </summary>
        public void AniFinsh()
        {
            boxObj.SetActive(false);
            GuidePause.SetReady(mBehavior.gameObject, true);
        }

        public void Init(TaskUIController uiCtrl)
        {
            mCtrl = uiCtrl;
            mKeyPrefix = DAILY_TASK;
            InitModel();
            contentObj.SetActive(true);
            InitInfo(false);
            mGetInfoDel = GetInfo;

            UpdateCoroutine();
        }

        IEnumerator OnUpdate(long waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            RefreshItem();
        }

        /// <summary>
        /// Any running timer is stopped first so only one refresh is pending. A new one starts only
        /// when the panel object itself is active, and it waits the manager's OnWaitRefreshTime in
        /// seconds.
        /// </summary>
        void UpdateCoroutine()
        {
            if (mCorountine != null)
            {
                mBehavior.StopCoroutine(mCorountine);
            }

            if (mBehavior.gameObject.activeSelf)
            {
                mCorountine = mBehavior.StartCoroutine(OnUpdate(DailyTaskManager.GetInstance().OnWaitRefreshTime()));
            }
        }

        public void GetInfo(JsonValue json)
        {

        }

        void InitInfo(bool isRefresh = false)
        {
            DailyTaskManager.GetInstance().GetDailyTaskShowMap();
            mCount = DailyTaskManager.GetInstance().GetShowTaskDataCount();

            if (isRefresh)//如果刷新，那么先隐藏原本的数据，再展示
            {
                RefreshEndlessItem();
            }
            else
            {
                ShowItem();
            }
        }

        public override void OnInitItem(GameObject go, int realIndex)
        {
            // realIndex selects the row's entry in the manager's show list; mConfig only keeps the
            // config of the most recent row.
            mConfig = DailyTaskManager.GetInstance().GetShowTaskConfig(realIndex);
            DailyTaskItemController controllerOjb = BaseBehavior.GetControllerObj<DailyTaskItemController>(go);
            controllerOjb.Init(this, mConfig, BaseTaskKnapsackItem);
            mDailyTaskItem.Add(controllerOjb);
        }

        //刷新数据
        public void RefreshItem()
        {
            mDailyTaskItem.Clear();

            InitInfo(true);
            mCtrl.RefreshActiveScore();
            // A wait of zero or less means no later refresh is due, so the timer is not restarted.
            if (DailyTaskManager.GetInstance().OnWaitRefreshTime() <= 0)
            {
                return;
            }

            UpdateCoroutine();
        }

        public void ExitPanel()
        {
            mCtrl.ClosePanel(null);
        }
    }
}
