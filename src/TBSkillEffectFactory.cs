/*
 * Keeps one lazily created TBSkillEffect per SkillEffectType behind a static instance:
 * GetSkillEffect builds an effect on the first request for a type and hands out that same object
 * afterwards, so its battleParam_ is the one current at that first request.
 * ReleaseSkillEffectFactory drops the instance, and the next GetInstance starts with an empty
 * cache.
 */
using System.Collections.Generic;

public class TBSkillEffectFactory
{
    protected static TBSkillEffectFactory instance_ = null;
    protected Dictionary<SkillEffectType, TBSkillEffect> skillEffects = new Dictionary<SkillEffectType, TBSkillEffect>(default(FastEnumIntEqualityComparer<SkillEffectType>));

    public TBSkillEffectFactory()
    {

    }

    public static TBSkillEffectFactory GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new TBSkillEffectFactory();
        }
        return instance_;
    }

    public static void ReleaseSkillEffectFactory()
    {
        instance_ = null;
    }

    public TBSkillEffect GetSkillEffect(SkillEffectType skillEffectType)
    {
        TBSkillEffect mEffect = null;
        // A type with no case in CreateSkillEffect yields null, and that null is stored too, so
        // later requests for it return null from the cache.
        if (!skillEffects.ContainsKey(skillEffectType))
        {
            mEffect = CreateSkillEffect(skillEffectType);
            skillEffects[skillEffectType] = mEffect;
        }
        else
        {
            mEffect = skillEffects[skillEffectType];
        }
        return mEffect;
    }

    protected TBSkillEffect CreateSkillEffect(SkillEffectType skillEffectType)
    {
        TBSkillEffect mskillEffect = null;
        // normalAttack maps to the base class itself; each other listed type maps to its own
        // subclass.
        switch (skillEffectType)
        {
            case SkillEffectType.normalAttack:
                mskillEffect = new TBSkillEffect();
                break;
            case SkillEffectType.comboAttack:
                mskillEffect = new TBSkillComboAttackEffect();
                break;
            case SkillEffectType.normalSkill:
                mskillEffect = new TBSkillAttackEffect();
                break;
            case SkillEffectType.specialSkillAttack:
                mskillEffect = new TBSkillSpecialAttackEffect();
                break;
            case SkillEffectType.normalCure:
                mskillEffect = new TBSkillNormalCureEffect();
                break;
            case SkillEffectType.vampireCure:
                mskillEffect = new TBSkillVampireCureEffect();
                break;
            case SkillEffectType.changeVar:
                mskillEffect = new TBSkillChangeVarEffect();
                break;
        }
        return mskillEffect;
    }
}
