/*
 * Drives the main-task panel, which has an upper strip of step items and a lower detail area for
 * the current task. The constructor finds every widget by name. Init then refreshes the localized
 * labels, fills both areas and binds the button clicks, all between two GuidePause readiness
 * calls. RefreshInfo redraws the lower area first, which also picks the go-to, claim or claimed
 * button, and then the upper strip, which reuses item controllers kept in upItemList and scrolls
 * to the end. A claim sends a socket request guarded by getProtect; on success the reply is synced
 * into MainTaskManager and the whole panel is redrawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// 主线任务面板控制器
    /// </summary>
    public class MainTaskController
    {
        private LSharpBehavior mBehavior;
        //-上方APP
        private GameObject upPreItem;                                               //上方step,需要删除
        private UIGrid upItemParent;                                                //上方grid
        private SpringPanel upScrollView;                                           //上方父级容器
        /// <summary>
        /// Step item controllers created so far, where index i belongs to step i + 1. RefreshUp
        /// reuses these and appends only when the current step exceeds the count, so items are not
        /// destroyed between refreshes.
        /// </summary>
        private List<MainTaskUpItemController> upItemList = new List<MainTaskUpItemController>();//列表记录

        //-下方APP
        private BJLanguageTextPair mainLineTitleLabel;                              //标题
        private BJLanguageTextPair mainLineDescLabel;                               //描述影藏
        private BJLanguageTextPair mainLineRewardTitle;                             //奖励前缀
        private BJLanguageTextPair panelTip;                                        //描述文本
        private BJLanguageTextPair goToBtnLabel;                                    //前往文本
        private BJLanguageTextPair getBtnLabel;                                     //领取文本
        //--
        private UILabel mainLineTitleValue;                                         //标题值
        private UILabel mainLineDescValue;                                          //描述影藏
        private UIGrid rewardParent;                                                //奖励位置容器
        //--
        private GameObject buttonGoTo;                                              //前往按钮
        private GameObject buttonGet;                                               //领取按钮
        private GameObject buttonHasGot;                                            //已领取按钮
        private RewardInfo mReward;
        /// <summary>
        /// Parent task UI, set in Init. GoTo uses it to close the panel before jumping to task 9.
        /// </summary>
        private TaskUIController mCtrl;

        /// <summary>
        /// 清除界面使用
        /// </summary>
        private GameObject preTaskItemObj;

        /// <summary>
        /// 滚动条原始位置
        /// </summary>
        Vector3 originPos;

        public MainTaskController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;

            upPreItem = mBehavior.GetCtrl("step_reward_item");
            upItemParent = mBehavior.GetGrid("step_reward_grid");
            upScrollView = mBehavior.GetCtrl("step_reward_scrollView").GetComponent<SpringPanel>();

            mainLineTitleLabel = mBehavior.GetTextPair("mainLine_title_label");
            mainLineDescLabel = mBehavior.GetTextPair("mainLine_desc_label");
            mainLineRewardTitle = mBehavior.GetTextPair("mainLineTask_reward_label");
            panelTip = mBehavior.GetTextPair("main_task_panel_tip");
            goToBtnLabel = mBehavior.GetTextPair("mainLineTask_go_label");
            getBtnLabel = mBehavior.GetTextPair("mainLineTask_get_label");
            //--
            mainLineTitleValue = mBehavior.GetLabel("mainLine_title_value");
            mainLineDescValue = mBehavior.GetLabel("mainLine_desc_value");
            //--
            buttonGoTo = mBehavior.GetCtrl("mainLineTask_go_btn");
            buttonGet = mBehavior.GetCtrl("mainLineTask_get_btn");
            buttonHasGot = mBehavior.GetCtrl("mainLineTask_has_get");
            rewardParent = mBehavior.GetGrid("mainLineTask_reward_grid");

            preTaskItemObj = mBehavior.GetCtrl("mainLineRewardPreItem");

            // Captured once at construction, so FixScroller always measures its scroll target from
            // the starting position and not from wherever the panel has moved since.
            originPos = mBehavior.GetCtrl("step_reward_scrollView").transform.localPosition;
        }


        public void Init(TaskUIController parentCtrl)
        {
            this.mCtrl = parentCtrl;
            // Marks the panel as not ready for the guide system while it is being filled, and as
            // ready again after the buttons are bound.
            GuidePause.SetReady(mBehavior.gameObject, false);
            InitUIBaseInfo();
            RefreshInfo();
            BindEvent();
            GuidePause.SetReady(mBehavior.gameObject, true);
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        public void RefreshInfo()
        {
            RefreshBottom();
            RefreshUp();
        }

        /// <summary>
        /// 刷新服务器上数据
        /// </summary>
        public void RefreshUp()
        {
            int cTarget; //当前进度
            int cStep; //当前显示阶段
            //刷新上半部分进度
            cStep = MainTaskManager.GetInstance().GetCurrentStep(out cTarget);
            // The template is active while it is cloned so the copies come out active. It is
            // hidden again after the loop.
            upPreItem.SetActive(true);
            // Steps run from 1 to cStep inclusive, so a cStep of 0 or less touches no item. Items
            // past cStep from an earlier refresh keep their old state.
            for (int i = 1; i <= cStep; i++)
            {
                MainTaskUpItemController ctrl;
                if (i > upItemList.Count)
                {
                    // A new item is cloned from the template under the grid, and its controller is
                    // taken from the clone.
                    GameObject obj = NGUITools.AddChild(upItemParent.gameObject, upPreItem);
                    ctrl = BaseBehavior.GetControllerObj<MainTaskUpItemController>(obj);
                    upItemList.Add(ctrl);
                }
                else
                {
                    ctrl = upItemList[i - 1];
                }
                // Only the current step gets its progress value; earlier steps get -1. Every item
                // gets RefreshInfo as its callback. For example, with cStep 3 and cTarget 5, items
                // 1 and 2 get -1 and item 3 gets 5.
                ctrl.InitInfo(i, i == cStep ? cTarget : -1, RefreshInfo);
            }
            upPreItem.SetActive(false);
            // The grid is repositioned at once, before FixScroller computes the scroll target from
            // the child count.
            upItemParent.Reposition();

            FixScroller();
        }

        /// <summary>
        /// 刷新本地数据
        /// </summary>
        public void RefreshBottom()
        {
            //刷新下半部分内容
            MainTaskInfo info = MainTaskManager.GetInstance().GetCurrentDisplayInfo();

            mainLineTitleValue.text = info.title;

            // For counted tasks the content is a format string that takes targetValue. When
            // GetMSingleTaskValue returns anything but -1, the progress is appended in full-width
            // parentheses. For example, a current value of 3 with a target of 10 adds "（3/10）".
            if (info.isCount)
            {
                mainLineDescValue.text = string.Format(info.content, info.targetValue);

                int tmpValue = MainTaskManager.GetInstance().GetMSingleTaskValue();
                if (tmpValue != -1)
                {
                    mainLineDescValue.text += "（" + tmpValue + "/" + info.targetValue + "）";
                }
            }
            else
            {
                mainLineDescValue.text = info.content;
            }

            // Old reward icons are purged before the rebuild, so repeated refreshes do not stack
            // icons in the grid.
            BJUtility.PurgeChildren(rewardParent.gameObject, true, true);
            for (int i = 0; i < info.rewardInfo.GetItems().Count; i++)
            {
                // Each reward item becomes a knapsack icon cloned from preTaskItemObj under
                // rewardParent.
                GameObject obj = KnapsackItemController.Create(preTaskItemObj, rewardParent.gameObject, info.rewardInfo.GetItems()[i], false, false);
            }

            // repositionNow makes the grid lay out its new children on its next update, not
            // immediately.
            rewardParent.repositionNow = true;

            // The buttons are set last, after the display info has been applied.
            RefreshBtnState();
        }

        private void BindEvent()
        {
            UIEventListener.Get(buttonGoTo).onClick = GoTo;
            UIEventListener.Get(buttonGet).onClick = GetReward;
        }

        private void InitUIBaseInfo()
        {
            mainLineTitleLabel.Refresh();
            mainLineDescLabel.Refresh();
            mainLineRewardTitle.Refresh();
            panelTip.Refresh();
            goToBtnLabel.Refresh();
            getBtnLabel.Refresh();
        }

        /// <summary>
        /// 刷新界面上按钮
        /// </summary>
        private void RefreshBtnState()
        {
            // The button type chooses which button shows. Type 1 shows go-to, but only for task id
            // 9 or a nonzero guideId; otherwise no button shows. Type 2 shows claim and type 3
            // shows already claimed. Any other value leaves the buttons as they were.
            switch (MainTaskManager.GetInstance().GetBtnType())
            {
                case 1:
                    MainTaskInfo tmpInfo = MainTaskManager.GetInstance().GetCurrentDisplayInfo();
                    if (tmpInfo.taskId == 9 || 
                        tmpInfo.guideId != 0)
                        buttonGoTo.SetActive(true);
                    else
                        buttonGoTo.SetActive(false);
                    buttonGet.SetActive(false);
                    buttonHasGot.SetActive(false);
                    break;
                case 2:
                    buttonGet.SetActive(true);
                    buttonGoTo.SetActive(false);
                    buttonHasGot.SetActive(false);
                    break;
                case 3:
                    buttonHasGot.SetActive(true);
                    buttonGoTo.SetActive(false);
                    buttonGet.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// 点击前往
        /// </summary>
        /// <param name="noUse"></param>
        private void GoTo(GameObject noUse)
        {
            MainTaskInfo cInfo = MainTaskManager.GetInstance().GetCurrentDisplayInfo();

            // A task that needs movement is broadcast first, then the route depends on where the
            // player is. With the base panel open, all UI closes and the player walks to the
            // guideId target. Otherwise task 9 closes this panel and jumps. Otherwise, from a
            // battle scene, the main scene is loaded. If none of these holds, nothing more
            // happens.
            if (cInfo.isNeedMove)
            {
                EventNotificationCenter.GetInstance().Broadcast<MainTaskInfo>("add_main_task_info", cInfo);
                //如果主界面已经打开
                if (UIManager.GetInstance().mBasePanel != null)
                {
                    UIManager.GetInstance().CloseAllUI(true, true);
                    WorldMapManager.Instance.MovePlayerToTargetNpcPosByNavId(cInfo.guideId);
                }
                //如果是新手任务A
                else if (cInfo.taskId == 9)
                {
                    // Task 9 closes the whole task UI through the parent controller before JumpTo
                    // runs.
                    mCtrl.ClosePanel(null);
                    MainTaskManager.GetInstance().JumpTo(cInfo);
                }
                //如果位置不在主界面呢
                else if (HTSceneManager.GetInstance().IsBattleScene())
                {
                    MainScene mainScene = new MainScene();
                    mainScene.Init();
                    // SessionManager carries the move flag and the target NPC across the scene
                    // load, so the move can happen after the main scene is ready.
                    SessionManager.GetInstance().isMoveToNpc = true;
                    SessionManager.GetInstance().getRewardNpc = WorldMapManager.Instance.GetNpcByNavId(cInfo.guideId);
                    HTSceneManager.GetInstance().LoadScene(mainScene);
                }
            }
            else
            {
                //如果不需要移动，就直接删选出下一个目标
                MainTaskManager.GetInstance().JumpTo(cInfo);
            }
        }


        /// <summary>
        /// 领取奖励
        /// </summary>
        /// <param name="noUse"></param>
        bool getProtect = false;
        private void GetReward(GameObject noUse)
        {
            MainTaskInfo currentInfo = MainTaskManager.GetInstance().GetCurrentDisplayInfo();
            // A nonzero getRewardNpc means the reward is collected from that NPC in the world, so
            // the player is sent there and no request goes out. The branches match those in GoTo
            // for the base panel and the battle scene.
            if (currentInfo.getRewardNpc != 0)
            {
                if (UIManager.GetInstance().mBasePanel != null)
                {
                    UIManager.GetInstance().CloseAllUI(true, true);
                    WorldMapManager.Instance.MovePlayerToTargetNpcPos(currentInfo.getRewardNpc, null);
                }
                else if (HTSceneManager.GetInstance().IsBattleScene())
                {
                    MainScene mainScene = new MainScene();
                    mainScene.Init();
                    SessionManager.GetInstance().isMoveToNpc = true;
                    SessionManager.GetInstance().getRewardNpc = currentInfo.getRewardNpc;
                    HTSceneManager.GetInstance().LoadScene(mainScene);
                }
            }
            else if (!getProtect)
            {
                getProtect = true;

                SocketNetCommand mCommand = new SocketNetCommand(mBehavior, NetProtocol.ON_GET_MAINTASK_REWARD, OnGetSuccess, (json) => { getProtect = false; });
                mCommand.AddField("id", MainTaskManager.GetInstance().GetCurrentTaskId());
                SocketManager.GetInstance().Send(mCommand);
            }
        }

        private void OnGetSuccess(JsonValue jsonData)
        {
            //展示获取奖励动画

            RewardManager.GetInstance().ProcessCurrency(jsonData, true, false);
            // Currency from the reply is processed before the task data is synced. The panel is
            // then redrawn from the synced data, and the two broadcasts let other task tips
            // update.
            MainTaskManager.GetInstance().SyncMainTaskData(jsonData);
            RefreshInfo();
            EventNotificationCenter.GetInstance().Broadcast("task_ui_tip");
            EventNotificationCenter.GetInstance().Broadcast("task_tip");
            getProtect = false;
        }

        /// <summary>
        /// 重置上部滚动条的位置
        /// </summary>
        private void FixScroller()
        {
            //0为预制值
            if (upItemParent.transform.childCount > 1)
            {
                // Scrolls the strip so its last item sits near the right edge. The shift is one
                // item width plus cellWidth for each child after the first, minus the view width,
                // plus a fixed 136. For example, with 5 children, itemWidth 100, cellWidth 120 and
                // a view width of 400, the shift is 100 + 480 - 400 + 136 = 316, so target.x =
                // originPos.x - 316.
                float viewWidth = upScrollView.GetComponent<UIPanel>().GetViewSize().x;
                float itemWidth = upPreItem.GetComponent<UISprite>().width;
                float cellWidth = upItemParent.cellWidth;

                Vector3 target = originPos;
                target.x -= itemWidth + ((upItemParent.transform.childCount - 1) * cellWidth) - viewWidth + 136f;

                upScrollView.target = target;
                // Enabling the SpringPanel starts its motion toward the new target.
                upScrollView.enabled = true;
            }
        }
    }
}
