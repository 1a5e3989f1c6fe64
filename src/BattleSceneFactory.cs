/*
 * Picks the scene asset name for a battle from its type and the battleInfo in the launch JSON.
 * Some types and story ids map straight to fixed scene names. The rest compute a chapter index,
 * default 1, and look the name up in LoadingDataManager by battle type and chapter. Some cases
 * also write an animIndex into battleInfo, so the call changes param as well.
 */
using UnityEngine;
using Base;

public class BattleSceneFactory
{
    /// <summary>
    /// Fixed scene shared by the guide battle, the honor battle and story id 108.
    /// </summary>
    protected const string GUID_BATTLE_SCENE = "battle_greenforest_2";
    protected const int DEFAULT_SCENE_INDEX = 1;
    /// <summary>
    /// Story ids below and above this value choose different story configs in the normal dungeon
    /// case.
    /// </summary>
    protected const int BIG_SMALL_INDEX = 9999;
    public static string GetSceneName(TBBattleType battleType, JsonValue param)
    {
        int chapterId = DEFAULT_SCENE_INDEX;
        int storyId = 0;
        int storyType = 1;
        JsonValue battleInfoJson = param.Get("battleInfo");
        // storyId is read for every type except grapple battles. It stays 0 when battleInfo is
        // absent or JSON null.
        if (battleType != TBBattleType.grappleBattle)
        {
            if ((battleInfoJson != null && !battleInfoJson.IsNull()))
            {
                storyId = param.Get("battleInfo").Get("storyId").GetInt();
            }
        }
        if (battleType == TBBattleType.nightmareBattle)
        {
            if ((battleInfoJson != null && !battleInfoJson.IsNull()))
            {
                storyType = param.Get("battleInfo").Get("storyType").GetInt();
            }
        }
        switch (battleType)
        {
            case TBBattleType.normalDungeonBattle:                
                // The second GetConfig argument is false only for ids above 9999 while
                // StoryUIManager reports mode 3. For example, id 10005 in mode 1 still uses true.
                // This chapter lookup runs before the fixed-id checks below.
                if (storyId < BIG_SMALL_INDEX && StoryUIManager.GetInstance().GetIsSmallOrBig() == 1)
                {
                    chapterId = StoryUIManager.GetInstance().GetConfig(storyId, true).GetChapterId();
                }
                else if (storyId > BIG_SMALL_INDEX && StoryUIManager.GetInstance().GetIsSmallOrBig() == 3)
                {
                    chapterId = StoryUIManager.GetInstance().GetConfig(storyId, false).GetChapterId();
                }
                else
                {
                    chapterId = StoryUIManager.GetInstance().GetConfig(storyId, true).GetChapterId();
                }                
                if (storyId == 104)
                {
                    return "battle_greenforest_3";
                }
                if (storyId == 108)
                {
                    return GUID_BATTLE_SCENE;
                }
                if (storyId == 106)
                {
                    return "battle_greenforest_4";
                }
                if (storyId == 110)
                {
                    return "battle_greenforest_5";
                }
                // The last decimal digit of the story id picks the animation. Story 107 gives 7
                // and sets animIndex 1, while 105 gives 5 and sets nothing.
                int mIndex = storyId % 10;
                if (mIndex > 5)
                {
                    battleInfoJson.Add("animIndex", 1);
                }
                break;
            case TBBattleType.pvpBattle:
                break;
            case TBBattleType.heroDungeonBattle:
                break;
            case TBBattleType.shadowIslandBattle:
                // Shadow island uses its current battle index as the chapter and always sets
                // animIndex 2.
                chapterId = ShadowIslandManager.GetInstance().GetShadowIslandBattleCurIndex();
                battleInfoJson.Add("animIndex", 2);
                break;
            case TBBattleType.exploreBattle:
                break;
            case TBBattleType.heroAdvanceStarBattle:
                break;
            case TBBattleType.pillageBattle:
                break;
            case TBBattleType.societyDarkInvasionBattle:
                break;
            case TBBattleType.societyBossBattle:
                break;
            case TBBattleType.societyBattle:
                break;
            case TBBattleType.friendsPlayBattle:
                break;
            case TBBattleType.eidolonStoryBattle:
                chapterId = EidolonStoryManager.GetInstance().GetDetailInfo(storyId).GetDiffcultyLevel();
                break;
            case TBBattleType.relicStoryBattle:
                break;
            case TBBattleType.energyStoryBattle:
                chapterId = EnergyStoryManager.GetInstance().GetEnergyConfig(storyId).GetDifficutyLevel();
                break;
            case TBBattleType.grappleBattle:
                break;
            // Boss types skip the table lookup and use battle_boss with animIndex 2.
            case TBBattleType.worldBossBattle:
                battleInfoJson.Add("animIndex", 2);
                return "battle_boss";
            case TBBattleType.guildPointBossBattle:
                battleInfoJson.Add("animIndex", 2);
                return "battle_boss";
            case TBBattleType.guildPointInvadeBattle:
                break;
            case TBBattleType.guildPointRecoverBattle:
                break;            
            case TBBattleType.guideBattle:
                return GUID_BATTLE_SCENE;
            case TBBattleType.darkCaveBattle:
                break;
            case TBBattleType.nightmareBattle:                
                break;
            case TBBattleType.robBattle:
                return "battle_pvp";
            case TBBattleType.battleOfHonor:
                return GUID_BATTLE_SCENE;
            case TBBattleType.tryBattle:
                return "battle_story";
        }
        // Types without a case, and cases that break, reach this lookup. Those that never set
        // chapterId use chapter 1.
        return LoadingDataManager.GetInstance().GetBattleSceneName((int)battleType, chapterId);
    }
}
