/*
 * Shows one equipment shop entry with its item icon, name, amount and a row of cost items, and
 * opens the buy panel when the player holds enough of each cost. Create clones the prefab under a
 * parent, takes the controller attached to the clone and calls Init. Init stores the config and
 * builds the icon, labels and cost row. The constructor binds UI elements and click handlers
 * through InitModel, so they exist before Init runs.
 */
using UnityEngine;

namespace Base
{
	public class ShopEquipmentItem
	{
		/// <summary>
		/// Icon for the current item; kept so a later Init can destroy it before creating the new
		/// one.
		/// </summary>
		private KnapsackIconView mIconView = null;
		private ShopEquipmentConfig mData;
		private LSharpBehavior mBehavior;
		///////////////////////////////
		///     UI master
		///////////////////////////////
		#region auto-generated-master

		// GameObject  : store_item_icon_parent
		// GameObject  : store_cost
		private GameObject[] mCostObj;
		// GameObject  : store_currency
		// GameObject  : store_item_icon_sprite
		// UILabel  : store_item_name_label
		// UILabel  : store_item_num_label
		// UILabel  : store_button_label
		// GameObject  : store_buy_btn

		// UI variable
		private GameObject mCostGrid;
		/// <summary>
		/// Template for one cost entry; RefreshCost clones it once per cost item and then hides it.
		/// </summary>
		private GameObject mCostItem;
		private GameObject itemBgEmptyObj;
		private UILabel mNameLab;
		private UILabel mNumLab;
		private UILabel mBuyBtnLab;
		private GameObject mIconParentBtn;
		private GameObject mBuyBtn;


		#endregion		
        ///////////////////////////////
        ///     UI EXTEND
        ///////////////////////////////
        public ShopEquipmentItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

		private void InitModel()
		{
			mIconParentBtn = mBehavior.GetCtrl("store_item_icon_parent");
			mCostGrid = mBehavior.GetCtrl("store_cost");
			mCostItem = mBehavior.GetCtrl("store_currency");
			mNameLab = mBehavior.GetLabel("store_item_name_label");
			mBuyBtnLab = mBehavior.GetLabel("store_button_label");
			// The button label text is set once here from the language table.
			mBuyBtnLab.text = LanguageManager.GetInstance().GetText("guild_title_buy");
			mNumLab = mBehavior.GetLabel("store_item_num_label");
			mBuyBtn = mBehavior.GetCtrl("store_buy_btn");
			itemBgEmptyObj = mBehavior.GetCtrl ("store_item_icon_sprite");
			UIEventListener.Get(mBuyBtn).onClick = OnBuy;
			UIEventListener.Get(mIconParentBtn).onClick = OnClickIcon;
		}

		private void OnClickIcon(GameObject go)
		{
			// Clicks before Init do nothing because no config is set yet.
			if (mData!=null)
				ItemDetailInfoPanelController.Create(KnapsackItem.Create(mData.GetKnapsackType()), mIconParentBtn);
		}

		/// <summary>
		/// 刷物品数据
		/// </summary>
		/// <param name="data"></param>
		private void Init(ShopEquipmentConfig data)
		{
			mData = data;
			if (mIconView == null)
			{
				mIconView = KnapsackManager.GetInstance().CreateIconBgView(mData.GetKnapsackType(),
				                                                           itemBgEmptyObj,
				                                                           false,
				                                                           false);
			}
			else
			{
				// On a repeated Init the old icon is destroyed first so only one icon stays under
				// the background.
				GameObject.Destroy(mIconView.gameObject);
				mIconView = KnapsackManager.GetInstance().CreateIconBgView(mData.GetKnapsackType(),
				                                                           itemBgEmptyObj,
				                                                           false,
				                                                           false);
			}
			// 125 by 125 is the icon size this row uses.
			mIconView.RefreshSize (125, 125);
			mNameLab.text = KnapsackManager.GetInstance().GetItemName(mData.GetKnapsackType());
			WarehouseManager.GetInstance().RefreshItemNameLabColor(mNameLab, mData.GetKnapsackType());
			mNumLab.text = mData.GetNum().ToString();
			RefreshCost();
		}

		/// <summary>
		/// 检查材料是否足够购买
		/// </summary>
		/// <returns><c>true</c> if this instance is can buy; otherwise, <c>false</c>.</returns>
		private bool IsCanBuy()
		{
			// Checks every cost item in order, and the first one the player holds too little of
			// shows a tip and ends the check; e.g. costs of 10 and 5 with 8 and 20 held fail on
			// the first.
			foreach ( KnapsackItem item in mData.GetCostInfo().GetCostItems())
			{
				int current = KnapsackManager.GetInstance().GetItemNum(item.GetItemType());
				if (current < item.GetOffset())
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("shop_equip_item_not_enough"),true);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 购买
		/// </summary>
		/// <param name="go">Go.</param>
		private void OnBuy(GameObject go)
		{
			if (IsCanBuy())
			{
				// The buy panel receives only the config id.
				ShopBuyItemPanelController.Create(mData.GetId());
			}
		}

		/// <summary>
		/// 刷新消耗
		/// </summary>
		private void RefreshCost()
		{
			var idx = 0;
			// One slot per cost item, filled in the same order as the loop below.
			mCostObj = new GameObject[mData.GetCostInfo().GetCostItems().Count];
			foreach (var item in mData.GetCostInfo().GetCostItems())
			{
				GameObject go = GameObject.Instantiate(mCostItem);
				NGUIUtility.SetParent(go, mCostGrid);
				go.SetActive(true);
				go.GetComponentInChildren<KnapsackIconView>().Refresh(item.GetItemType(), false);
				go.name = item.GetItemType().ToString();
				mCostObj[idx] = go;
				// Each clone must contain a child named store_currency_val_label, which shows the
				// amount needed.
				UILabel lab = go.transform.Find ("store_currency_val_label").GetComponent <UILabel>();
				lab.text = item.GetOffset().ToString ();
				++idx;
			}
			// The template is hidden after cloning, and the table is told to reposition so the new
			// entries are laid out.
			mCostItem.SetActive (false);
			mCostGrid.GetComponent<UITable>().repositionNow = true;
		}

		public static ShopEquipmentItem Create(GameObject obj, GameObject parent, ShopEquipmentConfig data)
		{
			GameObject item = NGUITools.AddChild(parent, obj);
			item.SetActive(true);
			// The controller is read from the clone and not created here, so the prefab must
			// already carry a ShopEquipmentItem behavior.
			var controller = BaseBehavior.GetControllerObj<ShopEquipmentItem>(item);
			controller.Init(data);
			return controller;
		}
	}
}
