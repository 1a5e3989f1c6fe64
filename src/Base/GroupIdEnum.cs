/*
 * Group id values, rising from ITEM at 3001 to BADGE at 870000.
 */
namespace Base
{
    public enum GroupIdEnum
    {
        ITEM = 3001,
        ROB = 5001,
        GROUP_ITEM = 7001,
        PLAYER_EIDOLON = 70001,
        GROUP_DRAGON = 71001,
        PLAYER_BACKUP_EIDOLON = 73001,
        EQUIPMENT = 800001,
        ORNAMENT = 810001,
        FASHION = 830001,
        BADGE = 870000,
    }
}
