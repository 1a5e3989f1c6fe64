/*
 * Enum of table states mapping eidolon through artifact to explicit values 0 to 5.
 */
namespace Base
{
    public enum TableState
    {
        EIDOLON_STATE = 0,
        ARTIFACT_EQUIP_STATE = 1,
        EQUIP_STATE = 2,
        MEDAL_EQUIP_STATE = 3,
        FASHION_STATE = 4,
        ARTIFACT_STATE = 5
    }
}
