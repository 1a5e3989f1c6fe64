/*
 * Moves the guild scene's camera between a start point and one of two character viewpoints. It can
 * snap there at once or tween over DURATION_TIME seconds. A click on a character comes from the
 * camera's TouchHandler, is matched by object name, and starts a tween. When that tween ends, a
 * callback asks the parent controller to open the matching panel and removes the tween component.
 * The last start and target transforms are kept so FocusOut can play the move in reverse. Init
 * must run before any focus call, because every focus path calls into the parent controller.
 */
using UnityEngine;

namespace Base
{
    public class Consortium3DCamera
    {
        public static float DURATION_TIME = 0.5f;
        public GameObject startPoint;
        public GameObject businessPoint;
        public GameObject mercenaryPoint;
        public GameObject curCamera;
        LSharpBehavior mBehavior;
        TouchHandler mTouchHandler;
        /// <summary>
        /// Found on the camera at load, then removed by DestroyTween at the end of each move and
        /// added again by PlayAnim.
        /// </summary>
        TweenTransform mTweenTh;
        Consortium3DController mParentController;
        /// <summary>
        /// Endpoints of the last focus move, set by both focus paths. FocusOut tweens from mEnd
        /// back to mStart, so one of those paths must have run first.
        /// </summary>
        Transform mStart;
        Transform mEnd;

        public Consortium3DCamera(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        private void InitModel()
        {
            curCamera = mBehavior.GetCtrl("Camera");
            startPoint = mBehavior.GetCtrl("StartPoint");
            businessPoint = mBehavior.GetCtrl("BusinessPoint");
            mercenaryPoint = mBehavior.GetCtrl("MercenaryPoint");
            mTouchHandler = curCamera.GetComponent<TouchHandler>();
            mTweenTh = curCamera.GetComponent<TweenTransform>();
        }

        public static Consortium3DCamera Create(GameObject cameraObj)
        {
            return cameraObj.GetControllerObj<Consortium3DCamera>();
        }

        public void Init(Consortium3DController parentController)
        {
            mParentController = parentController;
            InitTouch();
        }

        private void InitTouch()
        {
            mTouchHandler.SetClickCallBack(ClickPerson);
        }
        public void ClickPerson(GameObject person)
        {
            if (person == null)
            {
                return;
            }

            // The name is compared with the same constants the characters' assets are loaded by,
            // and a name matching neither does nothing.
            if (person.name == Consortium3dBusinessman.BUSINESSNAME_PATH)
            {
                FocusBusinessman();
            }
            if (person.name == Consortium3DMercenary.MERCENARYNAME_PATH)
            {
                FocusMercenaryman();
            }
        }

        public void FocusBusinessmanImmediate()
        {
            FocusImmediate(businessPoint.transform, mParentController.CreateEscortPanel);
        }


        public void FocusMercenarymanImmediate()
        {
            FocusImmediate(mercenaryPoint.transform, mParentController.CreatePillagePanel);
        }

        /// <summary>
        /// Snaps the camera to the target's local position and rotation without a tween and opens
        /// the panel at once. It still records the endpoints so a later FocusOut can animate back
        /// from the target to the start point.
        /// </summary>
        private void FocusImmediate(Transform targetTh, SystemDelegate.VoidDelegate createDel)
        {
            mParentController.ReadyFocusMan();
            curCamera.transform.localPosition = targetTh.localPosition;
            curCamera.transform.localRotation = targetTh.localRotation;
            createDel();
            mStart = startPoint.transform;
            mEnd = targetTh;
        }

        public void FocusBusinessman()
        {
            FocusMan(businessPoint.transform, FocusCallBackBusiness);
        }

        public void FocusMercenaryman()
        {
            FocusMan(mercenaryPoint.transform, FocusCallBackMercenary);
        }

        private void FocusCallBackMercenary()
        {
            mParentController.CreatePillagePanel();
            DestroyTween();
        }

        private void FocusCallBackBusiness()
        {
            mParentController.CreateEscortPanel();
            DestroyTween();
        }

        /// <summary>
        /// The move always starts from the start point, not from wherever the camera sits now. The
        /// panel opens only in focusDel, once the tween has finished.
        /// </summary>
        private void FocusMan(Transform focusTh, EventDelegate.Callback focusDel)
        {
            mStart = startPoint.transform;
            mEnd = focusTh.transform;
            mParentController.ReadyFocusMan();
            PlayAnim(mStart, mEnd, focusDel);
        }

        private void FinishedFocusOut()
        {
            mParentController.ResetConsortium();
            DestroyTween();
        }


        private void DestroyTween()
        {
            if (mTweenTh != null)
            {
                mBehavior.Destroy(mTweenTh);
            }
        }

        public void FocusOut()
        {
            PlayAnim(mEnd, mStart, FinishedFocusOut);
        }

        private void PlayAnim(Transform fromTh, Transform toTh, EventDelegate.Callback finishDel)
        {
            // Reuses the TweenTransform if one is still attached and otherwise adds a new one, so
            // consecutive moves share a single component.
            mTweenTh = curCamera.AddComponentIfNull<TweenTransform>();
            mTweenTh.from = fromTh;
            mTweenTh.to = toTh;
            mTweenTh.duration = DURATION_TIME;
            mTweenTh.PlayForward();
            mTweenTh.SetOnFinished(finishDel);
        }
    }
}
