/*
 * Keeps one bag of items keyed by item type, plus two views built from it: a warehouse list and a
 * per-group map. Refresh is the entry point for updates. A new type is cloned into the main map.
 * If its type lies in 1100–49999, the clone is also indexed into both views, using
 * KnapsackManager's group lookup. A known type has its stored object's count overwritten, and the
 * entry is dropped when the count reaches zero or below, unless it is basis data. The views hold
 * the same objects as the main map, so count changes made through GetItem show up in all three.
 */
using System.Collections.Generic;

public class KnapsackDataContainer
{
    /// <summary>
    /// Main store with one item per type. GetItem inserts a zero-count item on a miss, so HasItem,
    /// GetItems and GetItemTypes include that type from then on.
    /// </summary>
    private Dictionary<int, KnapsackItem> data_ = new Dictionary<int, KnapsackItem>();
    /// <summary>
    /// Maps group id to (item type to item). Only AddGroupItems fills it, so zero items created by
    /// GetItem never appear here.
    /// </summary>
    private Dictionary<int, Dictionary<int, KnapsackItem>> groupItemMap_ = new Dictionary<int, Dictionary<int, KnapsackItem>>();
    /// <summary>
    /// Holds items with types 1100–49999 in insertion order until WarehouseItemListSort runs.
    /// IsAddWarehouseItem keeps a type from being added twice.
    /// </summary>
    private List<KnapsackItem> warehouseItemList_ = new List<KnapsackItem>();
    /// <summary>
    /// Compares the cost item's num (its current count) with the owned count, where an absent type
    /// counts as 0. For example, cost 3 with 2 owned gives false, and equal counts pass.
    /// </summary>
    public bool IsItemEnough(KnapsackItem costItem)
    {
        int ownedNum = GetItemNum(costItem.GetItemType());
        if (costItem.GetNum() > ownedNum)
        {
            return false;
        }
        return true;
    }
    public void Clear()
    {
        data_.Clear();
        warehouseItemList_.Clear();
        groupItemMap_.Clear();
    }
    /// <summary>
    /// On a miss, creates and stores a zero-count item rather than returning nothing, so calling it
    /// changes the container.
    /// </summary>
    public KnapsackItem GetItem(int typeId)
    {
        KnapsackItem out_item = null;
        data_.TryGetValue(typeId, out out_item);
        if (out_item == null)
        {
            data_[typeId] = KnapsackItem.Create(typeId, 0, 0);
        }
        return data_[typeId];
    }
    public bool HasItem(int typeId)
    {
        KnapsackItem out_item = null;
        if (data_.TryGetValue(typeId, out out_item))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// For a known type, the stored object is updated in place rather than replaced by k, so
    /// references handed out earlier see the new count. For a new type, a clone of k is stored, so
    /// later changes to k do not reach the container.
    /// </summary>
    public void Refresh(KnapsackItem k)
    {
        if (HasItem(k.GetItemType()))
        {
            KnapsackItem item = GetItem(k.GetItemType());
            item.SetNum(k.GetNum());
            // Basis items (types 1001–1100) stay in the map even at zero or negative counts, so
            // the currency getters keep reading the same object.
            if (item.GetNum() <= 0 && !k.IsBasisData())
            {
                data_.Remove(item.GetItemType());
                if (item.GetNum() == 0)
                {
                    if (item.GetItemType() >= 1100 || item.GetItemType() <= 50000)
                    {
                        RemoveItem(item);
                    }
                }
            }
        }
        else
        {
            KnapsackItem newK = k.Clone();
            data_[newK.GetItemType()] = newK;
            AddGroupItems(newK);
        }
    }
    /// <summary>
    /// Unlike GetItem, returns null on a miss without inserting anything. The result is a copy, so
    /// edits to it do not touch the stored item.
    /// </summary>
    public KnapsackItem GetCopiedItem(int typeId)
    {
        KnapsackItem item = null;
        if (data_.TryGetValue(typeId, out item))
        {
            return item.Clone();
        }
        return null;
    }
    /// <summary>
    /// Read-only lookup: an absent type gives 0 without creating an entry.
    /// </summary>
    public int GetItemNum(int typeId)
    {
        KnapsackItem out_item = null;
        if (data_.TryGetValue(typeId, out out_item))
        {
            return out_item.GetNum();
        }
        return 0;
    }
    /// <summary>
    /// Types below 1100, or at 50000 and above, join neither view. For example, 1001 is skipped,
    /// while 1100 and 49999 are indexed.
    /// </summary>
    private void AddGroupItems(KnapsackItem k)
    {
        if (k.GetItemType() < 1100 || k.GetItemType() >= 50000)
            return;

        if (IsAddWarehouseItem(k))
            warehouseItemList_.Add(k);

        // A type that falls in no group is added only to the warehouse list.
        var group = KnapsackManager.GetInstance().GetGroupId(k.GetItemType());
        if (group != null)
        {
            if (!groupItemMap_.ContainsKey(group.id))
            {
                groupItemMap_.Add(group.id, new Dictionary<int, KnapsackItem>());
            }
            // The first object stored for a type stays; a later object of the same type does not
            // replace it.
            if (!groupItemMap_[group.id].ContainsKey(k.GetItemType()))
            {
                groupItemMap_[group.id][k.GetItemType()] = k;
            }
        }
    }
    /// <summary>
    /// KnapsackItem defines no Equals, so List.Remove compares references and removes only the
    /// exact object that was added.
    /// </summary>
    public void RemoveItem(KnapsackItem item)
    {
        warehouseItemList_.Remove(item);
        var group = KnapsackManager.GetInstance().GetGroupId(item.GetItemType());
        if (group != null && groupItemMap_.ContainsKey(group.id))
        {
            groupItemMap_[group.id].Remove(item.GetItemType());
        }
    }
    /// <summary>
    /// The list is new, but its items are the stored objects, so changing one changes the bag.
    /// </summary>
    public List<KnapsackItem> GetItems()
    {
        var items = new List<KnapsackItem>(data_.Values);
        return items;
    }
    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<KnapsackItem> GetWarehouseItems()
    {
        return warehouseItemList_;
    }
    /// <summary>
    /// The order comes from KnapsackItem's generic CompareTo, which asks the manager for each
    /// item's group.
    /// </summary>
    public void WarehouseItemListSort()
    {
        warehouseItemList_.Sort();
    }
    public int GetWarehouseCount()
    {
        return warehouseItemList_.Count;
    }
    public void ClearWarehouseItem()
    {
        warehouseItemList_.Clear();
    }
    public List<int> GetItemTypes()
    {
        var items = new List<int>(data_.Keys);
        return items;
    }
    /// <summary>
    /// An unknown group id gives an empty list rather than null.
    /// </summary>
    public List<KnapsackItem> GetGroupItems(int groupType)
    {
        if (!groupItemMap_.ContainsKey(groupType))
        {
            return new List<KnapsackItem>();
        }
        var itemType2ItemMap = groupItemMap_[groupType];
        return new List<KnapsackItem>(itemType2ItemMap.Values);
    }
    /// <summary>
    /// The warehouse counts as full once its count reaches the configured maximum, not only when it
    /// exceeds it.
    /// </summary>
    public bool IsWarehouseFull()
    {
        return warehouseItemList_.Count >= GlobalConfig.WarehouseMaxCount;
    }
    private bool IsAddWarehouseItem(KnapsackItem k)
    {
        foreach (var kn in warehouseItemList_)
        {
            if (kn.GetItemType() == k.GetItemType())
            {
                return false;
            }
        }
        return true;
    }
}
