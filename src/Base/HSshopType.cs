/*
 * Enum of shop kinds, holding one member, wo_liu, valued 0.
 */
namespace Base
{
    public enum HSshopType
    {
        wo_liu,
    }
}
