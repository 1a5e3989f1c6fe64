/*
 * Carries two long values that the constructor reads from a JSON object; both stay reassignable
 * afterwards through the NextOpenTime and WishEndTime properties.
 */
using UnityEngine;
public class HeroAdvanceStarInfo
{
	private long mNextOpenTime;

	private long mWishEndTime;

	public long NextOpenTime
	{
		get
		{
			return this.mNextOpenTime;
		}
		set
		{
			this.mNextOpenTime = value;
		}
	}

	public long WishEndTime
	{
		get
		{
			return this.mWishEndTime;
		}
		set
		{
			this.mWishEndTime = value;
		}
	}

	/// <summary>
	/// Each field is read with JsonUtility.GetLong under its camel-case key, with 0L as the third
	/// argument.
	/// </summary>
	public HeroAdvanceStarInfo(JsonValue json)
	{
		this.mNextOpenTime = JsonUtility.GetLong(json, "nextOpenTime", 0L);
		this.mWishEndTime = JsonUtility.GetLong(json, "wishEndTime", 0L);
	}
}
