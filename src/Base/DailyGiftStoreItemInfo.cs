/*
 * Adapts a DailyGiftConfig into store item data for the VIP daily gift bag, keyed by the config's
 * VIP level.
 */
using System;

namespace Base
{
    /// <summary>
    /// 按天购买礼包数据封装
    /// </summary>  
    public class DailyGiftStoreItemInfo : GiftStoreItemInfo
    {
        /// <summary>
        /// 构造函数.注意：传入的时数据表的DailyGiftBagTable
        /// </summary>
        /// <param name="data">Data.</param>
        public DailyGiftStoreItemInfo(object data)
        {
            // data must be a DailyGiftConfig; any other object makes temp null and the next line
            // throws.
            DailyGiftConfig temp = data as DailyGiftConfig;
            mId = temp.GetVipLevel();
            mItems = temp.GetRewardItems();
            // The regular price comes from the normal cost item. The discounted price at the end
            // comes from the cost item, whose type also sets the currency type.
            mCurrency = temp.GetNorCostItem().GetOffset();
            mCurrencyType = temp.GetCostItem().GetItemType();
            // The bag counts as bought when this VIP level is already in the store manager's list
            // of purchased levels.
            mIsBuy = StoreManager.GetInstance().HasBuyDayGiftBagLevel.IndexOf(mId) >= 0 ? 1 : 0;

            mStoreType = (int)GStoreType.eGSTOTE_NONE;
            mEventId = StoreManager.GetInstance().GetStoreDiscountEventByType(mStoreType);
            mDiscCurrency = temp.GetCostItem().GetOffset();
        }

        public override string GetItemName()
        {
            return LanguageManager.GetInstance().GetText("_leve_vip_daily_gift_bag_title");
        }

        public override string GetGiftBagIconName()
        {
            return "ayd_bx1_open";
        }
    }
}
