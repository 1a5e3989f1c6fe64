/// <summary>
/// Build availability states valued zero to three: allowed, VIP locked, level limited, or already
/// built.
/// </summary>
public enum CanBuildState
{
    normal = 0,
    VIPLock = 1,
    lvLimit = 2,
    builded = 3,
}
