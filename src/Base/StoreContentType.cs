/*
 * Enum of store content kinds: normal at 0 and hstory at 1.
 */
namespace Base
{
    public enum StoreContentType
    {
        normal,
        hstory,
    }
}
