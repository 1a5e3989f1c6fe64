/*
 * Two config records parsed from JSON rows: an equipment suit upgrade step (source suit, next
 * suit, cost and success rates) and a hero's growth values at a given star. Each constructor reads
 * every field once, and getters expose the values. The cost info and success rates arrive as
 * strings holding JSON, so they are parsed a second time before use.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipUpgradeConfig {
	
	private int mSuitId;
	private int mNextSuitId;
	
	//升级需要的花费
	private RewardInfo mCostInfo;
	
	//成功概率
	private List<int> mSuccessRate = new List<int>();
	
	public EquipUpgradeConfig(JsonValue json){
		mSuitId = json.Get("suitId").GetInt();
		mNextSuitId = json.Get("nextSuitId").GetInt();
		mCostInfo = RewardInfo.CreateCostInfo(JsonUtility.ToObjectFromJS(json.Get("costInfo").GetString()));
		
		JsonValue successRateArray = JsonUtility.ToObjectFromJS(json.Get("successRate").GetString());
		JsonUtility.CopyJsonToIntList(successRateArray, mSuccessRate);
	}
	
	public int GetNextSuitId(){
		return mNextSuitId;
	}
	
	public int GetSuitId(){
		return mSuitId;
	}
	
	public RewardInfo GetCostInfo(){
		return mCostInfo;
	}
	
	/// <summary>
	/// Returns the internal list itself, so changes made by callers affect this config.
	/// </summary>
	public List<int> GetSuccessRate(){
		return mSuccessRate;
	}
}


public class HeroAdvanceGrowthConfig{

	private int mHeroId;

	//星级
	private int mStarId;
	
	private int mLevel;
	
	//武力成长
	private float mAttackGrowth;
	
	//智力成长
	private float mArmorGrowth;
	
	//体力成长
	private float mHpGrowth;
	
	//法力成长
	private float mMagicAttackGrowth;
	
	//气势成长
	private float mMagicArmorGrowth;
	
	public HeroAdvanceGrowthConfig(JsonValue json){
		this.mHeroId = json.Get("heroId").GetInt();
		this.mStarId = json.Get("star").GetInt();
		this.mLevel = json.Get("level").GetInt();
		this.mAttackGrowth = json.Get("attackGrowth").GetFloat();
		this.mArmorGrowth = json.Get("armorGrowth").GetFloat();
		this.mHpGrowth = json.Get("hpGrowth").GetFloat();
		this.mMagicAttackGrowth = json.Get("magicAttackGrowth").GetFloat();
		this.mMagicArmorGrowth = json.Get("magicArmorGrowth").GetFloat();
	}

	/// <summary>
	/// Lookup key for a hero and star; for example, hero 101 at star 3 gives "101_3".
	/// </summary>
	static public string GetAdvGrowthKey (int heroId, int star){
		return heroId + "_" + star;
	}
	
	public int GetLevel(){
		return mLevel;
	}
	
	public int GetHeroId(){
		return mHeroId;
	}
	
	public int GetStar(){
		return mStarId;
	}
	
	public float GetAttackGrowth(){
		return mAttackGrowth;
	}
	
	/// <summary>
	/// Maps property type 1 to attack, 2 to HP, 3 to armor and 4 to magic armor growth; any other
	/// type gives 0.
	/// </summary>
	public float GetPropByType(int propType){
		switch(propType){
		case 1:
			return mAttackGrowth;
		case 3:
			return mArmorGrowth;
		case 2:
			return mHpGrowth;
		case 4:
			return mMagicArmorGrowth;
		default:
			return 0;
		}
	}
}
