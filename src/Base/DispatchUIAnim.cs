/*
 * Turns the view onto the selected unit while a dispatch panel is open, and restores it
 * afterwards. StartAnim records the unit's layer, moves the unit to the UnitSelect layer, hides
 * its reward info, attaches a dispatch camera under the main camera and hides the scene roles.
 * FinishAnim restores each of these, so it must follow StartAnim on the same instance.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace Base
{
    public class DispatchUIAnim
    {

        protected LSharpBehavior mBeh;
        protected GameObject mDispatchCameraObj;
        protected int layer;
        protected GameObject mUnitObj;
        protected UnitController mUnitCtrl;

        public DispatchUIAnim(LSharpBehavior beh)
        {
            mBeh = beh;
            
        }

        public void StartAnim()
        {
            mUnitCtrl = UnitViewManager.GetInstance().GetCurUnit();
            mUnitObj = mUnitCtrl.gameObject;
            
            // Saved so that FinishAnim can put the unit back on its own layer.
            layer = mUnitObj.layer;
            BJUtility.ChangeLayer(mUnitObj, "UnitSelect", true);
            ExcludeUnitPart();

            GameObject mainCamera = UnitViewManager.GetInstance().cameraMove.camTr.gameObject;
            GameObject dispatchCameraPrefab = AssetBundleLoad.Instance.LoadObject<GameObject>("DispatchCamera", ".prefab");
            // The dispatch camera is a child of the main camera and is destroyed in FinishAnim.
            mDispatchCameraObj = NGUITools.AddChild(mainCamera, dispatchCameraPrefab);

            string type = mUnitCtrl.GetUnitType();

            UnitViewManager.GetInstance().CameraLookUnit(type);
            UnitViewManager.GetInstance().GetSceneRolesNode().container.SetActive(false);
        }

        private void ExcludeUnitPart()
        {

            mUnitCtrl.GetUnitBox().RestUnitBox();
            mUnitCtrl.GetUnitBox().HideRewardInfo();
            
        }

        /// <summary>
        /// Reverses StartAnim, and relies on the unit fields that StartAnim set.
        /// </summary>
        public void FinishAnim()
        {
            BJUtility.ChangeLayer(mUnitObj, layer, true);
            ResumeUnitPart();
            Object.Destroy(mDispatchCameraObj);
            UnitViewManager.GetInstance().ResetCameraLookHaveAnim();

            GameObject mainCamera = UnitViewManager.GetInstance().cameraMove.camTr.gameObject;
            UnitViewManager.GetInstance().GetSceneRolesNode().container.SetActive(true);
            
        }

        public void ResumeUnitPart()
        {
            mUnitCtrl.GetUnitBox().ShowRewardInfo();
        }

    }
}
