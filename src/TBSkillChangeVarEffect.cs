
/// <summary>
/// 改变属性技能效果
/// </summary>
public class TBSkillChangeVarEffect : TBSkillEffect {
	
	
	public TBSkillChangeVarEffect()
		: base()
	{
		
			
	}

    /// <summary>
    /// The rate goes unchanged to the target info's ChangeAttributeByType, and that call's result
    /// is returned; no roll happens here.
    /// </summary>
    public int ChangeVarEffectByRate(TBLogicAgent targetAgent, int rate, AgentAttributeType attributeType)
    {
        return targetAgent.GetInfo().ChangeAttributeByType(attributeType, rate);
    }






}
