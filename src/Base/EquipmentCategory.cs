/*
 * Equipment category ids; Weapon is 1 and Boot is 4.
 */
namespace Base
{
    public enum EquipmentCategory
    {
        Weapon = 1,
        Boot = 4,
    }
}
