
// 召唤兽性格属性
[System.Serializable]
public class EidolonNature{
	public int id;
	public string name;
}


// 召唤兽英雄命途等级信息
public class HeroFateLevelInfo
{
	private int fateId_;        //命途id
	private int fateLevel_;     // 职业进度条阶级
	private JsonValue strengthenInfo_;  // 属性提升信息
	private int storyStar_ ;    // 故事终结星级
	
	/// <summary>
	/// Packs two numbers as star * 1000 + step; for example 3005 gives GetStar 3 and GetStarStep 5.
	/// </summary>
	private int starStep_ ;     //开启星阶 + 开启英雄Id

	public void Init(JsonValue json)
	{
		fateId_ = json.Get("fateId").GetInt() ;
		fateLevel_ = json.Get("fateLevel").GetInt () ;
		
		//纠错
		if (!json.Get ("strengthenInfo").IsNull ()) {
						// The value is turned back into text and parsed again, so it can hold
						// either a JSON object or a JSON string.
						strengthenInfo_ = JsonUtility.ToObjectFromJS (json.Get ("strengthenInfo").ToString()) ;
				}

		
		storyStar_ = json.Get ("storyStar").GetInt() ;
		starStep_ = json.Get("starStep").GetInt();

	}
	
	// 获取命途Id
	public int GetFateId()
	{
		return fateId_;
	}
	
	// 获取职业等级
	public int GetFateLevel()
	{
		return fateLevel_ ;
	}
	
	// 获取属性提升信息
	public JsonValue GetStrengthenInfo()
	{
		return strengthenInfo_;
	}
	
	//故事集星级	
	public string GetStoryStar()
	{
		// The star level is returned as text, not as a number.
		return storyStar_.ToString() ;
	}
	
	// 开启星阶
	public int GetStarStep()
	{
		return starStep_ % 1000 ;	
	} 
	
	//需要开启星 
	public int GetStar()
	{
		return starStep_ / 1000 ;
	}


	
}
