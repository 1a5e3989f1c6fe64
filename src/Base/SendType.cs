/*
 * Enum of chat send targets: zone is 1 and nightmare is 2.
 */
namespace Base
{
    public enum SendType
    {
        ChatTypeZone = 1,
        ChatTypeNightmare = 2
    }
}
