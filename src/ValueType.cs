/// <summary>
/// Enum with explicit values 0, 15 and 102; absolutely follows as 103.
/// </summary>
public enum ValueType
{
    value = 0,
    hpRate = 15,
    rate = 102,
    absolutely,
}
