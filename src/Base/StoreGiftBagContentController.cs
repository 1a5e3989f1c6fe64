/*
 * Shows one store tab's rows. Create clones the content prefab under a parent, links the parent
 * controller and calls Refresh, which stores the data and type, sets the refresh label, rebuilds
 * the rows for that type and then calls the parent's SetGuidePauseTrue. Every row goes into
 * mStoreItemCatch so a purchase can redraw all costs; te_quan rows also go into mGBStoreItemCatch
 * so their effects can be closed before the window ends.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	public class StoreGiftBagContentController : GStoreBaseContentController
	{
		private const string GUI_PATH = "store_giftBag_content_panel";

		private GameObject storeItemParent;
		private GameObject mPreItem;

		private GiftBasicStore mStoreData;
		private GStoreType mStoreType;
		
		private List<GiftStoreItemBaseController> mStoreItemCatch = new List<GiftStoreItemBaseController>();
		/// <summary>
		/// Filled only by CreateSpeGiftItems and used only by CloseItemEffect.
		/// </summary>
		private List<GBStoreItemController> mGBStoreItemCatch = new List<GBStoreItemController>();

		private UILabel mRefreshLabel;
		private GiftStoreController mParentContr;
		public StoreGiftBagContentController(LSharpBehavior behavior):base(behavior)
		{	
			storeItemParent = mBehavior.GetCtrl("store_item_grid");
			mPreItem = mBehavior.GetCtrl("store_item");
			// The template stays hidden so it does not show as a row; Create activates each clone.
			mPreItem.SetActive(false);
			storeSvPanel = mBehavior.GetPanel("store_item_scrollView");
			storeSv = storeSvPanel.gameObject.GetComponent<UIScrollView>();
			mRefreshLabel = mBehavior.GetLabel("store_refresh_label");
		}

		/// <summary>
		/// 如果多 storeItem ，在这里增加Create
		/// </summary>
		/// <param name="parent">Parent.</param>
		/// <param name="storeData">Store data.</param>
		/// <param name="shopType">Shop type.</param>
		public static StoreGiftBagContentController Create(GameObject parent, GiftBasicStore storeData, GStoreType shopType, GiftStoreController contr)
		{
			GameObject preItem = AssetBundleLoad.Instance.LoadObject<GameObject>(GUI_PATH, ".prefab");
			GameObject contentObj = NGUITools.AddChild(parent, preItem);
			contentObj.name = GUI_PATH;
			StoreGiftBagContentController scontr = BaseBehavior.GetControllerObj<StoreGiftBagContentController>(contentObj);
			// Must be set before Init, because Refresh calls SetGuidePauseTrue on it.
			scontr.mParentContr = contr;
			scontr.Init (storeData, shopType);
			return scontr;
		}

		private void Init (GiftBasicStore storeData, GStoreType shopType)
		{
			Refresh(storeData, shopType);
		}

		public void Refresh(GiftBasicStore storeData, GStoreType storeType)
		{
			mStoreType = storeType;
			mStoreData = storeData;
			RefreshLanguageLabel();
			RefreshStoreItems();
			mBehavior.gameObject.SetActive(true);
			mParentContr.SetGuidePauseTrue();
		}

		// =============================
		// 商店 item 构造
		private void RefreshStoreItems()
		{
			ShowContent();
		}

		// 创建所有商品对象
		private void ShowContent()
		{
			//重新显示，清空
			BJUtility.PurgeChildren(storeItemParent, true, true);
			// The caches are cleared with the children so they never hold destroyed rows.
			mStoreItemCatch.Clear();
			mGBStoreItemCatch.Clear();

			switch(mStoreType)
			{
				case GStoreType.te_quan: 
					CreateSpeGiftItems();
				break;
				//每日礼品
				case GStoreType.mei_ri: 
					CreateDailyGiftItems();
				break;
				//商城
				case GStoreType.mall: 
					CreateDailyMallItems();
				break;
				default :
				break;
			}
			storeItemParent.GetComponent<UIGrid>().repositionNow = true;
		}
		

		private GameObject GetPreItem()
		{
			// Looks for a per-type template named by the type's integer, such as store_item_2 for
			// a type of value 2, and otherwise uses the default template.
			GameObject preItem = mBehavior.GetCtrl("store_item_" + (int)mStoreType);
			if(preItem == null)
			{
				return mPreItem;
			}
			return preItem;
		}

		/// <summary>
		/// Always returns true; GiftStoreController uses the result to stop waiting before it
		/// closes.
		/// </summary>
		public bool CloseItemEffect()
		{
			for (int i = 0; i < mGBStoreItemCatch.Count; i++)
			{
				mGBStoreItemCatch[i].ShowTQEffect(false);
			}
			return true;
		}

		/// <summary>
		/// 创建Spe礼包的item
		/// </summary>
		private void CreateSpeGiftItems()
		{
			Dictionary<int, GiftStoreItemInfo> itemDatas = mStoreData.GetItemsInfo();
			// One row per dictionary entry, in the dictionary's enumeration order.
			foreach(KeyValuePair<int, GiftStoreItemInfo> pair in itemDatas)
			{
				GBStoreItemController itemContr = GBStoreItemController.Create(GetPreItem(), storeItemParent, pair.Value);
				itemContr.actBuySuccess = OnBuySuccess;
				mStoreItemCatch.Add(itemContr);
				mGBStoreItemCatch.Add(itemContr);
			}
		}

		/// <summary>
		/// Creates the daily gift items.
		/// </summary>
		private void CreateDailyGiftItems()
		{
			Dictionary<int, GiftStoreItemInfo> itemDatas = mStoreData.GetItemsInfo();
			if(itemDatas == null)
			{
				return;
			}
			foreach(KeyValuePair<int, GiftStoreItemInfo> pair in itemDatas)
			{
				DailyGBStoreItemController itemContr = DailyGBStoreItemController.Create(GetPreItem(), storeItemParent, pair.Value);
				itemContr.actBuySuccess = OnBuySuccess;
				mStoreItemCatch.Add(itemContr);
			}
		}

		/// <summary>
		/// Creates the daily mall items.
		/// </summary>
		private void CreateDailyMallItems()
		{
			Dictionary<int, GiftStoreItemInfo> itemDatas = mStoreData.GetItemsInfo();
			if(itemDatas == null)
			{
				return;
			}
			foreach(KeyValuePair<int, GiftStoreItemInfo> pair in itemDatas)
			{
				// The mall row also receives the dictionary key.
				DailyMallStoreItemController itemContr = DailyMallStoreItemController.Create(GetPreItem(), storeItemParent, pair.Value, pair.Key);
				itemContr.actBuySuccess = OnBuySuccess;
				mStoreItemCatch.Add(itemContr);
			}
		}

		private bool IsShow(HSstoreItemInfo item)
		{
			return true;
		}


		/// <summary>
		/// A purchase changes the player's currency, so every row's affordability colour is
		/// redrawn, not just the row that was bought.
		/// </summary>
		private void OnBuySuccess()
		{
			RefreshAllItemCostInfo();
		}	
		
		private void RefreshAllItemCostInfo()
		{
			for (int i = 0; i < mStoreItemCatch.Count; i++)
			{
				if(mStoreItemCatch[i] != null)
				{
					mStoreItemCatch[i].RefreshCostInfo();
				}
			}
		}

		private void RefreshLanguageLabel()
		{
			// Hides the label when the store has no refresh text.
			if(string.IsNullOrEmpty(mStoreData.RefreshLabelString))
			{
				mRefreshLabel.gameObject.SetActive(false);
			}
			else
			{
				mRefreshLabel.text = mStoreData.RefreshLabelString;
				mRefreshLabel.gameObject.SetActive(true);
			}
		}
	}
}
