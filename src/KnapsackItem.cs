/*
 * Represents one stack of an item: its type, a current count (num), a second count called offset,
 * and extra fields read from JSON. Every set and get of the type passes through ConvertEquipType,
 * which maps fashion ids through HeroManager when it exists. Items order either by type alone or,
 * through the generic CompareTo, by group priority and then type; the group comes from
 * KnapsackManager.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
public class KnapsackItem:IComparable<KnapsackItem>
{
    public KnapsackItem()
    {
    }
    /// <summary>
    /// The JSON names differ from the property names: "num" fills offset and "currentNum" fills
    /// num, the same mapping Init uses.
    /// </summary>
    [JsonProperty("num")]
    public int offset { get; set; }
    public int type { get ; set; }
    [JsonProperty("currentNum")]
    public int num { get; set; }
    public bool isTempBagItem { get; set; }
    public string data { get; set; }
    public int level { get; set; }
    public int exp { get; set; }

    /// <summary>
    /// The type goes through ConvertEquipType by way of SetItemType; data, level and exp keep their
    /// defaults.
    /// </summary>
    public static KnapsackItem Create(int type, int offset = 0, int num = 0)
    {
        KnapsackItem item = new KnapsackItem();
        item.SetItemType(type);
        item.SetOffset(offset);
        item.SetNum(num);
        return item;
    }


    /// <summary>
    /// Reads the temp-bag flag from JSON, where any value above 0 counts as true.
    /// </summary>
    public void Init(JsonValue jsonData)
    {
        isTempBagItem = jsonData.Get("isTempBagItem").GetInt() > 0;
        Init(jsonData, isTempBagItem);
    }

    /// <summary>
    /// The caller's flag takes precedence over the JSON field; the manager uses this to fix which
    /// bag each loaded item lands in.
    /// </summary>
    public void Init(JsonValue jsonData, bool isTempBagItem)
    {
        offset = jsonData.Get("num").GetInt();
        num = jsonData.Get("currentNum").GetInt();
        this.isTempBagItem = isTempBagItem;
        type = ConvertEquipType(jsonData.Get("type").GetInt());
        data = jsonData.Get("data").GetString();
        level = jsonData.Get("level").GetInt();
        exp = jsonData.Get("exp").GetInt();
    }

    /// <summary>
    /// Copies the type, num, offset, data, level and temp-bag flag into a new object, so a
    /// container can store the clone without sharing it with the caller.
    /// </summary>
    public KnapsackItem Clone()
    {
        KnapsackItem item = new KnapsackItem();
        item.SetItemType(type);
        item.SetNum(num);
        item.SetOffset(offset);
        item.SetData(data);
        item.SetLevel(level);
        item.SetIsTempBagItem(isTempBagItem);
        return item;
    }

    public void SetIsTempBagItem(bool isTempBagItem)
    {
        this.isTempBagItem = isTempBagItem;
    }

    public bool IsTempBagItem()
    {
        return isTempBagItem;
    }

    /// <summary>
    /// The range is inclusive: 1001 and 1100 are basis data, while 1101 is not. The bag containers
    /// keep basis items even at zero count.
    /// </summary>
    public bool IsBasisData()
    {
        if (type >= 1001 && type <= 1100)
        {
            return true;
        }
        return false;
    }
    public void SetOffset(int val)
    {
        offset = val;
    }
    public void AddOffset(int val)
    {
        offset += val;
    }
    public int GetOffset()
    {
        return offset;
    }
    public void SetNum(int val)
    {
        num = val;
    }
    public void AddNum(int val)
    {
        num += val;
    }
    public int GetNum()
    {
        return num;
    }
    public void SetItemType(int val)
    {
        type = ConvertEquipType(val);
    }
    public int GetItemType()
    {
        return ConvertEquipType(type);
    }
    public void SetData(string val)
    {
        data = val;
    }
    public string GetData()
    {
        return data;
    }
    public int GetExp()
    {
        return exp;
    }
    public int GetLevel()
    {
        return level;
    }
    public void SetLevel(int val)
    {
        level = val;
    }
    /// <summary>
    /// Returns the start id of the group that holds the type, or 0 when no group does. The
    /// manager's group scan runs twice on a hit.
    /// </summary>
    public int GetGroupId()
    {
        if (KnapsackManager.GetInstance().GetGroupId(GetItemType()) != null)
        {
            return KnapsackManager.GetInstance().GetGroupId(GetItemType()).id;
        }
        else
            return 0;
    }


    /// <summary>
    /// Orders by descending type, so a smaller type returns 1; a value that is not a KnapsackItem
    /// compares as equal. List.Sort on KnapsackItem uses the generic overload below, not this one.
    /// </summary>
    public int CompareTo(object other)
    {
        if (!(other is KnapsackItem))
        {
            return 0;
        }
        KnapsackItem o = (KnapsackItem)other;
        if (GetItemType() < o.GetItemType())
        {
            return 1;
        }
        else if (GetItemType() == o.GetItemType())
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }
    /// <summary>
    /// Group 7001 sorts first, then 2001, then ascending type. Equal types within one group
    /// return 0.
    /// </summary>
    public int CompareTo(KnapsackItem other)
    {
        // GetGroupId runs up to six times per comparison, and each call scans the group list.
        if (GetGroupId() == other.GetGroupId())
        {
            if (GetItemType() == other.GetItemType())
            {
                return 0;
            }
            if (GetItemType() > other.GetItemType())
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if (GetGroupId() == 7001)
            {
                return -1;
            }
            else if (other.GetGroupId() == 7001)
            {
                return 1;
            }
            if (GetGroupId() == 2001)
            {
                return -1;
            }
            else if (other.GetGroupId() == 2001)
            {
                return 1;
            }

            else if (GetItemType() > other.GetItemType())
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
    }

    /// <summary>
    /// Builds one new item per array element, each reading its own temp-bag flag; an empty array
    /// gives an empty list.
    /// </summary>
    public static List<KnapsackItem> GetKnapsackItems(JsonValue itemArray)
    {
        List<KnapsackItem> items = new List<KnapsackItem>();
        for (int i = 0; i < itemArray.GetLength(); ++i)
        {
            var k = new KnapsackItem();
            k.Init(itemArray.Get(i));
            items.Add(k);
        }
        return items;
    }
    /// <summary>
    /// Skill-editor mode and non-fashion ids return the input unchanged. Fashion ids are mapped by
    /// HeroManager when an instance exists, and are otherwise returned unchanged.
    /// </summary>
    public static int ConvertEquipType(int targetType)
    {
        if (PlatformMetaData.Instance.isSkillEditor)
            return targetType;

		int heroEquipType = targetType;
		if (!GlobalConfig.GetInstance().IsFashionId(targetType))
			return heroEquipType;
		if (HeroManager.GetInstance() != null)
			heroEquipType = HeroManager.GetInstance().GetRealHeroEquipmentId(targetType);
        return heroEquipType;
    }
}
