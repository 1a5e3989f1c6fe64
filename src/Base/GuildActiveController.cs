/*
 * Builds a small guild panel from the "GuildActivePanel" asset, fills its title, button and
 * description text from language keys, and wires its click handlers. The constructor looks up the
 * widgets by name, and Create then calls Init to set the texts. The story button opens the
 * territory panel and then closes this one. The exit button and the background both close the
 * panel through root_.End().
 */
using UnityEngine;

namespace Base
{
    public class GuildActiveController
    {
        public const string GUI_PATH = "GuildActivePanel";

        private LSharpBehavior mBehavior;
        private UIComponent root_;
        UILabel titleLabel;
        GameObject mExitBtn;
        GameObject mExitBg;
        BJLanguageTextPair storyTitleLabel;
        GameObject storyCheckBtn;
        UILabel storyCheckLabel;
        UILabel storyDescLabel;

        public GuildActiveController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            root_ = mBehavior.gameObject.GetComponent<UIComponent>();
            titleLabel = mBehavior.GetLabel("title_lab");
            mExitBtn = mBehavior.GetCtrl("exit_btn");
            mExitBg = mBehavior.GetCtrl("bg_exit");
            storyTitleLabel = mBehavior.GetTextPair("story_title_lab");
            // The key is assigned before Refresh so that the refresh shows this key's text rather
            // than whatever the widget held before.
            storyTitleLabel.key = "guild_function_4_text";
            storyTitleLabel.Refresh();
            storyCheckBtn = mBehavior.GetCtrl("story_check_btn");
            storyCheckLabel = mBehavior.GetLabel("story_check_lab");
            storyDescLabel = mBehavior.GetLabel("story_desc");

            UIEventListener.Get(storyCheckBtn).onClick = OnStoryCheck;
            UIEventListener.Get(mExitBtn).onClick = OnExit;
            UIEventListener.Get(mExitBg).onClick = OnExit;
        }

        public static GuildActiveController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            var ctr = BaseBehavior.GetControllerObj<GuildActiveController>(go);
            ctr.Init();
            return ctr;
        }

        void Init()
        {
            titleLabel.text = LanguageManager.GetInstance().GetText("guild_active_name");
            storyCheckLabel.text = LanguageManager.GetInstance().GetText("guild_view");
            storyDescLabel.text = LanguageManager.GetInstance().GetText("guild_shadow_story_active_desc");
        }


        private void OnStoryCheck(GameObject go)
        {
            // The territory panel is created first and this panel ends afterwards. OnExit ignores
            // its argument, so passing null is harmless.
            GuildTerritoryController.Create();
            OnExit(null);
        }

        private void OnExit(GameObject go)
        {
            root_.End();
        }
    }
}
