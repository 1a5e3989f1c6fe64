/*
 * Creates the broken-screen overlay. Create instantiates the named prefab through AssetBundleLoad,
 * parents it under the UI anchor, fetches the controller bound to it and calls Init. Init caches
 * the UIComponent found on the behaviour.
 */
using UnityEngine;
using Base;
namespace BattleUI
{
    public class BattleBrokenScreenPanelController
    {
        protected const string BATTLEEND_PATH = "battle_brokenscreen_panel";
        protected LSharpBehavior mBehaviour;

        protected UIComponent mRoot;

        public BattleBrokenScreenPanelController(LSharpBehavior behavior)
        {
            mBehaviour = behavior;
        }

        public static BattleBrokenScreenPanelController Create(string prefab)
        {
            GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(prefab);
            NGUIUtility.SetParent(panelObj, UIManager.GetInstance().GetUIAnchor());
            var controller = BaseBehavior.GetControllerObj<BattleBrokenScreenPanelController>(panelObj);
            controller.Init(panelObj);

          
            return controller;
        }

        protected void Init(GameObject obj)
        {
            // mRoot is null when the behaviour has no UIComponent.
            mRoot = mBehaviour.GetComponent<UIComponent>();
        }
    }
}
