/*
 * Shows one warehouse item cell. Init binds the cell's controls and shows the owned count and an
 * icon for the item's type. A click creates an ItemShowWarehouse view for that type and wires its
 * obtain, use and sell callbacks to this controller. Use opens the eidolon experience dialog,
 * while obtain and sell only show brief tips.
 */
using UnityEngine;
namespace Base
{
	public class EachWarehouseItemBaseController
	{
		public GameObject go;
		public GameObject iconPraent;
		public UISprite iconMountChildWidget;
		public UILabel orderNumLabel;

		private KnapsackItem item_;
		private int type_;
		private LSharpBehavior behavior_;

		private ItemShowWarehouse mItemShowController;  

		public EachWarehouseItemBaseController (LSharpBehavior behavior)
		{
			behavior_=behavior;
		}

		public void InitModel(string keyPrefix)
		{
			iconPraent = behavior_.GetCtrl("wh_"+keyPrefix+"_item_iconPraent");
			iconMountChildWidget = behavior_.GetSprite("wh_"+keyPrefix+"_item_icon");
			orderNumLabel = behavior_.GetLabel("wh_"+keyPrefix+"_item_num_label");

		}
		public void Init(GameObject preGo, KnapsackItem item, string keyPrefix)
		{
			InitModel(keyPrefix);
			go = preGo;
			UIEventListener.Get(go).onClick = OnClickItem;
			item_ = item;
			type_ = item_.GetItemType();

			// The label shows the count KnapsackManager reports for the item's type, not a count
			// stored on this item.
			orderNumLabel.text = KnapsackManager.GetInstance().GetItemNum(type_).ToString();

			KnapsackIconView iconView = KnapsackManager.GetInstance().CreateIconBgView(type_, iconPraent,false,false);
			// Setting the icon's depth to the icon sprite's depth puts the icon at that sprite's
			// place in the draw order.
			iconView.SetDepth(iconMountChildWidget.depth);
		}

		private void OnClickItem(GameObject go)
		{
			mItemShowController = ItemShowWarehouse.Create(type_, false);
			mItemShowController.actObtainItem = OnObtainItem;
			mItemShowController.actUseItem = OnUseExpPotion;
			mItemShowController.actSell = OnSell;
		}

		private void OnUseExpPotion(int itemId)
		{
			EidolonUseExpController eideoController = EidolonUseExpController.Create (itemId);
			 // When the experience dialog closes, it refreshes the owned counts in the view opened
			 // by the last click.
			 eideoController.onClose = mItemShowController.RefreshOwnNums;
		}

		private void OnObtainItem(int itemId)
		{
			WeakTipController.Create("get way : "+ itemId, true);
		}

		private void OnSell(int itemId)
		{
			WeakTipController.Create("sell", true);
		}
	}
}
