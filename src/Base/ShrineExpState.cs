/*
 * Enum of shrine experience states: not max, max and none, valued 0 to 2.
 */
namespace Base
{
    public enum ShrineExpState
    {
        expNotMax,
        expMax,
        noExp,
    }
}
