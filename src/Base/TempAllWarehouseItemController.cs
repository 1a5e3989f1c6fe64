/*
 * Drives one cell of the temporary warehouse list, where a cell index covers temporary hero
 * equipment first and ordinary warehouse items after it. Init binds the click handler and reads
 * the cell's id, type and kind from WarehouseManager and the backup pack. A click opens an
 * ItemShowTempWarehouse popup whose put and sell callbacks send SINGLE_TEMP_TO_NORMAL or
 * SELL_TEMP_ITEM. Each success handler applies the reply's currency, removes the equipment entry
 * when there is one, closes the popup and broadcasts refresh_temp_item so the list reloads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Base
{
	public class TempAllWarehouseItemController
	{
		public GameObject 				iconPraent;
		public GameObject               orderNumLabelObj;
		public GameObject               starObj;
		public UISprite  				iconMountChildWidget;
		public UILabel                  orderNumLabel;
		
		private UILabel                 starParent;

		private ItemShowTempWarehouse 	item_;

		private string					id_;
		private int                     type_;
		private int                     orderNum_;
		/// <summary>
		/// 1 marks temporary hero equipment, identified by id_; 0 marks a stacked item identified
		/// only by type_. The value is sent to the server as isHeroEquipment.
		/// </summary>
		private int                     isHeroEquipment_;
		private bool                    isShowInfo_;
		
		private LSharpBehavior 			behavior_;
		/// <summary>
		/// Set just before each request is sent, so the success handler removes the same equipment
		/// entry that the request named.
		/// </summary>
		private HeroEquipmentInfo 		tempEquipInfo_;
		
		public TempAllWarehouseItemController(LSharpBehavior behavior)
		{
			behavior_ = behavior;	
			InitModel();
		}
		
		public void InitModel()
		{
			iconPraent = behavior_.GetCtrl("wh_temp_item_iconPraent");
			orderNumLabelObj = behavior_.GetCtrl("wh_temp_item_num");
			starObj = behavior_.GetCtrl("wh_temp_item_star");


			starParent = behavior_.GetLabel("wh_temp_item_star_parent");
			iconMountChildWidget = behavior_.GetSprite("wh_temp_item_icon");
			orderNumLabel = behavior_.GetLabel("wh_temp_item_num_label");

		}
		
		public void Init(GameObject preGo, int orderNum, bool isShowInfo)
		{
			UIEventListener.Get(preGo).onClick = OnClickItem;
			orderNum_ = orderNum;
			isShowInfo_ = isShowInfo;
			KnapsackDataContainer backPack = KnapsackManager.GetInstance().GetBackupPack();
			List<KnapsackItem> warehouse = backPack.GetWarehouseItems();
			List<HeroEquipmentInfo> tempEquipmentList = WarehouseManager.GetInstance().GetTempEquipmentList();
			if(isShowInfo_)
			{
				// Indices past the equipment list fall into the warehouse items: with 3 temp
				// equipments, orderNum 5 reads warehouse[2].
				if(orderNum_ >= tempEquipmentList.Count)
				{
					orderNumLabelObj.SetActive(true);
					starObj.SetActive(false);
					id_ = string.Empty;
					type_ = warehouse[orderNum_ - tempEquipmentList.Count].GetItemType();
					isHeroEquipment_ = 0;
					orderNumLabel.text = KnapsackManager.GetInstance().GetItemNum(type_).ToString();
				}
				else
				{
					orderNumLabelObj.SetActive(false);
					id_ = tempEquipmentList[orderNum_].GetId();
					type_ = tempEquipmentList[orderNum_].GetEquipmentId();
					isHeroEquipment_ = 1;
					starObj.SetActive(true);
					// The star count comes from the equipment type's hero data, not from the
					// temporary entry itself.
					int star = HeroManager.GetInstance().GetEquipmentByType(type_).GetStar();	
					starParent.text = BJUtility.CreateQualityStarMini(star);
				}
				KnapsackIconView knapsackIconView = KnapsackManager.GetInstance().CreateIconBgView(type_, iconPraent, false, false);
				knapsackIconView.SetDepth(iconMountChildWidget.depth);
			}
			else
			{
				// Cells without info only hide the count label, and OnClickItem then ignores their
				// clicks.
				orderNumLabelObj.SetActive(false);
			}
		}
		
		
		public  void OnClickItem(GameObject go)
		{
			if(isShowInfo_)
			{
				// item_ is set only here and is closed in RefreshTempWarehouse, so both success
				// handlers rely on this popup having been opened first.
				item_ = ItemShowTempWarehouse.Create(type_, id_);
				item_.actPutInBag = OnPut;	
				item_.actSell     = OnSell;	
			}
		}
		
		private void OnPut (int itemId)
		{
			OnClickPutBtn();
		}
		
		private void OnSell (int itemId)
		{
			OnClickSellBtn();
		}

		public void OnClickSellBtn()
		{
			SocketNetCommand socketNetCommand = new SocketNetCommand(NetProtocol.SELL_TEMP_ITEM, SellTempItemSucceed);
			socketNetCommand.AddField("isHeroEquipment",isHeroEquipment_);
			if(isHeroEquipment_ == 1)
			{
				List<HeroEquipmentInfo> tempEquipmentList = WarehouseManager.GetInstance().GetTempEquipmentList();
				tempEquipInfo_ = tempEquipmentList[orderNum_];
				socketNetCommand.AddField("id",tempEquipInfo_.GetId());
			}
			else
			{
				// Items are sold or moved as a whole stack: the current count for this type is
				// sent as itemNum.
				int itemNum = KnapsackManager.GetInstance().GetItemNum(type_);
				socketNetCommand.AddField("itemId",type_);
				socketNetCommand.AddField("itemNum",itemNum);
			}
			SocketManager.GetInstance().Send(socketNetCommand);
		}
		
		public void SellTempItemSucceed(JsonValue json)
		{
			RewardManager.GetInstance().ProcessCurrency(json,true,false);
			if(isHeroEquipment_ == 1)
			{
				HeroManager.GetInstance().RemoveTempEquipmentData(tempEquipInfo_);
			}
			RefreshTempWarehouse();
		}
		
		public void OnClickPutBtn()
		{
			// Capacity is checked before sending. Equipment is checked against the hero equipment
			// limit and items against the pack from GetPack. When either is full, only a tip is
			// shown and no request goes out.
			if(isHeroEquipment_ == 1)
			{
				if(HeroManager.GetInstance().JudgeEquipmentIsFull())
				{
					WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("item_already_full_equip")),true);
				}
				else
				{
					SingleTempToNormal();	
				}
			}
			else
			{
				KnapsackDataContainer backPack = KnapsackManager.GetInstance().GetPack();
				if(backPack.IsWarehouseFull())
				{
					WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("item_already_full")),true);
				}
				else
				{
					SingleTempToNormal();	
				}
			}		
		}
		
		public void SingleTempToNormal()
		{
			SocketNetCommand socketNetCommand = new SocketNetCommand(NetProtocol.SINGLE_TEMP_TO_NORMAL, SingleTempToNormalSucceed);
			socketNetCommand.AddField("isHeroEquipment",isHeroEquipment_);
			if(isHeroEquipment_ == 1)
			{
				List<HeroEquipmentInfo> tempEquipmentList = WarehouseManager.GetInstance().GetTempEquipmentList();
				tempEquipInfo_ = tempEquipmentList[orderNum_];
				socketNetCommand.AddField("id",tempEquipInfo_.GetId());
			}
			else
			{
				int itemNum = KnapsackManager.GetInstance().GetItemNum(type_);
				socketNetCommand.AddField("itemId",type_);
				socketNetCommand.AddField("itemNum",itemNum);
			}
			SocketManager.GetInstance().Send(socketNetCommand);
		}
		
		public void SingleTempToNormalSucceed(JsonValue json)
		{
			RewardManager.GetInstance().ProcessCurrency(json,true,false);
			if(isHeroEquipment_ == 1)
			{
				HeroManager.GetInstance().RemoveTempEquipmentData(tempEquipInfo_);
			}
			RefreshTempWarehouse();
		}
		
		private void RefreshTempWarehouse()
		{
			// Closes the popup first, then tells listeners such as
			// TempWarehouseController.AnewLoad to rebuild the list.
			item_.OnClose(null);
			EventNotificationCenter.GetInstance().Broadcast("refresh_temp_item");
		}
	}
}
