/*
 * Holds one daily gift bag entry parsed from JSON: VIP level, index, rewards and cost items. Mall
 * entries also get a currency type, a price list by purchase count and a purchase limit per VIP
 * level. The constructor reads everything at once, and the getters only return the parsed values.
 * GetMallCurrencyByCount and GetVipBuyCount turn a purchase count or a VIP level into a price or a
 * limit, falling back when the input goes past the configured data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// 每日礼包活动参
    /// </summary>
    public class DailyGiftConfig
    {
        // 数据字段 begin
        /// <summary>
        /// VIP等级
        /// </summary>
        private int mVipLv;

        /// <summary>
        /// 索引
        /// </summary>
        private int mIndex;

        /// <summary>
        /// 奖励
        /// </summary>
        private List<KnapsackItem> mRewardItems;

        /// <summary>
        /// 所需VIP道具
        /// </summary>
        private KnapsackItem mCostItem;

        /// <summary>
        /// 所需道具花费
        /// </summary>
        private KnapsackItem mNorCostItem;

        /// <summary>
        /// 依赖平台
        /// </summary>
        public bool isMall;

        /// <summary>
        /// 商城激情活动购买道具类型
        /// </summary>
        private int mallCurrencyType;

        /// <summary>
        /// Price for each successive purchase, indexed by how many times the bag was already
        /// bought; filled only for mall entries.
        /// </summary>
        private List<int> mallCostList = new List<int>();

        /// <summary>
        /// Purchase limit keyed by array position in vipCountInfo, which GetVipBuyCount treats as
        /// the VIP level.
        /// </summary>
        private Dictionary<int, int> mallVipbuyCount = new Dictionary<int, int>();
        // 数据字段 end

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="data">Data.</param>
        public DailyGiftConfig(JsonValue data, bool isMall_ = false)
        {
            isMall = isMall_;
            mVipLv = data.Get("vipLevel").GetInt();
            mIndex = data.Get("index").GetInt();
            mRewardItems = new RewardInfo(data).GetItems();
            // The cost item lists are read at index 0, so the data must yield at least one cost
            // item and one normal cost item or the constructor throws.
            mCostItem = new RewardInfo(data).GetCostItems()[0];
            mNorCostItem = new RewardInfo(data).GetVipGiftNormalCostItems()[0];
            if (isMall)
            {
                mallCurrencyType = data.Get("currencyType").GetInt();
                
                JsonValue costValue = new JsonValue();
                // currency and vipCountInfo hold JSON arrays encoded as strings, so they are
                // parsed a second time before being read.
                costValue = JsonUtility.ToObjectFromJS(data.Get("currency").GetString());
                for (int i = 0; i < costValue.GetLength(); ++i)
                {
                    mallCostList.Add(costValue.Get(i).GetInt());
                }


                costValue = JsonUtility.ToObjectFromJS(data.Get("vipCountInfo").GetString());
                for (int i = 0; i < costValue.GetLength(); ++i)
                {
                    // Array position i becomes the key, e.g. vipCountInfo "[0,2,5]" gives VIP 0 →
                    // 0, VIP 1 → 2, VIP 2 → 5.
                    mallVipbuyCount[i] = costValue.Get(i).GetInt();
                }
            }
        }

        public int GetVipBuyCount(int vip)
        {
            if (mallVipbuyCount.ContainsKey(vip))
            {
                return mallVipbuyCount[vip];
            }
            else
            {
                // For a VIP level not in the map, returns the largest limit among keys strictly
                // below it; with the map above, VIP 4 gives 5. An empty map, or no lower key,
                // gives 0, which the mall controller treats as no limit.
                int max = 0;
                foreach (var item in mallVipbuyCount)
                {
                    if(vip > item.Key && max < item.Value)
                    {
                        max = item.Value;
                    }
                }
                return max;
            }
        }

        public int GetMallCurrencyType()
        {
            return mallCurrencyType;
        }

        public int GetMallCurrencyByCount(int count)
        {
            // With no prices configured the cost is 0.
            if (mallCostList.Count == 0)
            {
                return 0;
            }
            if (count < mallCostList.Count)
            {
                return mallCostList[count];
            }
            else
            {
                // Counts past the end reuse the last price: with prices [10,20,40], count 1 gives
                // 20 and count 5 gives 40.
                return mallCostList[mallCostList.Count - 1];
            }
        }

        public int GetVipLevel()
        {
            return mVipLv;
        }

        public int GetIndex()
        {
            return mIndex;
        }

        public List<KnapsackItem> GetRewardItems()
        {
            return mRewardItems;
        }

        public KnapsackItem GetCostItem()
        {
            return mCostItem;
        }

        public KnapsackItem GetNorCostItem()
        {
            return mNorCostItem;
        }
    }
}
