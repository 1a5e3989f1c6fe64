/*
 * Holds the battle tuning values and the integer damage, heal and action-point formulas built on
 * them. The constructor reads overrides from a JSON object and falls back to each field's
 * initializer for any key it lacks. Rates are per-mille integers that GetRate turns into
 * multipliers, so 1000 means 1.0. The damage methods apply each multiplier in turn and truncate to
 * a whole number after every step, so the order of the steps changes the result.
 */
using System;
using System.Collections.Generic;

public class BattleParam
{
    public const string BASE_LAYER_NAME = "Base Layer.";
    public const int MAX_AGENTS_COUNT = 15;

    public const int DEFEND_AGENT_ID_START = 100;

    public const int SKILL_INTERVAL = 100;

    public const int MAX_READY_TURNS = 1;
    public const int NORMAL_AT_SKILL_CD = 1;

    public const int ATTACK_SKILL_ID = 0;

    public const int PRECISION_FACTOR = 1000; // 精度参数

    public const int NULL_ENEMY_ID = -1;

	//默认技能id
	public const int ATTACK_ARTIFACT = 880000;
	public const int DEFEND_ARTIFACT = 880001;

	/// <summary>
	/// Maps each nature type to one other: Fire, Water and Tree form a three-way cycle, Light and
	/// Dark map to each other, and None maps to -1.
	/// </summary>
	public static Dictionary<int, int> NATURE_MAP = new Dictionary<int, int>()
    {
        {(int)R_PlayerEnum.NatureType.Fire, (int)R_PlayerEnum.NatureType.Tree},
        {(int)R_PlayerEnum.NatureType.Water, (int)R_PlayerEnum.NatureType.Fire},
        {(int)R_PlayerEnum.NatureType.Tree, (int)R_PlayerEnum.NatureType.Water},
        {(int)R_PlayerEnum.NatureType.Light, (int)R_PlayerEnum.NatureType.Dark},
        {(int)R_PlayerEnum.NatureType.Dark, (int)R_PlayerEnum.NatureType.Light},
        {(int)R_PlayerEnum.NatureType.None, -1}
    };

    public BattleParam(JsonValue json)
    {
        // This read happens before the null check, so timePerTurn and countPerTurn are set even
        // when the JSON is null.
        timePerTurn = JsonUtility.GetFloat(json, "timePerTurn", 0.15f);
        // The count is truncated, so the default of 0.15 gives 15.
        countPerTurn = (int)(timePerTurn * 100);
        // With null JSON, the other fields keep their initializers.
        if (JsonUtility.IsNull(json)) return;
        baseAddPriority = JsonUtility.GetInt(json, "baseAddPriority", baseAddPriority);
        attachAddPriority = JsonUtility.GetInt(json, "attachAddPriority", attachAddPriority);
        cureHpRate = JsonUtility.GetInt(json, "cureHpRate", cureHpRate);
        cdScale = JsonUtility.GetInt(json, "cdScale", cdScale);
        cdDamping = JsonUtility.GetInt(json, "cdDamping", cdDamping);
        maxAttackAP = JsonUtility.GetDouble(json, "maxAttackAP", maxAttackAP);
        JsonValue tVsCoef = json.Get("attackSpeedCoef");
        // The default coefficients are kept unless the value is an array with at least two
        // entries; any entries after the first two are ignored.
        if (tVsCoef != null && !tVsCoef.IsNull() && tVsCoef.IsArray() && tVsCoef.GetLength() >= 2)
        {
            attackSpeedCoef_A = tVsCoef.Get(0).GetDouble();
            attackSpeedCoef_B = tVsCoef.Get(1).GetDouble();
        }
        skillEffectSpeedCoef = JsonUtility.GetDouble(json, "skillEffectSpeedCoef", skillEffectSpeedCoef);
        critRate = JsonUtility.GetInt(json, "critRate", critRate);
        natureHurtRate = JsonUtility.GetInt(json, "natureHurtRate", natureHurtRate);
        natureBlockHurtRate = JsonUtility.GetInt(json, "natureBlockHurtRate", natureBlockHurtRate);
        // These three fields are zeroed only here on the non-null path; with null JSON they keep
        // the int default, which is also 0.
        critCoef = 0;
        blockhurtCoef = 0;
        dodgeCoef = 0;
        skillPlayTime = JsonUtility.GetFloat(json, "skillPlayTime", skillPlayTime);
        attackHurtRandRange = JsonUtility.GetInt(json, "attackHurtRandRange", attackHurtRandRange);
    }

    public int critCoef;
    public int blockhurtCoef;
    public int dodgeCoef;
    public int baseAddPriority = 100;
    public int attachAddPriority = 5;
    public int cureHpRate = 500;
    public double maxAttackAP = 200;
    public double attackSpeedCoef_A = 0.25;
    public double attackSpeedCoef_B = 0.015;
    public double skillEffectSpeedCoef = 0.75;
    public int critRate = 2000;
    public int natureHurtRate = 200;
    public int natureBlockHurtRate = -200;
    public int cdScale = 350;
    public int cdDamping = 200;
    public int attackHurtRandRange = 5;
    public float timePerTurn { get; private set; }
    public int countPerTurn { get; private set; }
    private float skillPlayTime = 3.6f;

	/// <summary>
	/// 根据速度获取每回合ap积累总值
	/// </summary>
	/// <returns>The A p per turn value by speed.</returns>
	/// <param name="attackSpeed">Attack speed.</param>
	public double GetAPPerTurnValueBySpeed( int attackSpeed ) {
		// Speed grows linearly and then is rounded to three decimals, so speed 10 gives 10 × 0.25
		// + 0.015 = 2.515.
		double d = attackSpeed * this.attackSpeedCoef_A + this.attackSpeedCoef_B;
		d = BattleParam.GetSamePrecision( d, 3 );
		return d;
	}

    public int GetCastCritRate(int critValue)
    {
        // Divides the value by 1000 and multiplies it back, then truncates, so the result follows
        // the input value, for example 250 gives 250.
        double d = ((critValue) * 1.0) / PRECISION_FACTOR;
        return GetInt(d * PRECISION_FACTOR);
    }

    public int GetCastDefyCritRate(int defyCritValue)
    {
        double d = ((defyCritValue) * 1.0) / PRECISION_FACTOR;
        return GetInt(d * PRECISION_FACTOR);
    }

    public int GetCastHitRate(int hitValue)
    {
        double d = ((hitValue) * 1.0) / PRECISION_FACTOR;
        return GetInt(d * PRECISION_FACTOR);
    }

    public int GetCastDodgeRate(int dodgeValue)
    {
        double d = ((dodgeValue) * 1.0) / PRECISION_FACTOR;
        return GetInt(d * PRECISION_FACTOR);
    }

    /// <summary>
    /// Turns a per-mille value into a multiplier, so 2000 gives 2.0 and 1200 gives 1.2.
    /// </summary>
    public double GetRate(int rate)
    {
        if (rate == 0)
        {
            return 0;
        }
        return rate * 1.0 / PRECISION_FACTOR;
    }

    public static double GetSamePrecision(double d, int precision = 3)
    {
        // Rounds twice, first to one extra digit and then to the requested digits, both away from
        // zero. For example, 2.51449 becomes 2.5145 and then 2.515, where a single rounding step
        // would give 2.514.
        d = Math.Round(d, precision + 1, MidpointRounding.AwayFromZero);
        d = Math.Round(d, precision, MidpointRounding.AwayFromZero);
        return d;
    }

    public static int GetInt(double d)
    {
        // The cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
        return (int)d;
    }

    public static int GetInt(float f)  {
        return (int)f;
    }

    public int CalAttackLossHp(int attack, int castHurtRate, int hurtRate, int pvpCastHurtRate , int pvpHurtRate,  bool isCrit, double randValue, int natureHurtType)
    {
        // A zero attack returns 0 here, before the floor of 100 further down can apply.
        if (attack == 0)
        {
            return 0;
        }
        // The random bonus is truncated, so with a range of 5 a randValue of 0.5 adds 2.
        int lossHp = GetInt(attackHurtRandRange * randValue);

        double doubleLossHp = attack;

        if (isCrit)
        {
            doubleLossHp *= GetRate(critRate);
        }

        // Each cast to Int32 drops the fraction before the next multiplier is applied. For
        // example, attack 1000 with a crit becomes 2000. With castHurtRate 200 and hurtRate 100 it
        // becomes 2000 × 1.1 = 2200, and adding the random 2 gives 2202.
        doubleLossHp = (Int32)doubleLossHp;
        switch (natureHurtType)
        {
            case ((int)R_PlayerEnum.HurtType.Hurt):
                doubleLossHp *= GetRate(PRECISION_FACTOR + natureHurtRate);
                break;

            case ((int)R_PlayerEnum.HurtType.Block):
                doubleLossHp *= GetRate(PRECISION_FACTOR + natureBlockHurtRate);
                break;
            default:
                break;
        }
        doubleLossHp = (Int32)doubleLossHp;
        doubleLossHp *= GetRate(PRECISION_FACTOR + castHurtRate - hurtRate);
        doubleLossHp = (Int32)doubleLossHp;
        doubleLossHp *= GetRate(PRECISION_FACTOR + pvpCastHurtRate - pvpHurtRate);
        doubleLossHp = (Int32)doubleLossHp;
        // The value is already whole after the casts, so the three-digit rounding leaves it
        // unchanged.
        int normalAttackHurt = GetInt(GetSamePrecision(doubleLossHp, 3));
        lossHp += normalAttackHurt;

        // A total of zero or below is replaced by a fixed 100.
        lossHp = lossHp <= 0 ? 100 : lossHp;

        BJDebug.Log("<size=20><color=orange> 普通攻击伤害: </color></size>"
            + "\n攻方伤害: " + attack
            + "\n守方伤害减免: " + hurtRate
            + "\n攻方伤害加成: " + castHurtRate
            + "\n是否暴击: " + isCrit
            + "\n普通攻击伤害值: " + normalAttackHurt
            + "\n最终总伤害值: " + lossHp
            + "\n");

        return lossHp;
    }

    public int CalMagicAttackLossHp(int skillValue, int castHurtRate, int hurtRate, bool isCrit, double randValue, int natureHurtType)
    {
        // Follows the same steps as CalAttackLossHp but has no pvp multiplier and no early return
        // for zero. So a skillValue of 0 with a random bonus of 0 ends up at the floor of 100.
        int lossHp = GetInt(attackHurtRandRange * randValue);
        double doubleLossHp = skillValue;
        if (isCrit)
        {
            doubleLossHp *= GetRate(critRate);
        }

        doubleLossHp = (Int32)doubleLossHp;
        switch (natureHurtType)
        {
            case ((int)R_PlayerEnum.HurtType.Hurt):
                doubleLossHp *= GetRate(PRECISION_FACTOR + natureHurtRate);
                break;

            case ((int)R_PlayerEnum.HurtType.Block):
                doubleLossHp *= GetRate(PRECISION_FACTOR + natureBlockHurtRate);
                break;
            default:
                break;
        }
        doubleLossHp = (Int32)doubleLossHp;
        doubleLossHp *= GetRate(PRECISION_FACTOR + castHurtRate - hurtRate);
        doubleLossHp = (Int32)doubleLossHp;
        lossHp += GetInt(GetSamePrecision(doubleLossHp, 3));
        lossHp = lossHp <= 0 ? 100 : lossHp;

        BJDebug.Log("<size=25><color=green> 技能攻击伤害 </color></size>"
            + "\n技能基础伤害值: " + skillValue
            + "\n守方伤害减免: " + hurtRate
            + "\n攻方伤害加成: " + castHurtRate
            + "\n伤害血量: " + lossHp
            + "\n伤害血量(double): " + doubleLossHp
            + "\n");

        return lossHp;
    }

    public int CalCuerAddHp(int beCureRate, int skillValue)
    {
        double doubleAddHp = skillValue;
        // The heal is scaled by (1000 + beCureRate) / 1000 and truncated, with no floor. A
        // beCureRate of -1000 gives 0, and lower values give a negative result.
        doubleAddHp *= GetRate(PRECISION_FACTOR + beCureRate);
        return (int)doubleAddHp;
    }
}
