/*
 * Enum of UI ids with explicit values: Mail 10007, FriendSupport 1 and Friend 10006.
 */
namespace Base
{
    public enum UIType
    {
        Mail = 10007,
        FriendSupport = 1,
        Friend = 10006
    }
}
