/*
 * Parses server reward payloads into RewardInfo and applies them to the game through
 * RewardManager. RewardInfo keeps separate lists for granted, spent, dropped, VIP, converted and
 * gift-cost items, plus equipment, ornament, eidolon and fashion entries. The JSON constructor
 * reads each section whether it arrives as an array or as a string to parse, and broadcasts
 * ornament and eidolon events while parsing. ProcessCurrency first decides whether to show one
 * summary tip, then walks each list to refresh the knapsack, update heroes and eidolons and show
 * per-item tips. It ends by reinitialising eidolon stones and broadcasting a cost event.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements IEqualityComparer on itself and compares two instances by uuid, so an instance can
/// act as the comparer for RewardInfo sets or dictionaries.
/// </summary>
public class RewardInfo : IEqualityComparer<RewardInfo>
{
    /// <summary>
    /// Set only by the parameterless constructor, so instances built from JSON keep it null.
    /// </summary>
    private string uuid;
    public List<KnapsackItem> item { get; set; }
    public List<KnapsackItem> costItem { get; set; }
    public List<KnapsackItem> dropItem { get; set; }
    public List<KnapsackItem> vipItem { get; set; }
    public List<KnapsackItem> transformatItem { get; set; }

    /// <summary>
    /// VIP礼包购买的消耗道具列表
    /// </summary>
    public List<KnapsackItem> VipGiftCostItems { get; set; }

    /// <summary>
    /// VIP礼包开启过优惠购买后的消耗道具列表
    /// </summary>
    public List<KnapsackItem> VipGiftNormalCostItems { get; set; }

    protected List<HeroEquipmentInfo> mHeroEquipmentItem = new List<HeroEquipmentInfo>();
    protected List<HeroEquipmentInfo> mCostEquipmentItem = new List<HeroEquipmentInfo>();
    protected List<EidolonInfo> mEidolonInfoItem = new List<EidolonInfo>();
    protected List<int> mExistEidolonsItem = new List<int>();
    protected List<int> mFashionItem = new List<int>();
    protected List<int> mOrnamentItem = new List<int>();
    protected List<int> mCostOrnamentItem = new List<int>();
    protected List<int> mExitstFashionItem = new List<int>();
    /// <summary>
    /// Items from totalRewardInfo keyed by item type; repeated types are folded into the first item
    /// stored for that type.
    /// </summary>
    protected Dictionary<int, KnapsackItem> DarkCaveRewardItems = new Dictionary<int, KnapsackItem>();
    /// <summary>
    /// Built from the id and num fields of addOrnamentPieces rather than through KnapsackItem.Init.
    /// </summary>
    protected List<KnapsackItem> ornamentPieces = new List<KnapsackItem>();

    public RewardInfo()
    {
        // Only this constructor creates a uuid; CreateCostInfo and CreateRewardInfo both go
        // through it.
        uuid = PlatformUtility.GenerateGUID();
        Init();
    }

    /// <summary>
    /// Every section follows one pattern. If the field is a JSON array it is used directly;
    /// otherwise its string value is parsed with ToObjectFromJS. The section is skipped when the
    /// result is null or JSON null.
    /// </summary>
    public RewardInfo(JsonValue jsonData)
    {
        // Init must come first, because the lists it creates are the ones filled below.
        Init();
        JsonValue rewards = null;
        if (jsonData.Get("rewardInfo").IsArray())
        {
            rewards = jsonData.Get("rewardInfo");
        }
        else
        {
            rewards = JsonUtility.ToObjectFromJS(jsonData.Get("rewardInfo").GetString());
        }
        if (rewards != null && !rewards.IsNull())
        {
            // Each element becomes its own KnapsackItem, and entries of the same type are not
            // merged, unlike totalRewardInfo below.
            for (int i = 0; i < rewards.GetLength(); i++)
            {
                KnapsackItem item = new KnapsackItem();
                item.Init(rewards.Get(i));
                this.item.Add(item);
            }
        }
        JsonValue costs = null;
        if (jsonData.Get("costInfo").IsArray())
        {
            costs = jsonData.Get("costInfo");
        }
        else
        {
            costs = JsonUtility.ToObjectFromJS(jsonData.Get("costInfo").GetString());
        }
        if (costs != null && !costs.IsNull())
        {
            for (int i = 0; i < costs.GetLength(); i++)
            {
                KnapsackItem item = new KnapsackItem();
                item.Init(costs.Get(i));
                costItem.Add(item);
            }
        }
        JsonValue drops = null;
        if (jsonData.Get("dropInfo").IsArray())
        {
            drops = jsonData.Get("dropInfo");
        }
        else
        {
            drops = JsonUtility.ToObjectFromJS(jsonData.Get("dropInfo").GetString());
        }
        if (drops != null && !drops.IsNull())
        {
            for (int i = 0; i < drops.GetLength(); i++)
            {
                KnapsackItem item = new KnapsackItem();
                item.Init(drops.Get(i));
                dropItem.Add(item);
            }
        }
        JsonValue vips = null;
        if (jsonData.Get("vipRewardInfo").IsArray())
        {
            vips = jsonData.Get("vipRewardInfo");
        }
        else
        {
            vips = JsonUtility.ToObjectFromJS(jsonData.Get("vipRewardInfo").GetString());
        }
        if (vips != null && !vips.IsNull())
        {
            for (int i = 0; i < vips.GetLength(); i++)
            {
                KnapsackItem item = new KnapsackItem();
                item.Init(vips.Get(i));
                vipItem.Add(item);
            }
        }
        JsonValue transformat = null;
        if (jsonData.Get("transformatInfo").IsArray())
        {
            transformat = jsonData.Get("transformatInfo");
        }
        else
        {
            transformat = JsonUtility.ToObjectFromJS(jsonData.Get("transformatInfo").GetString());
        }
        if (transformat != null && !transformat.IsNull())
        {
            for (int i = 0; i < transformat.GetLength(); i++)
            {
                KnapsackItem item = new KnapsackItem();
                item.Init(transformat.Get(i));
                transformatItem.Add(item);
            }
        }
        JsonValue addHeroEquipments = null;
        if (jsonData.Get("addHeroEquipments").IsArray())
        {
            addHeroEquipments = jsonData.Get("addHeroEquipments");
        }
        else
        {
            addHeroEquipments = JsonUtility.ToObjectFromJS(jsonData.Get("addHeroEquipments").GetString());
        }
        if (addHeroEquipments != null && !addHeroEquipments.IsNull())
        {
            for (int i = 0; i < addHeroEquipments.GetLength(); i++)
            {
                // Equipment entries are parsed by HeroEquipmentInfo's own JSON constructor.
                HeroEquipmentInfo item = new HeroEquipmentInfo(addHeroEquipments.Get(i));
                mHeroEquipmentItem.Add(item);
            }
        }
        JsonValue costHeroEquipments = null;
        if (jsonData.Get("costHeroEquipments").IsArray())
        {
            costHeroEquipments = jsonData.Get("costHeroEquipments");
        }
        else
        {
            costHeroEquipments = JsonUtility.ToObjectFromJS(jsonData.Get("costHeroEquipments").GetString());
        }
        if (costHeroEquipments != null && !costHeroEquipments.IsNull())
        {
            for (int i = 0; i < costHeroEquipments.GetLength(); i++)
            {
                HeroEquipmentInfo item = new HeroEquipmentInfo(costHeroEquipments.Get(i));
                mCostEquipmentItem.Add(item);
            }
        }
        JsonValue addOrnamentPiece = null;
        if (jsonData.Get("addOrnamentPieces").IsArray())
        {
            addOrnamentPiece = jsonData.Get("addOrnamentPieces");
        }
        else
        {
            addOrnamentPiece = JsonUtility.ToObjectFromJS(jsonData.Get("addOrnamentPieces").GetString());
        }
        if (addOrnamentPiece != null && !addOrnamentPiece.IsNull())
        {
            for (int i = 0; i < addOrnamentPiece.GetLength(); i++)
            {
                // The second argument is fixed at 0 and the third comes from the num field.
                ornamentPieces.Add(KnapsackItem.Create(addOrnamentPiece.Get(i).Get("id").GetInt(), 0, addOrnamentPiece.Get(i).Get("num").GetInt()));
            }
        }
        JsonValue addOrnaments = null;
        if (jsonData.Get("addOrnaments").IsArray())
        {
            addOrnaments = jsonData.Get("addOrnaments");
        }
        else
        {
            addOrnaments = JsonUtility.ToObjectFromJS(jsonData.Get("addOrnaments").GetString());
        }
        if (addOrnaments != null && !addOrnaments.IsNull())
        {
            for (int i = 0; i < addOrnaments.GetLength(); i++)
            {
                // Only each entry's ornamentId is kept; costOrnaments below does the same.
                mOrnamentItem.Add(addOrnaments.Get(i).Get("ornamentId").GetInt());
            }
        }
        JsonValue costOrnaments = null;
        if (jsonData.Get("costOrnaments").IsArray())
        {
            costOrnaments = jsonData.Get("costOrnaments");
        }
        else
        {
            costOrnaments = JsonUtility.ToObjectFromJS(jsonData.Get("costOrnaments").GetString());
        }
        if (costOrnaments != null && !costOrnaments.IsNull())
        {
            for (int i = 0; i < costOrnaments.GetLength(); i++)
            {
                mCostOrnamentItem.Add(costOrnaments.Get(i).Get("ornamentId").GetInt());
            }
        }
        // A single ornament_event carries the whole payload when any of the three ornament
        // sections parsed to a non-null value.
        if ((costOrnaments != null && !costOrnaments.IsNull()) || (addOrnaments != null && !addOrnaments.IsNull()) ||
            (addOrnamentPiece != null && !addOrnamentPiece.IsNull()))
        {
            EventNotificationCenter.GetInstance().Broadcast<JsonValue>("ornament_event", jsonData);
        }
        JsonValue addEidolons = null;
        if (jsonData.Get("addEidolons").IsArray())
        {
            addEidolons = jsonData.Get("addEidolons");
        }
        else
        {
            addEidolons = JsonUtility.ToObjectFromJS(jsonData.Get("addEidolons").GetString());
        }
        if (addEidolons != null && !addEidolons.IsNull())
        {
            for (int i = 0; i < addEidolons.GetLength(); i++)
            {
                // add_new_eidolon is broadcast inside the loop, once per element, and each
                // broadcast carries the whole addEidolons array.
                EidolonInfo eidolon = new EidolonInfo();
                eidolon.Init(addEidolons.Get(i));
                mEidolonInfoItem.Add(eidolon);
                EventNotificationCenter.GetInstance().Broadcast<JsonValue>("add_new_eidolon", addEidolons);
            }
        }
        JsonValue addExistEidolons = null;
        if (jsonData.Get("addExistEidolons").IsArray())
        {
            addExistEidolons = jsonData.Get("addExistEidolons");
        }
        else
        {
            addExistEidolons = JsonUtility.ToObjectFromJS(jsonData.Get("addExistEidolons").GetString());
        }
        if (addExistEidolons != null && !addExistEidolons.IsNull())
        {
            for (int i = 0; i < addExistEidolons.GetLength(); i++)
            {
                // addExistEidolons holds bare integers, so each element is read directly with
                // GetInt.
                mExistEidolonsItem.Add(addExistEidolons.Get(i).GetInt());
            }
        }
        JsonValue addExistFashions = null;
        if (jsonData.Get("addExistFashions").IsArray())
        {
            addExistFashions = jsonData.Get("addExistFashions");
        }
        else
        {
            addExistFashions = JsonUtility.ToObjectFromJS(jsonData.Get("addExistFashions").GetString());
        }
        if (addExistFashions != null && !addExistFashions.IsNull())
        {
            for (int i = 0; i < addExistFashions.GetLength(); i++)
            {
                mExitstFashionItem.Add(addExistFashions.Get(i).GetInt());
            }
        }
        JsonValue fashionReward = null;
        if (jsonData.Get("addFashions").IsArray())
        {
            fashionReward = jsonData.Get("addFashions");
        }
        else
        {
            fashionReward = JsonUtility.ToObjectFromJS(jsonData.Get("addFashions").GetString());
        }
        if (fashionReward != null && !fashionReward.IsNull())
        {
            for (int i = 0; i < fashionReward.GetLength(); i++)
            {
                // Only each entry's fashionId is kept.
                mFashionItem.Add(fashionReward.Get(i).Get("fashionId").GetInt());
            }
        }

        // buyCostInfo and buyNormalCostInfo fill the two VIP gift cost lists with the same parsing
        // as the other item sections.
        JsonValue vipGiftCostitems = null;
        if (jsonData.Get("buyCostInfo").IsArray())
        {
            vipGiftCostitems = jsonData.Get("buyCostInfo");
        }
        else
        {
            vipGiftCostitems = JsonUtility.ToObjectFromJS(jsonData.Get("buyCostInfo").GetString());
        }
        if (vipGiftCostitems != null && !vipGiftCostitems.IsNull())
        {
            for (int i = 0; i < vipGiftCostitems.GetLength(); i++)
            {
                KnapsackItem item = new KnapsackItem();
                item.Init(vipGiftCostitems.Get(i));
                VipGiftCostItems.Add(item);
            }
        }

        JsonValue vipGiftNormalCostItems = null;
        if (jsonData.Get("buyNormalCostInfo").IsArray())
        {
            vipGiftNormalCostItems = jsonData.Get("buyNormalCostInfo");
        }
        else
        {
            vipGiftNormalCostItems = JsonUtility.ToObjectFromJS(jsonData.Get("buyNormalCostInfo").GetString());
        }
        if (vipGiftNormalCostItems != null && !vipGiftNormalCostItems.IsNull())
        {
            for (int i = 0; i < vipGiftNormalCostItems.GetLength(); i++)
            {
                KnapsackItem item = new KnapsackItem();
                item.Init(vipGiftNormalCostItems.Get(i));
                VipGiftNormalCostItems.Add(item);
            }
        }

        JsonValue totalRewards = null;
        if (jsonData.Get("totalRewardInfo").IsArray())
        {
            totalRewards = jsonData.Get("totalRewardInfo");
        }
        else
        {
            totalRewards = JsonUtility.ToObjectFromJS(jsonData.Get("totalRewardInfo").GetString());
        }
        if (totalRewards != null && !totalRewards.IsNull())
        {
            for (int i = 0; i < totalRewards.GetLength(); i++)
            {
                KnapsackItem item = new KnapsackItem();
                item.Init(totalRewards.Get(i));
                // Example: entries of types 5, 7 and 5 leave two keys. The second type-5 item is
                // not stored; its offset is passed to AddOffset on the first.
                if (DarkCaveRewardItems.ContainsKey(item.GetItemType()))
                {
                    DarkCaveRewardItems[item.GetItemType()].AddOffset(item.GetOffset());
                }
                else
                {
                    DarkCaveRewardItems.Add(item.GetItemType(), item);
                }
            }
        }
    }

    /// <summary>
    /// Builds a RewardInfo with a fresh uuid whose only content is costItem, parsed from costJson.
    /// </summary>
    public static RewardInfo CreateCostInfo(JsonValue costJson)
    {
        RewardInfo info = new RewardInfo();
        info.InitCostInfo(costJson);
        return info;
    }

    public string GetUUID()
    {
        return uuid;
    }

    public void InitCostInfo(JsonValue costJson)
    {
        // costJson must already be an array, and a null or JSON-null value leaves the list
        // unchanged. Items are appended, so calling this twice with the same data doubles the
        // entries.
        if (costJson != null && !costJson.IsNull())
        {
            for (int i = 0; i < costJson.GetLength(); i++)
            {
                KnapsackItem item = new KnapsackItem();
                item.Init(costJson.Get(i));
                costItem.Add(item);
            }
        }
    }

    /// <summary>
    /// Creates only the seven KnapsackItem lists; the equipment, ornament, eidolon, fashion and
    /// dark cave collections come from their field initialisers. Calling it again replaces these
    /// lists with empty ones.
    /// </summary>
    private void Init()
    {
        item = new List<KnapsackItem>();
        costItem = new List<KnapsackItem>();
        dropItem = new List<KnapsackItem>();
        vipItem = new List<KnapsackItem>();
        transformatItem = new List<KnapsackItem>();
        VipGiftCostItems = new List<KnapsackItem>();
        VipGiftNormalCostItems = new List<KnapsackItem>();
    }

    public static RewardInfo CreateRewardInfo(JsonValue rewardJson)
    {
        RewardInfo info = new RewardInfo();
        info.InitRewardInfo(rewardJson);
        return info;
    }

    /// <summary>
    /// Same as InitCostInfo, but appends to the granted item list.
    /// </summary>
    public void InitRewardInfo(JsonValue rewardJson)
    {
        if (rewardJson != null && !rewardJson.IsNull())
        {
            for (int i = 0; i < rewardJson.GetLength(); i++)
            {
                KnapsackItem item = new KnapsackItem();
                item.Init(rewardJson.Get(i));
                this.item.Add(item);
            }
        }
    }

    /// <summary>
    /// Two instances are equal when their uuid strings match; GetHashCode hashes the same string,
    /// so the two stay consistent.
    /// </summary>
    public bool Equals(RewardInfo firstObj, RewardInfo secondObj)
    {
        return firstObj.GetUUID() == secondObj.GetUUID();
    }

    public int GetHashCode(RewardInfo firstObj)
    {
        return firstObj.GetUUID().GetHashCode();
    }


    /// <summary>
    /// Each Add method appends the given items to its matching list and ignores a null argument;
    /// the item objects are shared with the caller's list.
    /// </summary>
    public void AddRewardItems(List<KnapsackItem> data)
    {
        if (data != null)
        {
            item.AddRange(data);
        }
    }

    public void AddCostItems(List<KnapsackItem> data)
    {
        if (data != null)
        {
            costItem.AddRange(data);
        }
    }

    public void AddVipItems(List<KnapsackItem> data)
    {
        if (data != null)
        {
            vipItem.AddRange(data);
        }
    }

    public void AddTransformatItems(List<KnapsackItem> data)
    {
        if (data != null)
        {
            transformatItem.AddRange(data);
        }
    }
    public void AddDropItems(List<KnapsackItem> data)
    {
        if (data != null)
        {
            dropItem.AddRange(data);
        }
    }

    public void AddVipGiftCostItems(List<KnapsackItem> data)
    {
        if (data != null)
        {
            VipGiftCostItems.AddRange(data);
        }
    }

    public void AddVipGiftNormalCostItems(List<KnapsackItem> data)
    {
        if (data != null)
        {
            VipGiftNormalCostItems.AddRange(data);
        }
    }

    /// <summary>
    /// The getters return the live lists, so callers' changes show up in this RewardInfo.
    /// </summary>
    public List<KnapsackItem> GetItems()
    {
        return item;
    }

    public List<KnapsackItem> GetCostItems()
    {
        return costItem;
    }

    public List<KnapsackItem> GetDropItems()
    {
        return dropItem;
    }

    public List<KnapsackItem> GetVipItems()
    { 
        return vipItem;
    }

    public List<KnapsackItem> GetTransformatItems()
    {
        return transformatItem;
    }

    public List<HeroEquipmentInfo> GetHeroEquipmentItems()
    {
        return mHeroEquipmentItem;
    }

    public List<HeroEquipmentInfo> GetCostHeroEquipmentItems()
    {
        return mCostEquipmentItem;
    }

    public List<EidolonInfo> GetEidolonItems()
    {
        return mEidolonInfoItem;
    }
    public List<int> GetExistEidolonItems()
    {
        return mExistEidolonsItem;
    }

    public List<int> GetFashionItems()
    {
        return mFashionItem;
    }

    public List<int> GetOrnamentItems()
    {
        return mOrnamentItem;
    }

    public List<int> GetCostOrnamentItems()
    {
        return mCostOrnamentItem;
    }

    public List<int> GetExistFashionItems()
    {
        return mExitstFashionItem;
    }

    /// <summary>
    /// Returns the first granted item of type t, or null when none matches; GetCostItem does the
    /// same over costItem.
    /// </summary>
    public KnapsackItem GetItem(int t)
    {
        KnapsackItem ret = null;
        foreach (var i in item)
        {
            if (i.GetItemType() == t)
            {
                ret = i;
                break;
            }
        }
        return ret;
    }

    public KnapsackItem GetCostItem(int t)
    {
        KnapsackItem ret = null;
        foreach (var i in costItem)
        {
            if (i.GetItemType() == t)
            {
                ret = i;
                break;
            }
        }
        return ret;
    }

    public List<KnapsackItem> GetVipGiftCostItems()
    {
        return VipGiftCostItems;
    }

    public List<KnapsackItem> GetVipGiftNormalCostItems()
    {
        return VipGiftNormalCostItems;
    }

    public Dictionary<int, KnapsackItem> GetDarkCaveRewardItems()
    {
        return DarkCaveRewardItems;
    }

    public List<KnapsackItem> GetOrnamentPieces()
    {
        return ornamentPieces;
    }

    /// <summary>
    /// Merges the other reward's granted items into this one by type. A matching type gets the
    /// other item's number through AddNum; an unmatched one is appended as the same object.
    /// Example: this holds type 3 and the other holds types 3 and 9, so type 3 gets AddNum and the
    /// type 9 item is added. Only the granted list is merged.
    /// </summary>
    public void CombineOtherReward(RewardInfo info)
    {
        List<KnapsackItem> items = info.GetItems();
        foreach (KnapsackItem it in items)
        {
            int i = 0;
            for (; i < item.Count; i++)
            {
                if (it.GetItemType() == item[i].GetItemType())
                {
                    item[i].AddNum(it.GetNum());
                    break;
                }
            }
            // The inner loop reaches item.Count only when no entry had the same type.
            if (i == item.Count)
            {
                item.Add(it);
            }
        }
    }
}


/// <summary>
/// Singleton MonoBehaviour; GetInstance returns null until Awake has run.
/// </summary>
public class RewardManager : MonoBehaviour
{
    public RewardManager()
    {
    }

    private static RewardManager instance_ = null;

    public static RewardManager GetInstance()
    {
        return instance_;
    }

    public void Awake()
    {
        // A second Awake logs an error, but the newer component still replaces the stored
        // instance.
        if (instance_)
        {
            Debug.LogError("Constructor twice!!!");
        }
        instance_ = this;
    }

    public void Clear()
    {
    }

    public void OnDestroy()
    {
    }

    /// <summary>
    /// Checks each cost item against the knapsack in order and returns the first one that is short,
    /// or null when all suffice. When isTip is set, a tip is shown only for that first short item.
    /// </summary>
    public virtual KnapsackItem IsKnapsackEnough(RewardInfo costInfo, bool isTip = false, bool isBuy = false)
    {
        foreach (KnapsackItem item in costInfo.GetCostItems())
        {
            if (!KnapsackManager.GetInstance().IsItemEnough(item))
            {
                if (isTip)
                {
                    var content = GlobalConfig.GetKnapsackNotEnoughTip(item.GetItemType(), isBuy);
                    BasicWidgetFactory.GetInstance().CreateWeakTip(content, true);
                }
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Single-item form that returns a bool instead of the failing item.
    /// </summary>
    public bool IsKnapsackEnough(KnapsackItem item, bool isTip = false, bool isBuy = false)
    {
        if (!KnapsackManager.GetInstance().IsItemEnough(item))
        {
            if (isTip)
            {
                var content = GlobalConfig.GetKnapsackNotEnoughTip(item.GetItemType(), isBuy);
                BasicWidgetFactory.GetInstance().CreateWeakTip(content, true);
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// The summary tip check runs first, and when it shows a tip it clears isTip, which suppresses
    /// every per-item tip below. When existing eidolons are present the summary is skipped;
    /// per-item tips then stay on, except for cost and drop items.
    /// </summary>
    public virtual void ProcessCurrency(RewardInfo reward, bool isTip = false, bool isRob = false)
    {
        if (reward.GetItems().Count > 0 || reward.GetHeroEquipmentItems().Count > 0 || reward.GetOrnamentItems().Count > 0 || reward.GetOrnamentPieces().Count > 0 || reward.GetFashionItems().Count > 0)
        {
            // Example: a reward with granted items, no existing eidolons and isTip true shows one
            // summary tip (the rob variant when isRob is set), and no per-item tips follow.
            if (reward.GetExistEidolonItems().Count <= 0 && isTip)
            {
                isTip = false;
                if (!isRob)
                {
                    BasicWidgetFactory.GetInstance().CreateRewardTip(reward);
                }
                else
                {
                    BasicWidgetFactory.GetInstance().CreateRobRewardTip(reward);
                }
            }
        }

        foreach (var costInfo in reward.GetCostItems())
        {
            // Cost tips are suppressed whenever existing eidolons are present; virtual knapsack
            // items get a tip but no knapsack refresh.
            CostInfoTip(costInfo, isTip && !(reward.GetExistEidolonItems().Count > 0));
            if (KnapsackManager.GetInstance().IsVirtualKnapsack(costInfo))
            {
                continue;
            }
            KnapsackManager.GetInstance().Refresh(costInfo);
        }

        foreach (KnapsackItem dropInfo in reward.GetItems())
        {
            DropInfoTip(dropInfo, isTip && !(reward.GetExistEidolonItems().Count > 0));
            if (KnapsackManager.GetInstance().IsVirtualKnapsack(dropInfo))
            {
                // The experience item goes to the hero through its offset instead of into the
                // knapsack; other virtual items only get a tip.
                if (dropInfo.GetItemType() == (int)ERewardType.EXP)// Exp
                {
                    HeroManager.GetInstance().AddHeroExp(dropInfo.GetOffset());
                }
                continue;
            }
            KnapsackManager.GetInstance().Refresh(dropInfo);
        }

        foreach (var heroEquip in reward.GetCostHeroEquipmentItems())
        {
            // The KnapsackItem exists only to describe the tip; the equipment itself is spent
            // through HeroManager.
            KnapsackItem item = KnapsackItem.Create(heroEquip.GetEquipmentId(), -1, 0);
            CostInfoTip(item, isTip);
            HeroManager.GetInstance().CostEquipment(heroEquip, false);
        }

        // Spent ornaments only produce tips here.
        foreach (var heroEquip in reward.GetCostOrnamentItems())
        {
            KnapsackItem item = KnapsackItem.Create(heroEquip, -1, 0);
            CostInfoTip(item, isTip);
        }

        // Granted equipment is shown as a tip and then added to the hero's bag.
        foreach (var heroEquip in reward.GetHeroEquipmentItems())
        {
            KnapsackItem item = KnapsackItem.Create(heroEquip.GetEquipmentId(), 1, 0);
            DropInfoTip(item, isTip);
            HeroManager.GetInstance().AddEquipmentInBag(heroEquip);
        }

        foreach (var eidolon in reward.GetEidolonItems())
        {
            // Each new eidolon is registered before its tip is shown.
            EidolonManager.GetInstance().AddEidolonInfo(eidolon);
            if (isTip)
            {
                BasicWidgetFactory.GetInstance().CreateEidolonInfoTip(eidolon.GetEidolonID(), false);
            }
        }

        foreach (var addFashion in reward.GetFashionItems())
        {
            KnapsackItem item = KnapsackItem.Create(addFashion, 1, 0);
            DropInfoTip(item, isTip);
            // Each fashion unlock is announced by a broadcast with its id, after its tip.
            EventNotificationCenter.GetInstance().Broadcast<int>("fashion_add_event", addFashion);
        }

        foreach (var orItem in reward.GetOrnamentItems())
        {
            KnapsackItem item = KnapsackItem.Create(orItem, 1, 0);
        }

        // Fashions already owned get one shared tip rather than one tip each.
        if (isTip && reward.GetExistFashionItems().Count > 0)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("fashion_exist_transform_mat"), true);
        }

        if (isTip)
        {
            // Whenever existing eidolons are present, isTip is still set here, because the summary
            // branch never runs in that case.
            foreach (int existEidolon in reward.GetExistEidolonItems())
            {
                BasicWidgetFactory.GetInstance().CreateEidolonInfoTip(existEidolon, true);
            }
        }
        // These two steps run for every reward, even an empty one.
        EidolonManager.GetInstance().EidolonStoneInit();
        EventNotificationCenter.GetInstance().Broadcast("cost_info_event");
    }

    /// <summary>
    /// Parsing here also fires the parse-time ornament and eidolon broadcasts before the reward is
    /// applied and returned.
    /// </summary>
    public virtual RewardInfo ProcessCurrency(JsonValue json, bool isTip = false, bool isRob = false)
    {
        RewardInfo reward = new RewardInfo(json);
        ProcessCurrency(reward, isTip, isRob);
        return reward;
    }

    public void CostInfoTip(KnapsackItem item, bool isTip)
    {
        if (!isTip)
        {
            return;
        }
        // Items whose offset is zero or negative produce no tip; DropInfoTip follows the same rule
        // with isCost false.
        if (item.GetOffset() <= 0)
        {
            return;
        }
        RewardTip reward = new RewardTip(item, true);
        BasicWidgetFactory.GetInstance().CreateKnapsackTip(reward.item, reward.isCost, false);
    }

    public void DropInfoTip(KnapsackItem item, bool isTip)
    {
        if (!isTip)
        {
            return;
        }
        if (item.GetOffset() <= 0)
        {
            return;
        }
        RewardTip reward = new RewardTip(item, false);
        BasicWidgetFactory.GetInstance().CreateKnapsackTip(reward.item, reward.isCost, false);
    }

    /// <summary>
    /// Pairs an item with its cost flag for the tip call.
    /// </summary>
    private class RewardTip
    {
        public bool isCost;
        public KnapsackItem item;

        public RewardTip(KnapsackItem item, bool isCost)
        {
            this.item = item;
            this.isCost = isCost;
        }
    }
}
