/*
 * Enum of title types: none, guild and marriage, valued 0 to 2.
 */
namespace Base
{
    public enum TITLE_TYPE
    {
        TYPE_NULL,
        TYPE_GUILD,
        TYPE_MARRIAGE,
    }
}
