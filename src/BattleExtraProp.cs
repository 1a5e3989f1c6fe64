/*
 * Holds an item's extra battle bonuses read from JSON and formats rate values for display. Init
 * stores the JSON, copies eleven named integer rates into fields, then calls InitPropMap, which
 * copies into a string map every JSON key that names a BattlePropEnum member; InitProp can later
 * add or overwrite one entry chosen by enum number. The static JudgeRate overloads ask
 * BattleProp.IsShowRate whether a property displays as a percentage, and ConverseRate turns a
 * per-mille value into that percentage text.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

//物品额外加成属性
public class BattleExtraProp
{
    /// <summary>
    /// 返回界面专用，可以不转换为千分比
    /// </summary>
    public const float BattleRate = 1000f;

    public const float BattlePermillage = 1000f;

    private int attackRate_;//攻击强化
    private int armorRate_;//物防强化
    private int hpRate_;//生命强化
    private int magicAttackRate_;//魔攻强化
    private int magicArmorRate_;//魔防强化
    private int attackSpeedRate_;//攻击速度强化率
    private int dodgeRate_;//闪避率
    private int critRate_;//暴击率
    private int blockHurtRate_;//免伤
    private int mainPropRate;//主属性伤害加成，千分比
    private int allPropRate_;//全属性加成，千分比

    /// <summary>
    /// Kept after Init because InitPropMap reads its keys again, so InitPropMap must only run after
    /// Init has set it.
    /// </summary>
    private JsonValue mDataJson;

    /// <summary>
    /// Keys are BattlePropEnum member names and values are numbers kept as text; entries are never
    /// removed, so a second Init or InitProp call only overwrites matching keys.
    /// </summary>
    private Dictionary<string, string> mPropMap = new Dictionary<string, string>();

    public void Init(JsonValue json)
    {
        mDataJson = json;
        attackRate_ = json.Get("attackRate").GetInt();
        armorRate_ = json.Get("armorRate").GetInt();
        hpRate_ = json.Get("hpRate").GetInt();
        magicAttackRate_ = json.Get("magicAttackRate").GetInt();
        magicArmorRate_ = json.Get("magicArmorRate").GetInt();
        attackSpeedRate_ = json.Get("attackSpeedRate").GetInt();
        dodgeRate_ = json.Get("dodgeRate").GetInt();
        critRate_ = json.Get("critRate").GetInt();
        blockHurtRate_ = json.Get("blockHurtRate").GetInt();
        mainPropRate = json.Get("mainPropRate").GetInt();
        allPropRate_ = json.Get("allPropRate").GetInt();

        // Must come after mDataJson is assigned above, since the map is built from it.
        InitPropMap();
    }

    public void InitPropMap()
    {
        // Enum.IsDefined with a string is an exact, case-sensitive name match, so only JSON keys
        // spelled exactly like an enum member enter the map.
        for (int i = 0; i < mDataJson.GetKeys().Length; i++)
        {
            //存到 map 里的都是千分比
            if (Enum.IsDefined(typeof(BattlePropEnum), mDataJson.GetKeys()[i]))
            {
                int propRate = mDataJson.Get(mDataJson.GetKeys()[i]).GetInt();
                mPropMap[mDataJson.GetKeys()[i]] = propRate.ToString();
            }
        }
    }

    public void InitProp(JsonValue json, string typeKey, string valKey)
    {
        //新版没有英文名字了
        string propName = Enum.GetName(typeof(BattlePropEnum), json.Get(typeKey).GetInt());

        // Enum.GetName returns null when the number matches no member, so unknown property types
        // are dropped here instead of being used as a dictionary key.
        if (propName == string.Empty || propName == null)
        {
            return;
        }

        // The value text is stored exactly as received, with no number conversion.
        mPropMap[propName] = json.Get(valKey).GetString();
    }

    /// <summary>
    /// Returns the live dictionary itself, so changes made by the caller show up in later reads.
    /// </summary>
    public Dictionary<string, string> GetPropMap()
    {
        return mPropMap;
    }

    public int GetAttackRate()
    {
        return attackRate_;
    }

    public int GetArmorRate()
    {
        return armorRate_;
    }

    public int GetHpRate()
    {
        return hpRate_;
    }

    public int GetmagicAttackRate()
    {
        return magicAttackRate_;
    }

    public int GetmagicArmorRate()
    {
        return magicArmorRate_;
    }

    public int GetAttackSpeedRate()
    {
        return attackSpeedRate_;
    }

    public int GetDodgeRate()
    {
        return dodgeRate_;
    }

    public int GetCritRate()
    {
        return critRate_;
    }

    public int GetBlockHurtRate()
    {
        return blockHurtRate_;
    }

    /// <summary>
    /// 主属性伤害加成(千分比)
    /// </summary>
    public int GetMainPropRate()
    {
        return mainPropRate;
    }

    /// <summary>
    /// 全属性加成(千分比)
    /// </summary>
    public int GetAllPropRate()
    {
        return allPropRate_;
    }

    /// <summary>
    /// 判断加上 % 的属性
    /// </summary>
    public static string JudgeRate(string val, string name)
    {
        // Uses BattleRate (1000) as the divisor, treating the value as per-mille.
        return JudgeRate(val, name, BattleRate);
    }

    /// <summary>
    /// 判断加上 % 的属性
    /// </summary>
    public static string JudgeRate(string val, string name, float parm)
    {
        string propVal = string.Empty;

        // Enum.Parse throws if name is not a BattlePropEnum member, and float.Parse throws if val
        // is not numeric. Example: val "150" on a percentage property gives ConverseRate(150,
        // 1000) = "15%"; otherwise "150" is returned unchanged.
        if (BattleProp.IsShowRate((BattlePropEnum)Enum.Parse(typeof(BattlePropEnum), name)))
        {
            propVal = ConverseRate(float.Parse(val), parm);
        }
        else
        {
            propVal = val;
        }

        return propVal;
    }

    /// <summary>
    /// 判断加上 % 的属性
    /// </summary>
    public static string JudgeRate(int val, string name)
    {
        string propVal = string.Empty;

        // Same decision as the string overload, but the int needs no parsing and the divisor is
        // fixed at BattleRate.
        if (BattleProp.IsShowRate((BattlePropEnum)Enum.Parse(typeof(BattlePropEnum), name)))
        {
            propVal = ConverseRate(val, BattleRate);
        }
        else
        {
            propVal = val.ToString();
        }

        return propVal;
    }

    //判断属性是否添加 %
    public static string JudgeRate(string val, int index)
    {
        string propVal = string.Empty;

        // The number is cast to the enum without a range check, so IsShowRate receives whatever
        // value is passed.
        if (BattleProp.IsShowRate((BattlePropEnum)index))
        {
            propVal = ConverseRate(float.Parse(val), BattleRate);
        }
        else
        {
            propVal = val;
        }

        return propVal;
    }

    public static string ConverseRate(float rate)
    {
        return ConverseRate(rate, BattleRate);
    }

    //转换成几率
    public static string ConverseRate(float rate, float parm)
    {
        // Per-mille to percent, rounded to two decimals; "G" drops trailing zeros. Example:
        // 150/1000*100 = 15 gives "15%", 1234 gives "123.4%", and 0.123 gives 0.0123, which rounds
        // to "0.01%".
        double r = Math.Round(rate / parm * 100d, 2);
        string s = r.ToString("G");
        return s + "%";
    }
}
