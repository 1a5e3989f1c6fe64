/*
 * Resolves one attack from a caster agent on a target agent and writes the outcome (hurt, HP
 * offset, dodge, crit, immunity, nature type, target id) into a TBSkillEvent. The base
 * HandlerSkillEffect runs the normal-attack path, and the protected helpers give subclasses
 * single-value and flat-value skill attack paths that end in WrapHurtJsonValue. Every path checks
 * immunity first, consuming a count of the immunity buff, then forced hurt with a fixed damage of
 * 1. Otherwise it rolls dodge and then crit from the action player's random values, except for
 * artifact casters in the normal and single-value paths, before NormalAttack or SkillAttack
 * computes the number through BattleParam.
 */
using System.Collections.Generic;

public class TBSkillEffect
{
    /// <summary>
    /// Taken from the battle context once, when the effect is constructed, and used by the damage,
    /// cure and rate formulas here and in subclasses.
    /// </summary>
    protected BattleParam battleParam_;

    //技能效果类
    public TBSkillEffect()
    {
        battleParam_ = TBBattleContext.GetInstance().GetBattleParam();
    }

    //技能效果的处理
    virtual public TBSkillEvent HandlerSkillEffect(TBLogicAgent castAgent, TBLogicAgent targetAgent, JsonValue valueData, int isMagic, int magicAttackRate, TBSkillEvent skillEvent)
    {
        skillEvent = HandlerNormalAttakSkillEffect(castAgent, targetAgent, valueData, isMagic, magicAttackRate, skillEvent);
        return skillEvent;
    }

    //计算普通攻击的效果值
    protected TBSkillEvent HandlerNormalAttakSkillEffect(TBLogicAgent castAgent, TBLogicAgent targetAgent, JsonValue valueData, int isMagic, int magicAttackRate, TBSkillEvent skillEvent)
    {
        // 0/1 flags kept only for the crit argument and the debug log; the event itself carries
        // the dodge and crit state.
        int doge = 0;
        int crit = 0;
        int hurt = 0;

        /*·12.10技能效果组
        12.10技能效果组
1、攻击伤害组
        普通攻击：
        (基础数值1 * 施放方提伤 * 受击方免伤)-受击方防御 = 实际掉血
        技能伤害：
        (基础伤害 * 施放方技能提伤 * 受击方技能免伤)-受击方魔御 = 实际掉血*/

        int naturaHurtType = GetNatureHurtType(castAgent, targetAgent);//克制效果值

        // A normal attack is blocked by either general damage immunity or normal-attack immunity,
        // while the skill paths below check only general immunity.
        if (!targetAgent.IsImmuneHurt() && !targetAgent.IsImmuneNormalAttackHurt())
        {//不免疫伤害
            // Forced hurt overrides every roll: damage is exactly 1 and one count of the
            // forced-hurt buff is consumed, so the code expects GetForceHurtBuff to return a buff
            // whenever IsForceHurt is true.
            if (targetAgent.IsForceHurt())
            {
                hurt = 1;
                TBLogicCountStateBuff buff = targetAgent.GetForceHurtBuff();
                buff.TriggerCount(castAgent, skillEvent);
            }
            else
            {
                int value = 1000;
                if (valueData != null)
                {
                    value = JsonUtility.GetInt(valueData, "value", 1000);
                }
                TBActionPlayer actionPlayer = castAgent.GetBattle().GetActionPlayer();
                // Artifact casters skip both rolls: the flags are cleared and NormalAttack gets
                // crit false, since crit is still 0 here.
                if (castAgent.IsArtifact)
                {
                    skillEvent.SetDodge(false);
                    skillEvent.SetCrit(false);
                    hurt = NormalAttack(castAgent, targetAgent, magicAttackRate, crit == 1, naturaHurtType);
                }
                else
                {
                    // Dodge chance is the target's dodge minus the caster's hit, in thousandths:
                    // dodge 300 and hit 100 give 200, so a scaled roll below 200 dodges.
                    int enemeyDodgeRate = targetAgent.GetInfo().GetDodge();
                    int selfHitRate = castAgent.GetInfo().GetHit();
                    //闪避
                    if (IsDodge(enemeyDodgeRate - selfHitRate, actionPlayer))
                    {
                        doge = 1;
                        skillEvent.SetDodge(true);
                    }
                    else
                    {
                        // Crit is rolled only when the hit lands, from caster crit minus target
                        // defy-crit; for example 250 and 50 give 200 on the same thousandths
                        // scale.
                        int enemeyDefyCritRate = targetAgent.GetInfo().GetDefyCrit();
                        int selfCritRate = castAgent.GetInfo().GetCrit();
                        //暴击
                        if (IsCrit(selfCritRate - enemeyDefyCritRate, actionPlayer))
                        {
                            crit = 1;
                            skillEvent.SetCrit(true);
                        }
                        hurt = NormalAttack(castAgent, targetAgent, magicAttackRate, crit == 1, naturaHurtType);
                    }
                }
            }
        }
        else
        {
            // Immunity branch: hurt stays 0; the general immune buff is consumed first, the
            // normal-attack immune buff only when there is no general one, and the count returned
            // by TriggerCount is recorded.
            TBLogicCountStateBuff countBuff = targetAgent.GetImmuneHurtBuff();
            int immuneBuffNum = 0;
            if (countBuff != null)
            {
                immuneBuffNum = countBuff.TriggerCount(castAgent, skillEvent);
            }
            else
            {
                countBuff = targetAgent.GetImmuneNormalAttackBuff();
                if (countBuff != null)
                {
                    immuneBuffNum = countBuff.TriggerCount(castAgent, skillEvent);
                }
            }
            skillEvent.SetImmuneNum(immuneBuffNum);
            skillEvent.SetImmune(true);
        }

        // These fields are written on every outcome, so a dodge or immunity still yields an attack
        // event for the target with hurt 0 and HP offset 0; the HP offset is always the negated
        // hurt.
        skillEvent.SetNatureHurtType(naturaHurtType);
        skillEvent.SetTarget(targetAgent.GetId());
        skillEvent.SetHurt(hurt);
        skillEvent.SetHpOffset(-hurt);
        skillEvent.SetAttack(true);

        //触发受到与造成伤害的被动
        castAgent.OnCastHurt(targetAgent, hurt, skillEvent);
        // The caster hook runs before the target hook and both see the fully filled event; the
        // skill paths fire only the target hook, from WrapHurtJsonValue.
        targetAgent.OnSettleHurt(castAgent, hurt, skillEvent);

        BJDebug.Log("<color=red>普通攻击</color>\n释放者: " + castAgent.GetAgentName() + "\n释放者ID: " + castAgent.GetId() + "\n目标者: " + targetAgent.GetAgentName() + "\n目标ID: " + targetAgent.GetId() + "\n伤害值: " + skillEvent.GetHurt() + "\n真实掉血值: " + skillEvent.GetHpOffset() + "\n是否暴击：" + crit + "\n是否闪避：" + doge + "\n");
        return skillEvent;
    }

    //技能攻击（OneArg）
    protected TBSkillEvent HandlerSkillAttackOneEffect(TBLogicAgent castAgent, TBLogicAgent targetAgent, int rate, TBSkillEvent skillEvent, int isMagic, int magicAttackRate, AgentAttributeType agentAttributType)
    {
        //克制效果值
        int naturaHurtType = GetNatureHurtType(castAgent, targetAgent);

        int hurt = 0;//伤害值

        // Only general immunity blocks skill damage, and this immune branch counts only the
        // general immune buff, with no normal-attack fallback.
        if (!targetAgent.IsImmuneHurt())
        {//不免伤

            if (targetAgent.IsForceHurt())
            {
                hurt = 1;
                TBLogicCountStateBuff buff = targetAgent.GetForceHurtBuff();
                buff.TriggerCount(castAgent, skillEvent);
            }
            else if (castAgent.IsArtifact)
            {
                skillEvent.SetDodge(false);
                skillEvent.SetCrit(false);
                // Artifacts skip both rolls and use rate and agentAttributType with crit false;
                // other casters roll dodge, then crit only on a hit, drawing random values in that
                // order before the damage formula draws its own.
                hurt = SkillAttack(rate, isMagic, magicAttackRate, castAgent, targetAgent, agentAttributType, false, naturaHurtType);
            }
            else
            {
                TBActionPlayer actionPlayer = castAgent.GetBattle().GetActionPlayer();

                int enemeyDodgeRate = targetAgent.GetInfo().GetDodge();
                int selfHitRate = castAgent.GetInfo().GetHit();
                if (IsDodge(enemeyDodgeRate - selfHitRate, actionPlayer))
                {//闪避
                    skillEvent.SetDodge(true);
                }
                else
                {
                    int enemeyDefyCritRate = targetAgent.GetInfo().GetDefyCrit();
                    int selfCritRate = castAgent.GetInfo().GetCrit();
                    bool crit = false;
                    if (IsCrit(selfCritRate - enemeyDefyCritRate, actionPlayer))
                    {//暴击
                        crit = true;
                        skillEvent.SetCrit(true);
                    }
                    hurt = SkillAttack(rate, isMagic, magicAttackRate, castAgent, targetAgent, agentAttributType, crit, naturaHurtType);
                }
            }
        }
        else
        {//免伤
            TBLogicCountStateBuff countBuff = targetAgent.GetImmuneHurtBuff();
            int immuneBuffNum = 0;
            if (countBuff != null)
            {
                immuneBuffNum = countBuff.TriggerCount(castAgent, skillEvent);
            }
            skillEvent.SetImmuneNum(immuneBuffNum);
            skillEvent.SetImmune(true);
        }
        // Every outcome, including dodge and immunity with hurt 0, is finished by
        // WrapHurtJsonValue, which also applies any buff-based bonus.
        return WrapHurtJsonValue(castAgent, targetAgent, hurt, skillEvent, naturaHurtType);
    }

    //技能攻击（TwoArg）
    protected TBSkillEvent HandlerSkillAttackTwoEffect(TBLogicAgent castAgent, TBLogicAgent targetAgent, int isMagic, int magicAttackRate, int value, TBSkillEvent skillEvent)
    {
        //U8造成的伤害
        int hurt = 0;
        //克制效果值
        int naturaHurtType = GetNatureHurtType(castAgent, targetAgent);

        // Same order as the single-value path but with no artifact branch, so artifact casters
        // roll dodge and crit here too.
        if (!targetAgent.IsImmuneHurt())
        {//不免伤
            if (targetAgent.IsForceHurt())
            {
                hurt = 1;
                TBLogicCountStateBuff buff = targetAgent.GetForceHurtBuff();
                buff.TriggerCount(castAgent, skillEvent);
            }
            else
            {
                TBActionPlayer actionPlayer = castAgent.GetBattle().GetActionPlayer();

                int enemeyDodgeRate = targetAgent.GetInfo().GetDodge();
                int selfHitRate = castAgent.GetInfo().GetHit();
                if (IsDodge(enemeyDodgeRate - selfHitRate, actionPlayer))
                {//闪避
                    skillEvent.SetDodge(true);
                }
                else
                {
                    int enemeyDefyCritRate = targetAgent.GetInfo().GetDefyCrit();
                    int selfCritRate = castAgent.GetInfo().GetCrit();
                    bool crit = false;
                    if (IsCrit(selfCritRate - enemeyDefyCritRate, actionPlayer))
                    {//暴击
                        crit = true;
                        skillEvent.SetCrit(true);
                    }
                    // value goes in as a flat amount: AgentAttributeType.none makes SkillAttack
                    // subtract defense from it directly rather than scale a caster attribute.
                    hurt = SkillAttack(value, isMagic, magicAttackRate, castAgent, targetAgent, AgentAttributeType.none, crit, naturaHurtType);
                }
            }
        }
        else
        {//免伤
            TBLogicCountStateBuff countBuff = targetAgent.GetImmuneHurtBuff();
            int immuneBuffNum = 0;
            if (countBuff != null)
            {
                immuneBuffNum = countBuff.TriggerCount(castAgent, skillEvent);
            }
            skillEvent.SetImmuneNum(immuneBuffNum);
            skillEvent.SetImmune(true);
        }
        return WrapHurtJsonValue(castAgent, targetAgent, hurt, skillEvent, naturaHurtType);
    }

    //封装伤害，包装成TBSkillEvent
    protected TBSkillEvent WrapHurtJsonValue(TBLogicAgent castAgent, TBLogicAgent targetAgent, int hurt, TBSkillEvent skillEvent, int natureHurtType)
    {

        //检查伤害附加效果
        if (skillEvent.CanBuffAddHurt())
        {
            // The bonus applies once if any buff on the target has a kind in the event's list,
            // stopping at the first match; hurt is scaled by (1000 + value) / 1000, so hurt 200
            // with value 500 becomes 300.
            List<int> buffs = skillEvent.GetBuffKind();
            bool isHaveBuff = false;
            foreach (TBLogicBuff buff in targetAgent.GetBuffList())
            {
                if (buffs.Contains(buff.GetBuffKind()))
                {
                    isHaveBuff = true;
                    break;
                }
            }
            if (isHaveBuff)
            {
                int value = skillEvent.GetBuffValue();
                hurt = BattleParam.GetInt((hurt * ((1000 + value) / 1000d)));
            }
        }

        // Unlike the normal-attack path, only the target's settle-hurt hook fires below; the
        // caster's cast-hurt hook is not called here.
        skillEvent.SetAttack(true);
        skillEvent.SetNatureHurtType(natureHurtType);
        skillEvent.SetTarget(targetAgent.GetId());
        skillEvent.SetHurt(hurt);
        skillEvent.SetHpOffset(-hurt);
        //被动触发
        targetAgent.OnSettleHurt(castAgent, hurt, skillEvent);
        BJDebug.Log("<size=21><color=yellow>技能攻击</color></size>\n释放者: " + castAgent.GetAgentName() + "\n释放者ID: " + castAgent.GetId() + "\n目标者: " + targetAgent.GetAgentName() + "\n目标ID: " + targetAgent.GetId() + "\n伤害值: " + skillEvent.GetHurt() + "\n真实掉血值: " + skillEvent.GetHpOffset() + "\n");
        return skillEvent;
    }

    //计算普通攻击的伤害值
    /**
     * 1、()是左右皆整，只取整数，不需要的数字舍弃
        2、取整规则，是在公式结束最终生效的时候，去掉小数位，本身的属性（无论什么属性）不进行取整，但是最终结果取整
        3、伤害计算，(基础数值1 * 施放方提伤 * 受击方免伤)-受击方防御 = 实际掉血
        技能伤害：
        (基础伤害 * 施放方技能提伤 * 受击方技能免伤)-受击方魔御 = 实际掉血
     */
    protected int NormalAttack(TBLogicAgent attackAgent, TBLogicAgent defendAgent, int rate, bool isCrit, int natureHurtType)
    {
        TBActionPlayer actionPlayer = attackAgent.GetBattle().GetActionPlayer();
        // rate is the magicAttackRate passed in by the caller, added as flat attack before
        // artifacts double the total.
        int selfTotalAttack = attackAgent.GetAttack() + rate;//一次攻击的攻击力，特殊攻击的附加伤害需要一同算入

        if (attackAgent.IsArtifact)
        {
            selfTotalAttack *= 2;
        }

        // Artifacts and casters of battle type 1 or 3 are resisted by armor; every other battle
        // type is resisted by magic armor.
        int defentAgentDefend = 0; //受击方的防御
        if (attackAgent.IsArtifact)
        {
            defentAgentDefend = defendAgent.GetArmor();
        }
        else if (attackAgent.GetInfo().GetBattleType() == 1 || attackAgent.GetInfo().GetBattleType() == 3)
        {
            defentAgentDefend = defendAgent.GetArmor();
        }
        else
        {
            defentAgentDefend = defendAgent.GetMagicArmor();
        }

        // Defense can cut attack to no less than 10% of itself, truncated: attack 1000 against
        // defense 950 leaves 50, below 100, so 100 is used; against defense 500 it is 500.
        if ((selfTotalAttack - defentAgentDefend) < (int)(selfTotalAttack * 0.1))
        {
            selfTotalAttack = (int)(selfTotalAttack * 0.1);
        }
        else
        {
            selfTotalAttack = selfTotalAttack - defentAgentDefend;
        }

        // The reduced attack then goes through BattleParam with the cast and taken hurt rates, the
        // PVP rates, crit, one random draw and the nature type to give the final HP loss.
        int hurt = battleParam_.CalAttackLossHp(selfTotalAttack, attackAgent.GetCastHurtRate(), defendAgent.GetHurtRate(), attackAgent.GetPVPCastHurtRate(), defendAgent.GetPVPHurtRate(), isCrit, actionPlayer.GetRandValue(), natureHurtType);
        return hurt;
    }


    //计算技能(input已经算好了selfTotalAttack)
    protected int SkillAttack(int selfTotalAttack, TBLogicAgent attackAgent, TBLogicAgent defendAgent, bool isCrit, int natureHurtType)
    {
        TBActionPlayer actionPlayer = attackAgent.GetBattle().GetActionPlayer();
        // Skill damage uses the same inputs as normal attacks except the PVP hurt rates, which
        // this call does not pass.
        int hurt = battleParam_.CalMagicAttackLossHp(selfTotalAttack, attackAgent.GetCastHurtRate(), defendAgent.GetHurtRate(), isCrit, actionPlayer.GetRandValue(), natureHurtType);
        return hurt;
    }

    //计算技能(传入了具体属性类型)
    protected int SkillAttack(int rate, int isMagic, int magicAttackRate, TBLogicAgent attackAgent, TBLogicAgent defendAgent, AgentAttributeType attributeType, bool isCrit, int natureHurtType)
    {
        int selfValue = 0; //自身相关属性
        int addValue = 0;//被动额外提供的伤害

        BattleParam battleParam = TBBattleContext.GetInstance().GetBattleParam();

        // Picks the base: with none, rate itself is the flat amount; otherwise the caster's attack
        // (artifact attack for artifacts), max HP, armor or magic armor; any other type leaves 0.
        switch (attributeType)
        {
            case AgentAttributeType.none:
                selfValue = rate;
                break;
            case AgentAttributeType.attack:
                if (attackAgent.IsArtifact)
                {
                    selfValue = (attackAgent as TBLogicArtifactAgent).artifactInfo_.GetAttack();
                }
                else
                {
                    selfValue = (attackAgent.GetInfo()).GetAttack();
                }
                break;
            case AgentAttributeType.hp:
                selfValue = attackAgent.GetInfo().GetMaxHp();
                break;
            case AgentAttributeType.armor:
                selfValue = attackAgent.GetInfo().GetArmor();
                break;
            case AgentAttributeType.magicArmor:
                selfValue = attackAgent.GetInfo().GetMagicArmor();
                break;
            default:
                break;
        }
        // addValue keeps the pre-defense base plus the type bonus added below, and only drives the
        // 10% floor at the end.
        addValue = selfValue;

        int defentAgentDefend = 0; //受击方的防御
        if (attackAgent.IsArtifact)
        {
            defentAgentDefend = defendAgent.GetArmor();
        }
        else if (attackAgent.GetInfo().GetBattleType() == 1 || attackAgent.GetInfo().GetBattleType() == 3)
        {
            defentAgentDefend = defendAgent.GetArmor();
        }
        else
        {
            defentAgentDefend = defendAgent.GetMagicArmor();
        }

        // Flat amounts lose defense directly; attribute bases have defense taken off first and the
        // difference scaled by GetRate(rate).
        if (attributeType == AgentAttributeType.none)//值伤
        {
            selfValue -= defentAgentDefend;
        }
        else//非值伤
        {
            selfValue = BattleParam.GetInt(((selfValue - defentAgentDefend)) * battleParam.GetRate(rate));
        }

        /////////////////////////增加了类型伤害
        switch (isMagic)
        {
            case 0:
                selfValue += magicAttackRate;
                addValue += magicAttackRate;
                break;
            case 1:
                if (attackAgent.IsArtifact)
                {//神器的时候， 
                    selfValue = (int)(((attackAgent as TBLogicArtifactAgent).artifactInfo_.GetAttack() * battleParam.GetRate(magicAttackRate))) + selfValue;
                    addValue += (int)(((attackAgent as TBLogicArtifactAgent).artifactInfo_.GetAttack() * battleParam.GetRate(magicAttackRate)));
                }
                else
                {
                    selfValue = (int)(attackAgent.GetInfo().GetAttack() * battleParam.GetRate(magicAttackRate)) + selfValue;
                    addValue += (int)((attackAgent.GetInfo().GetAttack() * battleParam.GetRate(magicAttackRate)));
                }
                break;
            case 2:
                selfValue = (int)(attackAgent.GetInfo().GetMaxHp() * battleParam.GetRate(magicAttackRate)) + selfValue;
                addValue += (int)(attackAgent.GetInfo().GetMaxHp() * battleParam.GetRate(magicAttackRate));
                break;
            case 3:
                selfValue = (int)(attackAgent.GetInfo().GetArmor() * battleParam.GetRate(magicAttackRate)) + selfValue;
                addValue += (int)(attackAgent.GetInfo().GetArmor() * battleParam.GetRate(magicAttackRate));
                break;
            case 4:
                selfValue = (int)(attackAgent.GetInfo().GetMagicArmor() * battleParam.GetRate(magicAttackRate)) + selfValue;
                addValue += (int)(attackAgent.GetInfo().GetMagicArmor() * battleParam.GetRate(magicAttackRate));
                break;
        }
        // Floor at 10% of the undefended total: addValue 800 with selfValue 50 after defense gives
        // 80, and this also lifts a negative selfValue.
        if (selfValue < BattleParam.GetInt(addValue * 0.1))
        {
            selfValue = BattleParam.GetInt(addValue * 0.1);
        }
        return SkillAttack(selfValue, attackAgent, defendAgent, isCrit, natureHurtType);
    }

    //获取改变后该英灵的属性值
    public int GetChangeAttributeValue(TBLogicAgent target, int value, int rate, AgentAttributeType attributeType)
    {
        // Returns GetRate(rate) times the target's attribute of the given type, plus the flat
        // value, converted once through BattleParam.GetInt.
        int newValue = BattleParam.GetInt(battleParam_.GetRate(rate) * target.GetAttributeByType(attributeType, false) + value);
        return newValue;
    }


    //是否闪避
    protected bool IsDodge(int enemyDodgeRate, TBActionPlayer actionPlayer)
    {
        // The roll is the random value times 1000 through GetInt, so rates are in thousandths; a
        // rate of 1000 or more returns true whatever the roll.
        int randValue = BattleParam.GetInt(actionPlayer.GetRandValue() * 1000d);
        if (randValue < enemyDodgeRate || enemyDodgeRate >= 1000)
        {
            return true;
        }
        return false;
    }

    //是否暴击
    protected bool IsCrit(int selfCritRate, TBActionPlayer actionPlayer)
    {
        // Same thousandths scale as IsDodge, with its own random draw; a rate of 1000 or more
        // always crits.
        int randValue = BattleParam.GetInt(actionPlayer.GetRandValue() * 1000d);
        if (randValue < selfCritRate || selfCritRate >= 1000)
        {
            return true;
        }
        return false;
    }

    //得到属性的 增幅和压制
    protected int GetNatureHurtType(TBLogicAgent castAgent, TBLogicAgent targetAgent)
    {
        // Returns 0 for no effect, 1 for the boost case named by the comment below, 2 for the
        // reverse relation; artifact casters always get 0.
        if (castAgent.IsArtifact)
        {
            return 0;
        }
        int castNature = castAgent.GetInfo().GetNature();//释放者的属性
        int targetNature = targetAgent.GetInfo().GetNature();//目标的属性

        if (castNature != 0)
        {//释放者是万属性英灵的话，不考虑克制
            // For a non-zero caster nature: a target nature of 0, or the nature NATURE_MAP lists
            // for the caster, gives 1; a target whose NATURE_MAP entry is the caster's nature
            // gives 2; anything else falls through to 0.
            if (targetNature == 0 || BattleParam.NATURE_MAP[castNature] == targetNature)
            {//如果目标是万属性英灵 或者 有克制效果的话都为增幅。
                return 1;
            }
            else if (BattleParam.NATURE_MAP[targetNature] == castNature)
            {
                return 2;
            }
        }
        else
        {
            // A caster of nature 0 gets 2 against any non-zero nature and 0 against another nature
            // 0.
            if (targetNature != 0)
            {
                return 2;
            }
        }
        return 0;
    }
}
