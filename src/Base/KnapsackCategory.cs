/*
 * Enum of knapsack categories with a single member, CATEGORY_ITEM, at 0.
 */
namespace Base
{
    public enum KnapsackCategory
    {
        CATEGORY_ITEM,
    }
}
