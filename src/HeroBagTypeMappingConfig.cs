/*
 * Maps hero ids to bag types from a JSON row whose heroMappingInfo field is a JSON string holding
 * an array. The row's own type serves as the fallback for unmapped heroes.
 */
using System.Collections.Generic;
public class HeroBagTypeMappingConfig
{
	private int type_;

	private JsonValue heroMappingInfo_;

	private Dictionary<int, int> heroMappingMap_ = new Dictionary<int, int>();

	public HeroBagTypeMappingConfig(JsonValue json)
	{
		this.type_ = json.Get("type").GetInt();
		this.heroMappingInfo_ = JsonUtility.ToObjectFromJS(json.Get("heroMappingInfo").GetString());
		for (int i = 0; i < this.heroMappingInfo_.GetLength(); i++)
		{
			// Indexer assignment rather than Add, so a repeated heroId keeps its last type instead
			// of throwing.
			this.heroMappingMap_[this.heroMappingInfo_.Get(i).Get("heroId").GetInt()] = this.heroMappingInfo_.Get(i).Get("type").GetInt();
		}
	}

	public Dictionary<int, int> GetHeroMappingInfoMap()
	{
		return this.heroMappingMap_;
	}

	/// <summary>
	/// Throws KeyNotFoundException for an unmapped hero, whereas GetTypeByHeroId falls back to
	/// type_.
	/// </summary>
	public int GetHeroBagTypeByHeroId(int heroId)
	{
		return this.heroMappingMap_[heroId];
	}

	/// <summary>
	/// Hides object.GetType(), so through this class's type the call returns the int row type.
	/// </summary>
	public int GetType()
	{
		return this.type_;
	}

	public JsonValue GetHeroMappingInfo()
	{
		return this.heroMappingInfo_;
	}

	public int GetTypeByHeroId(int id)
	{
		if (this.heroMappingMap_.ContainsKey(id))
		{
			return this.heroMappingMap_[id];
		}
		return this.type_;
	}
}
