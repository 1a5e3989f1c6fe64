/// <summary>
/// Groups three float coefficients for crit, block and dodge into one value type.
/// </summary>
public struct BattleCoef
{
    public float critCoef;
    public float blockCoef;
    public float dodgeCoef;
}
