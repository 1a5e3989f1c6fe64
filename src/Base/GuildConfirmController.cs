/*
 * Runs a confirmation popup that shows a given message with confirm, cancel and exit buttons.
 * Creat loads the panel and sets the message, and the caller then supplies the action through
 * SetConfirmCallback. Cancel, exit, and confirm once it has run the action, all close the panel
 * the same way: after one frame the Animator's "Exit" trigger is fired, and 0.3 seconds later the
 * root UIComponent is ended.
 */
using UnityEngine;
using System.Collections;
using SystemDelegate;

namespace Base
{
    public class GuildConfirmController
    {
         public GuildConfirmController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mExitBtn = mBehavior.GetCtrl("exit");
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            anim = mBehavior.gameObject.GetComponent<Animator>();
            mCancelBtn = mBehavior.GetCtrl("cancel_btn");
            mConfirmBtn = mBehavior.GetCtrl("confirm_btn");
            mCancelBtnLab = mBehavior.GetTextPair("guild_cancel_btn_lab");
            mConfirmBtnLab = mBehavior.GetTextPair("guild_confirm_btn_lab");
            mConfirmTitleLab = mBehavior.GetTextPair("guild_confirm_top_title");
            // Each text pair is given its language key and refreshed so that its text updates.
            mCancelBtnLab.key = "p_r_bot_no_btn_label";
            mCancelBtnLab.Refresh();
            mConfirmBtnLab.key = "guild_confirm";
            mConfirmBtnLab.Refresh();
            mConfirmTitleLab.key = "guild_skill_confirm_title_label";
            mConfirmTitleLab.Refresh();
            mConfirmLab = mBehavior.GetLabel("guild_confirm_label");
            UIEventListener.Get(mCancelBtn).onClick = OnCance;
            UIEventListener.Get(mConfirmBtn).onClick = OnConfirm;
            UIEventListener.Get(mExitBtn).onClick = ExitPanel;
        }

        /// <summary>
        /// The message is set through Init, and the confirm action must be set afterwards with
        /// SetConfirmCallback.
        /// </summary>
        public static GuildConfirmController Creat(string str)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject("GuildConfirmPanel");
            GuildConfirmController controller = BaseBehavior.GetControllerObj<GuildConfirmController>(obj);
            controller.Init(str);
            return controller;
        }

        private void Init(string str) {
            mConfirmLab.text = str;
        }

        void OnCance(GameObject go)
        {
            ExitPanel();
        }

        public void SetConfirmCallback(VoidDelegate callback) {
            mConfirmCallback = callback;
        }

        void OnConfirm(GameObject go) {
            // With no callback set, the confirm button leaves the panel open; with one set, the
            // action runs before the close starts.
            if (mConfirmCallback != null) {
                mConfirmCallback();
                ExitPanel();
            }
        }

        void ExitPanel(GameObject go = null)
        {

            mBehavior.StartCoroutine(StartExitPanel());
        }

        /// <summary>
        /// Waits a frame, fires the Animator's "Exit" trigger, and ends the panel 0.3 seconds
        /// later, while the exit animation runs.
        /// </summary>
        IEnumerator StartExitPanel()       {
            yield return 0;
            anim.SetTrigger("Exit");
            yield return new WaitForSeconds(0.3f);
            mRoot.End();
        }


        private const string GUI_PATH = "GuildConfirmPanel";
        private BJLanguageTextPair mConfirmTitleLab;
        private UILabel mConfirmLab;
        private BJLanguageTextPair mConfirmBtnLab;
        private BJLanguageTextPair mCancelBtnLab;
        private GameObject mConfirmBtn;
        private GameObject mCancelBtn;
        private LSharpBehavior mBehavior;
        VoidDelegate mConfirmCallback;
        UIComponent mRoot;
        protected Animator anim;
        protected GameObject mExitBtn;
    }
}
