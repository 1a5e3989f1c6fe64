/*
 * Shared base for pointer-style guide steps built on the "guide_view_point" prefab. The
 * constructor looks up the prefab's controls by name, hides the arrow container and switches to
 * the masked state. StartGuide picks one arrow object from the step's arrowPos and moves it into
 * the container without changing its position on screen. ChangeToMask and ChangeToNoMask swap
 * between the masked and unmasked focus, and turn UnitViewManager's 3D drag off or on to match.
 */
using UnityEngine;

namespace Base
{
    public class GuideViewPoint : GuideViewModel
    {
        protected const string RES_PATH = "guide_view_point";

        private bool mIsUIReady;
        private bool mIsReset;
        protected LSharpBehavior mBeh;
        protected GameObject mArrow;
        protected GameObject mFocus;
        protected GameObject mFocusNoMask;
        protected GameObject mFocusCollider;
        protected GameObject mMaskBtn;
        protected GameObject mMaskCollider;
        protected GameObject mNoUse;
        protected GameObject mContainer;
        protected GameObject mFullCollider;
        private Vector2 Sise = new Vector2(41, 41);
        /// <summary>
        /// Every control named here must exist in the prefab, because each one is used without a
        /// null check.
        /// </summary>
        public GuideViewPoint(LSharpBehavior beh)
        {
            mBeh = beh;
            mContainer = mBeh.GetCtrl("container");
            mFocus = mBeh.GetCtrl("focus");
            mFocusNoMask = mBeh.GetCtrl("focus_no_mask");
            mFocusCollider = mBeh.GetCtrl("focus_collider");
            mMaskBtn = mBeh.GetCtrl("mask_btn");
            mMaskCollider = mBeh.GetCtrl("mask_collider");
            mNoUse = mBeh.GetCtrl("no_use");
            mFullCollider = mBeh.GetCtrl("collider");
        

            // 先隐藏，如果有container,才展示
            mContainer.SetActive(false);
            ChangeToMask();

            // 设置层级1.6
            mBeh.transform.localPosition = new Vector3(0, 0, -1750);
            mNoUse.SetActive(false);
        }

        public override void StartGuide(GuideStepData data)
        {
            base.StartGuide(data);
            // The arrow name is built from arrowPos: up_arrow gives "up_arrow", right_down gives
            // "right_down_arrow", and any other value keeps plain "arrow".
            string arrowStr = "arrow";
            switch (mStepData.arrowPos)
            {
                case ArrowPos.down_arrow:
                    arrowStr = "down_" + arrowStr;
                    break;
                case ArrowPos.up_arrow:
                    arrowStr = "up_" + arrowStr;
                    break;
                case ArrowPos.left_up:
                    arrowStr = "left_up_" + arrowStr;
                    break;
                case ArrowPos.right_up:
                    arrowStr = "right_up_" + arrowStr;
                    break;
                case ArrowPos.left_down:
                    arrowStr = "left_down_" + arrowStr;
                    break;
                case ArrowPos.right_down:
                    arrowStr = "right_down_" + arrowStr;
                    break;

                default:
                    break;
            }
            BJDebug.Log("select " + arrowStr);
            mArrow = mBeh.GetCtrl(arrowStr);
            // Saves the world position before reparenting and restores it afterwards, so the arrow
            // stays where the prefab put it on screen.
            Vector3 pos = mArrow.transform.position;
            NGUIUtility.SetParent(mArrow, mContainer.gameObject);
            mArrow.transform.position = pos;
        }

        public override GameObject GetGameObject()
        {
            return mBeh.gameObject;
        }

        /// <summary>
        /// Masked state: 3D drag is off and the masked focus and mask button are shown.
        /// </summary>
        protected void ChangeToMask()
        {
            if (UnitViewManager.GetInstance()  != null)
            {
                UnitViewManager.GetInstance().Set3DDrag(false);
            }
            mMaskBtn.SetActive(true);
            mFocus.SetActive(true);
            mFocusNoMask.SetActive(false);
        }

        /// <summary>
        /// Unmasked state: 3D drag is back on and only the unmasked focus is shown.
        /// </summary>
        protected void ChangeToNoMask()
        {
            if (UnitViewManager.GetInstance() != null)
            {
                UnitViewManager.GetInstance().Set3DDrag(true);
            }
            mMaskBtn.SetActive(false);
            mFocus.SetActive(false);
            mFocusNoMask.SetActive(true);
        }


    }
}
