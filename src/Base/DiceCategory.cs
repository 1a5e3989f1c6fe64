/*
 * Dice categories: Major is 1 and Minor is 2.
 */
namespace Base
{
    public enum DiceCategory
    {
        Major = 1,
        Minor = 2
    }
}
