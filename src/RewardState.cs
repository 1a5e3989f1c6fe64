/// <summary>
/// Three reward states with fixed values 0 to 2.
/// </summary>
public enum RewardState
{
    empty = 0,
    have = 1,
    max = 2,
}
