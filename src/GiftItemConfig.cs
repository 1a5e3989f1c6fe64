/*
 * Builds one gift entry from a JSON record. The id and type are read directly, and the item list
 * comes from a nested JSON string that RewardInfo turns into knapsack items.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 礼包配置
/// </summary>
public class GiftItemConfig{
    //礼包id
    public int itemId_;
    //礼包类型
    public int giftType_;
    //礼包物品列表
    public List<KnapsackItem> showInfos_ = new List<KnapsackItem>();

    public GiftItemConfig(){
    }

    /// <summary>
    /// json数据初始化
    /// </summary>
    public void Init(JsonValue json) {
        itemId_  = json.Get("itemId").GetInt();
        giftType_ = json.Get("type").GetInt();
        // 道具类型
        RewardInfo reward = new RewardInfo();
        // The transformatInfo value is stored as a string, so it is parsed into JSON again before
        // RewardInfo reads it.
        reward.InitRewardInfo(JsonUtility.ToObjectFromJS(json.Get("transformatInfo").GetString()));
        showInfos_ = reward.GetItems();
    }

    public int GetItemId() {
        return itemId_;
    }

    /// <summary>
    /// Only type 0 counts as a fixed gift; any other value, such as 2, returns true.
    /// </summary>
    public bool IsRandomGift() {
        return giftType_ != 0;
    }

    public List<KnapsackItem> GetItems() {
        return showInfos_;
    }
}
