/*
 * Enum of friend and chat status codes, four members valued 0 to 3.
 */
namespace Base
{
    public enum MsgStatusCode
    {
        FRIEND_HAS_DEFAULTED_ADD,
        CHAT_STATUS_NO_ENOUGH_FRIEND,
        CHAT_STATUS_FRIEND_FULL_HIMSELF,
        CHAT_STATUS_FRIEND_APPLY_FULL
    }
}
