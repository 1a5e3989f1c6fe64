/*
 * Activity income sources numbered 1 to 4: login, buy item, level up, recharge count.
 */
namespace Base
{
    public enum ActivityIncomeType
    {
        LOGIN = 1,
        BUY_ITEM = 2,
        UP_LEVEL = 3,
        RECHARGE_COUNT = 4,
    }
}
