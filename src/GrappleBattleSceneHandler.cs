/*
 * Plays back a series of grapple rounds as recorded video. Wrap marks the first battle as video,
 * stores the reversed flag and fills the extend data with scores and target info. Each finish
 * saves the first round's extend data for the end screen, then advances EidolonGrappleManager's
 * round index. If more results remain, the next round scene is built and handed to
 * GrappleRoundsController; otherwise the index resets to 0 and the end panel opens. A pause-quit
 * contacts no server.
 */
using UnityEngine;
using BattleUI;
using Base;

///<summary>
///擂台赛战斗场景处理类
///</summary>
public class GrappleBattleSceneHandler
{
    private LSharpBehavior mBehaviour;
    /// <summary>
    /// Stays 0 when the extend data is missing or null; IsRecordMode is true only for 1.
    /// </summary>
    protected int mRecordMode;          //是否为录像模式
    protected bool mBattleResult;

    public GrappleBattleSceneHandler(LSharpBehavior behavior)
    {
        mBehaviour = behavior;
        JsonValue jsonValue = TBBattleContext.GetInstance().GetBattleExtendData();
        if (jsonValue != null && !jsonValue.IsNull())
        {
            mRecordMode = JsonUtility.GetInt(jsonValue, "recordMode");
        }
        BattleHandleManager.GetInstance().AddFinishDele(this.OnBattleFinish);
        BattleHandleManager.GetInstance().AddPauseQuitDele(this.OnPauseQuit);

        BattleHandleManager.GetInstance().AddWinDele(this.HandlerWin);
    }

    public static JsonValue Wrap(JsonValue baseJson, int result, bool isRever, int attackScore, int defendScore, int winStreakScore, int winAddScore, int lostScore, JsonValue targetInfo)
    {
        BaseBattleSceneHandler.Wrap(baseJson);
        baseJson.Add("isVideo", 1);
        baseJson.Add("isRevert", isRever == true ? 1 : 0);
        JsonValue extendData = BaseBattleSceneHandler.GetBattleExtendData(baseJson);
        extendData.Add("result", result);
        extendData.Add("attackScore", attackScore);
        extendData.Add("defendScore", defendScore);
        extendData.Add("winStreakScore", winStreakScore);
        extendData.Add("winAddScore", winAddScore);
        extendData.Add("lostScore", lostScore);
        extendData.Add("targetInfo", targetInfo);
        return extendData;
    }

    protected void OnBattleFinish()
    {
        CameraManager.GetInstance().GetCurCamera3D().enabled = false;
        Base.EidolonGrappleManager mgr = Base.EidolonGrappleManager.GetInstance();
        JsonValue battleParams = mgr.GetBattleParams();

        int curIndex = mgr.GetCurBattleIndex();
        ////-----------添加战斗结束的信息
        if (curIndex <= 0)
        {
            JsonValue data = TBBattleContext.GetInstance().GetBattleExtendData();
            mgr.SetBattleEndShowJson(data);
        }

        curIndex++;
        JsonValue allRes = mgr.GetResultJson();

        // The number of rounds comes from the result list, not the params list. With 3 results,
        // finishing index 0 loads index 1 and shows round 2, and finishing index 2 ends the
        // series.
        if (curIndex < allRes.GetLength()) 
        {
            BaseBattleSceneHandler.Wrap(battleParams.Get(curIndex));
            battleParams.Get(curIndex).Add("isVideo", 1);
            battleParams.Get(curIndex).Add("isRevert", mgr.GetIsRever() == true ? 1 : 0);
            mgr.SetBattleIndex(curIndex);
            string sceneName = BattleSceneFactory.GetSceneName(TBBattleType.grappleBattle, battleParams.Get(curIndex));
            BattlePlayerScene scene = new BattlePlayerScene(battleParams.Get(curIndex), sceneName);
            scene.Init();

            // The controller gets the round number counted from 1.
            GrappleRoundsController.Create(scene, curIndex + 1);
        }
        else
        {
            // The index resets so the next series starts at round 0.
            mgr.SetBattleIndex(0);
            HandlerWin(null);
        }
    }

    protected void OnPauseQuit()
    {
        // Leaves at once: stops the battle and goes back to the previous scene without any
        // request.
        OnQuitGameSuccess(null);
    }

    void OnQuitGameSuccess(JsonValue json)
    {
        TBViewBattleData.GetInstance().StopBattle();
        BaseBattleSceneHandler.BackPreScene();
    }

    public bool IsRecordMode()
    {
        return mRecordMode == 1 ? true : false;
    }

    protected void HandlerWin(JsonValue json)
    {
        // The panel takes this handler; the json argument is not read, so HandlerWin(null) from
        // OnBattleFinish is fine.
        BattleUI.GrappleBattleEndController win = GrappleBattleEndController.Create(this);

    }
}
