/// <summary>
/// Names specific buffs by explicit, non-contiguous numeric ids rather than by declaration order.
/// </summary>
public enum BuffID
{
    SILENCE =2,
    STUN = 3,
    SNEER = 18,
    METEORITE = 90,
    NATUREPOWER=91,
    DEATHATTACK=92,
    DEMONBLOOD = 93,
}
