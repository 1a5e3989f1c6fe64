/*
 * Shows one member row in a guild territory list. The row holds the level and name from a
 * GuildLordInfo, a lead or normal background, and a marker when the row is the current player.
 * Create instantiates the template, parents it and then calls Init.
 */
using System;
using UnityEngine;
namespace Base{
	public class GuildTerritoryMemberItem  {
		private LSharpBehavior mBehavior;
		private GameObject mySignObj;
		private UILabel levelLabel;
		private UILabel nameLabel;
		private GameObject normalBgSpr;
		private GameObject leadBgSpr;

		private GuildLordInfo lordInfo_;

		public GuildTerritoryMemberItem(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mySignObj = mBehavior.GetCtrl ("my_sign_icon");
			levelLabel = mBehavior.GetLabel ("level_lab");
			nameLabel = mBehavior.GetLabel ("name_lab");
			normalBgSpr = mBehavior.GetCtrl ("member_bg");
			leadBgSpr = mBehavior.GetCtrl ("lead_member_bg");
		}

		public static GuildTerritoryMemberItem Create(GameObject preObj,GameObject parent,GuildLordInfo lordInfo,bool isLead)
		{
			GameObject obj = GameObject.Instantiate (preObj);
			NGUIUtility.SetParent (obj, parent);
			GuildTerritoryMemberItem c = BaseBehavior.GetControllerObj<GuildTerritoryMemberItem> (obj);
			c.Init (lordInfo, isLead);
			return c;
		}

		private void Init(GuildLordInfo lordInfo,bool isLead)
		{
			lordInfo_ = lordInfo;

			// The localized text is a format string that receives the member's level.
			levelLabel.text = string.Format(LanguageManager.GetInstance().GetText("story_level_limit_text"),lordInfo.level_);
			nameLabel.text = lordInfo.name_;

			// Exactly one of the two backgrounds is active, chosen by isLead.
			if(isLead)
			{
				NGUITools.SetActive(normalBgSpr.gameObject,false);
				NGUITools.SetActive(leadBgSpr.gameObject,true);
			}
			else
			{
				NGUITools.SetActive(normalBgSpr.gameObject,true);
				NGUITools.SetActive(leadBgSpr.gameObject,false);
			}

			// The marker shows only when the member's gpid equals the local player's.
			if(lordInfo_.gpid_.Equals(PlayerInfo.GetInstance().GetGpId()))
			{
				NGUITools.SetActive(mySignObj,true);
			}
			else
			{
				NGUITools.SetActive(mySignObj,false);
			}

		}

	}

}
