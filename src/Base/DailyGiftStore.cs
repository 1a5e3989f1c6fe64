/*
 * A gift-bag store that is always open. It builds its items from the daily gift configs that
 * StoreManager selects by VIP level, wrapping each one in a DailyGiftStoreItemInfo under the same
 * key. Its title key appends GStoreType.mei_ri to a fixed prefix, and it supplies a localized
 * refresh label.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public  class DailyGiftStore : GiftBasicStore
    {
        public DailyGiftStore() : base() { } 

        public override string storeName
        {
            get
            {
                return GuildCommonFunc.GetLanguageString("gift_store_name_" + GStoreType.mei_ri);
            }
        }

        /// <summary>
        /// 商店是否开放.
        /// </summary>
        public override bool isShopOpened
        {
            get { return true; }
        }

        public override string RefreshLabelString
        {
            get
            {
                return LanguageManager.GetInstance().GetText("gift_store_refresh_label");
            }
        }

   
        public override Dictionary<int, GiftStoreItemInfo> GetItemsInfo()
        {
            Dictionary<int, GiftStoreItemInfo> itemDic = new Dictionary<int, GiftStoreItemInfo>();

            // A null config map leaves the result as an empty dictionary, never null. A fresh
            // dictionary is built on every call, so callers get no shared state.
            Dictionary<int, DailyGiftConfig> giftBagDic = StoreManager.GetInstance().GetCurDailyGfitBagConfigsByVipLv();
            if (giftBagDic != null)
            {
                foreach (KeyValuePair<int, DailyGiftConfig> dicInfo in giftBagDic)
                {
                    DailyGiftStoreItemInfo itemInfo = new DailyGiftStoreItemInfo(dicInfo.Value);
                    itemDic[dicInfo.Key] = itemInfo;
                }
            }
           
            return itemDic;
        }
    }
}
