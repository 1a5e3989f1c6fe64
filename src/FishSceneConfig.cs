/*
 * Per-scene fishing settings filled from one JSON entry by Init. maxFishTime_ is read through
 * JsonUtility.GetInt with its current value of 30 as the default; the other scalars use direct Get
 * calls.
 */
using System.Collections.Generic;

public class FishSceneConfig
{
	public List<int> countCostMoneys_ = new List<int>();

	public int maxFishTime_ = 30;

	public int bulletMaxCount_;

	public float generateTime_;

	public float sceneSpeedRate_;

	public int id_;

	public float sceneDampFactor_;

	public int addCoin_;

	public int addMoney_;

	public int costCoin_;

	public int maxCount_;

	public int treasureCount_;

	public JsonValue material_;

	public void Init(JsonValue json)
	{
		bulletMaxCount_ = json.Get("bulletMaxCount").GetInt();
		id_ = json.Get("sceneId").GetInt();
		generateTime_ = json.Get("generateTime").GetFloat();
		sceneSpeedRate_ = json.Get("sceneSpeedRate").GetFloat();
		sceneDampFactor_ = json.Get("sceneDampFactor").GetFloat();
		addCoin_ = json.Get("addCoin").GetInt();
		addMoney_ = json.Get("addMoney").GetInt();
		costCoin_ = json.Get("costCoin").GetInt();
		maxCount_ = json.Get("maxCount").GetInt();
		// Fills countCostMoneys_ from the entry's countCostMoney list.
		BJUtility.GetListValues(json, countCostMoneys_, "countCostMoney");
		treasureCount_ = json.Get("treasureCount").GetInt();
		maxFishTime_ = JsonUtility.GetInt(json, "maxFishTime", maxFishTime_);
		material_ = json.Get("material");
	}

	/// <summary>
	/// Looks up the cost for the given count in countCostMoneys_ through BJUtility.GetArrayValue.
	/// </summary>
	public int GetCountCostMoney(int costCount)
	{
		return BJUtility.GetArrayValue(countCostMoneys_, costCount);
	}

	public int GetSceneID()
	{
		return id_;
	}
}
