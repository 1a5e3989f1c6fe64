/// <summary>
/// Reward kinds: ITEM or EXP.
/// </summary>
public enum ERewardType
{
    ITEM,
    EXP,
}
