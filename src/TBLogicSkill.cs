/*
 * Base class for every skill bound to one agent and battle. It tracks how many casts remain and a
 * cooldown stored as the battle turn when the skill can next be cast. The no-argument DoCast runs
 * an active skill and starts its cooldown. DoCast with an event runs a triggered skill without
 * touching the cooldown. Both spend one cast and call the subclass's DoCastImpl, and MountBuff
 * rolls against the skill's buff rate before asking the buff factory for a buff.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public abstract class TBLogicSkill
{
    protected SkillInfo skillInfo_;
    protected TBLogicAgent agent_;
    protected TBLogicBattle battle_;
    /// <summary>
    /// Absolute turn number from which the skill may be cast again, not a count of remaining turns.
    /// </summary>
    protected int curSkillCD_;
    /// <summary>
    /// Remaining casts. It starts at the info's maximum and is restored for each new battle.
    /// </summary>
    protected int castNum_;
    protected int skillPlayerTurn_;
    /// <summary>
    /// Not assigned in this class. DoCast adds it to the current turn to set curSkillCD_.
    /// </summary>
    protected int skillCD;//技能CD
    protected bool isLastEvent;
    protected abstract TBSkillEvent DoCastImpl();

    public TBLogicSkill(TBLogicAgent agent, SkillInfo skillInfo)
    {
        skillInfo_ = skillInfo;
        agent_ = agent;
        battle_ = agent_.GetBattle();
        curSkillCD_ = 0;
        castNum_ = skillInfo_.GetCastMaxNum();
    }

    /// <summary>
    /// 根据下一场的战斗信息重置一次战斗的信息
    /// </summary>
    public void ResetSkillWithNextBattle()
    {
        // The agent must already point at the new battle, because battle_ is read from it again.
        battle_ = agent_.GetBattle();
        castNum_ = skillInfo_.GetCastMaxNum();
    }

    public void SetIsLastEvent(bool flag)
    {
        isLastEvent = flag;
    }

    /// <summary>
    /// 是否能释放
    /// </summary>
    /// <returns>The available.</returns>
    public virtual bool IsAvailable()
    {
        // A cast at turn 3 with a skillCD of 2 sets curSkillCD_ to 5, so the skill is available
        // from turn 5 on.
        return battle_.GetTurn() >= curSkillCD_;
    }

    /// <summary>
    /// 剩余CD
    /// </summary>
    /// <returns></returns>
    public int  GetRemainSkillCD()
    {
        // Clamped at 0: with curSkillCD_ 5, turn 4 gives 1 and turn 6 gives 0.
        int result = curSkillCD_ - battle_.GetTurn();
        return result <= 0 ? 0 : result;
    }

    public int GetTotalCD()
    {
        return skillCD;
    }

    /// <summary>
    /// 设置回合数
    /// </summary>
    public void SetSkillPlayerTurn(int skillPlayerTurn)
    {
        skillPlayerTurn_ = skillPlayerTurn;
    }

    /// <summary>
    /// 获取回合数
    /// </summary>
    /// <returns></returns>
    public int  GetSkillPlayerTurn()
    {
        return skillPlayerTurn_;
    }

    /// <summary>
    /// 是否能触发技能
    /// </summary>
    /// <returns></returns>
    public virtual bool CanTriggerSkill(TBSkillEvent skillEvent = null)
    {
        // The base check looks only at remaining casts; the event argument is unused here.
        if (castNum_ > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 获取技能状态
    /// </summary>
    /// <returns></returns>
    public virtual TBSkillStatue GetTriggerState()
    {
        return TBSkillStatue.castRightNow;
    }

    /// <summary>
    /// 执行技能
    /// </summary>
    /// <returns><c>true</c>, if cast was done, <c>false</c> otherwise.</returns>
    public virtual TBSkillEvent DoCastImpl(TBSkillEvent skillEvent)
    {
        return skillEvent;
    }

    public virtual TBSkillEvent DoCast(TBSkillEvent skillEvent)
    {
        // Triggered path: no cooldown is set and no skill name is put on the returned event.
        castNum_--;
        skillEvent = DoCastImpl(skillEvent);
        battle_.AssignEffectCasting(1);
        BJDebug.Log("<color=green>被动技能</color>\n" +
        "技能释放者: " + agent_.GetAgentName() + "\n" +
        "技能名称: " + skillInfo_.GetName() + "\n" +
        "技能ID: " + skillInfo_.GetId() + "\n" +
        "技能释放者ID: " + agent_.GetId() + "\n" +
        "技能类型" + skillInfo_.GetSkillType() + "\n"
        );

        return skillEvent;
    }

    public virtual TBSkillEvent DoCast()
    {
        castNum_--;
        TBSkillEvent result = DoCastImpl();
        // The cooldown counts from the turn of this cast, set after DoCastImpl has run.
        curSkillCD_ = battle_.GetTurn() + skillCD;
        battle_.AssignEffectCasting(1);
        BJDebug.Log(
        "<size=22><color=olive>技能释放者: " + agent_.GetAgentName() + "</color></size>\n" +
        "技能名称: " + skillInfo_.GetName() + "\n" +
        "技能ID: " + skillInfo_.GetId() + "\n" +
        "技能释放者ID: " + agent_.GetId() + "\n" +
        "当前CD回合数: " + skillInfo_.GetSkillCD() + "---- " + skillCD + "\n" +
        "当前战斗回合数: " + battle_.GetTurn() + "\n" +
        "技能下次可以释放回合数: " + curSkillCD_ + "\n" +
        "技能类型" + skillInfo_.GetSkillType() + "\n"
        );

        if (result != null)
        {
            result.SetSkillName(skillInfo_.GetName());
        }

        return result;
    }

    /// <summary>
    /// 获取触发的战斗回合数
    /// </summary>
    /// <returns></returns>
    public virtual int GetDoCast()
    {
        return skillPlayerTurn_;
    }

    protected virtual List<TBLogicAgent> FindTargets()
    {
        return null;
    }

    protected virtual List<TBLogicAgent> FindTargets(TBSkillEvent skillEvent)
    {
        return null;
    }

    /// <summary>
    /// 挂载Buff
    /// </summary>
    /// <param name="target">目标角色</param>
    protected virtual void MountBuff(TBLogicAgent target)
    {
        // No buff is mounted when the roll fails or the factory has no class for the buff type.
        if (IsMountBuff() == false)
        {
            return;
        }

        TBLogicBuff buff = TBLogicBuffFactory.GetInstance().CreateBuff(this);
        if (buff == null)
        {
            return;
        }
        
        target.MountBuff(buff);
    }

    /// <summary>
    /// 根据释放者的星级做一次随机，判断是否挂Buff
    /// </summary>
    /// <returns></returns>
    protected bool IsMountBuff()
    {
        int buffRate = skillInfo_.GetMountBuffRate();
        // The random value is scaled to per-thousand and compared with the rate. For example, rate
        // 300 with a draw of 0.25 gives 250, which mounts the buff.
        int randValue = BattleParam.GetInt(battle_.GetActionPlayer().GetRandValue() * 1.0 * 1000);
        if (randValue < buffRate)
        {
            return true;
        }

        return false;
    }

    public int GetSkillId()
    {
        return skillInfo_.GetId();
    }

    public SkillInfo GetSkillInfo()
    {
        return skillInfo_;
    }

    public TBLogicAgent GetAgent()
    {
        return agent_;
    }
    
    public TBLogicBattle GetBattle()
    {
        return battle_;
    }

    public void SetBattle(TBLogicBattle battle)
    {
        battle_ = battle;
    }
}
