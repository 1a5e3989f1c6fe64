/*
 * Equality comparer for enums whose underlying type is Int32. It converts each value to its
 * integer through EnumInt32ToInt and compares or hashes that integer, so enum keys in a dictionary
 * are compared by number.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 为了枚举可以作为Map中的Key优化其效率的Comparer,
/// 本方法仅限于Int32的枚举使用
/// </summary>
/// <typeparam name="TEnum"></typeparam>
internal struct FastEnumIntEqualityComparer<TEnum> : IEqualityComparer<TEnum>
    where TEnum : struct
{
    private int ToInt(TEnum en)
    {
        return EnumInt32ToInt.Convert(en);
    }

    public bool Equals(TEnum firstEnum, TEnum secondEnum)
    {
        return ToInt(firstEnum) == ToInt(secondEnum);
    }

    public int GetHashCode(TEnum firstEnum)
    {
        // The integer itself is the hash, so equal enum values always hash equally.
        return ToInt(firstEnum);
    }

}
