/*
 * Shows a checklist of guild members who can defend one city and sends the chosen set to the
 * server. Create builds the panel, gets its controller and records the city. The constructor sets
 * up the window, the confirm button and the scroll view, and registers a "NextFrame" event that
 * later fills the list. Toggle callbacks keep the checked count within the configured maximum. On
 * confirm, the current checks are compared with the starting ones, and a request goes out only if
 * something changed. On success the members are moved between cities, the shared member-to-city
 * map is updated, and the panel closes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Base
{
	public class GuildSetDefenceMemberListController
	{
		private const string GUI_PATH = "GuildSetDefenceMemberListPanel";
		
		private LSharpBehavior mBehavior;
		private UIComponent mRoot;
		
		private BaseStandWindowUiController mUiController;
		
		private GuildStandConfirmBtnController mConfirmController;
		
		private GuildStandScrollViewController mScrollView;
		
		private GameObject mPreItem;
		
		private GuildCityItemController mCityItem;
		
		private List<GuildSetDefMemberListItemController> mlDefMemberItem;
		
		/// <summary>
		/// Number of members checked now; Init seeds it and OnToggleValueChange updates it.
		/// </summary>
		private int mCurDefMemCount;
		
		/// <summary>
		/// OnSure fills these change lists and SetDefMember uses them once the server confirms.
		/// </summary>
		private List<GuildCityDefenceMemberInfo> mlFromCheckedToNone;
		private List<GuildCityDefenceMemberInfo> mlFromNoneToChecked;
		private List<GuildCityDefenceMemberInfo> mlStartChecked;

		/// <summary>
		/// Number of toggle callbacks to ignore, one for each item created in Init, so that changes
		/// made while building the list do not alter mCurDefMemCount, which Init counts itself.
		/// </summary>
		private int mValueChangeNum;
		
		public GuildSetDefenceMemberListController (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
			
			mUiController = new BaseStandWindowUiController(mBehavior, GuildLanguageString.GetInstance().guild_member_list_title
				, null);
			mUiController.actOnClose = OnClose;
			
			mConfirmController = new GuildStandConfirmBtnController(mBehavior, GuildLanguageString.GetInstance().guild_confirm
				, null, string.Empty);
			mConfirmController.actConfirmDown = OnSure;
			
			mScrollView = new GuildStandScrollViewController(mBehavior, string.Empty);
			
			mPreItem = mBehavior.GetCtrl("guild_setdefencememberlistitem_go");
			mPreItem.SetActive(false);
			
			// Init runs from this event and not from the constructor, so mCityItem, which Init
			// compares against, has already been set by Create.
			mRoot.AddEventListener("NextFrame", NextFrame
				, mBehavior.gameObject.GetInstanceID().ToString());
		}
		
		public static GuildSetDefenceMemberListController Create(GuildCityItemController cityItem)
		{
			GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			
			GuildSetDefenceMemberListController controller = 
				BaseBehavior.GetControllerObj<GuildSetDefenceMemberListController>(obj);
			
			controller.SetCurChoseCity(cityItem);
			
			return controller;
		}
		
		private void SetCurChoseCity(GuildCityItemController cityItem)
		{
			mCityItem = cityItem;
		}
		
		private void NextFrame(GameObject go)
		{			
			Init();
		}
		
		private void Init()
		{
			mlDefMemberItem = new List<GuildSetDefMemberListItemController>();
			mlFromCheckedToNone = new List<GuildCityDefenceMemberInfo>();
			mlFromNoneToChecked = new List<GuildCityDefenceMemberInfo>();
			mlStartChecked = new List<GuildCityDefenceMemberInfo>();
			
			List<GuildCityDefenceMemberInfo> defMembers = GuildManager.GetInstance().GetGuildCityDefMemOrderByFightCapacity();
			mValueChangeNum = defMembers.Count;
			if (null != defMembers)
			{
				for (int i = 0; i < defMembers.Count; i++) {
					GuildSetDefMemberListItemController itemController = 
						GuildSetDefMemberListItemController.Create(mScrollView.grid.gameObject, mPreItem, defMembers[i]);
					mlDefMemberItem.Add(itemController);
					itemController.actToggleValueChange = OnToggleValueChange;
					GuildCityItemController gpIdCity = null;
					// A member mapped to this city starts checked; members who are unmapped or
					// mapped to another city start unchecked.
					if(GuildManager.GetInstance().GetGuildMemberMappedCity().ContainsKey(defMembers[i].gpId))
                    {
                        gpIdCity = GuildManager.GetInstance().GetGuildMemberMappedCity()[defMembers[i].gpId];
                    }
                    if (null != gpIdCity && mCityItem.Equals(gpIdCity))
					{
						mCurDefMemCount++;
						itemController.toggleState = true;
						mlStartChecked.Add(defMembers[i]);
					}
				}
			}
			
			// Lays out the grid once all items have been added.
			mScrollView.Reposition();
		}
		
		private void OnToggleValueChange(bool value)
		{
			if (mValueChangeNum > 0)
			{
				mValueChangeNum--;
				return;
			}
			if (value)
			{
				mCurDefMemCount++;
				// If the new count passes the configured maximum, the toggle that fired is
				// unchecked again and the increment is undone.
				if (mCurDefMemCount > GuildManager.GetInstance().GetGuildConfig().guildFightCityMaxDefencePlayerNum)
				{
					UIToggle.current.Set(false);
					mCurDefMemCount--;
				}
			}
			else
			{
				mCurDefMemCount--;
			}
		}

		private void OnSure()
		{
			// Holds the gpIds of every checked member, so the full list is sent, not only the
			// changes.
			JsonValue arr = JsonValue.Array();
			foreach (var item in mlDefMemberItem)
			{
				if (item.toggleState)
				{
					arr.Add(item.guildCityDefMemInfo.gpId);
					// Comparing with the starting set sorts each member into newly checked or
					// newly unchecked; unchanged members go into neither list.
					if (!mlStartChecked.Contains(item.guildCityDefMemInfo))
					{
						mlFromNoneToChecked.Add(item.guildCityDefMemInfo);
					}
				}
				else
				{
					if (mlStartChecked.Contains(item.guildCityDefMemInfo))
					{
						mlFromCheckedToNone.Add(item.guildCityDefMemInfo);
					}
				}
			}
			
			SendSetDefMemberCommand(arr);
		}
		
		private void SendSetDefMemberCommand(JsonValue arrGpId)
		{
			// If nothing changed, the panel closes without sending a request.
			if (mlFromCheckedToNone.Count == 0
				&& mlFromNoneToChecked.Count == 0)
			{
				OnClose();
				return;
			}
			
			SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_GUILD_FIGHT_SET_DEFENCE_TEAM
				, SetDefMember, SetDefMemberFail);
			
			command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
			command.AddField("cityId", mCityItem.cityId);
			command.AddField("defends", arrGpId);
			
			SocketManager.GetInstance().Send(command);
		}
		
		private void SetDefMember(JsonValue jsonValue)
		{
			// A newly checked member who had no city is added to this one. One taken from another
			// city is moved out of it, with this city as the target, and that city is refreshed;
			// the map then points the member at this city.
			int jj = mlFromNoneToChecked.Count;
			for (int i = 0; i < jj; i++)
			{
				GuildCityItemController gpIdCity = null;
				if(GuildManager.GetInstance().GetGuildMemberMappedCity().ContainsKey(mlFromNoneToChecked[i].gpId))
                {
                    gpIdCity = GuildManager.GetInstance().GetGuildMemberMappedCity()[mlFromNoneToChecked[i].gpId];
                }
                if (null == gpIdCity)
				{
					mCityItem.MobilizeDefenceMember(mlFromNoneToChecked[i], true, null);
				}
				else
				{
					gpIdCity.MobilizeDefenceMember(mlFromNoneToChecked[i], false, mCityItem);
					gpIdCity.Refresh();
				}
				GuildManager.GetInstance().GetGuildMemberMappedCity()[mlFromNoneToChecked[i].gpId] = mCityItem;
				mCityItem.Refresh();
			}
			
			// Newly unchecked members are taken out of this city and dropped from the map.
			jj = mlFromCheckedToNone.Count;
			for (int i = 0; i < jj; i++)
			{
				mCityItem.MobilizeDefenceMember(mlFromCheckedToNone[i], false, null);
				GuildManager.GetInstance().GetGuildMemberMappedCity().Remove(mlFromCheckedToNone[i].gpId);
				mCityItem.Refresh();
			}
			
			OnClose();
		}
		
		private void SetDefMemberFail(JsonValue jsonValue)
		{
			// On failure the cities and the map are left as they were, and the change lists go
			// unused.
			GuildCommonFunc.CreateWeakTipFromKey(GuildLanguageString.GetInstance().guild_tip_set_fail);
			
			OnClose();
		}
		
		private void OnClose()
		{
			// Called by the window's close action and at the end of every confirm path.
			mRoot.End();
		}
	}
}
