/*
 * Header for one item on the guild stand. The constructor finds the icon, name and count widgets
 * and refreshes at once. The name and count come from KnapsackManager, the icon from the sprite's
 * KnapsackIconView and the name color from WarehouseManager.
 */
using UnityEngine;

namespace Base {
    public class GuildStandItemHeadInfoController {
        private LSharpBehavior mBehavior;
        private UISprite mIconSprite;
        private UILabel mNameLabel;
        private UILabel mNumLabel;

        public GuildStandItemHeadInfoController(LSharpBehavior behavior, int itemId, string equipId = null) {
            mBehavior = behavior;
            mIconSprite = mBehavior.GetSprite("guild_standitemicon_sprite");
            mNameLabel = mBehavior.GetLabel("guild_standitemname_label");
            mNumLabel = mBehavior.GetLabel("guild_standitemnum_label");
            this.Refresh(itemId, equipId);
        }

        public void Refresh(int itemId, string equipId) {
            mNameLabel.text = KnapsackManager.GetInstance().GetItemName(itemId);
            this.SetIconAndColor(itemId, equipId);
            this.SetItemNum(KnapsackManager.GetInstance().GetItemNum(itemId));
        }

        public void SetIconAndColor(int itemId, string equipId) {
            mIconSprite.GetComponent<KnapsackIconView>().Refresh(itemId, true);
            WarehouseManager.GetInstance().RefreshItemNameLabColor(mNameLabel, itemId);
        }

        public void SetItemNum(int num) {
            // N0 adds group separators and no decimals, so 12345 becomes "12,345" in an English
            // culture.
            mNumLabel.text = string.Format("{0:N0}", num);
        }

        public void RefreshItemIconSize(int width, int height) {
            // Resizes through the same KnapsackIconView component that the refresh uses.
            mIconSprite.GetComponent<KnapsackIconView>().RefreshSize(width, height);
        }
    }
}
