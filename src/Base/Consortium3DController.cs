/*
 * Builds the guild's 3D scene from the ConsortiumObjs asset and links its camera, its two
 * characters and the UI controller. Init must be called after construction and given the UI
 * controller. It creates the camera first, then the businessman at the level read from
 * ConsortiumManager, then the mercenary under the Charactors node. Opening a panel runs
 * ReadyFocusMan and then CreateEscortPanel or CreatePillagePanel. Closing runs ResetCamera, whose
 * reverse camera tween ends in ResetConsortium, which makes the characters clickable again.
 */
using UnityEngine;

namespace Base
{
    public class Consortium3DController
    {
        private const string CONSORTIUM3D_PATH = "ConsortiumObjs";
        public GameObject charactors;
        public GameObject camera;
        LSharpBehavior mBehavior;
        Consortium3dBusinessman mBusinessman;
        Consortium3DMercenary mMercenary;
        Consortium3DCamera mCamera;
        ConsortiumController mUIController;

        public Consortium3DController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }


       

        private void InitModel()
        {
            charactors = mBehavior.GetCtrl("Charactors");
            camera = mBehavior.GetCtrl("CameraObjs");
        }

        public static Consortium3DController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(CONSORTIUM3D_PATH);
            return go.GetControllerObj<Consortium3DController>();
        }

        public void Init(ConsortiumController uiController)
        {
            mUIController = uiController;
            InitCamera();
            InitBusinessman();
            InitMercenary();

        }

        public void EnterPanel()
        {
            mUIController.EnterPanel();
        }

        /// <summary>
        /// Jumps straight to the businessman view with no tween and opens the escort panel at once,
        /// whereas a click on the character animates first.
        /// </summary>
        public void GoToEscort()
        {
            mCamera.FocusBusinessmanImmediate();
        }


        public void GoToPillage()
        {
            mCamera.FocusMercenarymanImmediate();
        }



        private void InitBusinessman()
        {
            mBusinessman = Consortium3dBusinessman.Create(charactors);
            mBusinessman.Init(ConsortiumManager.GetInstance().Info.GetBusinessmanLevel());
        }

        private void InitMercenary()
        {
            mMercenary = Consortium3DMercenary.Create(charactors);
        }


        private void InitCamera()
        {
            mCamera = Consortium3DCamera.Create(camera);
            mCamera.Init(this);
        }


        /// <summary>
        /// The businessman itself ignores a level equal to the one it already shows.
        /// </summary>
        public void RefreshBusinessman(int lv)
        {
            mBusinessman.RefreshBusinessman(lv);
        }

        /// <summary>
        /// 准备对焦
        /// </summary>
        public void ReadyFocusMan()
        {
            // Hides both speech bubbles and turns off both colliders, so neither character can be
            // clicked while a panel is open.
            mBusinessman.ReadyFocus();
            mMercenary.ReadyFocus();
            mUIController.HideLogBtn();
        }

        /// <summary>
        /// 关掉面板
        /// </summary>
        public void ResetCamera()
        {
            mUIController.HideMask();
            mCamera.FocusOut();
        }

        /// <summary>
        /// 显示公会场景人
        /// </summary>
        public void ResetConsortium()
        {
            mBusinessman.FocusOut();
            mMercenary.FocusOut();
            mUIController.ShowLogBtn();
        }
        /// <summary>
        /// 打开押镖的panel
        /// </summary>
        public void CreateEscortPanel()
        {
            // The escort panel shows the mask with true, and the pillage panel shows it with
            // false.
            mUIController.ShowMask(true);
            mUIController.InitEscort();
        }
        /// <summary>
        /// 打开掠夺的panel
        /// </summary>
        public void CreatePillagePanel()
        {
            mUIController.ShowMask(false);
            mUIController.OnPillageTab();
        }



        public void DestoryMe()
        {
            if (mBehavior.gameObject != null)
            {
                GameObject.Destroy(mBehavior.gameObject);
            }
        }

    }
}
