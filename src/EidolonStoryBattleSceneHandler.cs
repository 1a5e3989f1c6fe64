/*
 * Handles the end of an eidolon story battle. Before the battle, the static Wrap stores the story
 * id in the extend data; the constructor reads it back and registers finish and pause-quit
 * callbacks. Both paths send ON_EIDOLON_STORY_BATTLE_END with the id under difficultyLevel. A
 * normal finish routes the reply by isWin to the win or loss panel, and a quit goes to a
 * scene-exit path. Both panels' confirm stops the battle and restores the UI context.
 */
using UnityEngine;
using BattleUI;
using Base;


/// <summary>
/// 伊登洛斯战斗场景处理类
/// </summary>
public class EidolonStoryBattleSceneHandler
{
    protected int mStoryId;
    protected LSharpBehavior mBehavior;

    /// <summary>
    /// Set only by OnPauseQuit, before WrapStoryJson, so a quit is marked in the battle result.
    /// </summary>
    protected bool isQuit;

    public static JsonValue Wrap(JsonValue battleParam, int storyId)
    {
        BaseBattleSceneHandler.Wrap(battleParam);
        JsonValue battleExtendData = BaseBattleSceneHandler.GetBattleExtendData(battleParam);
        battleExtendData.Add("storyId", storyId);
        return battleExtendData;
    }

    public EidolonStoryBattleSceneHandler(LSharpBehavior behaviour)
    {
        mBehavior = behaviour;
        mStoryId = BattleExtendDataHelper.GetStoryId();
        BattleHandleManager.GetInstance().AddFinishDele(this.OnBattleFinish);
        BattleHandleManager.GetInstance().AddPauseQuitDele(this.OnPauseQuit);
    }

    protected void OnBattleFinish()
    {
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_EIDOLON_STORY_BATTLE_END,
                                                OnBattleEndResponse);
        // The reply carries the outcome: isWin equal to 1 shows the win panel, and any other value
        // shows the loss panel.
        command.SetField(WrapStoryJson());
        SocketManager.GetInstance().Send(command);
    }

    void OnBattleEndResponse(JsonValue json)
    {
        bool battleResult = json.Get("isWin").GetInt() == 1 ? true : false;
        if (battleResult)
        {
            HandlerWin(json);
        }
        else
        {
            HandlerLoss(json);
        }
    }

    protected void OnPauseQuit()
    {
        isQuit = true;
        JsonValue json = WrapStoryJson();
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_EIDOLON_STORY_BATTLE_END,
                                                OnQuitGameSuccess);
        command.SetField(json);
        SocketManager.GetInstance().Send(command);
    }

    void OnQuitGameSuccess(JsonValue json)
    {
        TBViewBattleData.GetInstance().StopBattle();
        HTScene scene = HTSceneManager.GetInstance().GetCurrentScene();
        // A scene with back state storeContent restores the saved UI context and turns off the
        // battle UI camera. Any other scene hides the camera node, clears the navigation path and
        // goes back to the previous scene.
        if (scene.GetSceneBackUIState() == SceneBackUIState.storeContent)
        {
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

    JsonValue WrapStoryJson()
    {
        JsonValue json = JsonValue.Object();
        // The story id is sent under the key difficultyLevel.
        json.Add("difficultyLevel", mStoryId);

        JsonValue battleResult = JsonValue.Object();
        BaseBattleSceneHandler.WrapBattleResult(battleResult, false, isQuit);
        json.Add("battleResult", battleResult);
        return json;
    }

    protected void HandlerWin(JsonValue json)
    {
        RewardInfo info = new RewardInfo(json);
        // Rewards are applied from a RewardInfo built from the reply before the panel shows it.
        RewardManager.GetInstance().ProcessCurrency(info, false, false);
        DungeonBattleWinEndController ctrl = DungeonBattleWinEndController.Create();
        ctrl.RefreshInfo(json, null);
        ctrl.AddConfirmDele(this.OpenStoryPanel);

        EventNotificationCenter.GetInstance().Broadcast("refresh_eidolon_trials_ui");
    }

    protected void HandlerLoss(JsonValue json)
    {
        DungeonBattleLoseEndController ctrl = DungeonBattleLoseEndController.Create();
        ctrl.AddConfirmDele(this.OpenStoryPanel);
    }

    void OpenStoryPanel()
    {
        TBViewBattleData.GetInstance().StopBattle();
        HTScene scene = HTSceneManager.GetInstance().GetCurrentScene();
        HTSceneManager.GetInstance().RecoveryUIContext();
    }
}
