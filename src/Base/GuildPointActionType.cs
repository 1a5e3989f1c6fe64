/*
 * Guild point actions: attack, fight, help and revenge, numbered 0 to 3.
 */
namespace Base
{
    public enum GuildPointActionType
    {
        attack,
        fight,
        help,
        revenge
    }
}
