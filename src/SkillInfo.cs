/*
 * Describes one skill, built either from a JSON node or as a default normal attack from an id. The
 * JSON constructor reads the required fields, gives optional ones defaults, and derives the target
 * count and cast rates from valueData and buffData. The getters only return those stored values.
 * castWay_ decides whether the skill counts as normal, main or attached.
 */
using UnityEngine;

using System;


public class SkillInfo
{
    public const string DEAFAULT_NAME = "普通攻击";
    
    protected int isMagic_;
    protected bool isLong_;
    protected int id_;
    protected int skillCD_;
    protected int priority_;
    protected int magicAttackRate;
    protected int powerNeed_;
    protected string mName;

    protected SkillCastWay castWay_;
    protected SkillType skillType_;

    protected JsonValue valueData_;

    protected BuffType buffType_;
    protected JsonValue buffData_;

    protected int skillCastRate_;
    protected int mountBuffRate_;
    protected int targetNum_;

    protected int level_ = 1;
    /// <summary>
    /// Cap on casts; a castNum of 0, or a missing one, keeps this value.
    /// </summary>
    protected int castMaxNum_ = 20000000;

    /// <summary>
    /// Default normal attack: the id is playerId * 1000, so 5 gives 5000, both rates are 1000 and
    /// the target count is 0.
    /// </summary>
    public SkillInfo(int playerId, bool isLong = false)
    {
        mName = DEAFAULT_NAME;
        id_ = playerId * 1000;
        skillCD_ = 1;
        isLong_ = isLong;
        priority_ = 0;

        this.castWay_ = SkillCastWay.normal;
        skillType_ = SkillType.attack;
        buffType_ = BuffType.none;
        valueData_ = JsonValue.Object();

        mountBuffRate_ = 1000;
        skillCastRate_ = 1000;
        targetNum_ = 0;
    }

    public SkillInfo(JsonValue json)
    {
        id_ = json.Get("id").GetInt();
		mName = JsonUtility.GetString(json, "name", DEAFAULT_NAME);
        // The name read from JSON, or the default name, is used as a key into LanguageManager and
        // replaced by the text it returns.
        mName = LanguageManager.GetInstance().GetText(mName);
        level_ = json.Get("level").GetInt();
        skillCD_ = json.Get("skillCD").GetInt();
        priority_ = JsonUtility.GetInt(json, "priority", 0);
        // Any positive isLong counts as long.
        isLong_ = json.Get("isLong").GetInt() > 0? true : false;
        isMagic_ = JsonUtility.GetInt(json, "isMagic", 0);
        magicAttackRate = JsonUtility.GetInt(json, "magicAttackRate", 0);
        // The fallback is the field's current value, which is still the enum's default because
        // nothing has set it yet.
        castWay_ = (SkillCastWay)JsonUtility.GetInt(json, "castWay", (int)castWay_);
        int maxNum = JsonUtility.GetInt(json, "castNum", 0);
        castMaxNum_ = maxNum == 0? castMaxNum_ : maxNum;
        powerNeed_ = json.Get("powerNeed").GetInt();
        this.skillType_ = (SkillType)json.Get("skillType").GetInt();
        valueData_ = json.Get("valueData");

        // A missing valueData becomes an empty object so the castRate lookup below has a node to
        // read; targetNum_ then stays 0.
        if (valueData_ == null || valueData_.IsNull())
        {
            valueData_ = JsonValue.Object();
        }
        else
        {
            targetNum_ = JsonUtility.GetInt(valueData_, "targetNum", 0);
        }

        skillCastRate_ = JsonUtility.GetInt(valueData_, "castRate", 1000);
        buffType_ = (BuffType)JsonUtility.GetInt(json, "buffType", 0);
        buffData_ = json.Get("buffData");

        // With no buff, mountBuffRate_ stays 0 in this constructor, while the id-based constructor
        // sets it to 1000.
        if (buffType_ != BuffType.none)
        {
            // A skill with a buff reads the buff's cast rate and, when valueData gave no
            // targetNum, the buff's target count.
            mountBuffRate_ = JsonUtility.GetInt(buffData_, "castRate", 1000);

            if (targetNum_ == 0)
            {
                targetNum_ = JsonUtility.GetInt(buffData_, "targetNum", 0);
            }

            // For an empty skill type the buff's rate moves to the skill's cast rate and the mount
            // rate resets; buff castRate 600 gives skillCastRate_ 600 and mountBuffRate_ 1000.
            if (skillType_ == SkillType.empty)
            {
                skillCastRate_ = mountBuffRate_;
                mountBuffRate_ = 1000;
            }
        }
    }
    public int GetId()
    {
        return id_;
    }

    public int GetLevel()
    {
        return level_;
    }
    public int GetSkillCD()
    {
        return skillCD_;
    }
    public bool IsLong()
    {
        return isLong_;
    }

    public int IsMagic()
    {
        return isMagic_;
    }

    public int GetMagicAttackRate()
    {
        return magicAttackRate;
    }

    public int GetSkillPriority()
    {
        return priority_;
    }

    public int GetTargetNum()
    {
        return targetNum_;
    }

    public SkillType GetSkillType()
    {
        return skillType_;
    }

    public int GetSkillCastRate()
    {
        return skillCastRate_;
    }

    public SkillCastWay GetCastWay()
    {
        return castWay_;
    }

    public int GetPowerNeed()
    {
        return powerNeed_;
    }

    public JsonValue GetSkillValueData()
    {
        return valueData_;
    }

    public BuffType GetBuffType()
    {
        return buffType_;
    }

    public JsonValue GetBuffData()
    {
        return buffData_;
    }

    public int GetMountBuffRate()
    {
        return mountBuffRate_;
    }

    public bool IsNormal()
    {
        return castWay_ == SkillCastWay.normal;
    }

    public bool IsMain()
    {
        return castWay_ == SkillCastWay.main;
    }

    public bool IsAttached()
    {
        // Attached means any cast way other than normal and main.
        return !IsNormal() && !IsMain();
    }

    public int GetCastMaxNum()
    {
        return castMaxNum_;
    }

    public string GetName()
    {
        return mName;
    }
}
