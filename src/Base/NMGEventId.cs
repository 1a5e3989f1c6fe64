/*
 * Nests EventID: six activities and DISCOUNT_GROUP take 0 to 6 implicitly, then DAILY_REFRESH_SIGN
 * jumps to 10010.
 */
namespace Base
{
    public class NMGEventId
    {
        public enum EventID
        {
            ACT_GROWTH_FUND,
            ACT_LUCKY_TURNING,
            ACT_EXCHANGE,
            ACT_TOTAL_COST_EXCHANGE,
            ACT_SLOT_MACHINE,
            ACT_TOTAL_CHARGE_BONUS,
            DISCOUNT_GROUP,
            DAILY_REFRESH_SIGN = 10010,
        }
    }
}
