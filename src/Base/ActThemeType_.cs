/*
 * Kinds of activity theme; summerAct is fixed at 1.
 */
namespace Base
{
    public enum ActThemeType_
    {
        summerAct = 1
    }
}
