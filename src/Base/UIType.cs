namespace Base
{
    public enum UIType
    {
        Mail,
        FriendSupport,
        Friend = 10006
    }
}
