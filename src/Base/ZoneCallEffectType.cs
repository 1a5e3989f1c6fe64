/*
 * Zone call effects; sending flowers is its only member.
 */
namespace Base
{
    public enum ZoneCallEffectType
    {
        SEND_FLOWER,
    }
}
