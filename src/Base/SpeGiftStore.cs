/*
 * Gift store whose items come from the VIP gift-bag configs. It is always reported as open, and
 * its name is looked up by a language key built from the te_quan gift store type.
 */
using System.Collections.Generic;

namespace Base
{
    public class SpeGiftStore : GiftBasicStore
    {

        public SpeGiftStore()
        {
        }
        public override string storeName
        {
            get
            {
                return GuildCommonFunc.GetLanguageString("gift_store_name_" + GStoreType.te_quan);
            }

        }
        public override bool isShopOpened
        {
            get { return true; }
        }
        /// <summary>
        /// Each VIP config becomes one SpeGiftStoreItemInfo under the same key. A new dictionary is
        /// returned on every call, and an empty config dictionary gives an empty result.
        /// </summary>
        public override Dictionary<int, GiftStoreItemInfo> GetItemsInfo()
        {
            Dictionary<int, GiftStoreItemInfo> itemInfos = new Dictionary<int, GiftStoreItemInfo>();
            Dictionary<int, VipConfig> infos = VipManager.GetInstance().GetVipGiftBagInfos();
            foreach (KeyValuePair<int, VipConfig> iter in infos)
            {
                SpeGiftStoreItemInfo info = new SpeGiftStoreItemInfo(iter.Value);
                itemInfos[iter.Key] = info;

            }
            return itemInfos;
        }
    }
}
