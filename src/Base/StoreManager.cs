/*
 * Holds store configuration and per-player purchase state as a singleton, built from JSON config
 * files and from player data the server sends. The constructor replaces any earlier instance,
 * removing that instance's event listeners, and subscribes to the player-info and
 * all-managers-ready events. Init must run before player info arrives, because it allocates the
 * tables that the update methods fill; it loads the four config files one after another, yielding
 * between them. Once every manager reports ready, navigation paths for the guild and arena shops
 * are registered; Clear removes them and drops the per-store arrays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SystemDelegate;
using JsonCSTool;

namespace Base
{
    public class StoreManager : IBaseManager
    {
        //店铺顺序配置
        private int[] mStoreShowSequenceConfig = null;

        //每日奖励礼包配置<礼包索引,<vip等级,配置>>
        private Dictionary<int, Dictionary<int, DailyGiftConfig>> mDailyGiftBagConfigMaps = null;
        //存放每日商品购买次数<商品类型，<商品id,购买次数>>
        public Dictionary<int, Dictionary<int, int>> mBuyItemCountList = new Dictionary<int, Dictionary<int, int>>();
        //每日商品配置
        private Dictionary<int, Dictionary<int, DailyGiftConfig>> mDailyMallGiftBagConfigMaps = null;
        //商品名与图标的映射
        private Dictionary<int, JsonCSTool.JsonValue> mDailyMallNameIconMaps = null;
        //已购买的每日商品礼包礼包vip等级列表
        public List<int> HasBuyMallGiftBagList = new List<int>();
        //已购买的每日奖励礼包vip等级列表
        public List<int> HasBuyDayGiftBagLevel = new List<int>();
        // hs商店配置
        private  Dictionary<HSshopType, Dictionary<int, HSstoreItemInfo>> mHSstoreConfig = null; //<商店类型，<节点编号, 节点信息>>

        /// <summary>
        /// One purchase count for one node of one hero-story shop; the JSON constructor reads the
        /// short keys st, ii and bc.
        /// </summary>
        private class HSstoreBuyRecordInfo
        {
            public HSshopType shopType;
            public int itemIndex;
            public int buyCount;

            public HSstoreBuyRecordInfo(JsonCSTool.JsonValue json)
            {
                shopType = (HSshopType)json.Get("st").GetInt();
                itemIndex = json.Get("ii").GetInt();
                buyCount = json.Get("bc").GetInt();
            }

            public HSstoreBuyRecordInfo(HSshopType st, int ii, int bc)
            {
                shopType = st;
                itemIndex = ii;
                buyCount = bc;
            }
        }

        /// <summary>
        /// Allocated in Init; until then the hero-story update and lookup methods cannot be used.
        /// </summary>
        private Dictionary<HSshopType, Dictionary<int, HSstoreBuyRecordInfo>> mHSstoreBuyRecord = null; //<商店类型，<节点编号, 购买记录>>

        // 道具装备化数据
        private  Dictionary<int, ShopEquipmentConfig> mShopEquipMap = new Dictionary<int, ShopEquipmentConfig>();     
        // 配置文件的名字
        private readonly string HS_STORE_SHOP_CONFIG = "GameConfigHeroStoryShop";
        private readonly string DAILY_GIFT_STORE_SHOP_CONFIG = "GameConfigVipDailyReward";
        private readonly string DAILT_MALL_SHOP_CONFIG = "GameConfigShopMystery";
        private readonly string DAILT_MALL_REWARD_CONFIG = "GameConfigRewardDrop";
        private readonly string SHOP_EQUIPMENT_CONFIG = "GameConfigShopEquipment";
        #region Impliment
        /// <summary>
        /// The most recently constructed manager; GetInstance returns it.
        /// </summary>
        private static StoreManager mInstance;

        public StoreManager(LSharpBehavior behavior)
        {
            // Only the previous instance's listeners are removed; no other state of that instance
            // is touched.
            if (mInstance != null)
                mInstance.Destroy();
            mInstance = this;
            EventNotificationCenter.GetInstance().AddListener<JsonCSTool.JsonValue>("fetch_player_info", UpdatePlayerInfo);
            EventNotificationCenter.GetInstance().AddListener("Manager_All_Init_Complete", OnAllManagerInitComplete);
        }

        private void Destroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<JsonCSTool.JsonValue>("fetch_player_info", UpdatePlayerInfo);
            EventNotificationCenter.GetInstance().RemoveListener("Manager_All_Init_Complete", OnAllManagerInitComplete);
        }

        public static StoreManager GetInstance()
        {
            return mInstance;
        }

        static readonly string guildShopPath = "GuildShop";
        static readonly string arenaShopPath = "ArenaShop";

        /// <summary>
        /// Handlers are registered only after every manager has reported ready, so
        /// NavigationDataManager.instance is used only from that point on.
        /// </summary>
        private void OnAllManagerInitComplete()
        {
            NavigationDataManager.instance.RegisterPathHandler(guildShopPath, OnOpenStore);
            NavigationDataManager.instance.RegisterPathHandler(arenaShopPath, OnOpenStore);
        }

        /// <summary>
        /// The path must match one of the two registered strings exactly; null, empty or any other
        /// path does nothing.
        /// </summary>
        private void OnOpenStore(string path)
        {
            if (string.IsNullOrEmpty(path))
                return;
            
            if (path.Equals(guildShopPath))
                ShowStore(StoreType.GuildStore);
            else if (path.Equals(arenaShopPath))
                ShowStore(StoreType.ArenaStore);
        }
        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);

            // The arrays are indexed by StoreType cast to int, so every store type used with them
            // must have a value from 0 to 7.
            int storeMaxCount = 8;
            mStoreInfos = new StoreInfo[storeMaxCount];
            mStoreData = new BasicStore[storeMaxCount];
            // Both hero-story tables are keyed by the HSshopType enum and use this comparer
            // instead of the default one.
            mHSstoreConfig = new Dictionary<HSshopType, Dictionary<int, HSstoreItemInfo>>(new FastEnumIntEqualityComparer<HSshopType>());
            mHSstoreBuyRecord = new Dictionary<HSshopType, Dictionary<int, HSstoreBuyRecordInfo>>(new FastEnumIntEqualityComparer<HSshopType>()); 
                
            mDailyGiftBagConfigMaps = new Dictionary<int, Dictionary<int, DailyGiftConfig>>();
            mDailyMallGiftBagConfigMaps = new Dictionary<int, Dictionary<int, DailyGiftConfig>>();
            mDailyMallNameIconMaps = new Dictionary<int, JsonValue>();
            mCurStoreType = StoreType.EStoneStore;
            LoadHsStoreConfig();
            // Each yield hands control back to the runner between config loads, so the four files
            // are parsed over several steps, in this order.
            yield return 1;
            InitGiftBagConfigs();
            yield return 1;
            InitMallConfigs();
            yield return 1;
            InitShopEquipmentConfigs();
            yield return 1;
        }

        /// <summary>
        /// Runs on every "fetch_player_info" broadcast; the gift and mall updates read the same
        /// JSON keys and write separate fields.
        /// </summary>
        private void UpdatePlayerInfo(JsonCSTool.JsonValue json)
        {
            UpdateHSstoreInfo(json);
            UpdateGiftBagStoreInfo(json);
            UpdateMallGiftBagStoreInfo(json);   
            UpdataBuyCountList(json);
        }

        private void UpdataBuyCountList(JsonValue json)
        {
            JsonValue listJson = json.Get("mysteryShopInfo");
            // The dictionary for key 1 is created on the first update and then kept and reused by
            // later updates.
            if (!mBuyItemCountList.ContainsKey(1))
                mBuyItemCountList[1] = new Dictionary<int, int>();

            for (int i = 0; i < listJson.GetLength(); ++i )
            {
                mBuyItemCountList[1][listJson.Get(i).Get("id").GetInt()] = listJson.Get(i).Get("buyCount").GetInt();
            }
        }

        private void InitGiftBagConfigs()
        {
            JsonValue configJson = BJUtility.LoadJsonConfig(DAILY_GIFT_STORE_SHOP_CONFIG).Get("root");
            for (int i = 0; i < configJson.GetLength(); i++)
            {
                JsonCSTool.JsonValue item = configJson.Get(i);
                DailyGiftConfig dailyGiftConfig = new DailyGiftConfig(item, false);
                // Groups rows by gift index first, so GetDailyGfitBagConfigsByVipLv can return
                // every VIP level of one gift in a single map.
                if (!mDailyGiftBagConfigMaps.ContainsKey(dailyGiftConfig.GetIndex()))
                    mDailyGiftBagConfigMaps.Add(dailyGiftConfig.GetIndex(), new Dictionary<int, DailyGiftConfig>());
                mDailyGiftBagConfigMaps[dailyGiftConfig.GetIndex()][dailyGiftConfig.GetVipLevel()] = dailyGiftConfig;
            }

        }

        public Dictionary<int, JsonCSTool.JsonValue> GetMallItemNameIconMaps()
        {
            return mDailyMallNameIconMaps;
        }

        private void InitShopEquipmentConfigs()
        {
            JsonValue configJson = BJUtility.LoadJsonConfig(SHOP_EQUIPMENT_CONFIG).Get("root");
            for (int i = 0; i < configJson.GetLength(); ++i)
            {
                JsonCSTool.JsonValue item = configJson.Get(i);
                ShopEquipmentConfig shopEquipConfig = new ShopEquipmentConfig(item);
                // A repeated id overwrites the earlier entry instead of throwing, unlike
                // Dictionary.Add.
                mShopEquipMap[shopEquipConfig.GetId()] = shopEquipConfig;                
            }
        }

        public ShopEquipmentConfig GetShopEquipConfig(int id)
        {
            if (mShopEquipMap.ContainsKey(id))
                return mShopEquipMap[id];
            else
                return null;
        }
        public Dictionary<int, ShopEquipmentConfig> GetShopEquipData()
        {
            // The map is never set to null in the shown code, so this returns the map itself,
            // empty if the config has not loaded yet.
            if (mShopEquipMap != null)
                return mShopEquipMap;
            else
                return null;
        }

        /// <summary>
        /// Turns each mystery-shop row into a JSON object with the keys DailyGiftConfig reads
        /// (index, rewardInfo, currency data, vipCountInfo and two cost lists) and builds it with
        /// true as the second argument, unlike the daily gift configs.
        /// </summary>
        private void InitMallConfigs()
        {
            JsonValue rewardJson = BJUtility.LoadJsonConfig(DAILT_MALL_REWARD_CONFIG).Get("root");
            JsonValue configJson = BJUtility.LoadJsonConfig(DAILT_MALL_SHOP_CONFIG).Get("root");
            for (int i = 0; i < configJson.GetLength(); i++)
            {
                JsonValue vipCountInfoJson = new JsonValue();
                JsonValue rewardInfo = JsonValue.Array();
                JsonValue costList = JsonValue.Array();
                JsonValue buyNormalCostList = JsonValue.Array();
                mDailyMallNameIconMaps[configJson.Get(i).Get("knapsackType").GetInt()] = configJson.Get(i);
                vipCountInfoJson.Add("index", configJson.Get(i).Get("id").GetInt());
                int knapsackType = configJson.Get(i).Get("knapsackType").GetInt();
                int shopType = configJson.Get(i).Get("shopType").GetInt();

                JsonValue item = new JsonValue();
                item.Add("type", configJson.Get(i).Get("currencyType").GetInt());
                // "currency" is a string parsed as a JSON array, and only its first element
                // becomes the cost; for example, "[50]" gives a cost of 50.
                item.Add("num", JsonUtility.ToObjectFromJS(configJson.Get(i).Get("currency").GetString()).Get(0).GetInt());
                costList.Add(item);
                // The same cost object goes into both the normal and the buy-normal cost lists.
                buyNormalCostList.Add(item);  
                

                if (!mDailyMallGiftBagConfigMaps.ContainsKey(shopType))
                    mDailyMallGiftBagConfigMaps[shopType] = new Dictionary<int, DailyGiftConfig>();
                // A knapsackType from 90001 to 90099 is a drop package: its rewards are the
                // reward-drop rows whose "type" equals it, one reward entry for each matching row.
                if (knapsackType > 90000 && knapsackType < 90100)
                {
					for (int j = 0; j < rewardJson.GetLength(); ++j)
                    {
                        int reId = rewardJson.Get(j).Get("type").GetInt();
                        if (reId == knapsackType)
                        {
                            JsonValue reItem = new JsonValue();
                            // When a matching drop row has dropAll 0, a fixed entry with type
                            // 100004 and num 0 is added in place of that row's own item.
                            if (rewardJson.Get(j).Get("dropAll").GetInt() == 0)
                            {
                                reItem.Add("type", 100004);
                                reItem.Add("num",0);
                                rewardInfo.Add(reItem);
                            }
                            else
                            {
                                reItem.Add("type", rewardJson.Get(j).Get("knapsackType").GetInt());
                                reItem.Add("num", rewardJson.Get(j).Get("dropNum").GetInt());
                                rewardInfo.Add(reItem);
                            }
                        }
                    }
                }
                else
                {
                    // Any other knapsackType gives exactly one reward: the item itself, with the
                    // row's "num" as its amount.
                    JsonValue reItem = new JsonValue();
                    reItem.Add("type", knapsackType);
                    reItem.Add("num", configJson.Get(i).Get("num").GetInt());
                    rewardInfo.Add(reItem);
                }
                vipCountInfoJson.Add("rewardInfo", rewardInfo);
                vipCountInfoJson.Add("currencyType", configJson.Get(i).Get("currencyType").GetInt());
                vipCountInfoJson.Add("currency", configJson.Get(i).Get("currency"));
                vipCountInfoJson.Add("vipCountInfo", configJson.Get(i).Get("vipCountInfo"));
                vipCountInfoJson.Add("costInfo", costList);
                vipCountInfoJson.Add("buyNormalCostInfo", buyNormalCostList);
                DailyGiftConfig dailyGiftConfig = new DailyGiftConfig(vipCountInfoJson, true);

                // A repeated id within one shop type replaces the earlier config.
                mDailyMallGiftBagConfigMaps[shopType][configJson.Get(i).Get("id").GetInt()] = dailyGiftConfig;
            }

        }

        /// <summary>
        /// Despite the name, the argument is the gift index (the outer key); the result maps VIP
        /// level to config, or is null for an unknown index.
        /// </summary>
        public Dictionary<int, DailyGiftConfig> GetDailyGfitBagConfigsByVipLv(int index)
        {
            if (mDailyGiftBagConfigMaps.ContainsKey(index))
                return mDailyGiftBagConfigMaps[index];
            return null;
        }
        public Dictionary<int, DailyGiftConfig> GetCurDailyGfitBagConfigsByVipLv()
        {
            return GetDailyGfitBagConfigsByVipLv(mVipDailyRewardIndex);
        }

        public Dictionary<int, DailyGiftConfig> GetCurDailyMallGfitBagConfigs(int storeType)
        {
            // Uses the indexer directly, so an unknown store type throws KeyNotFoundException
            // instead of returning null as the VIP lookup does.
            return mDailyMallGiftBagConfigMaps[storeType];
        }

        public int GetStoreDiscountEvent()
        {
            // Each check compares the same enum field, so at most one can match; any store type
            // not listed keeps the default 1005.
            int ev = 1005;
            if (mCurStoreType == StoreType.ArenaStore)
                ev = 1006;
            if (mCurStoreType == StoreType.GuildStore)
                ev = 1013;
            if (mCurStoreType == StoreType.HStoryStore)
                ev = 1014;
            return ev;
        }

        public int GetStoreDiscountEventByType(int type)
        {
            // Only type 1 has an event id; every other type gives -1.
            int ev = -1;
            if (type == 1)
                ev = 1015;
            return ev;
        }


        public int GetCurDailyMallGiftStoreIndex()
        {
            return mDailyMallRewardIndex;
        }

        private void UpdateMallGiftBagStoreInfo(JsonCSTool.JsonValue json)
        {
            HasBuyMallGiftBagList.Clear();
            JsonCSTool.JsonValue hasBuyInfoJson = json.Get("vipDailyRewardBuyInfo");
            // A null array leaves the list empty, because it was cleared above.
            if (!hasBuyInfoJson.IsNull())
            {
                for (int i = 0; i < hasBuyInfoJson.GetLength(); i++)
                {
                    HasBuyMallGiftBagList.Add(hasBuyInfoJson.Get(i).GetInt());
                }
            }
            // Reads the same "vipDailyRewardIndex" key as UpdateGiftBagStoreInfo, so the mall
            // index and the VIP gift index are equal after each update.
            mDailyMallRewardIndex = json.Get("vipDailyRewardIndex").GetInt();

        }

        public int GetCurDailyGiftStoreIndex()
        {
            return mVipDailyRewardIndex;
        }

        private void UpdateGiftBagStoreInfo(JsonCSTool.JsonValue json)
        {
            HasBuyDayGiftBagLevel.Clear();
            JsonCSTool.JsonValue hasBuyInfoJson = json.Get("vipDailyRewardBuyInfo");
            if (!hasBuyInfoJson.IsNull())
            {
                for (int i = 0; i < hasBuyInfoJson.GetLength(); i++)
                {
                    HasBuyDayGiftBagLevel.Add(hasBuyInfoJson.Get(i).GetInt());
                }
            }
			mVipDailyRewardIndex = json.Get("vipDailyRewardIndex").GetInt();
        }

        private void UpdateHSstoreInfo (JsonCSTool.JsonValue json)
        {
            // Merges the records: each entry in the message replaces the record for its shop type
            // and node, and records the message does not mention stay unchanged.
            JsonCSTool.JsonValue hsStoreJson = json.Get("heroStoryShopJa");                        
            for(int i = 0; i < hsStoreJson.GetLength(); ++i)
            {
                HSstoreBuyRecordInfo recordInfo = new HSstoreBuyRecordInfo(hsStoreJson.Get(i));
                if (!mHSstoreBuyRecord.ContainsKey(recordInfo.shopType))
                    mHSstoreBuyRecord[recordInfo.shopType] = new Dictionary<int, HSstoreBuyRecordInfo>();
                mHSstoreBuyRecord[recordInfo.shopType][recordInfo.itemIndex] = recordInfo;
            }
                                         
        }

        public int GetHsItemBuyCount(HSshopType st, int id)
        {
            if (mHSstoreBuyRecord.ContainsKey(st) && mHSstoreBuyRecord[st].ContainsKey(id))
                return mHSstoreBuyRecord[st][id].buyCount;
            return 0;
        }

        /// <summary>
        /// Adds buyNum to the stored count rather than replacing it: a count of 2 with buyNum 1
        /// becomes 3. A missing record is created holding buyNum.
        /// </summary>
        public void SetHsItemBuyCount(HSshopType st, int id,int buyNum)
        {
            if (!mHSstoreBuyRecord.ContainsKey(st))
                mHSstoreBuyRecord[st] = new Dictionary<int, HSstoreBuyRecordInfo>();

            if (mHSstoreBuyRecord[st].ContainsKey(id))
            {
                mHSstoreBuyRecord[st][id].buyCount += buyNum;
            }
            else
            {
                int buyCount = buyNum;
                HSstoreBuyRecordInfo recordInfo = new HSstoreBuyRecordInfo(st, id, buyCount);
                mHSstoreBuyRecord[st][id] = recordInfo;

            }
        }    

        private void LoadHsStoreConfig()
        {
            JsonValue configRoot = BJUtility.LoadJsonConfig(HS_STORE_SHOP_CONFIG).Get("root");

            for (int i = 0; i < configRoot.GetLength(); i++)
            {
                HSshopType st = (HSshopType)configRoot.Get(i).Get("shopType").GetInt();
                int index = configRoot.Get(i).Get("itemIndex").GetInt();
                // Nodes are grouped by shop type and keyed by itemIndex; a repeated pair keeps the
                // last row.
                if (!mHSstoreConfig.ContainsKey(st))
                    mHSstoreConfig[st] = new Dictionary<int, HSstoreItemInfo>();
                mHSstoreConfig[st][index] = new HSstoreItemInfo(configRoot.Get(i)); 
            }
        }

        public Dictionary<HSshopType, Dictionary<int, HSstoreItemInfo>> GetHSstoreConfig()
        {
            return mHSstoreConfig;
        }

        
        /// <summary>
        /// Undoes the monitor and navigation registration made during Init and after the ready
        /// event; the config tables and event listeners stay, and GetStoreInfo and SetStoreInfo
        /// need Init to run again.
        /// </summary>
        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);

            //NavigationDataManager
            NavigationDataManager.instance.RemovePathHandler(guildShopPath);
            NavigationDataManager.instance.RemovePathHandler(arenaShopPath);
            mStoreShowSequenceConfig = null;
            mStoreData = null;
            mStoreInfos = null;
        }

        #endregion
        #region 多商店
        private StoreInfo[] mStoreInfos = null;
        public StoreInfo GetStoreInfo(StoreType storeType)
        {
            // No bounds or null check: the slot stays null until SetStoreInfo fills it for that
            // type.
            return mStoreInfos[(int)storeType];                     
        }
        public void SetStoreInfo(StoreType storeType, JsonCSTool.JsonValue jsonValue)
        {
            int index = (int)storeType;
            // An existing StoreInfo is reused through Init rather than replaced, so other code
            // holding it sees the new data.
            if (mStoreInfos[index] == null)
                mStoreInfos[index] = new StoreInfo(jsonValue);
            else
                mStoreInfos[index].Init(jsonValue); 
        }
        #endregion Impliment

        private BasicStore[] mStoreData = null;        
        private StoreType mCurStoreType;
        public StoreType curStoreType
        {
            get
            {
                return mCurStoreType;
            }
            set
            {
                mCurStoreType = value;
            }
        }       
        private bool mIsOpenOtherStore = false;
        public bool isOpenOtherStore
        {
            get
            {
                return mIsOpenOtherStore;
            }
            set
            {
                mIsOpenOtherStore = value;
            }
        }      
        private int mDailyMallRewardIndex;
        private int mVipDailyRewardIndex;
        private BasicStore mCurStoreData;
        public BasicStore curStoreData
        {
            get
            {
                return mCurStoreData;
            }
            set
            {
                mCurStoreData = value;
            }
        }

        //店铺配置及数据
        public int[] storeShowSequenceConfig
        {
            get
            {
                // Loaded once from the "storeShowSequence" config key and cached until Clear
                // resets it.
                if (mStoreShowSequenceConfig == null)
                {
                    mStoreShowSequenceConfig = GuildCommonFunc.GetIntArrayFromJson("storeShowSequence", null);
                }
                return mStoreShowSequenceConfig;
            }
        }
        public void ShowStore(StoreType storeType)
        {
            // The current type is stored on the singleton before the store window is created.
            GetInstance().curStoreType = storeType;
            StoreController.Create();
        }

    }

}
