/// <summary>
/// Buff categories with NONE as zero, followed by fourteen kinds valued in declaration order.
/// </summary>
public enum BuffCategory
{
    NONE,
    BLIND,
    SILENCE,
    STUN,
    ICE,
    FIRE,
    DEPRESSED,
    MIASMA,
    IMMUNE_DEBUFF,
    IMMUNE_HURT,
    IMMUNE_NORMALATTACK,
    UNREVIVE,
    SNEER,
    COLLECT_FIRE,
    FORCE_HURT
}
