/*
 * Sweep cost keys, with EidolonTrials set to 1002.
 */
namespace Base
{
    public enum ESweepCost
    {
        EidolonTrials = 1002
    }
}
