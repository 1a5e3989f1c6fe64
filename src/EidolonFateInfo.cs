/*
 * Holds one fate record whose public properties Newtonsoft.Json can fill, keeping the id list as a
 * JSON array string that Init parses into a list of ints.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
public class EidolonFateInfo
{

	[JsonIgnore]
	private List<int> tEidolonIdArray;
	public EidolonFateInfo()
	{

	}

	public int eidolonId { get; set;}

	public string desc { get; set;}

	public int fateId { get; set;}

	public string tEidolonIds { get; set;}

	/// <summary>
	/// Call Init after tEidolonIds is set; until then GetTEidolonIdArray returns null.
	/// </summary>
	public void Init()
    {
		tEidolonIdArray= JsonConvert.DeserializeObject<List<int>>(tEidolonIds);
	}

	public List<int> GetTEidolonIdArray()
    {
		return tEidolonIdArray;
    }

	public int GetEidolonID()
    {
		return eidolonId;
    }
	
    public int GetFateId() {
		return fateId;
    }

	public string GetDesc()
    {
		return desc;
    }

	public string GetTEidolonIds()
    {
		return tEidolonIds;
    }
}
