/*
 * Special guide kinds; only the battle guide is defined.
 */
namespace Base
{
    public enum GuideSpecType
    {
        G_Battle,
    }
}
