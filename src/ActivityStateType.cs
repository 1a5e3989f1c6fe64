/// <summary>
/// Four activity stages valued zero to three in declaration order, from ready through reward ended.
/// </summary>
public enum ActivityStateType
{
    ready,
    begin,
    endEvent,
    endReward,
}
