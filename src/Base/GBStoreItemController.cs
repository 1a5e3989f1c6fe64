/*
 * Drives one VIP gift-bag row in the store list. The constructor looks up the row's widgets by
 * name. Create clones the row template and calls Init, which fills the row through Refresh, wires
 * the buy button and background clicks, and subscribes to "cost_info_event"; OnDestroy removes
 * that subscription. Refresh copies the prices into the base-class fields (InitBase) before
 * drawing the cost and bought state. A buy click checks VIP level, then currency, then opens a
 * confirm dialog whose confirm callback sends the purchase; a successful reply marks the row
 * bought and raises actBuySuccess.
 */
using UnityEngine;


namespace Base
{
	////////////////////////////////////////////////
	public class GBStoreItemController : GiftStoreItemBaseController 
	{
		protected GameObject itemBgEmptyObj;
		protected GameObject soldLabelObj;
		protected GameObject buyBtn;
		protected GameObject detailParent;
		protected GameObject storeDelValObj;
		protected GameObject storeCronerObj;
		protected UISprite iconSprite;
		protected UISprite currencyIcon;
		protected UILabel itemNameLabel;
		protected UILabel itemNumLabel;
		protected UILabel currencyVal;
		protected UILabel starParent;
		protected UILabel buyBtnLabel;
		protected UILabel buyedBtnLabel;
		protected KnapsackIconView mIconView;
		protected int mType;
		protected GiftStoreItemInfo mStoreInfo;
		/// <summary>
		/// Invoked after a successful purchase when set; the content controller assigns it so every
		/// row can redraw its cost.
		/// </summary>
		public System.Action actBuySuccess;


		protected GameObject iconBox;

		protected const string STORE_ITEM_BUY_LABEL = "store_item_buy_label";
		protected const string STORE_ITEM_DETAIL_LABEL = "store_item_detail_label";
		protected GameObject mStoreCostObj;
		protected UILabel mDiscCurrencyVal;
		protected UISprite mDiscCurrencyIcon;
		protected UILabel mTitleVipLabel;
		protected GameObject mBuyedBtnObj;
		protected GameObject mBuyBtnObj;


		protected UISprite mGiftBagIcon;

		protected GameObject mTQEffect;
		protected GameObject mMREffect;
		/// <summary>
		/// Set from Init; Create always passes false.
		/// </summary>
		public bool mSetEffect = false;

		public GBStoreItemController(LSharpBehavior behavior) :base(behavior)
		{
			mStoreCostObj = mBehavior.GetCtrl("store_cost");
			itemBgEmptyObj = mBehavior.GetCtrl("store_item_bg");
			// Same control name as mBuyBtnObj, so the click handler and the bought/unbought toggle
			// act on the same lookup.
			buyBtn = mBehavior.GetCtrl("store_buy_btn");
			iconSprite = mBehavior.GetSprite("store_item_icon_sprite");
			currencyIcon = mBehavior.GetSprite("store_currency_icon_sprite");
			itemNameLabel = mBehavior.GetLabel("store_item_name_label");
			itemNumLabel = mBehavior.GetLabel("store_item_num_label");
			currencyVal = mBehavior.GetLabel("store_currency_val_label");
			starParent = mBehavior.GetLabel("store_item_star_parent");
			buyBtnLabel = mBehavior.GetLabel("store_button_label");
			detailParent = mBehavior.GetCtrl("store_item_detail_parent");
			iconBox = mBehavior.GetCtrl("store_item_icon_box");
			storeDelValObj = mBehavior.GetCtrl("store_discountDelVal_site");
			storeCronerObj = mBehavior.GetCtrl("store_discountcroner_site");
			mDiscCurrencyVal = mBehavior.GetLabel("store_dis_currency_val_label");
			mDiscCurrencyIcon = mBehavior.GetSprite("store_dis_currency_icon_sprite");
			mTitleVipLabel = mBehavior.GetLabel("store_item_name_vip_label");
			mBuyedBtnObj = mBehavior.GetCtrl("store_buyed_btn");
			mBuyBtnObj = mBehavior.GetCtrl("store_buy_btn");
			buyedBtnLabel = mBehavior.GetLabel("store_buyed_btn_label");

			// Uses the same control name as iconSprite, so the gift-bag icon name is written into
			// that sprite.
			mGiftBagIcon = mBehavior.GetSprite("store_item_icon_sprite");
			mTQEffect = mBehavior.GetCtrl("ui_shangcheng_TQ");
			mMREffect = mBehavior.GetCtrl("ui_shangcheng_MR");
		}

		/// <summary>
		/// The template may be inactive, so the clone is activated only after Init has filled it.
		/// </summary>
		static public GBStoreItemController Create(GameObject preItem, GameObject parent, GiftStoreItemInfo info)
		{
			GameObject obj = NGUITools.AddChild(parent, preItem);
			// The controller is attached by its type name string and then fetched back from the
			// new object.
			BaseBehavior.Create(obj, "Base.GBStoreItemController");
			GBStoreItemController contr = BaseBehavior.GetControllerObj<GBStoreItemController>(obj);
			contr.Init(info, false);
			obj.SetActive(true);
			return contr;
		}
		
		/// <summary>
		/// Refresh runs before the click and event wiring, so the row is drawn before it can react
		/// to input or cost events.
		/// </summary>
		protected void Init(GiftStoreItemInfo info, bool setEffect)
		{
			mSetEffect = setEffect;
			Refresh(info);
			UIEventListener.Get(buyBtn).onClick = OnClickStoreItem;
			UIEventListener.Get(itemBgEmptyObj).onClick = OnClickItemIcon;
			// Must stay paired with the RemoveListener in OnDestroy, or the event keeps calling
			// RefreshCostInfo on this row.
			EventNotificationCenter.GetInstance().AddListener("cost_info_event", RefreshCostInfo);
		}

		public void OnDestroy()
		{
			EventNotificationCenter.GetInstance().RemoveListener("cost_info_event", RefreshCostInfo);
		}

		/// <summary>
		/// Fills the base-class price fields that mIsDiscount, GetResultValue and IsCurrencyEnough
		/// read, so it must run before RefreshCostInfo.
		/// </summary>
		protected override void InitBase()
		{			
			mCostCurrencyNum = mStoreInfo.GetCurrency();
			mCurrencyType = mStoreInfo.GetCurrencyType();
			mDiscountedVal = mStoreInfo.GetDicCurrency();
		}

		/// <summary>
		/// Refresh the specified info.
		/// </summary>
		public void Refresh(GiftStoreItemInfo info)
		{
			mStoreInfo = info;
			// Depends on mStoreInfo, so it comes right after the assignment above.
			InitBase();
			mType = mStoreInfo.GetItemId();
			// The info id is treated as a VIP level here, in IsEnoughVipLevel and in the
			// buyVipLevel request field.
			mTitleVipLabel.text ="VIP." + mStoreInfo.GetId();
			itemNameLabel.text = mStoreInfo.GetItemName();
			mGiftBagIcon.spriteName = mStoreInfo.GetGiftBagIconName();
			buyBtnLabel.text = LanguageManager.GetInstance().GetText(STORE_ITEM_BUY_LABEL);
			buyedBtnLabel.text = LanguageManager.GetInstance().GetText("store_item_buyed_label");
			RefreshCostInfo();
			SetBuyFlag();
			mBehavior.gameObject.SetActive(true);
			if (mTQEffect != null && !mSetEffect)
			{
				mTQEffect.SetActive(false);
				mMREffect.SetActive(false);
			}

			if (mMREffect != null && mSetEffect)
			{
				mTQEffect.SetActive(false);
				mMREffect.SetActive(false);
			}
		}

		public void ShowTQEffect(bool setTqEffect)
		{
			if (mTQEffect != null)
			{
				mTQEffect.SetActive(false);
			}
		}

		/// <summary>
		/// The main label shows the price actually charged, coloured by affordability; the second
		/// label shows the undiscounted cost. For example, with cost 100 and discounted value 80
		/// the main label reads 80, the second reads 100 and the discount object is shown.
		/// </summary>
		public override void RefreshCostInfo()
		{
			// Guards calls that arrive through the cost event.
			if(mBehavior == null)
			{
				return;
			}
			// The currency type number itself is the sprite name; for type 3 the sprite is "3".
			string iconName = mCurrencyType.ToString();
			currencyIcon.spriteName = iconName;
			currencyVal.text = GetResultColorValue();
			mDiscCurrencyVal.text = "" + mCostCurrencyNum;
			mDiscCurrencyIcon.spriteName = iconName;
			if(mIsDiscount)
			{
				storeDelValObj.SetActive(true);
			}
			else
			{
				storeDelValObj.SetActive(false);
			}
		}

		protected void SetBuyFlag()
		{
			// Only the value 1 counts as bought; any other value shows the buy button.
			bool isBuy = mStoreInfo.GetIsBuy() == 1;
			mBuyedBtnObj.SetActive(isBuy);
			mBuyBtnObj.SetActive(!isBuy);
		}

		protected void OnToVipPanel()
		{
			AssetBundleLoad.Instance.CreateGameObject("VipDetailPanel");
		}

		protected bool IsEnoughVipLevel()
		{
			// The row's level must not exceed the player's; id 5 with VIP level 4 fails, id 4 with
			// level 4 passes.
			return mStoreInfo.GetId() <= VipManager.GetInstance().GetVipLevel();
		}

		// ==========================================
		// 点击购入按钮之后
		protected void OnClickStoreItem(GameObject go)
		{
			//vip等级不够
			if (!IsEnoughVipLevel())
			{
				// The tip is followed by opening the VIP detail panel so the player can see how to
				// raise the level.
				WeakTipController.Create(LanguageManager.GetInstance().GetText("no_enough_vip_level"), true);
				OnToVipPanel();
			}
			//货币不够
			else if (!IsCurrencyEnough())
			{
				Currency.CreateNoEnoughCurrencyTip(mStoreInfo.GetCurrencyType());
			}
			else
			{
				// The cost item carries GetResultValue, so the confirm dialog shows the discounted
				// price whenever a discount applies.
				KnapsackItem costItem = new KnapsackItem();
				costItem.SetItemType(mCurrencyType);
				costItem.SetOffset(GetResultValue());
				// SendRequest is the confirm callback, so the request is only sent once the player
				// confirms.
				CostItemsDialogController.Create(
					mStoreInfo.GetItems(),
					costItem,
					"VIP."+mStoreInfo.GetId() + " ",
					mStoreInfo.GetItemName(),
					SendRequest,
					"cost_confirm",
					false
					);
			}
		}

		protected void SendRequest(GameObject go)
		{
			SendBuyStoreItemRequest();
		}

		/// <summary>
		/// Raises the store item pay confirm event.
		/// </summary>
		protected virtual void SendBuyStoreItemRequest()
		{
			// The reply goes to BuyStoreItemSucceed or BuyStoreItemFail.
			SocketNetCommand request = new SocketNetCommand(
				21807,
				new SystemDelegate.NetDelegate(BuyStoreItemSucceed),
				new SystemDelegate.NetDelegate(BuyStoreItemFail)
				);
			request.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
			request.AddField("buyVipLevel", mStoreInfo.GetId());
			SocketManager.GetInstance().Send(request);
		}

		/// <summary>
		/// Applies the currency change from the reply, then records the level in the player's
		/// bought list (the list SpeGiftStoreItemInfo reads when rows are rebuilt), marks this info
		/// bought and swaps the buttons before notifying the owner.
		/// </summary>
		protected virtual void BuyStoreItemSucceed(JsonValue json)
		{
			RewardManager.GetInstance().ProcessCurrency(json, true, false);
			PlayerInfo.GetInstance().SetBuyGiftList(mStoreInfo.GetId());
			mStoreInfo.SetIsBuy(1);
			SetBuyFlag();
			if(actBuySuccess != null)
			{
				actBuySuccess();
			}
		}

		protected void BuyStoreItemFail(JsonValue json)
		{
		}

		/// <summary>
		/// Passing a null parent makes ShowItemsController open as its own top-level panel.
		/// </summary>
		protected void OnClickItemIcon(GameObject go)
		{
			ShowItemsController.Create(null, mStoreInfo.GetItems(), "VIP." + mStoreInfo.GetId() + " " + mStoreInfo.GetItemName());
		}
	}
}
