/*
 * Creates the scene-specific handling for a battle when battle_init is broadcast. The battle type
 * from the context maps either to a named end-screen prefab, which AssetBundleLoad instantiates
 * and nothing else follows, or to a handler class name. A handler class is attached by name to a
 * new child of the owning GameObject. Only on that second path is a delegate added that destroys
 * the TBDPlayer instance through BattleHandleManager. The listener added in the constructor is
 * removed by OnDestroy.
 */
using UnityEngine;
using SystemDelegate;

public class BattleSceneHandlerFactory
{
    /// <summary>
    /// Class names handed as strings to BaseBehavior.Create when the class-name path is taken.
    /// </summary>
    protected const string NORMAL_BATTLE_HANDLER = "DungeonBattleSceneHandler";
    protected const string HERO_BATTLE_HANDLER = "HeroDungeonBattleSceneHandler";
    protected const string PVP_BATTLE_HANDLER = "PVPBattleSceneHandler";
    protected const string EXPLORE_BATTLE_HANDLER = "ExploreBattleSceneHandler";
    protected const string SHADOWISLAND_BATTLE_HANDLER = "ShadowIsLandBattleSceneHandler";
    protected const string HERO_IMPROVE_HANDLER = "HeroImproveBattleSceneHandler";
    protected const string GUILD_FIGHT_HANDLER = "GuildFightBattleSceneHandler";

    protected const string GUILD_DARKHIT_HANDLER = "GuildDarkHitBattleSceneHandler";

    protected const string GUILD_BOSSFIGHT_HANDLER = "GuildBossBattleSceneHandler";

    protected const string PILLAGE_BATTLE_HANDLER = "PillageBattleSceneHandler";

    protected const string EIDOLON_STORY_BATTLE_HANDLER = "EidolonStoryBattleSceneHandler";

    protected const string GRAPPLE_BATTLE_HANDLER = "GrappleBattleSceneHandler";

    protected const string WORLD_BOSS_BATTLE_HANDLER = "WorldBossBattleSceneHandler";

    protected const string GUILD_POINT_BATTLE_HANDLER = "GuildPointBattleSceneHandler";

    protected const string GUILD_OCCUPY_BATTLE_HANDLER = "GuildLandOccupyBattleHandler";

    protected const string DARK_CAVE_BATTLE_HANDLER = "DarkCaveBattleSceneHandler";

    protected const string NIGHTMARE_BATTLE_HANDLER = "NightmareBattleSceneHandler";

    protected const string ROB_BATTLE_SCENE_HANDLER = "RobBattleSceneHandler";

    protected const string MEDAL_BATTLE_SCENE_HANDLER = "MedalBattleSceneHandler";

    protected LSharpBehavior mBehaviour;
    protected GameObject mGameObject;

    public BattleSceneHandlerFactory(LSharpBehavior behavior)
    {
        mBehaviour = behavior;
        mGameObject = behavior.gameObject;
        EventNotificationCenter.GetInstance().AddListener("battle_init", OnBattleSceneEnter);
    }

    /// <summary>
    /// Pairs with the constructor's AddListener. Without it, battle_init would keep invoking
    /// OnBattleSceneEnter on this factory.
    /// </summary>
    public void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener("battle_init", OnBattleSceneEnter);

    }

    private void OnBattleSceneEnter()
    {
        if (mBehaviour != null)
        {
            CreateSceneHandler();
        }
    }

    public void CreateSceneHandler()
    {
        TBBattleType type = TBBattleContext.GetInstance().GetBattleType();
        // Any type not matched below falls back to the dungeon handler name.
        var handlerClass = NORMAL_BATTLE_HANDLER;

        // The name chosen here only matters for types that get past the prefab chain below. Dark
        // cave, nightmare, guild point and medal pillage are all caught by that chain first. So
        // only explore, the three society types, guide and unlisted types end up using a class
        // name.
        switch (type)
        {
            case TBBattleType.exploreBattle:
                handlerClass = EXPLORE_BATTLE_HANDLER;
                break;
            case TBBattleType.societyBattle:
                handlerClass = GUILD_FIGHT_HANDLER;
                break;
            case TBBattleType.societyDarkInvasionBattle:
                handlerClass = GUILD_DARKHIT_HANDLER;
                break;
            case TBBattleType.societyBossBattle:
                handlerClass = GUILD_BOSSFIGHT_HANDLER;
                break;
            case TBBattleType.guildPointBossBattle:
            case TBBattleType.guildPointInvadeBattle:
            case TBBattleType.guildPointRecoverBattle:
                handlerClass = GUILD_POINT_BATTLE_HANDLER;
                break;
            case TBBattleType.guideBattle:
                handlerClass = "GuideBattleSceneHandler";
                break;
            case TBBattleType.darkCaveBattle:
                handlerClass = DARK_CAVE_BATTLE_HANDLER;
                break;
            case TBBattleType.nightmareBattle:
                handlerClass = NIGHTMARE_BATTLE_HANDLER;
                break;
            case TBBattleType.medalPillageBattle:
                handlerClass = MEDAL_BATTLE_SCENE_HANDLER;
                break;
        }

        // Each type in this chain gets an end-of-battle prefab and returns at once, which also
        // skips the TBDPlayer cleanup registered at the end. Friends play and battle of honor
        // share one prefab.
        if (type == TBBattleType.normalDungeonBattle)
        {
            AssetBundleLoad.Instance.CreateGameObject("StoryBattleEndObj");
            return;
        }
        else if (type == TBBattleType.heroDungeonBattle)
        {
            AssetBundleLoad.Instance.CreateGameObject("HeroStoryBattleEndObj");
            return;
        }
        else if (type == TBBattleType.pillageBattle)
        {
            AssetBundleLoad.Instance.CreateGameObject("PillageBattleEndObj");
            return;
        }
        else if (type == TBBattleType.pvpBattle)
        {
            AssetBundleLoad.Instance.CreateGameObject("PvpBattleEndObj");
            return;
        }
        else if (type == TBBattleType.shadowIslandBattle)
        {
            AssetBundleLoad.Instance.CreateGameObject("ShadowIslandBattleEndObj");
            return;
        }
        else if (type == TBBattleType.heroAdvanceStarBattle)
        {
            AssetBundleLoad.Instance.CreateGameObject("HeroAdvanceBattleEndObj");
            return;
        }
        else if (type == TBBattleType.friendsPlayBattle)
        {
            AssetBundleLoad.Instance.CreateGameObject("PlayerBattlePlayEndObj");
            return;
        }
        else if (type == TBBattleType.eidolonStoryBattle)
        {
            AssetBundleLoad.Instance.CreateGameObject("EidolonStoryBattlePlayEndObj");
            return;
        }
        else if (type == TBBattleType.relicStoryBattle)
        {
            AssetBundleLoad.Instance.CreateGameObject("RuinsBoxBattlePlayEndObj");
            return;
        }
        else if (type == TBBattleType.energyStoryBattle)
        {
            AssetBundleLoad.Instance.CreateGameObject("EnergyStoryBattlePlayEndObj");
            return;
        }
        else if (type == TBBattleType.grappleBattle)
        {
            AssetBundleLoad.Instance.CreateGameObject("GrappleBattleEndObj");
            return;
        }
        else if (type == TBBattleType.worldBossBattle )
        {
            AssetBundleLoad.Instance.CreateGameObject("WorldBossBattleEndObj");
            return;
        }
        else if (type == TBBattleType.gvgBattle)
        {
            AssetBundleLoad.Instance.CreateGameObject("GvgBattleEndObj");
            return;
        }
        else if (type == TBBattleType.tryBattle)
        {
            AssetBundleLoad.Instance.CreateGameObject("TryBattleEndObj");
            return;
        }
        else if (type == TBBattleType.guildPointBossBattle || type == TBBattleType.guildPointInvadeBattle || type == TBBattleType.guildPointRecoverBattle)
        {
            AssetBundleLoad.Instance.CreateGameObject("GuildPointBattleEndObj");
            return;
        }
        else if (type == TBBattleType.darkCaveBattle)
        {
            AssetBundleLoad.Instance.CreateGameObject("DarkCaveBattleEndObj");
            return;
        }
        else if (type == TBBattleType.nightmareBattle)
        {
            AssetBundleLoad.Instance.CreateGameObject("NightmareBattleEndObj");
            return;
        }
        else if (type == TBBattleType.robBattle)
        {
            AssetBundleLoad.Instance.CreateGameObject("RobBattleEndObj");
            return;
        }
        else if (type == TBBattleType.medalPillageBattle)
        {
            AssetBundleLoad.Instance.CreateGameObject("MedalBattleEndObj");
            return;
        }
        else if (type == TBBattleType.battleOfHonor)
        {
            AssetBundleLoad.Instance.CreateGameObject("PlayerBattlePlayEndObj");
            return;
        }
        CreateSceneHandler(handlerClass);


        // When BattleHandleManager exists, a callback that destroys the TBDPlayer singleton is
        // added to its all-finish delegates. This happens after the handler is attached.
        if (BattleHandleManager.GetInstance() != null)
        {
            BattleHandleManager.GetInstance().AddAllFinishDele(delegate()
            {
                TBDPlayer.DestroyInstance();
            });

        }
	} 

    /// <summary>
    /// Adds an empty child under the factory's GameObject through NGUITools and names it after the
    /// class. BaseBehavior.Create then receives the object and className.
    /// </summary>
    protected void CreateSceneHandler(string className)
    {
        var handlerObj = NGUITools.AddChild(mGameObject);
        handlerObj.name = className;
        BaseBehavior.Create(handlerObj, className);
    }
}
