/*
 * Models an artifact that fights for one side, built from JSON and bound to a battle. The
 * constructor reads the side's occupied positions from the battle's team, so that side's team must
 * already exist. It counts how many of its start-cast skills aim at an occupied teammate slot and
 * stores that as the star count. Only the normal skill is built up front. Start skills and rolled
 * attack skills are created as fresh objects each time OnStartBattle or DoAttack needs them.
 * GotoNextBattle moves the same artifact into a later battle.
 */
using System;
using System.Collections.Generic;


public class TBLogicArtifactAgent : TBLogicAgent
{
    public ArtifactAgentInfo artifactInfo_;
    /// <summary>
    /// Reads GetAttackTeam or GetDefendTeam from battle, so the matching team must be set before
    /// this runs, or the call fails on a null team.
    /// </summary>
    public TBLogicArtifactAgent(TBLogicBattle battle, int id, JsonValue json, bool isAttack = true)
    {
        //initialize the client artifact agent info
        IsArtifact = true;
        realAgent_ = this;
        battle_ = battle;
        id_ = id;
        isAttack_ = isAttack;

        artifactInfo_ = new ArtifactAgentInfo(json);

        info_ = new AgentInfo();
        info_.InitArtifact(artifactInfo_);

        // Counts one star for each start skill whose teammateN target has a member at position
        // N-1. Example: start skills target teammate1 and teammate3, and the team holds positions
        // {0, 1}: only teammate1 matches, so starCount is 1. Other target types add nothing.
        int starCount = 0;
        List<int> starPosList;
        if (isAttack)
        {
            starPosList = battle.GetAttackTeam().GetPosList();
        }
        else
        {
            starPosList = battle.GetDefendTeam().GetPosList();
        }
        foreach (KeyValuePair<int, SkillInfo> keyValuePair in artifactInfo_.GetSkillMap())
        {
            if (keyValuePair.Value.GetCastWay() == SkillCastWay.start)
            {
                // The target type is stored as an integer under findTargetType in the skill's buff
                // data and is cast to the enum here.
                FindTargetType target = (FindTargetType)(keyValuePair.Value.GetBuffData().Get("findTargetType").GetInt());
                if (target == FindTargetType.teammate1)
                {
                    //只要存在一个英雄即可
                    if (starPosList.Contains(0))
                    {
                        starCount += 1;
                    }
                }
                else if (target == FindTargetType.teammate2)
                {
                    if (starPosList.Contains(1))
                    {
                        starCount += 1;
                    }
                }
                else if (target == FindTargetType.teammate3)
                {
                    if (starPosList.Contains(2))
                    {
                        starCount += 1;
                    }
                }
                else if (target == FindTargetType.teammate4)
                {
                    if (starPosList.Contains(3))
                    {
                        starCount += 1;
                    }
                }
                else if (target == FindTargetType.teammate5)
                {
                    if (starPosList.Contains(4))
                    {
                        starCount += 1;
                    }
                }
                else if (target == FindTargetType.teammate6)
                {
                    if (starPosList.Contains(5))
                    {
                        starCount += 1;
                    }
                }
            }
        }
        artifactInfo_.SetStarCount(starCount);
        // Only the normal skill is created here; the map's other skills are instantiated later by
        // ChooseAttackSkill and GetArtifactStartSkill.
        InitLogicSkill(artifactInfo_.GetNormalSkill(), artifactInfo_.GetSkillMap(), this);
    }

    public int GetArtifactId()
    {
        return id_;
    }
    public ArtifactAgentInfo GetArtifactInfo()
    {
        return artifactInfo_;
    }

    public TBSkillEvent DoAttack()
    {
        TBLogicSkill attackSkill = ChooseAttackSkill();
        TBSkillEvent skillEvent = attackSkill.DoCast();
        // When a rolled attack-way skill fired, its event is flagged with
        // SetCanTriggerPAck(false); events from the normal skill keep their default.
        if (attackSkill.GetSkillInfo().GetCastWay() == SkillCastWay.attack && skillEvent != null)
        {
            skillEvent.SetCanTriggerPAck(false);
        }
        return skillEvent;
    }
    //每一次攻击的时候使用技能的概率是不同的，所以需要做出一定的选择
    private TBLogicSkill ChooseAttackSkill()
    {
        // Starts from the normal skill, then walks the attack-way skills in dictionary order,
        // drawing a fresh random value for each and scaling it to 0..1000. Example: a draw of 0.25
        // gives 250, which passes a cast rate of 300, so that skill is built and the loop stops.
        // The number of draws consumed from the action player depends on how many skills are tried
        // before one passes.
        TBLogicSkill attackSkill = realAgent_.normalSkill_;
        // Reads the skill map through realAgent_, which the constructor points at this same
        // object.
        Dictionary<int, SkillInfo> skillMap = (((object)realAgent_) as TBLogicArtifactAgent).artifactInfo_.GetSkillMap();
        foreach (KeyValuePair<int, SkillInfo> keyValuePair in skillMap)
        {
            if (keyValuePair.Value.GetCastWay() == SkillCastWay.attack)
            {
                int rand = BattleParam.GetInt(battle_.GetActionPlayer().GetRandValue() * 1.0 * 1000);
                if (rand <= keyValuePair.Value.GetSkillCastRate())
                {
                    attackSkill = TBLogicSkillFactory.GetInstance().CreateSkill(keyValuePair.Value, this);
                    break;
                }
            }
        }
        return attackSkill;
    }

    //开始战斗时释放武器的开场技能
    public void OnStartBattle()
    {
        // A null result means the artifact has no start skills.
        List<TBLogicSkill> startSkills = GetArtifactStartSkill();
        if (startSkills != null)
        {
            for (int i = 0; i < startSkills.Count; i++)
            {
                startSkills[i].DoCast(null);
            }
        }
    }

    //找出开始战斗时发动的技能
    public List<TBLogicSkill> GetArtifactStartSkill()
    {
        // Each call builds new skill instances through the factory, so repeated calls do not share
        // skill state.
        List<TBLogicSkill> logicSkills = new List<TBLogicSkill>();
        foreach(KeyValuePair<int , SkillInfo> pair in (((object)realAgent_) as TBLogicArtifactAgent).
                    artifactInfo_.GetSkillMap())
        {
            if( pair.Value.GetCastWay() == SkillCastWay.start )
            {
                logicSkills.Add( TBLogicSkillFactory.GetInstance().CreateSkill(pair.Value, this) );
            }
        }
        // Returns null rather than an empty list, which callers must check for.
        if (logicSkills.Count > 0)
        {
            return logicSkills;
        }
        else
        {
            return null;
        }
    }

    //根据普通攻击初始化技能
    public void InitLogicSkill(SkillInfo normalSkillInfo, Dictionary<int, SkillInfo> skillMap, TBLogicArtifactAgent handler)
    {
        normalSkill_ = TBLogicSkillFactory.GetInstance().CreateSkill(normalSkillInfo, handler);
    }
    
    //完成战斗后，更新下一场战斗的信息。
    public void GotoNextBattle(TBLogicBattle battle)
    {
        // Both the artifact's own battle reference and realAgent_'s are updated, and the normal
        // skill is reset for the new battle.
        battle_ = battle;
        realAgent_.SetBattle(battle);
        realAgent_.normalSkill_.ResetSkillWithNextBattle();
    }
}
