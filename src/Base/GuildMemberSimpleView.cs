/*
 * Shared icon, name and fight power view for guild rows. The two public overloads pull the same
 * three values from an applicant or a member and pass them to one protected setter.
 */
using UnityEngine;

namespace Base
{
    public class GuildMemberSimpleView
    {
        protected LSharpBehavior mBehavior;
        protected UISprite mIcon;
        protected UILabel mNameLab;
        protected UILabel mFightPowerLab;

        public GuildMemberSimpleView(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mIcon = mBehavior.GetSprite("guild_member_icon");
            mNameLab = mBehavior.GetLabel("guild_member_name_label");
            mFightPowerLab = mBehavior.GetLabel("guild_member_fight_label");
        }

        public void Refresh(GuildApplicantInfo info)
        {
            Refresh(info.GetIconId(), info.GetName(), info.GetFightPower());
        }

        public void Refresh(GuildMemberInfo info)
        {
            Refresh(info.GetIconId(), info.GetName(), info.GetFightPower());
        }

        protected void Refresh(int iconId, string name, int fightPower)
        {
            // The icon id is used directly as the sprite name, so id 12 shows the sprite "12" from
            // the current atlas.
            mIcon.spriteName = iconId.ToString();
            mNameLab.text = name;
            mFightPowerLab.text = fightPower.ToString();
        }
    }
}
