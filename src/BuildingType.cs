/// <summary>
/// ornament is 0, so an unset value is a decoration point.
/// </summary>
public enum BuildingType
{
    /// <summary>
    /// 点装饰
    /// </summary>
    ornament = 0,
    /// <summary>
    /// 可以到各种功能的点
    /// </summary>
    normal = 1,
}
