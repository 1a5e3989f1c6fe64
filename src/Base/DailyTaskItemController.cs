/*
 * Drives one row of the daily task list. Init caches the row's widgets and stores the task config
 * and the reward cell template. Refresh then fills texts and progress and resizes the pool of
 * reward cells; DelayInitReward fills the cells one per frame, and RefreshObj picks whether the
 * claim button, the go-to button or the finished mark is shown. Claiming sends the task id to the
 * server. On success the reward is applied and the parent DailyTaskController rebuilds every row;
 * on failure basic data is resynced.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Base
{
    public class DailyTaskItemController
    {
        private NavigationStepData mData;
        private LSharpBehavior mBehavior;

        public GameObject alreadyFinishObj;
        GameObject preTaskItemObj;
        public GameObject dailyTaskIconParent;
        public UISprite dailyTaskIconDepth;

        public UISprite bg3Sprite;
        public UILabel dailyTaskNameLabel;
        public UILabel explainLabel;
        public UILabel explainNumLabel;
        UILabel mScoreLabel;

        public GameObject rewardParent;
        public GameObject getBtnObj;
        public GameObject departureToBtnObj;
        public GameObject explainNumObj;
        public BJLanguageTextPair awardText;
        public BJLanguageTextPair getText;
        public BJLanguageTextPair departureToText;
        public BJLanguageTextPair alreadyFinishText;

        DailyTaskConfig mConfig;

        DailyTaskController mDailyTaskCon;

        /// <summary>
        /// Pool of reward cells cloned from preTaskItemObj; Refresh reuses and grows it and hides
        /// spare cells, but never destroys them.
        /// </summary>
        List<GameObject> delayObjList = new List<GameObject>();

        public DailyTaskItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }

        public void Start()
        {

        }

        public void Init(DailyTaskController dailyTaskCon, DailyTaskConfig config, GameObject obj)
        {
            mConfig = config;
            mDailyTaskCon = dailyTaskCon;
            InitModel();
            preTaskItemObj = obj;

            InitInfo();

            // The row object is renamed with the task id, so task 12 becomes dailyTask_item12.
            mBehavior.gameObject.name = "dailyTask_item" + config.GetTaskId().ToString();
        }

        public void InitModel()
        {
            explainNumObj = mBehavior.GetCtrl("dailyTask_item_explain_num_label_obj");
            alreadyFinishObj = mBehavior.GetCtrl("dailyTask_item_already_finish_obj");
            dailyTaskIconParent = mBehavior.GetCtrl("dailyTask_item_iconPraent");
            rewardParent = mBehavior.GetCtrl("dailyTask_item_reward_grid");
            getBtnObj = mBehavior.GetCtrl("dailyTask_item_getBtn");
            departureToBtnObj = mBehavior.GetCtrl("dailyTask_item_departureTo_Btn");
            
            dailyTaskIconDepth = mBehavior.GetSprite("dailyTask_item_iconTest");
            bg3Sprite = mBehavior.GetSprite("dailyTask_item_bg");
            dailyTaskNameLabel = mBehavior.GetLabel("dailyTask_item_name_label");
            explainLabel = mBehavior.GetLabel("dailyTask_item_explain_label");
            explainNumLabel = mBehavior.GetLabel("dailyTask_item_explain_num_label");
            awardText = mBehavior.GetTextPair("dailyTask_item_reward_label");
            getText = mBehavior.GetTextPair("dailyTask_item_get_label");
            departureToText = mBehavior.GetTextPair("dailyTask_item_departureTo_label");
            alreadyFinishText = mBehavior.GetTextPair("dailyTask_item_already_finish_label");
            mScoreLabel = mBehavior.GetLabel("dailyTask_item_score");

            // The handlers are assigned rather than added, so running InitModel again on a reused
            // row replaces them.
            UIEventListener.Get(getBtnObj).onClick = OnClickGet;
            UIEventListener.Get(departureToBtnObj).onClick = OnClickDepartureTo;
        }

        bool mIsMonthCardUser = false;
        const int mMonthCardConfigTaskId = 299;
        private int mCurValue;

        void InitInfo()
        {
            // The row whose task id equals mMonthCardConfigTaskId skips the explain text and
            // reward cells in Refresh, and shows the claim button unless the reward was already
            // claimed.
            mIsMonthCardUser = (mConfig.GetTaskId() == mMonthCardConfigTaskId) ? true : false;

            Refresh();
        }

        void Refresh()
        {
            awardText.Refresh();
            getText.Refresh();
            departureToText.Refresh();
            alreadyFinishText.Refresh();
            dailyTaskIconDepth.spriteName = mConfig.GetIcon().ToString();

            if (!mIsMonthCardUser)
            {
                explainNumObj.SetActive(true);
                explainLabel.text = string.Format(LanguageManager.GetInstance().GetText(mConfig.GetContent()), mConfig.GetTargetValue());
                // The template is made active while cloning so that new cells start active; it is
                // hidden again after the loops so it does not show in the grid.
                preTaskItemObj.SetActive(true);
                // The first loop reactivates pooled cells up to the reward count, the second
                // clones the missing ones and the third hides the rest. With 3 rewards and 2
                // pooled cells, cells 0 and 1 show and one cell is cloned; with 1 reward and 3
                // pooled cells, cell 0 shows and cells 1 and 2 are hidden.
                for (int i = 0; i < mConfig.GetRewardInfo().GetItems().Count; i++)
                {
                    if (i >= delayObjList.Count)
                    {
                        break;
                    }

                    delayObjList[i].SetActive(true);
                }
                for (int i = delayObjList.Count; i < mConfig.GetRewardInfo().GetItems().Count; i++)
                {
                    delayObjList.Add(NGUITools.AddChild(rewardParent, preTaskItemObj));
                    delayObjList[i].SetActive(true);
                }
                for (int i = mConfig.GetRewardInfo().GetItems().Count; i < delayObjList.Count; i++)
                {
                    delayObjList[i].SetActive(false);
                }
                preTaskItemObj.SetActive(false);
            }
            else
            {
            }

            // repositionNow makes the grid lay out its children again on its next update, after
            // the cells were toggled above.
            rewardParent.GetComponent<UIGrid>().repositionNow =true;
            dailyTaskNameLabel.text = LanguageManager.GetInstance().GetText(mConfig.GetTitle());
            mScoreLabel.text = LanguageManager.GetInstance().GetText("dailyTask_iten_active_score") + mConfig.GetActiveScore();

            mCurValue = DailyTaskManager.GetInstance().GetDailyTaskInfo(mConfig.GetTaskId()).GetDtv();
            // Progress is clamped to the target: a server value of 7 with target 5 shows 5/5, and
            // RefreshObj still treats it as reached.
            mCurValue = mCurValue >= mConfig.GetTargetValue() ? mConfig.GetTargetValue() : mCurValue;

            explainNumLabel.text = string.Format("{0}/{1}", mCurValue, mConfig.GetTargetValue());

            // mData is read later by DataIsFulfil and OnClickDepartureTo, and RefreshObj reaches
            // DataIsFulfil only when the guide id is not 0.
            mData = NavigationDataManager.instance.GetNavPathConfig(mConfig.GuideId());

            // Coroutines can only start on an active object, so a row refreshed while inactive
            // does not redraw its reward cells.
            if (mBehavior.gameObject.activeInHierarchy)
            {
                mBehavior.StartCoroutine(DelayInitReward());
            }

            RefreshObj();
        }


        /// <summary>
        /// Fills one reward cell per frame, since yield return 1 just waits a frame. It stops at
        /// the reward count, leaving hidden spare cells untouched.
        /// </summary>
        IEnumerator DelayInitReward()
        {
            for (int i = 0; i < delayObjList.Count; i++)
            {
                if (i >= mConfig.GetRewardInfo().GetItems().Count)
                {
                    yield break;
                }
                KnapsackItemController itemController = BaseBehavior.GetControllerObj<KnapsackItemController>(delayObjList[i]);
                itemController.Refresh(mConfig.GetRewardInfo().GetItems()[i], false, false);
                itemController.RefreshSmallAtlas();
                yield return 1;
            }
        }

        /// <summary>
        /// The states are checked in priority order. An already claimed task shows only the
        /// finished mark and hides the score. Ids 296 to 298 show a time range and offer claim only
        /// when the manager reports them claimable. The month card task always offers claim, and
        /// reached progress offers claim. A task with guide id 0 shows no button, and every other
        /// task is decided by DataIsFulfil.
        /// </summary>
        void RefreshObj()
        {
            if (DailyTaskManager.GetInstance().DailyTaskIsGetReward(mConfig.GetTaskId()))//领取过奖励
            {
                getBtnObj.SetActive(false);
                departureToBtnObj.SetActive(false);
                alreadyFinishObj.SetActive(true);
                mScoreLabel.enabled = false;
            }
            else if (mConfig.GetTaskId() >= 296 && mConfig.GetTaskId() <= 298)
            {
                //ppt任务
                float beginTime = DailyTaskManager.GetInstance().GetPpRewardTime(mConfig.GetTaskId(), true);
                // The explain text receives "begin-end" from the manager's two reward times: times
                // 12 and 14 give "12-14".
                string str = beginTime.ToString() + "-" + DailyTaskManager.GetInstance().GetPpRewardTime(mConfig.GetTaskId(), false).ToString();
                explainLabel.text = string.Format(LanguageManager.GetInstance().GetText(mConfig.GetContent()), str);
                //展示完成形式不同
                explainNumObj.SetActive(false);
                if (DailyTaskManager.GetInstance().IsGetRewardState(mConfig.GetTaskId()))  //满足领取条件
                {
                    getBtnObj.SetActive(true);
                    departureToBtnObj.SetActive(false);
                    alreadyFinishObj.SetActive(false);
                    mScoreLabel.enabled = true;
                }
                else
                {
                    getBtnObj.SetActive(false);
                    departureToBtnObj.SetActive(false);
                    alreadyFinishObj.SetActive(false);
                    mScoreLabel.enabled = true;
                }
            }
            else if (mConfig.GetTaskId() == mMonthCardConfigTaskId)//月卡的特殊逻辑+次奖励可领取状态
            {
                getBtnObj.SetActive(true);
                departureToBtnObj.SetActive(false);
                alreadyFinishObj.SetActive(false);
                mScoreLabel.enabled = true;
            }
            else if (mCurValue >= mConfig.GetTargetValue())
            {
                getBtnObj.SetActive(true);
                departureToBtnObj.SetActive(false);
                alreadyFinishObj.SetActive(false);
                mScoreLabel.enabled = true;
            }
            else if (mConfig.GuideId() == 0)//前往任务没有guide
            {
                getBtnObj.SetActive(false);
                departureToBtnObj.SetActive(false);
                alreadyFinishObj.SetActive(false);
                mScoreLabel.enabled = true;
            }
            else
            {
                //不满足的情况下判断是否满足前往条件
                DataIsFulfil();
            }


        }

        void DataIsFulfil()
        {
            // The go-to button appears only when the navigation path's conditions are met; when
            // they are not, no button shows and the score label is hidden too.
            bool isFulfil = GuideCondition.IsFulfil(mData.conditionConfig);
            if (isFulfil)
            {
                getBtnObj.SetActive(false);
                departureToBtnObj.SetActive(true);
                alreadyFinishObj.SetActive(false);
                mScoreLabel.enabled = true;
            }
            else
            {
                getBtnObj.SetActive(false);
                departureToBtnObj.SetActive(false);
                alreadyFinishObj.SetActive(false);
                mScoreLabel.enabled = false;
            }
        }

        public void OnClickGet(GameObject go)
        {
            SendGetAchievementReward();
        }

	    public void SendGetAchievementReward()
        {
            // The request carries only taskId, and GetSucceed and GetFail are its reply callbacks.
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.GET_EVERYDAYTASK_REWARD, GetSucceed, GetFail);
            cmd.AddField("taskId", mConfig.GetTaskId());
            SocketManager.GetInstance().Send(cmd);
        }

        public void GetSucceed(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);

            // Hero experience is updated only when the reply contains a hero object.
            if (!json.Get("hero").IsNull() && (object)json.Get("hero") != null)
            {

                int HERO_EXP = json.Get("hero").Get("exp").GetInt();
                HeroManager.GetInstance().GetHeroInfo().SetExp(HERO_EXP);
            }

            DailyTaskManager.GetInstance().GetRewardSucceed(mConfig);
            // RefreshItem on the parent rebuilds all rows, so this row is redrawn from the
            // manager's updated state.
            mDailyTaskCon.RefreshItem();
        }

        void GetFail(JsonValue jsonData)
        {
            // On failure the local basic data is resynced from the server; the row itself is not
            // redrawn here.
            SocketManager.GetInstance().SyncBasicData(null);
        }

        public void OnClickDepartureTo(GameObject go)
        {
            NavigationDataManager.instance.StartNav(mData);
        }
    }

}
