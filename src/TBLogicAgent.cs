/*
 * Runs one combatant's side of a turn-based battle: skills, anger, attack points, buffs, halos,
 * damage, healing, death and revival. Most state (info, skills, buff lists, halo list and caches)
 * is read through realAgent_, which is the agent itself unless SetRealAgent points it elsewhere;
 * isDead_, anger, AP and the side flag stay on the instance that is called. Skills are built once
 * by InitLogicSkill into a normal attack, an optional main skill and lists keyed by cast way, and
 * the battle's hooks (OnStartBattle, OnPreAttack, DoAttack, OnPostAttack, OnUnderAttack, OnDie and
 * others) cast the matching passive lists. Damage flows OnSettleHurt → HandlerBuff → OnDirectHurt
 * → DirectHurt → DirectAddHp, and every hp change also adds anger.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TBLogicAgent
{
	/// <summary>
	/// Positions 0, 1 and 2 count as front row because the constructor tests posIndex_ &lt;= this
	/// value; 3 and above are back row.
	/// </summary>
	protected const int endFrontIndex_ = 2;                   //如果队员index低于2，则为前排

	protected AgentInfo info_;					             //武将信息

	protected bool isAttack_ = false;                        //是否是攻击方
	protected bool isDead_ = false;                          //是否已死亡
    /// <summary>
    /// Set on realAgent_ the first time OnDie runs its kill step, so a kill is recorded at most
    /// once per real agent.
    /// </summary>
    protected bool hasDeaded = false;                       //是否已死亡(对于召唤、假身并不会死亡清空)
    /// <summary>
    /// Set by OnDirectHurt when a hit leaves this agent dead and the caster holds an UNREVIVE buff;
    /// CanRevive returns false while it is set.
    /// </summary>
    protected bool mUnReive = false;                        //是否可以复活
    /// <summary>
    /// Limits attack-side anger gain to once until ResetIsUnableAddAnger clears it; OnPreAttack,
    /// DoAttack and OnPostAttack all test and set it.
    /// </summary>
    protected bool isUnableAddAnger = false;

	protected int id_;							             //人物id
	protected int posIndex_;					             //位置索引 0, 1, 2(front) 3, 4, 5(back)

	/// <summary>
	/// Counts up through AddAttackPrority and is cleared by ResetAP and ResetAttackPrority.
	/// </summary>
	protected int currentAttackPrority_ = 0;                 //攻击优先级数
	/// <summary>
	/// Taken from the battle's parameters; IsAvailable compares curAttackAP_ against it.
	/// </summary>
	protected double maxAttackAP_ = 0d;				         //计算速度的最大值（也是开始值） 

	/// <summary>
	/// Grows by 1 per AddAPPerTurn_2 call until it reaches maxAttackAP_, and returns to 0 on
	/// ResetAP.
	/// </summary>
	protected double curAttackAP_ = 0d;				         //得计算方式再讨论

	protected float curAnger_ = 500f;			             //当前怒气
	protected float maxAnget_ = 2000f;				         //最大怒气
	/// <summary>
	/// Replaced by the main skill's power need in InitLogicSkill; IsAvailableAnger compares
	/// curAnger_ against it.
	/// </summary>
	protected float recordAnger_ = 1000f;			         //是否触发技能马上释义需要的怒气
	
	protected float attackBasicAnger_ = 100f;		         //攻击方敌人基础怒气
	protected float attackAngerCoeffic_ = 0.1f;	             //攻击方怒气系数

	protected float gethitBasicAnger_ = 100f;		         //受击方基础怒气
	protected float gethitAngerCoeffic_ = 0.1f;	             //受击方怒气系数

	protected float cureBasicAnger_ = 100f;		             //攻击方治疗队友基础怒气
	protected float cureAngerCoeffic_ = 0.1f;	             //攻击方增加怒气系数

	protected float curedBasicAnger_ = 100f;                 //受击方基础怒气
	protected float curedAngerCoeffic_ = 0.1f;               //受击方怒气系数

	/// <summary>
	/// Points at this agent by default; every realAgent_.x access reads another agent's state once
	/// SetRealAgent redirects it.
	/// </summary>
	protected TBLogicAgent realAgent_ = null;                //实际agent
        public TBLogicSkill normalSkill_ = null;                 //普通攻击
        public TBLogicSkill mainSkill_ = null;                   //主动技能

    /// <summary>
    /// Only stored by SClone and returned by GClone; nothing else in this class reads it.
    /// </summary>
    protected TBLogicAgent normalAgent_ = null;              //第一场战斗agent

    protected TBLogicBattle battle_ = null;                  //继续执行某场战斗

	/// <summary>
	/// Passive and attack skills grouped by cast way; the main skill is stored here under its own
	/// cast way too, but talent skills are not.
	/// </summary>
	protected Dictionary<SkillCastWay, List<TBLogicSkill>> castWaySkillMap_ = new Dictionary<SkillCastWay, List<TBLogicSkill>>(new FastEnumIntEqualityComparer<SkillCastWay>()); //施法方式和技能映射

	protected List<TBLogicBuff> buffList_ = new List<TBLogicBuff>();             //buff 链表
	/// <summary>
	/// Holds only debuffs that were scrapable when mounted, each of which is also in buffList_.
	/// </summary>
	protected List<TBLogicBuff> debuffList_ = new List<TBLogicBuff>();           //debuff 链表

	protected List<TBHalo> haloList_ = null;                                     //光环链表

	/// <summary>
	/// Set back to true by ResetAgentWithNextBattle, so battle_.OnAgentDead is told of a death at
	/// most once per battle.
	/// </summary>
	protected bool firstDead = true;                         //是否第一次死亡
    protected bool hasDeadSkill = false;                     //是否有死亡技能

	/// <summary>
	/// One cache slot per attribute enum value 1 to 11; GetHaloAttributeOffset recomputes a slot's
	/// value only when the halo rate for it changes.
	/// </summary>
	protected int[] mHaloOffsetRate = new int[11];           //上一次光环属性offset百分比
	protected int[] mHaloOffsetValue = new int[11];		     //上一次光环属性offset值
    /// <summary>
    /// Slot 0 holds the normal attack, then each non-talent skill in map order; more than six such
    /// skills would overflow the seven slots with an IndexOutOfRangeException.
    /// </summary>
    protected int[] mSkillIds = { -1, -1, -1, -1, -1, -1, -1 };         //包括passive
    protected int mSkillIndex = 0;                                      //数量

    /// <summary>
    /// When true, IsDead always returns false, attack and hurt-rate getters use artifact data or 0,
    /// and DirectHurt treats this agent's hits as battle type 1.
    /// </summary>
    public bool IsArtifact = false;

    public TBLogicAgent()
    {

    }

	/// <summary>
	/// Builds a live agent from JSON: info, AP ceiling, anger parameters, side, position and
	/// skills, in that order.
	/// </summary>
	public TBLogicAgent(TBLogicBattle battle, int id, JsonValue json) 
	{
        realAgent_ = this;

		battle_ = battle;

		id_ = id;

		info_ = new AgentInfo(json);

		// The battle must be set up first; its parameters supply the AP ceiling.
		maxAttackAP_ = battle_.GetBattleParam().maxAttackAP;
		curAttackAP_ = 0;

		// Any non-empty power info must hold at least ten values, read in this fixed order; an
		// empty list keeps the field defaults (for example 500 starting anger and 2000 max).
		if (info_.GetPowerInfo().Count > 0) 
		{
			attackBasicAnger_ = info_.GetPowerInfo()[0];
			attackAngerCoeffic_ = info_.GetPowerInfo()[1];
			gethitBasicAnger_ = info_.GetPowerInfo()[2];
			gethitAngerCoeffic_ = info_.GetPowerInfo()[3];
			cureBasicAnger_ = info_.GetPowerInfo()[4];
			cureAngerCoeffic_ = info_.GetPowerInfo()[5];
			curedBasicAnger_ = info_.GetPowerInfo()[6];
			curedAngerCoeffic_ = info_.GetPowerInfo()[7];
			curAnger_ = info_.GetPowerInfo()[8];
			maxAnget_ = info_.GetPowerInfo()[9];
		}
		
		// The id range decides the side: id 7 is attacker, id 107 is defender.
		isAttack_ = id < 100 ? true : false;

		posIndex_ = json.Get("pos").GetInt();
				
		isFront_ = posIndex_ <= endFrontIndex_;
				
		// Skills are created with this agent as handler, so passives resolve against its own
		// lists.
		InitLogicSkill(info_.GetNormalSkill(), info_.GetSkillMap());
	}

	protected bool isFront_ = true;                           //是否为前排
    /// <summary>
    /// Copies only identity, side, position and AP ceiling; info_ stays null and realAgent_ points
    /// at the clone, so GetInfo returns null until SetInfo or SetRealAgent is called, and buff
    /// lists start empty.
    /// </summary>
    public TBLogicAgent Clone()
    {
        TBLogicAgent clone = new TBLogicAgent();
        clone.realAgent_ = clone;
        clone.battle_ = this.battle_;
        clone.id_ = this.id_;
        clone.maxAttackAP_ = this.maxAttackAP_;
        clone.posIndex_ = this.posIndex_;
        clone.isFront_ = this.isFront_;
        clone.isAttack_ = this.isAttack_;
        return clone;
    }

    public void SClone(TBLogicAgent agent__)
    {
        normalAgent_ = agent__;
    }

    public TBLogicAgent GClone()
    {
        return normalAgent_;
    }

	/**
	 * 初始化 技能信息，普通攻击，主动技能，其他技能
	 */ 
	public void InitLogicSkill(SkillInfo normalSkillInfo, Dictionary<int, SkillInfo> skillMap, TBLogicAgent handler)
	{
        // Clearing the index and map lets this method rebuild the skill set; entries in mSkillIds
        // past the new count are not cleared.
        mSkillIndex = 0;
        castWaySkillMap_.Clear();
		normalSkill_ = TBLogicSkillFactory.GetInstance().CreateSkill(normalSkillInfo, handler);
        mSkillIds[mSkillIndex] = normalSkill_.GetSkillId();
        mSkillIndex++;

		if (skillMap == null) 
		{
			return;
		}
				
		foreach (SkillInfo skillInfo in skillMap.Values) 
		{
			TBLogicSkill logicSkill = TBLogicSkillFactory.GetInstance().CreateSkill(skillInfo, handler);
			// Talent skills are cast once here and kept nowhere, so GetSkillById and the reset
			// pass never see them.
			if (skillInfo.GetSkillType() == SkillType.talent) //天赋技能
			{
				logicSkill.DoCast();
				continue;
			}

			// A main skill also sets the anger needed to fire it; if several are marked main, the
			// last one in map order wins.
			if (logicSkill.GetSkillInfo().IsMain())           //主动技能
			{
				mainSkill_ = logicSkill;
                recordAnger_ = mainSkill_.GetSkillInfo().GetPowerNeed();
			}
					
			List<TBLogicSkill> castWaySkillList = null;       //被动技能

			// Skills with the same cast way share one list in map order; that order is the order
			// in which hooks cast them and ChooseAttackSkill rolls them.
			if (!castWaySkillMap_.ContainsKey(skillInfo.GetCastWay())) 
			{
				castWaySkillList = new List<TBLogicSkill>();
				castWaySkillMap_[skillInfo.GetCastWay()] = castWaySkillList;
			} 
			else
			{
				castWaySkillList = castWaySkillMap_[skillInfo.GetCastWay()];
				if (castWaySkillList == null) 
				{
					castWaySkillList = new List<TBLogicSkill>();
				}
			}

			castWaySkillList.Add(logicSkill);

            mSkillIds[mSkillIndex] = skillInfo.GetId();
            mSkillIndex++;
		}

        // Computed once from the map; without a skill map the early return leaves mainSkill_ and
        // hasDeadSkill unchanged.
        hasDeadSkill = castWaySkillMap_.ContainsKey(SkillCastWay.dead);
	}

    protected void InitLogicSkill(SkillInfo normalSkillInfo, Dictionary<int, SkillInfo> skillMap)
    {
        InitLogicSkill(normalSkillInfo, skillMap, this);
    }

	/**
	 * 重设上场 战斗 初始化当前agent及附属属性
	 */ 
    public virtual void ResetAgentWithNextBattle(TBLogicBattle battle)
	{
        ResetAgentWithNextBattle(realAgent_, battle);
	}


    public int[] GetSkillIds()
    {
        return mSkillIds;
    }
    
    /// <summary>
    /// Readies inAgent for another battle while keeping its buffs; normalSkill_ must already exist.
    /// </summary>
    protected void ResetAgentWithNextBattle(TBLogicAgent inAgent, TBLogicBattle inBattle)
    {
        // Re-arming this flag lets OnDie notify the new battle of the first death.
        inAgent.firstDead = true;
        
        inAgent.SetBattle(inBattle);

		inAgent.ResetAP();

        inAgent.normalSkill_.ResetSkillWithNextBattle();

		if (inAgent.mainSkill_ != null) 
		{
			inAgent.mainSkill_.ResetSkillWithNextBattle();
		}

		foreach (List<TBLogicSkill> skillList in inAgent.castWaySkillMap_.Values) 
		{
			foreach (TBLogicSkill skill in skillList) 
			{
				skill.ResetSkillWithNextBattle();
			}
		}

		// Halos are dropped without unmount events; AddHalo rebuilds the list when they are cast
		// again.
		RemoveAllHalo(inAgent, false);

        // Surviving buffs are told the new battle rather than removed.
        foreach (TBLogicBuff buff in inAgent.buffList_) 
        {
            buff.ResetBuffWithNextBattle(inBattle);
        }
    }

	/**
	 * 战斗开始时，设置光环
	 */ 
	public void OnAriseInBattleField()
	{
		TriggerHalo();
	}

	/**
	 * 战斗开始
	 */ 
	public void OnStartBattle()
	{
		// Dead agents skip the buff events but still cast their start passives below.
		if (!IsDead() && realAgent_.buffList_ != null && realAgent_.buffList_.Count > 0) 
		{
			TBLogicBuff logicBuff = null;
            foreach (TBLogicBuff buff in realAgent_.buffList_)
			{
				// Buffs with ids 90, 91 and 92 must be TBBuffCastSkillBuff instances, or the cast
				// yields null and the call throws.
				switch (buff.GetId()) 
				{
				case 90:
				case 91:
				case 92:
                    (buff as TBBuffCastSkillBuff).SendSpecialEvent();
					break;
				}
			}
		}
        // Start-way passives are cast without a CanTriggerSkill check.
        List<TBLogicSkill> list = GetPassiveSkill(SkillCastWay.start);
        if (list != null)
        {
            foreach (TBLogicSkill skill in list)
            {
                skill.DoCast();
            }
        }

	}

	/**
	 * 战斗结束
	 */ 
	public void OnBattleEnd()
	{
		// Dead agents keep their buffs here; OnCleanBuff or OnDie clears them.
		if (IsDead()) 
		{
			return;
		}

		// Only the first buff with id 90 is removed, and UnMountBuff leaves it in place if it is
		// eternal.
		TBLogicBuff trainBuff = null;
		foreach (TBLogicBuff buff in realAgent_.buffList_) 
		{
			if (buff.GetId() == 90) 
			{
				trainBuff = buff;
				break;
			}
		}

		if (trainBuff != null) 
		{
			UnMountBuff(trainBuff);
		}
	}

	/**
	 * 回合结束，结算buff
	 */ 
	public void OnSettleBuff()
	{
        foreach (TBLogicBuff buff in realAgent_.buffList_)
		{
			if (!buff.IsInvalid()) 
			{
				buff.OnSettleBuff();
			}
		}
	}

	/**
	 * 攻击前
	 */ 
	public void OnPreAttack()
	{
		List<TBLogicSkill> list = GetPassiveSkill(SkillCastWay.preAttack);
		if (list != null) 
		{
			foreach (TBLogicSkill skill in list) 
			{
				if (skill.CanTriggerSkill()) 
				{
					skill.DoCast();

                    // Each skill that fires tries to add attackBasicAnger_ truncated to an int,
                    // but the flag lets only the first gain land this turn.
                    if (!isUnableAddAnger)
                    {
                        BJDebug.Log("=============触发攻击前技能:" + GetAttackBasicAnger());
                        AddAngerTurn((int)GetAttackBasicAnger());
                        isUnableAddAnger = true;
                    }
				}
			}
		}
	}

	/**
	 * 攻击
	 */ 
	public TBSkillEvent DoAttack()
	{
		// Holding a buff with id 91 skips the attack entirely: no skill, no anger, and a null
		// event for the caller.
		foreach (TBLogicBuff buff in realAgent_.buffList_) 
		{
			if (buff.GetId() == 91) 
			{
				return null;
			}
		}

		TBLogicSkill skill = ChooseAttackSkill();
		TBSkillEvent skillEvent = skill.DoCast();
        // Marking attack-way skill events this way stops OnPostAttack and OnUnderAttack from
        // firing passives on them, so a triggered attack skill cannot chain more passives.
        if (skill.GetSkillInfo().GetCastWay() == SkillCastWay.attack && skillEvent != null)
        {
            skillEvent.SetCanTriggerPAck(false);
        }

        // Anger is added here even when the cast returned no event, unless a pre-attack passive
        // already used this turn's gain.
        if (!isUnableAddAnger)
        {
            BJDebug.Log("=============怒气计算(按回合 眩晕 失明 大招 不回怒):" + GetAttackBasicAnger());
            AddAngerTurn((int)GetAttackBasicAnger());
            isUnableAddAnger = true;
        }

        return skillEvent;
	}

	/**
	 * 攻击后
	 */ 
	public TBSkillEvent OnPostAttack(TBSkillEvent skillEvent)
	{
		// A null event or one with CanTriggerPAck false fires nothing and is returned unchanged.
		List<TBLogicSkill> list = GetPassiveSkill(SkillCastWay.postAttack);
        if (list != null && skillEvent != null && (skillEvent.CanTriggerPAck()))
		{
			foreach (TBLogicSkill skill in list)
			{
				if (skill.CanTriggerSkill(skillEvent)) 
				{
					skill.DoCast(skillEvent);

                    if (!isUnableAddAnger)
                    {
                        BJDebug.Log("=============触发攻击后技能:" + GetAttackBasicAnger());
                        AddAngerTurn((int)GetAttackBasicAnger());
                        isUnableAddAnger = true;
                    }
                }
			}
		}

        return skillEvent;
	}

	/**
	 * 收到攻击后
	 */
	public TBSkillEvent OnUnderAttack(TBSkillEvent skillEvent)
	{
		List<TBLogicSkill> list = GetPassiveSkill(SkillCastWay.underAttacked);
        if (list != null && skillEvent != null && (skillEvent.CanTriggerPAck()))
		{
			foreach (TBLogicSkill skill in list)
			{
				// Under-attack passives fire only for attack events, and unlike post-attack ones
				// they add no anger.
				if (skillEvent != null && skill.CanTriggerSkill(skillEvent) && skillEvent.IsAttack())
				{
					skill.DoCast(skillEvent);
				}
			}
		}
        return skillEvent;
	}

	/**
	 * 任意agent死亡
	 */ 
	public void OnAgentDead(bool isAttack, int castId)
	{
		if (IsDead()) 
		{
			return;
		}

        // Every living agent hears each death; each list gets a fresh event carrying only the
        // dying side's flag.
        List<TBLogicSkill> list = GetPassiveSkill(SkillCastWay.agentDead);
		if (list != null)
		{
			TBSkillEvent skillEvent = new TBSkillEvent();
			skillEvent.SetAttack(isAttack);

			foreach (TBLogicSkill skill in list) 
			{
				if (skill.CanTriggerSkill(skillEvent)) 
				{
					skill.DoCast(skillEvent);
				}
			}
		}

		// Target-dead passives are returned only when castId equals this agent's real id, and they
		// cast without a CanTriggerSkill check.
		list = GetPassiveSkill(SkillCastWay.targetDead, castId);
		if (list != null)
		{
			TBSkillEvent skillEvent = new TBSkillEvent();
			skillEvent.SetAttack(isAttack);
			
			foreach (TBLogicSkill skill in list) 
			{
				skill.DoCast(skillEvent);
			}
		}
	}

	/**
	 * 死亡
	 */ 
	public void OnDie(int dieType, int castId)
	{
		// Guards against a second death until OnRevive clears isDead_.
		if (isDead_) 
		{
			return;
		}

		// Only dieType 2 counts as not delayed; both 0 and 1 count as delayed.
		bool delayed = dieType != 2; // 攻击时命中会马上删除

		// Read before CleanAllBuff, which unmounts every non-eternal buff including this one.
		TBReviveBuff revivedBuff = GetReviveBuff();         //是否被击杀or被击杀时是否能复活
		bool canRevived = revivedBuff != null;

		// Set before the clean-up and callbacks so hooks that check IsDeadNow already see the
		// death.
		isDead_ = true;

		// Buffs and halos go first so the die event and dead passives run against a stripped
		// agent.
		CleanAllBuff();
		RemoveAllHalo(true);

		ResetAP();

		if (firstDead) 
		{
			firstDead = false;
			battle_.OnAgentDead(this, castId);
		}

		TBSkillEvent skillEvent = new TBSkillEvent();
		skillEvent.SetEventType(TBEventType.die);
		skillEvent.SetTarget(id_);
		// Third argument: dieType 1 always sends true; otherwise it is canRevived && delayed, so
		// dieType 0 with a revive buff sends true and dieType 2 always sends false.
		battle_.SendEvent(skillEvent, true, (dieType == 1) ? true : (canRevived && delayed));

		BJDebug.Log(string.Format("<size=25><color=red> {0} 死亡 </color> </size>", GetAgentName()));

		List<TBLogicSkill> list = GetPassiveSkill(SkillCastWay.dead);
		if (list != null)
		{
			foreach (TBLogicSkill skill in list) 
			{
				if (skill.CanTriggerSkill()) 
				{
					// Revive-type dead skills need the die event re-sent; other dead skills only
					// mark their cast event as a dead-skill event.
					bool isRevived = skill.GetSkillInfo().GetSkillType() == SkillType.revive;

					if (isRevived) //是否是复活技能
					{
						// Trace for dieType 1 with no revive buff: the first die event went out
						// with true, so it is cancelled and re-sent with false; for dieType 0 the
						// re-sent flag is the same false.
						if (!canRevived && delayed)
						{
							skillEvent.SetCancelSend(true);

							skillEvent = new TBSkillEvent();
							skillEvent.SetEventType(TBEventType.die);
							skillEvent.SetTarget(id_);
							battle_.SendEvent(skillEvent, true, canRevived && delayed); // 发送DIE标记下一次事件产生	
                        }

                        // Passes the same canRevived && delayed flag the die event used, so the
                        // revive skill's event lines up with it.
                        skill.SetIsLastEvent(canRevived && delayed);
					}

					// Each skill casts only when its CanTriggerSkill passes, in list order.
					TBSkillEvent deadSkillEvent = skill.DoCast();  
					if (deadSkillEvent != null && !isRevived)
					{
						deadSkillEvent.SetDeadSkillEvent(true);
					}
				}
			}
		}
        
		// The buff captured before clean-up handles revival, getting the same delayed flag.
		if (revivedBuff != null)
		{
			revivedBuff.HanlderReviev(this, canRevived && delayed);
		}

        // isDead_ is tested again because OnRevive clears it; an agent revived during this call
        // records no kill.
        if (isDead_ && !realAgent_.hasDeaded)
        {
            realAgent_.hasDeaded = true;

            if (!isAttack_)
            {
                battle_.AddKillAgent(GetInfo().GetCharactorId());

                TBSkillEvent killEvent = new TBSkillEvent(realAgent_.GetId(), TBEventType.kill, realAgent_.GetInfo().GetCharactorId());
                TBLogicTeam logicTeam = GetTeam();
                // Last kill means the team's mate count minus its dead count is 0 at this point.
                bool isLastKill = logicTeam.GetTeamMateCount() - logicTeam.GetDeadTeamMateCount() == 0;
                killEvent.SetLastKill(isLastKill);
                battle_.SendEvent(killEvent, true, true && delayed); // 发送KILL标记下一次事件产生	
            }
        }
	}

	/**
	 * 复活
	 */ 
	public void OnRevive()
	{
		// Only clears the death flag; hp is not restored here.
		isDead_ = false;
		
        EventNotificationCenter.GetInstance().Broadcast("battle_dead_event", GetId());
		BJDebug.Log(string.Format("<size=25><color=red> {0} 复活 </color> </size>", GetAgentName()));
	}

    public virtual void DoCastSkill(int skillId)
    {
        // Casts the real agent's main skill only when the agent is alive, not silenced or stunned,
        // and the skill is ready to fire at once; mainSkill_ must exist.
        if (!CanSkillTrigger() || realAgent_.mainSkill_.GetTriggerState() != TBSkillStatue.castRightNow)
        {
            return;
        }

        realAgent_.mainSkill_.DoCast();
    }

    public virtual int GetDoCastSkill(int skillId)
    {
        return realAgent_.mainSkill_.GetDoCast();
    }
	/**
	 * 被动技能
	 */ 
	public List<TBLogicSkill> GetPassiveSkill(SkillCastWay castWay) 
	{
		// An empty list is turned into null, so callers only test for null.
		List<TBLogicSkill> list = null;
		if (realAgent_.GetCastWaySkillMap().ContainsKey(castWay)) 
		{
			list = realAgent_.GetCastWaySkillMap()[castWay];
		}

		if (list != null && list.Count > 0) 
		{
			return list;
		}

		return null;
	}

	public List<TBLogicSkill> GetPassiveSkill(SkillCastWay castWay, int castId) 
	{
		List<TBLogicSkill> list = null;

		// Only targetDead is handled; any other cast way returns null.
		if (castWay == SkillCastWay.targetDead) 
		{
			if (realAgent_.GetId() != castId) 
			{
				return null;
			}
			
			if (realAgent_.GetCastWaySkillMap().ContainsKey(castWay)) 
			{
				list = realAgent_.GetCastWaySkillMap()[castWay];
			}
		}		
		
		if (list != null && list.Count > 0) 
		{
			return list;
		}
		
		return null;
	}

	public int OnSettleHurt(TBLogicAgent castAgent, int hurt, TBSkillEvent skillEvent)
	{
		// Zero damage returns at once, skipping buffs, shields and anger.
		if (hurt == 0)
		{
			return hurt;
		}

		// Rebound or convert buffs run first and may change the amount; the result is the negative
		// hp change, e.g. 300 damage with no shields returns -300.
		hurt = HandlerBuff(castAgent, hurt, skillEvent);
		return OnDirectHurt(skillEvent, castAgent, hurt);
	}

	/**
	 * 对指定agent伤害时
	 */ 
	public void OnCastHurt(TBLogicAgent targetAgent, int hurt, TBSkillEvent skillEvent)
	{
		bool hasVampireBuff = false;
        // Only the first vampire buff in the list handles the damage dealt.
        foreach (TBLogicBuff buff in realAgent_.buffList_)
		{
			BuffType type = buff.GetSkillInfo().GetBuffType();
			if (type == BuffType.vampire) 
			{
                (buff as TBVampireBuff).HandlerVampireBuff(hurt, skillEvent);
				hasVampireBuff = true;
				break;
			}
		}

		if (!hasVampireBuff)
		{
			int talentRate = 0;
			if (talentRate != 0)
			{
				TBSkillVampireCureEffect effect = GetTalentVampire(talentRate);
				if (effect != null)
				{
					effect.HandlerVampireCureEffect(this, this, talentRate, skillEvent);
				}
			}
		}
	}

	public TBSkillVampireCureEffect GetTalentVampire(int rate)
	{
		// A zero rate returns null; any other rate returns the shared vampire cure effect from the
		// factory.
		TBSkillVampireCureEffect skillEffect = null;
		if (rate != 0)
		{
            skillEffect = TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.vampireCure) as TBSkillVampireCureEffect;
		}
		return skillEffect;
	}

	/**
	 * 正常计算的伤害反弹
	 */ 
	public int OnDirectHurt(TBSkillEvent skillEvent, TBLogicAgent castAgent, int hurt)
	{
        int result = 0;

        // Artifact attackers count as battle type 1, so only physical armor shields and hp armor
        // can soak their damage.
        if (castAgent.IsArtifact) 
        {
            result = DirectHurt(skillEvent, hurt, 1);
        }
        else 
        {
            result = DirectHurt(skillEvent, hurt, castAgent.GetInfo().GetBattleType());
        }

        // A hit that leaves this agent dead records whether the attacker's UNREVIVE buff forbids
        // revival.
        if(IsDead())
        {
            mUnReive = castAgent == null ? false : castAgent.HasBuffCategory(BuffCategory.UNREVIVE);
        }

        return result;
	}

	/**
	 * 特殊伤害(忽视护盾 反噬)
	 */ 
	public int SpecialHurt(TBLogicAgent castAgent, int hurt, TBSkillEvent skillEvent = null)
	{
		if (hurt == 0)
		{
			return hurt;
		}
        // Unlike OnSettleHurt, rebound buffs are not consulted; only the first convert buff may
        // change the damage.
        foreach (TBLogicBuff buff in realAgent_.buffList_)
		{
			BuffType type = buff.GetSkillInfo().GetBuffType();
			if (type == BuffType.hurtConverseCure) 
			{
                hurt =(buff as TBHurtConverseCureBuff).HandlerConverseBuff(hurt, skillEvent, castAgent);
				break;
			}
		}
		
		return OnDirectHurt(skillEvent, castAgent, hurt);
	}

	/**
	 * 伤害
	 */ 
	protected int DirectHurt(TBSkillEvent skillEvent, int hurt, int battleType)
	{
		int result = hurt;

		if (hurt == 0)
		{
			return result;
		}

		// skillEvent must be non-null, since the absorb flag is reset before any buff is checked.
		skillEvent.SetAbsorb(false);

        // Any FORCE_HURT buff, valid or not, makes every hit deal exactly 1 and skips all shields.
        foreach (TBLogicBuff buff in realAgent_.buffList_)
		{
			if (buff.GetBuffCategory() == BuffCategory.FORCE_HURT)
			{
				result = 1;

				skillEvent.SetHpOffset(-result);
				skillEvent.SetHurt(result);

				DirectAddHp(-result);

				return -result;
			}
		}
        // Shields soak damage in buff-list order: armor shields for battle types 1 and 3, magic
        // shields for 2 and 4, hp armor for all; once one brings it to 0 or below the hit is
        // marked absorbed and the rest are skipped. Example: 500 damage and an armor shield that
        // soaks 200 gives 300, returned as -300.
        foreach (TBLogicBuff buff in realAgent_.buffList_)
		{
			BuffType type = buff.GetSkillInfo().GetBuffType();
			if (type == BuffType.armorShield)
			{
				if (battleType == 1 || battleType == 3)
				{
                    TBArmorShieldBuff armorShield = buff as TBArmorShieldBuff; 
					result = armorShield.OnChangeHurt(result);
					if (result <= 0)
					{
						skillEvent.SetAbsorb(true);
						break;
					}
				}
			}
			else if (type == BuffType.magicArmorShield)
			{
				if (battleType == 2 || battleType == 4)
				{
                    TBMagicArmorShieldBuff armorShield = buff as TBMagicArmorShieldBuff;
					result = armorShield.OnChangeHurt(result);
					if (result <= 0)
					{
						skillEvent.SetAbsorb(true);
						break;
					}
				}
			}
			else if (type == BuffType.hpArmor)
			{
                TBHpArmorBuff armorShield = buff as TBHpArmorBuff;
				result = armorShield.OnChangeHurt(result);
				if (result <= 0)
				{
					skillEvent.SetAbsorb(true);
					break;
				}
			}
		}

		// The applied amount is written to the event as a negative hp change, and DirectAddHp
		// below also grants hit anger.
		skillEvent.SetHpOffset(-result);
		skillEvent.SetHurt(result);
		
		DirectAddHp(-result);

		return -result;
	}

	/**
	 * 治疗
	 */ 
	public int OnCure(TBLogicAgent castAgent,int addHp)
	{
        // The rate is per mille: halo cure rate plus the agent's be-cure rate plus every
        // changeCure buff.
        int changeRate = battle_.GetHaloManager().GetCureOffsetRate(realAgent_) + GetInfo().GetBeCureRate();
        foreach (TBLogicBuff buff in realAgent_.buffList_)
		{
			BuffType type = buff.GetSkillInfo().GetBuffType();
			if (type == BuffType.changeCure) 
			{
                changeRate += (buff as TBChangeCureBuff).GetChangeRate();
			}
		}

		if (changeRate != 0)
		{
			// Example: 1000 heal with rate 200 gives 1000 * 1200 / 1000 = 1200; rate -1000 gives
			// 0.
			addHp = BattleParam.GetInt(addHp * (1f * (1000 + changeRate) / 1000f));
		}

		DirectAddHp(addHp);

		return addHp;
	}

	/**
	 * 基础加血
	 */ 
	public void DirectAddHp(int addHp)
	{
        // Hp changes on the real agent's info, while the anger parameters below come from this
        // instance.
        realAgent_.info_.AddHp(addHp);

		int addAnger = 0;
		if (addHp > 0) 
		{
			// Heals give cured anger: basic plus heal * coefficient / max hp, truncated. With 100,
			// 0.1, a 2000 heal and 10000 max hp that is 100 + 0.02, so 100.
			addAnger = (int)(curedBasicAnger_ + addHp * curedAngerCoeffic_ / realAgent_.info_.GetMaxHp());
		} 
		else
		{
			addAnger = (int)(gethitBasicAnger_ + Mathf.Abs(addHp) * gethitAngerCoeffic_ / realAgent_.info_.GetMaxHp());
		}

        BJDebug.Log("---------------------------受击伤害:" + addAnger);
        // The absolute value means anger always rises here; an addHp of 0 takes the hit branch and
        // still grants gethitBasicAnger_.
        AddAngerTurn(Mathf.Abs(addAnger));
	}

	/**
	 * 计算buff
	 */ 
	protected int HandlerBuff(TBLogicAgent castAgent, int hurt, TBSkillEvent skillEvent)
	{
        // Only the first matching buff in list order acts, either a rebound or a convert buff,
        // then the loop stops.
        foreach (TBLogicBuff buff in realAgent_.buffList_)
		{
			BuffType type = buff.GetSkillInfo().GetBuffType();
			
			// Artifact attackers never trigger rebound, though a convert buff later in the list
			// still gets the damage.
			if (type == BuffType.reboundHurt && !castAgent.IsArtifact) 
			{
                TBReboundBuff rebound = buff as TBReboundBuff;
				hurt = rebound.HandlerReboundBuff(castAgent, hurt, skillEvent);
				break;
            }
            else if (type == BuffType.hurtConverseCure)
			{
                 TBHurtConverseCureBuff hurtConverse =  buff as TBHurtConverseCureBuff;
				hurt = hurtConverse.HandlerConverseBuff(hurt, skillEvent, castAgent);
				break;
			}
		}

		return hurt;
	}

	/**
	 * 复活buff
	 */ 
	protected TBReviveBuff GetReviveBuff()
	{
        // Returns the first revive-type buff that really is a TBReviveBuff, or null.
        foreach (TBLogicBuff buff in realAgent_.buffList_)
		{
			if (buff.GetBuffType() == BuffType.revive) 
			{
                TBReviveBuff ret = buff as TBReviveBuff;
				if (ret != null)
				{
					return ret;
				}
			}
		}

		return null;
	}

	/**
	 * 添加光环
	 */ 
	public void AddHalo(TBHalo halo)
	{
		// The list is created lazily because RemoveAllHalo sets it to null.
		if (realAgent_.haloList_ == null)
		{
			realAgent_.haloList_ = new List<TBHalo>();
		}

		realAgent_.haloList_.Add(halo);
		
		// The battle's halo manager must know every halo, since attribute getters read their
		// offsets through it.
		battle_.GetHaloManager().AddHalo(halo);
		
		TBSkillEvent skillEvent = new TBSkillEvent(id_, TBEventType.haloMount, halo.GetSkillInfo().GetId());
		skillEvent.SetTeamMate(halo.IsAttack());
		skillEvent.SetTarget(id_);
		battle_.SendEvent(skillEvent, true, false);
		
		BJDebug.Log("<color=orange>cast halo: </color>" + realAgent_.info_.GetName());
	}

	/**
	 * 删除光环
	 */ 
	public void RemoveAllHalo(bool allSend = true)
	{
		RemoveAllHalo(realAgent_, allSend);
	}

	public void RemoveAllHalo(TBLogicAgent inAgent, bool allSend = true)
	{
		// The manager drops each halo; unmount events carry this agent's id even when inAgent is
		// another agent.
		if (inAgent.haloList_ != null)
		{
			foreach (TBHalo halo in inAgent.haloList_)
			{
				battle_.GetHaloManager().RemoveHalo(halo);
				
				if (allSend) 
				{
					TBSkillEvent skillEvent = new TBSkillEvent(id_, TBEventType.haloUnmount, halo.GetSkillInfo().GetId());
					skillEvent.SetTarget(id_);
					skillEvent.SetTeamMate(halo.IsAttack());
					battle_.SendEvent(skillEvent, true, false);
				}
			}
		}

		// Nulled rather than cleared, so a later AddHalo builds a fresh list.
		inAgent.haloList_ = null;
	}

	public List<TBLogicBuff> GetBuffList()
	{
		return realAgent_.buffList_;
	}

	/**
	 * 加buff
	 */ 
	public void MountBuff(TBLogicBuff buff)
	{
		// A refused buff is logged, and Immune runs only while the caster's real hp is above 0;
		// the buff is never added.
		if (!buff.CanMount(this)) 
		{
			BJDebug.Log(string.Format("<size=25><color=violet>免疫 buff</color></size>\ncast agent: {0}\nmountAgent: {1}\nmountAgentId: {2}\nbuff id: {3}\nskill name: {4}\n", 
				                         buff.GetCastAgent().GetAgentName(), GetAgentName(), realAgent_.info_.GetCharactorId(), buff.GetId(), buff.GetSkillInfo().GetName()));
            // Reads the caster's real agent's hp, so a dead caster triggers no immune reaction.
            if(buff.GetCastAgent().realAgent_.info_.GetHp() > 0)
            {
				buff.Immune(this);
			}
			return;
		}

		// Finds a buff of the same kind; for count-state buffs this call also copies the incoming
		// count onto the existing one.
		TBLogicBuff buffTemp = HasSameBuff(buff);
		if (buffTemp != null) 
		{
			// A non-overlapping kind always merges into the existing buff.
			if (!buff.IsOverlap()) 
			{
				buffTemp.MergeBuff(buff);
				return;
			}

			// An overlapping kind merges only with identical skill info; different skill info
			// mounts a second buff of the same kind.
			if (buffTemp.GetSkillInfo().Equals(buff.GetSkillInfo())) 
			{
				buffTemp.MergeBuff(buff);
				return;
			}
		}

		BJDebug.Log(string.Format("<size=25><color=green>mount buff</color></size>\ncast agent: {0}\nmountAgent: {1}\nbuff id: {2}\nskill name: {3}\n", 
			                         buff.GetCastAgent().GetAgentName(), GetAgentName(), buff.GetId(), buff.GetSkillInfo().GetName()));

		// A new stun or silence first removes every interruptible buff.
		if (buff.GetBuffCategory() == BuffCategory.STUN || buff.GetBuffCategory() == BuffCategory.SILENCE)
		{
			ClearBreakBuff();
        }

        // A miasma buff takes its value from each magic armor halo that is itself miasma and was
        // cast by the same side as this buff's caster; if several match, the last one wins.
        if(buff.GetBuffCategory() == BuffCategory.MIASMA)
        {
            if(battle_.GetHaloManager().GetAttributeHaloByType(AgentAttributeType.magicArmor).Count > 0)
            {
                foreach(var halo in battle_.GetHaloManager().GetAttributeHaloByType(AgentAttributeType.magicArmor))
                {
                    if(halo.GetBuffCategory() == BuffCategory.MIASMA && buff.GetCastAgent().isAttack_ == halo.GetCastAgent().isAttack_)
                    {
                        buff.SetValue(halo.GetExtraValue());
                    }
                }
            }
        }

        // Mount runs before the lists are updated, so Mount sees the buff not yet listed.
        buff.Mount(this);
		// Only scrapable debuffs are tracked in the debuff list, so OnTransferDebuff and HasDebuff
		// ignore the rest.
		if (buff.IsDebuff() && buff.IsScrapable()) 
		{
			realAgent_.debuffList_.Add(buff);
		}
        
        realAgent_.buffList_.Add(buff);
	}

	/**
	 * 删除buff
	 */ 
	public bool UnMountBuff(TBLogicBuff buff)
	{
		return UnMountBuff(realAgent_, buff);
	}

	protected bool UnMountBuff(TBLogicAgent agent, TBLogicBuff buff)
	{
		// Eternal buffs are never removed and the method returns false for them.
		bool isUnMounted = !buff.IsEternity(); // eternity buff:剧情或活动中,永久型buff不可被消除
		if (isUnMounted) 
		{
			BJDebug.Log(string.Format("<size=25><color=green>unmount buff </color></size>\ncast agent: {0}\nmountAgent: {1}\nbuff id: {2}\nskill name: {3}\n",
				                         buff.GetCastAgent().GetAgentName(), GetAgentName(), buff.GetId(), buff.GetSkillInfo().GetName()));
			buff.UnMount();
			if (buff.IsDebuff()) 
			{
                agent.debuffList_.Remove(buff);
			}

            agent.buffList_.Remove(buff);
		}
		return isUnMounted;
	}

	public void OnScrapableDeBuff()
	{
		OnScrapableBuff(realAgent_.debuffList_, false);
	}

	public void OnScrapableBuff()
	{
        OnScrapableBuff(realAgent_.buffList_, true);
	}

	protected void OnScrapableBuff(List<TBLogicBuff> targetBuffs, bool inDebuffIgnore)
	{
		if (targetBuffs != null && targetBuffs.Count > 0) 
		{
			// Walks backwards because UnMountBuff removes entries from this same list.
			int count = targetBuffs.Count;
			for (int i = count - 1; i >= 0; i--) 
			{
				TBLogicBuff buff = targetBuffs [i];

				if (buff.IsDebuff() && inDebuffIgnore)
				{
					continue;
				}

				if (buff.IsScrapable()) 
				{
					UnMountBuff(buff);
				}
			}
		}
	}

	public void OnTransferDebuff(TBLogicAgent target)
	{
		if (realAgent_.debuffList_ != null && realAgent_.debuffList_.Count > 0) 
		{
			// Backward walk for the same reason; MountBuff on the target may refuse a buff, and
			// then it is on neither agent.
			int count = realAgent_.debuffList_.Count;
			for (int i = count - 1; i >= 0; i--) 
			{
				TBLogicBuff buff = realAgent_.debuffList_ [i];

				// Eternal debuffs stay on this agent.
				if (!buff.IsEternity()) 
				{
					UnMountBuff(buff);
					target.MountBuff(buff);
				}
			}
		}
	}

	/**
	 * 获取相同类型的buff
	 */ 
	public TBLogicBuff HasSameBuff(TBLogicBuff inBuff)
	{
		TBLogicBuff buff = null;

        foreach (TBLogicBuff buffTemp in realAgent_.buffList_)
		{
			if (buffTemp.GetBuffKind() == inBuff.GetBuffKind()) 
			{
				if(buffTemp.GetSkillInfo().GetBuffType() == BuffType.countState) 
				{
					((TBLogicCountStateBuff)buffTemp).SetMCurCount(((TBLogicCountStateBuff)inBuff).GetMCurCount());
				}
				buff = buffTemp;
				break;
			}
		}

		return buff;
	}

	/**
	 * 回合结束时，清除标记buff
	 */ 
	public void OnCleanBuff()
	{
		if (IsDead()) 
		{
			CleanAllBuff();
		} 
		else 
		{
            // Invalid buffs are gathered first and removed afterwards, since removing during the
            // foreach would break the enumeration.
            List<TBLogicBuff> list = new List<TBLogicBuff>();
			foreach (TBLogicBuff buff in realAgent_.buffList_)
			{
				if (buff.IsInvalid()) 
				{
					list.Add(buff);
				}
			}

			foreach (TBLogicBuff buff in list)
			{
				UnMountBuff(buff);
			}
		}
	}


	/**
	 * 清除所有buff
	 */ 
	public List<TBLogicBuff> CleanAllBuff()
	{
        List<TBLogicBuff> list = new List<TBLogicBuff>();
        List<TBLogicBuff> debuffList = new List<TBLogicBuff>();
		// Eternal buffs survive; the returned list holds only the removed buffs that are not
		// debuffs.
		foreach (TBLogicBuff buff in realAgent_.buffList_)
		{
			if (!buff.IsEternity()) 
			{
				list.Add(buff);
				if (!buff.IsDebuff())
				{
					debuffList.Add(buff);
				}
			}
		}

        foreach (TBLogicBuff buff in list)
		{
			UnMountBuff(buff);
		}

		return debuffList;
	}

	public void ClearBreakBuff()
	{
        List<TBLogicBuff> list = new List<TBLogicBuff>();
        foreach (TBLogicBuff buff in realAgent_.buffList_)
		{
			// Removed before a stun or silence lands; eternal buffs among them stay in place.
			if (buff.IsInterrupt())
			{
				list.Add(buff);
			}
		}
		
		foreach (TBLogicBuff buff in list)
		{
			UnMountBuff(buff);
		}

		if (list.Count > 0) 
		{
			BJDebug.Log("<b><color=red>clear can break buff</colo></b>\n" +
				"agent :" + GetAgentName() + "\n");
		}
	}

	public bool IsAvailable() 
	{
		// Example: with a ceiling of 10 and one AddAPPerTurn_2 per turn, the agent becomes ready
		// after 10 calls.
		return curAttackAP_ >= maxAttackAP_;
	}

	/**
	 * 是否有足够的怒气
	 */ 
	public bool IsAvailableAnger()
	{
		return curAnger_ >= recordAnger_;
	}
	
	public bool IsDead()
	{        
        // Hp decides death here, while IsDeadNow reports the flag OnDie sets and OnRevive clears.
        if (IsArtifact)
        {
            return false;
        }
        return realAgent_.info_.GetHp() <= 0;
	}

	public bool IsDeadNow()
	{
		return isDead_;
	}

    public bool CanRevive()
    {
		// Revival needs hp at 0 or below and no UNREVIVE mark from the killing blow.
		if (IsDead() && !mUnReive) 
		{
			return true;
		}

		return false;
	}

	public bool CanSkillTrigger()
	{
		// Blind is not checked, so a blinded agent can still fire its main skill.
		return !IsDead() && !IsSilence() && !IsStun();
	}

    public bool IsLessCureHp()
    {
        return realAgent_.info_.GetHp() < realAgent_.info_.GetCureHp(); 
    }

    public bool IsFullHP()
    {
        return realAgent_.info_.GetHp() >= realAgent_.info_.GetMaxHp();
    }

	public bool HasBuffCategory(BuffCategory buffCategory)
	{
        foreach (TBLogicBuff buff in realAgent_.buffList_)
		{
			// Expired buffs still in the list do not count.
			if (buffCategory == buff.GetBuffCategory() && !buff.IsInvalid()) 
			{
				return true;
			}
		}

		return false;
	}

	/**
	 * 免疫伤害buff
	 */ 
	public TBLogicCountStateBuff GetImmuneHurtBuff()
	{
		TBLogicCountStateBuff buff = GetCountBuff(BuffCategory.IMMUNE_HURT);
		return buff;
	}

	/**
	 * 伤害固定1点伤害
	 */ 
	public TBLogicCountStateBuff GetForceHurtBuff()
	{
		TBLogicCountStateBuff buff = GetCountBuff(BuffCategory.FORCE_HURT);
		return buff;
	}

	/**
	 * 免疫普通攻击
	 */
	public TBLogicCountStateBuff GetImmuneNormalAttackBuff()
	{
		TBLogicCountStateBuff buff = GetCountBuff(BuffCategory.IMMUNE_NORMALATTACK);
		return buff;
	}

	/**
	 * 免疫debuff
	 */ 
	public TBLogicCountStateBuff GetImmuneDeBuff()
	{
		TBLogicCountStateBuff buff = GetCountBuff(BuffCategory.IMMUNE_DEBUFF);
		return buff;
	}

	/**
	 * 获取计数状态buff
	 */ 
	protected TBLogicCountStateBuff GetCountBuff(BuffCategory buffCategory)
	{
		TBLogicCountStateBuff buff = null;
        foreach (TBLogicBuff buff_ in realAgent_.buffList_)
		{
			// Returns the first count-state buff of the category even if it is already invalid.
			if (buffCategory == buff_.GetBuffCategory() && buff_.GetBuffType() == BuffType.countState) 
			{
                return buff_ as TBLogicCountStateBuff;
			}
		}

		return buff;
	}

	/**
	 * 失明 眩晕状态　下不能释放技能
	 */
	public bool IsBlind()
	{
		if (HasBuffCategory(BuffCategory.BLIND))
		{
			return true;
		}
				
		return false;
	}

	/**
	 * 沉默，不能释放技能
	 */ 
	public bool IsSilence()
	{
		if (HasBuffCategory(BuffCategory.SILENCE))
		{
			return true;
		}
		
		return false;
	}

	/**
	 * 眩晕，不能释放技能
	 */
	public bool IsStun()
	{
		if (HasBuffCategory(BuffCategory.STUN))
		{
			return true;
		}
		
		return false;
	}

	/**
	 * 免疫Debuff
	 */
	public bool IsImmuneDebuff()
	{
		TBLogicCountStateBuff countStateBuff = GetImmuneDeBuff();
		// A count-state immune buff decides alone: valid means immune, invalid means not immune,
		// with no fallback to other buffs.
		if (countStateBuff != null)
		{
			if (countStateBuff.IsInvalid()) 
			{
				return false;
			}
			
			return true;
		}

		if (HasBuffCategory(BuffCategory.IMMUNE_DEBUFF))
		{
			return true;
		}

		return false;
	}

	/**
	 * 免疫普攻以外伤害
	 */ 
	public bool IsImmuneNormalAttackHurt()
	{
		TBLogicCountStateBuff countStateBuff = GetImmuneNormalAttackBuff();
		if (countStateBuff != null)
		{
			if (countStateBuff.IsInvalid()) 
			{
				return false;
			}
			
			return true;
		}
		
		if (HasBuffCategory(BuffCategory.IMMUNE_NORMALATTACK))
		{
			return true;
		}
		
		return false;
	}

	/**
	 * 免疫伤害
	 */ 
	public bool IsImmuneHurt()
	{
		TBLogicCountStateBuff countStateBuff = GetImmuneHurtBuff();
		if (countStateBuff != null)
		{
			if (countStateBuff.IsInvalid()) 
			{
				return false;
			}

			return true;
		}
		
		if (HasBuffCategory(BuffCategory.IMMUNE_HURT))
		{
			return true;
		}
		
		return false;
	}

	/**
	 * 伤害固定1点
	 */ 
	public bool IsForceHurt()
	{
		TBLogicCountStateBuff countStateBuff = GetForceHurtBuff();
		if (countStateBuff != null)
		{
			if (countStateBuff.IsInvalid()) 
			{
				return false;
			}
			
			return true;
		}
		
		if (HasBuffCategory(BuffCategory.FORCE_HURT))
		{
			return true;
		}
		
		return false;
	}

	/**
	 * 是否有特殊buff
	 */ 
	public bool HasSpecialBuff()
	{
		bool result = false;
        foreach (TBLogicBuff buff in realAgent_.buffList_)
		{
			if (buff.GetBuffType() == BuffType.special) 
			{
				result = true;
				break;
			}
		}
		return result;
	}

	/**
	 * 是否有嘲讽buff
	 */ 
	public bool IsSneer()
	{
		if (HasBuffCategory(BuffCategory.SNEER))
		{
			return true;
		}
		return false;
	}

	/**
	 * 集火buff
	 */ 
	public bool IsCollectFire()
	{
		if (HasBuffCategory(BuffCategory.COLLECT_FIRE))
		{
			return true;
		}
		return false;
	}

	public bool HasDebuff()
	{
		if (realAgent_.debuffList_ != null && realAgent_.debuffList_.Count > 0)
		{
			return true;
		}
		
		return false;
	}

    public bool HasUnableAddAngerBuff()
    {
        // True only when blind and stun are both present.
        if (HasBuffCategory(BuffCategory.BLIND) && HasBuffCategory(BuffCategory.STUN))
        {
            return true;
        }
        return false;
    }

	public TBLogicBattle GetBattle()
	{
		return battle_;
	}

	public void SetBattle(TBLogicBattle battle)
	{
		battle_ = battle;
	}

	public TBLogicTeam GetTeam()
	{
		// Side is fixed from the id at construction.
		return battle_.GetTeam(isAttack_);
	}

	public AgentInfo GetInfo()
	{
        return realAgent_.info_;
	}

    public TBLogicAgent GetRealAgent()
    {
        return realAgent_;
    }

    public void SetRealAgent(TBLogicAgent agent___)
    {
        realAgent_ = agent___;
    }

	public void SetInfo(AgentInfo info)
	{
		// Writes this instance's info, which getters read only when realAgent_ is this agent.
		info_ = info;
	}

	public int GetPosIndex()
	{
		return posIndex_;
	}

	public int GetId()
	{
		return id_;
	}

	public string GetAgentName()
	{
		if (IsArtifact) 
		{
			return id_.ToString();
		}

        return realAgent_.info_.GetName();
	}

	public bool IsHero()
	{
        return realAgent_.info_.IsHero();
	}

	public bool IsFront()
	{
		return isFront_;
	}

	public bool IsAttack()
	{
		return isAttack_;
	}

	public Dictionary<SkillCastWay, List<TBLogicSkill>> GetCastWaySkillMap()
	{
        return realAgent_.castWaySkillMap_;
	}

	public TBLogicSkill GetMainSkill()
	{
		return realAgent_.mainSkill_;
	}

	public double GetCurAP()
	{
		return curAttackAP_;
	}

	//当前怒气
	public float GetCurAnger()
	{
		return curAnger_;
	}
	//怒气释放技能需要的怒气
	public float GetRecordAnger()
	{
		return recordAnger_;
	}
	//最大怒气　
	public float GetMaxAnger()
	{
		return maxAnget_;
	}

	//攻击方基础增加怒气
	public float GetAttackBasicAnger()
	{
		return attackBasicAnger_;
	}

	//攻击方增加怒气系数
	public float GetAttackAngerCoeffic()
	{
		return attackAngerCoeffic_;
	}

	//受击方基础增加怒气
	public float GetGethitBasicAnger()
	{
		return gethitBasicAnger_;
	}

	//受击方增加怒气系数
	public float GethitAngerCoeffic()
	{
		return gethitAngerCoeffic_;
	}

	//治疗队友基础增加怒气
	public float GetCureBasicAnger()
	{
		return cureBasicAnger_;
	}

	//治疗队友增加怒气系数
	public float GetCureAngerCoeffic()
	{
		return cureAngerCoeffic_;
	}

	//被治疗队员基础增加怒气
	public float GetCuredBasicAnger()
	{
		return curedBasicAnger_;
	}
	
	//被治疗队员增加怒气系数
	public float GetCuredAngerCoeffic()
	{
		return curedAngerCoeffic_;
	}
	public void ResetAP()
    {
        curAttackAP_ = 0;
		currentAttackPrority_ = 0;
	}

	//回合结束后恢复怒气
	public void ResetAnger()
	{
		// Calling AddAngerTurn(0) after zeroing broadcasts the power event.
		curAnger_ = 0f;
		BJDebug.Log("-------------------------resetAnger:" + 0);
		AddAngerTurn(0);
	}

	/**
	 * 设置怒气
	 */ 
	public void AddAngerTurn(int anger_)
	{ 
		// Positive gains stop at the cap: 1950 + 100 with max 2000 becomes 2000.
		if(anger_ > 0)
		{	
			if(curAnger_ < maxAnget_)
			{
				curAnger_ += anger_;
			}
			
			if(curAnger_ >= maxAnget_)
			{
				curAnger_ = maxAnget_;
			}
		}else
		{
			// Zero or negative amounts are added with no lower bound, so anger can drop below 0.
			curAnger_ += anger_;
		}

        // Broadcast on every call, including zero changes.
        EventNotificationCenter.GetInstance().Broadcast("battle_power_event");
    }

	/**
	 * 设置怒气技能
	 */ 
	public void RecordSkillForAnger()
	{
		TBLogicSkill mainSkill = GetMainSkill();
		// Records the main skill once anger reaches its power need; no skill is recorded for
		// agents without one.
		if (IsAvailableAnger() && mainSkill != null) 
		{
			battle_.RecordSkillForAnger(mainSkill.GetAgent(), mainSkill.GetSkillInfo().GetId());
		}
	}

	/**
	 * 每回合增加 ap = ap + 1
	 */ 
	public void AddAPPerTurn_2()
	{
		// AP stops rising once it reaches the ceiling.
		if (!IsAvailable())
		{
            curAttackAP_ += 1;
		} 
	}

	public float GetApPercent()
	{
		// Example: AP 3 of 10 gives 0.3; AP 12 of 10 is capped at 1.
		float percent = (float)(curAttackAP_ / maxAttackAP_);
		percent = percent > 1f ? 1f : percent;
		return percent;
	}

	public int GetAttackPrority()
	{
		return currentAttackPrority_;
	}

	public void AddAttackPrority()
	{
		currentAttackPrority_++;
	}

	public void ResetAttackPrority()
	{
		currentAttackPrority_ = 0;
	}

	/**
	 //获取当前时候的速度值
	 */
	public int GetCurrentSpeed()
	{
        return realAgent_.info_.GetSpeed();
	}

	/**
	 * 获取当前时候的属性
	 */ 
	public int GetAttack()
	{
		if (IsArtifact)
		{
            // Artifacts take attack from their own artifact info, floored at 0, ignoring halos and
            // buffs.
            int hp = (this as TBLogicArtifactAgent).artifactInfo_.GetAttack();
            return hp > 0 ? hp : 0;
		}

		int offset = GetHaloAttributeOffset(AgentAttributeType.attack);
		// Halo offset, base value and auto-adjust buffs are summed, then floored at 0; the other
		// stat getters below follow this pattern.
		int ret = offset + GetInfo().GetAttack() + GetAutoAjustProp(AgentAttributeType.attack);

		if (ret < 0) 
		{
			ret = 0;
		}

		return ret;
	}

	public int GetHP()
	{
		int offset = GetHaloAttributeOffset(AgentAttributeType.hp);
		int ret = offset + GetInfo().GetHp() + GetAutoAjustProp(AgentAttributeType.hp);
		if (ret < 0) 
		{
			ret = 0;
		}
		return ret;
	}

	public int GetMaxHP()
	{
		// Uses the same hp halo offset as GetHP, so a hp halo raises both current and max hp.
		int offset = GetHaloAttributeOffset(AgentAttributeType.hp);
		int ret = offset + GetInfo().GetMaxHp() + GetAutoAjustProp(AgentAttributeType.hp);
		if (ret < 0) 
		{
			ret = 0;
		}
		return ret;
	}
	
	public int GetArmor()
	{
		int offset = GetHaloAttributeOffset(AgentAttributeType.armor);
		int ret = offset + GetInfo().GetArmor() + GetAutoAjustProp(AgentAttributeType.armor);
		if (ret < 0) 
		{
			ret = 0;
		}
		return ret;
	}
	
    public int GetMagicArmor()
    {
		int offset = GetHaloAttributeOffset(AgentAttributeType.magicArmor);
		int ret = offset + GetInfo().GetMagicArmor() + GetAutoAjustProp(AgentAttributeType.magicArmor);
		if (ret < 0) 
		{
			ret = 0;
		}
		return ret;
	}

	public int GetCrit()
	{
		int offset = GetHaloAttributeOffset(AgentAttributeType.crit);
		int ret = offset + GetInfo().GetCrit() + GetAutoAjustProp(AgentAttributeType.crit);
		if (ret < 0) 
		{
			ret = 0;
		}
		return ret;
	}
	
	public int GetDefyCrit()
	{
		int offset = GetHaloAttributeOffset(AgentAttributeType.defyCrit);
		int ret = offset + GetInfo().GetDefyCrit() + GetAutoAjustProp(AgentAttributeType.defyCrit);
		
		if (ret < 0) 
		{
			ret = 0;
		}
		return ret;
	}
	
	public int GetHit()
	{
		int offset = GetHaloAttributeOffset(AgentAttributeType.hit);
		int ret = offset + GetInfo().GetHit() + GetAutoAjustProp(AgentAttributeType.hit);
		
		if (ret < 0) 
		{
			ret = 0;
		}
		return ret;
	}
	
	public int GetDodge()
	{
		int offset = GetHaloAttributeOffset(AgentAttributeType.dodge);
		int ret = offset + GetInfo().GetDodge() + GetAutoAjustProp(AgentAttributeType.dodge);
		
		if (ret < 0) 
		{
			ret = 0;
		}
		
		return ret;
	}
	
	public int GetSpeed()
	{
		int offset = GetHaloAttributeOffset(AgentAttributeType.speed);
		int ret = offset + GetInfo().GetSpeed() + GetAutoAjustProp(AgentAttributeType.speed);
		
		if (ret < 0) 
		{
			ret = 0;
		}

		return ret;
	}
	
	public int GetCastHurtRate()
	{
		if (IsArtifact)
		{
			return 0;
		}

		int offset = GetHaloAttributeOffset(AgentAttributeType.castHurtRate);
        // Hurt rates skip auto-adjust buffs and are not floored, so they can be negative.
        int ret = offset + realAgent_.GetInfo().GetCastHurtRate();
		return ret;
	}

	public int GetHurtRate()
	{
		if (IsArtifact)
		{
			return 0;
		}

		int offset = GetHaloAttributeOffset(AgentAttributeType.hurtRate);
        int ret = offset + realAgent_.GetInfo().GetHurtRate();
		return ret;
	}

	public int GetPVPCastHurtRate()
	{
		if (IsArtifact)
		{
			return 0;
		}
		
		int offset = GetHaloAttributeOffset(AgentAttributeType.PVPCastHurtRate);
        int ret = offset + realAgent_.GetInfo().GetPVPCastHurtRate();
		
		return ret;
	}
	
	public int GetPVPHurtRate()
	{
		if (IsArtifact)
		{
			return 0;
		}

		int offset = GetHaloAttributeOffset(AgentAttributeType.PVPHurtRate);
        int ret = offset + realAgent_.GetInfo().GetPVPHurtRate();
		return ret;
	}

	public virtual int GetRemainHp()
	{
        if (realAgent_.IsArtifact)
		{
            // Both this and GetLossHp return the artifact's hp for artifacts.
            return (realAgent_ as TBLogicArtifactAgent).artifactInfo_.GetHP();
		}
        return realAgent_.info_.GetHp();
	}

	public int GetLossHp()
	{
        if (realAgent_.IsArtifact)
		{
            return (realAgent_ as TBLogicArtifactAgent).artifactInfo_.GetHP();
		}
		
        return realAgent_.info_.GetLossHp();
	}

	public int GetCastHurtRate(TBLogicAgent targetAgent)
	{
		int hurt = GetCastHurtRate();

        // Every changeCastHurt buff adds its rate against this target.
        foreach (TBLogicBuff buff in realAgent_.buffList_)
		{
			BuffType type = buff.GetSkillInfo().GetBuffType();
			
			if (type == BuffType.changeCastHurt)
			{
                TBChangeCastHurtBuff castHurtBuff = buff as TBChangeCastHurtBuff;
				hurt += castHurtBuff.GetCastHurtRate(targetAgent);
			}
		}

		return hurt;
	}

	public void ChangeHurtRate(int changeHurtRate)
	{
        // Changes the stored info value, not a halo offset.
        realAgent_.GetInfo().ChangeAttributeByType(AgentAttributeType.hurtRate, changeHurtRate);
	}

	/**
	 * 获取属性
	 */
	protected int GetHaloAttributeOffset(AgentAttributeType attributeType)
	{
		int attributeValue = 0;

		// Enum values 1 to 11 map to cache slots 0 to 10; any other value gets no halo offset.
		int index = (int)attributeType - 1;
		if (index >= 0 && index < 11) 
		{
			// The halo rate is per mille and the cache lives on the real agent.
			int retRate = battle_.GetHaloManager().GetAttributeOffsetRate(this, attributeType);

			// 修改,属性增减 初始化增加delta = orignal * rate - orignal;rate = 1000  重新计算时，rate以 1000 为单位
			if (retRate != realAgent_.mHaloOffsetRate [index]) 
			{
                realAgent_.mHaloOffsetRate[index] = retRate;

				// Chance and hurt-rate attributes use the rate itself as a flat offset.
				if (attributeType == AgentAttributeType.crit || attributeType == AgentAttributeType.defyCrit 
					|| attributeType == AgentAttributeType.dodge || attributeType == AgentAttributeType.hit
					|| attributeType == AgentAttributeType.hurtRate || attributeType == AgentAttributeType.castHurtRate)
				{
					attributeValue = retRate;
				}
				else
				{
					// Other attributes scale the base value: attack 2000 with rate 100 gives 2000
					// * 100 / 1000 = 200.
					attributeValue = BattleParam.GetInt(GetAttributeByType(attributeType, false) * retRate * 1f / 1000f);
				}

                realAgent_.mHaloOffsetValue[index] = attributeValue;
			}
			else 
			{
                // When the rate is unchanged, the cached offset is returned without looking at the
                // base value again.
                attributeValue = realAgent_.mHaloOffsetValue[index];
            }

		}

		return attributeValue;
	}

	/**
	 * 属性调整
	 */ 
	protected int GetAutoAjustProp(AgentAttributeType attributeType)
	{
		int value = 0;

        // Every auto-adjust buff contributes its change for this attribute.
        foreach (TBLogicBuff buff in realAgent_.buffList_)
		{
			if (buff.GetBuffType() == BuffType.autoAjustProp) 
			{
                TBAutoAjustPropBuff autoAjust = buff as TBAutoAjustPropBuff;
				value += autoAjust.GetChangePropValue(attributeType);
			}
		}
		return value;
	}

	/**
	 * 获取某种类型属性
	 */ 
	public int GetAttributeByType(AgentAttributeType attributeType, bool isCurrent)
	{
		int result = 0;
		// Current values include halo and buff offsets; otherwise the raw info value is returned,
		// which the halo calculation uses to avoid recursion.
		if (isCurrent) 
		{
			if (attributeType == AgentAttributeType.attack)
			{
				result = GetAttack();
			}
			else if (attributeType == AgentAttributeType.hp)
			{
				// For hp the current value means max hp, not remaining hp.
				result = GetMaxHP();
			}
			else if (attributeType == AgentAttributeType.armor)
			{
				result = GetArmor();
				
			}
			else if (attributeType == AgentAttributeType.magicArmor)
			{
				result = GetMagicArmor();
				
			}
			else if (attributeType == AgentAttributeType.crit)
			{
				result = GetCrit();
				
			}
			else if (attributeType == AgentAttributeType.defyCrit)
			{
				result = GetDefyCrit();
				
			}
			else if (attributeType == AgentAttributeType.hit)
			{
				result = GetHit();
				
			}
			else if (attributeType == AgentAttributeType.dodge)
			{
				result = GetDodge();
				
			}
			else if (attributeType == AgentAttributeType.speed)
			{
				result = GetSpeed();
				
			}
			else if (attributeType == AgentAttributeType.hurtRate)
			{
				result = GetHurtRate();
				
			}
			else if (attributeType == AgentAttributeType.castHurtRate)
			{
				result = GetCastHurtRate();
				
			}
			else
			{
                // Attributes without a getter here fall back to the info value.
                result = realAgent_.info_.GetAttributeByType(attributeType, isCurrent);
			}
		} 
		else
		{
            result = realAgent_.info_.GetAttributeByType(attributeType, isCurrent);
		}

		return result;
	}

	public  int GetAttributeByType(AgentAttributeType attributeType)
	{
		return GetAttributeByType(attributeType, true);
	}

	/**
	 * 选择需要释放的普通攻击
	 */ 
	private TBLogicSkill ChooseAttackSkill()
	{
        // The normal attack is used unless an attack-way skill fires below.
        TBLogicSkill skill = realAgent_.normalSkill_;                            //默认普通攻击
        if (realAgent_.castWaySkillMap_.ContainsKey(SkillCastWay.attack) && realAgent_.castWaySkillMap_[SkillCastWay.attack] != null)
		{
            foreach (TBLogicSkill skill_ in realAgent_.castWaySkillMap_[SkillCastWay.attack])
			{
				// Skills are tried in list order, and the first one not ready ends the search, so
				// ready skills after it are not considered.
				if (skill_.GetTriggerState() != TBSkillStatue.castRightNow) 
				{
					break;
				}

				// 治疗技能
				if (skill_.GetSkillInfo().GetSkillType() == SkillType.cure) 
				{
					// A cure skill is only tried when at least one ally on this agent's side has
					// lost hp; otherwise the normal attack is returned at once.
					bool isCured = false;
					if (isAttack_) 
					{
						foreach (TBLogicAgent member in battle_.GetAttackMembers())
						{
							if(member.GetLossHp() > 0)
							{
								isCured = true;
							}
						}
					} 
					else
					{
						foreach (TBLogicAgent member in battle_.GetDefendMembers())
						{
							if(member.GetLossHp() > 0)
							{
								isCured = true;
							}
						}
					}
					if (!isCured) 
					{
						return skill; //普通攻击
					}
				}

				// Each ready skill gets its own roll, and the first whose roll is at or below its
				// cast rate is chosen; with rate 300 a roll of 250 picks it and 400 moves on.
				int rate = BattleParam.GetInt(battle_.GetActionPlayer().GetRandValue() * 1.0 * 1000.0);  //0~1000
				if (rate <= skill_.GetSkillInfo().GetSkillCastRate())
				{
					skill = skill_;
						
					break;
				}
			}
		}

		return skill;
	}
	
	/**
	 * 触发光环类技能，跳过技能直接设置光环
	 */ 
	protected void TriggerHalo()
	{
		// Arise skills are cast directly to set up their halos.
		List<TBLogicSkill> list = GetPassiveSkill(SkillCastWay.arise);
		if (list != null)
		{
			foreach (TBLogicSkill skill in list)
			{
				skill.DoCast();
			}
		}
	}

	private List<TBLogicBuff> GetBuffByCategory(BuffCategory buffCategory)
	{
		// Collects every buff of the category, valid or not.
		List<TBLogicBuff> ret = new List<TBLogicBuff>();
        foreach (TBLogicBuff buff in realAgent_.buffList_)
		{
			if (buffCategory == buff.GetBuffCategory()) 
			{
				ret.Add(buff);
			}
		}

		return ret;
	}

	public bool HasDeadSkill()
	{
		return realAgent_.hasDeadSkill;
	}

	public override string ToString()
	{
		// Armor, attack and hurt rates here include halos and buffs, while crit, dodge and hit are
		// the raw info values.
		return "--agent name: " + realAgent_.info_.GetName()
			+ "\n--agent id: " + id_   
			+ "\n************" 
			+ "\n--HP: " + realAgent_.info_.GetHp()
			+ "\n############"
			+ "\n--armor: " + GetArmor() + "" 
			+ "\n--attack: " + GetAttack() + "" 
			+ "\n--magicAromor: " + GetMagicArmor() + ""
			+ "\n--hurtRate: " + GetHurtRate() + ""
			+ "\n--castHurtRate: " + GetCastHurtRate()+ ""
			+ "\n-----------"
			+ "\n--attackSpeed value: " + GetCurrentSpeed() 
			+ "\n--crite rate: " + realAgent_.info_.GetCrit()  
			+ "\n--defyCrite rate: " + realAgent_.info_.GetDefyCrit()  
			+ "\n--dodge rate: " + realAgent_.info_.GetDodge() 
			+ "\n--hit rate: " + realAgent_.info_.GetHit()  
			+ "\n---attack prority " + currentAttackPrority_ 
			+ "\n";
	}

	public TBLogicSkill GetSkillById(int skillId)
	{
        // The normal and main skills are checked first, then every cast-way list; talent skills
        // are never found and a miss returns null.
        if (realAgent_.normalSkill_.GetSkillId() == skillId)
		{
            return realAgent_.normalSkill_;
		}

        if (realAgent_.mainSkill_ != null && realAgent_.mainSkill_.GetSkillId() == skillId) 
		{
            return realAgent_.mainSkill_;
		}

		/**
		 * 被动技能
		 */ 
        foreach (List<TBLogicSkill> skillList in realAgent_.castWaySkillMap_.Values) 
		{
			foreach (TBLogicSkill skill in skillList)
			{
				if (skill.GetSkillId() == skillId) 
				{
					return skill;
				}
			}
		}

		return null;
	}

    public void ResetIsUnableAddAnger()
    {
        // Clears the once-per-turn anger gain limit.
        isUnableAddAnger = false;
    }
}
