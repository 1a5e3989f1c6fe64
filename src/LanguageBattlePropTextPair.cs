/*
 * Language text pair keyed by a LanguageBattlePropKey; null_key means empty, and the key's enum
 * name is the lookup string.
 */
using UnityEngine;

[System.Serializable]
public class LanguageBattlePropTextPair : LanguageTextPair
{
    public LanguageBattlePropKey basicKey;

    protected override bool CheckNull()
    {
        return basicKey == LanguageBattlePropKey.null_key;
    }

    public override string GetKeyStr()
    {
        return basicKey.ToString();
    }
}
