/// <summary>
/// Dialog placement as left, right or center, explicitly valued zero to two.
/// </summary>
public enum DialogPos
{
    left = 0,
    right = 1,
    center = 2
}
