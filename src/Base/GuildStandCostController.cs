/*
 * Drives a cost row made of a currency icon, an amount label and a title label inside a table, all
 * fetched by fixed control names in the constructor. Refresh redraws the title, icon and amount
 * and then repositions the table.
 */
using UnityEngine;

namespace Base {
    public class GuildStandCostController {
        private LSharpBehavior mBehavior;
        private UISprite mIconSprite;
        private UILabel mNumLabel;
        private UILabel mCostTitleLabel;
        private UITable mCostTable;

        public GuildStandCostController(LSharpBehavior behavior, int currencyType, int num) {
            mBehavior = behavior;
            mIconSprite = mBehavior.GetSprite("guild_standcosticon_sprite");
            mNumLabel = mBehavior.GetLabel("guild_standcostnum_label");
            mCostTitleLabel = mBehavior.GetLabel("guild_standcosttitle_label");
            mCostTable = mBehavior.GetTabel("guild_standcost_table");
            this.Refresh(currencyType, num);
        }

        public void Refresh(int currencyType, int num) {
            // Refresh always resets the title to the cost text, so a custom title set through
            // RefreshTitle must be applied again after each Refresh.
            this.RefreshTitle(GuildLanguageString.GetInstance().guild_title_cost);
            mIconSprite.GetComponent<KnapsackIconView>().Refresh(currencyType, false);
            // N0 adds group separators and no decimals, so 12345 shows as "12,345" under a culture
            // that uses commas.
            mNumLabel.text = string.Format("{0:N0}", num);
            // Lays the table's children out again after the icon and amount have changed.
            mCostTable.Reposition();
        }

        public void ShowCostTitle(bool isShow) {
            mCostTitleLabel.gameObject.SetActive(isShow);
        }

        public void RefreshTitle(string titleKey) {
            mCostTitleLabel.text = GuildCommonFunc.GetLanguageString(titleKey);
        }

        public void Show(bool isShow = true) {
            mCostTable.gameObject.SetActive(isShow);
        }

        public void Reposition() {
            mCostTable.Reposition();
        }
    }
}
