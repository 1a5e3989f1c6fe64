/*
 * Enum of info contexts: normal, arena and chat, valued 0 to 2.
 */
namespace Base
{
    public enum InfoType
    {
        info_nmal,
        info_arena,
        info_chat,
    }
}
