/*
 * Handles the end of a ruins box battle, where the outcome comes from the server. A normal finish
 * and a pause-quit both send ON_RUINS_BOX_BATTLE_END with the story id and a wrapped battle
 * result. The isQuit flag, set only by OnPauseQuit, tells the two apart. The finish reply picks
 * the win or lose panel from isWin. The quit reply stops the battle and goes back, restoring the
 * saved UI context when the scene's back state is storeContent. No win or fail callbacks are
 * registered with BattleHandleManager, so panels open only from the finish reply.
 */
using System;

public class RuinsBoxBattleSceneHandler
{
    protected int mStoryId;

    protected LSharpBehavior mBehavior;

    protected bool isQuit = false;

    private JsonValue killAgentsJson = null;

    public RuinsBoxBattleSceneHandler(LSharpBehavior behaviour)
    {
        mBehavior = behaviour;
        // The story id is read once here and sent with every end request.
        mStoryId = Base.BattleExtendDataHelper.GetStoryId();
        BattleHandleManager.GetInstance().AddFinishDele(OnBattleFinish);
        BattleHandleManager.GetInstance().AddPauseQuitDele(OnPauseQuit);
    }

    public static JsonValue Wrap(JsonValue battleParam, int storyId)
    {
        // battleParam is BattleParam
        BaseBattleSceneHandler.Wrap(battleParam);
        JsonValue battleExtendData = BaseBattleSceneHandler.GetBattleExtendData(battleParam);
        battleExtendData.Add("storyId", storyId);
        return battleExtendData;
    }

    protected void OnBattleFinish()
    {
        SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_RUINS_BOX_BATTLE_END,
                                        OnBattleEndResponse);
        cmd.SetField(WrapStoryJson());
        SocketManager.GetInstance().Send(cmd);
    }

    private enum BattleKillAgents
    {
        none = 0,
        kill_one_agent = 1,
        kill_two_agent = 2,
    }
    private void OnBattleEndResponse(JsonValue json)
    {
        // When isWin is JSON-null, no panel is shown. A value above 0 is a win; 0 or below is a
        // loss.
        if (json.Get("isWin").IsNull() == false)
        {
            if (json.Get("isWin").GetInt() > 0)
            {
                HandlerWin(json);
            }
            else
            {
                HandlerLoss(json);
            }
        }
    }

    protected void OnPauseQuit()
    {
        isQuit = true;
        // isQuit is read while the result is wrapped, so it has to be set before this call.
        JsonValue battleJson = WrapStoryJson();
        SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_RUINS_BOX_BATTLE_END, OnQuitGameSuccess);
        netCommand.SetField(battleJson);
        SocketManager.GetInstance().Send(netCommand);
    }

    private void OnQuitGameSuccess(JsonValue json)
    {
        TBViewBattleData.GetInstance().StopBattle();
        HTScene scene = HTSceneManager.GetInstance().GetCurrentScene();
        // With storeContent, the saved UI context is restored and the battle UI camera is turned
        // off. Any other state hides the camera node, clears the reduction navigation path and
        // goes back a scene.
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

    private JsonValue WrapStoryJson()
    {
        JsonValue json = JsonValue.Object();
        json.Add("id", mStoryId);
        JsonValue battleJson = JsonValue.Object();
        BaseBattleSceneHandler.WrapBattleResult(battleJson, false, isQuit);
        json.Add("battleResult", battleJson);

        killAgentsJson = battleJson.Get("battleKillAgents");

        return json;
    }

    protected void HandlerWin(JsonValue json)
    {
       
        // Rewards from the reply are applied before the win panel opens. The
        // refresh_eidolon_trials_ui broadcast is sent afterwards.
        RewardInfo rewardInfo = new RewardInfo(json);
        RewardManager.GetInstance().ProcessCurrency(rewardInfo, false, false);
        BattleUI.DungeonBattleWinEndController cc = BattleUI.DungeonBattleWinEndController.Create();
        cc.RefreshInfo(json);
        cc.AddConfirmDele(OnWinConfrim);
        EventNotificationCenter.GetInstance().Broadcast("refresh_eidolon_trials_ui");
    }

    /// <summary>
    /// 点击胜利之后，确定按钮的回调
    /// </summary>
    private void OnWinConfrim()
    {
        // Confirming a win hides the camera node, destroys the behaviour's game object and
        // restores the saved UI context.
        CameraManager.GetInstance().cameraNode.SetActive(false);
        UnityEngine.Object.Destroy(mBehavior.gameObject);
        HTSceneManager.GetInstance().RecoveryUIContext();
    }

    protected void HandlerLoss(JsonValue json)
    {
        BattleUI.DungeonBattleLoseEndController cc = BattleUI.DungeonBattleLoseEndController.Create();
        cc.AddConfirmDele(OpenStoryPanel);
    }

    private void OpenStoryPanel()
    {
        // After a loss, the battle view is stopped and the saved UI context is restored whatever
        // the scene's back state.
        TBViewBattleData.GetInstance().StopBattle();
        HTScene scene = HTSceneManager.GetInstance().GetCurrentScene();
        HTSceneManager.GetInstance().RecoveryUIContext();
    }
}
