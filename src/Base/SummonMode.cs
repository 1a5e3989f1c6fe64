/*
 * Enum of summon modes: scroll is 0 and diamond is 1.
 */
namespace Base
{
    public enum SummonMode
    {
        SUMMON_MODE_SCROLL = 0,
        SUMMON_MODE_DIAMOND = 1
    }
}
