/*
 * Runs one turn-based fight between an attack side and a defend side, each with a team and an
 * optional artifact built from JSON. Agents registered through PutAgent go into an id lookup, an
 * ordered list and per-side skill maps, and every sweep over the fighters walks that ordered list.
 * DoLogic starts the battle, then repeats an AI step and DoUpdate until IsFinish reports the end.
 * Each DoUpdate either replays a skill action recorded for the current turn in the action player
 * or lets the next slot of the alternating attack queue act. It then settles deaths, flushes the
 * queued events, checks whether a side is wiped out and advances the turn. InitLogs must run
 * before updates or skill recording, because those read the action player.
 */
using System;
using System.Collections.Generic;


public class TBLogicBattle
{
    //服务器生成战斗记录是否完成
    private bool isFinish_;
    //是否进入技能展示阶段
    private bool isEffectCasting_;
    //战斗累计的轮数
    private int turns_;
    //生命周期轮数
    private int curLifeTurns_;
    //实际攻击的次数
    private int realTurns_;
    //技能CD
    private int curCD_;
    
    //该战斗双方的速度
    private double attackSpeed_;
    /// <summary>
    /// Average speeds of each side; 0 means not yet computed. GetQueueAgentsSpeed fills them and
    /// OnBattleEnd resets them.
    /// </summary>
    private double defendSpeed_;
    /// <summary>
    /// 0 while undecided, 1 when the attack side is wiped out or the turn limit is passed, 2 when
    /// the defend side is wiped out, 3 when both are; GetBattleResult reports 0 as 3.
    /// </summary>
    private int battleRet_;

    protected TBBattleContext context_;
    //行动回放器
    private TBActionPlayer actionPlayer_;
    //战斗参数
    private BattleParam battleParam_;
    // 事件接受器
    private ITBEventReceiver eventReceiver_;
    //AI接受器
    private TBAIHandler aiHandler_;
    //我方和敌方队伍
    private TBLogicTeam attackTeam_;
    private TBLogicTeam defendTeam_;

    private TBLogicArtifactAgent attackArtifact_;
    private TBLogicArtifactAgent defendArtifact_;

    //所有的Halo
    protected TBAllHaloManager allHaloManager_ = new TBAllHaloManager();
    //所有agent
    private Dictionary<int, TBLogicAgent> agents_ = new Dictionary<int, TBLogicAgent>();
    /// <summary>
    /// Keyed by skillId * 100 + agent id, so skill 12 of agent 3 is stored under 1203.
    /// </summary>
    private Dictionary<int, TBLogicSkill> attackSkillMap_ = new Dictionary<int, TBLogicSkill>();
    private Dictionary<int, TBLogicSkill> defendSkillMap_ = new Dictionary<int, TBLogicSkill>();
    //所有agent队列
    private List<TBLogicAgent> mSortAgents = new List<TBLogicAgent>();
    //发送事件队列
    private Queue<TBSkillEvent> mEventQueue = new Queue<TBSkillEvent>();
    //后发送事件队列
    private Queue<TBSkillEvent> mLastEventQueue = new Queue<TBSkillEvent>();

    /// <summary>
    /// Holds the current round's acting order, with null entries for empty positions.
    /// </summary>
    private Queue<TBLogicAgent> mAgentQueue = new Queue<TBLogicAgent>();

    /// <summary>
    /// Holds both artifacts for the current round, including null entries when a side has none.
    /// </summary>
    private Queue<TBLogicArtifactAgent> mArtifactQueue = new Queue<TBLogicArtifactAgent>();

    protected JsonValue killAgents = JsonValue.Array();

    //构造上下文
    public TBLogicBattle()
    {
        context_ = TBBattleContext.GetInstance();
    }

    public void  SetResetMAgentQueue()
    {
        // Clears only the agent queue; artifacts already queued still act before the next refill.
        mAgentQueue.Clear();
    }
    //初始化战斗角色
    public void DoInitLogicBattle(JsonValue inAtttackJson, JsonValue inDefendJson)
    {
        // Teams are built before artifacts because the artifact constructor reads the team
        // position lists from this battle.
        InitTeamWithTeamData(inAtttackJson, true);
        InitTeamWithTeamData(inDefendJson, false);
        // A null artifact entry leaves that side without an artifact.
        InitArtifactWithData(inAtttackJson.Get("artifact"), true);
        InitArtifactWithData(inDefendJson.Get("artifact"), false);

        // 战斗轮数的计数器
        turns_ = 0;
        curLifeTurns_ = 0;

        TBBattleContext.GetInstance().SetBattleCurTurn(0);
    }
    //下一场战斗时，用一方的新数据和另一方沿用的队伍初始化
    public void DoInitLogicBattle(JsonValue inTeamJson, TBLogicTeam copyTeam, 
                TBLogicArtifactAgent copyArtifact, bool isAttack)
    {
        // Builds the side named by isAttack from fresh JSON and puts the carried-over team and
        // artifact on the other side, after rebinding them to this battle.
        InitTeamWithTeamData(inTeamJson, isAttack);
        InitArtifactWithData(inTeamJson.Get("artifact"), isAttack);
        copyTeam.GotoNextBattle(this);
        // The carried-over artifact may be null, while copyTeam is used without a check.
        if (copyArtifact != null)
        {
            copyArtifact.GotoNextBattle(this);
        }

        if (isAttack)
        {
            defendTeam_ = copyTeam;
            defendArtifact_ = copyArtifact;
        }
        else
        {
            attackTeam_ = copyTeam;
            attackArtifact_ = copyArtifact;
        }
        curLifeTurns_ = 0;
        turns_ = 0;
        TBBattleContext.GetInstance().SetBattleCurTurn(0);
    }
    //初始化战斗记录
    public void InitLogs(JsonValue logJson)
    {
        // Must run before DoUpdate, RecordSkill or CanCastSkill, which all read actionPlayer_.
        actionPlayer_ = new TBActionPlayer(logJson);
    }
    //获得死亡的ID数组
    public JsonValue GetKillAgents()
    {
        return killAgents;
    }
    //添加死亡ID
    public void AddKillAgent(int charactorId)
    {
        killAgents.Add(charactorId);
    }
    private void InitTeamWithTeamData(JsonValue inTeamJson, bool isAttack)
    {
        // The base index passed to the team is 0 for the attack side and 100 for the defend side.
        int agentIndex = (isAttack? 0: 100);

        if (isAttack)
        {
            attackTeam_ = new TBLogicTeam(this, agentIndex, inTeamJson);
        }
        else
        {
            defendTeam_ = new TBLogicTeam(this, agentIndex, inTeamJson);
        }
    }

    private void InitArtifactWithData(JsonValue artifactJson, bool isAttack)
    {
        // Artifacts use fixed ids, 880000 for attack and 880001 for defend, which DoAttack_New
        // reports as castId.
        int agentIndex = (isAttack? 880000: 880001);
        if(!artifactJson.IsNull())
        {
            if (isAttack)
            {
                //初始化战斗中的 artifactAgent
                attackArtifact_ = new TBLogicArtifactAgent(this, agentIndex, artifactJson, isAttack);
            }
            else
            {
                defendArtifact_ = new TBLogicArtifactAgent(this, agentIndex, artifactJson , isAttack);
            }
        }
    }

    //初始化事件
    public void SetEventReceiver(ITBEventReceiver eventReceiver)
    {
        eventReceiver_ = eventReceiver;
    }

    //战斗参数
    public void SetBattleParam(BattleParam battleParam)
    {
        battleParam_ = battleParam;
    }

    public void AddStrategy(TBAIHandler strategy)
    {
        aiHandler_ = strategy;
    }


    public void RemoveStrategy()
    {
        aiHandler_ = null;
    }

    //技能展示效果
    public void AssignEffectCasting(int skillPlayerTurn)
    {
        // Only sets the flag; once it is set, CanReseveSkill also depends on curCD_.
        isEffectCasting_ = true;
    }

    //更新,主要的循环
    public void DoUpdate()
    {
        // Stays -1 when no agent or artifact ends up acting this update.
        int castId = -1;
        // An action exists when RecordSkill or RecordSkillForAnger stored one at this turn number;
        // it is replayed by resetting the caster's anger, casting the skill and marking the action
        // as done. An unregistered castId makes GetAgent throw.
        TBSkillAction action = actionPlayer_.GetAction(turns_);

        if (action != null)
        {
            //表明发动特殊技能
            castId = action.GetCastId();
            //技能Id 
            int skillId = action.GetSkillId();
            TBLogicAgent agent = GetAgent(castId);
            agent.ResetAnger();
            agent.DoCastSkill(skillId);
            action.AssignCast();
        }
        else
        {
            //普通攻击
            DoAttack_New(ref castId);
        }

        // Deaths are settled with type 0 before the queued events are flushed and the win check
        // runs.
        HandlerSettleDie(0, castId);
        HandlerEvent();
        
        //战斗相应的出结果
        TakeResult();
        // turns_ advances once per update, whether a skill was replayed or a queue slot acted;
        // curLifeTurns_ advances only when the queues are refilled.
        IncTurn();
    }

    /// <summary>
    /// Dequeues until it gets a real agent or artifact. Null slots are consumed silently, so one
    /// call may skip several empty positions. realTurns_ counts every agent slot taken, null ones
    /// included.
    /// </summary>
    public void DoAttack_New(ref int castId)
    {
        TBLogicAgent attackAgent = null;
        TBLogicArtifactAgent attackArtifactAgent = null;

        //两队交替选人攻击。
        do
        {
            // Refills only when both queues are empty, so the artifacts act after all twelve agent
            // slots of the round.
            if(mAgentQueue.Count == 0 && mArtifactQueue.Count == 0)
            {
                GetAttackQueueAgents(); 
            }
            //这个是人物进行
            if(mAgentQueue.Count == 0)
            {
                if (mArtifactQueue.Count == 0)
                {
                    return;
                }
                //这个是文物进行
                attackArtifactAgent = mArtifactQueue.Dequeue();

            }
            else
            {
                attackAgent = mAgentQueue.Dequeue();
                //进行攻击的人数自增
                realTurns_ += 1;
            }


        }
        while (attackAgent == null && attackArtifactAgent == null); //直到这次得到了队列中的Agent

        // Settles deaths with type 1 before the chosen agent acts.
        HandlerSettleDie(1, castId);

        // Blind, stunned or dead agents lose their slot without acting, but buffs are still
        // settled and cleaned below.
        if (attackAgent != null && !attackAgent.IsBlind() && !attackAgent.IsStun() && attackAgent != null && !attackAgent.IsDead())
        {
            // The first FORCE_HURT buff ends this action, whether it is invalid or not, so no
            // attack happens and the buff settle and clean steps below are skipped for this
            // update.
            foreach (TBLogicBuff buff in attackAgent.GetBuffList())
            {
                if (buff.GetBuffCategory() != BuffCategory.FORCE_HURT)
                {
                    continue;
                }
                bool isNotEnough = buff.IsInvalid();

                if(isNotEnough)
                {
                    //释放技能
                    TBLogicSkill hpSkill = attackAgent.normalSkill_;
                    // Only when that buff reports invalid and the normal skill is an embodiment
                    // skill: the skill is cast, and a clone of the agent is revived at full HP.
                    if(hpSkill.GetSkillInfo().GetSkillType() == SkillType.embodiment)
                    {
                        //发动变身技能
                       hpSkill.DoCast();
                       //克隆变身技能后的Agent 
                       TBLogicAgent embodimentAgent = attackAgent.GClone();
                       embodimentAgent.OnRevive();
                       embodimentAgent.GetInfo().SetHp(embodimentAgent.GetInfo().GetMaxHp());
                    }   
                }
                return; //有一个这样的buff 就不往下进行了。
            }
            // castId is set only once the agent has passed every check above.
            castId = attackAgent.GetId();
            //发动前置技能
            TriggerPreAttackSkill(attackAgent);
            //每次伤害处理都需要处理死亡
            HandlerSettleDie(2, castId);

            if(!attackAgent.IsDead())
            {
                //发动普通技能
                TBSkillEvent attackEvent = attackAgent.DoAttack();
                // The ids that died from this attack are passed on so post-attack reactions skip
                // targets the hit just killed.
                List<int> allDeadIds = HandlerSettleDie(0, castId);

                //发动后置技能
                attackEvent = TriggerPostAttackSkill(attackEvent, allDeadIds);
                HandlerSettleDie(0, castId);
            }

            //移除被攻击加怒的标志
            attackAgent.ResetIsUnableAddAnger();
        }

        if (attackArtifactAgent != null)
        {
            // The artifact reports its fixed artifact id as castId.
            castId = attackArtifactAgent.GetArtifactId();
            TBSkillEvent attackArtifactEvent = attackArtifactAgent.DoAttack();
            List<int> allDeadIds = HandlerSettleDie(0, castId);
        }

        // Buff settle and clean run after every action that reaches this point, for agents and
        // artifacts alike.
        TriggerSettleBuff();
        TriggerCleanBuff();
     }

    //获取攻击队列，运行轮数
    protected void GetAttackQueueAgents()
    {
        //攻击队列的角色
        Dictionary<int, TBLogicAgent> tempAttackDic = new Dictionary<int, TBLogicAgent>();
        //防御队列的角色
        Dictionary<int, TBLogicAgent> tempdefendDic = new Dictionary<int, TBLogicAgent>();
        // Splits mSortAgents into a position-to-agent map for each side, dead agents included;
        // DoAttack_New's IsDead check skips them later. Two agents on one side with the same
        // position would make Dictionary.Add throw.
        foreach (TBLogicAgent agent in mSortAgents )
        {
            if (agent.IsAttack())
            {
                tempAttackDic.Add(agent.GetPosIndex(), agent);
            }
            else
            {
                tempdefendDic.Add(agent.GetPosIndex(), agent);
            }
        }
        //速度快的一方先攻击
        bool attackFirst = false;
        // Ties go to the attack side, so both speeds left at 0 also let the attack side start.
        if(attackSpeed_ >= defendSpeed_ )
        {
            attackFirst = true;
        }
        
        //轮换攻击
        for (int index = 0; index <= 5; index++ )
        {
            if(attackFirst)
            {
                if(tempAttackDic.ContainsKey(index))
                {
                    mAgentQueue.Enqueue(tempAttackDic[index]);
                }else{
                    mAgentQueue.Enqueue(null);
                }
                if(tempdefendDic.ContainsKey(index))
                {
                    mAgentQueue.Enqueue(tempdefendDic[index]);
                }else{
                    mAgentQueue.Enqueue(null);
                }
            }
            else
            {
                if(tempdefendDic.ContainsKey(index))
                {
                    mAgentQueue.Enqueue(tempdefendDic[index]);
                }else{
                    mAgentQueue.Enqueue(null);
                }
                if(tempAttackDic.ContainsKey(index))
                {
                    mAgentQueue.Enqueue(tempAttackDic[index]);
                }else{
                    mAgentQueue.Enqueue(null);
                }
                
            }
        }
        //文物的攻击
        mArtifactQueue.Enqueue(attackArtifact_);
        mArtifactQueue.Enqueue(defendArtifact_);
        
        //攻击轮数加加
        curLifeTurns_ += 1;
        TBBattleContext.GetInstance().SetBattleCurTurn(curLifeTurns_);
    }

    //计算双方的平均速度
    public void GetQueueAgentsSpeed()
    {
        List<TBLogicAgent> tempAttackList = new List<TBLogicAgent>();
        //防御队列的角色
        List<TBLogicAgent> tempdefendList = new List<TBLogicAgent>();

        foreach (TBLogicAgent agent in mSortAgents)
        {
            if (agent.IsAttack())
            {
                tempAttackList.Add(agent);
            }
            else
            {
                tempdefendList.Add(agent);
            }
        }

        if (attackSpeed_ == 0)
        {
            foreach(TBLogicAgent agent in tempAttackList)
            {
                attackSpeed_ += agent.GetInfo().GetSpeed();
            }
            attackSpeed_ = attackSpeed_/tempAttackList.Count;
        }
        if (defendSpeed_ == 0)
        {
            foreach(TBLogicAgent agent in tempdefendList)
            {
                defendSpeed_ += agent.GetInfo().GetSpeed();
            }
            defendSpeed_ = defendSpeed_/tempdefendList.Count;
        }
    }

    public double GetAttackSpeed()
    {
        return attackSpeed_;
    }
    
    public double GetDefendSpeed()
    {
        return defendSpeed_;
    }
    //处理Buff
    protected void TriggerSettleBuff()
    {
        foreach (TBLogicAgent agent in mSortAgents)
        {
            agent.OnSettleBuff();
        }
    }

    protected void TriggerPreAttackSkill(TBLogicAgent attackAgent)
    {
        // Skips the pre-attack hook for a missing or dead attacker.
        if (attackAgent != null && !attackAgent.IsDead())
        {
            attackAgent.OnPreAttack();
        }
    }

    /// <summary>
    /// Runs the attacker's post-attack hook if it is still alive, then tells each target it was
    /// hit. For AOE events every sub-event is visited, and the caster itself is skipped. Targets
    /// already dead, or listed in allDeadIds, get no OnUnderAttack. Unknown target ids make
    /// GetAgent throw. The event is returned unchanged.
    /// </summary>
    protected TBSkillEvent TriggerPostAttackSkill(TBSkillEvent skillEvent, List<int> allDeadIds)
    {
        if (skillEvent != null)
        {
            int castId = skillEvent.GetCastId();
            TBLogicAgent attackAgent = GetAgent(castId);
            if (!attackAgent.IsDead() )
            {
                attackAgent.OnPostAttack(skillEvent);
            }
            
            if ( skillEvent.IsAoe() )
            {
                List<TBSkillEvent> allEvent = skillEvent.GetTargetDatas();
                for ( int i = 0; i < allEvent.Count; i++)
                {
                    TBSkillEvent event_ = allEvent[i];
                    int  targetId = event_.GetTarget();
                    //jump self agent
                    if (targetId  == castId )
                    {
                        continue;
                    }
                    TBLogicAgent targetAgent = GetAgent(targetId);
                    if ( !targetAgent.IsDead() && !allDeadIds.Contains(targetId)) //When the skill AOE , add all aoe dead
                    {
                        targetAgent.OnUnderAttack(event_);
                    }
                }
            }
            else
            {
                int  targetId = skillEvent.GetTarget();
                if (targetId != castId)  
                {
                    TBLogicAgent targetAgent = GetAgent(targetId);
                    if (!targetAgent.IsDead()
                       && !allDeadIds.Contains(targetId))
                    {
                        targetAgent.OnUnderAttack(skillEvent);
                    }
                }
            }
        }
        return skillEvent;
    }

    //角色死亡后通知所有角色
    protected void TriggerDeadAgentSkill(TBLogicAgent agent, int castId)
    {
        bool isAttack = agent.IsAttack();
        foreach (TBLogicAgent target in mSortAgents)
        {
            target.OnAgentDead(isAttack, castId);
        }
    }

    //清理Buff
    protected void TriggerCleanBuff()
    {
        foreach (TBLogicAgent agent in mSortAgents)
        {
            if (agent.IsDead())
            {
                continue;
            }
            // Dead agents keep their buffs; only living ones are cleaned.
            agent.OnCleanBuff();
        }
    }

    /// <summary>
    /// Calls OnDie on every agent in mSortAgents that is dead at this moment, and returns their
    /// ids. dieType records where in the action the check happens (0, 1 or 2). A dead agent still
    /// in the list gets OnDie again on each later call.
    /// </summary>
    protected List<int> HandlerSettleDie(int dieType, int castId)
    {
        // clean all agents who is die
        List<int> die_id = new List<int>();
        // Walks backwards so an agent that drops out of mSortAgents during OnDie does not shift
        // entries still to be visited.
        for (int index =  mSortAgents.Count - 1; index >=0 ; index--)
        {
            //删除数组可以逆序着删除。
            TBLogicAgent agent = mSortAgents[index];
            if (!agent.IsDead())
            {
                continue;
            }
            die_id.Add(agent.GetId());
            agent.OnDie(dieType, castId);
        }
        return die_id;
    }
    /// <summary>
    /// A positive result means other has the higher value; SelectAgent then switches to other.
    /// </summary>
    protected int CompareAttackPrority(object agent, object other)
    {
        return ((TBLogicAgent)other).GetAttackPrority() - ((TBLogicAgent)agent).GetAttackPrority();
    }

    protected int CompareAttackSpeed(object agent, object other)
    {
        return ((TBLogicAgent)other).GetCurrentSpeed() - ((TBLogicAgent)agent).GetCurrentSpeed();
    }

    /// <summary>
    /// Returns 1 when agent is on the attack side and other on the defend side, 0 for the same
    /// side, and -1 otherwise, so SelectAgent always keeps the defend-side agent.
    /// </summary>
    protected int CompareAttackOrDefend(object agent, object other)
    {
        int result = -1;
        if (((TBLogicAgent)agent).IsAttack() && !((TBLogicAgent)other).IsAttack())
        {
            result = 1;
        }
        else if (((TBLogicAgent)agent).IsAttack() == ((TBLogicAgent)other).IsAttack())
        {
            result = 0;
        }
        return result;
    }
    //这样可以应付多种情况了。
    protected TBLogicAgent SelectAgent(TBLogicAgent agent, TBLogicAgent other, TBDDelegate.Condition condition)
    {
        // result > 0 bumps agent's priority and returns other; result < 0 bumps other's and keeps
        // agent. Example: priorities 2 and 5 give 3, so other wins and agent is raised. A tie
        // returns null so the caller can try the next rule.
        int result = condition(agent, other);
        if (result > 0)
        {
            agent.AddAttackPrority();
            agent = other;
        }
        else if (result == 0)
        {
            return null;
        }
        else
        {
            other.AddAttackPrority();
        }
        return agent;
    }

    /// <summary>
    /// Keeps a running winner over readyAgents, breaking ties by priority, then current speed, then
    /// side. Only agents equal on all three draw a random value, and a value above 500 switches to
    /// the newer agent. Each loser has its priority raised. An empty list returns null.
    /// </summary>
    protected TBLogicAgent ChooseAttackAgent(List<TBLogicAgent> readyAgents)
    {
        TBLogicAgent nextAttackAgent = null;
        TBLogicAgent tempCompareAgent = null;
        if (readyAgents.Count > 0)
        {
            TestPrint(readyAgents);

            foreach (TBLogicAgent agent in readyAgents)
            {
                if (nextAttackAgent == null)
                {
                    nextAttackAgent = agent;
                    continue;
                }
                tempCompareAgent = SelectAgent(nextAttackAgent, agent, 
                    new TBDDelegate.Condition(CompareAttackPrority));
                if (tempCompareAgent == null)
                {
                    tempCompareAgent = SelectAgent(nextAttackAgent, agent, 
                        new TBDDelegate.Condition(CompareAttackSpeed));
                    if (tempCompareAgent == null)
                    {
                        tempCompareAgent = SelectAgent(nextAttackAgent, agent, 
                        new TBDDelegate.Condition(CompareAttackOrDefend));
                        if (tempCompareAgent == null)
                        {
                            //随机因素
                            int rand = BattleParam.GetInt( actionPlayer_.GetRandValue() * 1.0 * 1000);
                            // rand * 2 > 1000 means rand > 500, roughly an even chance for either
                            // agent.
                            if ( rand * 2 > 1000)
                                {
                                    nextAttackAgent.AddAttackPrority();
                                    nextAttackAgent = agent;
                                }
                                else
                                {
                                    agent.AddAttackPrority();
                                }
                            continue;
                        }
                    }
                }
                nextAttackAgent = tempCompareAgent;
            }
        }
        return nextAttackAgent;
    }

    //可用的agent 
    protected List<TBLogicAgent> GetAttackReadyAgents()
    {
        List<TBLogicAgent> availableAgents = new List<TBLogicAgent>();
        // Keeps only non-null, living agents whose IsAvailable check passes.
        foreach (TBLogicAgent agent in mSortAgents)
        {
            if (agent == null)
            {
                continue;
            }
            if (agent.IsDead())
            {
                continue;
            }
            //选择可攻击的角色
            if (agent.IsAvailable())
            {
                availableAgents.Add(agent);
            }
        }
        return availableAgents;
    }

    //得到战斗参数
    public BattleParam GetBattleParam()
    {
        return battleParam_;
    }
    //根据ID得到Agent类型
    public TBLogicAgent GetAgent(int playerId)
    {
        // Dictionary indexer: an unregistered id throws KeyNotFoundException.
        return agents_[playerId];
    }

    public TBActionPlayer GetActionPlayer()
    {
        return actionPlayer_;
    }

    //初始化并放置Agent
    public void PutAgent(int playerId, TBLogicAgent agent)
    {
        agents_[playerId] = agent;
        mSortAgents.Add(agent);
        TBLogicSkill logicMainSkill_ = agent.GetMainSkill();
        Dictionary<int, TBLogicSkill> skillMapRef = defendSkillMap_;
        if ( agent.IsAttack() )  
        {
            skillMapRef = attackSkillMap_;
        }
        if ( logicMainSkill_ != null )
        {
            int index = logicMainSkill_.GetSkillId() * 100 + playerId;
            skillMapRef[index] = logicMainSkill_;
        }
        //如果当前的Agent 是Hero
        if ( agent.IsHero() ) 
        {
            // The hero-only skills are read through a cast to TBLogicHeroAgent, so IsHero must
            // only be true for that type.
            TBLogicSkill logicSuitSkill_ = ((TBLogicHeroAgent)((object)agent)).GetSuitSkill();
            if ( logicSuitSkill_ != null )
            {
                int index = logicSuitSkill_.GetSkillId() * 100 + playerId;
                skillMapRef[index] = logicSuitSkill_;
            }

            TBLogicSkill logicOtherMainSkill_ = ((TBLogicHeroAgent)((object)agent)).GetOtherMainSkill();
            if ( logicOtherMainSkill_ != null )
            {
                int index = logicOtherMainSkill_.GetSkillId() * 100 + playerId;
                skillMapRef[index] = logicOtherMainSkill_;
            }
        }
    }

    //移除这个角色
    public void RemoveAgent(TBLogicAgent agent)
    {
        int playerId = agent.GetId();
        if (agents_.ContainsKey (playerId))
        {
            mSortAgents.Remove(agent);
            agents_.Remove(playerId);
            TBLogicSkill logicMainSkill_ = agent.GetMainSkill();
            Dictionary<int, TBLogicSkill> skillMapRef = defendSkillMap_;
            if ( agent.IsAttack() )
            {
                skillMapRef = attackSkillMap_;
            }
            if ( logicMainSkill_ != null )
            {
                int index = logicMainSkill_.GetSkillId() * 100 + playerId;
                skillMapRef.Remove(index);
            }
            if ( agent.IsHero() ) 
            {
                TBLogicSkill logicSuitSkill_ = ((TBLogicHeroAgent)((object)agent)).GetSuitSkill();
                if ( logicSuitSkill_ != null )
                {
                    int index = logicSuitSkill_.GetSkillId() * 100 + playerId;
                    skillMapRef.Remove(index);
                }
                TBLogicSkill logicOtherMainSkill_ = ((TBLogicHeroAgent)((object)agent)).GetOtherMainSkill();
                if ( logicOtherMainSkill_ != null )
                {
                    int index = logicOtherMainSkill_.GetSkillId() * 100 + playerId;
                    skillMapRef.Remove(index);
                }
            }
        }
    }

    public void SendEvent(TBSkillEvent skillEvent, bool delay = true, bool lastSend = false)
    {
        // Immediate sends bypass the queues and need eventReceiver_ to be set.
        if (!delay)
        {
            eventReceiver_.DoReceive(skillEvent);
            return;
        }
        if (lastSend)
        {
            mLastEventQueue.Enqueue(skillEvent);
        }
        else
        {
            mEventQueue.Enqueue(skillEvent);
        }
    }

    /// <summary>
    /// Sends normal events first, then last-send events, and skips those marked as cancelled. With
    /// no receiver it returns without draining, so events wait until one is set.
    /// </summary>
    public void HandlerEvent()
    {
        if (eventReceiver_ == null)
        {
            return;
        }
        TBSkillEvent skillEvent = null;

        while (mEventQueue.Count > 0)
        {
            skillEvent = mEventQueue.Dequeue();
            //被标记为取消发送的事件不发送
            if (!skillEvent.IsCancelSend())
            {
                eventReceiver_.DoReceive(skillEvent);
            }
        }
        
        //后发送的Event
        while (mLastEventQueue.Count > 0)
        {
            skillEvent = mLastEventQueue.Dequeue();
            if (!skillEvent.IsCancelSend())
            {
                eventReceiver_.DoReceive(skillEvent);
            }
        }
    }

    //记录当前回合释放的技能
    public void RecordSkill(TBLogicAgent agent, int skillId)
    {
        //当前回合是否已有技能动作
        if ( !CanCastSkill() )
        {
            BJDebug.Log("record skill put skill action error");
            return;
        }
        TBSkillAction action = new TBSkillAction(agent.GetId(), turns_, skillId);
        actionPlayer_.PutAction(action);
    }
    /// <summary>
    /// Records without the one-per-turn check.
    /// </summary>
    public void RecordSkillForAnger(TBLogicAgent agent, int skillId)
    {
        TBSkillAction action = new TBSkillAction(agent.GetId(), turns_, skillId);
        actionPlayer_.PutAction(action);
    }

    public TBAllHaloManager GetHaloManager()
    {
        return allHaloManager_;
    }

    //能得到防御队伍的人
    public List<TBLogicAgent> GetDefendMembers()
    {
        // Returns a copy, so callers may change the list without touching the team.
        List<TBLogicAgent> members = new List<TBLogicAgent>();
        members.AddRange(defendTeam_.GetMembers());
        return members;
    }

    //得到进攻队伍的人
    public List<TBLogicAgent> GetAttackMembers()
    {
        List<TBLogicAgent> members = new List<TBLogicAgent>();
        members.AddRange(attackTeam_.GetMembers());
        return members;
    }

    public TBLogicTeam GetTeam(bool isAttack)
    {
        if ( isAttack )
        {
            return attackTeam_;
        }
        return defendTeam_;
    }

    public TBLogicArtifactAgent GetArtifact(bool isAttack)
    {
        if ( isAttack )
        {
            return attackArtifact_;
        }
        return defendArtifact_;
    }

    //得到轮数记录
    public int GetTurn()
    {
        return turns_;
    }
    

    public int GetRealTurn()
    {
        return realTurns_;
    }
    
    //对轮数做加一
    public void IncTurn()
    {
        turns_ += 1;
    }
    
    public void IncTurn(bool normalPlayerTurns)
    {
        turns_ += 1;
        if (!normalPlayerTurns)
        {
            AddAPPerTurn();
        }
    }

    //得到逻辑战斗是否完成
    public bool IsFinish()
    {
        // Passing the turn limit ends the battle with result 1 without setting isFinish_. Example:
        // with a maximum of 30, the loop stops after the DoUpdate whose refill starts round 31.
        if (!isFinish_ && context_.GetBattleMaxTurn() < curLifeTurns_)
        {
            //超过最大轮数
            battleRet_ = 1;
            return true;
        }
        return isFinish_;
    }

    //告知战斗完成
    public void SetFinishCurrentBattle(int battleResult)
    {
        isFinish_ = true;
        battleRet_ = battleResult;
    }

    public bool IsEffectCasting()
    {
        return isEffectCasting_;
    }

    public bool CanReseveSkill()
    {
        // While effects are casting, a skill can be reserved only if curCD_ is more than 2 turns
        // ahead, e.g. curCD_ 10 and turns_ 7 gives 3, which allows it.
        return !isEffectCasting_ || (curCD_ - turns_ > 2);
    }

    //是否可以释放技能
    public bool CanCastSkill()
    {
        // Casting is allowed only while no action is recorded for the current turn.
        return !actionPlayer_.IsAction(turns_);
    }

    //获得战斗结果
    public int GetBattleResult()
    {
        // An undecided result is reported as 3.
        if (battleRet_ == 0)
        {
            return 3;
        }
        return battleRet_;
    }

    //获取进攻队伍
    public TBLogicTeam GetAttackTeam()
    {
        return attackTeam_;
    }

    public TBLogicTeam GetDefendTeam()
    {
        return defendTeam_;
    }

    public int GetAttackDeadNum()
    {
        int deadNum = 0;
        foreach (TBLogicAgent agent in attackTeam_.GetMembers())
        {
            if (agent.IsDead())
            {
                deadNum++;
            }
        }
        return deadNum;
    }

    public void AddAPPerTurn()
    {
        foreach (TBLogicAgent agent in mSortAgents)
        {
            if (agent == null) continue;
            if (agent.IsDead()) continue;
        }
    }
    
    public void AddAPPerTurn_2()
    {
        foreach (TBLogicAgent agent in mSortAgents)
        {
            if (agent == null)
                continue;
            if (agent.IsDead())
                continue;
            agent.AddAPPerTurn_2();
        }
    }

    //处理agent 开始战斗--角色和文物都放在了这里进行处理
    public void OnBattleBegin()
    {
        // Dead agents are skipped, so they trigger no start effects.
        foreach (TBLogicAgent agent in mSortAgents)
        {
            if (agent.IsDead())
            {
                continue;
            }
            agent.OnStartBattle();
            agent.OnAriseInBattleField();
        }
        // Artifacts run their start skills after all agents, and the events are flushed before the
        // first turn.
        if (attackArtifact_ != null)
        {
            attackArtifact_.OnStartBattle();
        }
        if (defendArtifact_ != null)
        {
            defendArtifact_.OnStartBattle();
        }
        HandlerEvent();
    }

    //处理agent 战斗结束
    public void OnBattleEnd()
    {
        foreach (TBLogicAgent agent in mSortAgents)
        {
            if (agent != null)
            {
                agent.OnBattleEnd();
            }
        }
        HandlerEvent();
        // Zeroing the speeds makes GetQueueAgentsSpeed compute them again for the next battle.
        attackSpeed_ = 0;
        defendSpeed_ = 0;
    }

    //处理agent 死亡
    public void OnAgentDead(TBLogicAgent agent, int castId)
    {
        TriggerDeadAgentSkill(agent, castId);
    }

    //得到所有的agent
    public System.Collections.Generic.ICollection<TBLogicAgent> GetAgents()
    {
        return mSortAgents;
    }

    //每回合判断输赢
    private void TakeResult()
    {
        int result;
        // Bit 2 marks the defend side wiped out and bit 1 the attack side, so both gives 3. Any
        // non-zero result finishes the battle. battleRet_ is overwritten on every update, 0
        // included.
        result = (TestLose(defendTeam_)? 2: 0);
        result |= (TestLose(attackTeam_)? 1: 0);
        if(result == 3 || result == 2 || result == 1)
        {
            isFinish_ = true;
        }
        battleRet_ = result; 
    }

    //测试一个队伍中的人是不是都死了
    private bool TestLose(TBLogicTeam team)
    {
        // Null members are ignored; a team with no living member, or no members at all, counts as
        // lost.
        foreach (TBLogicAgent agent in team.GetMembers())
        {
            if (agent == null)
            {
                continue;
            }
            if (!agent.IsDead())
            {
                return false;
            }
        }
        return true;
    }

    //每次处理逻辑
    public void DoLogic()
    {
        // Clears isFinish_ so a reused battle can run again.
        isFinish_ = false;
        OnBattleBegin();
        while (!IsFinish()) //一直循环战斗，战斗结束后跳出循环
        {
            DoAIUpdate();
            DoUpdate();
        }
        OnBattleEnd();
    }

    //战斗AI更新
    public void DoAIUpdate()
    {
        if (aiHandler_ != null)
        {
            aiHandler_.Execute();
        }
    }

    private void TestPrint(List<TBLogicAgent> agents)
    {
        string message = "can attack agents: --" + "\n";
        foreach (TBLogicAgent logicAgent in agents)
        {
            message = message + logicAgent.ToString();
        }
    }

    public TBLogicSkill GetMainSkill(int skillIndex)
    {
        // Looks only in the attack side's map; -1 returns null and an unknown key throws.
        if ( skillIndex == -1 ) return null;
        return attackSkillMap_[skillIndex];
    }
    //返回队伍当前hp或最大hp
    public int GetHPInfo(bool isAttack, bool isCurrent = true)
    {
        if (isCurrent)
        {
            return isAttack ? attackTeam_.GetCurHp() : defendTeam_.GetCurHp();
        }
        else
        {
            return isAttack ? attackTeam_.GetHPMax() : defendTeam_.GetHPMax();
        }
    }

    //给事件数据附加释放者、技能名和目标的信息
    public void AddSkillInfo(TBSkillEvent skillEvent)
    {
        if (skillEvent != null)
        {
            int castId = skillEvent.GetCastId();
            if (!agents_.ContainsKey(castId))
            {
                return;
            }
            TBLogicAgent castAgent = agents_[castId];
            JsonValue json = skillEvent.GetData();
            JsonValue info = JsonValue.Object();
            json.Add("info", info);
            info.Add("cast", castAgent.GetAgentName());
            int eventId = skillEvent.GetEventId();
            TBLogicSkill skill = castAgent.GetSkillById(eventId);
            if (skill != null)
            {
                info.Add("name", skill.GetSkillInfo().GetName());
            }
            if (!skillEvent.IsAoe())
            {
                int targetId = skillEvent.GetTarget();
                TBLogicAgent targetAgent;
                if (agents_.ContainsKey(targetId))
                {
                    targetAgent = agents_[targetId];
                    info.Add("target", targetAgent.GetAgentName());
                }
                else
                {
                    BJDebug.Log("error " + targetId);
                }
            }
        }
    }
}
