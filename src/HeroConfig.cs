/*
 * Config record for one hero, read from a JSON row: id, battle type, nature, an isLong flag kept
 * as an int, description and skill ids. The skills field is a string holding a JSON array, which
 * the constructor parses and copies into an int list once.
 */
using System.Collections.Generic;
using UnityEngine;
public class HeroConfig
{
	private int mHeroId;

	private int mBattleType;

	private int mNature;

	private int mIsLong;

	private JsonValue mSkills;

	private List<int> mSkillList;

	private string desc_;

	public HeroConfig(JsonValue json)
	{
		this.mHeroId = json.Get("heroId").GetInt();
		this.mNature = json.Get("nature").GetInt();
		this.mIsLong = json.Get("isLong").GetInt();
		this.desc_ = json.Get("desc").GetString();
		this.mSkillList = new List<int>();
		this.mSkills = JsonUtility.ToObjectFromJS(json.Get("skills").GetString());
		for (int i = 0; i < this.mSkills.GetLength(); i++)
		{
			this.mSkillList.Add(this.mSkills.Get(i).GetInt());
		}
		this.mBattleType = json.Get("battleType").GetInt();
	}

	public int GetId()
	{
		return this.mHeroId;
	}

	public List<int> GetSkills()
	{
		return this.mSkillList;
	}

	public int GetBattleType()
	{
		return this.mBattleType;
	}

	public int GetNature()
	{
		return this.mNature;
	}

	public int GetIsLong()
	{
		return this.mIsLong;
	}

	public string GetDesc()
	{
		return this.desc_;
	}
}
