/*
 * Extends an agent with an optional transformed form. When its info has a suit skill, it keeps a
 * clone with its own attributes and skills, and realAgent_ points at whichever form is active.
 * Convert switches forms and carries the hp ratio across. While transformed, GetRemainHp reports
 * hp scaled back to the hero's own max hp. Skill ids in a fixed range go to the suit skill instead
 * of the normal cast path.
 */
using Newtonsoft.Json;

public class TBLogicHeroAgent : TBLogicAgent
{
    /// <summary>
    /// 变身形态属性状态
    /// </summary>
    protected AgentInfo mSuitAgentInfo;
    protected TBLogicAgent suitAgent_;
    /// <summary>
    /// 变身的Trigger技能
    /// </summary>
    protected TBSuitSkill suitSkill_;
    protected bool hasSuitSkill_;

    public TBLogicHeroAgent(TBLogicBattle battle, int id, JsonValue json) : base(battle, id, json)
    {
        // Between the two Convert calls realAgent_ is the suit form, so the suit skill and the
        // clone's skills are created while that form is active. The second call switches back,
        // leaving the hero in its own form with its hp rescaled twice.
        SkillInfo suitSkillInfo = info_.GetSuitSkill();
        if (suitSkillInfo != null)
        {
            hasSuitSkill_ = true;
            suitAgent_ = Clone();
            // The suit attributes come from extraData.suitData in the suit skill's value data,
            // combined with the hero's own JSON.
            JsonValue suitData = suitSkillInfo.GetSkillValueData().Get("extraData").Get("suitData");
            mSuitAgentInfo = AgentInfo.CreateAttributeAgent(json, suitData);
            suitAgent_.SetInfo(mSuitAgentInfo);

            Convert();

            suitSkill_ = new TBSuitSkill(this, suitSkillInfo);
            suitAgent_.InitLogicSkill(info_.GetSuitNormalSkill(), info_.GetSuitSkillMap(), this);

            Convert();
        }
    }

    public override void ResetAgentWithNextBattle(TBLogicBattle battle)
    {
        // Both forms and the suit skill move to the new battle, since either form may be active
        // there.
        ResetAgentWithNextBattle(this, battle);
        if (suitAgent_ != null)
        {
            ResetAgentWithNextBattle(suitAgent_, battle);

            if (suitSkill_ != null)
            {
                suitSkill_.ResetSkillWithNextBattle();
            }
        }
    }

    /// <summary>
    /// 获取变身状态的属性信息, 如果没有变身的话则是null
    /// </summary>
    /// <returns></returns>
    public AgentInfo GetSuitAgentInfo()
    {
        return mSuitAgentInfo;
    }

    /// <summary>
    /// 获取本身的主动技能, 和当前属性现在的技能有区别，当变身的时候使用
    /// </summary>
    public TBLogicSkill GetOtherMainSkill()
    {
        if (suitAgent_ != null)
        {
            // In its own form the hero returns the suit's main skill; while transformed it returns
            // its own mainSkill_. Without a suit form the result is null.
            if (realAgent_.Equals(this))
            {
                return suitAgent_.GetMainSkill();
            }

            return mainSkill_;
        }

        return null;
    }

    /// <summary>
    /// 非变身逻辑，释放技能
    /// </summary>
    /// <param name="skillId"></param>
    public override void DoCastSkill(int skillId)
    {
        if (!CanSkillTrigger())
        {
            return;
        }

        //变身触发判断
        if (skillId > 1200 && skillId < 2000)
        {
            // Ids 1201 to 1999, such as 1500, fire the transformation skill. Ids 1200 and 2000
            // take the normal cast path.
            suitSkill_.DoCast();
        }
        else
        {
            base.DoCastSkill(skillId);
        }
    }

    /// <summary>
    /// 获取变身形态的模型ID，没有变身技能时返回-1
    /// </summary>
    /// <returns></returns>
    public int GetSuitModelId()
    {
        if (mSuitAgentInfo != null)
        {
            return mSuitAgentInfo.GetModelId();
        }

        return -1;
    }

    /// <summary>
    /// 是否已经变身
    /// </summary>
    /// <returns><c>true</c>, if suited was ised, <c>false</c> otherwise.</returns>
    public bool IsSuited()
    {
        // Reference comparison; without a suit form, suitAgent_ is null.
        return realAgent_ == suitAgent_;
    }

    /// <summary>
    /// 获取变身技能
    /// </summary>
    /// <returns></returns>
    public TBLogicSkill GetSuitSkill()
    {
        return suitSkill_;
    }

    protected int GetHpPercent()
    {
        AgentInfo agentInfo = realAgent_.GetInfo();
        // Hp as per-thousand of the active form's max hp: 450 of 900 gives 500.
        int percent = BattleParam.GetInt((agentInfo.GetHp() * 1.0f / (agentInfo.GetMaxHp() * 1.0f)) * 1000.0f);
        return percent;
    }

    /// <summary>
    /// 获取当前血量，如果在变身状态，如果有变身技，则属性中的最大血量会发生变化，这时候血量需要按照比例获取
    /// </summary>
    /// <returns></returns>
    public override int GetRemainHp()
    {
        int result = base.GetRemainHp();

        // While transformed, the live hp is re-expressed against info_'s max hp. For example, 600
        // of 2000 gives 300 per thousand, which becomes 300 against an own max of 1000. A positive
        // hp is never reported as 0.
        if (IsSuited() && result > 0)
        {
            int percent = GetHpPercent();
            int maxHp = info_.GetMaxHp();
            if (percent != 0)
            {
                result = BattleParam.GetInt(maxHp * (percent * 1.0f / 1000.0f));
            }

            result = result > 0 ? result : 1;
        }

        return result;
    }

    /// <summary>
    /// 转变变身
    /// </summary>
    public void Convert()
    {

        BJDebug.Log("<size=30><color=red> 变身前属性 </color></size>" + GetInfo().ToString());

        AgentInfo info = null;

        // A dead hero still switches form and stays at 0 hp.
        if (GetInfo().GetHp() <= 0)
        {
            realAgent_ = realAgent_.Equals(this) ? suitAgent_ : this;
            info = GetInfo();
            info.SetHp(0);
        }

        else
        {
            // The ratio is taken before the switch and applied to the new form's max hp after it.
            // For example, 300 of 1000 moving to a 2000 max gives 600. A ratio of 0 for a living
            // hero still yields 1.
            int percent = GetHpPercent();
            realAgent_ = realAgent_.Equals(this) ? suitAgent_ : this;
            info = GetInfo();
            int maxHp = info.GetMaxHp();
            int hp = 0;
            if (percent != 0)
            {
                hp = (int)(maxHp * (percent * 1.0f / 1000.0f));
            }
            hp = hp > 0 ? hp : 1;
            info.SetHp(hp);

            BJDebug.Log("<size=30><color=yellow> 变身后属性 </color></size>" + GetInfo().ToString());
        }
    }
}
