/*
 * Enum of store kinds 0 to 7; MaxCount, 8, equals the number of kinds before it.
 */
namespace Base
{
    public enum StoreType
    {
        NormalStore = 0,
        GuildStore = 1,
        ArenaStore = 2,
        HStoryStore = 3,
        ShadowStore = 4,
        EquipStore = 5,
        EStoneStore = 6,
        ArtifactStore = 7,
        MaxCount = 8,
    }
}
