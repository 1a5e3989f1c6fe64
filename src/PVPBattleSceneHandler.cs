/*
 * Handles the end of a PVP battle. The constructor reads recordMode from the battle context and
 * registers finish, quit, win and fail callbacks. Win and loss record the outcome and open the PVP
 * end panel, which receives this handler and can query IsWin and IsRecordMode. The three Wrap
 * overloads prepare the params as a replay: two write into the extend data and one into
 * battleInfo. Quitting stops the battle, returns to the previous scene and requests arena hero
 * data again.
 */
using System;
using UnityEngine;

public class PVPBattleSceneHandler
{
    protected int mRecordMode;

    protected bool mBattleResult;

    private LSharpBehavior mBehaviour;

    public PVPBattleSceneHandler(LSharpBehavior behavior)
    {
        mBehaviour = behavior;

        JsonValue json = TBBattleContext.GetInstance().GetBattleExtendData();
        // With no extend data, or JSON-null extend data, recordMode stays 0, so IsRecordMode
        // returns false.
        if (json != null && !json.IsNull())
            mRecordMode = JsonUtility.GetInt(json, "recordMode");

        BattleHandleManager.GetInstance().AddFinishDele(OnBattleFinish);
        BattleHandleManager.GetInstance().AddPauseQuitDele(OnPauseQuit);

        BattleHandleManager.GetInstance().AddWinDele(HandlerWin);
        BattleHandleManager.GetInstance().AddFailDele(HandlerLoss);
    }

    public static JsonValue Wrap(JsonValue baseJson, int result, int rank, int addRank,
                                 int historyRank, JsonValue targetInfo, JsonValue reward = null)
    {
        // baseJson is BattleParam
        BaseBattleSceneHandler.Wrap(baseJson);
        baseJson.Add("isVideo", 1);

        JsonValue battleExtendData = BaseBattleSceneHandler.GetBattleExtendData(baseJson);
        battleExtendData.Add("result", result);
        battleExtendData.Add("curRank", rank);
        battleExtendData.Add("addRank", addRank);
        battleExtendData.Add("historyRank", historyRank);
        battleExtendData.Add("targetInfo", targetInfo);

        // reward is written for a win (result 1) even when it is null, and for any result when a
        // reward is given. For example, result 0 with no reward leaves the key out.
        if (result == 1 || reward != null)
            battleExtendData.Add("reward", reward);

        return battleExtendData;
    }

    public static JsonValue Wrap(JsonValue baseJson)
    {
        BaseBattleSceneHandler.Wrap(baseJson);
        baseJson.Add("isVideo", 1);

        JsonValue battleExtendData = BaseBattleSceneHandler.GetBattleExtendData(baseJson);
        return battleExtendData;
    }

    /// <summary>
    /// Writes into battleInfo on the params rather than into the extend data, creating it when it
    /// is missing or JSON-null. It always sets recordMode 1 there. isRevert is stored twice: as 1
    /// or 0 on the params, and as a bool inside battleInfo.
    /// </summary>
    public static JsonValue Wrap(JsonValue baseJson, int result, bool isRevert,
                                 int iconId, string targetName, int myRank,
                                 int myLevel, string hisRank, int targetLevel)
    {
        BaseBattleSceneHandler.Wrap(baseJson);
        baseJson.Add("isVideo", 1);
        baseJson.Add("isRevert", isRevert ? 1 : 0);

        var json = baseJson.Get("battleInfo");
        if (json == null || json.IsNull())
        {
            json = JsonValue.Object();
            baseJson.Add("battleInfo", json);
        }

        json.Add("result", result);
        json.Add("recordMode", 1);
        json.Add("targetIconId", iconId);
        json.Add("targetName", targetName);
        json.Add("myRank", myRank);
        json.Add("myLevel", myLevel);
        json.Add("hisRank", hisRank);
        json.Add("isRevert", isRevert);
        json.Add("targetLevel", targetLevel);

        return json;
    }

    protected void OnBattleFinish()
    {
        BattleHandleManager.GetInstance().SendFinishCommad("result");
    }

    protected void OnPauseQuit()
    {
        // Quitting makes no server request; the success handler is called directly with a null
        // reply.
        OnQuitGameSuccess(null);
    }

    private void OnQuitGameSuccess(JsonValue json)
    {
        TBViewBattleData.GetInstance().StopBattle();
        BaseBattleSceneHandler.BackPreScene();

        // After going back, arena hero data is requested again without a callback.
        Base.ArenaManager.GetInstance().SendGetHeroInfoDataRequest(null);
    }

    public bool IsWin()
    {
        return mBattleResult;
    }

    public bool IsRecordMode()
    {
        return mRecordMode == 1 ? true : false;
    }

    protected void HandlerWin(JsonValue json)
    {
        mBattleResult = true;
        BattleUI.PVPBattleEndController.Create(this);
    }

    protected void HandlerLoss(JsonValue json)
    {
        mBattleResult = false;
        BattleUI.PVPBattleEndController.Create(this);
    }
}
