/*
 * Holds battle stats as strings keyed by BattlePropEnum member names, filled from JSON by name or
 * by numbered type/value pairs, and read back as ints, where a missing or non-integer value reads
 * as 0.
 */
using System;
using System.Collections.Generic;

public class BattleProp
{
    /// <summary>
    /// Keys are always BattlePropEnum names, since every writer checks the name against the enum
    /// first.
    /// </summary>
    private Dictionary<string, string> mPropMap = new Dictionary<string, string>();
    public int hp, magicArmor, speed, armor, dodge, hit, crit, attack, defyCrit;

    public void Init(JsonValue json)
    {
        string[] keys = json.GetKeys();
        for (int i = 0; i < keys.Length; i++)
        {
            if (Enum.IsDefined(typeof(BattlePropEnum), keys[i]))
            {
                // Each value goes through GetInt and back to a string, so the map holds integer
                // text.
                mPropMap[keys[i]] = json.Get(keys[i]).GetInt().ToString();
            }
        }
    }

    public void InitProp(int propType, string propVal)
    {
        string propName = Enum.GetName(typeof(BattlePropEnum), propType);
        // Enum.GetName gives null for a number with no member, so such a pair is ignored.
        if (string.IsNullOrEmpty(propName))
        {
            return;
        }
        mPropMap[propName] = propVal;
    }

    public void InitProp(JsonValue json, string typeKey, string valKey)
    {
        InitProp(json.Get(typeKey).GetInt(), json.Get(valKey).GetString());
    }

    public void InitPropMore(JsonValue json, params string[] keys)
    {
        // keys[0] and keys[1] are prefixes: with "type" and "val" it reads type1/val1, type2/val2
        // and so on, stopping at the first index where either key is missing.
        for (int i = 1; json.HasKey(keys[0] + i) && json.HasKey(keys[1] + i); i++)
        {
            InitProp(json, keys[0] + i, keys[1] + i);
        }
    }

    public Dictionary<string, string> GetPropMap()
    {
        return mPropMap;
    }

    public JsonValue GetPropJson()
    {
        JsonValue json = JsonValue.Object();
        foreach (KeyValuePair<string, string> pair in mPropMap)
        {
            // Values are re-read as ints, so a stored "12.5" is written as 0.
            json.Add(pair.Key, GetPropByKey(pair.Key));
        }
        return json;
    }

    public int GetPropByKey(string key)
    {
        string val;
        if (!mPropMap.TryGetValue(key, out val))
        {
            return 0;
        }
        int result;
        // A failed parse leaves result at 0.
        int.TryParse(val, out result);
        return result;
    }

    public string GetPropByEnum(BattlePropEnum prop)
    {
        return GetPropByKey(prop.ToString()).ToString();
    }

    public int GetAttack()
    {
        return GetPropByKey(BattlePropEnum.attack.ToString());
    }

    public int GetHp()
    {
        return GetPropByKey(BattlePropEnum.hp.ToString());
    }

    public int GetArmor()
    {
        return GetPropByKey(BattlePropEnum.armor.ToString());
    }

    public int GetMagicArmor()
    {
        return GetPropByKey(BattlePropEnum.magicArmor.ToString());
    }

    public int GetSpeed()
    {
        return GetPropByKey(BattlePropEnum.speed.ToString());
    }

    public int GetCrit()
    {
        return GetPropByKey(BattlePropEnum.crit.ToString());
    }

    public int GetDefyCrit()
    {
        return GetPropByKey(BattlePropEnum.defyCrit.ToString());
    }

    public int GetHit()
    {
        return GetPropByKey(BattlePropEnum.hit.ToString());
    }

    public int GetDodge()
    {
        return GetPropByKey(BattlePropEnum.dodge.ToString());
    }

    public static bool IsShowRate(BattlePropEnum prop)
    {
        // Depends on enum order: every member declared from castHurtRate through beCureRate counts
        // as a rate.
        return prop >= BattlePropEnum.castHurtRate && prop <= BattlePropEnum.beCureRate;
    }

    public static bool IsShowRate(string propName)
    {
        if (!Enum.IsDefined(typeof(BattlePropEnum), propName))
        {
            return false;
        }
        return IsShowRate((BattlePropEnum)Enum.Parse(typeof(BattlePropEnum), propName));
    }

    public static string PropValToRate(string val)
    {
        // float.Parse throws on text that is not a number.
        return BattleExtraProp.ConverseRate(float.Parse(val), BattleExtraProp.BattleRate);
    }

    public static string GetPropName(string propName)
    {
        return LanguageManager.GetInstance().GetText("battle_prop_" + propName);
    }
}
