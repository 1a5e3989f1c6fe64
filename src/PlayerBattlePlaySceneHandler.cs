/*
 * Handles the end of a player battle replay. Wrap marks the params as a replay and writes the
 * result twice. A win sets the outcome to true and creates the end panel with it. The fail
 * callback creates the same panel with the current value of mBattleResult, which is false unless a
 * win set it first. Quitting stops the battle and returns to the previous scene.
 */
using UnityEngine;

public class PlayerBattlePlaySceneHandler
{
    private LSharpBehavior mBehaviour;

    protected bool mBattleResult;

    public PlayerBattlePlaySceneHandler(LSharpBehavior behavior)
    {
        mBehaviour = behavior;

        BattleHandleManager.GetInstance().AddFinishDele(OnBattleFinish);
        BattleHandleManager.GetInstance().AddPauseQuitDele(OnPauseQuit);

        BattleHandleManager.GetInstance().AddWinDele(HandlerWin);
        BattleHandleManager.GetInstance().AddFailDele(BattleFail);
    }

    public static JsonValue Wrap(JsonValue baseJson, int result)
    {
        BaseBattleSceneHandler.Wrap(baseJson);
        // isWin goes on the params and result goes into the extend data, so result 1 writes 1 to
        // both.
        baseJson.Add("isWin", result);
        baseJson.Add("isVideo", 1);
        JsonValue battleExtendData = BaseBattleSceneHandler.GetBattleExtendData(baseJson);
        battleExtendData.Add("result", result);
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

    protected void HandlerWin(JsonValue json)
    {
        mBattleResult = true;
        Base.PlayerBattleEndPanelCtr.Create(mBattleResult);
    }
    #region 按钮回调
    private void BattleGo()
    {
        mBattleResult = true;
        TBViewBattleData.GetInstance().StopBattle();
        HTScene scene = HTSceneManager.GetInstance().GetCurrentScene();
        // When the current scene's back state is storeContent, the saved UI context is restored.
        // Any other state goes back to the previous scene.
        if (scene.GetSceneBackUIState() == SceneBackUIState.storeContent)
        {
            HTSceneManager.GetInstance().RecoveryUIContext();
        }
        else 
        {
            BaseBattleSceneHandler.BackPreScene();
        }
    }

    #endregion

    protected void BattleFail(JsonValue json)
    {
        // mBattleResult is not changed here, so the panel gets its current value, which is false
        // by default.
        Base.PlayerBattleEndPanelCtr.Create(mBattleResult);
    }

    protected void HandlerLoss()
    {
        mBattleResult = false;
        TBViewBattleData.GetInstance().StopBattle();
        TBViewBattleData.GetInstance().StopBattle();

        HTScene scene = HTSceneManager.GetInstance().GetCurrentScene();
        if (scene.GetSceneBackUIState() == SceneBackUIState.storeContent)
        {
            HTSceneManager.GetInstance().RecoveryUIContext();
        }
        else
        {
            BaseBattleSceneHandler.BackPreScene();
        }
    }
}
