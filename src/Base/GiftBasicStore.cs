/*
 * Abstract base for gift-bag stores, separate from BasicStore. Subclasses must report whether they
 * are open and build their item dictionary. The title falls back to the magic store label key, the
 * refresh label defaults to empty, and the save-time hook does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public abstract class GiftBasicStore
    {
        public GiftBasicStore() { } 

        /// <summary>
        /// 商店名称.
        /// </summary>
        public virtual string storeName
        {
            get
            {
                return GuildCommonFunc.GetLanguageString("store_title_magicStore_label");
            }
        }

        /// <summary>
        /// 商店是否开放.
        /// </summary>
        public abstract bool isShopOpened
        {
            get;
        }

        /// <summary>
        /// 获取商店内商品的信息.
        /// </summary>
        public abstract Dictionary<int, GiftStoreItemInfo> GetItemsInfo();

        public virtual string RefreshLabelString
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// 保存当前刷新开始时间（用于下一次刷新的数据参考）.
        /// </summary>
        public virtual void SaveNoRefreshStartTime(long currentStartTime) { }
    }
}
