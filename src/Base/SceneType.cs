/*
 * Enum of scene types; its sole member WISH_BUY_DIAMOND equals 1001.
 */
namespace Base
{
    public enum SceneType
    {
        WISH_BUY_DIAMOND = 1001
    }
}
