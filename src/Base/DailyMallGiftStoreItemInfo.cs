
/*
 * Adapts a mall-type DailyGiftConfig into store item data keyed by the config's index and priced
 * at the first tier of its per-purchase price list.
 */
namespace Base
{
    /// <summary>
    /// 按天购买礼包数据封装
    /// </summary>  
    public class DailyMallGiftStoreItemInfo : GiftStoreItemInfo
    {
        /// <summary>
        /// 构造函数.注意：传入的时数据表的DailyGiftBagTable
        /// </summary>
        /// <param name="data">Data.</param>
        public DailyMallGiftStoreItemInfo(object data)
        {
            DailyGiftConfig temp = data as DailyGiftConfig;
            mId = temp.GetIndex();
            mItems = temp.GetRewardItems();
            // Both prices use count 0, the first purchase price; later tiers are applied by the
            // mall controller from the recorded purchase count.
            mCurrency = temp.GetMallCurrencyByCount(0);
            mCurrencyType = temp.GetMallCurrencyType();
            // Never marked bought here; the mall controller decides that from purchase counts and
            // limits.
            mIsBuy = 0;

            mStoreType = (int)GStoreType.eGSTOTE_MALL;
            mEventId = StoreManager.GetInstance().GetStoreDiscountEventByType(mStoreType);
            mDiscCurrency = temp.GetMallCurrencyByCount(0);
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
