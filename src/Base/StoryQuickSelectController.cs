/*
 * Runs a small panel that offers a sweep of one or of several runs for a story. Create
 * instantiates the prefab, stores the StoryUIInfoController that will carry out the sweep and
 * calls Init with the remaining count. Each sweep button calls StartQuickBattle on that controller
 * with the run count and then ends the panel.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// 快速挑战控制器
    /// </summary>
    public class StoryQuickSelectController
    {
        public  const string DEFAULT_PREFAB_NAME = "storyQuickSelectPanel";

        private GameObject exitBtn;                    //退出按钮
        private GameObject sweepFiveBtn;                //进行挑战按钮
        private GameObject sweepOneBtn;                 //进行挑战按钮

        private BJLanguageTextPair titleText;          //按钮文本
        private BJLanguageTextPair fiveText;          //按钮文本
        private BJLanguageTextPair oneText;          //按钮文本
        
        protected LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private StoryUIInfoController infoControl_;
        /// <summary>
        /// The remaining count from the caller, where -1 is replaced by 5.
        /// </summary>
        private int mAvailableCount;
        /// <summary>
        /// The number of runs the next sweep will use; it starts equal to mAvailableCount.
        /// </summary>
        private int mCount;
        private StoryUIConfig mConfig;
        public StoryQuickSelectController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.GetComponent<UIComponent>();
            exitBtn = mBehavior.GetCtrl("story_quick_exit_btn");
            sweepFiveBtn = mBehavior.GetCtrl("quick_battle_five_timce_btn");
            sweepOneBtn = mBehavior.GetCtrl("quick_battle_one_timce_btn");

            titleText = mBehavior.GetTextPair("quick_battle_title_label");
            fiveText = mBehavior.GetTextPair("storyUI_sweeping5_btn_label");
            oneText = mBehavior.GetTextPair("storyUI_sweeping_btn_label");
            UIEventListener.Get(exitBtn).onClick = this.ExitPanel;
            UIEventListener.Get(sweepFiveBtn).onClick = this.OnQuickFive;
            UIEventListener.Get(sweepOneBtn).onClick = this.OnQuickOne;
        }

        public static StoryQuickSelectController Create(StoryUIInfoController infoControl, int remainCount, StoryUIConfig config)
        {
            GameObject gObject = AssetBundleLoad.Instance.CreateGameObject(DEFAULT_PREFAB_NAME);
            StoryQuickSelectController controller = BaseBehavior.GetControllerObj<StoryQuickSelectController>(gObject);
            // The info controller has to be set before Init, because both sweep handlers call it
            // and fail if it is missing.
            controller.infoControl_ = infoControl;
            controller.Init(remainCount, config);
            return controller;
        }
        private void Init(int remainCount, StoryUIConfig config)
        {
            mAvailableCount = remainCount;
            mConfig = config;
            titleText.Refresh();
            oneText.Refresh();
            // A remaining count of -1 is treated as 5. Any other value is used as given, so a
            // count of 3 makes the label show 3 and a multi-run sweep do 3 runs.
            if(mAvailableCount == -1)
            {
                mAvailableCount = 5;
            }
            fiveText.Refresh(mAvailableCount.ToString());
            mCount = mAvailableCount;
        }
        /// <summary>
        /// 5次扫荡, 此处是当次数不够扫荡的时候, 应该按照实际次数扫荡
        /// </summary>
        /// <param name="go"></param>
        private void OnQuickFive(GameObject go)
        {
            // Sweeps with the actual remaining count rather than a fixed 5.
            infoControl_.StartQuickBattle(mCount, true);
            ExitPanel(null);
        }
        /// <summary>
        /// 1次扫荡
        /// </summary>
        /// <param name="go"></param>
        private void OnQuickOne(GameObject go)
        {
            // mCount is overwritten with 1 here, but the panel closes right after, so it is not
            // used again.
            mCount = 1;
            infoControl_.StartQuickBattle(mCount, true);
            ExitPanel(null);
        }
        /// <summary>
        /// 退出本panel
        /// </summary>
        /// <param name="go"></param>
        private void ExitPanel(GameObject go)
        {
            mRoot.End();
        }
    }
}
