/*
 * Shows the lock-demon rules dialog, whose only exit is the confirm button, which ends the panel.
 */
using UnityEngine;

namespace Base
{
    public class GuildLockDemonRuleController
    {
        private const string GUI_PATH = "GuildLocDemonRulePanel";

        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private BaseStandWindowUiController mUiController;
        GuildStandConfirmBtnController mConfirmController;

        public GuildLockDemonRuleController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            // The window title uses the guild rule text key; the standard close button is hidden
            // so the dialog is left through the confirm button.
            mUiController = new BaseStandWindowUiController(mBehavior, GuildLanguageString.GetInstance().guild_title_rule, null);
            mUiController.SetCloseBtnState(false);
            // The confirm button's press handler is OnClose, which ends this panel's UIComponent.
            mConfirmController = new GuildStandConfirmBtnController(mBehavior, "dialog_button_enter", null, string.Empty);
            mConfirmController.actConfirmDown = OnClose;
            Init();
        }

        /// <summary>
        /// Instantiates the rule panel prefab and returns the controller attached to it.
        /// </summary>
        public static GuildLockDemonRuleController Create()
        {
            GameObject parent = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            var component = BaseBehavior.GetControllerObj<GuildLockDemonRuleController>(parent);
            return (component);
        }

        public void Start()
        {
        }

        private void Init()
        { 
        }

        private void OnClose()
        {
            mRoot.End();
        }
    }
}
