/*
 * Fills one row of the level-up unlock list with fixed texts and the localized name of an unlocked
 * function.
 */
using UnityEngine;
using BattleUI;
namespace Base
{
    public class PlayerUpgradeItemController {
        private LSharpBehavior behavior_;
        private BJLanguageTextPair unlockText;
        private UILabel unlockName;
        private BJLanguageTextPair openText;
        public PlayerUpgradeItemController(LSharpBehavior behavior)
        {
            this.behavior_ = behavior;
            this.unlockText = behavior_.GetTextPair("unlock_new_function_text");
            this.unlockName = behavior_.GetLabel("unlock_function_name_label");
            this.openText = behavior_.GetTextPair("unlock_open_text");
        }

        /// <summary>
        /// text is a language key taken from the level config's unlock entries, and LanguageManager
        /// resolves it.
        /// </summary>
        public void Init(string text)
        {
            unlockText.Refresh();
            openText.Refresh();
            unlockName.text = LanguageManager.GetInstance().GetText(text);
        }
        
    }
}
