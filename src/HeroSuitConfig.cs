/*
 * Holds one hero suit definition, read from a JSON object in the constructor and exposed through
 * getters with no further processing.
 */
using System.Text;

public class HeroSuitConfig
{
	private const string MONSTER_NAME_PREFIX = "knapsack_item_";
	private int suitId_;
	private string name_;
	private string desc_;
	private string natureDesc_;
	private int heroId_;
	private int nature_;
	private int skillId_;
	/// <summary>
	/// Keeps the skills node itself as an unparsed JsonValue, and GetSkills hands back that same
	/// node.
	/// </summary>
	private JsonValue skills_;
	private int connectId_;
	private int maxStar_;

	public HeroSuitConfig (JsonValue json)
	{
		suitId_ = json.Get ("suitId").GetInt ();
		name_ = json.Get ("name").GetString ();
		// Name, desc and natureDesc are stored as read; unlike HeroPromoteStartConfig.GetDesc,
		// these getters do no language lookup.
		desc_ = json.Get ("desc").GetString ();
		natureDesc_ = json.Get ("natureDesc").GetString ();
		heroId_ = json.Get ("heroId").GetInt ();
		nature_ = json.Get ("nature").GetInt ();
		skillId_ = json.Get ("skillId").GetInt ();
		skills_ = json.Get ("skills");
		connectId_ = json.Get ("connectId").GetInt ();
		maxStar_ = json.Get ("maxStar").GetInt ();
	}

	public int GetMaxStar ()
	{
		return maxStar_;
	}

	public int GetId ()
	{
		return suitId_;
	}

	public string GetName ()
	{
		return name_;
	}

	public string GetDesc ()
	{
		return desc_;
	}

	public string GetNaturDesc ()
	{
		return natureDesc_;
	}

	public int GetHeroId ()
	{
		return heroId_;
	}

	public int GetNature ()
	{
		return nature_;
	}

	public int GetSkillId ()
	{
		return skillId_;
	}

	public JsonValue GetSkills ()
	{
		return skills_;
	}

	public int GetConnectId ()
	{
		return connectId_;
	}
}
