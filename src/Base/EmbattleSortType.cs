/*
 * Formation sort modes: normal, or the shadow island ordering.
 */
namespace Base
{
    public enum EmbattleSortType
    {
        normal,
        shadowisland
    }
}
