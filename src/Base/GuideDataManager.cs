/*
 * Runs the tutorial guide system. GuideDataManager loads task and step configs into
 * mGuideTaskConfigMap, merges the player's server-side progress from "fetch_player_info", picks
 * the next eligible candidate task, and runs its steps in a coroutine. That coroutine skips some
 * steps automatically and hands others to GuideView, then waits. GuideInterface listens for game
 * events (scene changes, closed UI, battle events, outgoing and incoming network commands) and
 * forwards them to the manager, mostly gated on IsNetFetch and IsGuiding. Startup has a fixed
 * order: the constructor waits for "Guide_Manager_Init", Init subscribes LoadNetInfo and
 * GuideInterface, and LoadNetInfo sets mIsNetFetch, which opens those gates. GuideNextFunctionCtr
 * fills a panel with the next function unlocked by player level and refreshes it on level-up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Base
{

   /// <summary>
   /// Only the most recently constructed instance is reachable through GetInstance.
   /// mGuideTaskConfigMap, mCandidateTaskMap, mIsMainScene and mBattleCastGuideInfo are not
   /// declared in this class, so they are inherited from BaseGuideDataManager.
   /// </summary>
   public class GuideDataManager : BaseGuideDataManager
    {
        //静态数据库
        const string GUIDE_TASK_CONFIG_PATH = "GameConfigGuideTask";
        /// <summary>
        /// Config names handed to the config loader in Init and InitStep; each step record is
        /// attached to the task whose id it shares.
        /// </summary>
        const string GUIDE_STEP_CONFIG_PATH = "GameConfigGuideStep";
        /// <summary>
        /// Prefab created as a touch-blocking layer under the 2D camera while a G_Active_Guide step
        /// resets the UI.
        /// </summary>
        const string GUIDE_STOP_PATH = "guide_stop_collider";
        /// <summary>
        /// Created lazily in DoNextGuideStep_IE and destroyed at the end of the same G_Active_Guide
        /// branch.
        /// </summary>
        public GameObject mGuidePauseObj;

        /// <summary>
        /// Replaced by every constructor call; the previous instance's listeners are removed first
        /// so events reach one manager.
        /// </summary>
        static GuideDataManager mInstance;
        //当前的战斗Cast
        BattleCastGuideInfo mCurGuideInfo;
        // 指示当前的引导的步数
        int mStep;
        // 指示网络同步传来的开始位置
        int mInitStep;
        GuideTaskData mTaskData;
        GuideStepData mStepData;
        /// <summary>
        /// Set by SetUpgradeLevel; while true, a G_Upgrade candidate whose required level equals
        /// the hero's level is returned ahead of every other candidate.
        /// </summary>
        bool mIsUpgradeLevel;
        /// <summary>
        /// True only after LoadNetInfo has merged server progress; Clear resets it to false.
        /// </summary>
        bool mIsNetFetch;
        public bool IsJustLogin;
        GameObject mGuideViewObj;
        /// <summary>
        /// Keeps LoadNetInfo from starting more than one InitStep coroutine per instance.
        /// </summary>
        bool isStepInited = false;
        /// <summary>
        /// -1 means no remembered task. Any other value auto-passes steps whose action equals it,
        /// and also G_Not_Re_Login steps. It disables UI closing in IsCloseUI.
        /// </summary>
        int mLastTaskId = -1;
        /// <summary>
        /// The old instance's mLastTaskId is read before mInstance is overwritten, so a recreated
        /// manager keeps the remembered task id.
        /// </summary>
        public GuideDataManager(LSharpBehavior behavior)
        {
            if (GetInstance() != null && GetInstance().mLastTaskId != -1)
            {
                mLastTaskId = GetInstance().mLastTaskId;
            }
            if (mInstance != null)
            {
                mInstance.Destroy();
            }
            mInstance = this;
            EventNotificationCenter.GetInstance().AddListener("Guide_Manager_Init", Init);
            EventNotificationCenter.GetInstance().AddListener("logout", ResetGuide);
        }

        /// <summary>
        /// Reports true whenever no hero info exists, whatever mIsNetFetch holds; otherwise it
        /// returns the flag set by LoadNetInfo.
        /// </summary>
        public bool IsNetFetch()
        {
            if( HeroManager.GetInstance().GetHeroInfo() == null){
                return true;
            }
            return mIsNetFetch;
        }

        /// <summary>
        /// The guiding flag lives on GuideManager; without a GuideManager instance nothing counts
        /// as guiding.
        /// </summary>
        public bool IsGuiding()
        {
            if (GuideManager.Instance == null)return false;
            return GuideManager.Instance.IsGuiding();
        }
        //将对象析构
        private void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("Guide_Manager_Init", Init);
            EventNotificationCenter.GetInstance().RemoveListener("logout",ResetGuide);
        }

        public static GuideDataManager GetInstance()
        {
            return mInstance;
        }
        
        /// <summary>
        /// Loads the task table into mGuideTaskConfigMap keyed by id, then attaches each step to
        /// its task. It also subscribes LoadNetInfo and initializes GuideInterface, so server
        /// progress can only be merged after this has run.
        /// </summary>
        public void Init()
        {
            IsJustLogin = true;
            GuideInterface.Instance.Init();
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", LoadNetInfo);
            RootEntity<List<GuideTaskData>> guideTaskRootData = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<GuideTaskData>>>(GUIDE_TASK_CONFIG_PATH);

            List<GuideTaskData> guideTaskData = guideTaskRootData.root;
            if(guideTaskData != null)
            {
                for (int i = 0; i < guideTaskData.Count; i++)
                {
                    GuideTaskData task = guideTaskData[i];
                    // On a repeated id the first record is kept and later ones are only logged,
                    // e.g. two tasks with id 5 leave the first in the map.
                    if (!mGuideTaskConfigMap.ContainsKey(task.id))
                    {
                        mGuideTaskConfigMap.Add(task.id, task);
                    }
                    else
                    {
                        BJDebug.LogWarning("config exception multiple id:" + task.id);
                    }
                }
            }
            
            RootEntity<List<GuideStepData>> guideStepRootData = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<GuideStepData>>>(GUIDE_STEP_CONFIG_PATH);

            List<GuideStepData> guideStepData = guideStepRootData.root;
            if(guideStepData != null)
            {
                for (int i = 0; i < guideStepData.Count; i++)
                {
                    GuideStepData step = guideStepData[i];

                    // Each step is initialized before being attached. Steps whose id matches no
                    // loaded task are dropped.
                    step.Init();
                    if (mGuideTaskConfigMap.ContainsKey(step.id))
                    {

                        // step.id names the owning task and step.step is the step's key within it.
                        mGuideTaskConfigMap[step.id].Add(step.step, step);
                    }
                }
            }
            

        }

        /// <summary>
        /// Empties the loaded config and closes the IsNetFetch gate; Init must run again before
        /// tasks can be selected.
        /// </summary>
        public void Clear()
        {
            mGuideTaskConfigMap.Clear();
            mIsNetFetch = false;
        }


       /// <summary>
       /// Waits one frame, then reloads the step table and attaches steps exactly as Init does. It
       /// is started once from LoadNetInfo.
       /// </summary>
       IEnumerator InitStep()
        {
            yield return 0;
            RootEntity<List<GuideStepData>> guideStepRootData = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<GuideStepData>>>(GUIDE_STEP_CONFIG_PATH);

            List<GuideStepData> guideStepData = guideStepRootData.root;
            if (guideStepData != null)
            {
                for (int i = 0; i < guideStepData.Count; i++)
                {
                    GuideStepData step = guideStepData[i];

                    step.Init();
                    if (mGuideTaskConfigMap.ContainsKey(step.id))
                    {

                        mGuideTaskConfigMap[step.id].Add(step.step, step);
                    }
                }
            }
        }

        /// <summary>
        /// Merges the server's per-task progress into the loaded task configs. It bails out without
        /// setting mIsNetFetch when guides are off or a task is running.
        /// </summary>
        public void LoadNetInfo(JsonValue json)
        {
            //加载引导步骤时间间隔长，加载游戏时该文件正好可能没加载完整 —— 于2016年1月24日拆分
            if (!isStepInited)
            {
               // The flag is set before the coroutine starts, so later fetches never start another
               // one.
               isStepInited = true;
                GameManager.GetInstance().StartCoroutine(InitStep());
            }

            //引导服务器没有数据，从引导开始
            if(!GuideManager.Instance.IsGuide()){
                return;
            }

            //任务正在进行，不更新任务；
            if (IsGuiding())
            {
                return;
            }

            //如果服务器的状态是正在引导中，
            //根据传过来的引导Id 更新本地数据为正在引导中

            mIsNetFetch = true;
            // Base-class reset runs before the loop, so every server entry is written after it.
            ResetGuideData();
            //netInfo
            JsonValue guideInfo =      json.Get("guidInfo");
            // Trace for the entry {guideId: 40, guideIsEnd: 0, guideStep: 3}: task 40 gets isEnd
            // false and arriveSetp 3 and becomes mTaskData. With several unfinished entries, the
            // last one processed stays as mTaskData. Ids absent from the config map are ignored.
            for (int i = 0; i < guideInfo.GetLength(); ++i)
            {
                JsonValue para = guideInfo.Get(i);
                int guideId = para.Get("guideId").GetInt();
                int isEnd = para.Get("guideIsEnd").GetInt();

                if (mGuideTaskConfigMap.ContainsKey(guideId))
                {
                    // Cleared first, so only a guideIsEnd value of exactly 1 marks the task
                    // finished; any other value means unfinished.
                    mGuideTaskConfigMap[guideId].isEnd = false;

                    if (isEnd == 1)
                    {
                        mGuideTaskConfigMap[guideId].isEnd = true;
                    }
                    else
                    {
                        int step = para.Get("guideStep").GetInt();
                        mGuideTaskConfigMap[guideId].arriveSetp = step;
                        mTaskData = mGuideTaskConfigMap[guideId];
                    }
                }
            }
        }

        /// <summary>
        /// Instantiates the guide panel once and keeps it in mGuideViewObj. Later calls reuse it
        /// until Unity reports the object destroyed.
        /// </summary>
        public void CreateGuideView()
        {
            if (mGuideViewObj == null)
            {
                mGuideViewObj = AssetBundleLoad.Instance.CreateGameObject("Panel_NewGuide");
                GuideView mGuideView = BaseBehavior.GetControllerObj<GuideView>(mGuideViewObj);
            }
        }

        /// <summary>
        /// Decides whether starting a task first clears the screen. It returns false when both
        /// mIsMainScene and the battle-scene check hold. Otherwise it returns true only with no
        /// remembered task and a type other than G_Upgrade. For example, mLastTaskId -1 and type
        /// G_Weak gives true.
        /// </summary>
        private bool IsCloseUI(GuideTaskData taskData)
        {
            //战斗中的引导 不关闭UI;
            if (mIsMainScene && HTSceneManager.GetInstance().IsBattleScene())
            {
                return false;
            }
            
            //非上次退出的引导 且是需要中断的任务 
            if (mLastTaskId == -1 && taskData.type != GuideManager.TaskType.G_Upgrade)
            {
                return true;
            }
            return false;
            
        }
        
        

        /// <summary>
        /// Makes taskData current and runs its steps from index 0, after optionally closing all UI,
        /// enabling the 3D camera, showing the base panel and disabling the map camera.
        /// </summary>
        private void StartNewGuideTask(GuideTaskData taskData)
        {
            //初始化新任务
            mTaskData = taskData;
            mStep = -1;
            BJDebug.LogCR("start new guide task " + mTaskData.id);
            
            //设置场景
            if (IsCloseUI(taskData))
            {
                UIManager.GetInstance().CloseAllUI(true, false);
                UIManager.GetInstance().Enable3DCamera(true);
                if (UIManager.GetInstance().mBasePanel != null)
                {
                    UIManager.GetInstance().mBasePanel.gameObject.SetActive(true);
                }
                MapCameraHandler.Enable(false);
                
            }
            
            DoNextGuideStep(false);
                
        }

        /// <summary>
        /// Stores the battle event as pending; SelectTaskData moves it into mCurGuideInfo and
        /// clears it, so it applies to one selection only.
        /// </summary>
        override public void SetBattleCastGuideInfo(BattleCastGuideInfo guideCastInfo)
        {
            mBattleCastGuideInfo = guideCastInfo;
        }

        public BattleCastGuideInfo GetCurBattleCastGuideInfo()
        {
            return mCurGuideInfo;
        }

        /// <summary>
        /// Starts the best eligible task, or drops the current task and turns guiding off when
        /// guides are disabled or nothing qualifies.
        /// </summary>
        public void SelectTaskData()
        {
            GuideTaskData taskData = GetNextTaskData();
            //没有任务则删除
            if (!GuideManager.Instance.IsGuide() || taskData == null)
            {
                //删除遮罩层
                ClearCurTaskData();
                
            }
            else
            {
                BJDebug.Log("新的任务引导：" + taskData.id);
                StartNewGuideTask(taskData);
            }
            // The pending battle event is consumed whether or not a task started.
            mCurGuideInfo = mBattleCastGuideInfo;
            mBattleCastGuideInfo = null;
        }

        /// <summary>
        /// Scans the candidates and returns the eligible task with the lowest id, or null. A
        /// matching G_Upgrade task is returned at once in dictionary order, without the id
        /// comparison. For example, if tasks 12 and 7 both pass every filter, 7 wins.
        /// </summary>
        public GuideTaskData GetNextTaskData()
        {
            List<GuideTaskData> lstLimitStory = new List<GuideTaskData>();
            GuideTaskData minData = null;
            foreach(GuideTaskData data in mCandidateTaskMap.Values)
            {
                // Nothing is selected while a loading scene is active.
                if (HTSceneManager.GetInstance().IsLoadingScene())
                {
                    return null;
                }
                // 满足战斗内任务
                if (data.type == GuideManager.TaskType.G_Upgrade)
                {
                    if (mIsUpgradeLevel && data.conditionConfig.level == HeroManager.GetInstance().GetLevel())
                    {
                        
                        return data;
                    }
                    continue;
                }
                //是否已经解锁剧情
                if (data.type == GuideManager.TaskType.G_StoryLimit
                    && StoryUIManager.GetInstance().HasUnlockStory(data.battleStoryId, (int)data.battleType))
                {
                    continue;
                }
                //循环类型的可以被覆盖
                if (data.isEnd && !GuideManager.IsLoopType(data.type))
                {
                    continue;
                }
                //判断条件
                if (!IsFulfil(data))
                {
                    continue;
                }
                //是战斗中的任务 且在战斗中
                if(GuideManager.IsBattleType(data.type))
                {
                    if (mIsMainScene)
                        continue;
                    if (!IsFulfillWhenBattle(data))
                        continue;
                }else
                {
                    if (!mIsMainScene)
                    {
                        continue;
                    }
                }

                if(minData == null)
                {
                    minData = data;
                }else if(minData.id > data.id)
                {
                    minData = data;
                }
                
            }
            return minData;
        }


        /// <summary>
        /// A task with storyId &lt;= 0 falls straight to the base check. Otherwise storyId % 100
        /// picks the story type: for 1053 the remainder 53 &gt; 50 gives type 2, and for 1020 it
        /// gives type 1. The task then qualifies only if the last unlocked story of that type is
        /// exactly storyId and the base check passes.
        /// </summary>
        override protected bool IsFulfil(GuideTaskData taskData)
        {
            int storyId = taskData.conditionConfig.storyId;
            if (storyId <= 0)
            {
                return base.IsFulfil(taskData);
            }
            int type;
            if (storyId % 100 > 50)
            {
                type = 2;
            }
            else
            {
                type = 1;
            }
            int lastUnlockStory = StoryUIManager.GetInstance().GetLastUnlockStoryId(type);
            
            if (lastUnlockStory <= 0)
            {
                return false;
            }

            if (lastUnlockStory != storyId)
            {
                return false;
            }
            return base.IsFulfil(taskData);
        }

        /// <summary>
        /// Records the scene kind and rebuilds the candidates through PickTasksForScene. It then
        /// drops any current task, so a running task never carries over a scene change.
        /// </summary>
        public void OnChangeScene(bool isMainScene)
        {
            mIsMainScene = isMainScene;
            PickTasksForScene();
            
            
            if (mTaskData != null)
            {
                BJDebug.Log("task data is " + mTaskData.type);
                
                ClearCurTaskData();
            }
        }

        /// <summary>
        /// Leaves mStep alone; StartNewGuideTask resets it before the next task runs.
        /// </summary>
        private void ClearCurTaskData()
        {
            
            mTaskData = null;
            GuideManager.Instance.SetIsGuiding(false);
            mStepData = null;

        }
        /// <summary>
        /// Marks the current task finished, then picks the next one immediately unless a guide is
        /// still marked as running.
        /// </summary>
        public void OnEndGuideTask()
        {
            if (mTaskData != null)
            {
                mTaskData.isEnd = true;

            }

            if (!IsGuiding())
            {
                SelectTaskData();
            }
        }

        /// <summary>
        /// 战斗开始中继续的步骤
        /// </summary>
        /// <param name="stepData"></param>
        /// <returns></returns>
        private bool IsBattlePassStep(GuideStepData stepData)
        {
            //在战斗中，战斗Start。 场景Start为false
            // 在场景中，场景Start True. 战斗Start为false
            if (stepData.start == GuideManager.GuideStart.G_Battle_Pass
                && HTSceneManager.GetInstance().IsBattleScene())
            {
                return true;
            }
            if (stepData.start == GuideManager.GuideStart.G_Scene_Pass
                && !HTSceneManager.GetInstance().IsBattleScene())
            {
                return true;
            }

            
            
            if (mLastTaskId != -1 &&stepData.start == GuideManager.GuideStart.G_Not_Re_Login)
            
            {
                
                return true;
            }


            return false;
        }
        
        /// <summary>
        /// Re-arms start_G_Active_Guide before each run, so the first G_Active_Guide step of this
        /// run performs the one-time UI reset.
        /// </summary>
        public void DoNextGuideStep(bool isPass = false)
        {
            start_G_Active_Guide = true;//首次响应标志不可缺少，否则会引起角色动画卡顿。
            GameManager.GetInstance().StartCoroutine(DoNextGuideStep_IE());
        }
        bool start_G_Active_Guide = true;

        /// <summary>
        /// Advances mStep until it reaches a step that must be shown, then stops and waits.
        /// NetContinue calls DoNextGuideStep again when the server answers. Passed steps loop
        /// straight on. For example, in a three-step task with step 0 as G_Scene_Pass outside
        /// battle, step 0 is passed and step 1 is shown. Later, step 2 is shown, and index 3
        /// returns null, which ends the task.
        /// </summary>
        IEnumerator DoNextGuideStep_IE(bool isPass = false)
        {
            bool find = true;//根本的查找是否继续下一步引导的条件改成和任务走,不再以步骤走
            BJDebug.Log("  start find guide step:" + find);
            while (find && GuideManager.Instance.IsGuide())
            {
                bool isReset = false;
                mStep++;
                BJDebug.Log(" NextGuide ");
                GuideStepData data = GetStepData(mStep);//GetStepData读取步骤数据，走查找当前任务缓存对象
                if (GuideManager.Instance.IsGuide() && data != null)
                {
                    BJDebug.Log("   taskId:" + data.id);
                    BJDebug.Log("   step:" + data.step);
                    mStepData = data;
                    //需要根据引导任务执行跳过
                    if (data.isSkip)
                    {
                        GuideManager.Instance.SetIsGuiding(false);
                    }
                    else
                    {
                        GuideManager.Instance.SetIsGuiding(true);
                    }

                    BJDebug.Log("  dataAction:" + data.action);
                    BJDebug.Log("  mLastTaskId:" + mLastTaskId);
                    BJDebug.Log("  IsBattleScene:" + HTSceneManager.GetInstance().IsBattleScene());
                    //发消息，当前的step才进行完成；
                    //这里需要判断在一个什么状态下才发协议状态，
                    //在第一次执行新任务的第一步时，如果这里的数据还是上一次退出的；
                    //


                    if (mLastTaskId == data.action || IsBattlePassStep(mStepData))
                    {
                        isPass = true;


                    }
                    else if (mStepData.start == GuideManager.GuideStart.G_Active_Guide)
                    {

                        //屏蔽触摸事件
                        if (!mGuidePauseObj)   //引导遮罩阻挡
                        {
                            mGuidePauseObj = AssetBundleLoad.Instance.CreateGameObject(GUIDE_STOP_PATH);
                        }
                        NGUIUtility.SetParent( mGuidePauseObj, UIManager.GetInstance().camera2D.gameObject);

                        // The one-time reset closes all UI, waits one second, and re-enables the
                        // interlude camera.
                        if (start_G_Active_Guide){
                            GuideManager.Instance.SetIsGuiding(true);
                            start_G_Active_Guide = false;
                            UIManager.GetInstance().CloseAllUI(true,true);//战前引导需关闭所有旧界面
                            yield return new WaitForSeconds(1f);//关掉UI后至少要等待一帧才会死掉所有旧UI。因此间断1s弹出mBasePanel
                            //UI裁剪机的激活渲染
                            if (InterludeManager.Instance != null)
                                InterludeManager.Instance.mCamera.enabled = true;

                            // In a battle this loads a new MainScene and ends the coroutine. The
                            // final re-arm is skipped, so start_G_Active_Guide stays false until
                            // the next DoNextGuideStep call.
                            if (HTSceneManager.GetInstance().IsBattleScene())
                            {
                                //在战斗中激活mainsence的场景使得mbasepanel的类可以挂载，此消彼长
                                MainScene sence = new MainScene();
                                sence.Init();
                                HTSceneManager.GetInstance().LoadScene(sence);

                                yield break;
                            }
                            else
                            {



                                // The 2D camera and then the base panel each get one extra
                                // one-second wait if missing; if still missing, it is only logged.
                                if (UIManager.GetInstance().camera2D == null)
                                {
                                    yield return new WaitForSeconds(1f);
                                }
                                
                                if (UIManager.GetInstance().camera2D != null)
                                {
                                    UIManager.GetInstance().camera2D.gameObject.SetActive(true);
                                }
                                else
                                {
                                    BJDebug.Log(" camera2D is none ");
                                }

                                if (UIManager.GetInstance().camera2D != null)
                                {
                                    UIManager.GetInstance().camera2D.enabled = true;
                                }

                                if (UIManager.GetInstance().mBasePanel == null)
                                {
                                    yield return new WaitForSeconds(1f);
                                }

                                if (UIManager.GetInstance().mBasePanel != null)
                                {
                                    UIManager.GetInstance().mBasePanel.gameObject.ChangeLayer("GUI", true);   
                                }
                                else
                                {
                                    BJDebug.Log(" mBasePanel is none ");
                                }
                            }
                        }
                        // The active-guide step counts as passed and the loop continues to the
                        // next step.
                        isPass = true;
                        if(mGuidePauseObj )
                        {
                            GameObject.Destroy(mGuidePauseObj);

                        }

                    }
                    else if(BattleUI.BattlePanelController.isTrusteeship && GuideManager.Instance.IsGuide() && data != null)
                    {
                        isPass = true;
                        GuideView.Instance.StartGuide(isPass, data);
                        yield return new WaitForSeconds(1.2f);
                       
                        if (GuideView.Instance.mGuideViewModel != null){
                            
                            GameObject.Destroy(GuideView.Instance.mGuideViewModel.GetGameObject());
                        }
                        yield return new WaitForSeconds(1.2f);//杀掉子节点后必须至少等一帧（消除卡顿，防止动画未结束就进入每帧刷新的update判断）

                    }
                    else
                    {
                        // The normal case: show the step, stop the loop and block map touches
                        // until the next DoNextGuideStep call.
                        GuideView.Instance.StartGuide(isPass, data);
                        find = false;
                        if( MapCameraHandler.GetInstance() != null)
                            MapCameraHandler.TouchEnable(false);
                        BJDebug.LogCR("guiding now");
                    }
                }
                else
                {
                    BJDebug.LogCG("DeleteObj");//删除遮罩消息触发点
                    // The cleanup and the "guide_all_end_event" broadcast happen only while a
                    // GuideView exists; otherwise the coroutine just stops.
                    if (GuideView.Instance != null)//避免引导未完成时跳过引导出现异常（常见于网络延时情况下）
                    {
                        GuideView.Instance.DeleteObj();//进入后台后删除遮罩；
                        GuideView.Instance.CompleteGuide();
                        mStepData = null;
                        if (mTaskData != null)
                        {
                            mTaskData.isEnd = true;
                        }

                        GuideManager.Instance.SetIsGuiding(false);
                        EventNotificationCenter.GetInstance().Broadcast("guide_all_end_event");
                    }
                    yield break;
                }
            }
            // Reached when the loop stops for a shown step or because guides were disabled.
            start_G_Active_Guide = true;

        }

        /// <summary>
        /// Bound to "logout"; it only clears the guiding flag and keeps task data and progress.
        /// </summary>
        private void ResetGuide()
        {
            BJDebug.LogCG("ResetGuide");
            GuideManager.Instance.SetIsGuiding(false);

        }

        /// <summary>
        /// True only while the current task has type G_Weak.
        /// </summary>
        public bool IsWeak()
        {
            if (mTaskData != null && mTaskData.type == GuideManager.TaskType.G_Weak)
            {
                return true;
            }
            return false;
        }

        public GuideTaskData GetTaskData()
        {
            return mTaskData;
        }

        public GuideStepData GetCurStepData()
        {
            return mStepData;
        }

        /// <summary>
        /// Returns null for an index at or past the task's step count, which is how the coroutine
        /// detects the end of a task.
        /// </summary>
        public GuideStepData GetStepData(int step)
        {
            if (mTaskData != null && step < mTaskData.Count)
            {
                return mTaskData.Get(step);
            }
            return null;
        }

        /// <summary>
        /// Reopens a finished task so GetNextTaskData can pick it again; unknown ids are ignored.
        /// </summary>
        public void ResetGuideById(int id)
        {
            if (mGuideTaskConfigMap.ContainsKey(id))
            {
                mGuideTaskConfigMap[id].isEnd = false;
            }
        }

        //设置等级提升
        public void SetUpgradeLevel()
        {
            mIsUpgradeLevel = true;
        }

        public void ResetUpgradeLevel()
        {
            mIsUpgradeLevel = false;
        }
      

        /// <summary>
        /// Feeds the remembered-task check in IsCloseUI, IsBattlePassStep and the coroutine; -1
        /// turns those checks off.
        /// </summary>
        public void SetLastGuideId(int guideId)
        {
            mLastTaskId = guideId;
        }
        
        public static bool mJumpOut = false;//玩家跳过引导标记

    }

  
    //引导相关的数据接口
    public class GuideInterface
    {
        /// <summary>
        /// Field names stamped onto an outgoing command when it completes the current task.
        /// </summary>
        public const string IS_GUIDE = "isGuide";
        public const string GUIDE_ID = "guideId";
        public const string GUIDE_STEP = "guideStep";
        public const string GUIDE_IS_END = "guideIsEnd";

        bool isInit;

        static GuideInterface s_GuideInterface;
        public static GuideInterface Instance
        {
            get
            {
                if (s_GuideInterface == null)
                {
                    s_GuideInterface = new GuideInterface();
                }
                return s_GuideInterface;
            }
        }

        /// <summary>
        /// Called from GuideDataManager.Init. It routes scene, UI, build, battle and network events
        /// to the handlers below.
        /// </summary>
        public void Init()
        {
            BJDebug.LogCR("****init guide interface");
            isInit = true;
            EventNotificationCenter.GetInstance().AddListener<int>("guide_network_event", NetContinue);
            EventNotificationCenter.GetInstance().AddListener<SocketNetCommand>("guide_send_event", AddParameter);
            EventNotificationCenter.GetInstance().AddListener("guide_start_event", StartSelectTaskData);
            EventNotificationCenter.GetInstance().AddListener("battle_finish_enter", OnBattleFinish);
            EventNotificationCenter.GetInstance().AddListener("ui_close", StartSelectTaskData);
            EventNotificationCenter.GetInstance().AddListener("start_new_scene1", OnChangeScene);
            EventNotificationCenter.GetInstance().AddListener<TBSkillEvent, bool>("PLAYING_EFFECT_EVENT", OnSelectBattleTaskData);
            EventNotificationCenter.GetInstance().AddListener("add_build_success", StartSelectTaskData);
            EventNotificationCenter.GetInstance().AddListener<int, int>("battle_state_event", OnBattleStateChange);
            EventNotificationCenter.GetInstance().AddListener<int>("battle_dead_event", OnPlayerDead);
            EventNotificationCenter.GetInstance().AddListener<int>("skill_cast_rightnow", OnCanCastSkill);
            EventNotificationCenter.GetInstance().AddListener("upgrade_level", OnUpgradeLevel);
           
        }

        void OnUpgradeLevel()
        {
            if (!GuideDataManager.GetInstance().IsNetFetch())
            {
                return;
            }

            if (GuideDataManager.GetInstance().IsGuiding())
            {
                return;
            }
        }

        /// <summary>
        /// Battle events are ignored without a TBDPlayerModel. Otherwise each is wrapped in a
        /// BattleCastGuideInfo and offered to task selection.
        /// </summary>
        void OnCanCastSkill(int skillId)
        {
            if (TBDPlayerModel.GetInstance() == null)
            {
                return;
            }
            BattleCastGuideInfo battleCastGuideInfo = BattleCastGuideInfo.CreateSkillCanCastEvent(skillId);
            SelectBattleTaskData(battleCastGuideInfo);
        }

        void OnPlayerDead(int targetPlayer)
        {
            if (TBDPlayerModel.GetInstance() == null)
            {
                return;
            }
            BattleCastGuideInfo battleCastGuideInfo = BattleCastGuideInfo.CreateDeadPlayer(targetPlayer);
            SelectBattleTaskData(battleCastGuideInfo);
        }

        void OnBattleStateChange(int battleType, int battleResult)
        {
            if (TBDPlayerModel.GetInstance() == null)
            {
                return;
            }
            BattleCastGuideInfo battleCastGuideInfo = BattleCastGuideInfo.CreateBattleStateInfo(battleType, battleResult);
            SelectBattleTaskData(battleCastGuideInfo);
        }

        void OnSelectBattleTaskData(TBSkillEvent skillEvent, bool flag)
        {
            if (TBDPlayerModel.GetInstance() == null)
            {
                return;
            }
            BattleCastGuideInfo battleCastGuideInfo = BattleCastGuideInfo.CreateSkillCastEvent(skillEvent, flag);
            SelectBattleTaskData(battleCastGuideInfo);
        }
        /// <summary>
        /// The event is stored before SelectTaskData so that selection consumes it. While a guide
        /// runs, the event is dropped, not queued.
        /// </summary>
        void SelectBattleTaskData(BattleCastGuideInfo guideCastInfo)
        {

            if (!GuideDataManager.GetInstance().IsNetFetch())
            {
                return;
            }

            if (GuideDataManager.GetInstance().IsGuiding())
            {
                BJDebug.Log("IsGuiding " + guideCastInfo.GetCastType());
                return;
            }
            GuideDataManager.GetInstance().SetBattleCastGuideInfo(guideCastInfo);
            GuideDataManager.GetInstance().CreateGuideView();
            GuideDataManager.GetInstance().SelectTaskData();


        }

        /// <summary>
        /// Returning from a battle is always handled as entering the main scene.
        /// </summary>
        void OnBattleFinish()
        {
            if (!GuideDataManager.GetInstance().IsNetFetch())
            {
                return;
            }
            OnChangeSceneImpl(true);
        }

        /// <summary>
        /// Any scene that is not a battle scene counts as the main scene.
        /// </summary>
        void OnChangeScene()
        {
            if (!GuideDataManager.GetInstance().IsNetFetch())
            {
                return;
            }
            
            bool isMainScene = false;
            if (!HTSceneManager.GetInstance().IsBattleScene())
            {
                isMainScene = true;
                
            }
            OnChangeSceneImpl(isMainScene);

        }

        /// <summary>
        /// Updates the scene and drops the current task, then selects a new task. Before selecting,
        /// it restarts the server-remembered guide through ReductionManager when its last guide id
        /// is above 0.
        /// </summary>
        void OnChangeSceneImpl(bool isMainScene)
        {
            GuideDataManager.GetInstance().OnChangeScene(isMainScene);

            if (GuideDataManager.GetInstance().IsGuiding())
            {
                BJDebug.LogCR("IsGuiding ");
                return;
            }
            //服务器持续先前的引导任务；等待游戏加载；
            int reductionStep = ReductionManager.GetInstance().GetLastGuideId();
            if (reductionStep > 0)
            {
                ReductionManager.GetInstance().StartNewScene();
 
            }
            GuideDataManager.GetInstance().CreateGuideView();
            GuideDataManager.GetInstance().SelectTaskData();


        }

        /// <summary>
        /// Shared by "guide_start_event", "ui_close" and "add_build_success". Selection is skipped
        /// inside the TestLoadScene loading scene.
        /// </summary>
        void StartSelectTaskData()
        {
            if (!GuideDataManager.GetInstance().IsNetFetch())
            {
                return;
            }

            if (GuideDataManager.GetInstance().IsGuiding())
            {
                BJDebug.LogCR("IsGuiding ");
                return;
            }
            //加载动画center，彻底隔绝网络交互
            if (HTSceneManager.GetInstance().IsScene("TestLoadScene"))
                return;
            
            GuideDataManager.GetInstance().CreateGuideView();
            GuideDataManager.GetInstance().SelectTaskData();
        }

        /// <summary>
        /// Runs for each outgoing command while guiding. When the command code equals the current
        /// task's action, it adds the four guide fields from the current step. For example, action
        /// 2005 with command 2005 adds isGuide 1, the step's id and step, and guideIsEnd 1.
        /// </summary>
        void AddParameter(SocketNetCommand command)
        {

            if (!GuideDataManager.GetInstance().IsNetFetch())
            {
                BJDebug.LogCG("net fetch");
                return;
            }


            if (GuideView.Instance == null)
            {
                return;
            }
            if (!GuideDataManager.GetInstance().IsGuiding())
            {
                return;
            }
            
            
            if (GuideDataManager.GetInstance().GetTaskData() == null)
            {
                BJDebug.LogCR("GuideTaskData is null!");
                return;
            }
            //事件：在服务器等待消息流程中，


            BJDebug.LogCG(GuideDataManager.GetInstance().GetTaskData().action + " waiting for task " + GuideDataManager.GetInstance().GetTaskData().id + " " + command.GetCommandCode());

            
            if (GuideDataManager.GetInstance().GetTaskData().action == command.GetCommandCode())
            {

                BJDebug.LogCR(GuideDataManager.GetInstance().GetTaskData().action + " finish the guide task "
                    + GuideDataManager.GetInstance().GetTaskData().id);

                command.AddField(IS_GUIDE, 1);
                command.AddField(GUIDE_ID, GuideDataManager.GetInstance().GetCurStepData().id);
                command.AddField(GUIDE_STEP, GuideDataManager.GetInstance().GetCurStepData().step);
                command.AddField(GUIDE_IS_END, 1);

                //发了消息就需要结束
                GuideDataManager.GetInstance().GetTaskData().isEnd = true;

            }


        }

        //引导消息结束
        int IsGuideEnd()
        {
            if (GuideDataManager.GetInstance().GetCurStepData().step >= GuideDataManager.GetInstance().GetCurStepData().GetGuideTaskData().Count - 1)
            {
                return 1;
            }
            int curStep = GuideDataManager.GetInstance().GetCurStepData().step;
            Dictionary<int, GuideStepData>  dicStepData = GuideDataManager.GetInstance().GetCurStepData().GetGuideTaskData().GetlstStep();

            foreach (int step in dicStepData.Keys)
            {
                GuideStepData data = dicStepData[step];

                if (data.step > curStep && data.action != 0)
                {
                    return 0;
                }
            }

            return 1;
        }

        /// <summary>
        /// 收到服务器的反馈，数到的消息和所等待的消息是否匹配，
        /// 如果匹配则开始下一个步骤的引导
        /// </summary>
        /// <param name="action"></param>
        public void NetContinue(int action)
        {

            if (!GuideDataManager.GetInstance().IsNetFetch())
            {
                return;
            }

            if (GuideView.Instance == null)
            {
                return;
            }
            if (!GuideDataManager.GetInstance().IsGuiding())
            {
                return;
            }

            if (GuideDataManager.GetInstance().GetCurStepData() != null
                && GuideDataManager.GetInstance().GetCurStepData().action != NetProtocol.GUIDE_END // 因为这种情况，要兼容 20019 未起名,如果是其他消息，比如点击X；需在屏蔽遮罩的位置做调整添加。
                && GuideDataManager.GetInstance().GetCurStepData().action == action)
            {

                GuideDataManager.GetInstance().DoNextGuideStep(false);
            }
        }
    }

    //玩家引导系数值升级后，可以玩的下一个功能
    public class GuideNextFunctionCtr
    {
        LSharpBehavior mBehavior;
        UIComponent mRoot;
        UISprite mIcon;
        UILabel mIconName;
        UILabel mContext;

        public GuideNextFunctionCtr(LSharpBehavior behaviour)
        {
            mBehavior = behaviour;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

            mIcon = mBehavior.GetSprite("guide_function_icon");
            mIconName = mBehavior.GetLabel("guide_function_name");
            mContext = mBehavior.GetLabel("guide_function_desc");
          
            EventNotificationCenter.GetInstance().AddListener("upgrade_level", Init);
            Init();
        }
        /// <summary>
        /// Looks up the next function for the hero's level. An id_ of -1 hides the panel, and later
        /// refreshes do nothing because they require the object to be active.
        /// </summary>
        void Init()
        {
            //由于gc的多线程问题监听到升级消息后，此处可能mBehaviour会被销毁，故加此句。
            if (!mBehavior) return;

            if (mBehavior.gameObject.activeSelf)
            {
                int _playerLevel = HeroManager.GetInstance().GetLevel();
                NextFunctionData vo = NavigationDataManager.instance.GetNextFunctionData(_playerLevel);
                if (vo.id_ == -1)
                { //已经没有下一个新功能了（即便是教学章节，解锁也未开放，也不显示）
                    mBehavior.gameObject.SetActive(false);
                    return;
                }
                // The numeric icon id is used directly as the sprite name.
                mIcon.spriteName = (vo.icon_).ToString();
                mIconName.text = LanguageManager.GetInstance().GetText(vo.nameKey_);
                // The level is formatted into the localized "chapter_enterlvl" text and wrapped in
                // full-width parentheses.
                mContext.text = "（" + string.Format(LanguageManager.GetInstance().GetText("chapter_enterlvl"), vo.level_) + "）";
            }
        }

        /// <summary>
        /// Removes the "upgrade_level" listener added in the constructor.
        /// </summary>
        public void OnDestroy()
        { 
            EventNotificationCenter.GetInstance().RemoveListener("upgrade_level", Init);
        }
        
    }
    
}
