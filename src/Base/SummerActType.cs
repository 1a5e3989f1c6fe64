/*
 * Enum of summer activity kinds; values skip, so souls_box lands at 9.
 */
namespace Base
{
    public enum SummerActType
    {
        charge_total,
        charge_return,
        grow_gift = 4,
        supper_cheap_gift = 5,
        big_wheel = 8,
        souls_box,
    }
}
