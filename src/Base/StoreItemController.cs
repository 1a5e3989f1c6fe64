/*
 * Shows one purchasable store item and handles buying it. StoreItemBaseController keeps the price,
 * the currency type and the discount event. From these it derives the payable price and colours it
 * by how much of that currency the player holds. StoreItemController fills the slot's widgets from
 * a StoreItemInfo, adds discount marks, and sends the buy request over the socket. A successful
 * buy applies the reward currency, broadcasts an event chosen by currency type, marks the item
 * bought and calls actBuySuccess. Each instance listens for cost_info_event from Init onward, so
 * ClearListeners or OnDestroy must run to detach it.
 */
using System;
using UnityEngine;
namespace Base
{
    /// <summary>
    /// Subclasses fill mCostCurrencyNum, mCurrencyType, mEventId and mDiscountedVal in InitBase.
    /// The helpers below then compare the payable price with the knapsack amount.
    /// </summary>
    public abstract class StoreItemBaseController
    {
        protected LSharpBehavior mBehavior;
        protected const string UN_ENOUGH_COLOR = "ff0000";
        protected const string ENOUGH_COLOR = "ffffff";
        /// <summary>
        /// Price after the discount event. A value of 0, or one equal to the original price, means
        /// no discount applies.
        /// </summary>
        protected int mDiscountedVal = 0;
        protected int mCostCurrencyNum = 0;
        protected int mCurrencyType = 0;
        protected int mEventId = 0;
        protected DiscountStoreController mDiscVarControl = null;
        protected abstract void InitBase();
        public StoreItemBaseController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }
        /// <summary>
        /// Example: cost 100 and discounted value 80 give true. A discounted value of 0 or 100
        /// gives false.
        /// </summary>
        protected bool mIsDiscount
        {
            get
            {
                if (mDiscountedVal != mCostCurrencyNum && mDiscountedVal > 0)
                {
                    return true;
                }
                return false;
            }
        }
        protected virtual int GetResultValue()
        {
            if (mIsDiscount)
            {
                return this.mDiscountedVal;
            }
            return this.mCostCurrencyNum;
        }
        /// <summary>
        /// Compares the payable price with the amount of the currency item held in the knapsack; an
        /// equal amount counts as enough.
        /// </summary>
        protected bool IsCurrencyEnough()
        {
            int haveVal = KnapsackManager.GetInstance().GetItemNum(mCurrencyType);
            return GetResultValue() <= haveVal;
        }
        protected string GetResultColorValue()
        {
            string color = ENOUGH_COLOR;
            if (!IsCurrencyEnough())
            {
                color = UN_ENOUGH_COLOR;
            }
            return GuildCommonFunc.GetColorString(GetResultValue().ToString(), color, true);
        }
        /// <summary>
        /// Prints the original price but colours it by whether the payable price is affordable.
        /// </summary>
        protected string GetOriColorValue()
        {
            string color = ENOUGH_COLOR;
            if (!IsCurrencyEnough())
            {
                color = UN_ENOUGH_COLOR;
            }
            return GuildCommonFunc.GetColorString(mCostCurrencyNum.ToString(), color, true);
        }

        /// <summary>
        /// Hook for redrawing price widgets; it does nothing in the base class.
        /// </summary>
        public virtual void RefreshCostInfo()
        {

        }
    }
    public class StoreItemController : StoreItemBaseController
    {
        private GameObject itemBgEmptyObj;
        private UILabel soldLabelObj;
        private GameObject buyBtn;
        private GameObject detailParent;
        private GameObject storeDelValObj;
        private GameObject storeCronerObj;
        private GameObject mStoreCostObj = null;

        private UISprite iconSprite;
        private UISprite currencyIcon;
        private UILabel itemNameLabel;
        private UILabel itemNumLabel;
        private UILabel currencyVal;
        private UILabel starParent;
        private UILabel buyBtnLabel;
        private KnapsackIconView mIconView;

        private int mType = 0;

        private StoreItemInfo mStoreInfo;

        public Action actBuySuccess = null;//玩家购买成功的回调，用来更缓存者自己的购买次数
        private GameObject iconBox;

        /// <summary>
        /// When isEStone is set, buying uses the stone-shop protocol and sends shopType as given.
        /// Otherwise the current store's server id is sent as shopType.
        /// </summary>
        public bool isEStone = false;
        public int shopType = 1;

        private const string STORE_ITEM_BUY_LABEL = "store_item_buy_label";
        private const string STORE_ITEM_DETAIL_LABEL = "store_item_detail_label";
        public StoreItemController(LSharpBehavior behavior) : base(behavior)
        {
            mStoreCostObj = mBehavior.GetCtrl("store_cost");
            itemBgEmptyObj = mBehavior.GetCtrl("store_item_icon_parent");
            soldLabelObj = mBehavior.GetLabel("store_item_sold_label");
            soldLabelObj.text = LanguageManager.GetInstance().GetText("hsstore_item_buy_over_label");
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
        }

        /// <summary>
        /// Instantiates preItem under parent, activates it, and fetches the controller bound to the
        /// new object before initialising it with info.
        /// </summary>
        public static StoreItemController Create(GameObject preItem, GameObject parent, StoreItemInfo info)
        {
            GameObject itemObj = NGUITools.AddChild(parent, preItem);
            itemObj.SetActive(true);
            StoreItemController storeController = BaseBehavior.GetControllerObj<StoreItemController>(itemObj);
            storeController.Init(info);
            return storeController;
        }
        private void Init(StoreItemInfo info)
        {
            Refresh(info);
            UIEventListener.Get(buyBtn).onClick = OnClickStoreItem;
            UIEventListener.Get(itemBgEmptyObj).onClick = OnClickItemIcon;
            // Any cost_info_event redraws the price. The listener stays until ClearListeners or
            // OnDestroy removes it.
            EventNotificationCenter.GetInstance().AddListener("cost_info_event", RefreshCostInfo);
        }
        public void ClearListeners()
        {
            EventNotificationCenter.GetInstance().RemoveListener("cost_info_event", RefreshCostInfo);
        }
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("cost_info_event", RefreshCostInfo);
        }

        /// <summary>
        /// Reads the price and currency type from the entry and computes the discounted price from
        /// the store's current discount event.
        /// </summary>
        protected override void InitBase()
        {
            mCostCurrencyNum = mStoreInfo.GetCurrency();
            mCurrencyType = mStoreInfo.GetCurrencyType();
            mEventId = StoreManager.GetInstance().GetStoreDiscountEvent();
            mDiscountedVal = DisCountActivityFactory.CalculateDiscountVal(mEventId, mCostCurrencyNum);
        }

        /// <summary>
        /// Can be called again to reuse the slot for another entry. InitBase runs first so the cost
        /// fields match the new entry before anything is drawn, and any earlier icon view is
        /// destroyed and rebuilt.
        /// </summary>
        public void Refresh(StoreItemInfo info)
        {
            this.mStoreInfo = info;
            this.InitBase();
            mType = mStoreInfo.GetItemId();
            itemNameLabel.text = KnapsackManager.GetInstance().GetItemName(this.mType);
            if (WarehouseManager.GetInstance().GetItemPriceConfig(this.mType) != null)
            {
                itemNameLabel.color = GlobalConfig.GetInstance().GetQualityColor(WarehouseManager.GetInstance().GetItemPriceConfig(this.mType).GetQuality());
            }
            //icon
            if (mIconView == null)
            {
                mIconView = KnapsackManager.GetInstance().CreateIconBgView(mType, itemBgEmptyObj, false, false);
            }
            else
            {
                GameObject.Destroy(mIconView.gameObject);
                mIconView = KnapsackManager.GetInstance().CreateIconBgView(mType, itemBgEmptyObj, false, false);
            }
            // The placeholder sprite is hidden, and the icon view takes its depth and local
            // position at size 125.
            iconSprite.gameObject.SetActive(false);
            mIconView.SetDepth(iconSprite.depth);
            mIconView.RefreshSize(125, 125);
            mIconView.gameObject.transform.localPosition = iconSprite.gameObject.transform.localPosition;

            // There are three layouts. Equipment shows stars, size 135 and a detail label on the
            // button instead of a count. Items in the 7001–7999 range show the count at size 130.
            // All other items show the count at size 125.
            if (KnapsackManager.GetInstance().IsEquipmentKnapsack(mType))
            {
                iconBox.SetActive(false);
                mIconView.RefreshSize(135,135);
                itemNumLabel.gameObject.SetActive(false);
                starParent.gameObject.SetActive(true);
                buyBtnLabel.text = LanguageManager.GetInstance().GetText(STORE_ITEM_DETAIL_LABEL);
                // The star count defaults to 1 when the equipment config is missing, and a warning
                // is logged.
                int star = 1;
                HeroEquipmentConfig config = HeroManager.GetInstance().GetEquipmentByType(mType);
                if (config != null)
                {
                    star = config.GetStar();
                }
                else
                {
                    BJDebug.LogWarning("id:" + mType + "的装备不在装备配置表game_config_hero_equipment中");
                }
                starParent.text = BJUtility.CreateStar(star, "xx|");
            }
            else if (mType >= 7001 && mType <= 7999)    //碎片（英雄和盾牌碎片）
            {
                iconBox.SetActive(false);
                mIconView.RefreshSize(130, 130);
                buyBtnLabel.text = LanguageManager.GetInstance().GetText(STORE_ITEM_BUY_LABEL);
                itemNumLabel.gameObject.SetActive(true);
                starParent.gameObject.SetActive(false);
                itemNumLabel.text = mStoreInfo.GetNum().ToString();
            }
            else
            {
                iconBox.SetActive(false);
                buyBtnLabel.text = LanguageManager.GetInstance().GetText(STORE_ITEM_BUY_LABEL);
                itemNumLabel.gameObject.SetActive(true);
                starParent.gameObject.SetActive(false);
                itemNumLabel.text = mStoreInfo.GetNum().ToString();
            }
            // Discount marks are created before RefreshCostInfo so that mDiscVarControl exists
            // when the discounted label is filled.
            CreateDiscountMark();
            RefreshCostInfo();
            SetBuyFlag();
            mBehavior.gameObject.SetActive(true);
        }
        private void CreateDiscountMark()
        {
            DisCountActivityFactory.GetInstance().CreateCornerValMark(storeCronerObj, mEventId);
            mDiscVarControl = DisCountActivityFactory.GetInstance().CreateDiscountStoreValObj(storeDelValObj,
                mEventId, currencyVal.width + currencyIcon.width, mCostCurrencyNum, mCurrencyType);
            if (mDiscVarControl != null)
            {
                // Only when a discount value widget exists is the cost row moved to local y = 9; x
                // and z are kept.
                UnityEngine.Vector3 vModel = mStoreCostObj.transform.localPosition;
                vModel.y = 9;
                mStoreCostObj.transform.localPosition = vModel;
            }
        }
        /// <summary>
        /// Returns early when there is no behavior. With a discount, the main label shows the plain
        /// original price and the discount widget shows the coloured payable price. Without one,
        /// the main label shows the coloured original. Example: cost 100, discounted 80 and 90 held
        /// give a main label of 100 and a white 80.
        /// </summary>
        public void RefreshCostInfo()
        {
            if (mBehavior == null)
            {
                return;
            }
            // The currency icon sprite is named by the numeric currency type.
            string costIcon = mCurrencyType.ToString();
            currencyIcon.spriteName = costIcon;
            //减价币的处理
            if (mCurrencyType ==
                (int)MaterialController.MaterialId.REBATE)
            {
                currencyIcon.width = 66;
            }
            if (mIsDiscount)
            {
                currencyVal.text = mCostCurrencyNum.ToString();
                if (mDiscVarControl != null)
                {
                    mDiscVarControl.discountValLab.text = GetResultColorValue();
                }
            }
            else
            {
                currencyVal.text = GetOriColorValue();
            }
        }
        /// <summary>
        /// Both results are recomputed from the entry rather than from the cached cost fields.
        /// </summary>
        public int GetCostCurrency(bool isDiscount)
        {
            if (isDiscount)
            {
                return DisCountActivityFactory.CalculateDiscountVal(1005, mStoreInfo.GetCurrency());
            }
            return mStoreInfo.GetCurrency();
        }
        public int GetItemType()
        {
            return mType;
        }
        /// <summary>
        /// Marks the entry bought locally, so the sold label shows and the buy button hides without
        /// new server data.
        /// </summary>
        private void OnBuySuccess()
        {
            mStoreInfo.SetIsBuy(1);
            SetBuyFlag();
            if (actBuySuccess != null)    //该商品已经购买，玩家每天购买次数缓存加1等处理，给其他类的回调
                actBuySuccess();
        }

        /// <summary>
        /// Only an isBuy value of 1 counts as bought.
        /// </summary>
        private void SetBuyFlag()
        {
            bool bIsBuy = mStoreInfo.GetIsBuy() == 1;
            soldLabelObj.gameObject.SetActive(bIsBuy);
            buyBtn.SetActive(!bIsBuy);
        }

        /// <summary>
        /// Items in the 800001–809999 range open the item display panel, which calls back
        /// OnBuySuccess after a purchase. For other items, too little currency shows a no-currency
        /// tip. Gold prices first open a cost dialog whose confirm sends the request, and any other
        /// currency buys at once.
        /// </summary>
        private void OnClickStoreItem(GameObject go)
        {
            if (mType >= 800001 && mType <= 809999)//神器商店的要去显示商店神器面板
            {
                ItemShowStore.Create(mStoreInfo).actBuySuccess = OnBuySuccess;
            }
            else
            {
                bool bFlag = IsCurrencyEnough();
                if (!bFlag)
                {
                    //提示购买金币
                    Currency.CreateNoEnoughCurrencyTip(mStoreInfo.GetCurrencyType());
                }
                else if (mStoreInfo.GetCurrencyType() == (int)MaterialController.MaterialId.GOLD)
                {
                    string itemName = KnapsackManager.GetInstance().GetItemName(this.mType);
                    string colorString = GlobalConfig.GetInstance().GetQualityColorString(WarehouseManager.GetInstance().GetItemPriceConfig(this.mType).GetQuality());
                    string name = GuildCommonFunc.GetColorString(itemName, colorString, true);
                    CostDialogController.Create(string.Format(LanguageManager.GetInstance().GetText("store_item_buy_confirm"), mStoreInfo.GetNum(), name), this.mDiscountedVal, SendRequest, (int)MaterialController.MaterialId.GOLD).SetAutoClose(true);
                }
                else
                {
                    SendBuyStoreItemRequest();
                }
            }
        }

        /// <summary>
        /// Adapter that matches the dialog's GameObject callback to the request sender.
        /// </summary>
        protected void SendRequest(GameObject go)
        {
            SendBuyStoreItemRequest();
        }

        /// <summary>
        /// E-stone purchases use ON_BUY_STONE_SHOP_ITEM with this controller's shopType. Other
        /// purchases use ON_BUY_STORE_ITEM with StoreManager's current store server id. Both send
        /// the entry id and item type, and both route the reply to the succeed and fail handlers.
        /// </summary>
        private void SendBuyStoreItemRequest()
        {
            if(isEStone)
            {
                if(shopType == 1)
                {
                    SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_BUY_STONE_SHOP_ITEM, BuyStoreItemSucceed, BuyStoreItemFail);
                    cmd.AddField("shopType", shopType);
                    cmd.AddField("id", mStoreInfo.GetId());
                    cmd.AddField("type", mType);
                    SocketManager.GetInstance().Send(cmd);
                }
                else
                {
                    SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_BUY_STONE_SHOP_ITEM, BuyStoreItemSucceed, BuyStoreItemFail);
                    cmd.AddField("shopType", shopType);
                    cmd.AddField("id", mStoreInfo.GetId());
                    cmd.AddField("type", mType);
                    SocketManager.GetInstance().Send(cmd);
                }
            }
            else
            {
                SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_BUY_STORE_ITEM, BuyStoreItemSucceed, BuyStoreItemFail);
                cmd.AddField("id", mStoreInfo.GetId());
                cmd.AddField("type", mType);
                cmd.AddField("shopType",StoreManager.GetInstance().curStoreData.storeServerId);
                SocketManager.GetInstance().Send(cmd);
            }
        }

        /// <summary>
        /// Currency changes from the reply are applied first. Gold or energy purchases then
        /// broadcast buy_store_item, rebate purchases broadcast BUY_GUILD_SHOP_ITEM, and other
        /// currencies broadcast nothing before OnBuySuccess.
        /// </summary>
        private void BuyStoreItemSucceed(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);

            //服务端说给什么，就提示什么
            int type = mStoreInfo.GetCurrencyType();
            if (type == (int)MaterialController.MaterialId.GOLD || type == (int)MaterialController.MaterialId.ENERGY)
                EventNotificationCenter.GetInstance().Broadcast("buy_store_item");
            else if (type == (int)MaterialController.MaterialId.REBATE)
                EventNotificationCenter.GetInstance().Broadcast("BUY_GUILD_SHOP_ITEM");//公会商店

            OnBuySuccess();
        }

        /// <summary>
        /// Only the guild-missing status code is handled: it shows a tip, broadcasts
        /// leave_guild_recovery_3d_ui and closes all UI. Other failures do nothing here.
        /// </summary>
        private void BuyStoreItemFail(JsonValue json)
        {
            if (json.Get("sc").GetInt() == NetStatusCode.GUILD_ID_NOT_EXIST)
            {
                //提示已经不在公会中
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("has_not_in_any_guild"), true);
                EventNotificationCenter.GetInstance().Broadcast<string>("leave_guild_recovery_3d_ui", string.Empty);
                UIManager.GetInstance().CloseAllUI(true, true);//避免缓存里没有清除掉
            }
        }

        /// <summary>
        /// Builds a knapsack item from the entry's item id, price and count for the detail panel.
        /// Nothing opens if creation returns null.
        /// </summary>
        private void OnClickItemIcon(GameObject go)
        {
            KnapsackItem item = KnapsackItem.Create(mStoreInfo.GetItemId(), mStoreInfo.GetCurrency(), mStoreInfo.GetNum());
            if (item != null)
            {
                ItemDetailInfoPanelController.Create(item, detailParent.gameObject);
            }
        }
    }
}
