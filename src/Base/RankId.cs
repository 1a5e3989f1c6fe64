/*
 * Enum of ranking boards, from level at 0 through guild at 6.
 */
namespace Base
{
    public enum RankId
    {
        level,
        popularity,
        combatPower,
        arena,
        eidolon,
        story_star_lv,
        guild,
    }
}
