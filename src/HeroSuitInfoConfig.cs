/*
 * Holds one suit bonus row for a suit at a given equipment count, with a string key combining both
 * so rows can be found by suit and count.
 */
using UnityEngine;

public class HeroSuitInfoConfig
{
	private int id_;
	private int suitId_;
	private int equipmentNum_;
	private JsonValue strengthenInfo_;

	public HeroSuitInfoConfig (JsonValue json)
	{
		id_ = json.Get ("id").GetInt ();
		suitId_ = json.Get ("suitId").GetInt ();
		equipmentNum_ = json.Get ("equipmentNum").GetInt ();
		strengthenInfo_ = json.Get ("strengthenInfo");
	}

	public int GetId ()
	{
		return id_;
	}

	public int GetSuitId ()
	{
		return suitId_;
	}

	public int GetEquipmentNum ()
	{
		return equipmentNum_;
	}

	public JsonValue GetStrengthenInfo ()
	{
		return strengthenInfo_;
	}

	public string GetSuitInfoKey ()
	{
		return suitId_.ToString () + "_" + equipmentNum_.ToString ();
	}

	/// <summary>
	/// Builds the same key as GetSuitInfoKey from loose values; for example, suitId 12 with
	/// equipmentNum 3 gives 12_3.
	/// </summary>
	public static string GetSuitInfoByKey (int suitId, int equipmentNum)
	{
		return suitId.ToString () + "_" + equipmentNum.ToString ();
	}

	public static string GetGrayAtlasName ()
	{
		return "suit_icons_gray";
	}
}
