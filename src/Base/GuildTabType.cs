namespace Base
{
    /// <summary>
    /// Explicit values 0 to 2 in tab order.
    /// </summary>
    public enum GuildTabType
    {
        search = 0,
        rank = 1,
        apply = 2
    }
}
