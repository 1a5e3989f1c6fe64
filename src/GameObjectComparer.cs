/*
 * Equality comparer for GameObjects that compares instance IDs instead of using Unity's overloaded
 * equality operators, for use with dictionaries and sets. Default creates one shared instance on
 * first use.
 */
using System.Collections.Generic;
using System.Collections;
/// <summary>
/// GameObject比较常用的comparer, 通过instanceid比较相等, 防止GameObject重载==, !=, equals
/// </summary>
public class GameObjectComparer : IEqualityComparer<UnityEngine.GameObject>
{
    private static GameObjectComparer _default;

    public static GameObjectComparer Default
    {
        get
        {
            if (_default == null)
            {
                _default = new GameObjectComparer();
            }

            return _default;
        }
    }

    public GameObjectComparer()
    {
    }

    public bool Equals(UnityEngine.GameObject firstObj, UnityEngine.GameObject secondObj)
    {
        // Both arguments must be non-null; calling GetInstanceID on a null reference throws.
        return firstObj.GetInstanceID() == secondObj.GetInstanceID();
    }

    public int GetHashCode(UnityEngine.GameObject firstObj)
    {
        // Hashes the same ID that Equals compares, so equal objects always land in the same
        // bucket.
        return firstObj.GetInstanceID().GetHashCode();
    }
}
