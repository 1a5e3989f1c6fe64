/*
 * Sends the player to the right guild screen. The constructor calls Init, which releases the
 * current guild UI, registers CallSuccess as the update callback and asks GuildManager to load
 * guild info. If no load starts, the callback is cleared and CallSuccess runs at once; otherwise
 * it runs when the info arrives. CallSuccess opens the main guild panel when a guild is loaded, or
 * the guild list panel otherwise, then ends this panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class GuildJudgeController
    {
        private const string GUI_PATH = "GuildJudgePanel";

        LSharpBehavior mBehavior;
        UIComponent mRoot;

        public GuildJudgeController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            Init();
        }

        /// <summary>
        /// Does not call Init, because the constructor already has.
        /// </summary>
        public static GuildJudgeController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GuildJudgeController gpc = BaseBehavior.GetControllerObj<GuildJudgeController>(go);

            return gpc;
        }

        void Init()
        {
            // 进行释放工作
            GuildUIManager.GetInstance().Release();
            GuildManager.GetInstance().AddUpdateInfoFunc(CallSuccess, true);
            bool isLoadStarted = GuildManager.GetInstance().LoadGuidInfo();
            // When no load was started, the registered callback is replaced with null and
            // CallSuccess is called directly.
            if (isLoadStarted == false)
            {
                GuildManager.GetInstance().AddUpdateInfoFunc(null, true);
                CallSuccess();
            }
        }

        /// <summary>
        /// Performs the same steps as Init as an iterator, yielding once after them.
        /// </summary>
        protected IEnumerator NextInit()
        {
            GuildManager.GetInstance().AddUpdateInfoFunc(CallSuccess, true);
            bool isLoadStarted = GuildManager.GetInstance().LoadGuidInfo();
            if (isLoadStarted == false)
            {
                GuildManager.GetInstance().AddUpdateInfoFunc(null, true);
                CallSuccess();
            }
            yield return 0;
        }

        protected void CallSuccess()
        {
            // 数据更新完了, 如果已经有了就跳转到信息界面, 否则跳转到searchPanel
            if (GuildManager.GetInstance().HasLoadGuild())
            {
                GuildMainPanelController.Create();
            }
            else
            {
                GuildPanelController.Create();
            }
            mRoot.End();
        }
    }
}
