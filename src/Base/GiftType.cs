/*
 * Gift display styles: icon (0) or marquee (1).
 */
namespace Base
{
    public enum GiftType
    {
        ICON,
        MARQUEE,
    }
}
