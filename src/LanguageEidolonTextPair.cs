/*
 * Language text pair keyed by a LanguageEidolonKeys value; null_key means empty, and the enum name
 * is the key string.
 */
using UnityEngine;

[System.Serializable]
public class LanguageEidolonTextPair : LanguageTextPair
{
    public LanguageEidolonKeys basicKey;

    protected override bool CheckNull()
    {
        return basicKey == LanguageEidolonKeys.null_key;
    }

    public override string GetKeyStr()
    {
        return basicKey.ToString();
    }
}
