/*
 * Describes one item group: a type range running from id up to but not including maxId, its
 * display keys, and an ordering by id.
 */
using System;
[Serializable]
public class KnapsackGroup: IComparable<KnapsackGroup>
{
    public int id;
    public string desc;
    public int maxId;
    public string iconBgViewKey;
    public string itemKey;
    public string atlasName;

    public int CompareTo(KnapsackGroup other)
    {
        if (id > other.id)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }
    public bool IsGroup(int type)
    {
        return type >= id && type < maxId;
    }
}
