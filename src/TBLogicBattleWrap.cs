/*
 * Runs a sequence of single battles as one fight, since each TBLogicBattle covers only one battle.
 * Team data, battle parameters and per-battle logs come from the shared TBBattleContext instance.
 * The first battle is built on construction. After each battle the caller passes the result code
 * to HasNextBattle and InitNextBattle, which load the next attacking team, the next defending
 * team, or both. The side that stays carries its team and artifact over from the finished battle,
 * and curBattleCount_ picks the log entry each new battle receives.
 */
using UnityEngine;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// 战斗 逻辑包装器，现在一个TBLogicBattle只打一场，所以需要以此来作为战斗过程的整体逻辑包装
/// </summary>
public class TBLogicBattleWrap
{
    private TBBattleContext context_;
    /// <summary>
    /// Number of battles created so far. It is also the index that GetActions reads from
    /// battleLogs_, so a battle built while the count is n gets entry n.
    /// </summary>
    private int curBattleCount_;
    /// <summary>
    /// Index of the attacking team now fighting. It advances when the defending side carries over,
    /// and on code 3.
    /// </summary>
    private int curAttackIndex_;
    /// <summary>
    /// Index of the defending team now fighting. It advances when the attacking side carries over,
    /// and on code 3.
    /// </summary>
    private int curDefendIndex_;
    private bool isFinish_;
    /// <summary>
    /// Per-battle action logs: GetActionsData at construction, GetBattleLogs after ResetVideo.
    /// Reset keeps whichever set was loaded last.
    /// </summary>
    private JsonValue battleLogs_;
    private TBLogicBattle battle_;

    public TBLogicBattleWrap()
    {
        DoInit();
    }

    /// <summary>
    /// Rewinds to the first pair of teams. The count is zeroed before InitFirstBattle, so the
    /// rebuilt first battle reads log entry 0 and the count ends at 1.
    /// </summary>
    public void Reset()
    {
        curBattleCount_ = 0;
        curAttackIndex_ = 0;
        curDefendIndex_ = 0;
        context_.UpdateBattleMaxTimeByIndex(0);
        InitFirstBattle();
    }

    /// <summary>
    /// Same rewind as Reset, but it also turns auto off and switches the log source before the
    /// first battle is rebuilt, so that battle reads from the new logs.
    /// </summary>
    public void ResetVideo()
    {
        curBattleCount_ = 0;
        curAttackIndex_ = 0;
        curDefendIndex_ = 0;
        context_.UpdateBattleMaxTimeByIndex(0);
        context_.SetIsAuto(false);
        battleLogs_ = context_.GetBattleLogs();
        InitFirstBattle();
    }

    public int GetCurBattleCount()
    {
        return curBattleCount_;
    }

    /// <summary>
    /// The context must be fetched first, because battleLogs_ and InitFirstBattle both read from
    /// it.
    /// </summary>
    private void DoInit()
    {
        context_ = TBBattleContext.GetInstance();
        battleLogs_ = context_.GetActionsData();
        InitFirstBattle();
    }

    /// <summary>
    /// 获取当前战斗场
    /// </summary>
    public TBLogicBattle GetCurrentBattle()
    {
        return battle_;
    }

    /// <summary>
    /// 判断是否还有一场
    /// </summary>
    public bool HasNextBattle(int resultType)
    {
        bool result = false;

        // Code 3 needs a new team on both sides, code 2 a new defender, and any other value a new
        // attacker.
        if (resultType == 3)
        {
            result = HasNextBattleByTied();
        }
        else if (resultType == 2)
        {
            result = HasNextBattleByAttackWin();
        }
        else
        {
            result = HasNextBattleByAttackLose();
        }

        return result;
    }

    public bool InitNextBattle(int resultType)
    {
        bool result = false;
        // Same dispatch as HasNextBattle. The count grows only when a battle was actually built,
        // and by then GetActions has already read the old count.
        if (resultType == 3)
        {
            result = InitNextBattleByTied();
        }
        else if (resultType == 2)
        {
            result = InitNextBattle(true);
        }
        else
        {
            result = InitNextBattle(false);
        }

        if (result)
        {
            curBattleCount_++;
        }

        return result;
    }

    /// <summary>
    /// 一场战斗结束
    /// </summary>
    public void OnOneBattleEnd()
    {
        // Passes the finished battle's action player to the context, then updates the max time for
        // the current count. After the first battle that count is 1, while Reset uses 0.
        context_.AddActionPlayer(battle_.GetActionPlayer());
        context_.UpdateBattleMaxTimeByIndex(curBattleCount_);
    }

    /// <summary>
    /// 判断是否有和打败当前防守方的攻击方
    /// </summary>
    /// <returns></returns>
    protected bool InitNextBattle(bool isAttack)
    {
        // With isAttack true, the attacking team and its artifact stay and the next defending team
        // is loaded. With false, the defending team stays and the next attacking team is loaded.
        // The new team's data is fetched with the side flag negated, and DoInitLogicBattle
        // receives the same negated flag along with the carried team and artifact.
        bool result = false;
        // 创建下一场战斗的 攻击方 和 防守方 两场，和下一场需要传下去使用的神器
        TBLogicTeam team = null;
        TBLogicArtifactAgent artifact = null;
        int index = 0;
        if (isAttack)
        {
            // Pre-increment: the team data is looked up by the index after the advance,
            // matching the index + 1 that HasNextBattle checks.
            index = ++curDefendIndex_;
            team = battle_.GetAttackTeam();
            artifact = battle_.GetArtifact(isAttack);
        }
        else
        {
            index = ++curAttackIndex_;
            team = battle_.GetDefendTeam();
            artifact = battle_.GetArtifact(isAttack);
        }

        JsonValue data = context_.GetTeamData(index, !isAttack);
        // With no data for the advanced index, battle_ stays the finished battle and false is
        // returned.
        if (data != null)
        {
            TBLogicBattle battle = new TBLogicBattle();
            battle.SetBattleParam(context_.GetBattleParam());
            battle.DoInitLogicBattle(data, team, artifact, !isAttack);
            battle.InitLogs(GetActions());
            battle_ = battle;
            result = true;
        }

        return result;
    }

    /// <summary>
    /// 平局情况下的下一场
    /// </summary>
    /// <returns></returns>
    private bool InitNextBattleByTied()
    {
        bool result = false;
        curDefendIndex_++;
        curAttackIndex_++;
        JsonValue attackTeam = context_.GetAttackTeamData(curAttackIndex_);
        JsonValue defendTeam = context_.GetDefendTeamData(curDefendIndex_);

        // Missing teams are packed as bits: 1 for the attacker, 2 for the defender. For example,
        // attacker present and defender absent gives 2. Only 0, meaning both are present, builds a
        // battle.
        int missingTeams = attackTeam == null ? 1 : 0;
        missingTeams += defendTeam == null ? 2 : 0;
        switch (missingTeams)
        {
            case 0:
                battle_ = new TBLogicBattle();
                battle_.SetBattleParam(context_.GetBattleParam());
                battle_.DoInitLogicBattle(attackTeam, defendTeam);
                battle_.InitLogs(GetActions());
                result = true;
                break;
        }
        return result;
    }

    /// <summary>
    /// 判断是否能获取被进攻先下一场
    /// </summary>
    /// <returns></returns>
    private bool HasNextBattleByAttackWin()
    {
        // Looks one index past the current defender without advancing it.
        return context_.GetDefendTeamData(curDefendIndex_ + 1) == null ? false : true;
    }

    /// <summary>
    /// 判断是否能获攻击方下一场
    /// </summary>
    /// <returns></returns>
    private bool HasNextBattleByAttackLose()
    {
        return context_.GetAttackTeamData(curAttackIndex_ + 1) == null ? false : true;
    }

    public int IsWin()
    {
        // Maps battle result code 2 to 1 and every other code to 0.
        return battle_.GetBattleResult() == 2 ? 1 : 0;
    }

    public int GetDeadNum()
    {
        return battle_.GetAttackDeadNum();
    }

    /// <summary>
    /// 判断是否能解决平局的下一场
    /// </summary>
    /// <returns></returns>
    private bool HasNextBattleByTied()
    {
        return HasNextBattleByAttackLose() && HasNextBattleByAttackWin();
    }

    /// <summary>
    /// 创建第一场战斗
    /// </summary>
    private void InitFirstBattle()
    {
        // Both sides start at team index 0.
        battle_ = new TBLogicBattle();
        battle_.SetBattleParam(context_.GetBattleParam());
        battle_.DoInitLogicBattle(context_.GetAttackTeamData(0), context_.GetDefendTeamData(0));
        battle_.InitLogs(GetActions());
        curBattleCount_++;
    }

    /// <summary>
    /// 获取战斗数据
    /// </summary>
    /// <returns></returns>
    private JsonValue GetActions()
    {
        JsonValue value = null;
        // Falls back to a JsonNull when there are no logs, too few entries or a null entry, so
        // InitLogs always gets a value. For example, with two entries and a count of 2 the result
        // is JsonNull.
        if (battleLogs_ != null && battleLogs_.GetLength() > curBattleCount_)
        {
            value = battleLogs_.Get(curBattleCount_);
        }

        if (value == null)
        {
            value = new JsonNull();
        }

        return value;
    }
}
