/*
 * Ends a guild fight battle by sending ON_GUILD_FIGHT_BATTLE_CHECK with the battle result. A
 * non-normal end is flagged as a quit. A normal end shows the win or loss panel chosen by the
 * inherited mBattleResult.
 */
using UnityEngine;
using BattleUI;

public class GuildFightBattleSceneHandler : BaseBattleSceneHandler
{
    protected bool isNormal_;

    protected bool isQuit;

    public GuildFightBattleSceneHandler(LSharpBehavior behavior)
        : base(behavior)
    { }

    protected override void InitBattle()
    {
        base.InitBattle();
    }

    protected override void SendBattleEndRequest(bool isNormal = true)
    {
        isNormal_ = isNormal;
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_GUILD_FIGHT_BATTLE_CHECK,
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
        // Currency is applied first, so it also runs on a quit reply.
        RewardManager.GetInstance().ProcessCurrency(json, false, false);
        if (!isNormal_)
        {
            // On a quit reply this handler only returns; unlike GuildBossBattleSceneHandler it
            // does not call BackPreScene.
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
        // The loss panel is created without a confirm callback.
        DungeonBattleLoseEndController ctrl = DungeonBattleLoseEndController.Create();
    }
}
