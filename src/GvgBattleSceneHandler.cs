/*
 * Handles a guild-vs-guild battle. Wrap copies the result, revert flag, both member lists and
 * rewards into battleInfo. The constructor hooks finish, pause-quit, win and loss callbacks into
 * BattleHandleManager. Finish reports under "result", win or loss opens
 * GvgBattleEndPanelController, and pause-quit returns to GuildLandOccupyPanel.
 */
using UnityEngine;

public class GvgBattleSceneHandler {

    protected LSharpBehavior mBehavior;
    public GvgBattleSceneHandler(LSharpBehavior behavior) {
        mBehavior = behavior;
        Debug.Log("GvgBattleSceneHandler:" + behavior.name);
        BattleHandleManager.GetInstance().AddFinishDele(OnBattleFinish);
        BattleHandleManager.GetInstance().AddPauseQuitDele(OnPauseQuit);
        BattleHandleManager.GetInstance().AddWinDele(HandlerWin);
        BattleHandleManager.GetInstance().AddFailDele(HandlerLoss);
    }

    /// <summary>
    /// isWin and isRevert are written both on battleParam and inside battleInfo, with the revert
    /// flag stored as 1 or 0. attacks, defends and rewardInfo are copied from the top level into
    /// battleInfo, which is returned.
    /// </summary>
    public static JsonValue Wrap(JsonValue battleParam, int result, bool isRevert) {
        Debug.Log("isRevert:" + isRevert);
        battleParam.Add("isWin", result);
        battleParam.Add("isRevert", isRevert ? 1 : 0);
        BaseBattleSceneHandler.Wrap(battleParam);
        battleParam.Add("isVideo", 1);
        JsonValue battleExtend = battleParam.Get("battleInfo");
        if (battleExtend == null || battleExtend.IsNull()) {
            battleExtend = JsonValue.Object();
            battleParam.Add("battleInfo", battleExtend);
        }
        battleExtend.Add("isWin", result);
        battleExtend.Add("isRevert", isRevert ? 1 : 0);
        battleExtend.Add("attacks", battleParam.Get("attacks"));
        battleExtend.Add("defends", battleParam.Get("defends"));
        battleExtend.Add("rewardInfo", battleParam.Get("rewardInfo"));
        return battleExtend;
    }


    protected void OnBattleFinish() {
        BattleHandleManager.GetInstance().SendFinishCommad("result");
    }

    /// <summary>
    /// Quitting sends no request to the server; the return runs immediately with a null reply.
    /// </summary>
    protected void OnPauseQuit() {
        OnQuitGameSuccess(null);
    }


    /// <summary>
    /// Stops the battle, closes all UI and navigates to GuildLandOccupyPanel before restoring the
    /// main-scene music.
    /// </summary>
    private void OnQuitGameSuccess(JsonValue json) {
        TBViewBattleData.GetInstance().StopBattle();
        JsonValue gotoScene = JsonValue.Array();
        gotoScene.Add("GuildLandOccupyPanel");
        UIManager.GetInstance().CloseAllUI(false, true);
        NavigationManager.Instance.OpenPage(gotoScene);
        AudioManager.GetInstance().ChangeToMainScenceMusic();
    }

    protected void HandlerWin(JsonValue json) {
        Base.GvgBattleEndPanelController.Create(this, true);
    }

    protected void HandlerLoss(JsonValue json) {
        Base.GvgBattleEndPanelController.Create(this, false);
    }

}
