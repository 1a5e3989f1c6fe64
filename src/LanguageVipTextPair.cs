/*
 * Text pair whose key is a LanguageVipKeys value; null_key counts as empty, and the key string is
 * the enum member's name.
 */
using UnityEngine;
using System;

[Serializable]
public class LanguageVipTextPair : LanguageTextPair 
{
    public LanguageVipKeys basicKey;

    protected override bool CheckNull()
    {
        return this.basicKey == LanguageVipKeys.null_key;
    }

    public override string GetKeyStr()
    {
        return this.basicKey.ToString();
    }
}
