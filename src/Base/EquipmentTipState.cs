/*
 * Equipment tip display states; only the basic tip is defined.
 */
namespace Base
{
    public enum EquipmentTipState
    {
        TIP_BASIC,
    }
}
