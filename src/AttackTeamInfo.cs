/*
 * Tracks the player's default attack team and its combat rating from server JSON. When the rating
 * moves it shows a rise/fall tip and broadcasts "battleValChange". Init copies the team, then
 * compares the rating using "nbc" and, for guild data, also "battleCombat". While the stored
 * rating is 0 or less, the first comparison only seeds it from teamInfo.attackTeamCombat and shows
 * no tip, so after ClearBattleVal the next Init is silent.
 */
using UnityEngine;

public class AttackTeamInfo
{
    private int mBattleVal = 0;
    private GameObject tipObj;
    private int[] mCurAttackTeam = new int[6];

    public void Init(JsonValue json, bool isGuild = false)
    {
        if (!json.Get("teamInfo").IsNull())
        {
            RefreshAttackTeam(json.Get("teamInfo"));
        }
        CompareBattleVal(json);
        if (isGuild)
        {
            CompareBattleCombatVal(json);
        }
    }

    /// <summary>
    /// Returns true in the three loading/startup scenes, where no tip is shown; otherwise it
    /// destroys the previous tip first so only one stays on screen.
    /// </summary>
    bool IsCannotTip()
    {
        HTScene scene = HTSceneManager.GetInstance().GetCurrentScene();
        if (scene.GetName() == "TestLoading" || scene.GetName() == "StartupScene" || scene.GetName() == "TestLoadScene")
        {
            return true;
        }
        if (tipObj != null)
        {
            Object.Destroy(tipObj);
        }
        return false;
    }

    void CompareBattleVal(JsonValue json)
    {
        if (mBattleVal <= 0)
        {
            mBattleVal = GetTeamBattleVal(json);
            return;
        }
        if (json.Get("nbc").IsNull())
        {
            return;
        }
        // Example: with 1000 stored and nbc 1200, it shows a tip from 1000 to 1200, stores 1200
        // and broadcasts; the value updates even when the tip is suppressed.
        int newBattle = json.Get("nbc").GetInt();
        if (newBattle != mBattleVal)
        {
            if (!IsCannotTip())
            {
                tipObj = BasicWidgetFactory.GetInstance().CreateBattleValTip(mBattleVal, newBattle);
            }
            mBattleVal = newBattle;
            EventNotificationCenter.GetInstance().Broadcast("battleValChange");
        }
    }

    void CompareBattleCombatVal(JsonValue json)
    {
        if (mBattleVal <= 0)
        {
            mBattleVal = GetTeamBattleVal(json);
            return;
        }
        if (json.Get("battleCombat").IsNull())
        {
            return;
        }
        int newBattle = json.Get("battleCombat").GetInt();
        if (newBattle != mBattleVal)
        {
            if (!IsCannotTip())
            {
                tipObj = BasicWidgetFactory.GetInstance().CreateBattleValTip(mBattleVal, newBattle);
            }
            mBattleVal = newBattle;
            EventNotificationCenter.GetInstance().Broadcast("battleValChange");
        }
    }

    public void ClearBattleVal()
    {
        mBattleVal = 0;
    }

    void RefreshAttackTeam(JsonValue teamData)
    {
        int teamIndex = teamData.Get("defauleAttackTeam").GetInt();
        JsonValue attackTeam = teamData.Get("attackTeams").Get(teamIndex);
        if (null == attackTeam || attackTeam.IsNull())
        {
            return;
        }
        // Zeroing first means a team shorter than six leaves its unused slots at 0 rather than ids
        // from the previous team.
        System.Array.Clear(mCurAttackTeam, 0, mCurAttackTeam.Length);
        for (int i = 0; i < attackTeam.GetLength(); ++i)
        {
            mCurAttackTeam[i] = attackTeam.Get(i).GetInt();
        }
    }

    public int GetTeamBattleVal(JsonValue json)
    {
        if (!json.Get("teamInfo").IsNull() && !json.Get("teamInfo").Get("attackTeamCombat").IsNull())
        {
            return json.Get("teamInfo").Get("attackTeamCombat").GetInt();
        }
        return 0;
    }

    /// <summary>
    /// Returns the internal array, so callers see later refreshes, and any writes they make change
    /// this object.
    /// </summary>
    public int[] GetCurAttackTeam()
    {
        return mCurAttackTeam;
    }

    public int GetCurBattleVal()
    {
        return mBattleVal;
    }
}
