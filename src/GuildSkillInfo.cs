using Base;
/// <summary>
/// Holds one skill's member data, meaning id and level, and its guild data, meaning id and stored
/// max level. These are filled by separate Init calls, and whichever half is never set stays 0.
/// </summary>
public class GuildSkillInfo 
{
	private int mMemberSkillId;			//技能Id
	private int mLevel;					//等级
	private int mSocietySkillId;		//技能Id
	private int mMaxLevel;				//帮派技能存储最大等级
	
	public GuildSkillInfo () 
	{
	}
	
	public void InitMember(JsonValue jsonData)
	{
		// A missing or null key leaves the field unchanged, so partial data keeps earlier values.
		if(!jsonData.Get("skillId").IsNull())
			mMemberSkillId = jsonData.Get("skillId").GetInt();
		if(!jsonData.Get("level").IsNull())
			mLevel = jsonData.Get("level").GetInt();

	}
	
	/// <summary>
	/// 获取技能Id
	/// </summary>
	public int GetMemberSkillId()
	{
		return mMemberSkillId;
	}
	
	/// <summary>
	/// Gets the level.
	/// </summary>
	/// <returns>The level.</returns>
	public int GetLevel()
	{
		return mLevel;
	}
	
	/// <summary>
	/// Inits the member.
	/// </summary>
	/// <param name="guildSkillId">Guild skill identifier.</param>
	/// <param name="guildSkillLevel">Guild skill level.</param>
	public void InitMember(int guildSkillId, int guildSkillLevel)
	{
		// The ints pass through a JsonValue and are read back, so they end up in the same fields
		// as with the JSON overload.
		JsonValue jsonData = new JsonValue();

		jsonData.Add("skillId",guildSkillId);
		jsonData.Add("level",guildSkillLevel);
		
		mMemberSkillId = jsonData.Get("skillId").GetInt();
		mLevel = jsonData.Get("level").GetInt();
	}

	/// <summary>
	/// Inits the society.
	/// </summary>
	/// <param name="jsonData">JSON data.</param>
	public void InitSociety(JsonValue jsonData)
	{
		if(!jsonData.Get("skillId").IsNull())
			mSocietySkillId = jsonData.Get("skillId").GetInt();
		// maxLevel is the highest level the guild has stored for this skill, separate from the
		// member's own level.
		if(!jsonData.Get("maxLevel").IsNull())
			mMaxLevel = jsonData.Get("maxLevel").GetInt();
		
	}
	
	/// <summary>
	/// 获取技能Id
	/// </summary>
	public int GetSocietySkillId()
	{
		return mSocietySkillId;
	}
	
	public int GetMaxLevel()
	{
		return mMaxLevel;
	}
	
	public void InitSociety(int guildSkillId, int guildSkillMaxLevel)
	{
		JsonValue jsonData = new JsonValue();
		
		jsonData.Add("skillId",guildSkillId);
		jsonData.Add("maxLevel",guildSkillMaxLevel);
		
		mSocietySkillId = jsonData.Get("skillId").GetInt();
		mMaxLevel = jsonData.Get("maxLevel").GetInt();
	}
}
