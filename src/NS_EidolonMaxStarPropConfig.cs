/*
 * Two records read from JSON: one config row holding the level, property type, strengthen amount,
 * stone cost and initial star, and one set of counters for five attributes, each the number of
 * stones already added to it.
 */
using UnityEngine; 

/// <summary>
/// @Desc: 英灵最大化加点配置类
/// </summary>
public class NS_EidolonMaxStarPropConfig {
	public int mLevel;
	public BattlePropType mPropType;
	public int mStrengthen;
	public int mCostStoneNum;
	public int mInitStar;


	public NS_EidolonMaxStarPropConfig(JsonValue json)
	{
        mInitStar = json.Get("eidolonInitStar").GetInt();
		mLevel = json.Get("level").GetInt();
		// The integer is cast straight to BattlePropType, with no check that the value is one of
		// the enum's members.
		mPropType = (BattlePropType)json.Get("propType").GetInt();
		mStrengthen = json.Get("strengthen").GetInt();
		mCostStoneNum = json.Get("costStoneNum").GetInt();
	}
}

public class EidolonMaxStarProp
{
    /// <summary>
    /// 每个属性已投加石头的个数
    /// </summary>
    public int mAttackLevel;
	public int mHpLevel;
	public int mArmorLevel;
	public int mMagicAttackLevel;
	public int mMagicArmorLevel;

    public EidolonMaxStarProp(JsonValue jsonData)
	{
        // Each counter is read from its own key, one key per attribute.
        mAttackLevel = jsonData.Get("attackLevel").GetInt();
        mHpLevel = jsonData.Get("hpLevel").GetInt();
        mArmorLevel = jsonData.Get("armorLevel").GetInt();
        mMagicAttackLevel = jsonData.Get("magicAttackLevel").GetInt();
        mMagicArmorLevel = jsonData.Get("magicArmorLevel").GetInt();
    }

}
