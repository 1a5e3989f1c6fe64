/*
 * Drives one mall daily gift item whose price rises with the number already bought, under a
 * purchase limit set per VIP level. Create instantiates the prefab and calls InitData. InitData
 * looks up the DailyGiftConfig by item id, uses the key to choose between a box sprite and the
 * first reward's icon, fills the UI and subscribes to cost_info_event until OnDestroy. Purchase
 * counts live in the store manager's count table for the none store type, keyed by config index.
 * OnBuyItemBtn checks these counts, the confirm dialog sets the quantity through SetBuyNum, and
 * BuyStoreItemSucceed adds that quantity before RefreshBtn redraws the price and the remaining
 * count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// Activity item controller.
    /// </summary>
    public class DailyMallStoreItemController : GBStoreItemController
    {
        /// <summary>
        /// Box sprites are chosen by the name-icon map's icon value: 1 uses the third, 2 the
        /// second, anything else the first.
        /// </summary>
        private const string ICON_SPRITE_NAME_1 = "icon_cheng_zonghebao";
        private const string ICON_SPRITE_NAME_2 = "icon_zi_zonghebao";
        private const string ICON_SPRITE_NAME_3 = "icon_lan_zonghebao";

        /// <summary>
        /// Key passed to Create; it decides box versus item display and looks up the name and icon
        /// in mNameIconMaps.
        /// </summary>
        private int mKey;

        private UISprite mIconBoxSprite;

        private UILabel itemNameLabel1;

        private GameObject mKnapItemIcon;
        private GameObject mPreItem;

        private Dictionary<int, JsonValue> mNameIconMaps;

        private DailyGiftConfig mConfig;

        private UILabel mTipLab;

        /// <summary>
        /// Quantity sent in the buy request; reset to 1 each time the dialog opens and updated by
        /// the dialog through SetBuyNum.
        /// </summary>
        private int mBuyNum = 1;

        private bool mIsBox = true;

        #region 接口


        /// <summary>
        /// 打开宝箱界面
        /// </summary>
        /// <param name="preItem">Pre item.</param>
        /// <param name="parent">Parent.</param>
        /// <param name="info">Info.</param>
        /// <param name="key">Key.</param>
        public static DailyMallStoreItemController Create(
            GameObject preItem,
			GameObject parent,
            GiftStoreItemInfo info,
            int key)
        {
			GameObject tempObjItem = NGUITools.AddChild(parent, preItem);
			// The GameObject is named after the store item id.
			tempObjItem.name = info.GetId().ToString();
            BaseBehavior.Create(tempObjItem, "Base.DailyMallStoreItemController");
            var controller = BaseBehavior.GetControllerObj<DailyMallStoreItemController>(tempObjItem);
            controller.InitData(info, key);
			tempObjItem.SetActive(true);

            return controller;
        }

        #endregion

        #region 初始化
        /// <summary>
        /// 构造函数
        /// </summary>
        public DailyMallStoreItemController(LSharpBehavior behavior) : base(behavior)
        {
            mNameIconMaps = StoreManager.GetInstance().GetMallItemNameIconMaps();
            itemNameLabel1 = behavior.GetLabel("store_item_name_label1");

            mIconBoxSprite = behavior.GetSprite("store_item_icon_sprite2");
            mKnapItemIcon = behavior.GetCtrl("store_item_icon_sprite1");
            mPreItem = behavior.GetCtrl("ComKnapsackItem");

			mTipLab = mBehavior.GetLabel("mallBuyCountTipLab");
        }

        /// <summary>
        /// 初始化礼包数据
        /// </summary>
        /// <param name="info">Info.</param>
        /// <param name="key"></param>
        protected void InitData(GiftStoreItemInfo info, int key)
        {
            // 获取本地配置文件
            mConfig = StoreManager.GetInstance().GetCurDailyMallGfitBagConfigs((int)GStoreType.eGSTOTE_NONE)[info.GetId()];
            // The currency type comes from the config rather than from the store info.
            mCurrencyType = mConfig.GetMallCurrencyType();

            itemBgEmptyObj.GetComponent<UISprite>().spriteName = "hd_icon bg";
            mKey = key;

            // Keys 90001 through 90099 show a box sprite named from the name-icon map; every other
            // key shows the first reward item's own icon and name.
            if (key > 90000 && key < 90100)
            {
                mIsBox = true;
            }
            else
            {
                mIsBox = false;
            }    
            
            // 刷新数据
            RefreshData(info);

            // Handlers are bound after RefreshData, so clicks see mConfig and mStoreInfo already
            // filled.
            UIEventListener.Get(buyBtn).onClick = OnBuyItemBtn;
            UIEventListener.Get(itemBgEmptyObj).onClick = OnClickItem;

            // Any cost_info_event redraws the price; OnDestroy removes this listener.
            EventNotificationCenter.GetInstance().AddListener("cost_info_event", RefreshCostInfo);
        }


        public override void RefreshCostInfo()
        {
            // Returns early for event callbacks that arrive after the behavior is gone.
            if (mBehavior == null)
            {
                return;
            }

            // Currency icons are named by the currency type number.
            string spriteName = mCurrencyType.ToString();

            currencyIcon.spriteName = spriteName;
            int buyNum = 0;
            if (StoreManager.GetInstance().mBuyItemCountList[(int)GStoreType.eGSTOTE_NONE].ContainsKey(mConfig.GetIndex()))
            {
                buyNum = StoreManager.GetInstance().mBuyItemCountList[(int)GStoreType.eGSTOTE_NONE][mConfig.GetIndex()];
            }
            // The tip is shown first because RefreshBtn hides it again when the VIP limit is 0,
            // meaning unlimited.
            mTipLab.gameObject.SetActive(true);
            RefreshBtn();
            // Price for the next purchase, e.g. with 2 already bought and prices [10,20,40] this
            // shows 40.
            currencyVal.text = mConfig.GetMallCurrencyByCount(buyNum) + string.Empty;

            mDiscCurrencyVal.text = mCostCurrencyNum + string.Empty;
            mDiscCurrencyIcon.spriteName = spriteName;

            // The struck-through original price shows only while a discount applies.
            if (mIsDiscount)
            {
                storeDelValObj.SetActive(true);
            }
            else
            {
                storeDelValObj.SetActive(false);
            }
        }

        public void OnClickItem(UnityEngine.GameObject go)
        {
            ShowItemsController.Create(null, mStoreInfo.GetItems(), GetItemNameBeyKey());
        }

        /// <summary>
        /// 购买礼包
        /// </summary>
        /// <param name="go"></param>
        private void OnBuyItemBtn(GameObject go)
        {
            // Limit for the player's current VIP level; 0 means unlimited.
            int mallBuyCount = mConfig.GetVipBuyCount(PlayerInfo.GetInstance().GetVipLevel());
            int buyNum = 0;
            if (StoreManager.GetInstance().mBuyItemCountList[(int)GStoreType.eGSTOTE_NONE].ContainsKey(mConfig.GetIndex()))
            {
                buyNum = StoreManager.GetInstance().mBuyItemCountList[(int)GStoreType.eGSTOTE_NONE][mConfig.GetIndex()];
            }
            // Stops at the limit: with a limit of 3 and 3 already bought, a tip shows and the
            // button is redrawn as sold out.
            if (mallBuyCount != 0 && StoreManager.GetInstance().mBuyItemCountList[(int)GStoreType.eGSTOTE_NONE].ContainsKey(mConfig.GetIndex())
				&& StoreManager.GetInstance().mBuyItemCountList[(int)GStoreType.eGSTOTE_NONE][mConfig.GetIndex()] >= mallBuyCount)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("mallCountNotEnought"), true);
                RefreshBtn();
                return;
            }
            // The cost item is priced at the next single purchase, and the player must hold at
            // least that much of the mall currency to open the dialog.
            KnapsackItem item = new KnapsackItem();
            item.SetItemType(mConfig.GetMallCurrencyType());
            item.SetOffset(mConfig.GetMallCurrencyByCount(buyNum));
            if (KnapsackManager.GetInstance().GetItemNum(mConfig.GetMallCurrencyType()) < mConfig.GetMallCurrencyByCount(buyNum))
            {
                Currency.CreateNoEnoughCurrencyTip(mConfig.GetMallCurrencyType());
                return;
            }
            var controller = CostItemsDialogController.Create(mStoreInfo.GetItems(), item, string.Empty, GetItemNameBeyKey(), SendRequest, "cost_confirm", true);
            // Unlimited items cap the dialog at 500; otherwise it is capped at what remains, e.g.
            // a limit of 5 with 2 bought gives 3.
            if (mallBuyCount == 0)
            {
                controller.MaxBuyNum = 500;
            }
            else
            {
                controller.MaxBuyNum = mallBuyCount - buyNum;
            }
            controller.mallItemId = mStoreInfo.GetId();
            controller.InitCountModel();
            controller.SetBuyItemNumDele = SetBuyNum;
            // Quantity starts at 1 and changes only when the dialog calls SetBuyNum.
            mBuyNum = 1;
        }

        /// <summary>
        ///    刷新数据
        /// </summary>
        public void RefreshData(GiftStoreItemInfo info)
        {

            currencyVal.gameObject.transform.localPosition = new Vector3(-115f, -2, 0); // 控件的位置不同，刷新下位置
            buyBtnLabel.gameObject.transform.localPosition = new Vector3(80, 0, 0);         // 控件的位置不同，刷新下位置

            // mStoreInfo must be set before InitBase and the refresh calls below, all of which
            // read it.
            mStoreInfo = info;
            InitBase();

            mType = mStoreInfo.GetItemId();
            mTitleVipLabel.text = string.Empty;
            mGiftBagIcon.spriteName = mStoreInfo.GetGiftBagIconName();
            itemNameLabel.gameObject.SetActive(false);
            itemNameLabel1.gameObject.SetActive(true);

            buyBtnLabel.text = LanguageManager.GetInstance().GetText(STORE_ITEM_BUY_LABEL);
            buyedBtnLabel.text = LanguageManager.GetInstance().GetText("store_item_buyed_label"); // 按钮显示已经购买
            RefreshCostInfo();
            SetBuyFlag();
            ShowBoxOrItem();
            // Called for its side effects: it sets the name label and, for boxes, the box sprite;
            // the returned name is discarded.
            GetItemNameBeyKey();

            mBehavior.gameObject.SetActive(true);
        }

        private void ShowBoxOrItem()
        {
            if (mIsBox)
            {
                mIconBoxSprite.gameObject.SetActive(true);
                mPreItem.SetActive(false);
                mGiftBagIcon.gameObject.SetActive(false);
            }
            else
            {
                mIconBoxSprite.gameObject.SetActive(false);
                mGiftBagIcon.gameObject.SetActive(false);
                // Builds an item icon from the first reward, so non-box items need at least one
                // reward; the effect method is invoked on the icon view by its name.
                GameObject knapItem = KnapsackItemController.Create(mPreItem, mKnapItemIcon, mStoreInfo.GetItems()[0]);
                KnapsackIconView iconView = knapItem.GetComponentInChildren<KnapsackIconView>();
                iconView.CallMethod("CreateEidolonEffect", true);
                RefreshEquipStar(mStoreInfo.GetItems()[0], knapItem);
            }
        }

        /// <summary>
        /// 获取物品的名字
        /// </summary>
        /// <returns></returns>
        public string GetItemNameBeyKey()
        {
            if (mIsBox)
            {
                // A key not in the map leaves the label and sprite unchanged and returns an empty
                // name.
                if (mNameIconMaps.ContainsKey(mKey))
                {
                    itemNameLabel1.text = mNameIconMaps[mKey].Get("name").GetString();

                    if (mNameIconMaps[mKey].Get("icon").GetInt() == 1)
                    {
                        mIconBoxSprite.spriteName = ICON_SPRITE_NAME_3;
                    }
                    else if (mNameIconMaps[mKey].Get("icon").GetInt() == 2)
                    {
                        mIconBoxSprite.spriteName = ICON_SPRITE_NAME_2;
                    }
                    else
                    { 
                        mIconBoxSprite.spriteName = ICON_SPRITE_NAME_1;
                    }	
                    return itemNameLabel1.text;
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                // Non-box items take their name from the first reward's item type.
                itemNameLabel1.text = KnapsackManager.GetInstance().GetItemName(mStoreInfo.GetItems()[0].GetItemType());
                return itemNameLabel1.text;
            }
        }

        protected void RefreshEquipStar(KnapsackItem item, GameObject itemObj)
        {
            KnapsackItemController knapsackItemController = BaseBehavior.GetControllerObj<KnapsackItemController>(itemObj);
            int itemId = item.GetItemType();
            // Only equipment gets star marks; other items stay as created.
            if (GlobalConfig.GetInstance().IsEquipmentById(itemId))
            {
                HeroEquipmentConfig heroEquipmentConfig = HeroManager.GetInstance().GetEquipmentByType(itemId);
                knapsackItemController.RefreshEquipmentStar(heroEquipmentConfig.GetStar(), "xx|");
            }
        }

        #endregion

        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("cost_info_event", RefreshCostInfo);
        }

        public void SetBuyNum(int num)
        {
            mBuyNum = num;
        }


        /// <summary>
        /// shopType 1 and the store id identify the item; buyNum is whatever quantity the dialog
        /// last reported.
        /// </summary>
        protected override void SendBuyStoreItemRequest()
        {
            SocketNetCommand cmd = new SocketNetCommand(
                    NetProtocol.ON_BUY_MALL_SHOP, 
                    new SystemDelegate.NetDelegate(BuyStoreItemSucceed), 
                    new SystemDelegate.NetDelegate(BuyStoreItemFail));
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            cmd.AddField("shopType", 1);
            cmd.AddField("id", mStoreInfo.GetId());
            cmd.AddField("buyNum", mBuyNum);
            SocketManager.GetInstance().Send(cmd);
        }

        protected override void BuyStoreItemSucceed(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true);
            // Adds the bought quantity to the count for this config index, starting a new entry
            // when none exists, e.g. 2 bought then 3 more makes 5.
            if (StoreManager.GetInstance().mBuyItemCountList[(int)GStoreType.eGSTOTE_NONE].ContainsKey(mConfig.GetIndex()))
            {
                StoreManager.GetInstance().mBuyItemCountList[(int)GStoreType.eGSTOTE_NONE][mConfig.GetIndex()] += mBuyNum;
            }
            else
            {
                StoreManager.GetInstance().mBuyItemCountList[(int)GStoreType.eGSTOTE_NONE][mConfig.GetIndex()] = mBuyNum;
            }
            // RefreshBtn then advances the price tier and the remaining count from the new total.
            RefreshBtn();
        }

        private void RefreshBtn()
        {
            int buyNum = 0;
            int mallBuyCount = mConfig.GetVipBuyCount(PlayerInfo.GetInstance().GetVipLevel());
            if (StoreManager.GetInstance().mBuyItemCountList[(int)GStoreType.eGSTOTE_NONE].ContainsKey(mConfig.GetIndex()))
            {
                buyNum = StoreManager.GetInstance().mBuyItemCountList[(int)GStoreType.eGSTOTE_NONE][mConfig.GetIndex()];
            }
            // With no limit the item never shows as bought and the tip stays hidden.
            if (mallBuyCount == 0)
            {
                mStoreInfo.SetIsBuy(0);
                SetBuyFlag();
                mTipLab.gameObject.SetActive(false);
                return;
            }

            currencyVal.text = mConfig.GetMallCurrencyByCount(buyNum) + string.Empty;
            // Remaining purchases, e.g. a limit of 5 with 3 bought shows 2 in green; at 0 the tip
            // turns red and the item is flagged as bought.
            if (mallBuyCount - buyNum > 0)
            {
                mTipLab.text = string.Format(LanguageManager.GetInstance().GetText("mallBuyCountTipLab"), mallBuyCount - buyNum);

                mTipLab.color = Color.green;
            }
            else
            {
                mTipLab.text = LanguageManager.GetInstance().GetText("mallCountNotEnought");

                mTipLab.color = Color.red;
                mStoreInfo.SetIsBuy(1);
                SetBuyFlag();
            }
        }
    }
}
