/// <summary>
/// Eight skill status constants, castRightNow at 0 through noneBaptism at 7.
/// </summary>
public enum TBSkillStatue
{
    castRightNow,
    cd,
    dead,
    stun,
    slience,
    specail,
    noneCure,
    noneBaptism,
}
