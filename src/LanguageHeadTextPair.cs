/*
 * Language pair keyed by HeadLanguageKey: null_key means empty, and the enum name is the key
 * string.
 */
using UnityEngine;
[System.Serializable]
public class LanguageHeadTextPair : LanguageTextPair
{
    public HeadLanguageKey basicKey;

    protected override bool CheckNull()
    {
        return basicKey == HeadLanguageKey.null_key;
    }

    public override string GetKeyStr()
    {
        return basicKey.ToString();
    }

}
