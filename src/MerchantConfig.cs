/*
 * Describes one merchant tier from the businessman config: level, name, dialog, icon id as text,
 * an inclusive hero-level range and a RewardInfo built from the same JSON object.
 * ConsortiumManager groups these by Level and picks one by hero level.
 */
using UnityEngine;

public class MerchantConfig
{
	private int mLevel;
	private string mName;
	private string mDialog;
	private string mIcon;
	private RewardInfo mRewardInfo;
    private int mMinHeroLevel;
    private int mMaxHeroLevel;

	/// <summary>
	/// Leaves every field at its default, with the strings and reward null.
	/// </summary>
	public MerchantConfig(){}

	public MerchantConfig(JsonValue json){
		mLevel = json.Get("level").GetInt();
		mName = json.Get("name").GetString();
		mDialog = json.Get("dialog").GetString();
		mIcon = json.Get("icon").GetString();
		mMinHeroLevel = json.Get("minHeroLevel").GetInt();
		mMaxHeroLevel = json.Get("maxHeroLevel").GetInt();
		mRewardInfo = new RewardInfo(json);
	}

	public int Level{ get { return mLevel; } }
    public int MinHeroLevel { get { return mMinHeroLevel; } }
    public int MaxHeroLevel { get { return mMaxHeroLevel; } }
	public string Name{ get { return mName; } }
	public string Dialog{ get { return mDialog; } }
	public string Icon{ get { return mIcon; } }
	public RewardInfo GetRewardInfo{ get { return mRewardInfo; } }
}
