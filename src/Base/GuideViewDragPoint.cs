/*
 * Drives a formation guide step that asks the player to drag a unit into a numbered slot. It turns
 * off the colliders under EmbattleUIPanel, turns on those of embattle_panel and the step target,
 * places a selection sign in the target slot, and loops a finger from the step's path object to
 * that sign. Two notifications report placements: on a match, each one hides the finger and
 * advances the guide, and "embattle_guide_change" also calls its success callback. On a mismatch,
 * "embattle_change" calls its failure callback. OnDestroy removes both listeners and destroys the
 * sign.
 */
using System;
using UnityEngine;

namespace Base
{
    public class GuideViewDragPoint : GuideViewPoint2D
    {
        // 需要拖拽到的位置
        private int mTargetPos;
        private GameObject mTargetPosObj;
        private GameObject mTargetNode;
        protected GameObject mFingerObj;  // 手指
        public GuideViewDragPoint(LSharpBehavior beh) : base(beh)
        {
            mFingerObj = mBeh.GetCtrl("drag_right_down_arrow");

        }

        public static new GuideViewDragPoint Create()
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(RES_PATH);
            NGUIUtility.SetParent(obj, GuideView.Instance.GetGameObject());
            BaseBehavior.Create(obj, "Base.GuideViewDragPoint");
            GuideViewDragPoint ctrl = BaseBehavior.GetControllerObj<GuideViewDragPoint>(obj);

            return ctrl;
        }


        public override void StartGuide(GuideStepData data)
        {
            base.StartGuide(data);

            GameObject panel = FindObjBJUtility.Find("EmbattleUIPanel");
            var boxColliderArray = panel.GetComponentsInChildren<BoxCollider>();
            foreach (var v in boxColliderArray)
            {
                v.enabled = false;
            }
            EnableColliders(panel, false);
            var embattlePanel = FindObjBJUtility.Find("EmbattleUIPanel/embattle_panel");
            EnableColliders(embattlePanel, true);
            // "embattle_change" supplies the chosen slot and a failure callback.
            // "embattle_guide_change" supplies the slot and a success callback.
            EventNotificationCenter.GetInstance().AddListener<int, SystemDelegate.IntDelegate>("embattle_change", OnEmbattleChange);
            EventNotificationCenter.GetInstance().AddListener<int, SystemDelegate.VoidDelegate>("embattle_guide_change", OnEmbattleChangeInGuide);

            // Clears the tap handler that base.StartGuide set, so only the drag can finish the
            // step.
            UIEventListener.Get(mFocusCollider.gameObject).onClick = null;
            JsonValue startData = mStepData.startDataObject;
            mTargetPos = startData.Get("targetPos").GetInt();
            // For example, targetPos 2 looks up "EmbattleUIPanel/embattle_panel/2".
            mTargetPosObj = FindObjBJUtility.Find("EmbattleUIPanel/embattle_panel/" + mTargetPos);
            Debug.Log((mTargetPosObj == null) + " it is " + mTargetPos);

            // The sign is instantiated and attached under the target slot. mTargetNode holds it so
            // that OnDestroy can destroy it.
            GameObject signPrefab = UnityEngine.Object.Instantiate(AssetBundleLoad.Instance.LoadObject<GameObject>("EmbattleSelectSign", ".prefab"));
            mTargetNode = BJUtility.BuildPrefabImpl(signPrefab, mTargetPosObj.transform);
            

            GameObject startPosObj = FindObjBJUtility.Find(mStepData.path, false);

            mFingerObj.SetActive(true);
            TweenPosition outPosTween = new TweenPosition();
            TweenPosition posTween = BJUtility.AddComponentIfNull<TweenPosition>(mFingerObj);
            posTween.worldSpace = true;
            posTween.from = new Vector3(startPosObj.transform.position.x, startPosObj.transform.position.y, mFingerObj.transform.position.z);
            // The finger's end point is the sign's x and y, with the finger's own z kept for
            // layering.
            posTween.to = new Vector3(mTargetNode.transform.position.x, mTargetNode.transform.position.y, mFingerObj.transform.position.z);
            posTween.style = UITweener.Style.Loop;
            posTween.duration = 1.3f;
            posTween.Play();
            // Hides the pointer UI and the full-screen collider so the drag reaches the formation
            // panel.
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
        /// The right slot advances the step. Any other slot is handed back through failDel with the
        /// chosen index.
        /// </summary>
        void OnEmbattleChange(int selectIndex, SystemDelegate.IntDelegate failDel)
        {
            if (mTargetPos == selectIndex)
            {
                mFingerObj.SetActive(false);
                GuideView.Instance.OnPostClickStep();
            }
            else
            {
                failDel(selectIndex);
            }
        }

        /// <summary>
        /// A wrong slot does nothing here. The success callback runs only after the guide has
        /// advanced.
        /// </summary>
        void OnEmbattleChangeInGuide(int selectIndex, SystemDelegate.VoidDelegate successDel)
        {
            if (mTargetPos == selectIndex)
            {
                mFingerObj.SetActive(false);
                GuideView.Instance.OnPostClickStep();
                successDel();
            }
        }

        /// <summary>
        /// Must be called to detach both listeners. Otherwise they stay registered with
        /// EventNotificationCenter.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int, SystemDelegate.IntDelegate>("embattle_change", OnEmbattleChange);
            EventNotificationCenter.GetInstance().RemoveListener<int, SystemDelegate.VoidDelegate>("embattle_guide_change", OnEmbattleChangeInGuide);
            UnityEngine.Object.Destroy(mTargetNode);
            mTargetNode = null;
        }
    }
}
