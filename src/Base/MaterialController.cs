/*
 * Nests MaterialId, mapping coin, gold, rebate and energy to ids 1001 to 1004.
 */
namespace Base
{
    public class MaterialController
    {
        public enum MaterialId
        {
            COIN = 1001,
            GOLD = 1002,
            REBATE = 1003,
            ENERGY = 1004,
        }
    }
}
