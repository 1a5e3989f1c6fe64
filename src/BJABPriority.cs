/// <summary>
/// Priority levels counting up from zero, with removeAll set to minus one, below every other level.
/// </summary>
public enum BJABPriority
{
    removeAll = -1,
    common = 0,
    hero,
    player,
    scene,
    normal
}
