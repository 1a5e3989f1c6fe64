/// <summary>
/// Seven skill effect kinds, normalAttack at 0 through changeVar at 6.
/// </summary>
public enum SkillEffectType
{
    normalAttack,
    comboAttack,
    normalSkill,
    specialSkillAttack,
    normalCure,
    vampireCure,
    changeVar,
}
