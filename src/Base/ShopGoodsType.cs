/*
 * Enum of shop goods kinds: month card, final card and first pay, valued 0 to 2.
 */
namespace Base
{
    public enum ShopGoodsType
    {
        MonthCard,
        FinalCard,
        FirstPay,
    }
}
