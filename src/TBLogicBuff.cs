/*
 * Holds the base state of a buff created from a skill. The constructor copies the skill's info,
 * battle and caster, then parses the buff settings from JSON. A buff is attached with Mount,
 * settled through OnSettleBuff, tested with IsInvalid and detached with UnMount. Subclasses add
 * effects through DoMount, DoUnMount, OnSettleBuffImpl and DoCast. Events reach the battle only
 * while isSendEvent_ is set, and remaining life drops by one per 12 real turns since creation.
 */
using Newtonsoft.Json;
/// <summary>
/// Buff的种类
/// </summary>

public class TBLogicBuff
{
    protected BuffType buffType_;
    //buff种类
    protected int buffKind_;
    /// <summary>
    /// Set from buffKind_ at creation and used as the id of every event this buff sends.
    /// </summary>
    protected int mBuffId;
    protected int value_;
    /// <summary>
    /// Remaining life, lowered by one on each settlement. The 20000 default is kept only when the
    /// data has no life entry.
    /// </summary>
    protected int lifeTurn_ = 20000;
    protected int changePropValue_;
    protected ValueType mValueType;
    /// <summary>
    /// The true defaults on these flags are replaced in InitData, which reads each of them from the
    /// buff data.
    /// </summary>
    protected bool isMagic_ = true;

    /// <summary>
    /// 是否是永久（场）的
    /// </summary>
    protected bool isEternity_ = true;
    /// <summary>
    /// 可否驱散
    /// </summary>
    protected bool scrapable_ = true;
    protected bool isDebuff_ = true;
    protected bool overlap_ = true;
    protected bool isSendEvent_ = true;
    protected SkillInfo skillInfo_;
    protected TBLogicBattle battle_;
    protected TBLogicAgent castAgent_;
    protected TBLogicAgent mountAgent_;
    protected bool isInterrupt_;
    protected BuffCategory buffCategory_;
    /// <summary>
    /// Real turn at which the buff was constructed. Settlement and expiry count from here, not from
    /// the Mount call.
    /// </summary>
    protected int mountTurn;
    /// <summary>
    /// Life as read from the data, kept unchanged so IsInvalid can compare elapsed 12-turn periods
    /// against it.
    /// </summary>
    protected int realLifeTurn;

    public TBLogicBuff(TBLogicSkill skill)
    {
        InitData(skill);
    }

    /// <summary>
    /// 根据下一场的战斗信息重置一次战斗的信息
    /// </summary>
    public virtual void ResetBuffWithNextBattle(TBLogicBattle battle)
    {
        // Only the battle reference moves to the new battle; mountTurn and lifeTurn_ keep their
        // values.
        battle_ = battle;
    }
  
    /** buffType */
    public BuffType GetBuffType()
    {
        return buffType_;
    }

    public BuffCategory GetBuffCategory()
    {
        return buffCategory_;
    }

    public int GetBuffKind()
    {
        return buffKind_;
    }

    public int GetId()
    {
        return mBuffId;
    }

    /// <summary>
    /// 获取buff的效果值
    /// </summary>
    public int GetValue()
    {
        return value_;
    }

    public void SetValue(int v)
    {
        // Adds to the current value rather than replacing it: a value of 100 followed by
        // SetValue(20) gives 120.
        value_ = value_ + v;
    }

    /** 剩余回合数 */
    public int GetLifeTurns()
    {
        return lifeTurn_;
    }

    /// <summary>
    /// 是否能被挂载
    /// </summary>
    /// <param name="targetAgent">目标角色</param>
    /// <returns></returns>
    public virtual bool CanMount(TBLogicAgent targetAgent)
    {
        // Artifact agents never take buffs, and a debuff is refused when the target is immune to
        // debuffs.
        if (targetAgent.IsArtifact == true)
        {
            return false;
        }

        if (isDebuff_ == true && targetAgent.IsImmuneDebuff() == true)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 挂载
    /// </summary>
    public void Mount(TBLogicAgent mountAgent)
    {
        // The target is stored first because DoMount overrides and the mount event both read
        // mountAgent_.
        mountAgent_ = mountAgent;
        DoMount();
        SendUpdate();
    }

    public void Immune(TBLogicAgent mountAgent)
    {
        if (isSendEvent_ == true)
        {
            // Targets the agent passed in rather than mountAgent_, since a buff that is resisted
            // is not mounted.
            TBSkillEvent skillEvent = new TBSkillEvent(castAgent_.GetId(), TBEventType.buffImmune, mBuffId);
            skillEvent.SetTarget(mountAgent.GetId());
            skillEvent.SetImmune(true);
            JsonValue data = skillEvent.GetData();
            data.Add("isImmune", lifeTurn_);
            skillEvent.SetData(data);
            battle_.SendEvent(skillEvent, true, false);
        }
    }

    public virtual void MergeBuff(TBLogicBuff buff)
    {
        // Only an incoming life that is longer or equal replaces this one and resends the mount
        // event. The incoming value is not merged.
        if (buff.lifeTurn_ >= lifeTurn_)
        {
            lifeTurn_ = buff.lifeTurn_;
            SendMerge();
        }
    }

    /** 具体挂载 */
    protected virtual void DoMount()
    {
    }

    /// <summary>
    /// 弹出
    /// </summary>
    public void UnMount()
    {
        // The event is built before mountAgent_ is cleared, because it names that agent as its
        // target.
        DoUnMount();
        if (isSendEvent_ == true)
        {
            TBSkillEvent skillEvent = new TBSkillEvent(castAgent_.GetId(), TBEventType.buffUnmount, mBuffId);
            skillEvent.SetTarget(mountAgent_.GetId());
            battle_.SendEvent(skillEvent, true, false);
        }

        mountAgent_ = null;
    }

    protected virtual void DoUnMount()
    {
    }

    /// <summary>
    /// 回合结算
    /// </summary>
    public virtual bool OnSettleBuff()
    {
        bool result = false;
        // Settles only when the real turns since mountTurn form a positive multiple of 12. With
        // mountTurn 5, turn 17 settles and turn 11 does not. Turn 5 gives 0 periods and is
        // skipped.
        if ((battle_.GetRealTurn() - mountTurn) % 12 == 0 && (battle_.GetRealTurn() - mountTurn) / 12 >= 1)
        {
            result = OnSettleBuffImpl();
            AddBuffTurn();
            SendBuffPlayEvent();
        }

        return result;
    }

    protected virtual bool OnSettleBuffImpl()
    {
        return false;
    }

    public void SendBuffPlayEvent()
    {
        if (isSendEvent_ == true)
        {
            TBSkillEvent skillEvent = new TBSkillEvent(castAgent_.GetId(), TBEventType.buffUpdate, mBuffId);
            skillEvent.SetTarget(mountAgent_.GetId());
            JsonValue data = skillEvent.GetData();
            data.Add("turn", lifeTurn_);
            skillEvent.SetData(data);
            battle_.SendEvent(skillEvent, true, false);
        }
    }

    /** BuffSkill的释放 */
    protected virtual void DoCast()
    {
    }

    public void AddBuffTurn()
    {
        lifeTurn_--;
    }

    /** 是否无效了 */
    public virtual bool IsInvalid()
    {
        bool result = false;
        // Eternal buffs never expire. Others need lifeTurn_ at or below 0 and at least
        // realLifeTurn whole 12-turn periods elapsed. With life 2 mounted at turn 0, settlements
        // at turns 12 and 24 bring lifeTurn_ to 0, and at turn 24 two periods have passed, so the
        // buff is invalid.
        if (!IsEternity() && lifeTurn_ <= 0 && (battle_.GetRealTurn() - mountTurn) / 12 >= realLifeTurn)
        {
            result = true;
        }

        return result;
    }

    /** 是否无限的 */
    public bool IsEternity()
    {
        return isEternity_;
    }

    /** 是否可以驱散 */
    public bool IsScrapable()
    {
        return scrapable_;
    }

    /** 是否是Debuff*/
    public bool IsDebuff()
    {
        return isDebuff_;
    }

    /** 是否可以叠加 */
    public bool IsOverlap()
    {
        return overlap_;
    }

    /// <summary>
    /// 每回合开始是否打断
    /// </summary>
    /// <returns></returns>
    public bool IsInterrupt()
    {
        return isInterrupt_;
    }

    /** 获取挂载者 */
    public TBLogicAgent GetMountAgent()
    {
        return mountAgent_;
    }

    public SkillInfo GetSkillInfo()
    {
        return skillInfo_;
    }

    public TBLogicAgent GetCastAgent()
    {
        return castAgent_;
    }

    public bool IsAdverseBuff()
    {
        // True when caster and carrier are on different sides. The buff must be mounted, since
        // mountAgent_ is read.
        if (mountAgent_.IsAttack() != castAgent_.IsAttack())
        {
            return true;
        }
        return false;
    }

    protected float ConverseRate(int rate)
    {
        // Converts per-thousand to a fraction: 250 becomes 0.25.
        return rate * 1.0f / 1000.0f;
    }

    protected void InitData(TBLogicSkill skill)
    {
        // The skill info and battle_ must be set before the JSON parse and the mountTurn read
        // below.
        skillInfo_ = skill.GetSkillInfo();
        battle_ = skill.GetBattle();
        castAgent_ = skill.GetAgent();
        buffType_ = skillInfo_.GetBuffType();
        InitData(skillInfo_.GetBuffData());
        // Relies on lifeTurn_ having just been parsed. A life of 999 or more, including the 20000
        // default, disables every event from this buff.
        isSendEvent_ = lifeTurn_ >= 999 ? false : true;
        mBuffId = buffKind_;        
        mountTurn = battle_.GetRealTurn();
    }

    protected void InitData(JsonValue json)
    {
        // realLifeTurn reads the same key, using the just-parsed lifeTurn_ as its fallback, so
        // both fields start equal.
        lifeTurn_ = JsonUtility.GetInt(json, "life", lifeTurn_);
        realLifeTurn = JsonUtility.GetInt(json, "life", lifeTurn_);
        // Each flag is true when its value is nonzero. scrapable and isdebuff default to true and
        // the rest to false. isMagic is true only for exactly 1.
        isEternity_ = JsonUtility.GetInt(json, "iseternity", 0) == 0 ? false : true;
        scrapable_ = JsonUtility.GetInt(json, "scrapable", 1) == 0 ? false : true;
        overlap_ = JsonUtility.GetInt(json, "overlap", 0) == 0 ? false : true;
        isDebuff_ = JsonUtility.GetInt(json, "isdebuff", 1) == 0 ? false : true;
        isInterrupt_ = JsonUtility.GetInt(json, "interrupt", 0) == 0 ? false : true;
        buffCategory_ = (BuffCategory)JsonUtility.GetInt(json, "category", 0);
        mValueType = (ValueType)JsonUtility.GetInt(json, "valueType", 0);
        value_ = JsonUtility.GetInt(json, "value", 0);
        buffKind_ = JsonUtility.GetInt(json, "buff_kind", 0);
        isMagic_ = JsonUtility.GetInt(json, "isMagic", 0) == 1;
        changePropValue_ = JsonUtility.GetInt(json, "changeProp", 0);
    }

    /// <summary>
    /// 更新状态
    /// </summary>
    protected void SendUpdate()
    {
        if (isSendEvent_ == true)
        {
            TBSkillEvent skillEvent = new TBSkillEvent(castAgent_.GetId(), TBEventType.buffMount, mBuffId);
            skillEvent.SetTarget(mountAgent_.GetId());
            JsonValue data = skillEvent.GetData();
            data.Add("turn", lifeTurn_);
            skillEvent.SetData(data);

            battle_.SendEvent(skillEvent, true, false);
        }
    }

    /// <summary>
    /// A merge is reported as a new mount event carrying the updated life.
    /// </summary>
    protected void SendMerge()
    {
        SendUpdate();
    }
}
