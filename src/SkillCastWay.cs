/// <summary>
/// Eleven cast-way constants, normal at 0 through arise at 10.
/// </summary>
public enum SkillCastWay
{
    normal,
    main,
    start,
    attack,
    preAttack,
    postAttack,
    underAttacked,
    agentDead,
    targetDead,
    dead,
    arise,
}
