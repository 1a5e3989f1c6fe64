/*
 * Shows the main-task tip strip at the side of a screen; the strip can be collapsed or expanded
 * and acts on the current main task. Create loads the prefab, parents it and calls Init, which
 * sets its position, binds the clicks and fills the text. RefreshInfo runs again on each
 * main_task_value_update event. It destroys the strip once the main task is complete, sets the tip
 * colour and chooses what a click on the background does. The expanded state lives in the static
 * isInside, so every instance shares it.
 */
using System;
using UnityEngine;
using Base;

namespace Base
{
    /// <summary>
    /// 主线任务左侧提示条
    /// </summary>
    public class MainTaskLeftTipController
    {
        private const string GUI_PATH = "TaskLeftTip";
        //--
        private LSharpBehavior mBehavior; 
        //--
        private GameObject inObj;
        private BJLanguageTextPair inObjTitle;
        private GameObject outBtn;
        private GameObject outObj;
        private BJLanguageTextPair outObjTitle;
        private GameObject inBtn;
        private UILabel tipText;
        private GameObject outBgBtn;
        private Color32 greenColor = new Color32(0xAD, 0xDF, 0x40, 0xFF);
        private Color32 redColor = new Color32(0xF0, 0x60, 0x66, 0xFF);
        private GameObject mMainLineLeftTipEffect;
        public GameObject gameObject { get { return mBehavior.gameObject; } }
        /// <summary>
        /// The action chosen by CheckAndSetGetState and run by OnMainFuncClick.
        /// </summary>
        enum MyFunc
        {
            GoTo,
            JumpToTask,
            GetReward,
        }

        MyFunc myFuncIsJump;
        bool getProtect = false;
        MainTaskInfo mInfo;
        /// <summary>
        /// Static, so it is shared by all instances and kept between creations; a new strip opens
        /// in the last chosen state.
        /// </summary>
        public static bool isInside = false;

        /// <summary>
        /// offset becomes the strip's local y position.
        /// </summary>
        public static MainTaskLeftTipController Create(GameObject parent, float offset = -74.3f)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            NGUIUtility.SetParent(obj, parent);
            MainTaskLeftTipController ctrl = BaseBehavior.GetControllerObj<MainTaskLeftTipController>(obj);
            ctrl.Init(offset);
            return ctrl;
        }

        public MainTaskLeftTipController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;

            inObj = mBehavior.GetCtrl("inVersion");
            inObjTitle = behavior.GetTextPair("mainLineTask_tab_label_select");

            outBtn = mBehavior.GetCtrl("outBtn");
            outObj = mBehavior.GetCtrl("outVersion");
            outObjTitle = mBehavior.GetTextPair("mainLineTask_tab_label");
            inBtn = mBehavior.GetCtrl("inBtn");
            tipText = mBehavior.GetLabel("tipText");
            outBgBtn = mBehavior.GetCtrl("outBG");
            mMainLineLeftTipEffect = mBehavior.GetCtrl("MainLineLeftTip_effect");
            mMainLineLeftTipEffect.SetActive(false);
            // This listener is removed in OnDestroy. The RefreshInfo overload that takes a
            // JsonValue only matches the event's signature.
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("main_task_value_update", RefreshInfo);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="offset">y偏移</param>
        public void Init(float offset)
        {
            RefreshBaseUI(offset);
            BindEvent();
            RefreshInfo();
        }

        public void RefreshInfo(JsonValue noUse)
        {
            RefreshInfo();
        }

        public void CheckIsCompleteAndOperate()
        {
            if (MainTaskManager.GetInstance().MainTaskIsComplete())
            {
                // Destroy takes effect at the end of the frame, so RefreshInfo still runs its
                // remaining steps on this call.
                UnityEngine.Object.Destroy(mBehavior.gameObject);
            }
        }

        public void RefreshInfo()
        {
            CheckIsCompleteAndOperate();
            ChangeState();
            mInfo = MainTaskManager.GetInstance().GetCurrentInfo();
            if (mInfo.isStep)
            {
                tipText.text = LanguageManager.GetInstance().GetText("main_task_left_step_tip");
            }
            else
            {
                tipText.text = mInfo.title;
            }
            CheckAndSetGetState();
        }

        public void ChangeState()
        {
            outObj.SetActive(!isInside);
            inObj.SetActive(isInside);
            mMainLineLeftTipEffect.SetActive(!isInside);
        }

        private void CheckAndSetGetState()
        {
            // A step task opens the task page and is shown in green. Otherwise a claimable reward
            // is claimed, also in green. Otherwise the player is sent toward the guide target,
            // shown in red.
            if (mInfo.isStep)
            {
                myFuncIsJump = MyFunc.JumpToTask;
                tipText.color = greenColor;
            }
            else if (MainTaskManager.GetInstance().IsCanRecTaskReward())
            {
                myFuncIsJump = MyFunc.GetReward;
                tipText.color = greenColor;
            }
            else
            {
                myFuncIsJump = MyFunc.GoTo;
                tipText.color = redColor;
            }
        }

        private void BindEvent()
        {
            UIEventListener.Get(inBtn).onClick = ChangeToInState;
            UIEventListener.Get(outBtn).onClick = ChangeToOutState;
            UIEventListener.Get(outBgBtn).onClick = OnMainFuncClick;
        }

        private void OnMainFuncClick(GameObject noUse)
        {
            switch (myFuncIsJump)
            {
                case MyFunc.GetReward:
                    //领取奖励
                    if (!getProtect)
                    {
                        // getProtect stops duplicate claims until the reply arrives or the request
                        // fails.
                        getProtect = true;

                        SocketNetCommand mCommand = new SocketNetCommand(mBehavior, NetProtocol.ON_GET_MAINTASK_REWARD, OnGetSuccess, (json) => { getProtect = false; });
                        mCommand.AddField("id", MainTaskManager.GetInstance().GetCurrentTaskId());
                        SocketManager.GetInstance().Send(mCommand);
                    }
                    break;
                case MyFunc.GoTo:
                    WorldMapManager.Instance.MovePlayerToTargetNpcPosByNavId(mInfo.guideId);
                    break;
                case MyFunc.JumpToTask:
                    //任务UI
                    int id = 10066;
                    // The task page opens only if a navigation config exists for this id;
                    // otherwise the click does nothing.
                    NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(id);
                    if(data != null)
                    {
                        NavigationManager.Instance.OpenPage(data.path);
                    }
                    break;
            }
        }

        private void OnGetSuccess(JsonValue jsonData)
        {
            RewardManager.GetInstance().ProcessCurrency(jsonData, true, false);
            // Currency is processed before the task data is synced, and the strip is refreshed
            // from the synced data.
            MainTaskManager.GetInstance().SyncMainTaskData(jsonData);
            RefreshInfo();
            EventNotificationCenter.GetInstance().Broadcast("task_tip");
            getProtect = false;
        }

        private void ChangeToInState(GameObject noUse)
        {
            isInside = true;
            // The broadcast lets the base panel react to the new state; then this strip switches
            // its own objects.
            EventNotificationCenter.GetInstance().Broadcast("refresh_base_panel_main_task_tip");
            ChangeState();
        }

        private void ChangeToOutState(GameObject noUse)
        {
            isInside = false;
            EventNotificationCenter.GetInstance().Broadcast("refresh_base_panel_main_task_tip");
            ChangeState();
        }

        /// <summary>
        /// 刷新基础UI信息
        /// </summary>
        private void RefreshBaseUI(float offset)
        {
            // Only y is replaced; x and z keep the prefab's placement.
            Vector3 newPos = mBehavior.transform.localPosition;
            newPos.y = offset;
            mBehavior.transform.localPosition = newPos;

            inObjTitle.Refresh();
            outObjTitle.Refresh();
        }

        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("main_task_value_update", RefreshInfo);
        }
    }
}
