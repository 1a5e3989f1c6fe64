/*
 * Runs a hero promote battle from start to exit. Before the battle, Wrap writes the advance-star
 * flag, prop and star values into the battle's extend data. The constructor reads the flag back
 * from the battle context and registers finish, pause-quit, win and fail callbacks with the battle
 * handle manager. On finish the battle result is sent to the server. A win records the star result
 * and opens the win panel that matches the flag, while a fail or a pause-quit returns through
 * BackAdvanceUI to where the battle began.
 */
using Base;

/// <summary>
/// 英雄升星战斗场景处理类
/// </summary>
public class HeroImproveBattleSceneHandler
{
    private LSharpBehavior mBehaviour;
    protected bool mIsAdvStarBattle;

    public HeroImproveBattleSceneHandler(LSharpBehavior behaviour)
    {
        mBehaviour = behaviour;
        // Wrap stores this flag as 1 or 0, and only 1 makes BattleWin open the advance-star panel.
        mIsAdvStarBattle = TBBattleContext.GetInstance().GetBattleExtendData().Get("isAdvStarBattle").GetInt() == 1;
        BattleHandleManager.GetInstance().AddFinishDele(OnFinish);
        BattleHandleManager.GetInstance().AddPauseQuitDele(OnPauseQuit);
        BattleHandleManager.GetInstance().AddWinDele(BattleWin);
        BattleHandleManager.GetInstance().AddFailDele(BattleFail);
    }

    public static JsonValue Wrap(JsonValue baseJson, bool isAdvStarBattle, int currentProp, int currentStar, int nextStar)
    {
        BaseBattleSceneHandler.Wrap(baseJson);
        JsonValue battleJson = BaseBattleSceneHandler.GetBattleExtendData(baseJson);
        battleJson.Add("isAdvStarBattle", isAdvStarBattle ? 1 : 0);
        battleJson.Add("currentProp", currentProp);
        // The stars are stored as strings while the flag and the prop stay integers, so readers
        // must fetch each value with the matching type.
        battleJson.Add("currentStar", currentStar.ToString());
        battleJson.Add("nextStar", nextStar.ToString());
        return battleJson;
    }

    protected void OnFinish()
    {
        JsonValue json = JsonValue.Object();
        JsonValue battleResult = JsonValue.Object();
        BaseBattleSceneHandler.WrapBattleResult(battleResult);
        json.Add(BaseBattleSceneHandler.BATTLE_RESULT, battleResult);
        // The finish command carries only the wrapped battle result, under the shared result key.
        BattleHandleManager.GetInstance().SendFinishNetCommand(NetProtocol.ON_HERO_PROMOTE_END, json);
    }

    protected void OnPauseQuit()
    {
        BackAdvanceUI();
    }

    protected void BattleWin(JsonValue json)
    {
        HeroManager.GetInstance().SetStarBattleResult(true);
        if (mIsAdvStarBattle)
        {
            BattleUI.HeroAdvanceStarWinController.Create(this);
        }
        else
        {
            BattleUI.HeroImproveWinController.Create(this);
        }
    }

    protected void BattleFail(JsonValue json)
    {
        BattleUI.DungeonBattleLoseEndController ctrl = BattleUI.DungeonBattleLoseEndController.Create();
        // Confirming the lose panel runs the same exit path as quitting from pause.
        ctrl.AddConfirmDele(BackAdvanceUI);
    }

    /// <summary>
    /// Leaves the promote battle for the screen it was started from; outside a battle scene
    /// nothing happens.
    /// </summary>
    public static void BackAdvanceUI()
    {
        HTScene scene = HTSceneManager.GetInstance().GetCurrentScene();
        if (!(scene is BattlePlayerScene))
        {
            return;
        }
        TBViewBattleData.GetInstance().StopBattle();
        // With a stored UI context, the earlier interface is restored in place and the battle UI
        // camera is switched off; otherwise the navigation path is cleared and the code goes back
        // to the previous scene.
        if (scene.GetSceneBackUIState() == SceneBackUIState.storeContent)
        {
            HTSceneManager.GetInstance().RecoveryUIContext();
            CameraManager.GetInstance().battleUICamera.enabled = false;
        }
        else
        {
            ReductionManager.GetInstance().SetReductNaviPath(null);
            BaseBattleSceneHandler.BackPreScene();
        }
    }
}
