/*
 * Handles the end of a shadow island battle. A normal finish reports the result through
 * BattleHandleManager. A pause-quit clears isNormal_ and sends SHADOWISLAND_END_FIGHT itself, and
 * WrapShadowJson turns that flag into the quit marker. A win applies reward currency, advances the
 * island checkpoint and opens the win panel with this handler. A loss opens the lose panel, whose
 * confirm button navigates back to ShadowIslandMainPanel and switches the cameras off.
 */
using UnityEngine;

public class ShadowIsLandBattleSceneHandler 
{
	protected int mStoryId;

	protected bool isNormal_;

    protected bool isQuit = false;

    protected LSharpBehavior mBehavior;

    public ShadowIsLandBattleSceneHandler(LSharpBehavior behavior)
    {
        mBehavior = behavior;
		BattleHandleManager.GetInstance().AddFinishDele (OnBattleFinish);
        BattleHandleManager.GetInstance().AddPauseQuitDele(OnPauseQuit);

        BattleHandleManager.GetInstance().AddWinDele(HandlerWin);
		BattleHandleManager.GetInstance().AddFailDele (HandlerLoss);
    }

    protected void OnBattleFinish()
    {
        // isNormal_ must be true before WrapShadowJson runs; otherwise the result is wrapped as a
        // quit.
        isNormal_ = true;
        BattleHandleManager.GetInstance().SendFinishNetCommand(28403, WrapShadowJson());
    }

    protected void OnPauseQuit()
    {
        // Cleared first so the wrapped result carries the quit flag.
        isNormal_ = false;
        JsonValue battleJson = WrapShadowJson();
        BaseBattleSceneHandler.WrapQuit(true);
        SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.SHADOWISLAND_END_FIGHT, OnQuitGameSuccess);
        netCommand.SetField(battleJson);
        SocketManager.GetInstance().Send(netCommand);
    }
    private void OnQuitGameSuccess(JsonValue json)
    {
        TBViewBattleData.GetInstance().StopBattle();

        // Time scale is reset to 1 and all UI is closed before the island main page is opened by
        // its GUI path.
        UnityEngine.Time.timeScale = 1;
        JsonValue jsonArray = JsonValue.Array();
        jsonArray.Add(Base.ShadowIslandMainInfoController.GUI_PATH);
        UIManager.GetInstance().CloseAllUI(false, true);

        NavigationManager.Instance.OpenPage(jsonArray);
    }

    protected JsonValue WrapShadowJson()
    {
        JsonValue battleJson = JsonValue.Object();
        // isQuit only ever becomes true here; nothing on this instance sets it back to false.
        if (isNormal_ == false) {
            isQuit = true;
        }
        BaseBattleSceneHandler.WrapBattleResult(battleJson, true, isQuit);
        JsonValue resultJson = JsonValue.Object();
        resultJson.Add("battleResult", battleJson);
        return resultJson;
    }

    protected void HandlerWin(JsonValue json)
    {
        RewardManager.GetInstance().ProcessCurrency(json, false, false);
        // The checkpoint advances on each win, after rewards are applied and before the panel is
        // shown.
        Base.ShadowIslandManager.GetInstance().IncCheckPoint();

        BattleUI.ShadowBattleWinEndController cc = BattleUI.ShadowBattleWinEndController.Create(this);
        cc.RefreshInfo(json);
    }

    protected void HandlerLoss(JsonValue json)
    {
        BattleUI.DungeonBattleLoseEndController cc = BattleUI.DungeonBattleLoseEndController.Create();
        cc.AddConfirmDele(() =>
        {
            ShadowIslandBattleConfirmHandler();
        });
    }

	/// <summary>
	/// 雪域之巅战斗结束后，点击确认按钮的处理程序
	/// </summary>
	protected void ShadowIslandBattleConfirmHandler()
	{
		JsonValue jsonArray = JsonValue.Array();
		jsonArray.Add ("ShadowIslandMainPanel");
		UIManager.GetInstance().CloseAllUI(false, true);
		NavigationManager.Instance.OpenPage(jsonArray);
        // Cameras are turned off only after the page has been opened.
        CameraManager.GetInstance().EnableAllCameras(false);
		CameraManager.GetInstance().GetCurCamera3D().enabled = false;
	}
}
