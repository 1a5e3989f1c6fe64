/*
 * Runs the weak guide. It loads task and step configs when the guide manager's init event fires
 * and marks tasks finished from player info fetched from the server. On UI events it waits half a
 * second, then puts WeakGuidePoint markers on target objects found by path. mMainPointMap holds
 * markers for candidate tasks in the current scene. mCurStepPoint is a single sequential marker
 * advanced by step number after a click while a page is open. Nothing is placed until player info
 * has arrived, and the singleton is the most recently constructed instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    /// <summary>
    /// 高级引导数据管理
    /// </summary>
    public class WeakGuideDataManager : BaseGuideDataManager
    {
        private static WeakGuideDataManager mInstance;
		private const string GUIDE_TASK_CONFIG_PATH = "GameConfigWeakGuideTask";
        private const string GUIDE_STEP_CONFIG_PATH = "GameConfigWeakGuideStep";

        /// <summary>
        /// mArriveStep is the step number of the last clicked point; DoGuideTask picks the first
        /// step numbered above it.
        /// </summary>
        private WeakGuidePoint mCurStepPoint;
        private int mArriveStep = 0;
        /// <summary>
        /// The top UI component while more than one UI is open, otherwise null; a change of this
        /// value tears down every marker.
        /// </summary>
        private GameObject mCurPageObj = null;

        /// <summary>
        /// Keyed by the step data object, so each step gets at most one main marker.
        /// </summary>
        private Dictionary<GuideWeakStepData, WeakGuidePoint> mMainPointMap = new Dictionary<GuideWeakStepData, WeakGuidePoint>();

        /// <summary>
        /// Stays false until LoadNetInfo runs, and DoWeakGuideImpl returns without placing markers
        /// while it is false.
        /// </summary>
        private bool mIsNetFetch = false;

        /// <summary>
        /// A new instance unhooks the previous instance's init listener before taking its place as
        /// the singleton.
        /// </summary>
        public WeakGuideDataManager(LSharpBehavior behavior)
            : base()
        {

            if (mInstance != null)
            {
                mInstance.Destroy();
            }
            mInstance = this;
            EventNotificationCenter.GetInstance().AddListener("Guide_Manager_Init", Init);
        }
        private void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("Guide_Manager_Init", Init);
        }

        public static WeakGuideDataManager GetInstance()
        {
            return mInstance;
        }
		
		/// <summary>
		/// Empties the task config map and removes the event listeners registered by Init except
		/// "ui_init_complete"; the "Guide_Manager_Init" hook stays, so a later init event rebuilds
		/// everything.
		/// </summary>
		public void Clear()
		{
			this.mGuideTaskConfigMap.Clear();
			EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", LoadNetInfo);
            EventNotificationCenter.GetInstance().RemoveListener("start_new_scene1", OnChangeScene);
            EventNotificationCenter.GetInstance().RemoveListener("ui_record_finish", DoWeakGuide);
            EventNotificationCenter.GetInstance().RemoveListener<bool>("guiding_state_change", DoChangeGuideState);
            EventNotificationCenter.GetInstance().RemoveListener("TASK_INIT", DoWeakGuide);
            EventNotificationCenter.GetInstance().RemoveListener("ui_close", DoWeakGuide);
		}

        /// <summary>
        /// Duplicate task ids keep the first config and log a warning. Each step config is added to
        /// the task with the same id, keyed by its step number, and steps whose id matches no task
        /// are dropped.
        /// </summary>
        public void Init()
        {
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", LoadNetInfo);
            EventNotificationCenter.GetInstance().AddListener("start_new_scene1", OnChangeScene);
            EventNotificationCenter.GetInstance().AddListener("ui_init_complete", DoWeakGuide); //UI的载入
            EventNotificationCenter.GetInstance().AddListener("ui_record_finish", DoWeakGuide);
            EventNotificationCenter.GetInstance().AddListener<bool>("guiding_state_change", DoChangeGuideState);
            EventNotificationCenter.GetInstance().AddListener("TASK_INIT", DoWeakGuide);
            EventNotificationCenter.GetInstance().AddListener("ui_close", DoWeakGuide);

            RootEntity<List<GuideTaskData>> rootConfig = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<GuideTaskData>>>(GUIDE_TASK_CONFIG_PATH);
            List<GuideTaskData> datas = rootConfig.root;
            if (datas != null)
            {
                for (int i = 0; i < datas.Count; ++i)
                {
                    GuideTaskData taskConfig = datas[i];
                    if (!this.mGuideTaskConfigMap.ContainsKey(taskConfig.id))
                    {
                        this.mGuideTaskConfigMap.Add(taskConfig.id, taskConfig);
                    }	
                    else
                    {
                        BJDebug.LogWarning( "config exception multiple id:"+taskConfig.id );
                    }
                }
            }

            RootEntity<List<GuideWeakStepData>> stepRootConfig = DorberioDataManager.GetInstance().LoadConfig<RootEntity<List<GuideWeakStepData>>>(GUIDE_STEP_CONFIG_PATH);
            List<GuideWeakStepData> steps = stepRootConfig.root;
            if (steps != null)
            {
                for (int i = 0; i < steps.Count; ++i)
                {
                    GuideWeakStepData stepConfig = steps[i];
                    if (mGuideTaskConfigMap.ContainsKey(stepConfig.id))
                    {
                        mGuideTaskConfigMap[stepConfig.id].Add(stepConfig.step, stepConfig);
                    }
                }
            }

          
        } 
        /// <summary>
        /// Hides the sequential marker and every main marker while another guide is running, and
        /// shows them again when it stops.
        /// </summary>
        private void DoChangeGuideState(bool isGuiding)
        {
            if (mCurStepPoint != null)
            {
                mCurStepPoint.GetGameObject().SetActive(!isGuiding);
            }
            foreach (WeakGuidePoint point in mMainPointMap.Values)
            {
                if (point.GetGameObject () != null) {
                    point.GetGameObject ().SetActive (!isGuiding);
                }
            }
        }
		
		#region 检查步骤如果与界面销毁不了应做的一个处理
		
		/// <summary>
		/// Rebuilds all markers when a sequential marker exists, its target is not the given object
		/// and the weak guide is on; any other case returns unchanged.
		/// </summary>
		public void CheckAndResetStep( GameObject go ) {
			if (this.mCurStepPoint == null) {
				return;
			}
			if (this.mCurStepPoint.GetTarget() == go) {
				return;
			}
			if (!GuideManager.Instance.isWeakGuide) {
				return;
			}
			this.DestroyAllSteps();
			this.DoWeakGuide();
		}
		
		#endregion
		
        /// <summary>
        /// 当完成某一步引导时
        /// </summary>
        public void DoClickStep(WeakGuidePoint point)
        {
            GuideWeakStepData data = point.GetWeakData();
            if (data.complete == GuideManager.GuideComplete.G_Complete_Task)
            {
                GuideTaskData taskData = GetTaskDataConfig(data.id);
                taskData.isEnd = true;
                mCandidateTaskMap.Remove(taskData.id);
                SendGuideTaskFinish(taskData);
            }
            mArriveStep = point.GetWeakData().step;
            if (point.GetGameObject() != null)
            {
                GameObject.Destroy(point.GetGameObject());
            }

            DestroyStepPoint();
            if (mCurPageObj != null)
            {
                GuideTaskData taskData = GetTaskDataConfig(point.GetWeakData().id);
                DoGuideTask(taskData,true);
            }
        }

        private void SendGuideTaskFinish(GuideTaskData guideTask)
        {
            // The server reply is ignored by an empty callback, and the request is sent with the
            // no_mask block type.
            SocketNetCommand tempCmd = new SocketNetCommand(GuideManager.Instance, NetProtocol.GUIDE_END, delegate(JsonValue json) { });
            tempCmd.SetBlockType(BlockType.no_mask);
            tempCmd.AddField("guideId", guideTask.id);
            SocketManager.GetInstance().Send(tempCmd);
        }

        private void DestroyStepPoint()
        {
            if (mCurStepPoint != null && mCurStepPoint.GetGameObject() != null)
            {
                GameObject.Destroy(mCurStepPoint.GetGameObject());
            }
            mCurStepPoint = null;
        }

        /// <summary>
        /// After resetting guide data, every listed id that has a config gets isEnd true when
        /// guideIsEnd is 1 and false otherwise; {guideId: 5, guideIsEnd: 0}, for example, leaves
        /// task 5 unfinished. Ids without a config are skipped.
        /// </summary>
        private void LoadNetInfo(JsonValue json)
        {
            JsonValue infoJson = json.Get("guidInfo");
            ResetGuideData();
            mIsNetFetch = true;
            for (int i = 0; i < infoJson.GetLength(); ++i)
            {
                JsonValue item = infoJson.Get(i);
                int guideId = item.Get("guideId").GetInt();
                int guideIsEnd = item.Get("guideIsEnd").GetInt();

                if (this.mGuideTaskConfigMap.ContainsKey(guideId))
                {
                    mGuideTaskConfigMap[guideId].isEnd = false;
                    if (guideIsEnd == 1)
                    {
                        mGuideTaskConfigMap[guideId].isEnd = true;
                    }
                }
            }
			
        }

        /// <summary>
        /// Drops the marker references without destroying their objects, resets the step progress,
        /// then picks tasks for the new scene.
        /// </summary>
        private void OnChangeScene()
        {
            mIsMainScene = !HTSceneManager.GetInstance().IsBattleScene();
            mMainPointMap.Clear();
            mCurStepPoint = null;
            mArriveStep = 0;
            this.PickTasksForScene();
		}

        private void SetGuiding(WeakGuidePoint weakPoint)
        {
            // A new marker starts hidden while GuideManager reports a guide in progress.
            weakPoint.GetGameObject().SetActive(!GuideManager.Instance.IsGuiding());
        }

        /// <summary>
        /// Both branches end with no sequential marker and mArriveStep at 0; the else branch also
        /// destroys the marker's object.
        /// </summary>
        private void DestroyAllSteps()
        {
            foreach (WeakGuidePoint point in mMainPointMap.Values)
            {
                if (point.GetGameObject() != null)
                {
                    GameObject.Destroy(point.GetGameObject());
                }
            }
            mMainPointMap.Clear();
            if (mCurStepPoint == null)
            {
                mCurStepPoint = null;
                mArriveStep = 0;
            }
            else
            {
                DestroyStepPoint();
                mArriveStep = 0;
            }

        }
        /// <summary>
        /// 不能在各界面OnLoad后立即搜寻目标,有可能会搜不到
        /// </summary>
        private void DoWeakGuide()
        {
            // Each event starts its own coroutine, so several events in quick succession run
            // several delayed checks.
            GuideManager.Instance.StartCoroutine( DoWeakGuideImpl() );
        }

        private IEnumerator DoWeakGuideImpl()
        {
            yield return new WaitForSeconds( 0.5f );
            if (!mIsNetFetch)
            {
                yield break;
            }
            if (!GuideManager.Instance.isWeakGuide)
            {
                yield break;
            }
            GameObject uiObj = null;
            // A single open UI counts as no page, so uiObj stays null.
            if (UIManager.GetInstance () != null && UIManager.GetInstance ().GetUICount () > 1) {
                uiObj = UIManager.GetInstance().PeakUIComponent().gameObject;
            }
            
            if (mCurPageObj != uiObj)
            {
                mCurPageObj = uiObj;
                this.DestroyAllSteps();
            }
            PickGuideTask();
        }

        /// <summary>
        /// Candidates pass in turn these filters: finished non-loop tasks are skipped, hero info
        /// must be present, and the weak guide conditions must hold. Battle-type tasks also need a
        /// battle scene and the battle conditions, and the other tasks need MainScene not loading.
        /// Each survivor gets its markers placed.
        /// </summary>
        private void PickGuideTask() 
        {     
            List<int> removeList = new List<int>();
            bool isMainScene = HTSceneManager.GetInstance().IsScene("MainScene") && !HTSceneManager.GetInstance().IsLoadingScene();
            bool isInBattleScene = HTSceneManager.GetInstance().IsBattleScene();
            foreach (GuideTaskData taskData in this.mCandidateTaskMap.Values)
            {
                if (taskData.isEnd && !GuideManager.IsLoopType(taskData.type)) 
                {
                    continue;
                }

				if (HeroManager.GetInstance () == null) {
					continue;
				}

                if (HeroManager.GetInstance()!= null && HeroManager.GetInstance().GetHeroInfo() == null)
                {
                    continue;
                }

                if (!IsFulfilForWeakGuide(taskData))
                {
                    continue;
                }
                if (GuideManager.IsBattleType(taskData.type))
                {
                    if (!isInBattleScene)
                    {
                        continue;
                    }
                    if (!IsFulfillWhenBattle(taskData))
                    {
                        continue;
                    }
                }
                else
                {
                    if (!isMainScene)
                    {
                        continue;
                    }
                }
                DoGuideTaskInMain(taskData);
            }
        }

        public void OnDestroyPoint(WeakGuidePoint point)
        {
            if (point == mCurStepPoint)
            {
                mCurStepPoint = null;
                mArriveStep = 0;
            }
        }

        /// <summary>
        /// A step is skipped when it already has a marker or another marker already sits on its
        /// path. Two steps sharing a path therefore yield one marker. A marker is created only when
        /// the target is found and active.
        /// </summary>
        private void DoGuideTaskInMain(GuideTaskData taskData)
        {
            GuideStepData[] stepArray = taskData.GetStepArray();
            foreach (GuideWeakStepData stepData in stepArray)
            {
                if (mMainPointMap.ContainsKey(stepData))
                {
                    continue;
                }
                WeakGuidePoint point = GetPointForPath(stepData.path);
                if (point != null)
                {
                    continue;
                }
                GameObject targetObj = FindObjBJUtility.Find(stepData.path, false);
                if (targetObj != null && targetObj.active)
                {
                    WeakGuidePoint guidePoint = WeakGuidePoint.Create(targetObj, stepData);
                    mMainPointMap[stepData] = guidePoint;
                    SetGuiding(guidePoint);
                }
            }
        }

        /// <summary>
        /// Linear scan with ordinal string equality; returns the first marker on that path or null.
        /// </summary>
        private WeakGuidePoint GetPointForPath(string path)
        {
            foreach (WeakGuidePoint point in mMainPointMap.Values)
            {
                if (path == point.GetPath())
                {
                    return point;
                }
            }
            return null;
        }
			
        /// <summary>
        /// Does nothing while a sequential marker exists. Steps are walked in array order, and
        /// manual steps are skipped unless this follows a click. The first step above mArriveStep
        /// whose path belongs to the current page ends the search, whether or not its target is
        /// found. For example, with mArriveStep = 2 and steps 1 to 4, step 3 is tried; if its
        /// target is inactive, no marker appears and step 4 is not tried.
        /// </summary>
        private void DoGuideTask(GuideTaskData taskData,bool isPostClick = false)
        {
            if (mCurStepPoint != null)
            {
                return;
            }
            GuideStepData[] stepArray = taskData.GetStepArray();
            foreach (GuideWeakStepData data in stepArray)
            {
                if (!isPostClick && data.GetStepType() == GuideManager.WeakGuideStepType.manual) {
                    continue;
                }
                if (mArriveStep < data.step)
                {
                    if (mCurPageObj != null && FindObjBJUtility.GetComponentObj(data.path) != mCurPageObj) 
                    {
                        continue;    
                    }
                
                    GameObject targetObj = FindObjBJUtility.Find(data.path, false);
                    if (targetObj != null && targetObj.active)
                    {
                        WeakGuidePoint guidePoint = WeakGuidePoint.Create(targetObj, data);
                        mCurStepPoint = guidePoint;
                        SetGuiding(guidePoint);
                    }
                    break;
                }
            }
            return;
        }

        public GameObject GetCurPageObj()
        {
            return mCurPageObj;
        }

        /// <summary>
        /// The base conditions must hold. When storyLimitId is positive, the task is also rejected
        /// once that story can be entered, so it shows only while the story is still locked.
        /// </summary>
        protected bool IsFulfilForWeakGuide(GuideTaskData taskData)
        {
            bool isFulfil = IsFulfil(taskData);
            if (!isFulfil)
            {
                return false;
            }
            if (taskData.storyLimitId > 0)
            {          
                bool isStoryUnlock = StoryUIManager.GetInstance().CanGotoStory(taskData.storyLimitId);
                if (isStoryUnlock)
                {
                    return false;                    
                }
            }  
            return true;
        }
    }
}
