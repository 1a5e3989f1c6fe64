/*
 * Builds buff objects from skills through one lazily created shared factory. The buff type in the
 * skill's info picks the subclass, and each subclass receives the skill itself so it can read the
 * skill info, battle and caster.
 */
using Newtonsoft.Json;

public class TBLogicBuffFactory
{
    /// <summary>
    /// Created on the first GetInstance call. The public constructor still allows separate
    /// instances.
    /// </summary>
    private static TBLogicBuffFactory instance_;

    public TBLogicBuffFactory()
    {
    }

    public static TBLogicBuffFactory GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new TBLogicBuffFactory();
        }

        return instance_;
    }

    public TBLogicBuff CreateBuff(TBLogicSkill skill)
    {
        SkillInfo skillInfo = skill.GetSkillInfo();
        BuffType buffType = skillInfo.GetBuffType();
        TBLogicBuff buff = null;

        // A buff type without a case leaves buff null, which TBLogicSkill.MountBuff treats as
        // nothing to mount.
        switch (buffType)
        {
            // The plain state type uses the base class directly, with no effect overrides.
            case BuffType.state:
                buff = new TBLogicBuff(skill);
                break;
            case BuffType.countState:
                buff = new TBLogicCountStateBuff(skill);
                break;
            case BuffType.specialHurt:
                buff = new TBFireBuff(skill);
                break;
            case BuffType.changeHurt:
                buff = new TBChangeHurtBuff(skill);
                break;
            case BuffType.changeCure:
                buff = new TBChangeCureBuff(skill);
                break;
            case BuffType.hpArmor:
                buff = new TBHpArmorBuff(skill);
                break;
            case BuffType.reboundHurt:
                buff = new TBReboundBuff(skill);
                break;
            case BuffType.hurtConverseCure:
                buff = new TBHurtConverseCureBuff(skill);
                break;
            case BuffType.vampire:
                buff = new TBVampireBuff(skill);
                break;
            case BuffType.changeCastHurt:
                buff = new TBChangeCastHurtBuff(skill);
                break;
            case BuffType.autoAjustProp:
                buff = new TBAutoAjustPropBuff(skill);
                break;
            case BuffType.revive:
                buff = new TBReviveBuff(skill);
                break;
            case BuffType.changeProp:
                buff = new TBChangePropBuff(skill);
                break;
            case BuffType.turnChangeProp:
                buff = new TBTurnChangePropBuff(skill);
                break;
            case BuffType.armorShield:
                buff = new TBArmorShieldBuff(skill);
                break;
            case BuffType.magicArmorShield:
                buff = new TBMagicArmorShieldBuff(skill);
                break;
            case BuffType.special:
                buff = new TBBuffCastSkillBuff(skill);
                break;
        }

        return buff;
    }
}
