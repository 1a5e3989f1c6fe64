/*
 * Runs the dark cave battle flow. Construction reads the cave id from the battle's extend data and
 * registers finish, pause-quit, win and fail delegates with BattleHandleManager. On finish, it
 * sends the cave id and a full battle result to the server, and the reply's isWin picks the win or
 * lose panel. The confirm button on either panel returns to the dark cave page.
 */
using System;


public class DarkCaveBattleSceneHandler
{
    protected const string BATTLE_IS_WIN = "isWin";

    LSharpBehavior mBehaviour;
    protected int mdarkCaveId;
    protected bool isQuit_;

    public DarkCaveBattleSceneHandler(LSharpBehavior behaviour)
    {
        mBehaviour = behaviour;

        mdarkCaveId = TBBattleContext.GetInstance().GetBattleExtendData().Get("darkCaveId").GetInt();
        BattleHandleManager.GetInstance().AddFinishDele(OnFinish);
        BattleHandleManager.GetInstance().AddPauseQuitDele(OnPauseQuit);
        BattleHandleManager.GetInstance().AddWinDele(BattleWin);
        BattleHandleManager.GetInstance().AddFailDele(BattleFail);
    }

    /// <summary>
    /// Prepares launch JSON. It attaches session data, ensures a battleInfo object and stores
    /// darkCaveId in it, which the constructor reads back through the battle context.
    /// </summary>
    public static JsonValue Wrap(JsonValue battleParam, int darkCaveId)
    {
        BaseBattleSceneHandler.Wrap(battleParam);
        JsonValue battleInfo = BaseBattleSceneHandler.GetBattleExtendData(battleParam);
        battleInfo.Add("darkCaveId", darkCaveId);
        return battleInfo;
    }


    protected void OnFinish()
    {
        JsonValue sendJson = WrapStoryJson();


        // The cave id is sent both as a command field and inside the payload built by
        // WrapStoryJson.
        var command = new SocketNetCommand(NetProtocol.DARK_CAVE_ON_BATTLE, OnQuitGameSuccess);
        command.AddField("caveId", mdarkCaveId);
        command.SetField(sendJson);
        SocketManager.GetInstance().Send(command);
    }

    /// <summary>
    /// Marks the run as quit so the result payload carries isWin -1, then reports it like a normal
    /// finish.
    /// </summary>
    protected void OnPauseQuit()
    {
        isQuit_ = true;
        OnFinish();
    }

    void OnQuitGameSuccess(JsonValue json)
    {
        // A reply without isWin counts as a win.
        bool battleResult = JsonUtility.GetInt(json, BATTLE_IS_WIN, 1) == 1;

        if (battleResult)
        {
            BattleWin(json);
        }
        else
        {
            BattleFail(json);
        }
    }

    JsonValue WrapStoryJson()
    {
        JsonValue json = JsonValue.Object();

        json.Add("caveId", mdarkCaveId);

        JsonValue battleResult = JsonValue.Object();
        BaseBattleSceneHandler.WrapBattleResult(battleResult, isQuit: isQuit_);
        json.Add(BaseBattleSceneHandler.BATTLE_RESULT, battleResult);

        return json;
    }

    protected void BattleWin(JsonValue json)
    {
        AudioManager.GetInstance().SetMusicPause(true);
        AudioManager.GetInstance().PlaySoundEffect("Audio/music/win_battle_1");

        Base.DarkCaveManager.GetInstance().SetCurBattleDarkCaveId(Base.DarkCaveManager.GetInstance().GetCurFloor());

        RewardManager.GetInstance().ProcessCurrency(json, false, false);
        //使用胜利界面
        BattleUI.DarkCaveWinPanelController view = BattleUI.DarkCaveWinPanelController.Create();
        view.RefreshInfo(json);
        view.AddConfirmDele(GoToDarkCavePanel);
    }

    protected void BattleFail(JsonValue json)
    {
        AudioManager.GetInstance().SetMusicPause(true);
        AudioManager.GetInstance().PlaySoundEffect("Audio/music/lose_battle_b_1");
        BattleUI.DungeonBattleLoseEndController view = BattleUI.DungeonBattleLoseEndController.Create();
        view.AddConfirmDele(GoToDarkCavePanel);
    }


    /// <summary>
    /// Stops battle playback and closes all UI. It then opens a page stack holding only
    /// DarkCavePanel and switches back to main-scene music.
    /// </summary>
    void GoToDarkCavePanel()
    {
        TBViewBattleData.GetInstance().StopBattle();
        JsonValue stackJson = JsonValue.Array();
        stackJson.Add("DarkCavePanel");
        UIManager.GetInstance().CloseAllUI(false, true);
        NavigationManager.Instance.OpenPage(stackJson);
        AudioManager.GetInstance().ChangeToMainScenceMusic();
    }

}
