/*
 * Kinds of zone action: chat and add friend.
 */
namespace Base
{
    public enum ZoneActionType
    {
        CHAT,
        ADD_FRIEND,
    }
}
