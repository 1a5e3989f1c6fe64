/*
 * Feature-open ids, numbered 0 to 5 in declared order.
 */
namespace Base
{
    public enum FuncOpenEnum
    {
        FO_HERO_STORY,
        FO_SHADOW_ISLAND,
        FO_DARKCAVE,
        FO_TOWER,
        FO_EIDOLON_KING,
        FO_STATUE_OF_MATRIARCH,
    }
}
