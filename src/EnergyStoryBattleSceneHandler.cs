/*
 * Handles the end of an energy story battle. It sends ON_ENERGY_STORY_BATTLE_END with the story id
 * under id and, unlike most handlers, decides win or loss on the client. WrapStoryJson caches the
 * battle result's battleKillAgents, and the reply handler counts the left side's entries in it.
 * Because the cache is filled while the request is built, a reply always follows its own
 * WrapStoryJson call. A quit takes the same scene-exit path as the eidolon handler.
 */
using UnityEngine;
using BattleUI;
using Base;

public class EnergyStoryBattleSceneHandler
{
    protected int mStoryId;
    protected LSharpBehavior mBehavior;

    protected bool isQuit;
    /// <summary>
    /// Filled by WrapStoryJson and read in OnBattleEndResponse.
    /// </summary>
    JsonValue killAgentsJson;

    enum BattleKillAgents
    {
        none = 0,                           //没杀死恶魔
        kill_one_agent = 1,                        //杀死一个恶魔
        kill_two_agent = 2,                           //杀死两个恶魔
    }

    public EnergyStoryBattleSceneHandler(LSharpBehavior behaviour)
    {
        mBehavior = behaviour;
        mStoryId = BattleExtendDataHelper.GetStoryId();
        BattleHandleManager.GetInstance().AddFinishDele(this.OnBattleFinish);
        BattleHandleManager.GetInstance().AddPauseQuitDele(this.OnPauseQuit);
    }

    public static JsonValue Wrap(JsonValue battleParam, int storyId)
    {
        BaseBattleSceneHandler.Wrap(battleParam);
        JsonValue battleExtendData = BaseBattleSceneHandler.GetBattleExtendData(battleParam);
        battleExtendData.Add("storyId", storyId);
        return battleExtendData;
    }

    protected void OnBattleFinish()
    {
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_ENERGY_STORY_BATTLE_END,
                                                OnBattleEndResponse);
        command.SetField(WrapStoryJson());
        SocketManager.GetInstance().Send(command);
    }

    void OnBattleEndResponse(JsonValue json)
    {
        // Entry 0 is the left side's kills. Zero kills shows the loss panel and any other count
        // the win panel, whatever the reply says.
        int leftKillCount = killAgentsJson.Get(0).GetLength(); //左边阵营
        if (leftKillCount == 0)
        {
            HandlerLoss(json);
        }
        else
        {
            HandlerWin(json);
        }
    }

    protected void OnPauseQuit()
    {
        isQuit = true;
        JsonValue json = WrapStoryJson();
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_ENERGY_STORY_BATTLE_END,
                                                OnQuitGameSuccess);
        command.SetField(json);
        SocketManager.GetInstance().Send(command);
    }

    void OnQuitGameSuccess(JsonValue json)
    {
        TBViewBattleData.GetInstance().StopBattle();
        HTScene scene = HTSceneManager.GetInstance().GetCurrentScene();
        // A storeContent scene restores the UI context and turns off the battle UI camera.
        // Otherwise the camera node is hidden, the navigation path is cleared and the previous
        // scene loads.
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
        json.Add("id", mStoryId);

        JsonValue battleResult = JsonValue.Object();
        BaseBattleSceneHandler.WrapBattleResult(battleResult, false, isQuit);
        json.Add("battleResult", battleResult);

        // Cached here because the reply handler reads the kill list from the request, not from the
        // server reply.
        killAgentsJson = battleResult.Get("battleKillAgents");
        return json;
    }

    protected void HandlerWin(JsonValue json)
    {
        RewardInfo info = new RewardInfo(json);
        RewardManager.GetInstance().ProcessCurrency(info, false, false);
        DungeonBattleWinEndController ctrl = DungeonBattleWinEndController.Create();
        ctrl.RefreshInfo(json, null);
        ctrl.AddConfirmDele(this.OpenEneryPanel);

        EventNotificationCenter.GetInstance().Broadcast("refresh_eidolon_trials_ui");
    }

    protected void HandlerLoss(JsonValue json)
    {
        DungeonBattleLoseEndController ctrl = DungeonBattleLoseEndController.Create();
        ctrl.AddConfirmDele(this.OpenEneryPanel);
    }

    /// <summary>
    /// Shared by both panels' confirm: stops the battle and restores the saved UI context.
    /// </summary>
    void OpenEneryPanel()
    {
        TBViewBattleData.GetInstance().StopBattle();
        HTScene scene = HTSceneManager.GetInstance().GetCurrentScene();
        HTSceneManager.GetInstance().RecoveryUIContext();
    }
}
