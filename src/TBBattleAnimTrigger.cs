/// <summary>
/// Twelve battle animation triggers, none at 0 through victory at 11.
/// </summary>
public enum TBBattleAnimTrigger
{
    none,
    stand,
    run,
    attack,
    attacked,
    skill1,
    skill2,
    skill3,
    dizzy,
    die,
    revive,
    victory,
}
