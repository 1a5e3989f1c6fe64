/// <summary>
/// Awakening attribute kinds with explicit values that differ from declaration order: hp is two and
/// armor is three.
/// </summary>
public enum AwakeType
{
    awake_attack = 1,
    awake_armor=3,
    awake_hp=2,
    awake_magicArmor=4,
}
