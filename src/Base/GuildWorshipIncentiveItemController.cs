/*
 * Draws one member row for the worship panel: icon, level, name and duty, plus a confirm button.
 * Refresh hides the button for the player themself, for members already used today and when the
 * panel hides all buttons. Otherwise it titles the button worship when the member's level is above
 * the hero's and encourage when it is not. Confirming passes the stored member to actOnClick.
 */
using System.Collections.Generic;
using SystemDelegate;
using UnityEngine;

namespace Base
{
    public class GuildWorshipIncentiveItemController
    {
        private LSharpBehavior mBehavior;

        private UISprite mPlayerIcon;
        private UILabel mPlayerLvLabel;
        private UILabel mPlayerNameLabel;
        private UILabel mJobLabel;

        private GuildStandConfirmBtnController confirmController;

        /// <summary>
        /// Set by the panel; receives this row's member when the button is confirmed.
        /// </summary>
        public System.Action<GuildMemberInfo> actOnClick;

        private GuildMemberInfo mGuildMemberInfo;

        public GuildWorshipIncentiveItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mPlayerIcon = mBehavior.GetSprite("guild_itemplayer_sprite");
            mPlayerLvLabel = mBehavior.GetLabel("guild_playerlv_label");
            mPlayerNameLabel = mBehavior.GetLabel("guild_playername_label");
            mJobLabel = mBehavior.GetLabel("guild_job_label");

            confirmController = new GuildStandConfirmBtnController(mBehavior, GuildLanguageString.GetInstance().guild_title_worship);
            confirmController.actConfirmDown = OnConfirm;
            Init();
        }



        public static GuildWorshipIncentiveItemController Create(GameObject parent, GameObject preItem)
        {
            GameObject go = NGUITools.AddChild(parent, preItem);
            go.SetActive(true);
            GuildWorshipIncentiveItemController cs = go.GetControllerObj<GuildWorshipIncentiveItemController>();
            return cs;
        }

        public void Start()
        {
        }

        private void Init()
        {
        }

        public void Refresh(GuildMemberInfo guildMemberInfo, List<string> lUsedMember, bool isHideAllBtn)
        {
            // A null member leaves the row as it was.
            if (guildMemberInfo == null)
            {
                return;
            }
            mPlayerIcon.spriteName = guildMemberInfo.GetIconId().ToString();
            mPlayerLvLabel.text = "Lv" + guildMemberInfo.GetLevel().ToString();
            mPlayerNameLabel.text = guildMemberInfo.GetName();
            mJobLabel.text = "(" + GuildCommonFunc.GetDutyStringFromDuty(guildMemberInfo.GetDuty()) + ")";

			// Any of these three cases hides the button and returns before mGuildMemberInfo is
			// stored.
			if (guildMemberInfo.GetId().Equals (PlayerInfo.GetInstance().GetGpId())
				|| lUsedMember.Contains(guildMemberInfo.GetId()) || isHideAllBtn)
			{
				confirmController.btnObj.SetActive (false);
				return;
			}

            // Despite its name this holds the player's hero level. For example, a member at 40
            // against a hero at 35 shows worship, and a member at 30 shows encourage.
            int memberLevel = HeroManager.GetInstance().GetHeroInfo().GetLevel();
            if (guildMemberInfo.GetLevel() > memberLevel)
            {
                confirmController.RefreshTitle(GuildLanguageString.GetInstance().guild_title_worship, true);
            }
            else
            {
                confirmController.RefreshTitle(GuildLanguageString.GetInstance().guild_title_incentive, true);
            }
            // Stored only when the button is shown, so OnConfirm reports the member the button was
            // set up for.
            mGuildMemberInfo = guildMemberInfo;
        }
            
        private void OnConfirm()
        {
            if (actOnClick != null)
            {
                actOnClick(mGuildMemberInfo);
            }
        }




    }
}
