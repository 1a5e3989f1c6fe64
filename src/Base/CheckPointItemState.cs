/*
 * Checkpoint item states, numbered 0, 1 and 2 in declared order.
 */
namespace Base
{
    public enum CheckPointItemState
    {
        NEXT_CLOSED,
        CLOSE,
        CAN_OPEN,
    }
}
