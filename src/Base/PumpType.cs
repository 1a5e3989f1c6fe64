/*
 * Enum of pump types, OnePump valued 0 and TenPump valued 1.
 */
namespace Base
{
    public enum PumpType
    {
        OnePump,
        TenPump
    }
}
