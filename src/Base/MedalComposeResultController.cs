/*
 * Shows the ornament just made by composing. Create instantiates the result panel, and Init fills
 * its icon, name, description and button text from the ornament id, then plays a reward sound. The
 * controller keeps no state beyond its widget references.
 */
using UnityEngine;

namespace Base
{
    public class MedalComposeResultController
    {
        private const string GUI_PATH = "MedalComposeResultPanel";

        UILabel title;
        private LSharpBehavior mBehavior;

        private UISprite medalIcon;
        private UILabel medalName;
        private UILabel medalDesc;
        private UILabel closeBtnLabel;

        public MedalComposeResultController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            medalIcon = mBehavior.GetSprite("medal_icon");
            medalName = mBehavior.GetLabel("medal_name");
            medalDesc = mBehavior.GetLabel("medal_desc");
            closeBtnLabel = mBehavior.GetLabel("close_btn_label");
            title = mBehavior.GetLabel("b_e_title_congratulationsObtain_label");
        }

        /// <summary>
        /// MedalController passes the id of the currently selected medal config once the compose
        /// effects finish.
        /// </summary>
        public static MedalComposeResultController Create(int ornamentId)
        {
            GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            MedalComposeResultController controller = BaseBehavior.GetControllerObj<MedalComposeResultController>(gameObject);

            controller.Init(ornamentId);
            return controller;
        }
        /// <summary>
        /// The icon sprite is named by the ornament id as a string, and the name and description
        /// come from the knapsack text keys for the same id, so the id and the asset names must
        /// match.
        /// </summary>
        private void Init(int ornamentId)
        {
            NGUIUtility.SetSprite(ornamentId.ToString(), medalIcon.transform);

            medalName.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackName(ornamentId));
            medalDesc.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackDesc(ornamentId));
            closeBtnLabel.text = LanguageManager.GetInstance().GetText("arena_main_hint_label");
            title.text = LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_result_get.ToString());
            AudioManager.GetInstance().PlaySoundEffect("Audio/sound_effect/reward_show");
        }
    }
}
