/*
 * Language text pair keyed by a LanguageHeroInfoKey; null_key means empty, and the enum name is
 * the key string.
 */
using UnityEngine;

[System.Serializable]
public class LanguageHeroInfoTextPair : LanguageTextPair
{
    public LanguageHeroInfoKey basicKey;

    protected override bool CheckNull()
    {
        return basicKey == LanguageHeroInfoKey.null_key;
    }

    public override string GetKeyStr()
    {
        return basicKey.ToString();
    }
}
