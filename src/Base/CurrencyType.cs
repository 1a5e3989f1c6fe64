/*
 * The first four members are 0–3; the rest use ids 1002–1006.
 */
namespace Base
{
    public enum CurrencyType
    {
        coupon,
        eStone,
        artifactStone,
        hstcurrency,
        gold = 1002,
        devote = 1003,
        pp = 1004,
        honor = 1005,
        sc = 1006,
    }
}
