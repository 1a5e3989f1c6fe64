/// <summary>
/// Two gold mine settings: the maximum accumulated coin and the unit time in seconds.
/// </summary>
public struct GoldParam
{
    public int goldMineMaxAccumulateCoin;
    public int goldMineUnitSeconds;
}
