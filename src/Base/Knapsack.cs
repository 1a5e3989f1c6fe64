/*
 * Wraps a nested PackType enum whose IMPORTANT_ITEM member equals 1.
 */
namespace Base
{
    public class Knapsack
    {
        public enum PackType
        {
            IMPORTANT_ITEM = 1
        }
    }
}
