/*
 * Holds a hero promotion config row: an id, a language key for its text, and a cost string kept
 * raw until asked for.
 */
using UnityEngine;

public class HeroPromoteStartConfig
{
	private int id;
	private string descKey;
	private string costStr;

	public HeroPromoteStartConfig ()
	{
	}

	public HeroPromoteStartConfig (JsonValue json)
	{
		id = json.Get ("id").GetInt ();
		descKey = json.Get ("desc").GetString ();
		costStr = json.Get ("costInfo").GetString ();
	}

	public int GetId ()
	{
		return id;
	}

	public string GetDesc ()
	{
		return LanguageManager.GetInstance ().GetText (descKey);
	}

	/// <summary>
	/// Parses the stored costInfo string on every call instead of caching a parsed value.
	/// </summary>
	public JsonValue GetCostJson ()
	{
		return JsonUtility.ToObjectFromJS (costStr);
	}
}
