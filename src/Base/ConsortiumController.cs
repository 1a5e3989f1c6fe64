/*
 * Drives the consortium top-level panel. The constructor looks up its widgets by name, wires the
 * clicks and starts loading the 3D building scene, with Init as the callback. Init refreshes the
 * texts, creates the 3D controller and fills the escort and pillage counters. One frame later it
 * hides the previous UIs and shows the main objects. Counters and timers read the shared
 * ConsortiumInfo held by ConsortiumManager. InitEscort and OnPillageTab create the escort and
 * pillage sub-panels under personObj. Each sub-panel gets the 3D controller's ResetCamera as its
 * close callback, so both need Init3DController to have run first.
 */
using UnityEngine;
using System.Collections;

namespace Base {
    public class ConsortiumController {
        public UIButton logBtn;
        private GameObject mCstCloseBtn;
        public GameObject theLootCountDownObj;

        private GameObject personObj;
        private GameObject personMaskObj;
        private GameObject goEscortObj;
        private GameObject goPillageObj;
        private GameObject mainObjs;

        /// <summary>
        /// Five language text pairs that Refresh updates together.
        /// </summary>
        private BJLanguageTextPair[] texts;

        //主界面显示的数量
        public UILabel escortNumLabel;
        public UILabel pillageNumLabel;
        public UILabel theLootCountDownTimeLabel;

        private LSharpBehavior mBehavior;

        //3d界面
        private Consortium3DController mConsortium3D;
        //打劫layer
        private ConsortiumDarknessController mCsdCtl;
        //护送layer
        private ConsortiumEscortController mCseCtl;
        //记录layer
        private ConsortiumLogController mCslCtl;

        private const string DATEFORMATE = "HH:mm:ss";

        /// <summary>
        /// Absolute time at which the next pillage charge is supplied, read from ConsortiumInfo
        /// before each countdown starts.
        /// </summary>
        private long mTempTime;
        /// <summary>
        /// Remaining countdown, recomputed on every frame of RefreshTimeShow.
        /// </summary>
        private float mTime;

        private UIComponent mUIComponent;

        private PreviousUIsController mPreUI;

        public ConsortiumController(LSharpBehavior behavior) {
            mBehavior = behavior;

            mUIComponent = mBehavior.GetComponent<UIComponent>();

            logBtn = mBehavior.GetBtn("cst_log_btn");
            mCstCloseBtn = mBehavior.GetCtrl("cst_close_btn");
            theLootCountDownObj = mBehavior.GetCtrl("cst_theLoot_countDown_obj");

            personObj = mBehavior.GetCtrl("personObj");
            personMaskObj = mBehavior.GetCtrl("personMask");
            goEscortObj = mBehavior.GetCtrl("go_escort_obj");
            goPillageObj = mBehavior.GetCtrl("go_pillage_obj");
            mainObjs = mBehavior.GetCtrl("mainObjs");

            texts = new BJLanguageTextPair[5];
            texts[0] = mBehavior.GetTextPair("cst_title_label");
            texts[1] = mBehavior.GetTextPair("escort_info_theEscort_label");
            texts[2] = mBehavior.GetTextPair("cst_theLoot_label");
            texts[3] = mBehavior.GetTextPair("cst_theLoot_countDown_label");
            texts[4] = mBehavior.GetTextPair("cst_log_lab");

            escortNumLabel = mBehavior.GetLabel("escort_num");
            pillageNumLabel = mBehavior.GetLabel("pillage_num");
            theLootCountDownTimeLabel = mBehavior.GetLabel("cst_theLoot_countDown_time_label");

            UIEventListener.Get(logBtn.gameObject).onClick = OnLogTab;
            UIEventListener.Get(mCstCloseBtn.gameObject).onClick = OnClose;

            UIEventListener.Get(goEscortObj).onClick = OnEscort;
            UIEventListener.Get(goPillageObj).onClick = OnPillage;

            // Init is handed to the 3D scene loader as its callback, so the labels, the 3D
            // controller and the panel entry are all set up from that call.
            mBehavior.StartCoroutine(UnitViewManager.GetInstance().EnterBuild3DScene(Init, mBehavior.gameObject.name));

            // The music changes only when the panel is opened outside MainScene; OnClose checks
            // the same condition and loads the main scene in that case.
            if(!HTSceneManager.GetInstance().IsScene("MainScene"))
            {
                AudioManager.GetInstance().ChangeToMainScenceMusic();
            }
        }
        public void Init() {
            Refresh();
            OnGetConsortiumInfoFinish();
        }

        private void Refresh() {
            foreach (BJLanguageTextPair text in texts) {
                text.Refresh();
            }
        }

        private void OnEscort(GameObject go) {
            if (mConsortium3D != null) {
                mConsortium3D.GoToEscort();
            }
        }

        private void OnPillage(GameObject go) {
            if (mConsortium3D != null) {
                mConsortium3D.GoToPillage();
            }
        }

        private void OnGetConsortiumInfoFinish() {
            Init3DController();
            InitInfo();
            mBehavior.StartCoroutine(EnterPanel());
            // Marks the guide pauses on the panel and on the pillage entry as done once setup has
            // run.
            mBehavior.gameObject.GetComponent<GuidePause>().IsDone = true;
            goPillageObj.GetComponent<GuidePause>().IsDone = true;
        }

        public IEnumerator EnterPanel() {
            // Waits one frame before hiding the previous UIs. mPreUI is created here and used by
            // ExitPanel, so ExitPanel needs this coroutine to have passed this point.
            yield return 0;
            mPreUI = new PreviousUIsController(mUIComponent);
            mPreUI.HidePreUIs();
            mainObjs.SetActive(true);
            UIManager.GetInstance().Enable3DCamera(false);
            UnitViewManager.GetInstance().ClearCameraFade();
        }

        private void Init3DController() {
            mConsortium3D = Consortium3DController.Create();
            mConsortium3D.Init(this);
        }

        //刷新商人
        public void RefreshBusinessman(int lv) {
            // Uses mConsortium3D, which exists only after Init3DController has run.
            mConsortium3D.RefreshBusinessman(lv);
        }
        //初始按钮主信息
        private void InitInfo() {
            SetEscortNumLabel();
            SetPillageNumLabel();
            SetTheLootCountDownObj();
        }
        //设置可护送主按钮
        public void SetEscortNumLabel() {
            // Remaining escorts over the configured maximum, for example "3/5".
            escortNumLabel.text = GetInfo().GetTheEscortCount().ToString() + "/" + GlobalConfig.MaxConvoyCount.ToString();
        }
        //设置可掠夺主按钮
        public void SetPillageNumLabel() {
            pillageNumLabel.text = GetInfo().TheTheLootCount.ToString() + "/" + GlobalConfig.MaxLootCount.ToString();
        }

        //设置抢劫的cd以及开始启动cd时间
        private void SetTheLootCountDownObj() {
            // The countdown is shown only while charges are below the maximum. With 2 of 5 the
            // timer runs; with 5 of 5 it is hidden.
            if (GetInfo().TheTheLootCount < GlobalConfig.MaxLootCount) {
                theLootCountDownObj.SetActive(true);
                // A non-positive supply time means no target is stored, so
                // SetInitPillageSupplyTime(false) sets one before it is read.
                if(GetInfo().GetPillageSupplyTime() <= 0) {
                    GetInfo().SetInitPillageSupplyTime(false);
                }
                mTempTime = long.Parse(GetInfo().GetPillageSupplyTime().ToString());
                // Each call starts a new coroutine. RefreshTimeShow calls back here only after
                // leaving its own loop, so along that path only one countdown runs at a time.
                mBehavior.StartCoroutine(RefreshTimeShow(mTempTime));
            } else {
                theLootCountDownObj.SetActive(false);
            }
        }
        private System.Collections.IEnumerator RefreshTimeShow(long time) {
            while (true) {
                // The difference between the target and the current time is treated as seconds.
                mTime = float.Parse((time - GameManager.GetInstance().GetCurrentTime()).ToString());
                if (mTime <= 0) {
                    // After a short wait, one charge is added and the label updated. The supply
                    // time is reset with true, and SetTheLootCountDownObj then either starts the
                    // next countdown or hides the timer.
                    yield return new WaitForSeconds(0.2f);
                    GetInfo().TheTheLootCount++;
                    SetPillageNumLabel();
                    GetInfo().SetInitPillageSupplyTime(true);
                    SetTheLootCountDownObj();
                    yield break;
                }
                // Adds the remaining seconds to tick zero and formats them as HH:mm:ss; for
                // example, 3725 seconds shows as 01:02:05.
                System.DateTime dateTime = new System.DateTime(0);
                dateTime = dateTime.AddSeconds(mTime);
                string strTime = string.Empty;
                strTime = string.Format(dateTime.ToString(DATEFORMATE));
                theLootCountDownTimeLabel.text = strTime;
                GlobalConfig.GetInstance().DecTime(Time.deltaTime, mTime);
                yield return null;
            }
        }
        //取得工会顶层界面的主信息
        public ConsortiumInfo GetInfo() {
            return ConsortiumManager.GetInstance().Info;
        }

        //初始护送layFloag
        public void InitEscort() {
            mCseCtl = ConsortiumEscortController.Create(this, personObj);
            // The sub-panel calls ResetCamera on the 3D controller when it closes.
            mCseCtl.SetCloseCallBack(mConsortium3D.ResetCamera);
        }
        //点击记录按钮
        private void OnLogTab(GameObject go) {
            mCslCtl = ConsortiumLogController.Create();
        }
        //隐藏记录按钮
        public void HideLogBtn() {
            logBtn.gameObject.SetActive(false);
        }
        public void ShowLogBtn() {
            logBtn.gameObject.SetActive(true);
        }
        //隐藏遮罩
        public void HideMask() {
            personMaskObj.SetActive(false);
        }
        //打开遮罩
        public void ShowMask(bool isRotate = false) {
            // isRotate mirrors the mask by turning it 180 degrees around the Y axis.
            if (isRotate) {
                personMaskObj.transform.localEulerAngles = new Vector3(0, 180, 0);
            } else {
                personMaskObj.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            personMaskObj.SetActive(true);
        }

        //初始打劫layFloag
        public void OnPillageTab() {
            mCsdCtl = ConsortiumDarknessController.Create(personObj);
            mCsdCtl.SetCloseCallBack(mConsortium3D.ResetCamera);
        }
        private void OnClose(GameObject go) {
            // Outside MainScene the panel is left by loading the main scene; inside it, the panel
            // is torn down in place.
            if (!HTSceneManager.GetInstance().IsScene("MainScene"))
            {
                BJUtility.LoadMainScence();
            }
            else
            {
                ExitPanel();
            }
        }

        /// <summary>
        /// Restores the camera, ends the UIComponent, shows the UIs hidden by EnterPanel and
        /// destroys the 3D controller if it exists.
        /// </summary>
        private void ExitPanel() {
            UnitViewManager.GetInstance().RestCameraNoAnim();
            mBehavior.gameObject.GetComponent<UIComponent>().End();
            mPreUI.ShowPreUIs();
            if (mConsortium3D != null) {
                mConsortium3D.DestoryMe();
            }
        }

    }
}
