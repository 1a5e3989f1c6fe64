/*
 * Enum of recommended-team contexts: WorldBoss at 0 and ShadowIsland at 1.
 */
namespace Base
{
    public enum RecTeamType
    {
        WorldBoss,
        ShadowIsland,
    }
}
