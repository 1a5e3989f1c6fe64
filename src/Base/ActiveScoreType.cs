/*
 * Ranks frist, second and third, numbered explicitly from 1 to 3.
 */
namespace Base
{
    public enum ActiveScoreType
    {
        frist = 1,
        second = 2,
        third = 3,
    }
}
