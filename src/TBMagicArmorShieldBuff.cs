/*
 * Shield buff that absorbs incoming hurt from a pool and ends itself by zeroing its life turns
 * once the pool is used up.
 */
using System;

public class TBMagicArmorShieldBuff:TBLogicBuff
{
	protected int magicArmorValue_;
	protected bool isValue_;

	public TBMagicArmorShieldBuff(TBLogicSkill skill):base(skill)
	{
		isValue_ = mValueType == ValueType.value;
		magicArmorValue_ = value_;
		isSendEvent_ = true;
	}

	public override void MergeBuff(TBLogicBuff buff)
	{
		lifeTurn_ = buff.GetLifeTurns();
		magicArmorValue_ = GetArmorShieldValue(buff.GetValue());

		SendMerge();
	}

	/// <summary>
	/// A non-value type is a per-mille rate of the mount agent's attribute: attribute 5000 at rate
	/// 200 gives 1000.
	/// </summary>
	protected int GetArmorShieldValue(int rate){
		int magicArmorVal = rate;
		if (!isValue_){
			magicArmorVal = BattleParam.GetInt(mountAgent_.GetAttributeByType((AgentAttributeType)mValueType,true)*rate*1.0/1000);
	    }
		return magicArmorVal;
	}

	protected override void DoMount ()
	{
		magicArmorValue_ = GetArmorShieldValue(value_);
	}

	/// <summary>
	/// Pool 100 against hurt 250 lets 150 through; pool 300 against hurt 100 absorbs it all and
	/// keeps 200.
	/// </summary>
	public int OnChangeHurt(int hurt)
	{
		int result = magicArmorValue_ - hurt;
		if(result>0){
			magicArmorValue_ = result;
			result = 0;
		}
		else{
			magicArmorValue_ = 0;
			lifeTurn_ = 0;
		}
		return -result;
	}
}
