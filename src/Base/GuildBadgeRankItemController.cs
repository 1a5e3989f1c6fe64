/*
 * Fills one row of a guild badge ranking list. Create clones the template under the given parent,
 * activates the clone, fetches its controller, then runs Refresh, which writes rank, logo, name
 * and badge count into the four widgets the constructor looked up by name. Refresh can be called
 * again later to rewrite the same row from another rank entry.
 */
using UnityEngine;
using TalraTo;

namespace Base
{
    public class GuildBadgeRankItemController
    {
        private LSharpBehavior mBehavior;

        private UILabel mRankLabel;
        private UISprite mGuildIcon;
        private UILabel mName;
        private UILabel mBadgeNumLabel;

        public GuildBadgeRankItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRankLabel = mBehavior.GetLabel("guild_ranknum_label");
            mGuildIcon = mBehavior.GetSprite("guild_icon_sprite");
            mName = mBehavior.GetLabel("guild_name_label");
            mBadgeNumLabel = mBehavior.GetLabel("guild_badgenums_label");
        }

        public static GuildBadgeRankItemController Create(GameObject parent, GameObject preItem, GuildFightBadgeRankInfo badgeRankInfo)
        {
            GameObject objItem = NGUITools.AddChild(parent, preItem);
            objItem.SetActive(true);
            GuildBadgeRankItemController mItemController = BaseBehavior.GetControllerObj<GuildBadgeRankItemController>(objItem);

            mItemController.Init(badgeRankInfo);
            return mItemController;
        }

        private void Init(GuildFightBadgeRankInfo badgeRankInfo)
        {
            Refresh(badgeRankInfo);
        }

        public void Refresh(GuildFightBadgeRankInfo badgeRankInfo)
        {
            mRankLabel.text = badgeRankInfo.rank.ToString();
            // Logo ids map straight to sprite names, so logo id 5 shows the atlas sprite named
            // "5".
            mGuildIcon.spriteName = badgeRankInfo.guildLogoId.ToString();
            mName.text = badgeRankInfo.guildName;
            mBadgeNumLabel.text = badgeRankInfo.badgeNum.ToString();
        }

    }
}
