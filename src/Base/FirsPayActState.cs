/*
 * First-pay reward states: 0 cannot receive, 1 can receive, 2 received.
 */
namespace Base
{
    public enum FirsPayActState
    {
        cant_receive = 0,
        can_receive = 1,
        received = 2,
    }
}
