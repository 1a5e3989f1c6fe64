/*
 * Shows the shadow island rules panel. Create instantiates it, the constructor binds the labels
 * and exit handlers, and Init fills the localized texts, the reward send time and one row for each
 * reward bracket from the reward config. Either the exit button or the background closes the
 * panel.
 */
using UnityEngine;

namespace Base
{
    //暗影岛规则
    public class ShadowIslandRuleController
    {
        private LSharpBehavior mBehavior;
        private const string PANEL_NAME = "ShadowIslandRulepanel";

        private const string SHADOWISLAND_REWARD_FILE_NAME = "GameConfigShadowIslandReward";

        /// <summary>
        /// Appended to the configured send time value, so a value of 22 is shown as 22:00.
        /// </summary>
        private const string END_TIME_FORMAT = ":00";

        private UILabel mRuleTitle;
        private UILabel mRuleExplainVal;
        private UILabel mRuleExplainTitle;
        private UILabel mRankAwardTitle;
        private UILabel mRankAwardEndTimeTitle;
        private UILabel mRankAwardEndTimeVal;

        private GameObject mRankInfoParent;//排行信息父节点
        private GameObject mRankInfoItem;//排行信息子节点


        private GameObject mExitBtn;//退出按钮
        private GameObject mExitBg;//退出背景

        public ShadowIslandRuleController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModol();
        }
        public static ShadowIslandRuleController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            ShadowIslandRuleController c = BaseBehavior.GetControllerObj<ShadowIslandRuleController>(go);
            c.Init();
            return c;
        }
        /// <summary>
        /// 初始化模型
        /// </summary>
        void InitModol()
        {
            mRuleTitle = mBehavior.GetLabel("rule_title_lab");
            mRuleExplainVal = mBehavior.GetLabel("ruleMessage_val_lab");
            mRuleExplainTitle = mBehavior.GetLabel("ruleMessage_lab");
            mRankAwardTitle = mBehavior.GetLabel("rankAwardTitle_lab");
            mRankAwardEndTimeTitle = mBehavior.GetLabel("rankAwardSendTime_lab");
            mRankAwardEndTimeVal = mBehavior.GetLabel("rankAwardSendTime_val_lab");

            mRankInfoParent = mBehavior.GetCtrl("rankAward_parent");
            mRankInfoItem = mBehavior.GetCtrl("rankAward_item");

            mExitBtn = mBehavior.GetCtrl("exit_btn");
            mExitBg = mBehavior.GetCtrl("exit_bg");

            UIEventListener.Get(mExitBtn).onClick = OnExit;
            UIEventListener.Get(mExitBg).onClick = OnExit;
        }
        void Init()
        {
            mRuleTitle.text = LanguageManager.GetInstance().GetText("shadow_rule_panel_title");
            mRuleExplainVal.text = LanguageManager.GetInstance().GetText("shadow_rule_explain_lab");
            mRuleExplainTitle.text = LanguageManager.GetInstance().GetText("shadow_rule_explain_title");
            mRankAwardTitle.text = LanguageManager.GetInstance().GetText("shadow_rule_award_title");
            mRankAwardEndTimeTitle.text = LanguageManager.GetInstance().GetText("shadow_rule_send_title");
            // The value is read from GlobalConfig each time the panel opens.
            mRankAwardEndTimeVal.text = GlobalConfig.GetInstance().GetGameValueByKey("shadowIslandRewardTime") + END_TIME_FORMAT;


            JsonValue jvdata = BJUtility.LoadJsonConfig(SHADOWISLAND_REWARD_FILE_NAME).Get("root");
            // A missing root leaves the list empty, but the template is still hidden.
            if (!jvdata.IsNull())
            {
                for (int i = 0; i < jvdata.GetLength(); i++)
                {
                    // Clones are made while the template is active, and the template is hidden
                    // after the loop so only the clones show.
                    ShadowIslandRuleItemController controller = ShadowIslandRuleItemController.Create(mRankInfoParent, mRankInfoItem, jvdata.Get(i));
                }
            }
            mRankInfoItem.SetActive(false);
        }
        private void OnExit(GameObject go)
        {
            // Ends the UI component on this panel's behaviour object.
            mBehavior.GetComponent<UIComponent>().End();
        }
    }
}
