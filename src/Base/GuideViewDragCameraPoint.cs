/*
 * Drives a battle guide step that asks the player to drag the camera. It turns off the colliders
 * under battle_panel, turns on those of the drag area and the step target, hides the pointer UI,
 * and loops a finger from the step's path object to a numbered battle_panel child. The step ends
 * when "drag_battle_camera" is raised while a DragonCamra step is current. OnDestroy removes that
 * listener.
 */
using System;
using UnityEngine;

namespace Base
{
    public class GuideViewDragCameraPoint : GuideViewPoint2D
    {
        // 需要拖拽到的位置
        private int mTargetPos;
        private GameObject mTargetPosObj;
        private GameObject mTargetNode;
        protected GameObject mFingerObj;  // 手指
        public GuideViewDragCameraPoint(LSharpBehavior beh) : base(beh)
        {
            mFingerObj = mBeh.GetCtrl("drag_right_down_arrow");

        }

        /// <summary>
        /// "new" hides the base Create so the prefab is bound to this class name and this subclass
        /// is returned.
        /// </summary>
        public static new GuideViewDragCameraPoint Create()
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(RES_PATH);
            NGUIUtility.SetParent(obj, GuideView.Instance.GetGameObject());
            BaseBehavior.Create(obj, "Base.GuideViewDragCameraPoint");
            GuideViewDragCameraPoint ctrl = BaseBehavior.GetControllerObj<GuideViewDragCameraPoint>(obj);

            return ctrl;
        }


        public override void StartGuide(GuideStepData data)
        {
            base.StartGuide(data);
            GameObject panel = FindObjBJUtility.Find("battle_panel");
            var boxColliderArray = panel.GetComponentsInChildren<BoxCollider>();
            foreach (var v in boxColliderArray)
            {
                v.enabled = false;
            }
            EnableColliders(panel, false);
            var dragCameraSign = FindObjBJUtility.Find("battle_panel/GameObject");
            EnableColliders(dragCameraSign, true);
            // Added on every StartGuide and removed only in OnDestroy.
            EventNotificationCenter.GetInstance().AddListener("drag_battle_camera", DragCameraOver);
            // Clears the tap handler that base.StartGuide set, so tapping the focus does not
            // advance the step.
            UIEventListener.Get(mFocusCollider.gameObject).onClick = null;
            JsonValue startData = mStepData.startDataObject;
            mTargetPos = startData.Get("targetPos").GetInt();
            // The target is named by its number, so targetPos 3 looks up "battle_panel/3".
            mTargetPosObj = FindObjBJUtility.Find("battle_panel/" + mTargetPos);
            Debug.Log((mTargetPosObj == null) + " it is " + mTargetPos);

            GameObject startPosObj = FindObjBJUtility.Find(mStepData.path, false);

            mFingerObj.SetActive(true);
            TweenPosition outPosTween = new TweenPosition();
            TweenPosition posTween = BJUtility.AddComponentIfNull<TweenPosition>(mFingerObj);
            posTween.worldSpace = true;
            // The start point keeps the finger's own z, while the end point takes the target's
            // full world position.
            posTween.from = new Vector3(startPosObj.transform.position.x, startPosObj.transform.position.y, mFingerObj.transform.position.z);
            posTween.to = new Vector3(mTargetPosObj.transform.position.x, mTargetPosObj.transform.position.y, mTargetPosObj.transform.position.z);
            // Loops forever at 1.3 seconds per pass until DragCameraOver hides the finger.
            posTween.style = UITweener.Style.Loop;
            posTween.duration = 1.3f;
            posTween.PlayForward();
            // Hides the mask, focus, arrow container and full-screen collider, so the drag reaches
            // the battle view.
            mMaskBtn.SetActive(false);
            mFocus.SetActive(false);
            mFocusNoMask.SetActive(false);
            mContainer.SetActive(false);
            EnableColliders(mFocusCollider, false);
            mFullCollider.SetActive(false);
            EnableColliders(mTargetObj, true);
        }

        void EnableColliders(GameObject target, bool isEnable)
        {
            var targetArray = target.GetComponentsInChildren<BoxCollider>();
            foreach (var v in targetArray)
            {
                v.enabled = isEnable;
            }
        }

        /// <summary>
        /// Checks the current step's command, so this notification does nothing during other steps.
        /// </summary>
        void DragCameraOver()
        {
            if (GuideView.Instance != null && GuideView.Instance.GetGuideStepData() != null && GuideView.Instance.GetGuideStepData().cmd == GuideManager.GuideCmd.DragonCamra)
            {
                mFingerObj.SetActive(false);
                GuideView.Instance.OnPostClickStep();
            }
        }

        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("drag_battle_camera", DragCameraOver);
            UnityEngine.Object.Destroy(mTargetNode);
            mTargetNode = null;
        }
    }
}
