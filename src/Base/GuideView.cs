/*
 * Drives the on-screen tutorial for one guide step at a time, reading the current step from
 * GuideDataManager each time through the mGuideData property. The constructor places the view
 * under the panel root, looks up its controls and publishes the instance. StartGuide blocks input
 * and runs a coroutine that waits for the target UI and sets the dialog background and mask. It
 * then picks a GuideViewModel for the command, either built for this step or shared from a map,
 * and starts it. When a model is done it calls OnClickStep or OnClickStepWithNet; these can
 * trigger the target's click and wait for the server's reply before OnPostClickStep reports task
 * completion, destroys the step's objects and asks for the next step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    public class GuideView
    {
        /// <summary>
        /// Assigned by InitStart; a second InitStart logs and then replaces it.
        /// </summary>
        private static GuideView mInstance;
        /// <summary>
        /// Objects created for the current step. DeleteObj destroys all of them before the next
        /// step starts.
        /// </summary>
        private List<GameObject> mRemovedListObj = new List<GameObject>();
        /// <summary>
        /// Time of the previous finish-guide click, compared against the current time to count
        /// clicks that come less than one second apart.
        /// </summary>
        private float mEndGuidLastClickTime = Time.realtimeSinceStartup;
        private float mXyzLastClickTime = Time.realtimeSinceStartup;
        /// <summary>
        /// True only while OnClickStepImpl fires the target's event, so OnSendCommand records just
        /// the commands sent during that call.
        /// </summary>
        private bool mIsTriggerGoEvent = false;
        public bool isInit = false;
        /// <summary>
        /// Command sent by the triggered click. It is cleared by a reply with the same code and a
        /// non-negative sc, which ends the wait loop.
        /// </summary>
        private SocketNetCommand mCommand;
        /// <summary>
        /// Set while OnClickStepImpl runs, so further step clicks are ignored until it finishes or
        /// fails.
        /// </summary>
        private bool isWaitingNet = false;
        /// <summary>
        /// Set when the matching reply has a negative sc. The step then stays where it is.
        /// </summary>
        private bool mIsNetFailed = false;


        private GameObject guideSpecialTaskObj;
        public GuideViewModel mGuideViewModel;
        /// <summary>
        /// Shared models for commands that have no case of their own in StartGuideImpl's switch.
        /// The same instance is reused by every step with that command.
        /// </summary>
        private Dictionary<GuideManager.GuideCmd, GuideViewModel> mMapList;
        private LSharpBehavior mBehavior; //behavior in view
        private GameObject mUiCollider;
        private GameObject mXyzBtn;
        private GameObject mOffsetLabelBg;
        private UILabel mOffsetLabel;
        private GameObject mFinishGuideBtn;
        private GameObject skipBtn;
        private UIInput skipInput;
        /// <summary>
        /// Counts finish-button clicks that follow each other within one second. It resets to 1
        /// after a longer gap.
        /// </summary>
        private int mNowCloseGuideClickNums = 0;
        private int mNowXyzClickNums = 0;
        /// <summary>
        /// Whether the debug offset readout is on. It is toggled by a triple click on the xyz
        /// button and keeps the UpdateOffsetLabel chain running while true.
        /// </summary>
        private bool mIsShowXy = false;

        private GameObject mBottomDialogBg;
        private Transform mArrow;
        private string mXyzLabelStr;
        private GameObject mCommonMask;


        /// <summary>
        /// Reads the first comma-separated field of the button's GuideData as a GuideSpecType. The
        /// data is cleared before it is parsed, so each value is acted on once. Only G_Battle has
        /// an effect: it switches the music to "pvp".
        /// </summary>
        private void OnGuideSpecTaskClick(GameObject go)
        {
            UIButton uiButton = go.GetComponent<UIButton>();
            string[] strs = uiButton.GuideData.Split(',');
            uiButton.GuideData = string.Empty;
            GuideSpecType type = (GuideSpecType) int.Parse(strs[0]);
            switch (type)
            {
                case GuideSpecType.G_Battle:
                    AudioManager.GetInstance().ChangeMusic("pvp");    //Music change !
                    break;
                default:
                    break;
            }
        }

        #region Rigister 

        /// <summary>
        /// Needs mBehavior to be set, because every control is found by name through it. In debug
        /// mode it wires the triple-click xyz and finish buttons; otherwise it hides them. The skip
        /// button is wired in both modes.
        /// </summary>
        private void Init()
        {
            // Add throws on a duplicate key, so each command can map to only one shared model.
            mMapList = new Dictionary<GuideManager.GuideCmd, GuideViewModel>(new FastEnumIntEqualityComparer<GuideManager.GuideCmd>());
            mMapList.Add(GuideManager.GuideCmd.EnterBattle, new GuideViewBattle());
            mMapList.Add(GuideManager.GuideCmd.UIObjDisplay, new GuideViewDisplay());
            mMapList.Add(GuideManager.GuideCmd.BattleNextWave, new GuideViewBattleToNextWave());
            mMapList.Add(GuideManager.GuideCmd.BattleShowPlayer, new GuideViewBattleShowPlayer());
            mMapList.Add(GuideManager.GuideCmd.BattleReduction, new GuideViewReduction());
            mMapList.Add(GuideManager.GuideCmd.BattleChangeSkillPlayer, new GuideViewChangeSkillPlayer());
            mMapList.Add(GuideManager.GuideCmd.BattleAddBattleDemo, new GuideViewAddBattleDemo());
            isInit = true;
            mUiCollider = mBehavior.GetCtrl("ui_collider");
            mUiCollider.SetActive(false);
            mXyzBtn = mBehavior.GetCtrl("xyzBtn");
            mOffsetLabelBg = mBehavior.GetCtrl("offsetBg");
            mOffsetLabel = mBehavior.GetLabel("offsetLabel");
            mFinishGuideBtn = mBehavior.GetCtrl("finishGuideBtn");
            mBottomDialogBg = mBehavior.GetCtrl("bottom_dialog_common_obj");
            mBottomDialogBg.SetActive(false);
            mCommonMask = mBehavior.GetCtrl("common_mask");
            skipBtn = mBehavior.GetCtrl("SkipBtn");
            skipInput = mBehavior.GetUIInput("SkipInput");
            if (PlatformMetaData.Instance.isDebugMode)
            {
                UIEventListener.Get(mXyzBtn).onClick = OnClickXyzBtn;
                UIEventListener.Get(mFinishGuideBtn).onClick = OnClickFinishGuideBtn;
                mXyzBtn.SetActive(true);
                if (mIsShowXy)
                {
                    mOffsetLabelBg.SetActive(true);
                }
            }
            else
            {
                mXyzBtn.SetActive(false);
                mOffsetLabelBg.SetActive(false);
            }
            // Wired outside the debug check, so the skip input works in every build that has these
            // controls.
            UIEventListener.Get(skipBtn).onClick = OnSkipGuide;

        }

        /// <summary>
        /// Sends one GUIDE_END command per comma-separated id in the input. For example, "12,15"
        /// sends guideId 12 and then guideId 15. Empty input sends nothing. Each part must be an
        /// integer for int.Parse. These commands carry no callback, so nothing local changes here.
        /// </summary>
        private void OnSkipGuide(GameObject go)
        {
            if (string.IsNullOrEmpty(skipInput.value))
            {
                return;
            }
            string id = skipInput.value;
            if (id.Contains(","))
            {
                string[] ids = id.Split(',');
                for (int i = 0; i < ids.Length; i++)
                {
                    SocketNetCommand command = new SocketNetCommand(NetProtocol.GUIDE_END, null);
                    command.AddField("guideId", int.Parse(ids[i]));
                    SocketManager.GetInstance().Send(command);
                }
            }
            else
            {
                SocketNetCommand command = new SocketNetCommand(NetProtocol.GUIDE_END, null);
                command.AddField("guideId", int.Parse(id));
                SocketManager.GetInstance().Send(command);
            }
            
            
        }




        /// <summary>
        /// Ends every guide after three clicks, each less than one second after the previous one.
        /// For example, clicks at 0.0, 0.6 and 1.2 count 1, 2, 3 and fire; a 1.5-second gap resets
        /// the count to 1. Clicks made while no guide is running are ignored and do not update the
        /// timestamp.
        /// </summary>
        private void OnClickFinishGuideBtn(GameObject go)
        {
            float now = Time.realtimeSinceStartup;
            if (!GuideDataManager.GetInstance().IsGuiding())
            {
                return;
            }
            if ((now - mEndGuidLastClickTime) <= 1)
            {
                ++mNowCloseGuideClickNums;
                if (mNowCloseGuideClickNums >= 3)
                {
                    mNowCloseGuideClickNums = 0;
                    GuideManager.Instance.isGuide = false;
                    // Called before Clear, so the current step can still be reported and advanced.
                    // After that, local guide data is cleared, GuideEnd runs directly and the
                    // server is asked to end all guide tasks.
                    OnPostClickStep();
                    GuideDataManager.GetInstance().Clear();
                    GuideEnd(null);
                    SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_CHEAT, null);
                    command.AddField("action", "endAllGuideTask");
                    SocketManager.GetInstance().Send(command);
                }
            }
            else
            {
                mNowCloseGuideClickNums = 1;
            }
            mEndGuidLastClickTime = now;
            
        }


        /// <summary>
        /// show x,y  
        /// </summary>
        private void OnClickXyzBtn(GameObject go)
        {
            // Uses the same one-second triple-click counting as the finish button. The third click
            // toggles the readout only while a guide is running, but it resets the count either
            // way.
            float now = Time.realtimeSinceStartup;
            if ((now - mXyzLastClickTime) <= 1)
            {
                ++mNowXyzClickNums;
                if (mNowXyzClickNums >= 3)
                {
                    mNowXyzClickNums = 0;
                    if (!GuideDataManager.GetInstance().IsGuiding())
                    {
                        return;
                    }
                    mIsShowXy = !mIsShowXy;
                    mOffsetLabelBg.SetActive(mIsShowXy);
                    if (mIsShowXy)
                    {
                        // Starts a coroutine that restarts itself every frame until mIsShowXy
                        // turns false.
                        mBehavior.StartCoroutine(UpdateOffsetLabel());
                        mOffsetLabelBg.SetActive(true);
                    }
                    else
                    {
                        mOffsetLabelBg.SetActive(false);
                    }
                }
            }
            else
            {
                mNowXyzClickNums = 1;
            }
            mXyzLastClickTime = now;
        }

        /// <summary>
        /// Stores the arrow used as the origin of the "A:" offset in UpdateOffsetLabel.
        /// </summary>
        public void SetArrowPos(Transform arrow)
        {
            mArrow = arrow;
        }

        /// <summary>
        /// Runs at end of frame and writes "A:x,y|S:x,y". These are the mouse position in 2D-camera
        /// world space minus the arrow's position (three decimals) and minus the screen centre (two
        /// decimals). Without an arrow, the A part shows a placeholder. While mIsShowXy is true it
        /// starts a fresh copy of itself, so the label refreshes once per frame.
        /// </summary>
        private IEnumerator UpdateOffsetLabel()
        {
            yield return new WaitForEndOfFrame();
            mXyzLabelStr = string.Empty;
            Vector3 mouse2DPoint = UIManager.GetInstance().camera2D.ScreenToWorldPoint(Input.mousePosition);
            mXyzLabelStr = "A:xxx,xxx|";
            if (mArrow != null)
            {
                Vector3 arrowOffset = mouse2DPoint - mArrow.transform.position;
                mXyzLabelStr = string.Empty;
                mXyzLabelStr = "A:" + arrowOffset.x.ToString("0.000") + "," + arrowOffset.y.ToString("0.000") + "|";
            }

            // Integer division rounds down; for example, a width of 1335 gives a centre x of 667.
            Vector3 screenCenter = new Vector3(Screen.width/2, Screen.height/2, 0);
            screenCenter = UIManager.GetInstance().camera2D.ScreenToWorldPoint(screenCenter);
            Vector3 screenOffset = mouse2DPoint - screenCenter;

            mXyzLabelStr += "S:" + screenOffset.x.ToString("0.00") + "," + screenOffset.y.ToString("0.00");
            if (mOffsetLabel != null)
            {
                mOffsetLabel.text = mXyzLabelStr;
            }

            if (!mIsShowXy)
            {

                yield return null;
            }
            else
            {
                mBehavior.StartCoroutine(UpdateOffsetLabel());
            }
        }

        #endregion Rigister 

        #region Main Framework


        public GuideView()
        {

        }

        /// <summary>
        /// The behavior must contain a "guideClick" control, and InitStart must run after mBehavior
        /// is assigned because Init reads controls from it.
        /// </summary>
        public GuideView(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            guideSpecialTaskObj = mBehavior.GetCtrl("guideClick");
            UIEventListener.Get(guideSpecialTaskObj).onClick = OnGuideSpecTaskClick;
            InitStart();
        }

        /// <summary>
        /// Lets step models register extra objects that DeleteObj destroys along with the step.
        /// </summary>
        public void AddToRemovedList(GameObject go)
        {
            mRemovedListObj.Add(go);
        }

        public static GuideView Instance
        {
            get
            {
                return mInstance;
            }
        }

        /// <summary>
        /// Places the view under the panel parent at z -2350 with unit scale. The static instance
        /// is published only after Init completes.
        /// </summary>
        public void InitStart()
        {
            mBehavior.transform.parent = FindObjBJUtility.panelParent;
            mBehavior.transform.localPosition = new Vector3(0, 0, -2350);
            mBehavior.transform.localScale = Vector3.one;
            if (mInstance != null)
            {
                BJDebug.LogCR("GuideView is exist");
            }
            Init();
            mInstance = this;
			BJDebug.Log("---------------------NewInit-----------------------");
        }


        /// <summary>
        /// Turns on the input-blocking collider, which StartGuideImpl turns off just before the
        /// model starts. It also shows the xyz button if it is hidden, whatever the debug setting.
        /// </summary>
        public void StartGuide(bool isReset, GuideStepData data)
        {
            mUiCollider.SetActive(true);
            if (!mXyzBtn.activeSelf)
            {
                mXyzBtn.SetActive(true);
                if (mIsShowXy)
                {
                    mOffsetLabelBg.SetActive(true);                    
                }
            }
			mBehavior.StartCoroutine(StartGuideImpl(isReset, data));
        }



        /// <summary>
        /// Clears the previous step's objects and waits one frame. It applies the optional start
        /// delay and, for UI-waiting steps, polls until the target exists, is active and is ready.
        /// It then sets the dialog background and mask, opens a navigation page or checks a 3D unit
        /// when needed, and starts the model for the command.
        /// </summary>
        private IEnumerator StartGuideImpl(bool isPass, GuideStepData data)
        {
            // mGuideData reads the current step from GuideDataManager. Any objects still held from
            // a previous step are destroyed first.
            if (mGuideData != null)
            {
                DeleteObj();
            }
            BJDebug.Log(data.id + " data.cmd:" +  data.cmd);
            BJDebug.Log(Time.time + " data.step:" + data.step);
            // Clears a command recorded by an earlier click so a stale value cannot stall
            // OnClickStepImpl.
            mCommand = null;

			yield return 0;
            if (UnitViewManager.GetInstance() != null)
            {
                UnitViewManager.GetInstance().Set3DDrag(false);
            }
            if (data.start == GuideManager.GuideStart.G_Wait_Init)
            {
                if (mBottomDialogBg != null)
                {
                    mBottomDialogBg.SetActive(false);
                }
                mCommonMask.SetActive(false);
                float waitTime = data.startTime;
                // WaitForSeconds uses scaled time, so multiplying by timeScale keeps the real
                // delay near startTime. For example, startTime 2 at timeScale 2 waits 4 scaled
                // seconds, which is 2 real seconds.
                yield return new WaitForSeconds(waitTime*Time.timeScale);
            }
            if (data.cmd == GuideManager.GuideCmd.EmbattleDrag)
            {
                mCommonMask.SetActive(false);
            }
            // Each loop polls once per frame and waits as long as needed. OpenWindow passes true
            // to Find; other commands pass false. The bottom dialog stays hidden while waiting.
            if (data.IsWaitUI())
            {
                string targetKey = data.targetKey;
                GameObject gameObj = null;
            
                while (gameObj == null)
                {                
                    if (data.cmd == GuideManager.GuideCmd.OpenWindow)
                    {              
                        gameObj = FindObjBJUtility.Find(targetKey, true);                    
                    }
                    else
                    {
                        gameObj = FindObjBJUtility.Find(targetKey, false);                        
                    }
                    if (gameObj == null && mBottomDialogBg != null)
                    {
                        mBottomDialogBg.SetActive(false);
                    }
                    yield return 0;
                }
                while (!gameObj.activeSelf)
                {
                    yield return 0 ;
                }
                int count = 0;
                while (!GuidePause.IsUIReady(gameObj))
                {
                    if (mBottomDialogBg != null)
                    {
                        mBottomDialogBg.SetActive(false);
                    }
                    ++count;
                    // After more than 10 frames of an unready target (from frame 11 on), the mask
                    // is hidden as well.
                    if (count > 10)
                    {
                        mCommonMask.SetActive(false);   
                    }
                    yield return 0;
                }
            }
            if (data != null)
            {
                // Only left and right dialog steps show the bottom dialog background.
                if (data.cmd == GuideManager.GuideCmd.LeftDialog
                    || data.cmd == GuideManager.GuideCmd.RightDialog)
                {
                    mBottomDialogBg.SetActive(true);
                }
                else
                {
                    mBottomDialogBg.SetActive(false);
                }
                // Skippable steps, embattle drag and battle demo run without the common mask so
                // the scene stays usable.
                if (data.isSkip
                    || data.cmd == GuideManager.GuideCmd.EmbattleDrag
                    || data.cmd == GuideManager.GuideCmd.BattleAddBattleDemo)
                {
                    mCommonMask.SetActive(false);
                }
                else
                {
                    mCommonMask.SetActive(true);
                }
            }
            //jump to the target page in the special cmd 
            if (!string.IsNullOrEmpty(NavigationManager.Instance.GetPara(data.path)))
            {
                JsonValue pathJson = JsonValue.Array();
                string selectButtn = data.path;
                pathJson.Add(selectButtn);
                NavigationManager.Instance.OpenPage(pathJson);
                // Two frames pass after opening the page before the 3D check and the model start.
                yield return 0;
                yield return 0;
            }


            // For 3D arrow steps, waits for the unit-check coroutine to finish before the pointer
            // is created.
            if (data.cmd == GuideManager.GuideCmd.G_3DArrow_Point)
            {
                if (UnitViewManager.GetInstance() != null)
                {
                    UnitController unitCtrl = UnitViewManager.GetInstance().GetUnitCtrlByType(data.path);
                    Transform gameObj = unitCtrl.transform;
                    yield return mBehavior.StartCoroutine(UnitViewManager.GetInstance().OnGuideCheckedUnitByType(data.path));
                }
            }

            // Input is unblocked just before the model starts.
            mUiCollider.SetActive(false);
            //really start guide 
            BJDebug.Log(Time.time + " Start guide:" + data.step);
            mGuideViewModel = null;
            // Models built per step are added to mRemovedListObj so DeleteObj destroys them.
            // OpenWindow, SetSpeed, SetAuto and customOperate create no model and advance at once.
            // Any other command uses the shared map, and a command missing from it throws.
            switch (data.cmd)
            {
                case GuideManager.GuideCmd.LeftDialog:
                    mGuideViewModel = GuideViewDialog.Create(new DialogWrapper(DialogPos.left, data.content));
                    mRemovedListObj.Add(mGuideViewModel.GetGameObject());
                    break;
                case GuideManager.GuideCmd.RightDialog:
                    mGuideViewModel = GuideViewDialog.Create(new DialogWrapper(DialogPos.right, data.content));
                    mRemovedListObj.Add(mGuideViewModel.GetGameObject());
                    break;
                case GuideManager.GuideCmd.G_Arrow_Point:
                case GuideManager.GuideCmd.G_Arrow_PonintNoclick:
                    // A skippable step inside a battle task uses the weak pointer. That pointer is
                    // not added to the removal list because it destroys itself.
                    if (data.GetGuideTaskData().type == GuideManager.TaskType.G_Battle && data.isSkip)
                    {
                        mGuideViewModel = GuideViewBattleSkillPoint.CreateWeakPoint();
                    }
                    else
                    {
                        mGuideViewModel = GuideViewPoint2D.Create();
                        mRemovedListObj.Add(mGuideViewModel.GetGameObject());
                    }
                    break;
                case GuideManager.GuideCmd.G_3DArrow_Point:
                    mGuideViewModel = GuideViewPoint3D.Create();
                    mRemovedListObj.Add(mGuideViewModel.GetGameObject());
                    break;
                case GuideManager.GuideCmd.Building:
                    mGuideViewModel = GuideViewPointBuilding.Create();
                    mRemovedListObj.Add(mGuideViewModel.GetGameObject());
                    break;
                case GuideManager.GuideCmd.EmbattleDrag:
                    mGuideViewModel = GuideViewDragPoint.Create();
                    mRemovedListObj.Add(mGuideViewModel.GetGameObject());
                    break;
                case GuideManager.GuideCmd.DragonCamra:
                    mGuideViewModel = GuideViewDragCameraPoint.Create();
                    mRemovedListObj.Add(mGuideViewModel.GetGameObject());
                    break;
                case GuideManager.GuideCmd.OpenWindow:
                    OnPostClickStep();
                    break;
                case GuideManager.GuideCmd.SetSpeed:
                    int speed;
                    // The path holds a 1-based speed level that becomes 0-based; for example, "2"
                    // gives 1. A failed parse leaves speed at 0, the same as "0" or "1".
                    bool success  = int.TryParse(data.path, out speed);
                    if (speed > 0)
                    {
                        speed--;
                    }
                    TBBattleContext.GetInstance().SetSpeedup(speed);
                    // The time scale is left alone while the game is paused at 0.
                    if (Time.timeScale != 0)
                    {
                        Time.timeScale = TBBattleContext.GetInstance().GetSpeedRate();
                    }                    
                    OnPostClickStep();
                    break;
                case GuideManager.GuideCmd.SetAuto:
                    // Only the exact text "auto" turns auto battle on; any other path turns it
                    // off.
                    bool auto = data.path.Equals("auto");
                    TBBattleContext.GetInstance().SetIsAuto(auto);
                    OnPostClickStep();
                    break;
                case GuideManager.GuideCmd.customOperate:
                    OnPostClickStep();
                    break;
                default:
                    mGuideViewModel = mMapList[data.cmd];
                    break;
            }
            if (mGuideViewModel != null)
            {
                mGuideViewModel.StartGuide(data);
            }
			yield return 0;
        }

        /// <summary>
        /// Always reads GuideDataManager, so after DoNextGuideStep it refers to the next step.
        /// </summary>
        private GuideStepData mGuideData
        {
            get { return GuideDataManager.GetInstance().GetCurStepData(); }
        }

        /// <summary>
        /// Does nothing without a current model or while a click is pending. With an object, it
        /// fires that object's event and may wait for a reply. With null, it advances at once;
        /// models that finish on their own call it that way.
        /// </summary>
        public void OnClickStep(GameObject obj = null)
        {
            if (mGuideViewModel == null)
            {
                return;
            }
            if (isWaitingNet)
            {
                return;
            }
            if (obj != null)
            {
                isWaitingNet = true;
                mBehavior.StartCoroutine(OnClickStepImpl(obj));
            }
            else
            {
                OnPostClickStep();
            }
        }

        /// <summary>
        /// Like OnClickStep with an object, but the triggered click must send a command; otherwise
        /// an error tip appears and the step does not advance.
        /// </summary>
        public void OnClickStepWithNet(GameObject obj)
        {
            if (mGuideViewModel == null)
            {
                return;
            }
            if (isWaitingNet)
            {
                return;
            }
            isWaitingNet = true;
            mBehavior.StartCoroutine(OnClickStepImpl(obj, true));
        }


        /// <summary>
        /// The send listener only records while mIsTriggerGoEvent is true, so it captures only
        /// commands sent synchronously by TriggerEvent. For example, if the click sends code X, the
        /// loop waits; a reply for X with sc 0 clears mCommand, the listeners are removed, and
        /// OnPostClickStep runs between two frame yields. A reply with sc -1 leaves the step in
        /// place.
        /// </summary>
        private IEnumerator OnClickStepImpl(GameObject obj, bool isWithNet = false)
        {
            mIsNetFailed = false;
            EventNotificationCenter.GetInstance().AddListener<SocketNetCommand>("guide_send_event", OnSendCommand);
            mIsTriggerGoEvent = true;
            FindObjBJUtility.TriggerEvent(obj);
            mIsTriggerGoEvent = false;
            EventNotificationCenter.GetInstance().AddListener<int, JsonValue>("RESPONSE_EVENT", OnReceiveNetCommand);
            if (isWithNet)
            {
                // Without a recorded command, a plain OnClickStep skips the wait loop and
                // advances.
                if (mCommand == null)
                {                     
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("new_guide_op_error"), true);
                    isWaitingNet = false;
                    yield break;
                }
            }
            // Loops until OnReceiveNetCommand sees a reply. A negative sc ends the wait without
            // advancing, so the step can be clicked again.
            while (mCommand != null && !mIsNetFailed)
            {
                yield return 1;
            }
            EventNotificationCenter.GetInstance().RemoveListener<SocketNetCommand>("guide_send_event", OnSendCommand);
            EventNotificationCenter.GetInstance().RemoveListener<int, JsonValue>("RESPONSE_EVENT", OnReceiveNetCommand);
            if (mIsNetFailed)
            {
                mCommand = null;
                isWaitingNet = false;
                yield break;
            }
            yield return 0;
            OnPostClickStep();
            yield return 0;
            isWaitingNet = false;
        }

        /// <summary>
        /// When several commands are sent during one trigger, the last one is the one kept.
        /// </summary>
        private void OnSendCommand(SocketNetCommand command)
        {
            if (mIsTriggerGoEvent)
            {
                BJDebug.LogCR("has command now " + command.GetCommandCode());
                mCommand = command;
            }

        }

        /// <summary>
        /// Replies are matched only by command code; replies with other codes, or arriving when no
        /// command is pending, are ignored.
        /// </summary>
        private void OnReceiveNetCommand(int code, JsonValue json)
        {
            BJDebug.LogCR("code is " + code);
            if (mCommand != null && code == mCommand.GetCommandCode())
            {
                int sc = json.Get("sc").GetInt();
                if (sc >= 0)
                {
                    mCommand = null;
                }   
                else
                {
                    mIsNetFailed = true;
                }
            }
        }


        /// <summary>
        /// Re-enables the 3D drag that StartGuideImpl turned off. GUIDE_END is sent when the step
        /// completes the task or is the task's last step. For example, with 5 steps, step 4
        /// (0-based) satisfies 4 &gt;= 4. It is sent before DoNextGuideStep, so the current step's
        /// id is reported. Step objects are then destroyed and the manager advances.
        /// </summary>
        public void OnPostClickStep()
        {
            if (UnitViewManager.GetInstance() != null)
            {
                UnitViewManager.GetInstance().Set3DDrag(true);
            }
            if (mGuideData != null)
            {
                if (mGuideData.complete == GuideManager.GuideComplete.G_Complete_Task)
                {
                    SendGuideStep();
                }
                else if (mGuideData.step >= mGuideData.GetGuideTaskData().Count - 1)
                {
                    SendGuideStep();
                }
                DeleteObj();
                GuideDataManager.GetInstance().DoNextGuideStep(false);
            }
            else
            {
                DeleteObj();
                GuideDataManager.GetInstance().DoNextGuideStep(false);
            }
        }
            
        /// <summary>
        /// Needs a current step, because it reads mGuideData's id and task. The collider blocks
        /// input until GuideEnd runs. Without hero info, the task ends locally at once; otherwise
        /// the task is marked ended, its id is stored as the last guide and GUIDE_END is sent with
        /// GuideEnd as the reply callback.
        /// </summary>
        public void SendGuideStep()
        {
            mUiCollider.SetActive(true);
            if (HeroManager.GetInstance().GetHeroInfo() == null)
            {
                GuideEnd(null);
            }
            else
            {
                SocketNetCommand command =
                    new SocketNetCommand(GuideManager.Instance, NetProtocol.GUIDE_END,
                        GuideEnd);
                mSendingTaskData = mGuideData.GetGuideTaskData();
                if (mSendingTaskData != null)
                {
                    mSendingTaskData.isEnd = true;
                }
                GuideDataManager.GetInstance().SetLastGuideId(mGuideData.id);
                command.AddField("guideId", mGuideData.id);
                SocketManager.GetInstance().Send(command);
            }
        }

        /// <summary>
        /// The task whose end is being reported; it is set only in SendGuideStep.
        /// </summary>
        private GuideTaskData mSendingTaskData;
        /// <summary>
        /// Also called directly with null. It unblocks input and tells GuideDataManager the task
        /// ended. If no guide remains, the scene is not a battle and UnitViewManager exists, it
        /// restores the camera and drag movement.
        /// </summary>
        private void GuideEnd(JsonValue json)
        {
            if (mUiCollider != null)
            {
                mUiCollider.SetActive(false);
            }
            GuideDataManager.GetInstance().OnEndGuideTask();
            if (!GuideDataManager.GetInstance().IsGuiding()
                && !HTSceneManager.GetInstance().IsBattleScene()
                && UnitViewManager.GetInstance() != null)
            {
                UnitViewManager.GetInstance().GetCamerMove().BackToNormalState();
                UnitViewManager.GetInstance().GetCamerMove().EnableDragMove();
            }
        }

        public GuideStepData GetGuideStepData()
        {
            return mGuideData;
        }
        #endregion Main Framework

        #region World

        public GameObject GetGameObject()
        {
            return mBehavior.gameObject;
        }

        /// <summary>
        /// Destroy used object
        /// </summary>
        public void DeleteObj()
        {
            // Destroys from the front until the list is empty. Entries already destroyed compare
            // equal to null under Unity's object equality and are only removed from the list.
            while (mRemovedListObj.Count > 0)
            {
                if (mRemovedListObj[0] != null)
                {
					BJDebug.LogCG("------------" + mRemovedListObj[0].name);
                    Object.DestroyObject(mRemovedListObj[0]);
                }
                mRemovedListObj.RemoveAt(0);
            }
            mRemovedListObj.Clear();  
             
        }

        /// <summary>
        /// Hides the mask, dialog background and debug controls. It leaves the collider and any
        /// running model untouched.
        /// </summary>
        public void CompleteGuide()
        {
            mCommonMask.SetActive(false);
            mBottomDialogBg.SetActive(false);
            mXyzBtn.SetActive(false);
            mOffsetLabelBg.SetActive(false);
        }



        #endregion World
    }
}
