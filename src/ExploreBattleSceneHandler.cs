/*
 * Ends an explore battle on top of BaseBattleSceneHandler. The override sends EXPLORE_END_BATTLE
 * with the exploreType that Wrap put into battleInfo before the battle. A non-normal end is sent
 * as a quit, and when the reply arrives it goes back to the previous scene without showing a
 * panel. A normal end applies currency and picks a panel from the inherited mBattleResult.
 */
using UnityEngine;
using BattleUI;

public class ExploreBattleSceneHandler : BaseBattleSceneHandler
{
    protected int mExploreType;
    protected bool isNormal_;

    protected bool isQuit;

    public ExploreBattleSceneHandler(LSharpBehavior behavior)
        : base(behavior)
    { }

    public static JsonValue Wrap(JsonValue baseJson, int exploreType)
    {
        BaseBattleSceneHandler.Wrap(baseJson);
        JsonValue jsonValue = baseJson.Get("battleInfo");

        // battleInfo is created when it is absent or JSON null, so exploreType always has an
        // object to go in.
        if (jsonValue == null || jsonValue.IsNull())
        {
            jsonValue = JsonValue.Object();
            baseJson.Add("battleInfo", jsonValue);
        }
        jsonValue.Add("exploreType", exploreType);
        return jsonValue;
    }

    protected override void InitBattle()
    {
        base.InitBattle();
    }

    protected override void SendBattleEndRequest(bool isNormal = true)
    {
        // Kept for SunccessResponse, which needs to know whether this was a normal end.
        isNormal_ = isNormal;
        SocketNetCommand command = new SocketNetCommand(NetProtocol.EXPLORE_END_BATTLE,
                                                        SunccessResponse,
                                                        FailResponse);
        // Read from the extend data at send time, where Wrap placed it.
        mExploreType = TBBattleContext.GetInstance().GetBattleExtendData().Get("exploreType").GetInt();
        command.AddField("exploreType", mExploreType);

        JsonValue battleResult = JsonValue.Object();
        if (!isNormal_)
        {
            // Once set, isQuit stays true for this handler's later requests.
            isQuit = true;
        }
        WrapBattleResult(battleResult, false, isQuit);
        command.AddField(BATTLE_RESULT, battleResult);
        SocketManager.GetInstance().Send(command);
    }

    protected override void SunccessResponse(JsonValue json)
    {
        base.SunccessResponse(json);
        // Currency is applied before the branch, so a quit also applies whatever the reply grants.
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
        BJDebug.Log("success");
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
        this.HandlerWin(json);
    }
}
