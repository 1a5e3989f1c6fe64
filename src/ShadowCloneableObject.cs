/*
 * Clone returns a shallow copy, so reference fields and arrays stay shared.
 */
using System;

public class ShadowCloneableObject : ICloneable
{
    public object Clone()
    {
        return MemberwiseClone();
    }
}
