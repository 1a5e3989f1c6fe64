/*
 * Shows the recoverable daily tasks in an endless list. InitTask takes the manager's current task
 * dictionary as mCurrentTaskDic and its values as mItems, then sizes the list; when there are no
 * tasks, it shows an empty message. OnInit fills each visible row and flags whether its task is
 * still recoverable. RefreshCurrentTask moves claimed tasks to the end of mItems and drops them
 * from the dictionary and the manager, so claimed rows sink below open ones.
 */
using System; 
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Base
{
    public class OfflineTaskRecvController 
    {
        LSharpBehavior mBehavior;

        GameObject mAllRecoveredBtn;
        
        GameObject mParent;
        GameObject mPreItem;
        UIEndlessList mUIendlessList;

        static OfflineTaskRecvController instance_;

        /// <summary>
        /// InitTask replaces this with the manager's own dictionary object. Removals here and in
        /// RemoveCurOfflineTask therefore act on the same dictionary.
        /// </summary>
        Dictionary<int, DailyTaskConfig> mCurrentTaskDic = new Dictionary<int, DailyTaskConfig>();
        List<DailyTaskConfig> mItems = new List<DailyTaskConfig>();
        List<int> mAlreadyTaskId = new List<int>();

        GameObject tipGo;
        GameObject taskGo;
        GameObject btnGo;
        GameObject bg;
        GameObject messageGo;

        public OfflineTaskRecvController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            instance_ = this;

            mParent = mBehavior.GetCtrl("dailyTask_content_grid");
            mPreItem = mBehavior.GetCtrl("dailyTask_item");
            mAllRecoveredBtn = mBehavior.GetCtrl("recoveredAll_btn");
            tipGo = mBehavior.GetCtrl("task_recv_tip_label");
            taskGo = mBehavior.GetCtrl("offlineTask_content");
            btnGo = mBehavior.GetCtrl("recoveredAll_btn");
            bg = mBehavior.GetCtrl("bg");
            messageGo = mBehavior.GetCtrl("noRequestLabel");
            bg.SetActive(false);
            messageGo.SetActive(false);
            messageGo.GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("offline_reward_none_tip");
            mAllRecoveredBtn.GetComponentInChildren<UILabel>().text = LanguageManager.GetInstance().GetText("offline_reward_all_recv_btn");
            mBehavior.GetLabel("task_recv_tip_label").text = LanguageManager.GetInstance().GetText("offline_task_recv_tip");
            mUIendlessList = mBehavior.GetCtrl("offlineTask_content").GetComponent<UIEndlessList>();

            UIEventListener.Get(mAllRecoveredBtn).onClick = OnAllRecoveredBtn;

            InitTask();
        }

        public static OfflineTaskRecvController GetInstance()
        {
            return instance_;
        }

        void InitTask()
        {
            mCurrentTaskDic.Clear();
            mItems.Clear();
            mCurrentTaskDic = OfflineWelfareManager.GetInstance().GetCurTaskId();
            mItems.AddRange(mCurrentTaskDic.Values);
            
            // The list is sized before the empty check, so it starts with zero items when nothing
            // is recoverable.
            mUIendlessList.Init(OnInit, mItems.Count, mPreItem);
            if (mCurrentTaskDic.Count == 0)
            {
                tipGo.SetActive(false);
                btnGo.SetActive(false);
                taskGo.SetActive(false);
                messageGo.SetActive(true);
                bg.SetActive(true);
            }
        }

        void OnInit(GameObject go, int realIndex)
        {
            // A row counts as recoverable while its task is still a value in mCurrentTaskDic.
            // Claimed tasks stay in mItems, so their state becomes false.
            bool state = mCurrentTaskDic.ContainsValue(mItems[realIndex]);
            OfflineTaskRecvItemController ctrl = BaseBehavior.GetControllerObj<OfflineTaskRecvItemController>(go);
            ctrl.Init(mItems[realIndex], state);
        }

        public void RefreshCurrentTask(List<int> taskId)
        {

            // Each id must still be a key in mCurrentTaskDic. A missing or repeated id makes the
            // indexer throw KeyNotFoundException.
            foreach (int i in taskId)
            {
                // Remove followed by Add moves the task to the end. E.g. items A, B, C with B
                // claimed become A, C, B.
                mItems.Remove(mCurrentTaskDic[i]);
                mItems.Add(mCurrentTaskDic[i]);
                mCurrentTaskDic.Remove(i);
            }
            OfflineWelfareManager.GetInstance().RemoveCurOfflineTask(taskId);
            // The count is unchanged, so this redraws rows in the new order rather than resizing
            // the list.
            mUIendlessList.Reposition(mItems.Count);
            
        }

        void OnAllRecoveredBtn(GameObject go)
        {
            // Claim-all with nothing left shows a tip instead of opening the panel.
            if (mCurrentTaskDic.Count == 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("offline_task_none_tip"), true);
            }
            else
            {
                OfflineTaskRecvPanelController.Create(mCurrentTaskDic); 
            }
        }
    }
}
