/*
 * Handles a medal battle. The constructor keeps the whole extend data object and its "piece" entry
 * for the win panel. Wrap stores the reward, the result under both "isWin" and "result", and the
 * piece. Leaving the battle takes one of two routes. If the scene was opened from the store, the
 * UI context is restored and the battle UI camera is disabled. Otherwise the camera node is
 * hidden, the reduction path is cleared and the previous scene is loaded. A win additionally
 * closes a MedalChooseEnemyPanel left on top of the UI stack.
 */
using UnityEngine;
using Base;

public class MedalBattleSceneHandler {
    private LSharpBehavior mBehaviour;
    protected JsonValue mRewardJson;//奖励，
    protected JsonValue mteamJson;
    protected JsonValue mteamInfoJson;
    protected JsonValue mPieceJson;
    public MedalBattleSceneHandler(LSharpBehavior behaviour) {
        mBehaviour = behaviour;
        // Holds the entire extend data object rather than only its rewardInfo entry. The win panel
        // receives this whole object.
        mRewardJson = TBBattleContext.GetInstance().GetBattleExtendData();
        mPieceJson = TBBattleContext.GetInstance().GetBattleExtendData().Get("piece");
        BattleHandleManager.GetInstance().AddFinishDele(OnFinish);
        BattleHandleManager.GetInstance().AddPauseQuitDele(OnPauseQuit);
        BattleHandleManager.GetInstance().AddWinDele(BattleWin);
        BattleHandleManager.GetInstance().AddFailDele(BattleFail);
    }

    /// <summary>
    /// The same result value goes under both "isWin" and "result"; pieceJson defaults to null and
    /// is still added.
    /// </summary>
    public static JsonValue Wrap(JsonValue baseJson, int result, JsonValue rewardJson, JsonValue pieceJson=null) {
        BaseBattleSceneHandler.Wrap(baseJson);
        JsonValue battleJson = BaseBattleSceneHandler.GetBattleExtendData(baseJson);
        battleJson.Add("rewardInfo", rewardJson);
        battleJson.Add("isWin", result);
        battleJson.Add("result", result);
        battleJson.Add("piece", pieceJson);
        return battleJson;
    }

    protected void OnFinish() {
        BattleHandleManager.GetInstance().SendFinishCommad("result");

    }
    protected void OnPauseQuit() {
        TBViewBattleData.GetInstance().StopBattle();
        HTScene currentScene = HTSceneManager.GetInstance().GetCurrentScene();
        // A store-opened battle keeps the restored UI, whereas any other origin falls back to the
        // previous scene.
        if (currentScene.GetSceneBackUIState() == SceneBackUIState.storeContent) {             //从商店开启的战斗回到
            HTSceneManager.GetInstance().RecoveryUIContext();
            CameraManager.GetInstance().battleUICamera.enabled = false;
        } else {
            CameraManager.GetInstance().cameraNode.SetActive(false);
            ReductionManager.GetInstance().SetReductNaviPath(null);
            BaseBattleSceneHandler.BackPreScene();
        }
    }

    protected void BattleWin(JsonValue json) {
        BattleUI.MedalBattleWinPanelController ctrl = BattleUI.MedalBattleWinPanelController.Create();
        ctrl.RefreshInfo(mRewardJson);
        ctrl.IsGetPiece(mPieceJson);
        ctrl.AddConfirmDele(BattleGo);
    }
    private void BattleGo()
    {
        TBViewBattleData.GetInstance().StopBattle();
        HTScene currentScene = HTSceneManager.GetInstance().GetCurrentScene();
        if (currentScene.GetSceneBackUIState() == SceneBackUIState.storeContent)
        {             //从商店开启的战斗回到
            HTSceneManager.GetInstance().RecoveryUIContext();
            CameraManager.GetInstance().battleUICamera.enabled = false;
            // The top UI name is matched with and without the "(Clone)" suffix that Unity adds to
            // instantiated objects.
            GameObject gameobject = UIManager.GetInstance().PeakUIComponent().gameObject;
            if (gameobject.name == "MedalChooseEnemyPanel(Clone)" || gameobject.name == "MedalChooseEnemyPanel")
            {
                // The panel is ended on the UI stack, and then its controller's OnClose is called
                // with null.
                UIManager.GetInstance().PeakUIComponent().End();
                MedalChooseEnemyController medalController = BaseBehavior.GetControllerObj<MedalChooseEnemyController>(gameobject);
                medalController.OnClose(null);
            }
        }
        else
        {
            CameraManager.GetInstance().cameraNode.SetActive(false);
            ReductionManager.GetInstance().SetReductNaviPath(null);
            BaseBattleSceneHandler.BackPreScene();
        }
    }
    /// <summary>
    /// Same exit as OnPauseQuit, without the medal panel handling that BattleGo adds.
    /// </summary>
    private void BattleFailGo()
    {
        TBViewBattleData.GetInstance().StopBattle();
        HTScene currentScene = HTSceneManager.GetInstance().GetCurrentScene();
        if (currentScene.GetSceneBackUIState() == SceneBackUIState.storeContent)
        {             //从商店开启的战斗回到
            HTSceneManager.GetInstance().RecoveryUIContext();
            CameraManager.GetInstance().battleUICamera.enabled = false;
        }
        else
        {
            CameraManager.GetInstance().cameraNode.SetActive(false);
            ReductionManager.GetInstance().SetReductNaviPath(null);
            BaseBattleSceneHandler.BackPreScene();
        }
    }
    protected void BattleFail(JsonValue json) {
        BattleUI.DungeonBattleLoseEndController ctrl = BattleUI.DungeonBattleLoseEndController.Create();
        ctrl.AddConfirmDele(() => BattleFailGo());
    }
}
