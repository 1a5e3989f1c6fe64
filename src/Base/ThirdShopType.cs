/*
 * Enum of third-party shop names, parsed from store-id strings by PayItem.
 */
namespace Base
{
    public enum ThirdShopType
    {
        xsolla,
        coda,
        unipin,
        bluepay,
    }
}
