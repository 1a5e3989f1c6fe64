/*
 * Drives one selectable row in the defence member list. It shows the player's level, name and
 * fight capacity, the city the player is placed in, and a toggle whose changes go to
 * actToggleValueChange. Create clones the template under the parent, activates it and hands the
 * member info to Init. Init clears the toggle, subscribes to its change event and fills the
 * labels.
 */
using System;
using UnityEngine;

namespace Base
{
    public class GuildSetDefMemberListItemController
    {
        LSharpBehavior mBehavior;

        UISprite mPlayerIcon;
        UILabel mPlayerLvLabel;
        UILabel mPlayerNameLabel;
        UILabel mFightPowerLabel;
        UILabel mPosDesc;
        UIToggle mToggle;

        GuildCityDefenceMemberInfo mGuildCityDefMemInfo;
        public Action<bool> actToggleValueChange;

        public GuildSetDefMemberListItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mPlayerIcon = mBehavior.GetSprite("guild_itemplayer_sprite");
            mPlayerLvLabel = mBehavior.GetLabel("guild_playerlv_label");
            mPlayerNameLabel = mBehavior.GetLabel("guild_playername_label");
            mFightPowerLabel = mBehavior.GetLabel("guild_fightpower_label");
            mPosDesc = mBehavior.GetLabel("guild_posdesc_label");
            mToggle = mBehavior.GetCtrl("guild_itemtoggle_toggle").GetComponent<UIToggle>();
        }

        public static GuildSetDefMemberListItemController Create(GameObject parent, GameObject preItem, GuildCityDefenceMemberInfo cityDefMemInfo)
        {
            GameObject itemObj = NGUITools.AddChild(parent, preItem);
            itemObj.SetActive(true);
            GuildSetDefMemberListItemController c = BaseBehavior.GetControllerObj<GuildSetDefMemberListItemController>(itemObj);
            c.Init(cityDefMemInfo);
            return c;
        }

        private void Init(GuildCityDefenceMemberInfo cityDefMemInfo)
        {
            mGuildCityDefMemInfo = cityDefMemInfo;
            // The toggle is cleared before the change handler is added, so this reset is not
            // reported to actToggleValueChange.
            mToggle.value = false;
            mToggle.onChange.Add(new EventDelegate(OnToggleValueChange));
            RefreshMemberInfo();
        }

        private void RefreshMemberInfo()
        {
            // Level gets an Lv prefix, e.g. level 12 becomes Lv12.
            mPlayerLvLabel.text = "Lv" + mGuildCityDefMemInfo.level.ToString();
            mPlayerNameLabel.text = mGuildCityDefMemInfo.name;
            mFightPowerLabel.text = GuildCommonFunc.GetTextFromKeyArgs(GuildLanguageString.GetInstance().guild_title_fightcapacity, mGuildCityDefMemInfo.fightCapacity.ToString());
            GuildCityItemController guildCityItem = null;
            // Looks up the member's gpId in the manager's member-to-city map. A missing key or a
            // null entry hides the position label instead of showing located-at plus the city
            // name.
            if (GuildManager.GetInstance().GetGuildMemberMappedCity().ContainsKey(mGuildCityDefMemInfo.gpId))
            {
                guildCityItem = GuildManager.GetInstance().GetGuildMemberMappedCity()[mGuildCityDefMemInfo.gpId];
            }
            if (guildCityItem != null)
            {
                mPosDesc.text = GuildCommonFunc.GetLanguageString(GuildLanguageString.GetInstance().guild_title_locatedat) + " " + guildCityItem.cityName;
            } else
            {
                mPosDesc.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Reading returns the toggle's current value; writing goes through UIToggle.Set.
        /// </summary>
        public bool toggleState
        {
            get
            {
                return this.mToggle.value;
            }
            set
            {
                mToggle.Set(value);
            }
        }

        public GuildCityDefenceMemberInfo guildCityDefMemInfo
        {
            get
            {
                return this.mGuildCityDefMemInfo;
            }
        }

        /// <summary>
        /// Forwards the new toggle value; with no listener set, the change is ignored.
        /// </summary>
        private void OnToggleValueChange()
        {
            if (actToggleValueChange != null)
            {
                actToggleValueChange(mToggle.value);
            }
        }
    }
}
