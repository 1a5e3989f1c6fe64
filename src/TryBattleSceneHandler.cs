/*
 * Starts trial battles from three sources: a bundled guide config, a per-id eidolon config, or a
 * server replay reply. All of them go through StartBattle, which tags the parameters as tryBattle,
 * wraps them, and loads a BattlePlayerScene that remembers the current scene. An instance
 * registers finish, pause-quit, win and loss callbacks, and each one leads to OnQuitGameSuccess.
 * That method stops the battle, closes all UI, and reopens TimeLimitWarriorPanel or
 * BattlePowerActivitPanel depending on the static isBattlePowerAct.
 */
using System;
using Holoville.HOTween;
using UnityEngine;
using Base;
using System.IO;
public class TryBattleSceneHandler
{
    protected LSharpBehavior mBehavior;
    public TryBattleSceneHandler(LSharpBehavior behavior)
    {
        mBehavior = behavior;
        BattleHandleManager.GetInstance().AddFinishDele(OnBattleFinish);
        BattleHandleManager.GetInstance().AddPauseQuitDele(OnPauseQuit);
        BattleHandleManager.GetInstance().AddWinDele(HandlerWin);
        BattleHandleManager.GetInstance().AddFailDele(HandlerLoss);
    }

    public static void StartBattleTest()
    {
        string configName = "GuideBattleInfo";
        TextAsset assetText = AssetBundleLoad.Instance.LoadObject<TextAsset>(configName, ".json");
        JsonValue testArena = JsonUtility.ToObjectFromJS(assetText.text);
        if(JsonUtility.IsNull(testArena))
        {
            WeakTipController.Create("no exist" + configName);
            return;
        }
        StartBattle(testArena);
    }

    public static void StartBattle(JsonValue json,int id = 0)
    {
        Wrap(json, id);
        // Wrap runs first, so the json given to GetSceneName and to the scene already carries
        // battleType.
        string battleName = BattleSceneFactory.GetSceneName(TBBattleType.tryBattle, json);
        BattlePlayerScene scene = new BattlePlayerScene(json, battleName);
        scene.Init();
        scene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
        scene.SetBackUIState(SceneBackUIState.storeContent);
        HTSceneManager.GetInstance().LoadScene(scene);
    }

    public static void LoadBattle(int id)
    {
        // The config name is Eidolon_ followed by the id, for example Eidolon_5 for id 5. A
        // missing config shows a weak tip and starts nothing.
        string configName = "Eidolon_"+ id;
        JsonValue json = BJUtility.LoadJsonConfig(configName);
        if (JsonUtility.IsNull(json))
        {
            WeakTipController.Create("no exist id is " + id + " eidolon");
            return;
        }
        StartBattle(json, id);
    }

    /// <summary>
    /// 重播上场战斗
    /// </summary>
    public static void SendBattle(int id)
    {
        // ReplaySuccess receives the reply and starts the battle from its battleParam field.
        SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_ENDILON_BATTLE_PREVIEW, ReplaySuccess);
        command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
        command.AddField("eidolonId", id);
        SocketManager.GetInstance().Send(command);
    }

    static void ReplaySuccess(JsonValue json)
    {
        JsonValue battleParam = json.Get("battleParam");

        StartBattle(battleParam);
    }

    /// <summary>
    /// When true, the next exit opens BattlePowerActivitPanel instead of TimeLimitWarriorPanel.
    /// OnQuitGameSuccess resets it to false, so each setting covers one exit.
    /// </summary>
    public static bool isBattlePowerAct = false;
	public static void Wrap( JsonValue battleParam, int id)
    {
        // start wrap;
        battleParam.Add("battleType", (int)TBBattleType.tryBattle);

        // battleType is added before the base wrap runs.
        BaseBattleSceneHandler.Wrap(battleParam);
       
    }

    protected void OnBattleFinish()
    {
        OnQuitGameSuccess(null);
    }

    protected void OnPauseQuit()
    {
				OnQuitGameSuccess(null);
    }

    protected void HandlerWin( JsonValue json)
    {
        OnQuitGameSuccess(null);
    }

    protected void HandlerLoss( JsonValue json)
    {
        OnQuitGameSuccess(null);
    }

    void OnQuitGameSuccess(JsonValue json)
    {
        TBViewBattleData.GetInstance().StopBattle();
        JsonValue pageIds = JsonValue.Array();
        // The page list starts with MainSceneNull in both branches.
        pageIds.Add("MainSceneNull");
        if (isBattlePowerAct == false)
        {
            pageIds.Add("TimeLimitWarriorPanel");
        }
        else
        {
            pageIds.Add("BattlePowerActivitPanel");
        }
        UIManager.GetInstance().CloseAllUI();
        NavigationManager.Instance.OpenPage(pageIds);
        AudioManager.GetInstance().ChangeToMainScenceMusic();
        isBattlePowerAct = false;
    }
}
