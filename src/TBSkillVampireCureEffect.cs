/// <summary>
/// Heals a target by GetRate(rate) times a damage value through DirectAddHp, with no be-cure
/// adjustment. The four-argument form takes the damage from the event's recorded hurt and stores a
/// new event built from it, carrying the heal, as its vampire extra.
/// </summary>
public class TBSkillVampireCureEffect : TBSkillEffect
{
    //吸血类
    public TBSkillVampireCureEffect()
    {

    }

    //处理吸血
    //1、对象：(释放者（业务逻辑上）吸血技能--火焰王）。需要作用于目标的本次技能产生的伤害
    //2、吸血计算隶属于技能本身（tips:烈火狂诗-->会产生第一次产生伤害和第二次伤害，这个技能的吸血值等于这两个伤害和的吸血值）
    //   举例说明：因为CastSkill阶段，已经把释放者当前所造成的伤害记录在TBSkillEvent当中，可以查到。
    // Tip: 吸血治疗的具体值会有降低,释放者会有额外会有回复技能效果
    public int HandlerVampireCureEffect(TBLogicAgent castAgent, TBLogicAgent targetAgent, int rate, TBSkillEvent skillEvent)
    {
        int hurt = skillEvent.GetHurt();
        int cureValue = HandlerVampireCureEffect(targetAgent, hurt, rate);

        TBSkillEvent vamper = new TBSkillEvent(skillEvent);
        vamper.SetHpOffset(cureValue);
        vamper.SetTarget(targetAgent.GetId());
        skillEvent.AddExtra("vampire", vamper);
        return cureValue;
    }


    public int HandlerVampireCureEffect(TBLogicAgent targetAgent, int hurt, int rate)
    {
        int cureValue = BattleParam.GetInt(battleParam_.GetRate(rate) * hurt);
        targetAgent.DirectAddHp(cureValue);//治疗
        return cureValue;
    }
}
