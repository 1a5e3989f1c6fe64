/*
 * Loads item-price, gift-item, zone-action and flower-action configs into id-keyed dictionaries
 * and answers lookups on them, and keeps the temporary backpack end time from the player-info
 * event. The most recently constructed instance is the static one returned by GetInstance. Init
 * must be driven as an enumerator before lookups return data, since it fills the tables and
 * registers the fetch_player_info listener; Clear undoes the registration and empties the tables.
 */
using System.Collections.Generic;

namespace Base
{
    /// <summary>
    /// 仓库：物品价格与礼包配置、空间互动配置、临时背包
    /// </summary>
    public class WarehouseManager : IBaseManager
    {
        private const string ITEM_PRICE_CONFIG = "GameConfigItemPrice";
        private const string GIFT_ITEM_CONFIG = "GameConfigGiftItem";
        private const string ZONE_ACTION_CONFIG = "GameConfigZoneAction";
        private const string FLOWER_ACTION_CONFIG = "GameConfigFlowerAction";
        private const string ROOT_KEY = "root";

        private static WarehouseManager instance_ = null;

        private LSharpBehavior mBehavior;
        private Dictionary<int, ItemPriceConfig> itemPriceDic_ = new Dictionary<int, ItemPriceConfig>();
        private Dictionary<int, GiftItemConfig> giftItemDic_ = new Dictionary<int, GiftItemConfig>();
        private Dictionary<int, ZoneAction> zoneActions_ = new Dictionary<int, ZoneAction>();
        private Dictionary<int, ZoneAction> flowerActions_ = new Dictionary<int, ZoneAction>();
        //临时背包到期时间
        private long tempWarehouseEndTime_;

        /// <summary>
        /// Constructing a new manager removes the previous instance's fetch_player_info listener,
        /// so only the newest one records the end time.
        /// </summary>
        public WarehouseManager(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            if (instance_ != null)
            {
                instance_.Destroy();
            }
            instance_ = this;
        }

        public static WarehouseManager GetInstance()
        {
            return instance_;
        }

        private void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("fetch_player_info", NetLoadInfo);
        }

        public System.Collections.IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("fetch_player_info", NetLoadInfo);
            // Tables are emptied first so rows absent from a reloaded config do not linger; within
            // one load, a duplicate id keeps the later row because the indexer overwrites.
            Reset();
            JsonValue json = BJUtility.LoadJsonConfig(ITEM_PRICE_CONFIG).Get(ROOT_KEY);
            for (int i = 0; i < json.GetLength(); i++)
            {
                ItemPriceConfig config = new ItemPriceConfig(json.Get(i));
                itemPriceDic_[config.GetItemId()] = config;
            }
            // Yielding between configs lets whatever drives the enumerator resume the load in
            // steps.
            yield return 1;
            json = BJUtility.LoadJsonConfig(GIFT_ITEM_CONFIG).Get(ROOT_KEY);
            for (int i = 0; i < json.GetLength(); i++)
            {
                GiftItemConfig config = new GiftItemConfig();
                config.Init(json.Get(i));
                giftItemDic_[config.GetItemId()] = config;
            }
            yield return 1;
            json = BJUtility.LoadJsonConfig(ZONE_ACTION_CONFIG).Get(ROOT_KEY);
            for (int i = 0; i < json.GetLength(); i++)
            {
                ZoneAction action = new ZoneAction(json.Get(i));
                zoneActions_[action.id] = action;
            }
            // Flower actions reuse the ZoneAction type and follow zone actions with no yield
            // between them.
            json = BJUtility.LoadJsonConfig(FLOWER_ACTION_CONFIG).Get(ROOT_KEY);
            for (int i = 0; i < json.GetLength(); i++)
            {
                ZoneAction action = new ZoneAction(json.Get(i));
                flowerActions_[action.id] = action;
            }
            yield return 1;
        }

        /// <summary>
        /// Only the four tables are cleared; tempWarehouseEndTime_ keeps its last value.
        /// </summary>
        private void Reset()
        {
            itemPriceDic_.Clear();
            giftItemDic_.Clear();
            zoneActions_.Clear();
            flowerActions_.Clear();
        }

        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);
            Reset();
            Destroy();
        }

        public void NetLoadInfo(JsonValue userJson)
        {
            // The end time comes from the tempBackpackEndTime field of each fetch_player_info
            // payload, overwriting the previous value.
            tempWarehouseEndTime_ = userJson.Get("tempBackpackEndTime").GetLong();
        }

        public ItemPriceConfig GetItemPriceConfig(int itemId)
        {
            // Unknown ids return null instead of throwing.
            if (itemPriceDic_.ContainsKey(itemId))
                return itemPriceDic_[itemId];
            return null;
        }

        public int GetItemPrice(int itemId, string equipId = null)
        {
            ItemPriceConfig config = GetItemPriceConfig(itemId);
            // Items without a price config price at 0; GetItemCurrencyType likewise gives 0.
            return config == null ? 0 : config.GetPrice();
        }

        public int GetItemCurrencyType(int itemId, string equipId)
        {
            ItemPriceConfig config = GetItemPriceConfig(itemId);
            return config == null ? 0 : config.GetCurrencyType();
        }

        /// <summary>
        /// 名字按品质着色，没有价格配置的保持原色
        /// </summary>
        public void RefreshItemNameLabColor(UILabel label, int itemId)
        {
            ItemPriceConfig config = GetItemPriceConfig(itemId);
            if (config != null)
            {
                label.color = GlobalConfig.GetInstance().GetQualityColor(config.GetQuality());
            }
        }

        public bool IsGiftItem(int itemId)
        {
            return giftItemDic_.ContainsKey(itemId);
        }

        public GiftItemConfig GetGiftItemConfig(int itemId)
        {
            if (giftItemDic_.ContainsKey(itemId))
                return giftItemDic_[itemId];
            return null;
        }

        public Dictionary<int, ZoneAction> GetZoneActions()
        {
            // The live dictionary is returned, so changes made by a caller alter the manager's
            // table; GetFlowerActions behaves the same way.
            return zoneActions_;
        }

        public Dictionary<int, ZoneAction> GetFlowerActions()
        {
            return flowerActions_;
        }

        public long GetCountdown()
        {
            // Returns the stored end time itself; nothing is subtracted from the current time
            // here.
            return tempWarehouseEndTime_;
        }

        public List<HeroEquipmentInfo> GetTempEquipmentList()
        {
            // The values are copied into a new list, so adding or removing entries does not touch
            // HeroManager's map.
            return new List<HeroEquipmentInfo>(HeroManager.GetInstance().GetTempEquipmentMap().Values);
        }
    }
}
