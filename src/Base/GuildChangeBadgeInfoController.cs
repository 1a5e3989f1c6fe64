/*
 * Shows a guild badge picker panel. The constructor caches the widgets and wires the confirm
 * button, but the grid is filled only when the root UIComponent raises its "NextFrame" event. Each
 * badge item reports clicks back through OnClickItem. OnIconClick keeps at most one item checked
 * by tracking it in curCheckIconItem. Confirm only ends the root component.
 */
using System.Collections.Generic;
using UnityEngine;
using Base;
namespace Base{
	public class GuildChangeBadgeInfoController{
		protected LSharpBehavior mBehavior;
		protected const string GUI_PATH = "GuildChangeBadgePanel";
		protected UIComponent mRoot;

		protected BJLanguageTextPair guildTitleLabel;
		protected BJLanguageTextPair confirmLabel;
		protected GameObject iconPreItem;
		protected UIGrid container;

		/// <summary>
		/// Holds the single checked item. OnIconClick unchecks it before replacing it, so only one
		/// item shows as checked at a time.
		/// </summary>
		protected GuildIconItemController curCheckIconItem = null;
		protected GameObject mConfirmBtn;

		protected int curCheckIconId = 1;

		/// <summary>
		/// 构造函数
		/// </summary>
		public GuildChangeBadgeInfoController(LSharpBehavior behavior)
		{	
			mBehavior = behavior;
			mRoot = mBehavior.gameObject.GetComponent<UIComponent> ();
			// The listener key is this GameObject's instance id, so each panel instance registers
			// on its own. ShowBadge runs from this event rather than from the constructor.
			mRoot.AddEventListener("NextFrame",NextFrame,mBehavior.gameObject.GetInstanceID().ToString());
			Init ();
		}

		public static GuildChangeBadgeInfoController Create()
		{
			GameObject controllerObj = AssetBundleLoad.Instance.CreateGameObject (GUI_PATH);
			GuildChangeBadgeInfoController c = BaseBehavior.GetControllerObj<GuildChangeBadgeInfoController> (controllerObj);
			return c;
		}
			
		private void NextFrame(GameObject go)
		{
			ShowBadge ();
		}

		private void Init()
		{
			guildTitleLabel = mBehavior.GetTextPair ("guild_change_badge");
			confirmLabel = mBehavior.GetTextPair ("guild_confirm");
			iconPreItem = mBehavior.GetCtrl("guild_iconitem_go");
			// The item is a template that Create clones for each badge, so the template itself
			// stays hidden.
			iconPreItem.SetActive (false);
			container = mBehavior.GetCtrl ("guild_icongrid_grid").GetComponent<UIGrid> ();
			mConfirmBtn = mBehavior.GetCtrl ("guild_confirm_btn");
			UIEventListener.Get(mConfirmBtn).onClick = OnConfirm;
			guildTitleLabel.Refresh ();
			confirmLabel.Refresh ();
		}
	
	private void ShowBadge()
	{

		int badgeCount = 100;
		List<int> badgeList = new List<int> ();
		for (int i = 0; i < badgeCount;i++) {
			badgeList.Add (810110);
		}

		for (int k = 0; k < badgeList.Count; k++) {
			GuildIconItemController item = GuildIconItemController.Create (container.gameObject, iconPreItem,badgeList[k]);	
			item.SetClickCallBack (OnClickItem);
			// An item starts checked only if its id equals curCheckIconId, and that item then
			// becomes the tracked selection.
			if (badgeList[k] == curCheckIconId) {
				item.SetCheck (true);
				curCheckIconItem = item;
			} else {
				item.SetCheck(false);
			}
		}

		container.Reposition ();
	}

	protected void OnClickItem(GameObject obj)
	{
		if (obj != null) {
			GuildIconItemController iconItem = BaseBehavior.GetControllerObj<GuildIconItemController> (obj);
			if (iconItem != null) {
					OnIconClick (iconItem);
			}
		}
	}

	protected void OnIconClick(GuildIconItemController iconItemContoller)
	{
		if (curCheckIconItem != null) {
			curCheckIconItem.SetCheck (false);
				}
		curCheckIconItem = iconItemContoller;
		curCheckIconItem.SetCheck (true);

		}

		public void OnConfirm(GameObject go)
		{	
			mRoot.End ();
		}
}
}
