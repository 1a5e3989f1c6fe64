/*
 * Represents one owned equipment piece, built either from a JSON object or from explicit values.
 * It resolves its configs through the HeroManager singleton: the equipment config by equipment id,
 * the step config by id and step, and the suit config by the equipment's suit id. The suit's skill
 * id list is parsed once during construction, and the enchant level is derived from accumulated
 * exp against the category's enchant thresholds. Other methods compute a weighted sort value,
 * count same-suit pieces in the manager's suit map to pick the active suit bonus, and choose a
 * name color per suit id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class HeroEquipmentInfo
{
	private const string HERO_EQUIPMENT_ICON = "equipment_icon";

	/// <summary>
	/// The three weights pack suit, star and step into one decimal number in
	/// GetEquipmentComBatValue.
	/// </summary>
	private const int SUIT_PARAM = 100000;

	private const int STAR_PARAM = 1000;

	private const int STEP_PARAM = 10;

	private string id_;

	private int equipmentId_;

	private int step_;

	private int star_;

	private JsonValue extraProp_;

	private int level_;

	private int enchantExp_;

	private int enchantLv_;

	private HeroEquipmentConfig equipmentConfig_;

	private HeroEquipmentStepConfig equipmentStepConfig_;

	private HeroEquipmentUpgradeConfig upgradeConfig_;

	private HeroSuitConfig suitConfig_;

	private HeroSuitInfoConfig suitInfoConfig_;

	private HeroInfo heroInfo_;

	/// <summary>
	/// Reused result map for GetSuitInfoBySuitId, refilled on each call.
	/// </summary>
	private Dictionary<int, HeroSuitInfoConfig> curSuitInfoMap_ = new Dictionary<int, HeroSuitInfoConfig>();

	private List<int> curSkillIdList_ = new List<int>();

	public HeroEquipmentInfo(JsonValue json)
	{
		this.id_ = json.Get("id").GetString();
		this.equipmentId_ = json.Get("equipmentId").GetInt();
		this.step_ = json.Get("step").GetInt();
		this.star_ = json.Get("star").GetInt();
		this.extraProp_ = json.Get("extraProp");
		this.enchantExp_ = json.Get("exp").GetInt();
		// Must follow the equipmentId_ and exp reads, because ParseEnchantLv looks up the category
		// from equipmentId_ and compares enchantExp_.
		this.enchantLv_ = this.ParseEnchantLv();
		this.equipmentConfig_ = HeroManager.GetInstance().GetEquipmentByType(this.equipmentId_);
		this.equipmentStepConfig_ = HeroManager.GetInstance().GetEquipmentStepByKey(this.equipmentId_, this.step_);
		this.level_ = json.Get("level").GetInt();
		// Needs equipmentConfig_ resolved first. InitSuitSkill then needs suitConfig_, so this
		// order must hold.
		this.suitConfig_ = HeroManager.GetInstance().GetHeroSuitById(this.equipmentConfig_.GetSuitId());
		this.InitSuitSkill();
	}

	/// <summary>
	/// Builds from explicit values. star_, enchantExp_ and enchantLv_ keep their default 0 here, so
	/// GetStar and GetEnchantLv return 0 and IsZero depends only on step and level.
	/// </summary>
	public HeroEquipmentInfo(string id, int equipmentid, int step, JsonValue extraProp, int upgradeLv)
	{
		this.id_ = id;
		this.equipmentId_ = equipmentid;
		this.step_ = step;
		this.extraProp_ = extraProp;
		this.equipmentConfig_ = HeroManager.GetInstance().GetEquipmentByType(this.equipmentId_);
		this.equipmentStepConfig_ = HeroManager.GetInstance().GetEquipmentStepByKey(equipmentid, step);
		this.level_ = upgradeLv;
		this.suitConfig_ = HeroManager.GetInstance().GetHeroSuitById(this.equipmentConfig_.GetSuitId());
		this.InitSuitSkill();
	}

	/// <summary>
	/// The suit's skills value is a JSON string holding an int array. Each id is appended in array
	/// order.
	/// </summary>
	private void InitSuitSkill()
	{
		JsonValue jsonValue = JsonUtility.ToObjectFromJS(this.suitConfig_.GetSkills().GetString());
		for (int i = 0; i < jsonValue.GetLength(); i++)
		{
			this.curSkillIdList_.Add(jsonValue.Get(i).GetInt());
		}
	}

	public List<int> GetSuitSkillIdList()
	{
		return this.curSkillIdList_;
	}

	/// <summary>
	/// Creates a BattleSkill for the suit's skill id using the current hero's star from HeroManager
	/// when it reaches the skill's unlock star, otherwise star 0. With unlock star 3, hero star 2
	/// gives 0 and hero star 4 gives 4.
	/// </summary>
	public BattleSkill GetSuitChangeShapSkill()
	{
		int skillId = this.suitConfig_.GetSkillId();
		SkillConfig skillMapByID = SkillManager.GetInstance().GetSkillMapByID(skillId);
		int star = 0;
		if (HeroManager.GetInstance().GetHeroInfo().GetStar() >= skillMapByID.GetUnlockStar())
		{
			star = HeroManager.GetInstance().GetHeroInfo().GetStar();
		}
		BattleSkill battleSkill = new BattleSkill();
		battleSkill.Init(skillId, star, 0);
		return battleSkill;
	}

	public int GetUpgradeLevel()
	{
		return this.level_;
	}

	public string GetId()
	{
		return this.id_;
	}

	public int GetEquipmentId()
	{
		return this.equipmentId_;
	}

	public int GetStep()
	{
		return this.step_;
	}

	public void SetStep(int val)
	{
		this.step_ = val;
	}

	public int GetStar()
	{
		return this.star_;
	}

	public int GetLimitLv()
	{
		return this.equipmentConfig_.GetLevelLimit();
	}

	public string GetName()
	{
		return this.equipmentConfig_.GetName();
	}

	public int GetSuitId()
	{
		return this.equipmentConfig_.GetSuitId();
	}

	public JsonValue GetExtraProp()
	{
		return this.extraProp_;
	}

	public bool IsZero()
	{
		// True only for step 0, upgrade level 1 and no enchant exp; star is not checked.
		return this.step_ == 0 && this.level_ == 1 && this.enchantExp_ == 0;
	}

	/// <summary>
	/// Returns index i when exp lies in [threshold i, threshold i+1), or the last index once the
	/// scan reaches it. With thresholds 0, 100, 300, exp 150 fails at i 0 and matches at i 1; exp
	/// 500 reaches index 2. An empty array returns 0.
	/// </summary>
	public int ParseEnchantLv()
	{
		EquipmentEnchantConfig[] equipEnchantConfigs = HeroManager.GetInstance().GetEquipEnchantConfigs(this.GetEquipmentCategroyInt());
		for (int i = 0; i < equipEnchantConfigs.Length; i++)
		{
			int upgradeExp = equipEnchantConfigs[i].GetUpgradeExp();
			if (i >= equipEnchantConfigs.Length - 1)
			{
				return i;
			}
			int nextUpgradeExp = equipEnchantConfigs[i + 1].GetUpgradeExp();
			if (this.enchantExp_ >= upgradeExp && this.enchantExp_ < nextUpgradeExp)
			{
				return i;
			}
		}
		return 0;
	}

	public int GetEnchantLv()
	{
		return this.enchantLv_;
	}

	public int GetEnchantExp()
	{
		return this.enchantExp_;
	}

	/// <summary>
	/// Enum.GetName returns null when the category int has no HeroEquipmentEnum member.
	/// </summary>
	public string GetCategroyNameByType()
	{
		return Enum.GetName(typeof(HeroEquipmentEnum), HeroManager.GetInstance().GetEquipmentByType(this.equipmentId_).GetCategory());
	}

	public int GetEquipmentCategroyInt()
	{
		return HeroManager.GetInstance().GetEquipmentByType(this.equipmentId_).GetCategory();
	}

	public static string GetAtlasName()
	{
		return HeroEquipmentInfo.GetAtlasName(false);
	}

	public static string GetGrayAtlasName()
	{
		return HeroEquipmentInfo.GetAtlasName(true);
	}

	public static string GetAtlasName(bool isGray)
	{
		return (!isGray) ? "equipment_icon" : "equipment_icon_gray";
	}

	/// <summary>
	/// Suit 502, star 3, step 4 gives 50,200,000 + 3,000 + 40 = 50,203,040. Star and step stay
	/// separated only while each is below 100.
	/// </summary>
	public int GetEquipmentComBatValue()
	{
		return this.GetSuitId() * SUIT_PARAM + this.GetStar() * STAR_PARAM + this.step_ * STEP_PARAM;
	}

	public HeroSuitConfig GetSuitConfig()
	{
		return this.suitConfig_;
	}

	public HeroSuitInfoConfig GetSuitInfoConfig()
	{
		return this.suitInfoConfig_;
	}

	public HeroEquipmentConfig GetEquipmentConfig()
	{
		return this.equipmentConfig_;
	}

	public HeroEquipmentStepConfig GetEquipmentStepConfig()
	{
		return this.equipmentStepConfig_;
	}

	/// <summary>
	/// Copies every manager entry whose suit id matches this piece into curSuitInfoMap_, keeping
	/// the manager's keys. The suit id is fixed per instance, so repeated calls overwrite the same
	/// keys and return the same map.
	/// </summary>
	public Dictionary<int, HeroSuitInfoConfig> GetSuitInfoBySuitId()
	{
		Dictionary<int, HeroSuitInfoConfig> heroSuitInfoMap = HeroManager.GetInstance().GetHeroSuitInfoMap();
		foreach (KeyValuePair<int, HeroSuitInfoConfig> current in heroSuitInfoMap)
		{
			if (current.Value.GetSuitId() == this.equipmentConfig_.GetSuitId())
			{
				this.curSuitInfoMap_[current.Key] = current.Value;
			}
		}
		return this.curSuitInfoMap_;
	}

	/// <summary>
	/// Counts suit-map entries that share this piece's suit id, including this piece if it is in
	/// that map, and fetches the bonus row for that count. Three pieces of suit 502 select the row
	/// keyed for (502, 3).
	/// </summary>
	public HeroSuitInfoConfig GetCurHeroPutSuitInfo()
	{
		Dictionary<string, HeroEquipmentInfo> suitMap = HeroManager.GetInstance().GetSuitMap();
		int suitId = this.equipmentConfig_.GetSuitId();
		int sameSuitCount = 0;
		foreach (KeyValuePair<string, HeroEquipmentInfo> current in suitMap)
		{
			if (current.Value.GetEquipmentConfig().GetSuitId() == suitId)
			{
				sameSuitCount++;
			}
		}
		string key = HeroSuitInfoConfig.GetSuitInfoByKey(suitId, sameSuitCount);
		return HeroManager.GetInstance().GetHeroSuitInfoByKey(key);
	}

	/// <summary>
	/// Fixed colors for suit ids 502, 503, 504, 506 and 507. Every other suit id, including 505,
	/// gets white.
	/// </summary>
	public Color RefreshEquipNameClor()
	{
		int suitId = this.equipmentConfig_.GetSuitId();
		Color result = default(Color);
		if (suitId == 502)
		{
			result = new Color(0f, 0.7529412f, 1f);
		}
		else if (suitId == 503)
		{
			result = new Color(0.5529412f, 1f, 0f);
		}
		else if (suitId == 504)
		{
			result = new Color(0.8156863f, 0.3019608f, 0.3019608f);
		}
		else if (suitId == 506)
		{
			result = new Color(0.64705884f, 0.41568628f, 0.93333334f);
		}
		else if (suitId == 507)
		{
			result = new Color(1f, 0.7490196f, 0f);
		}
		else
		{
			result = Color.white;
		}
		return result;
	}
}
