/*
 * Shows a popup with rule text. Create instantiates the "HeroStoryRulePanel" asset, gets its
 * controller, and puts the given text into the content label. The constructor wraps the panel in a
 * standard window with the rule-explain title and its close button hidden. The panel therefore
 * closes through a click on its root object, which ends the UIComponent.
 */
using System;
namespace Base
{
    public class HeroStoryRuleController
    {

        private const string GUI_PATH = "HeroStoryRulePanel";
        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private UILabel mContent;
        //标准弹出窗口的关闭按钮已经被删除了，但是外层没有整体替换成标准弹出窗口，只好在这里单独创建一个标准窗口用于替代原来的窗口
        BaseStandWindowUiController mUiController;
        public HeroStoryRuleController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mUiController = new BaseStandWindowUiController(mBehavior, HeroStoryLanguage.GetInstance().herostory_title_rule_explain, null);
            mUiController.SetCloseBtnState(false);
            mContent = mBehavior.GetLabel("herostory_content_label");
            // Any click that reaches the root object ends the panel.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClose;
        }

        static public HeroStoryRuleController Create(String strRule)
        {
            UnityEngine.GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            HeroStoryRuleController controller = BaseBehavior.GetControllerObj<HeroStoryRuleController>(go);
            controller.Init(strRule);
            return controller;
        }

        private void Init(String strRule)
        {
            mContent.text = strRule;
        }

        void OnClose(UnityEngine.GameObject go)
        {
            mRoot.End();
        }
    }
}
