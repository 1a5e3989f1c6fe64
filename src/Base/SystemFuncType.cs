/*
 * Enum of system functions: marriage ring at 0 and marriage gift at 1.
 */
namespace Base
{
    public enum SystemFuncType
    {
        FUN_MARRIAGE_RING,
        FUN_MARRIAGE_GIFT
    }
}
