/*
 * A turn attack that only replaces the inherited skillEffect with the factory's comboAttack
 * effect.
 */
using UnityEngine;

/// <summary>
/// 多段攻击
/// </summary>
public class TBComboAttack : TBTurnAttack
{
    public TBComboAttack(TBLogicAgent agent, SkillInfo skillInfo)
        : base(agent, skillInfo)
    {
        skillEffect = TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.comboAttack);
    }
}
