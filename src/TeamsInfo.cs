/*
 * Holds one team slot read from JSON: a member id, a hero flag and grid coordinates.
 */
using System.Text;

public class TeamsInfo
{
	private string memberId_;
	private int isHero_;
	private int posX_;
	private int posY_;

	public TeamsInfo (JsonValue json)
	{
		memberId_ = json.Get ("memberId").GetString ();
		isHero_ = json.Get ("isHero").GetInt ();
		posX_ = json.Get ("posX").GetInt ();
		posY_ = json.Get ("posY").GetInt ();
	}

	public string GetMemberId ()
	{
		return memberId_;
	}

	/// <summary>
	/// Any positive isHero counts as a hero; zero or negative does not.
	/// </summary>
	public bool GetIsHero ()
	{
		return isHero_ > 0 ? true : false;
	}

	public int GetPosX ()
	{
		return posX_;
	}

	public int GetPosY ()
	{
		return posY_;
	}
}
