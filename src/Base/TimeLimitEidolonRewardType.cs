/*
 * Enum of time-limited eidolon reward kinds: reward, box and addition reward.
 */
namespace Base
{
    public enum TimeLimitEidolonRewardType
    {
        REWARD,
        BOX,
        ADDITIONREWARD,
    }
}
