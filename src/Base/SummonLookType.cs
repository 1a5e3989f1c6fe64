/*
 * Enum of summon look types: equality 1, diamond 2 and extreme 3.
 */
namespace Base
{
    public enum SummonLookType
    {
        equality = 1,
        diamond = 2,
        extreme = 3
    }
}
