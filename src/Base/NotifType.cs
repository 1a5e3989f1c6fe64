/*
 * Enum of notification types whose only member, keep, is fixed at 3.
 */
namespace Base
{
    public enum NotifType
    {
        keep = 3,
    }
}
