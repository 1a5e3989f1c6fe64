/*
 * Shows a fixed, localized explanation of guild donations. The constructor binds the title and
 * body labels and routes clicks on both the exit button and the background to OnExit. Create then
 * fills the two labels with their localized texts, and OnExit ends the panel's UIComponent.
 */
using UnityEngine;

namespace Base
{
    public class GuildDonateExplainController
    {
        private const string PANEL_NAME = "GuildDonateExplainPanel";
        private LSharpBehavior mBehavior;
        private GameObject mExitBtn;
        private GameObject mExitBg;
        private UILabel mExplainTitle;
        private UILabel mExplainVal;
        public GuildDonateExplainController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModol();
        }

        public static GuildDonateExplainController Create()
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            GuildDonateExplainController p = BaseBehavior.GetControllerObj<GuildDonateExplainController>(obj);

            p.Init();
            return p;
        }

        private void InitModol()
        {
            mExplainTitle = mBehavior.GetLabel("guild_donate_explain_title");
            mExplainVal = mBehavior.GetLabel("guild_donate_explain_val");
            mExitBtn = mBehavior.GetCtrl("guild_donate_explain_exit_btn");
            mExitBg = mBehavior.GetCtrl("guild_donate_explain_exit_bg");
            // Clicking the background closes the panel in the same way as the button.
            UIEventListener.Get(mExitBtn).onClick = OnExit;
            UIEventListener.Get(mExitBg).onClick = OnExit;
        }

        private void Init()
        {
            // The texts are set in Create's Init call, after the constructor has bound the labels.
            mExplainTitle.text = LanguageManager.GetInstance().GetText("guild_donate_explain_title");
            mExplainVal.text = LanguageManager.GetInstance().GetText("guild_donate_explain_val");

        }

        
        private void OnExit(GameObject go)
        {
            mBehavior.GetComponent<UIComponent>().End();
        }
    }
}
