/*
 * Language text pair keyed by a LanguageCreateKeys value; create_null_key means empty, and the
 * enum name is the lookup string.
 */
using UnityEngine;

[System.Serializable]
public class LanguageCreateTextPair : LanguageTextPair
{
    public LanguageCreateKeys basicKey;

    protected override bool CheckNull()
    {
        return basicKey == LanguageCreateKeys.create_null_key;
    }

    public override string GetKeyStr()
    {
        return basicKey.ToString();
    }
}
