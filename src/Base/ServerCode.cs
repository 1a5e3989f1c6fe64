/*
 * Enum of server codes with one member, GUILD_POINT_OCCUPY_PLAYER_IS_NULL, at 0.
 */
namespace Base
{
    public enum ServerCode
    {
        GUILD_POINT_OCCUPY_PLAYER_IS_NULL
    }
}
