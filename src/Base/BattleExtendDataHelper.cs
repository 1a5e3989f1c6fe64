/*
 * Static shortcuts that read the storyId, storyIndex and menuId integers from the current battle
 * context's extend data, going through the context singleton afresh on each call.
 */
namespace Base
{
    public class BattleExtendDataHelper
    {
        public static int GetStoryId()
        {
            return TBBattleContext.GetInstance().GetBattleExtendData().Get("storyId").GetInt();
        }

        public static int GetHeroStoryIndex()
        {
            return TBBattleContext.GetInstance().GetBattleExtendData().Get("storyIndex").GetInt();
        }

        public static int GetHeroStoryMenuId()
        {
            return TBBattleContext.GetInstance().GetBattleExtendData().Get("menuId").GetInt();
        }
    }
}
