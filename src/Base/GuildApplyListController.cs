/*
 * Shows a scrollable list of guilds fetched from the server, and removes each entry once an apply
 * from its row succeeds. Show sends the GUILD_APPLY_LIST request, and OnGetApplyGuildList parses
 * the "societys" field into mGuildSimpleList. It then shows or hides the empty-list tip and calls
 * Refresh, which rebuilds the endless list. Each row is bound in OnInitItem with OnSuccessApply as
 * its callback, and that callback removes the entry and calls Refresh again. Init should run first
 * so the row template stays hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Base
{
	public class GuildApplyListController
	{
		protected LSharpBehavior mBehavior;

		protected GameObject mGameObject;

		protected List<GuildSimpleInfo> mGuildSimpleList = new List<GuildSimpleInfo>();

		protected UIEndlessList endlessList;

		protected GameObject preGuildItem;

		private ListIsNullTipControl TipC;
		
		public GuildApplyListController (LSharpBehavior behavior)
		{		
			mBehavior = behavior;
			
			mGameObject = mBehavior.GetCtrl("guild_applylist_obj");
			
			endlessList = mBehavior.GetCtrl("guild_applylist_endlesslist").GetComponent<UIEndlessList>();
			
			preGuildItem = mBehavior.GetCtrl("guild_item_go");
		}

		public void Init()
		{
			preGuildItem.SetActive(false);
		}

		public void Show()
		{
			BJDebug.Log("show apply list");

			SendGetApplyGuildListCommand();
		}
		
		protected void Refresh()
		{
			int count = mGuildSimpleList.Count;
			
			// The endless list is rebuilt for the current count and calls OnInitItem for each row
			// it fills, passing the index into mGuildSimpleList.
			endlessList.Init(this.OnInitItem, count, preGuildItem);
		}
		
		protected void OnInitItem(GameObject go, int realIndex)
		{
			// Init hides the row template, so each row is activated here before it is bound.
			go.SetActive(true);
			
			GuildSimpleInfo info = mGuildSimpleList[realIndex];
			
			GuildItemController itemController = BaseBehavior.GetControllerObj<GuildItemController>(go);
			
			itemController.Init(info, this.OnSuccessApply);

			itemController.SetIgnoreFull(true);
		}

		protected void SendGetApplyGuildListCommand()
		{
			GuildNetCommand command = new GuildNetCommand(mBehavior, (short)GuildNetCommand.MsgId.GUILD_APPLY_LIST,  this.OnGetApplyGuildList);		

			command.SendCommand();
		}
		
		protected void OnGetApplyGuildList(JsonValue json)
		{
			JsonValue societies = json.Get("societys");
			
			mGuildSimpleList = GuildManager.ParseGuildSimpleInfoList(societies);

			if(mGuildSimpleList.Count == 0)
			{
				// The tip is created on the first empty response and reused after that. Later
				// empty responses only reactivate it and show it again.
				if(TipC == null)
				{
					TipC = ListIsNullTipControl.Create(LanguageManager.GetInstance().GetText("no_apply_info_label"),mBehavior.gameObject,true);

					TipC.SetFontStyle(FontStyle.Normal);
				}
				else
				{
					TipC.mBehavior.gameObject.SetActive(true);

					TipC.ShowTip();
				}
			}
			else
			{
				if(TipC!= null)
					TipC.mBehavior.gameObject.SetActive(false);
			}

			this.Refresh();
		}
		
		protected void OnRemoveItem(GuildItemController itemController)
		{
			// The entry is removed by reference. Refresh then redraws the list with one fewer row.
			mGuildSimpleList.Remove(itemController.GetGuildSimpleInfo());
			
			Refresh();
		}
		
		protected void OnSuccessApply(GameObject obj)
		{
			if(obj != null)
			{
				GuildItemController itemController = BaseBehavior.GetControllerObj<GuildItemController>(obj);
			
				if(itemController != null)
				{
					this.OnRemoveItem(itemController);
				}
			}
		}
	}
}
