/// <summary>
/// Three line data fetch states with explicit values: normal is zero, start one, end two.
/// </summary>
public enum GetLineDataState
{
    normal = 0,
    start = 1,
    end = 2,
}
