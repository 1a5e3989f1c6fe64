/*
 * Parses one target of the first-pay activity from server JSON into its index, VIP score and
 * reward items. As a side effect, it writes the target's status into the shared
 * ActivityDataManager.firstItemsState under that index, overwriting any earlier value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// 首冲VIP有礼活动
    /// </summary>
    public class ActivityFirstPayConfig
    {
        public int id_;
        public int vipScore_;
        public List<KnapsackItem> mItems = new List<KnapsackItem>();
        public int worth_;
        public ActivityFirstPayConfig(JsonValue json)
        {
            id_ = json.Get("index").GetInt();
            vipScore_ = json.Get("vipScore").GetInt();

            ActivityDataManager.instance.firstItemsState[id_] = (FirsPayActState)json.Get("status").GetInt();

            var info = new RewardInfo(json);
            mItems = info.GetItems();
        }

    }
}
