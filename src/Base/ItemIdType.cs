/*
 * Enum of item id kinds, starting with None at 0, then six categories.
 */
namespace Base
{
    public enum ItemIdType
    {
        None,
        Currency,
        Eidolon,
        Equipment,
        ExpPotion,
        PpPotion,
        HonorItem,
    }
}
