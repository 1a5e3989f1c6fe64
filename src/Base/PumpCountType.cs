/*
 * Enum of pump counts: onePump is 0 and tenPump is 1.
 */
namespace Base
{
    public enum PumpCountType
    {
        onePump,
        tenPump,
    }
}
