/*
 * Holds the integer constant FashionTempFrag, fixed at 8100, as an item type.
 */
namespace Base
{
    public class KnapsackItemType
    {
        public const int FashionTempFrag = 8100;
    }
}
