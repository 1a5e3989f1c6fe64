/*
 * Loads the panel named by GUI_PATH and gets this controller from it; Init has an empty body, so
 * nothing else is set up here.
 */
using UnityEngine;
using Base;

namespace Base
{
    public class GrapplePlayerInfoController
    {
        const string GUI_PATH = "GrapplePlayerInfoPanel";

        LSharpBehavior mBehavior;
        public GrapplePlayerInfoController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }

        public static GrapplePlayerInfoController Create()
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GrapplePlayerInfoController controller = BaseBehavior.GetControllerObj<GrapplePlayerInfoController>(obj);
            controller.Init();
            return controller;
        }

        void Init()
        {

        }
    }
}
