/*
 * Handles the end of a pillage battle, which is always switched to auto play. The constructor
 * reads recordMode from the battle context. In live mode (0) it keeps the target role type and id;
 * in record mode it takes the outcome from the stored result. The win and fail callbacks set the
 * outcome and open the pillage result panel, which receives this handler and reads IsWin and
 * IsRecordMode. Two Wrap overloads fill the extend data beforehand, and quitting simply stops the
 * battle and returns to the previous scene.
 */
using UnityEngine;

public class PillageBattleSceneHandler
{
    protected string mRoleId;

    protected int mRoleType;

    protected int mRecordMode;

    protected bool isNormal_;

    protected bool mBattleResult;

    private LSharpBehavior mBehaviour;

    public PillageBattleSceneHandler(LSharpBehavior behavior)
    {
        mBehaviour = behavior;

      // Auto play is switched on for every pillage battle before any callback is registered.
      TBBattleContext.GetInstance().SetIsAuto(true);

        JsonValue json = TBBattleContext.GetInstance().GetBattleExtendData();
        // The extend data is used without a null check, so it must already have been filled by one
        // of the Wrap overloads.
        mRecordMode = json.Get("recordMode").GetInt();
        if (mRecordMode == 0)
        {
            mRoleType = json.Get("roleType").GetInt();
            mRoleId = json.Get("roleId").GetString();
        }
        else
        {
            // In record mode, result 1 means a win and any other value, such as 0 or 2, means a
            // loss. A later win or fail callback overwrites this.
            mBattleResult = json.Get("result").GetInt() == 1;
        }

        BattleHandleManager.GetInstance().AddFinishDele(OnBattleFinish);
        BattleHandleManager.GetInstance().AddPauseQuitDele(OnPauseQuit);

        BattleHandleManager.GetInstance().AddWinDele(HandlerWin);
        BattleHandleManager.GetInstance().AddFailDele(HandlerLoss);
    }

    /// <summary>
    /// Params for a live battle: the role id, icon, level and name come from the target info, and
    /// the reward goes under rewardCoin.
    /// </summary>
    public static JsonValue Wrap(JsonValue baseJson, int isRecord, int roleType,
                                 int result, int coin, PillageTargetsInfo info)
    {
        // baseJson is BattleParam
        BaseBattleSceneHandler.Wrap(baseJson);
        baseJson.Add("isVideo", 1);
        
        JsonValue battleExtendData = BaseBattleSceneHandler.GetBattleExtendData(baseJson);
        battleExtendData.Add("recordMode", isRecord);
        battleExtendData.Add("roleType", roleType);
        battleExtendData.Add("roleId", info.GetGpId());
        battleExtendData.Add("result", result);
        battleExtendData.Add("rewardCoin", coin);
        battleExtendData.Add("targetIconId", info.GetIcon());
        battleExtendData.Add("targetLevel", info.GetLevel());
        battleExtendData.Add("targetName", info.GetName());

        return battleExtendData;
    }

    /// <summary>
    /// Params for a replay: isRecord is also written as isRevert on the params, and the reward is
    /// stored under coin rather than rewardCoin.
    /// </summary>
    public static JsonValue Wrap(JsonValue baseJson, int isRecord, int battleResult,
                                 string targetName, int icon, int myLevel,
                                 int targetLevel, int coin)
    {
        BaseBattleSceneHandler.Wrap(baseJson);
        baseJson.Add("isVideo", 1);
        baseJson.Add("isRevert", isRecord);

        JsonValue battleExtendData = BaseBattleSceneHandler.GetBattleExtendData(baseJson);
        battleExtendData.Add("recordMode", isRecord);
        battleExtendData.Add("result", battleResult);
        battleExtendData.Add("targetName", targetName);
        battleExtendData.Add("targetIconId", icon);
        battleExtendData.Add("targetLevel", targetLevel);
        battleExtendData.Add("myLevel", myLevel);
        battleExtendData.Add("coin", coin);

        return battleExtendData;
    }

    protected void OnBattleFinish()
    {
        BattleHandleManager.GetInstance().SendFinishCommad("result");
    }

    protected void OnPauseQuit()
    {
        OnQuitGameSuccess(null);
    }

    private void OnQuitGameSuccess(JsonValue json)
    {
        TBViewBattleData.GetInstance().StopBattle();
        BaseBattleSceneHandler.BackPreScene();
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
        BattleUI.PillageBattleResultPanelController.Create(this);
    }

    protected void HandlerLoss(JsonValue json)
    {
        mBattleResult = false;
        BattleUI.PillageBattleResultPanelController.Create(this);
    }
}
