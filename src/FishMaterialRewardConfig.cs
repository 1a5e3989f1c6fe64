/// <summary>
/// 奖励渔具数据
/// </summary>
public class FishMaterialRewardConfig
{

	//优等级奖励
	int petEgg_;
	public int GetPetEgg(){
		return petEgg_;
	}

	int advancedPetEgg_;
	public int GetAdvancedPetEgg(){
		return advancedPetEgg_;
	}

	int petFood_;
	public int GetPetFood(){
		return petFood_;
	}
	int petGemFood_;
	public int GetPetGemFood(){
		return petGemFood_;
	}
	int petAdvancedFood_;
	public int GetPetAdvancedFood(){
		return petAdvancedFood_;
	}

	int treasureMap1_;
	public int GetTreasureMap1(){
		return treasureMap1_;
	}
	int treasureMap2_;
	public int GetTreasureMap2(){
		return treasureMap2_;
	}
	int treasureMap3_;
	public int GetTreasureMap3(){
		return treasureMap3_;
	}
	int treasureMap4_;
	public int GetTreasureMap4(){
		return treasureMap4_;
	}
	/// <summary>
	/// Set only by Save, so it is null until the first Save or SetMaterialCount call on this
	/// object.
	/// </summary>
	JsonValue resultJson;
		

	/// <summary>
	/// Resets every count to zero and saves at once, overwriting the nine named counts in the player's material log.
	/// </summary>
	public void Init()
	{
		petEgg_ = 0;
		advancedPetEgg_ = 0;
		petFood_ = 0;
		petGemFood_=0;
		petAdvancedFood_=0;

		treasureMap1_ = 0;
		treasureMap2_ = 0;
		treasureMap3_ = 0;
		treasureMap4_ = 0;
		Save();
	}
		
	public void Load()
	{
		// This is the same per-player log that FishMaterialConfigManager reads and writes.
		JsonValue result = BJUtility.ReadJsonFromFile(GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetGpId()));
		if(result == null || result.IsNull())
		{
			// This JsonValue stays local and is never written. The counts keep their current
			// values, which are all zero on a new object.
			result = new JsonValue();
			result.Add("id", "sfsfsfsfeas");
		}
		else
		{
			// These key names match the ones Save writes, so a log written by Save loads back into
			// the same fields.
			petEgg_=result.Get("PetEgg").GetInt();
			advancedPetEgg_=result.Get("AdvancedPetEgg").GetInt();
			petFood_=result.Get("PetFood").GetInt();
			petGemFood_=result.Get("PetGemFood").GetInt();
			petAdvancedFood_=result.Get("PetAdvancedFood").GetInt();
			treasureMap1_=result.Get("TreasureMap1").GetInt();
			treasureMap2_=result.Get("TreasureMap2").GetInt();
			treasureMap3_=result.Get("TreasureMap3").GetInt();
			treasureMap4_=result.Get("TreasureMap4").GetInt();
		}
	}

	/// <summary>
	/// Starts from the saved log, so resultJson holds the whole log as last saved.
	/// </summary>
	public void Save()
	{
        // When no log exists yet, it starts from an empty JsonValue, so the first save creates a
        // file holding just the nine named keys.
        resultJson = BJUtility.ReadJsonFromFile(GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetGpId())) ?? new JsonValue();
		resultJson.Add("PetEgg",petEgg_);
		resultJson.Add("AdvancedPetEgg",advancedPetEgg_);
		resultJson.Add("PetFood",petFood_);
		resultJson.Add("PetGemFood",petGemFood_);
		resultJson.Add("PetAdvancedFood",petAdvancedFood_);
		resultJson.Add("TreasureMap1", treasureMap1_);
		resultJson.Add("TreasureMap2", treasureMap2_);
		resultJson.Add("TreasureMap3", treasureMap3_);
		resultJson.Add("TreasureMap4", treasureMap4_);
		// Writes to the same per-player path the manager uses; numeric-id entries there are kept
		// beside these named keys.
		BJUtility.WriteJsonToFile(resultJson,GlobalConfig.GetMaterialLogPath(PlayerInfo.GetInstance().GetGpId()));
	}
	

	/// <summary>
	/// Maps an item id to its counter: 2001–2002 are eggs, 2101–2103 are foods and 1501–1504 are
	/// treasure maps. Any other id, for example 1505, returns 0.
	/// </summary>
	public int GetMaterialCount(int type)
	{
		int val = 0;
		switch(type)
		{
			case 2001:
				val = GetPetEgg();
				break;
			case 2002:
				val = GetAdvancedPetEgg();
				break;
			case 2101:
				val = GetPetFood();
				break;
			case 2102:
				val = GetPetGemFood();
				break;
			case 2103:
				val = GetPetAdvancedFood();
				break;
			
			case 1501:
				val = GetTreasureMap1();
				break;
			case 1502:
				val = GetTreasureMap2();
				break;
			case 1503:
				val = GetTreasureMap3();
				break;
			case 1504:
				val = GetTreasureMap4();
				break;
			default:
				break;
		}
		return val;
	}


    /// <summary>
    /// Uses the same id mapping as GetMaterialCount. An unknown id changes no field, but the call
    /// still goes on to save.
    /// </summary>
    public void SetMaterialCount(int type, int val)
    {
        switch (type)
        {
            case 2001:
                petEgg_ = val;
                break;
            case 2002:
                advancedPetEgg_ = val;
                break;
            case 2101:
                petFood_ = val;
                break;
            case 2102:
                petGemFood_ = val;
                break;
            case 2103:
                petAdvancedFood_ = val;
                break;

            case 1501:
                treasureMap1_ = val;
                break;
            case 1502:
                treasureMap2_ = val;
                break;
            case 1503:
                treasureMap3_ = val;
                break;
            case 1504:
                treasureMap4_ = val;
                break;

            default:
                break;
        }
        // Every call rewrites the whole log, so setting several counts costs one file write each.
        Save();

    }

	/// <summary>
	/// Returns the JSON that the last Save built, not a fresh read of the file.
	/// </summary>
	public JsonValue GetRewardInfoJson()
	{
		return resultJson;
	}
}
