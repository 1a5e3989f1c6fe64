/*
 * Shared battle-scene logic. Static helpers attach session data and a battleInfo object to
 * outgoing battle JSON, build the result payload reported after a fight, and send the player back
 * to the main scene or into a replay. An instance, built from an LSharpBehavior, registers
 * BattleFinished as the game-finish callback, creates the battle panel and listens for
 * battle_break_event. When the fight ends, the coroutine resets the time scale, calls the
 * overridable SendBattleEndRequest and then broadcasts battle_end_event. Subclasses fill in the
 * request and react through SunccessResponse and FailResponse. OnDestroy drops the break-event
 * listener added during construction.
 */
using UnityEngine;

public class BaseBattleSceneHandler
{
    /// <summary>
    /// Keys under which WrapBattleResult writes its fields. The string values are the wire names,
    /// so changing a value changes the payload.
    /// </summary>
    public const string BATTLE_RESULT = "battleResult";
    public const string BATTLE_ID = "battleId";
    public const string BATTLE_IS_WIN = "isWin";
    public const string BATTLE_SKILL_LOGS = "opRecord";

    public const string WIN_TEAM_INDEX = "winLastTeamIndex";

    public const string WIN_REMAIN_HPS = "winLastTeamHpRemain";

    public const string DEFEND_REMAIN_HPS = "defendLastTeamHpRemain";

    public const string WIN_REMAIN_ANGER = "attack_remain_anger";

    public const string DEFEND_REMAIN_ANGER = "defend_remain_anger";

    public const string DEFEND_LAST_IDS = "defendLastIds";

    public const string BATTLE_RANDOM_NUM = "randNum";

    public const string BATTLE_PLATFORM = "platform";

    public const string BATTLE_WIN_COUNT = "battleWinedCount";

    public const string BATTLE_KILL_AGENTS = "battleKillAgents";

    public const string BATTLE_CLIENT_VERSION = "clientVersion";

    protected LSharpBehavior mBeh;
    protected GameObject mGameObject;

    protected bool mBattleResult;


    public BaseBattleSceneHandler(LSharpBehavior behavior)
    {
        mBeh = behavior;
        mGameObject = mBeh.gameObject;
        // InitBattle is virtual and runs from this base constructor. A subclass override therefore
        // executes before that subclass's own constructor body, while its fields are still unset.
        InitBattle();
    }

    /// <summary>
    /// Adds the session's battle data under session only when SessionManager has it. The value
    /// returned is that session object, possibly null, not baseJson.
    /// </summary>
    public static JsonValue Wrap(JsonValue baseJson)
    {
        SessionManager sessionM = SessionManager.GetInstance();
        JsonValue sJson = sessionM.GetDataJson("battle");
        if (sJson != null)
        {
            baseJson.Add("session", sJson);
        }

        return sJson;
    }

    /// <summary>
    /// Returns baseJson's battleInfo object. When it is missing or JSON null, an empty one is
    /// created and attached first, so fields callers add show up in baseJson.
    /// </summary>
    public static JsonValue GetBattleExtendData(JsonValue baseJson)
    {
        JsonValue ret = baseJson.Get("battleInfo");
        if (ret == null || ret.IsNull())
        {
            ret = JsonValue.Object();
            baseJson.Add("battleInfo", ret);
        }
        return ret;
    }

    public static void WrapQuit(bool isQuit)
    {
    }

    /// <summary>
    /// Fills battleResult from the context and the current battle wrap: id, kills, win count,
    /// platform, client version, logs, random number, and both teams' ids, HP and anger. It then
    /// writes the result to file through BJUtility under the name battleresult.
    /// </summary>
    public static void WrapBattleResult(JsonValue battleResult, bool revive = false, bool isQuit = false)
    {
        TBDLogicBattleWrap battleWrap = TBDPlayer.GetInstance().GetAllBattle();
        TBLogicBattle lastBattle = battleWrap.GetCurrentBattle();
        TBBattleContext context = TBBattleContext.GetInstance();

        battleResult.Add(BATTLE_ID, context.GetBattleId());
        battleResult.Add(BATTLE_KILL_AGENTS, battleWrap.GetAllKillAgents());
        battleResult.Add(BATTLE_WIN_COUNT, battleWrap.GetBattleWinedCount());
        BJDebug.LogCR(BATTLE_PLATFORM);
        battleResult.Add(BATTLE_PLATFORM, GamePlatform.GetInstance().GetStoreId());
        // When the local resource config exists but has no versionConfig, no clientVersion is
        // added. Only a missing config yields the 1d default.
        if (ioo.resourceManager.LocalResConfig != null)
        {
            if (ioo.resourceManager.LocalResConfig.versionConfig != null)
            {
                battleResult.Add(BATTLE_CLIENT_VERSION, ioo.resourceManager.LocalResConfig.versionConfig.version);
            }
        }
        else
        {
            battleResult.Add(BATTLE_CLIENT_VERSION, 1d);
        }

        // A last-result code of 2 counts as a win and any other code as a loss. A quit still uses
        // this value for the winner-side fields below.
        bool isWin = battleWrap.GetLastBattleResult() == 2;
        if (isQuit)
        {
            battleResult.Add(BATTLE_IS_WIN, -1);
        }
        else
        {
            battleResult.Add(BATTLE_IS_WIN, isWin ? 1 : 0);
        }
        battleResult.Add(BATTLE_SKILL_LOGS, context.GetBattleLogs());
        battleResult.Add(BATTLE_RANDOM_NUM, context.GetRandNum());
        battleResult.Add(DEFEND_LAST_IDS, lastBattle.GetDefendTeam().GetTeamIds());
        battleResult.Add(DEFEND_REMAIN_HPS, lastBattle.GetDefendTeam().GetTeamHPs());
        battleResult.Add(WIN_REMAIN_ANGER, lastBattle.GetAttackTeam().GetTeamAnger());
        battleResult.Add(DEFEND_REMAIN_ANGER, lastBattle.GetDefendTeam().GetTeamAnger());

        // The winner-side keys describe whichever team won: the attack team on a win, the defend
        // team otherwise.
        if (isWin)
        {
            battleResult.Add(WIN_TEAM_INDEX, battleWrap.GetAttackTeamIndex());
            battleResult.Add(WIN_REMAIN_HPS, lastBattle.GetAttackTeam().GetTeamHPs());
        }
        else
        {
            battleResult.Add(WIN_TEAM_INDEX, battleWrap.GetDefendTeamIndex());
            JsonValue defendHps = null;
            // With revive, the defend HPs are rebuilt so at least one member has HP. The loop
            // stops at the first positive value; if none is found, the last slot is set to 1. For
            // example, [0,0,0] becomes [0,0,1], while [0,5,0] is sent unchanged.
            if (revive)
            {
                int[] hps = lastBattle.GetDefendTeam().GetTeamHPValues();
                var isExistHp = false;
                foreach (var hp in hps)
                {
                    isExistHp = hp > 0;
                    if (isExistHp)
                    {
                        break;
                    }
                }

                if (!isExistHp)
                {
                    hps[hps.Length - 1] = 1;
                }
                defendHps = JsonValue.Array();
                foreach (var hp in hps)
                {
                    defendHps.Add(hp);
                }
            }
            else
            {
                defendHps = lastBattle.GetDefendTeam().GetTeamHPs();
            }
            battleResult.Add(WIN_REMAIN_HPS, defendHps);
        }
        BJUtility.WriteJsonToFile(battleResult, "battleresult");
    }

    public static void OnCity()
    {
        ReductionManager.GetInstance().SetReductNaviPath(null);
        BackPreScene();
    }

    /// <summary>
    /// Restarts the current battle as a replay. It reuses the context's JSON with
    /// battleInfo.recordMode set to 1, keeps the current scene's name and carries over its last
    /// scene.
    /// </summary>
    public static void OnReplay()
    {
        BattlePlayerScene curScene = HTSceneManager.GetInstance().GetCurrentScene() as BattlePlayerScene;
        JsonValue json = TBBattleContext.GetInstance().GetJsonData();
        JsonValue battleInfo = json.Get("battleInfo");
        if (battleInfo.IsNull())
        {
            battleInfo = JsonValue.Object();
            json.Add("battleInfo", battleInfo);
        }
        battleInfo.Add("recordMode", 1);
        var scene = new BattlePlayerScene(json, curScene.GetName());
        scene.SetLastScene(curScene.GetLastScene());
        scene.Init();
        HTSceneManager.GetInstance().LoadScene(scene);
    }

    public bool IsWin()
    {
        return mBattleResult;
    }

    protected virtual void InitBattle()
    {
        RegisterCallBack();
        BattleUI.BattlePanelController.Create();
        EventNotificationCenter.GetInstance().AddListener("battle_break_event", OnBreakBattle);

    }

    /// <summary>
    /// Registered as the finish callback by RegisterCallBack. It resets Time.timeScale to 1 and
    /// sends the end request, then yields once before broadcasting battle_end_event.
    /// </summary>
    protected virtual System.Collections.IEnumerator BattleFinished()
    {
        Time.timeScale = 1;
        SendBattleEndRequest();

        yield return 1;

        EventNotificationCenter.GetInstance().Broadcast("battle_end_event");
    }

    protected virtual void SendBattleEndRequest(bool isNormal = true)
    {
    }

    /// <summary>
    /// Handler for battle_break_event. It does the same reset as a normal finish but passes
    /// isNormal false and broadcasts nothing.
    /// </summary>
    public virtual void OnBreakBattle()
    {
        Time.timeScale = 1;
        SendBattleEndRequest(false);
    }

    /// <summary>
    /// Missing isCheckSuccess or isWin keys default to 1, so a reply without them counts as checked
    /// and won.
    /// </summary>
    protected virtual void SunccessResponse(JsonValue json)
    {
        if (JsonUtility.GetInt(json, "isCheckSuccess", 1) == 0)
        {
            BattleError();
        }

        mBattleResult = JsonUtility.GetInt(json, BATTLE_IS_WIN, 1) == 1;

        AudioManager.GetInstance().SetMusicPause(true);
        if (mBattleResult)
        {
            AudioManager.GetInstance().PlaySoundEffect("Audio/music/win_battle_1");
        }
        else
        {
            AudioManager.GetInstance().PlaySoundEffect("Audio/music/lose_battle_b_1");
        }
    }

    protected virtual void FailResponse(JsonValue json)
    {
        // Status code -4 logs the player out; any other failure returns to the main scene.
        if (json.Get("sc").GetInt() == -4)
        {
            HTSceneManager.GetInstance().Logout();
        }
        else
        {
            BackPreScene();
        }
    }

    protected virtual void BattleError()
    {
        var json = JsonValue.Object();
        JsonValue root = TBBattleContext.GetInstance().GetJsonData();
        if (root != null && !root.IsNull())
        {
            json.Add("root", root);
            root.Add("logs", TBBattleContext.GetInstance().GetBattleLogs());
        }
    }

    protected void RegisterCallBack()
    {
        TBDPlayerModel.GetInstance().AddFinishGameDel(BattleFinished, false, 0);
    }

    public void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener("battle_break_event", OnBreakBattle);
    }

    /// <summary>
    /// Hides the camera node only when both CameraManager and its node exist, then loads a fresh
    /// MainScene.
    /// </summary>
    public static void BackPreScene()
    {
        if (CameraManager.GetInstance() != null && CameraManager.GetInstance().cameraNode != null)
        {
            CameraManager.GetInstance().cameraNode.SetActive(false);
        }
        MainScene scene = new MainScene();
        scene.Init();
        HTSceneManager.GetInstance().LoadScene(scene);
    }
}
