/*
 * Store types; mei_ri and eGSTOTE_NONE share 1, and mall and eGSTOTE_MALL share 2.
 */
namespace Base
{
    public enum GStoreType
    {
        te_quan = 0,
        mei_ri = 1,
        mall = 2,
        eGSTOTE_NONE = 1,
        eGSTOTE_MALL = 2,
    }
}
