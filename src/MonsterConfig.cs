/// <summary>
/// Monster config record filled by deserialization, with getters over its auto-properties. Init
/// must run after loading so that an unset rune level of 0 becomes 1.
/// </summary>
public class MonsterConfig
{
	public int monsterId { get; set; }

	public int connectId { get; set; }

	public int star { get; set; }

	public int level { get; set; }

	public BattleType battleType { get; set; }

	public int nature { get; set; }

	public int runesLevel { get; set; }

	public void Init()
	{
		// Only 0 is raised to 1; any negative value passes through unchanged.
		if (this.runesLevel == 0)
		{
			this.runesLevel = 1;
		}
	}

	public int GetRuneLevel()
	{
		return this.runesLevel;
	}

	public int GetId()
	{
		return this.monsterId;
	}

	public int GetConnectId()
	{
		return this.connectId;
	}

	public int GetStar()
	{
		return this.star;
	}

	public int GetLevel()
	{
		return this.level;
	}

	public int GetNature()
	{
		return this.nature;
	}

	public BattleType GetBattleType()
	{
		return this.battleType;
	}
}
