/*
 * Prepares and ends world boss battles. The static Wrap marks the parameters as a video, adds
 * damage, rank and reward data to a battleInfo object, and returns that object. An instance
 * listens for battle finish and pause quit. Finish sends the finish command and opens
 * WorldBossBattleEndController, while pause quit stops the battle and returns to WorldBossPanel.
 */
using System;
using UnityEngine;
using Base;

public class WorldBossBattleSceneHandler 
{
    protected LSharpBehavior mBehavior;
    public WorldBossBattleSceneHandler(LSharpBehavior behavior)
    {
        mBehavior = behavior;
        BattleHandleManager.GetInstance().AddFinishDele(OnBattleFinish);
        BattleHandleManager.GetInstance().AddPauseQuitDele(OnPauseQuit);
    }

    public static JsonValue Wrap(JsonValue battleParam, BossPVEConfig mEInfo,JsonValue rewardJsonMessage,int damage,int mMyRank)
    {
        // start wrap;
        BaseBattleSceneHandler.Wrap(battleParam);
        battleParam.Add("isVideo", 1);
        JsonValue battleInfo = battleParam.Get("battleInfo");
        // battleInfo is created and attached when missing, so the later Add calls always have a
        // target.
        if (battleInfo == null || battleInfo.IsNull())
        {
            battleInfo = JsonValue.Object();
            battleParam.Add("battleInfo", battleInfo);
        }
        battleInfo.Add("damage", damage);
        battleInfo.Add("rewardJsonMessage", rewardJsonMessage);
        battleInfo.Add("rank", mMyRank);
        // rewardInfo is copied from the top level of battleParam into battleInfo.
        battleInfo.Add("rewardInfo", battleParam.Get("rewardInfo"));

        return battleInfo;
    }

    protected void OnBattleFinish()
    {
        BattleHandleManager.GetInstance().SendFinishCommad("result");
        WorldBossBattleEndController.Create(this);
        AudioManager.GetInstance().PlaySoundEffect("Audio/music/win_battle_1");
    }

		protected void OnPauseQuit()
    {
       OnQuitGameSuccess(null);
    }

    void OnQuitGameSuccess(JsonValue json)
    {
        TBViewBattleData.GetInstance().StopBattle();
        JsonValue pageIds = JsonValue.Array();
        pageIds.Add("WorldBossPanel");
        UIManager.GetInstance().CloseAllUI();
        NavigationManager.Instance.OpenPage(pageIds);
        AudioManager.GetInstance().ChangeToMainScenceMusic();
    }
    
    /// <summary>
    /// Win and loss both open the end panel with the same sound as OnBattleFinish, but send no
    /// finish command.
    /// </summary>
    protected void HandlerWin(JsonValue json)
    {
        WorldBossBattleEndController.Create(this);
        AudioManager.GetInstance().PlaySoundEffect("Audio/music/win_battle_1");
    }

    protected void HandlerLoss(JsonValue json)
    {
        WorldBossBattleEndController.Create(this);
        AudioManager.GetInstance().PlaySoundEffect("Audio/music/win_battle_1");
    }

}
