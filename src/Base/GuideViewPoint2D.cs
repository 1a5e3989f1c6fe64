/*
 * Points at a 2D UI element. Guide finds the target from the step path with its parameters
 * removed, opens an optional centered, masked dialog with the step text, and places the arrow
 * container on the target's center. It then shifts the dialog and the container by the step's
 * offsets and wires the focus collider to WeakStep. GuideViewDragPoint and
 * GuideViewDragCameraPoint reach Guide through base.StartGuide and then change this setup.
 */
using UnityEngine;

namespace Base
{
    public class GuideViewPoint2D : GuideViewPoint
    {
        protected GameObject mTargetObj;
        protected GuideViewModel mDialogViewModel;

        public GuideViewPoint2D(LSharpBehavior beh) : base(beh)
        {

        }

        /// <summary>
        /// Builds the shared prefab and binds it to this class. The caller then calls StartGuide.
        /// </summary>
        public static GuideViewPoint2D Create()
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(RES_PATH);
            NGUIUtility.SetParent(obj, GuideView.Instance.GetGameObject());
            BaseBehavior.Create(obj, "Base.GuideViewPoint2D");
            GuideViewPoint2D ctrl = BaseBehavior.GetControllerObj<GuideViewPoint2D>(obj);

            return ctrl;
        }

        public override void StartGuide(GuideStepData data)
        {
            base.StartGuide(data);
            Guide();
        }

        protected void Guide()
        {
            // GetPathWithoutParam is applied to the step path before the object is looked up.
            GameObject target = FindObjBJUtility.Find(BJUtility.GetPathWithoutParam(mGuideData.path));

            if (!string.IsNullOrEmpty(mGuideData.content))
            {
                mDialogViewModel = GuideViewDialog.Create(new DialogWrapper(DialogPos.center, mGuideData.content).SetIsMask(true));
                mDialogViewModel.StartGuide(mGuideData);
                // The dialog is registered with GuideView.AddToRemovedList only for steps that are
                // not skippable.
                if (!mStepData.isSkip)
                {
                    GuideView.Instance.AddToRemovedList(mDialogViewModel.GetGameObject());
                }
            }
            GuideTaskData taskData = mGuideData.GetGuideTaskData();
            float x = mGuideData.x;
            float y = mGuideData.y;
            float width = mGuideData.width;
            float height = mGuideData.height;
            // Drag movement is turned off before the target check, so it happens even when no
            // target is found.
            if (UnitViewManager.GetInstance() != null)
            {
                UnitViewManager.GetInstance().DisableDragMove();
            }
            mTargetObj = target;
            // A missing target returns before the container is shown and before a tap handler is
            // attached. A dialog created above stays open.
            if (mTargetObj == null)
            {
                return;
            }
            BJDebug.Log(mGuideData.path + " mTargetObj is " + mTargetObj.name);
            UIWidget product = mTargetObj.GetComponent<UIWidget>();
            mContainer.gameObject.SetActive(true);
            // A UIWidget is centered by its worldCenter, any other object by its transform
            // position. The z comes from the container's parent, so the container's depth stays
            // the same.
            if (product == null)
            {
                mContainer.transform.position = new Vector3(mTargetObj.transform.position.x, mTargetObj.transform.position.y, mContainer.transform.parent.position.z); ;
            }
            else
            {
                mContainer.transform.position = new Vector3(product.worldCenter.x, product.worldCenter.y, mContainer.transform.parent.position.z);
            }


            GuideView.Instance.SetArrowPos(mContainer.transform);
            if (mDialogViewModel != null)
            {
                GuideViewDialog model = (GuideViewDialog)mDialogViewModel;
                Transform dialog = model.GetDialog();
                // Screen anchor: the dialog goes to the screen center (converted to world space by
                // the 2D camera) plus (x, y). The container then moves by (width, height), which
                // act as offsets here, not as sizes.
                if (mGuideData.anchor == AnchorType.screen)
                {
                    Vector3 screenToWorldPoint = UIManager.GetInstance().camera2D.ScreenToWorldPoint(new Vector3((Screen.width / 2), (Screen.height / 2), 0f));
                    dialog.position = new Vector3(screenToWorldPoint.x + x, screenToWorldPoint.y + y, model.GetGameObject().transform.position.z);
                    mContainer.transform.position = new Vector3(mContainer.transform.position.x + width, mContainer.transform.position.y + height, model.GetGameObject().transform.position.z);
                }
                else if (mGuideData.anchor == AnchorType.arrow)
                {
                    // The dialog is offset from the container before the container itself moves,
                    // so this order sets where the dialog lands.
                    dialog.position = new Vector3(mContainer.transform.position.x + x, mContainer.transform.position.y + y, model.GetGameObject().transform.position.z);
                    mContainer.transform.position = new Vector3(mContainer.transform.position.x + width, mContainer.transform.position.y + height, model.GetGameObject().transform.position.z);
                    
                }
            }
            else
            {
                // Without a dialog, both anchors shift the container by (width, height) and keep
                // its z.
                if (mGuideData.anchor == AnchorType.screen)
                {
                    mContainer.transform.position = new Vector3(mContainer.transform.position.x + width, mContainer.transform.position.y + height, mContainer.transform.position.z);
                }
                else if (mGuideData.anchor == AnchorType.arrow)
                {
                    mContainer.transform.position = new Vector3(mContainer.transform.position.x + width, mContainer.transform.position.y + height, mContainer.transform.position.z);
                }
            }
            if (mGuideData.cmd == GuideManager.GuideCmd.G_Arrow_PonintNoclick)
            {
                // Enlarging the focus collider to 5000 by 5000 lets a tap almost anywhere finish a
                // no-click step.
                mFocusCollider.GetComponent<BoxCollider>().size = new Vector3(5000, 5000, 1);
            }
            UIEventListener.Get(mFocusCollider.gameObject).onClick = WeakStep;
        }

        /// <summary>
        /// No-click steps advance without passing a target. Other steps pass mTargetObj to
        /// GuideView.OnClickStep. Both play the button sound.
        /// </summary>
        protected virtual void WeakStep(GameObject obj)
        {
            if (mGuideData.cmd == GuideManager.GuideCmd.G_Arrow_PonintNoclick)
            {
                GuideView.Instance.OnClickStep();
            }
            else
            {
                GuideView.Instance.OnClickStep(mTargetObj);
            }
            AudioManager.GetInstance().PlaySoundEffect("Audio/sound_effect/button1");
        }

    }
}
