/*
 * Enum choosing an introduction: arena, eidolon or rob, valued 0 to 2.
 */
namespace Base
{
    public enum INTRODUCE_MOD
    {
        ARENA_INTRODUCE,
        EIDOLON_INTRODUCE,
        ROB_INTRODUCE,
    }
}
