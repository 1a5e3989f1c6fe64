/*
 * Ends a guild boss battle by sending the gbFinish command with only the battle result. A
 * non-normal end is flagged as a quit, and its reply goes back to the previous scene. A normal end
 * applies currency and shows the win or loss panel chosen by the inherited mBattleResult.
 */
using UnityEngine;
using BattleUI;

public class GuildBossBattleSceneHandler : BaseBattleSceneHandler
{

    protected bool isNormal_;

    protected bool isQuit;

    public GuildBossBattleSceneHandler(LSharpBehavior behavior)
        : base(behavior)
    { }

    protected override void InitBattle()
    {
        base.InitBattle();
    }

    protected override void SendBattleEndRequest(bool isNormal = true)
    {
        isNormal_ = isNormal;
        // The command id comes from NetCommandPro and is cast to short, unlike the NetProtocol
        // constants used elsewhere.
        SocketNetCommand command = new SocketNetCommand((short)NetCommandPro.gbFinish,
                                                        SunccessResponse,
                                                        FailResponse);

        JsonValue battleResult = JsonValue.Object();
        if (!isNormal_)
        {
            isQuit = true;
        }
        WrapBattleResult(battleResult, false, isQuit);
        command.AddField(BATTLE_RESULT, battleResult);
        SocketManager.GetInstance().Send(command);
    }

    protected override void SunccessResponse(JsonValue json)
    {
        base.SunccessResponse(json);
        // Currency is applied before the quit check, so a quit reply's rewards are applied too.
        RewardManager.GetInstance().ProcessCurrency(json, false, false);
        if (!isNormal_)
        {
            BaseBattleSceneHandler.BackPreScene();
            return;
        }
        if (mBattleResult)
        {
            HandlerWin(json);
        }
        else
        {
            HandlerLoss(json);
        }
    }

    protected override void FailResponse(JsonValue json)
    {
        base.FailResponse(json);
    }

    protected void HandlerWin(JsonValue json)
    {
        DungeonBattleWinEndController ctrl = DungeonBattleWinEndController.Create();
        ctrl.RefreshInfo(json, null);
    }

    protected void HandlerLoss(JsonValue json)
    {
        // No confirm callback is attached here, so leaving the loss panel depends on the panel
        // itself.
        DungeonBattleLoseEndController ctrl = DungeonBattleLoseEndController.Create();
    }
}
