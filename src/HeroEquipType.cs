/// <summary>
/// An equipment type enum whose only member is the suit type.
/// </summary>
public enum HeroEquipType
{
    EQUIP_TYPE_SUIT,
}
