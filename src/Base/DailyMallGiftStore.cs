/*
 * Same shape as DailyGiftStore, but for the mall variant. It is always open, and its title key is
 * suffixed with GStoreType.mall. Its items come from GetCurDailyMallGfitBagConfigs(1), each
 * wrapped in a DailyMallGiftStoreItemInfo under the config's key. It keeps the empty refresh label
 * from GiftBasicStore.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public  class DailyMallGiftStore : GiftBasicStore
    {
        public DailyMallGiftStore() : base() { } 

        public override string storeName
        {
            get
            {
                return GuildCommonFunc.GetLanguageString("gift_store_name_" + GStoreType.mall);
            }
        }

        /// <summary>
        /// 商店是否开放.
        /// </summary>
        public override bool isShopOpened
        {
            get { return true; }
        }

   
        public override Dictionary<int, GiftStoreItemInfo> GetItemsInfo()
        {
            Dictionary<int, GiftStoreItemInfo> itemDic = new Dictionary<int, GiftStoreItemInfo>();

            // When the config lookup returns null, the result is an empty dictionary rather than
            // null. The dictionary is rebuilt on every call.
            Dictionary<int, DailyGiftConfig> giftBagDic = StoreManager.GetInstance().GetCurDailyMallGfitBagConfigs(1);
            if (giftBagDic != null)
            {
                foreach (KeyValuePair<int, DailyGiftConfig> dicInfo in giftBagDic)
                {
                    DailyMallGiftStoreItemInfo itemInfo = new DailyMallGiftStoreItemInfo(dicInfo.Value);
                    itemDic[dicInfo.Key] = itemInfo;
                }
            }
           
            return itemDic;
        }

    }
}
