/*
 * Guild duties: 0 none, then president 1, vice president 2, member 3.
 */
namespace Base
{
    public enum GuildDuty
    {
        GUILD_DUTY_NONE = 0,
        GUILD_DUTY_PRESIDENT,
        GUILD_DUTY_VICEPRESIDENT,
        GUILD_DUTY_MEMBER
    }
}
