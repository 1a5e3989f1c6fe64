/*
 * Eidolon states normal, busy and dispatched, numbered from 0.
 */
namespace Base
{
    public enum BaseEidolonState
    {
        normal,
        busy,
        dispatched,
    }
}
