/*
 * Turns the skill into a halo on the caster. The constructor reads the halo type from the buff
 * type and the halo target type from findTargetType. Each cast adds a new halo tagged with the
 * caster's attack side and returns no event.
 */
using UnityEngine;


/// <summary>
/// 光环技能
/// </summary>
public class TBHaloSkill : TBLogicSkill
{

    protected TBHalo.HaloType haloType_;
    protected FindTargetType findType_ = FindTargetType.teammate;

    public TBHaloSkill(TBLogicAgent agent, SkillInfo skillInfo)
        : base(agent, skillInfo)
    {
        JsonValue buffData = skillInfo_.GetSkillValueData();
        haloType_ = (TBHalo.HaloType)skillInfo_.GetBuffType();
        findType_ = (FindTargetType)JsonUtility.GetInt(buffData, "findTargetType", 2);
        skillPlayerTurn_ = 0;
    }


    protected override TBSkillEvent DoCastImpl()
    {
        TBHalo halo = CreateTBHalo(this);
        if (halo != null)
        {
            halo.SetAttack(agent_.IsAttack());
            agent_.AddHalo(halo);
        }

        return null;
    }

    protected TBHalo CreateTBHalo(TBLogicSkill skill)
    {
        TBHalo halo = new TBHalo(skill);

        // The FindTargetType value is cast straight to HaloTargetType, so the two enums must share
        // numeric values.
        TBHalo.HaloTargetType targetType = (TBHalo.HaloTargetType)findType_;
        halo.SetHaloTargetType(targetType);
        return halo;
    }
}
