/*
 * Handles a guild point battle. Wrap prepares the battle data beforehand. The constructor hooks
 * finish, pause-quit, win and fail callbacks into BattleHandleManager. Finish reports the result
 * under "isWin", and win or fail opens the end panel with a matching flag. Pause-quit leaves the
 * battle and asks GuildManager to send its point request.
 */
using UnityEngine;

public class GuildPointBattleSceneHandler {

    private LSharpBehavior mBehaviour;

    public GuildPointBattleSceneHandler(LSharpBehavior behaviour) {
        mBehaviour = behaviour;
        BattleHandleManager.GetInstance().AddFinishDele(OnFinish);
        BattleHandleManager.GetInstance().AddPauseQuitDele(OnPauseQuit);
        BattleHandleManager.GetInstance().AddWinDele(BattleWin);
        BattleHandleManager.GetInstance().AddFailDele(BattleFail);
    }

    /// <summary>
    /// Marks the battle as a video and makes sure a battleInfo object exists. It then fills
    /// battleInfo with the enemy, result, local player name, icon and hero level, plus the reward
    /// only when one is given and not null. The battleInfo object is returned, not baseJson.
    /// </summary>
    public static JsonValue Wrap(JsonValue baseJson, JsonValue enemyJson, int result, JsonValue rewardJson = null) {
        BaseBattleSceneHandler.Wrap(baseJson);
        baseJson.Add("isVideo", 1);
        JsonValue battleJson = baseJson.Get("battleInfo");
        if (battleJson == null || battleJson.IsNull()) {
            battleJson = JsonValue.Object();
            baseJson.Add("battleInfo", battleJson);
        }
        if (rewardJson != null && !rewardJson.IsNull()) {
            battleJson.Add("rewardInfo", rewardJson);
        }

        battleJson.Add("enemyInfo", enemyJson);
        battleJson.Add("isWin", result);
        JsonValue playJson = new JsonValue();
        playJson.Add("name", PlayerInfo.GetInstance().GetName());
        playJson.Add("icon", PlayerInfo.GetInstance().GetIcon());
        playJson.Add("level", HeroManager.GetInstance().GetLevel());
        battleJson.Add("playerInfo", playJson);
        return battleJson;
    }

    protected void OnFinish() {
        BattleHandleManager.GetInstance().SendFinishCommad("isWin");

    }
    protected void OnPauseQuit() {
        TBViewBattleData.GetInstance().StopBattle();
        // Both the manager and its camera node are checked before the node is hidden.
        if (CameraManager.GetInstance() != null) {
            if (CameraManager.GetInstance().cameraNode != null) {
                CameraManager.GetInstance().cameraNode.SetActive(false);
            }
        }
        // UI context is restored before the music is switched and the guild point request is sent.
        HTSceneManager.GetInstance().RecoveryUIContext();
        AudioManager.GetInstance().ChangeToMainScenceMusic();
        Base.GuildManager.GetInstance().SendPointRequence();
    }

    protected void BattleWin(JsonValue json) {
        BattleUI.GuildPointBattleEndPanelController.Craete(this, true);

    }
    protected void BattleFail(JsonValue json) {
        BattleUI.GuildPointBattleEndPanelController.Craete(this, false);

    }
}
