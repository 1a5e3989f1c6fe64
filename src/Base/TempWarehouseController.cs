/*
 * Runs the temporary warehouse panel, with localized texts, a countdown label, the list of held
 * items and buttons to sell all, put all into normal storage or close. InitStart finds the
 * controls, binds the buttons, subscribes AnewLoad to refresh_temp_item and calls Init. Init
 * refreshes the texts, starts the countdown coroutine and loads the list. Item cells broadcast
 * refresh_temp_item after each single-item action, and AnewLoad then closes the panel when both
 * temporary stores are empty. The whole-store requests ALL_TEMP_ITEM_SELL and ALL_TEMP_TO_NORMAL
 * carry no fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Base
{
	public class TempWarehouseController
	{
		public GameObject 				allSellBtn;
		public GameObject               allPutBtn;
		public GameObject				allContentObj;
		public GameObject               closeBtnObj;
		
		public BJLanguageTextPair       tempWarehouseText;
		public BJLanguageTextPair       explain1Text;
		public BJLanguageTextPair       explain2Text;
		public BJLanguageTextPair       allSellBtnLabelText;
		public BJLanguageTextPair       allPutBtnLabelText;
		
		public UILabel                  timeLabel;
		
		/// <summary>
		/// Formats the remaining seconds as the hours, minutes and seconds of a day.
		/// </summary>
		private const string DATEFORMATE = "HH:mm:ss";
		private long tempTime_;
		private float time_;
		
		private UIComponent root_;
		private LSharpBehavior behavior_;
		
		public TempWarehouseController(LSharpBehavior behavior)
		{
			behavior_ = behavior;
			InitStart();
		} 
		
		public void InitStart()
		{
			root_ = behavior_.gameObject.GetComponent<UIComponent>();
			allSellBtn = behavior_.GetCtrl("tw_all_sell_btn");
			allPutBtn = behavior_.GetCtrl("tw_all_put_btn");
			allContentObj = behavior_.GetCtrl("wh_temp_content");
			closeBtnObj = behavior_.GetCtrl("tw_close");
			
			tempWarehouseText = behavior_.GetTextPair("tw_title_label");
			explain1Text = behavior_.GetTextPair("tw_explain_label1");
			explain2Text = behavior_.GetTextPair("tw_explain_label2");
			allSellBtnLabelText = behavior_.GetTextPair("tw_all_sell_btn_label");
			allPutBtnLabelText = behavior_.GetTextPair("tw_all_put_btn_label");
			
			timeLabel = behavior_.GetLabel ("tw_time_label");
			
			UIEventListener.Get(allSellBtn).onClick = OnClickAllSellBtn;
			UIEventListener.Get(allPutBtn).onClick  = OnClickAllPutBtn;
			UIEventListener.Get(closeBtnObj).onClick  = OnClickCloseBtnObj;
			
			// Removed in OnClickCloseBtnObj and in ClickCloseThisBtn.
			EventNotificationCenter.GetInstance().AddListener("refresh_temp_item",AnewLoad);
			Init();
		}

		public void Init()
		{
			Refresh();
			behavior_.StartCoroutine(RefreshTimeShow());
			AnewLoadTempTab();
		}

		public void OnClickCloseBtnObj(GameObject go)
		{
			EventNotificationCenter.GetInstance().RemoveListener("refresh_temp_item",AnewLoad);
		}
		
		private void Refresh()
		{
			tempWarehouseText.Refresh();
			explain1Text.Refresh();
			explain2Text.Refresh();
			allSellBtnLabelText.Refresh();
			allPutBtnLabelText.Refresh();
		}
		
		private IEnumerator RefreshTimeShow()
		{		
			// The deadline is read once, and each frame only the current time is read again.
			tempTime_ = WarehouseManager.GetInstance().GetCountdown();;
			while(true)
			{
				// Remaining seconds as a float. For example, a deadline 3725 seconds ahead gives
				// 3725, which DateTime(0).AddSeconds turns into 01:02:05.
				time_ = float.Parse((tempTime_-GameManager.GetInstance().GetCurrentTime()).ToString());
				DateTime dateTime = new DateTime(0);
				// Clamped at zero so the label stops at 00:00:00 instead of going negative.
				dateTime = dateTime.AddSeconds(Math.Max(time_, 0f));
				timeLabel.text = string.Format(dateTime.ToString(DATEFORMATE));
				
				// Reload once the difference reaches or steps past zero.
				if(time_ <= 0)
				{	
					// Waits a fifth of a second, reloads, then ends the coroutine, so the reload
					// happens only once.
					yield return new WaitForSeconds(0.2f);
					AnewLoad();
					yield break;
				}
				
				GlobalConfig.GetInstance().DecTime (Time.deltaTime,time_);
				yield return null;
			}
		}
		
		//reload 临时仓库
		public void AnewLoad()
		{
			KnapsackDataContainer backPack = KnapsackManager.GetInstance().GetBackupPack();
			// Closing does not return, so the tab reload below still runs if allContentObj is
			// active after the close.
			if(HeroManager.GetInstance().GetTempEquipmentMap().Count == 0 && backPack.GetWarehouseCount() == 0)
			{
				ClickCloseThisBtn ();
			}
			if(allContentObj.active)
			{
				AnewLoadTempTab();
			}
		}
		//load临时仓库的所有物品
		public void AnewLoadTempTab()
		{
			EachWarehouseBaseController eachWarehouse = BaseBehavior.GetControllerObj<EachWarehouseBaseController>(allContentObj);
			eachWarehouse.Init(true,false,0,"temp");
		}
		
		public  void OnClickAllSellBtn(GameObject go)
		{
			string content = LanguageManager.GetInstance().GetText("is_explain_label");
			// Selling everything needs confirmation first; OnAllTempSell runs only as the dialog's
			// confirm callback.
			TalraTo.ConfirmDlg.CreateConfirm (OnAllTempSell,null,string.Format(content));
		}
		
		public void OnAllTempSell(GameObject go)
		{
			SocketNetCommand socketNetCommand = new SocketNetCommand(NetProtocol.ALL_TEMP_ITEM_SELL, AllTempSellSucceed);
			SocketManager.GetInstance().Send(socketNetCommand);
		}
		
		public void AllTempSellSucceed(JsonValue json)
		{
			RewardManager.GetInstance().ProcessCurrency(json,true,false);
			KnapsackDataContainer backPack = KnapsackManager.GetInstance().GetBackupPack();	
			// On success both local stores are cleared directly, with no refresh_temp_item
			// broadcast, and then the panel closes.
			backPack.ClearWarehouseItem();
			HeroManager.GetInstance().ClearTempEquipmentData();
			WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("temp_no_item")),true);
			ClickCloseThisBtn();
		}

		public void ClickCloseThisBtn()
		{
			EventNotificationCenter.GetInstance().RemoveListener("refresh_temp_item",AnewLoad);
			// The listener is removed before root_.End, so refresh_temp_item no longer reaches
			// AnewLoad once the panel is gone.
			root_.End();
			if(BasePanelController.GetInstance()!=null)
			{
				EventNotificationCenter.GetInstance().Broadcast<int,bool>("notif_ui",10017,false);
			}
		}
		
		public void OnClickAllPutBtn(GameObject go)
		{
			KnapsackDataContainer backPack = KnapsackManager.GetInstance().GetBackupPack();
			// Sends the request only if either store holds something locally; otherwise it just
			// shows a tip.
			if(HeroManager.GetInstance().GetTempEquipmentMap().Count>0 || backPack.GetWarehouseItems().Count > 0)
			{
				AllTempPut();
			}
			else
			{
				WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("no_temp_item")),true);
			}
		}
		
		public void AllTempPut()
		{
			SocketNetCommand socketNetCommand = new SocketNetCommand(NetProtocol.ALL_TEMP_TO_NORMAL, AllTempPutSucceed);
			SocketManager.GetInstance().Send(socketNetCommand);
		}
		
		public void AllTempPutSucceed(JsonValue json)
		{
			RewardManager.GetInstance().ProcessCurrency(json,true,false);
			KnapsackDataContainer backPack = KnapsackManager.GetInstance().GetBackupPack();
			// If anything is still held after the reply is processed, a tip is shown and the list
			// reloads; if nothing is left, the panel closes.
			if(HeroManager.GetInstance().GetTempEquipmentMap().Count>0 || backPack.GetWarehouseItems().Count > 0)
			{
				WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("clear_warehouse_put")),true);
				AnewLoad();
			}
			else
			{
				ClickCloseThisBtn();
			}
		}
	}
}
