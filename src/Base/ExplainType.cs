/*
 * Kinds of guild explanation panels, numbered 0 and 1.
 */
namespace Base
{
    public enum ExplainType
    {
        GuildPointExplain,
        GuildOccupyExilain,
    }
}
