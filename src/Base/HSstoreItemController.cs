/*
 * Drives a single row of the store list and holds the data behind it. HSstoreItemController.Create
 * clones a row prefab, and Init then calls Refresh to fill the name, the icon, the price and the
 * remaining purchase count from an HSstoreItemInfo. Init also wires the buy button and the icon
 * click, and subscribes RefreshCostInfo to "cost_info_event", so ClearListeners or OnDestroy must
 * be called when the row is discarded. A buy click checks the remaining count and the currency
 * first, then sends a socket command. On success it updates the purchase count and raises
 * actBuySuccess so the owning list can refresh every row.
 */
using System;
using UnityEngine;

namespace Base {
    public class HSstoreItemController : StoreItemBaseController
    {
        //鸿烁商店item
        private GameObject itemBgEmptyObj;
        private GameObject soldLabelObj;
        private GameObject buyBtn;
        private GameObject detailParent;
        private GameObject storeDelValObj;
        private GameObject storeCronerObj;

        private UISprite iconSprite;
        private UISprite currencyIcon;
        private UILabel itemNameLabel;
        private UILabel itemNumLabel;
        private UILabel currencyVal;
        private UILabel starParent;
        private KnapsackIconView mIconView;

        /// <summary>
        /// Item type after equipment conversion. Refresh sets it, and the layout branches and
        /// OnClickStoreItem read it.
        /// </summary>
        private int mType;
        private HSstoreItemInfo mStoreInfo;

        /// <summary>
        /// Raised after a successful purchase, once the local count is updated. The list controller
        /// uses it to refresh every row's cost display.
        /// </summary>
        public System.Action actBuySuccess;
        private GameObject iconBox;

        //剩余可购买的次数label
        private BJLanguageTextPair mDailyBuyCountDes;
        private BJLanguageTextPair mBuyOverLabel;
        private BJLanguageTextPair mBuyButLabel;
        private UILabel mDailyBuyCountLabel;

        private GameObject mStoreCostObj;

        /// <summary>
        /// Dialog opened by OnClickStoreItem. SendRequest closes it and sets it to null when a
        /// purchase is refused.
        /// </summary>
        protected CostIconDialogController mCostControl;

        private const string COST_DIALOG_TITLE = "hsstore_cost_dialog_title";
        private const string COST_DIALOG_CONFIRM_NAME = "hsstore_cost_dialog_confirm";
        /// <summary>
        /// Looks up every widget by name on the behaviour. The text pairs are refreshed right away
        /// so their localised text is shown before the first Refresh.
        /// </summary>
        public HSstoreItemController(LSharpBehavior behavior) : base(behavior) {
            mStoreCostObj = mBehavior.GetCtrl("store_cost");

            itemBgEmptyObj = mBehavior.GetCtrl("store_item_icon_parent");
            soldLabelObj = mBehavior.GetCtrl("store_item_sold_label");
            buyBtn = mBehavior.GetCtrl("store_buy_btn");
            iconSprite = mBehavior.GetSprite("store_item_icon_sprite");
            currencyIcon = mBehavior.GetSprite("store_currency_icon_sprite");
            itemNameLabel = mBehavior.GetLabel("store_item_name_label");
            itemNumLabel = mBehavior.GetLabel("store_item_num_label");
            currencyVal = mBehavior.GetLabel("store_currency_val_label");
            starParent = mBehavior.GetLabel("store_item_star_parent");
            detailParent = mBehavior.GetCtrl("store_item_detail_parent");
            iconBox = mBehavior.GetCtrl("store_item_icon_box");

            // 打折
            storeDelValObj = behavior.GetCtrl("store_discountDelVal_site");
            storeCronerObj = behavior.GetCtrl("store_discountcroner_site");

            mDailyBuyCountDes = mBehavior.GetTextPair("item_can_buy_label_des");
            mDailyBuyCountDes.Refresh();
            mDailyBuyCountLabel = mBehavior.GetLabel("item_can_buy_label");
            mBuyButLabel = mBehavior.GetTextPair("store_item_buy_label");
            mBuyButLabel.Refresh();
            mBuyOverLabel = mBehavior.GetTextPair("hsstore_item_buy_over_label");
            mBuyOverLabel.Refresh();
        }
        /// <summary>
        /// The clone is activated before the controller is fetched and Init runs, so Refresh works
        /// on a live object.
        /// </summary>
        public static HSstoreItemController Create(GameObject preItem, GameObject parent, HSstoreItemInfo info) {
            var item = NGUITools.AddChild(parent, preItem);
            item.SetActive(true);
            var con = BaseBehavior.GetControllerObj<HSstoreItemController>(item);
            con.Init(info);
            return con;
        }

        /// <summary>
        /// The buy button goes straight to SendRequest, so a click there buys without the cost
        /// dialog. The listener added here has to be removed by ClearListeners or OnDestroy.
        /// </summary>
        void Init(HSstoreItemInfo info) {
            Refresh(info);
            UIEventListener.Get(buyBtn).onClick = SendRequest;
            UIEventListener.Get(itemBgEmptyObj).onClick = OnClickItemIcon;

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
        /// Fills the inherited price fields from the current info. mDiscountedVal uses the
        /// store-wide discount event from StoreManager, not a per-item value.
        /// </summary>
        protected override void InitBase() {
            mCostCurrencyNum = mStoreInfo.GetCurrency();
            mCurrencyType = mStoreInfo.GetCurrencyType();
            mEventId = StoreManager.GetInstance().GetStoreDiscountEvent();
            mDiscountedVal = DisCountActivityFactory.CalculateDiscountVal(mEventId, mCostCurrencyNum);
        }

        /// <summary>
        /// Re-reads the purchase count from StoreManager on each call, so the local HasBuyCount
        /// always starts from the manager's value. InitBase must run before the cost and discount
        /// steps below, because they read the fields it sets.
        /// </summary>
        public void Refresh(HSstoreItemInfo info) {
            mStoreInfo = info;
            mStoreInfo.HasBuyCount = StoreManager.GetInstance().GetHsItemBuyCount(mStoreInfo.GetShopType(), mStoreInfo.GetItemIndex());

            InitBase();
            mType = mStoreInfo.GetKnapsackType();
            itemNameLabel.text = KnapsackManager.GetInstance().GetItemName(mType);
            // The quality colour is applied only when a price config exists; otherwise the label
            // keeps its previous colour.
            if(WarehouseManager.GetInstance().GetItemPriceConfig(mType) != null)
                itemNameLabel.color = GlobalConfig.GetInstance().
                        GetQualityColor(WarehouseManager.GetInstance().GetItemPriceConfig(mType).GetQuality());

            // A re-used row destroys its old icon view before making a new one, so repeated
            // Refresh calls don't stack icons under itemBgEmptyObj.
            if (mIconView == null) {
                mIconView = KnapsackManager.GetInstance().CreateIconBgView(mType,
                itemBgEmptyObj, false, false);
            } else {
                GameObject.Destroy(mIconView.gameObject);
                mIconView = KnapsackManager.GetInstance().CreateIconBgView(mType,
                itemBgEmptyObj, false, false);
            }
            // The generated icon view takes the place of the placeholder sprite, reusing its depth
            // and position, and the sprite itself is hidden.
            iconSprite.gameObject.SetActive(false);
            mIconView.SetDepth(iconSprite.depth);
            mIconView.RefreshSize(125, 125);
            mIconView.gameObject.transform.localPosition = iconSprite.gameObject.transform.localPosition;

            // Types from 800001 to 809999 show a star row in place of the count label. The star
            // count falls back to 1 and a warning is logged when the equipment config is missing.
            if(mType >= 800001 && mType <= 809999){
                iconBox.SetActive(false);
                mIconView.RefreshSize(135, 135);
                itemNumLabel.gameObject.SetActive(false);
                starParent.gameObject.SetActive(true);
                int star = 1;
                HeroEquipmentConfig hqc = HeroManager.GetInstance().GetEquipmentByType(mType);
                if(hqc != null){
                    star = hqc.GetStar();
                }else{
                    BJDebug.LogWarning("id:"+mType+"的装备不在装备配置表game_config_hero_equipment中");
                }
                starParent.text = BJUtility.CreateQualityStarMini(star);
            }else if(mType >= 7001 && mType <= 7999){//宝物
                iconBox.SetActive(false);
                mIconView.RefreshSize(130, 130);
                itemNumLabel.gameObject.SetActive(true);
                starParent.gameObject.SetActive(false);
                itemNumLabel.text = mStoreInfo.GetNum().ToString();
            }else{
                    iconBox.SetActive(false);
                    itemNumLabel.gameObject.SetActive(true);
                    starParent.gameObject.SetActive(false);
                    itemNumLabel.text = mStoreInfo.GetNum().ToString();
            }

            // Order matters: CreateDiscountMark sets mDiscVarControl, which RefreshCostInfo then
            // writes the discounted price into.
            CreateDiscountMark();
            RefreshCostInfo();
            RefreshBuyCount();
            mBehavior.gameObject.SetActive(true);
        }

        /// <summary>
        /// The width passed is the price label plus the currency icon. When a discount price object
        /// is created, the cost row is moved to y = 9 to make room for it.
        /// </summary>
        private void CreateDiscountMark() {
            DisCountActivityFactory.GetInstance().CreateCornerValMark(storeCronerObj, mEventId);
            mDiscVarControl = DisCountActivityFactory.GetInstance().
                    CreateDiscountStoreValObj(storeDelValObj, 
                                              mEventId, 
                                              currencyVal.width + currencyIcon.width, mCostCurrencyNum,
                                              mCurrencyType);

            if (mDiscVarControl != null) {
                Vector3 vec = mStoreCostObj.transform.localPosition;
                vec.y = 9f;
                mStoreCostObj.transform.localPosition = vec;
            }
        }

        /// <summary>
        /// Also runs on "cost_info_event" and from the list after any purchase. It returns early
        /// once mBehavior is null. The currency icon sprite is named by the numeric currency type,
        /// so type 3 uses sprite "3". When discounted, the plain label shows the base price and the
        /// discount object shows the result price.
        /// </summary>
        public void RefreshCostInfo() {
            if (mBehavior == null) {
                return;
            }

            string spriteName = mCurrencyType.ToString();
            currencyIcon.spriteName = spriteName;

            if (mIsDiscount) {
                currencyVal.text = mCostCurrencyNum.ToString();
                if (mDiscVarControl != null) {
                    mDiscVarControl.discountValLab.text = GetResultColorValue();
                }
            } else {
                currencyVal.text = GetOriColorValue();
            }
        }

        /// <summary>
        /// With isDiscount the price goes through discount event 1005, not the mEventId used
        /// elsewhere in this row.
        /// </summary>
        public int GetCostCurrency(bool isDiscount) {
            if (isDiscount) {
                return DisCountActivityFactory.CalculateDiscountVal(1005,
                        mStoreInfo.GetCurrency());
            } else {
                return mStoreInfo.GetCurrency();
            }
        }

        /// <summary>
        /// The purchase is recorded in StoreManager with a value of 1 and also by incrementing the
        /// local count, and only then does RefreshBuyCount redraw.
        /// </summary>
        void OnBuySuccess() {
            StoreManager.GetInstance().SetHsItemBuyCount(mStoreInfo.GetShopType(), mStoreInfo.GetItemIndex(), 1);
            mStoreInfo.HasBuyCount++;
            RefreshBuyCount();

            if (actBuySuccess != null) {
                actBuySuccess();
            }
        }

        /// <summary>
        /// The label reads remaining/daily. For example, daily 3 with 3 bought shows "0/3", hides
        /// the buy button and shows the sold-out label. The test uses &lt;= 0, so a count above the
        /// daily limit is also treated as sold out.
        /// </summary>
        private void RefreshBuyCount()
        {
            mDailyBuyCountLabel.text = mStoreInfo.CanBuyCount + "/" + mStoreInfo.GetDailyBuyCount();
            mBuyOverLabel.label.gameObject.SetActive(mStoreInfo.CanBuyCount <= 0);
            buyBtn.SetActive(mStoreInfo.CanBuyCount > 0);
        }

        /// <summary>
        /// Opens a cost confirmation dialog whose confirm action is SendRequest. Items outside
        /// 800001–809999 show their count as the offset, and those inside show 0. This path assumes
        /// a price config exists for the item.
        /// </summary>
        void OnClickStoreItem(GameObject go) {
            if (IsCanBuy()) {
                var item = new KnapsackItem();
                item.SetItemType(mStoreInfo.GetKnapsackType());
                if(mType < 800001 || mType > 809999){
                    item.SetOffset(mStoreInfo.GetNum());
                } else {
                    item.SetOffset(0);
                }

                string name = KnapsackManager.GetInstance().GetItemName(item.GetItemType());

                string sColor = GlobalConfig.GetInstance().GetQualityColorString(WarehouseManager.GetInstance().GetItemPriceConfig(item.GetItemType()).GetQuality());
                string colorName = GuildCommonFunc.GetColorString(name, sColor, true);

                mCostControl = CostIconDialogController.Create(item, colorName,
                        COST_DIALOG_TITLE, COST_DIALOG_CONFIRM_NAME,
                        GetResultValue(), mStoreInfo.GetCurrencyType(),
                        SendRequest);
            }
        }

        /// <summary>
        /// Checks the remaining purchases before the currency, so a sold-out item shows the
        /// sold-out tip even when the player can't afford it.
        /// </summary>
        protected bool IsCanBuy() {
            if (mStoreInfo.CanBuyCount <= 0) {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("hsstore_item_buy_over_label"), true);
                return false;
            }

            if (!IsCurrencyEnough()) {
                Currency.CreateNoEnoughCurrencyTip(mStoreInfo.GetCurrencyType());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shared by the buy button and the cost dialog's confirm action, so both paths re-check
        /// IsCanBuy before sending.
        /// </summary>
        protected void SendRequest(GameObject go) {
            if (!IsCanBuy()) {
                if (mCostControl != null) {
                    mCostControl.OnClose(null);
                    mCostControl = null;
                }
                return;
            }

            SendBuyStoreItemRequest();
        }

        /// <summary>
        /// Sends command 22503 with the shop type as an int and the item index as a string. The
        /// result arrives through the two callbacks.
        /// </summary>
        void SendBuyStoreItemRequest()
        {
            SocketNetCommand command = new SocketNetCommand(22503,
                BuyStoreItemSucceed, BuyStoreItemFail);
            command.AddField("shopType", (int)mStoreInfo.GetShopType());
            command.AddField("itemIndex", mStoreInfo.GetItemIndex().ToString());

            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// The currency in the response is processed before the local count is updated.
        /// </summary>
        void BuyStoreItemSucceed(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            OnBuySuccess();
        }

        /// <summary>
        /// A failure is only logged, so the purchase count and the UI stay unchanged.
        /// </summary>
        void BuyStoreItemFail(JsonValue json)
        {
            BJDebug.LogCG("--------------buy hstore item  faild");
        }

        /// <summary>
        /// Builds a temporary item from type, price and count, and opens the detail panel under
        /// detailParent only if creation succeeded.
        /// </summary>
        void OnClickItemIcon(GameObject go) {
            KnapsackItem item = KnapsackItem.Create(mStoreInfo.GetKnapsackType(),
                mStoreInfo.GetCurrency(), mStoreInfo.GetNum());
            if(item != null)
                ItemDetailInfoPanelController.Create(item, detailParent.gameObject);
        }
    }

    //鸿烁商店item信息
    public class HSstoreItemInfo
    {
        /// <summary>
        /// Purchases made so far. Init resets it to 0, and HSstoreItemController.Refresh overwrites
        /// it from StoreManager.
        /// </summary>
        private int mHasBuyCount;
        private HSshopType mShopType;  /**类型*/
        private int mItemIndex;
        /// <summary>
        /// Daily purchase limit. CanBuyCount is this minus mHasBuyCount.
        /// </summary>
        private int mDailyBuyCount;/**次数*/
        private int mKnapsackType;/**类型*/
        private int mNum;  /**数量*/
        private int mCurrency;  /**总价*/
        private int mCurrencyType;  /**货币类型*/
        /// <summary>
        /// mLevelStart and mLevelEnd form an inclusive hero-level range. The list uses it to decide
        /// both item visibility and which tabs open.
        /// </summary>
        private int mLevelStart;

        private int mLevelEnd;
        public HSstoreItemInfo(JsonValue json)
        {
            Init(json);
        }

        /// <summary>
        /// costInfo is re-parsed from its string form, and only its first entry is read, so any
        /// further cost entries are ignored.
        /// </summary>
        public void Init(JsonValue json)
        {
            mShopType = (HSshopType)json.Get("shopType").GetInt();
            mItemIndex = json.Get("itemIndex").GetInt();
            mDailyBuyCount = json.Get("dailyBuyCount").GetInt();
            mKnapsackType = json.Get("knapsackType").GetInt();
            mNum = json.Get("num").GetInt();

            JsonValue costInfo = JsonUtility.ToObjectFromJS(json.Get("costInfo").ToString());
            mCurrencyType = costInfo.Get(0).Get("type").GetInt();
            mCurrency = costInfo.Get(0).Get("num").GetInt();

            mLevelStart = json.Get("levelStart").GetInt();
            mLevelEnd = json.Get("levelEnd").GetInt();

            mHasBuyCount = 0;
        }

        public int HasBuyCount
        {
            get
            {
                return mHasBuyCount;
            }
            set
            {
                mHasBuyCount = value;
            }
        }

        /// <summary>
        /// Not clamped: with a limit of 2 and 3 bought it returns -1, and callers test &lt;= 0.
        /// </summary>
        public int CanBuyCount
        {
            get
            {
                return mDailyBuyCount - mHasBuyCount;
            }
        }

        public HSshopType GetShopType()
        {
            return mShopType;
        }

        public int GetItemIndex()
        {
            return mItemIndex;
        }

        public int GetDailyBuyCount()
        {
            return mDailyBuyCount;
        }

        /// <summary>
        /// Equipment types are converted with KnapsackItem.ConvertEquipType, so the returned value
        /// can differ from the configured knapsackType.
        /// </summary>
        public int GetKnapsackType() {
            if (KnapsackManager.GetInstance().IsEquipmentKnapsack(mKnapsackType)) {
                return KnapsackItem.ConvertEquipType(mKnapsackType);
            }

            return mKnapsackType;
        }

        public int GetNum()
        {
            return mNum;
        }

        public int GetCurrency()
        {
            return mCurrency;
        }

        public int GetCurrencyType() {
            return mCurrencyType;
        }

        public int GetLevelStart()
        {
            return mLevelStart;
        }

        public int GetLevelEnd()
        {
            return mLevelEnd;
        }
    }
}
