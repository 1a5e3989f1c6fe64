/*
 * Enum whose only member, YES, is fixed at 1 rather than 0.
 */
namespace Base
{
    public enum HasPraise
    {
        YES = 1,
    }
}
