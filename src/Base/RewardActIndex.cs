/*
 * Enum of reward button states: able, unable and done, valued 0 to 2.
 */
namespace Base
{
    public enum RewardActIndex
    {
        BtnAble,
        BtnUnable,
        BtnDone,
    }
}
