using System;
using System.Collections.Generic;

/// <summary>
/// 队伍类
/// </summary>
public class TBLogicTeam
{
    private bool isAttack_;
    private TBLogicBattle battle_;

    private List<TBLogicAgent> members_ = new List<TBLogicAgent>();

    // 队伍成员对照方位集合
    // [0-5]表示[1-6]
    private List<int> memberPositions = new List<int>();

    /// <summary>
    /// Agents get ids baseTeamId + member index, so two teams need base ids far enough apart that
    /// their ranges never overlap.
    /// </summary>
    public TBLogicTeam(TBLogicBattle battle, int baseTeamId, JsonValue teamJson)
    {
        battle_ = battle;

        // A base id below 100 marks the attacking side; every other base id is the defending side.
        isAttack_ = baseTeamId < 100;

        // 成员
        JsonValue jMembers = teamJson.Get("members");

        // Positions are recorded in member order, so memberPositions[i] belongs to the agent at
        // members_[i] until AddAgent changes the list.
        memberPositions = new List<int>();
        for (int i = 0; i < jMembers.GetLength(); i++)
        {
            JsonValue member = jMembers.Get(i);
            TBLogicAgent agent;
            // A missing or zero "isHero" builds a plain agent; any nonzero value builds a hero
            // agent.
            if (JsonUtility.GetInt(member, "isHero") == 0)
            {
                agent = new TBLogicAgent(battle_, baseTeamId + i, member);
            }
            else
            {
                agent = new TBLogicHeroAgent(battle_, baseTeamId + i, member);
            }

            members_.Add(agent);
            memberPositions.Add(agent.GetPosIndex());

            // The battle keeps its own id-to-agent lookup, so every member must also be registered
            // there or skills cannot find it by id.
            battle_.PutAgent(baseTeamId + i, agent);
        }
    }


    /// <summary>
    /// 推荐方位列表
    /// position list
    /// </summary>
    /// <returns>The position list.</returns>
    public List<int> GetPosList()
    {
        return memberPositions;
    }

    /// <summary>
    /// 技能替换成员
    /// add agent to team, and removed the agent,
    /// which at the same position with new one, if exist.
    /// </summary>
    /// <param name="agent">Agent.</param>
    public void AddAgent(TBLogicAgent agent)
    {
        // At most one member is replaced: the first one found at the new agent's position. With
        // none there, ag stays null and RemoveAgent does nothing.
        TBLogicAgent ag = null;
        foreach (TBLogicAgent teamAgent in members_)
        {
            if (teamAgent.GetPosIndex() == agent.GetPosIndex())
            {
                ag = teamAgent;
                break;
            }
        }

        // The old member must leave both the team list and the battle before the new one is added,
        // otherwise two agents would share one position.
        RemoveAgent(ag);

        members_.Add(agent);
        battle_.PutAgent(agent.GetId(), agent);
    }


    /// <param name="agent">Agent.</param>
    public void RemoveAgent(TBLogicAgent agent)
    {
        if (agent != null)
        {
            members_.Remove(agent);
            battle_.RemoveAgent(agent);
        }
    }


    /// <summary>
    /// 转换到下一场战斗
    /// Nexts the battle.
    /// </summary>
    /// <param name="battle">Battle.</param>
    public void GotoNextBattle(TBLogicBattle battle)
    {
        // Members keep their state objects across battles; each is reset against the new battle
        // and registered there again under the same id.
        battle_ = battle;

        foreach (TBLogicAgent ag in members_)
        {
            ag.ResetAgentWithNextBattle(battle_);
            battle_.PutAgent(ag.GetId(), ag);
        }
    }

    /// <summary>
    /// 获取所有的成员
    /// get members
    /// </summary>
    /// <returns>The members.</returns>
    public List<TBLogicAgent> GetMembers()
    {
        return members_;
    }

    /// <summary>
    /// 队列中可触发的技能
    /// </summary>
    /// <returns>The skills.</returns>
    public List<TBLogicSkill> GetCanCastSkills()
    {
        List<TBLogicSkill> skills = new List<TBLogicSkill>();
        foreach (TBLogicAgent ag in members_)
        {
            // Agents that cannot trigger skills add nothing, not even their suit skill.
            if (!ag.CanSkillTrigger())
            {
                continue;
            }

            TBLogicSkill main = ag.GetMainSkill();
            if (main != null)
            {
                if (ag.IsAvailableAnger()
                    && main.GetTriggerState() == TBSkillStatue.castRightNow)
                {
                    skills.Add(main);
                }
            }

            // hero
            if (ag.IsHero())
            {
                TBLogicHeroAgent hero = ag as TBLogicHeroAgent;
                // A hero's suit skill is offered only while the hero is not yet suited, and it
                // needs the same energy check as the main skill.
                if (hero != null && !hero.IsSuited())
                {
                    TBLogicSkill sskill = hero.GetSuitSkill();
                    if (sskill != null && ag.IsAvailableAnger()
                    && sskill.GetTriggerState() == TBSkillStatue.castRightNow)
                    {
                        skills.Add(sskill);
                    }
                }
            }
        }
        return skills;
    }

    /// <summary>
    /// 获取死亡队友数量
    /// Gets the number of the dead team mate.
    /// </summary>
    /// <returns>The dead team mate.</returns>
    public int GetDeadTeamMateCount()
    {
        int count = 0;
        foreach (TBLogicAgent ag in members_)
        {
            if (ag.IsDead())
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Gets the team mate count.
    /// </summary>
    /// <returns>The number of the team mate.</returns>
    public int GetTeamMateCount()
    {
        return members_.Count;
    }

    public List<TBLogicSkill> FilterSKillsWithPriority(List<TBLogicSkill> skills)
    {
        // Null or empty input gives null, not an empty list, so callers must check for null.
        if (skills == null || skills.Count == 0)
        {
            return null;
        }
        List<TBLogicSkill> list = new List<TBLogicSkill>();
        // The running best starts at 0, so only skills with priority 0 or higher are ever kept.
        // E.g. priorities 3, 5, 5 keep the two skills with 5.
        int maxPriority = 0;
        int skillPriority = 0;

        // These counts are computed once per call so every skill is scored against the same team
        // state.
        int deadNum = GetDeadTeamMateCount();
        int lessHpNum = GetLessHpCount();
        int hasDebuffNum = GetMountDebuffAgentCount();

        foreach (TBLogicSkill skill in skills)
        {
            skillPriority = GetSkillPriority(skill, deadNum, lessHpNum, hasDebuffNum);
            if (maxPriority < skillPriority)
            {
                list.Clear();
                maxPriority = skillPriority;
                list.Add(skill);
                continue;
            }
            if (maxPriority == skillPriority)
            {
                list.Add(skill);
            }
        }

        // maxPriority never goes below 0, so this branch never clears anything.
        if (maxPriority < 0)
        {
            list.Clear();
        }
        return list;
    }

    /// <summary>
    /// 根据速度筛选技能
    /// </summary>
    /// <returns>The sk lls with speed.</returns>
    /// <param name="skills">Skills.</param>
    public List<TBLogicSkill> FilterSKillsWithSpeed(List<TBLogicSkill> skills)
    {
        if (skills == null || skills.Count == 0)
        {
            return null;
        }
        List<TBLogicSkill> fastestSkills = new List<TBLogicSkill>();
        // Ties keep every skill at the top speed. A speed of 0 or less never beats the starting 0,
        // so such skills are only kept on an exact 0 tie.
        float maxSpeed = 0f;
        float currentSpeed = 0f;
        foreach (TBLogicSkill skill in skills)
        {
            currentSpeed = skill.GetAgent().GetCurrentSpeed();
            if (maxSpeed < currentSpeed)
            {
                fastestSkills.Clear();
                maxSpeed = currentSpeed;
                fastestSkills.Add(skill);
                continue;
            }
            if (maxSpeed == currentSpeed)
            {
                fastestSkills.Add(skill);
            }
        }
        return fastestSkills;
    }

    public int GetSkillPriority(TBLogicSkill skill, int deadNum, int lessHpNum, int hasDebuffNum)
    {
        int priority = skill.GetSkillInfo().GetSkillPriority();

        switch (skill.GetSkillInfo().GetSkillType())
        {
            case SkillType.revive: // 复活
                // Revive, cure and cleanse skills gain extra priority only when the team has dead,
                // hurt or debuffed members respectively.
                priority += GetAddSkillPriority(skill.GetSkillInfo().GetTargetNum(), deadNum);
                break;
            case SkillType.cure: // 治疗
                priority += GetAddSkillPriority(skill.GetSkillInfo().GetTargetNum(), lessHpNum);
                break;
            case SkillType.baptism: // 净化
                priority += GetAddSkillPriority(skill.GetSkillInfo().GetTargetNum(), hasDebuffNum);
                break;
            case SkillType.special:
                // Skill 90001 is scored first by hurt members, and by debuffed members only if
                // that gives no bonus.
                if (skill.GetSkillInfo().GetId() == 90001)
                {
                    // remed
                    int newPri = GetAddSkillPriority(skill.GetSkillInfo().GetTargetNum(), lessHpNum);
                    if (newPri == 0)
                    {
                        newPri = GetAddSkillPriority(skill.GetSkillInfo().GetTargetNum(), hasDebuffNum);
                    }

                    priority += newPri;
                }
                break;
        }

        return priority;
    }

    /// <summary>
    /// 取技能优先级加成
    /// </summary>
    /// <returns>The add skill priority.</returns>
    /// <param name="targetNum">Target number.</param>
    /// <param name="stateNum">需要复活: 0; 需要净化: 净化数量; 需要治疗: 治疗的数量;</param>
    protected int GetAddSkillPriority(int targetNum, int stateNum)
    {
        BattleParam param = TBBattleContext.GetInstance().GetBattleParam();
        int add = 0;
        // No matching members means no bonus. A single-target skill with exactly one matching
        // member gets the extra bonus on top; with 2 matching members it gets only the base bonus.
        if (stateNum > 0)
        {
            add = param.baseAddPriority;
            if (targetNum == 1 && stateNum == 1)
            {
                add += param.attachAddPriority;
            }
        }
        return add;
    }


    /// <summary>
    /// 返回队员中需要治疗的数量
    /// needs cure cout, for skill TBLogicSkill FilterSKillsWithPriority(List<TBLogicSkill> skills) 
    /// </summary>
    /// <returns>The less hp count.</returns>
    protected int GetLessHpCount()
    {
        int count = 0;
        foreach (TBLogicAgent ag in members_)
        {
            // Dead members are never counted as needing healing or cleansing.
            if (!ag.IsDead() && ag.IsLessCureHp())
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// 返回队员中需要净化的数量
    /// the count of debuff mounted agent, for skill TBLogicSkill FilterSKillsWithPriority(List<TBLogicSkill> skills) 
    /// </summary>
    /// <returns>The mount debuff agent count.</returns>
    protected int GetMountDebuffAgentCount()
    {
        int count = 0;
        foreach (TBLogicAgent ag in members_)
        {
            if (!ag.IsDead() && ag.HasDebuff())
            {
                count++;
            }
        }
        return count;
    }

    public bool IsAttack()
    {
        return isAttack_;
    }

    /// <summary>
    /// 队伍内每个人血量
    /// get blood of every one
    /// </summary>
    /// <returns>The team HP.</returns>
    public JsonValue GetTeamHPs()
    {
        JsonValue items = JsonValue.Array();
        foreach (TBLogicAgent ag in members_)
        {
            items.Add(ag.GetRemainHp());
        }
        return items;
    }

    /// <summary>
    /// 队伍内每个人能量值
    /// get anger of every one
    /// </summary>
    /// <returns>The team anger.</returns>
    public JsonValue GetTeamAnger()
    {
        JsonValue items = JsonValue.Array();
        foreach (TBLogicAgent ag in members_)
        {
            items.Add(ag.GetCurAnger());
        }
        return items;
    }

    /// <summary>
    /// 获取队伍内成员charId
    /// </summary>
    /// <returns>The team identifiers.</returns>
    public JsonValue GetTeamIds()
    {
        JsonValue items = JsonValue.Array();
        foreach (TBLogicAgent ag in members_)
        {
            items.Add(ag.GetInfo().GetCharactorId());
        }
        return items;
    }

    /// <summary>
    /// 每个角色的血量对比
    /// </summary>
    /// <returns>The team HPV alues.</returns>
    public int[] GetTeamHPValues()
    {
        int[] ret = new int[members_.Count];
        int col = 0;
        foreach (TBLogicAgent ag in members_)
        {
            ret[col] = ag.GetRemainHp();
            col++;
        }
        return ret;
    }

    /// <summary>
    /// 获取角色总的血量
    /// </summary>
    /// <returns>The current hp.</returns>
    public int GetCurHp()
    {
        int res = 0;
        foreach (TBLogicAgent ag in members_)
        {
            // This adds each agent's info HP, not GetRemainHp as the per-agent lists use.
            res += ag.GetInfo().GetHp();
        }

        return res;
    }

    /// <summary>
    /// 获取角色总的血量上限
    /// </summary>
    /// <returns>The H pM ax.</returns>
    public int GetHPMax()
    {
        int res = 0;
        foreach (TBLogicAgent ag in members_)
        {
            res += ag.GetInfo().GetMaxHp();
        }

        return res;
    }
}
