/*
 * Zone record filters: all records or only flower records.
 */
namespace Base
{
    public enum ZoneShowType
    {
        SHOW_ALL_RECORD,
        SHOW_FLOWER_RECORD,
    }
}
