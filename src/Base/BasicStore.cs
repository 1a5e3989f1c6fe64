/*
 * Base for the stores that StoreController builds from a StoreType. Subclasses override names,
 * keys and flags, and the base constructor turns two config keys into int arrays. Those arrays
 * drive the next-free-refresh text, which picks the first configured hour later than the current
 * hour, and the refresh price, which is looked up by how many refreshes were done. The
 * shown-currency list comes from the protected showCurrencyType override and is cached on first
 * read. storeServerId derives the server-side id from the enum value.
 */
using System.Collections.Generic;

namespace Base
{
    public abstract class BasicStore
    {
        /// <summary>
        /// Hours of the day for free refreshes, stored in config order. It stays null when
        /// refreshTimeConfigKey is empty. nextRefreshTimeContent scans it in order and takes the
        /// first hour greater than the current one. Example: with [9, 12, 21] at 13:xx the result
        /// is 21, and at 22:xx no entry matches, so the text falls back to tomorrow at entry 0,
        /// which is 9.
        /// </summary>
        private int[] mRefreshTimeConfig;
        /// <summary>
        /// Refresh prices read by GetRefreshNeedCurrencyNumByCount. They are loaded only under the
        /// same condition as mRefreshTimeConfig, so a store with an empty time key has neither
        /// array.
        /// </summary>
        private int[] mRefreshNeedCurrencyNumsConfig;

        private List<int> mShowCurrencyTypes;
    

        public BasicStore()
        {
            // Only the time key gates loading, and the price key is read inside the same branch.
            // Both properties are virtual, so the derived override answers here, before the
            // derived constructor body runs.
            if (!string.IsNullOrEmpty(refreshTimeConfigKey))
            {
                mRefreshTimeConfig = GuildCommonFunc.GetIntArrayFromJson(refreshTimeConfigKey);
                mRefreshNeedCurrencyNumsConfig = GuildCommonFunc.GetIntArrayFromJson(refreshNeedCurrencyNumsConfigKey);
            }
        }

        /// <summary>
        /// 商店type.>
        /// </summary>
        public virtual StoreType storeType
        {
            get 
            { 
                return StoreType.NormalStore; 
            }
        }

        /// <summary>
        /// 商店内容显示样式类型.
        /// </summary>
        public virtual StoreContentType storeContentType
        {
            get
            {
                return StoreContentType.normal;
            }
        }

        /// <summary>
        /// 不提示免费刷新持续时间(s).
        /// </summary>
        public virtual int noPromptedTime
        {
            // 21600 seconds is six hours.
            get { return 21600; }
        }

        /// <summary>
        /// 获取产生下次免费刷新时间的时间戳参考信息.
        /// </summary>
        public virtual long preRefreshUnixTime
        {
            get { return 0l; }
        }

        /// <summary>
        /// 用于获取免费刷新时间动态创建的key.
        /// </summary>
        protected virtual string refreshTimeConfigKey
        {
            get { return string.Empty; }
        }

        public virtual float refreshDelay
        {
            get { return 5f; }
        }

        /// <summary>
        /// 用于获取需要刷新次数创建的key.
        /// </summary>
        protected virtual string refreshNeedCurrencyNumsConfigKey
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// 刷新所消耗的货币.
        /// </summary>
        public virtual int refreshNeedCurrencyType(int id)
        {
            // Maps a config index to a currency type. Any id other than 1, 2 or 3, including
            // negatives, hits default, which shares the case 0 branch and yields coupon.
            int type;
            switch (id)
            {
                default:
                case 0:
                    type = (int)CurrencyType.coupon;
                    break;
                case 1:
                    type = (int)CurrencyType.devote;
                    break;
                case 2:
                    type = (int)CurrencyType.honor;
                    break;
                case 3:
                    type = 1009;
                    break;
            }
            return type;
        }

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
        public abstract string titleBgName
        {
            get;
        }

        /// <summary>
        /// 商店是否开放.
        /// </summary>
        public abstract bool isShopOpened
        {
            get;
        }

        /// <summary>
        /// 能否显示购买按钮.
        /// </summary>
        public virtual bool canShowAddBtn
        {
            get { return true; }
        }

        /// <summary>
        ///  读取数据
        /// </summary>
        public List<int> showCurrencyTypes
        {
            get
            {
                // The override is only read while the cache is null. If a subclass returns null,
                // the cache stays null and the override is called again on the next read.
                if (mShowCurrencyTypes == null)
                    mShowCurrencyTypes = showCurrencyType;

                return mShowCurrencyTypes;
            }
        }

        /// <summary>
        /// 设置需要显示的货币.
        /// </summary>
        protected virtual List<int> showCurrencyType
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// 下次免费刷新时间.
        /// </summary>
        public virtual string nextRefreshTimeContent
        {
            get
            {
                // Only the hour of the current time is compared, and the test is strictly
                // less-than. At 11:59 an entry of 12 is chosen; at 12:00 it is not, and the next
                // larger entry is used instead.
                int curHour = GuildCommonFunc.UnixTimeToDateTime(GameManager.GetInstance().GetCurrentTime()).Hour;
                int nextRefreshHour = -1;
                foreach (int ivt in mRefreshTimeConfig)
                {
                    if (curHour < ivt)
                    {
                        nextRefreshHour = ivt;
                        break;
                    }
                }

                string refeshTimeContent = string.Empty;
                // -1 means no configured hour is left today, so the first entry is shown as
                // tomorrow's refresh hour.
                if (nextRefreshHour == -1)
                {
                    refeshTimeContent = GuildCommonFunc.GetTextFromKeyArgs(StoreString.GetInstance().store_title_tomorrow_refesh_time, mRefreshTimeConfig[0].ToString());
                }
                else
                {
                    refeshTimeContent = GuildCommonFunc.GetTextFromKeyArgs(GuildLanguageString.GetInstance().guild_title_shop_next_refresh_time, nextRefreshHour.ToString());
                }
                return refeshTimeContent;
            }
        }

        /// <summary>
        /// 根据刷新的次数,获取需要刷新数量.
        /// </summary>
        public int GetRefreshNeedCurrencyNumByCount(int refreshedCount)
        {
            return GuildCommonFunc.GetEqualOrMaxValue(refreshedCount, mRefreshNeedCurrencyNumsConfig);
        }

        /// <summary>
        /// 获取商店内商品的信息.
        /// </summary>
        public virtual Dictionary<int, StoreItemInfo> GetItemsInfo()
        {
            return null;
        }

        public virtual string RefreshLabelString
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// 保存当前刷新开始时间（用于下一次刷新的数据参考）.
        /// </summary>
        public virtual void SaveNoRefreshStartTime(long currentStartTime) { }



        /// <summary>
        /// 缓存页签ID
        /// </summary>
        public int storeServerId
        {
            get
            {
                // Server ids are shifted by one from the StoreType value: the type with enum value
                // k is sent as k + 1.
                int id = (int)storeType;
                return id + 1;
            }
        }
    }
}
