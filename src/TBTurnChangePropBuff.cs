/*
 * Changes the mount agent's attributes turn by turn from extraData.propUps. It keeps a running
 * total per attribute, so the full change is reverted when the buff is unmounted.
 */
using UnityEngine;

public class TBTurnChangePropBuff:TBLogicBuff
{
	protected TBSkillChangeVarEffect mSkillEffect_;
	protected JsonValue mPropUpsJson;
	/// <summary>
	/// Running totals indexed by attribute type, so every type used must be below 15.
	/// </summary>
	private int[] mAllValues = new int[15];
	protected int mTurnCount = 0;
	

	public TBTurnChangePropBuff(TBLogicSkill skill):base(skill)
	{
		InitAttributeData();
		//更改属性效果
		mSkillEffect_ = TBSkillEffectFactory.GetInstance().GetSkillEffect(SkillEffectType.changeVar) as TBSkillChangeVarEffect;
		if(mSkillEffect_ == null){
			BJDebug.LogErrorWithStackTrace("TBSkillEffectFactory create TBPropEffect error");
		}
	}

	protected override bool OnSettleBuffImpl(){
		// The turn counter keys propUps, which holds flat type/value pairs. With
		// {"2":[3,100,5,-50]}, the second settle adds 100 to attribute 3 and -50 to attribute 5,
		// and both amounts are added to the totals.
		mTurnCount ++;
		if(mPropUpsJson == null){
			return false;
		}
		JsonValue turnData = mPropUpsJson.Get(mTurnCount.ToString());
		if(turnData.IsNull()){
			return false;
		}
		int length = turnData.GetLength()/2;
		for (int i = 0; i < length; i ++){
			int propType = turnData.Get(2*i).GetInt();
			int turnValue = turnData.Get(2*i + 1).GetInt();
			if(turnValue != 0)
			{
				mSkillEffect_.ChangeVarEffectByRate(mountAgent_,turnValue,(AgentAttributeType)propType);
				mAllValues[propType] += turnValue;
			}
		}
		return false;
	}

	public override void MergeBuff (TBLogicBuff buff)
	{
		base.MergeBuff (buff);
	}

	override protected void DoUnMount()
	{
		ChangeVar(true);
	}

	protected void InitAttributeData(){
		JsonValue data = skillInfo_.GetBuffData();
		JsonValue extraData = data.Get("extraData");
		if (extraData != null && !extraData.IsNull())
		{
			mPropUpsJson = extraData.Get("propUps");
		}
	}

	protected void ChangeVar(bool isRevert){
		// Starts at 1, so a total stored under type 0 is never reverted.
		for (int i = 1; i < mAllValues.Length; i ++) {
			int diffValue = isRevert ? -mAllValues [i] : mAllValues [i];
			if (diffValue != 0) {
				mSkillEffect_.ChangeVarEffectByRate (mountAgent_, diffValue, (AgentAttributeType)i);
			}	
		}

	}

	/// <summary>
	/// Per-type difference: the other buff's totals minus this buff's totals.
	/// </summary>
	protected int[] GetOffSetAttribute(TBTurnChangePropBuff targetBuff){
		int[] result = new int[15];
		for (int i=0; i < result.Length; i++) {
			result [i] = targetBuff.mAllValues [i] - mAllValues [i];
		}
		return result;
	}
}
