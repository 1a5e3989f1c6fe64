/*
 * Singleton that loads the skill, buff, skill-level and level-rate tables and answers lookups on
 * them. Init registers with MonitorManager and loads one table per frame; the level-rate pass also
 * builds skillMaxLvDic_, the highest skill level each role level allows. Level configs are keyed
 * by skill id and then base level, and GetSkillUpInfoByIdAndLv searches those keys for the nearest
 * base at or below the level asked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class SkillManager : MonoBehaviour,IBaseManager 
{

	//-------const----------//
	public const int SKILL_COUNT = 3;
	public const string Skill_Item = "Base.SkillItemController";
	private const string SKILL_CONFIG_PATH = "GameConfigSkill";
	private const string SKILL_BUFF_CONFIG_PATH = "GameConfigBuff";
	private const string SKILL_UP_CONFIG_PATH = "GameConfigSkillLevel";
	private const string SKILL_LEVEL_RATE_PATH = "GameConfigSkillLevelRate";

	//------------------------//

	private static SkillManager instance_;
	private Dictionary<int, SkillConfig> skillMap_ = new Dictionary<int, SkillConfig> ();
	private Dictionary<int, BuffConfig> buffMap_ = new Dictionary<int, BuffConfig> ();
	private Dictionary<int, Dictionary<int,SkillLevelConfig>> skillUp_ = new Dictionary<int, Dictionary<int,SkillLevelConfig>> ();
	private Dictionary<int, Dictionary<int,SkillLevelRateConfig>> skillLevelRate_ = new Dictionary<int, Dictionary<int,SkillLevelRateConfig>> ();
	//技能等级上线 skillLvID：Level：MaxLv
	private Dictionary<int, Dictionary<int,int>> skillMaxLvDic_;

	void Awake ()
	{
		if (instance_) {
			Debug.LogError ("Constructor twice!!!");
		}
		instance_ = this;
	}

	public static SkillManager GetInstance ()
	{
		return instance_;
	}

	public IEnumerator Init ()
	{
		MonitorManager.GetInstance ().Add (this);
		Reset ();

		SkillInit ();
		yield return 1;
		BuffInit ();
		yield return 1;
		SkillUpInfoInit ();
		yield return 1;
		SkillLevelRateInit ();
		yield return 1;
	}

	/// <summary>
	/// Only skillMap_ and skillUp_ are emptied; the other tables are overwritten key by key on
	/// reload.
	/// </summary>
	private void Reset(){
		skillMap_.Clear ();
		skillUp_.Clear ();
	}

	public void Clear ()
	{
		MonitorManager.GetInstance ().Remove (this);
		Reset ();
	}

	//---------------------------------------skill-----------------------------------//
	public void SkillInit ()
	{
		JsonValue config = BJUtility.LoadJsonConfig (SKILL_CONFIG_PATH).Get ("root");
		for (int i = 0; i < config.GetLength (); i++) {
			SkillConfig skillConfig = new SkillConfig (config.Get (i));
			skillMap_ [skillConfig.GetID ()] = skillConfig;
		}
	}

	public Dictionary<int, SkillConfig> GetSkillMap ()
	{
		return skillMap_;
	}

	public SkillConfig GetSkillMapByID (int id)
	{
		return skillMap_ [id];
	}

	//-------------------------buff---------------------------------//
	public void BuffInit ()
	{
		RootEntity<List<BuffConfig>> root = DorberioDataManager.GetInstance ().LoadConfig<RootEntity<List<BuffConfig>>> (SKILL_BUFF_CONFIG_PATH);
		List<BuffConfig> config = root.root;
		if (config != null) {
			for (int i = 0; i < config.Count; i++) {
				BuffConfig buffConfig = config [i];
				buffMap_ [buffConfig.GetId ()] = buffConfig;
			}
		}
	}

	public Dictionary<int, SkillLevelConfig> GetSkillUpInfoById (int id)
	{
		return skillUp_ [id];
	}

	//根据等级获取技能升级配置
	public SkillLevelConfig GetSkillUpInfoByIdAndLv (int id, int skillLevel)
	{
		// Picks the highest base level not above skillLevel: with bases 1, 5 and 10, level 7 gives
		// the entry for 5, while level 0 or 11 gives null.
		int key = -1;
		int max = 0;
		if (!skillUp_.ContainsKey (id)) {
			return null;
		}
		foreach (KeyValuePair<int,SkillLevelConfig> d in skillUp_[id]) {
			int level = d.Key;
			SkillLevelConfig data = d.Value;
			if (level <= skillLevel) {
				if (key == -1 || key < level) {
					key = level;
				}
			}

			if (level > max) {
				max = level;
			}
		}
		if (key == -1) {
			return null;
		}
		if (max < skillLevel) {
			return null;
		}
		return skillUp_ [id] [key];
	}

	public SkillLevelConfig GetNextLevel (int id, int skillLevel)
	{
		SkillLevelConfig data = GetSkillUpInfoByIdAndLv (id, skillLevel + 1);
		return data;
	}

	public List<int> GetSkillBaseValue (int skill_id, int skill_level)
	{
		List<int> ret = null;
		Dictionary<int, SkillLevelConfig> config = GetSkillUpInfoById (skill_id);
		// Each config whose base level is reached adds (its base minus the previous reached base)
		// times each growth value; with bases 1, 5, 10, growth 2 and level 7 the sum is 0*2 + 4*2
		// = 8.
		int lastLevl = 1;
		foreach (SkillLevelConfig c in config.Values) {
			if (ret == null) {
				ret = new List<int> ();
				for (int i = 0; i < c.GetValueGrowth().Count; i++) {
					ret.Add (0);
				}
			}
			if (skill_level >= c.GetBaseLevel ()) {
				int cLevel = c.GetBaseLevel () - lastLevl;
				for (int i = 0; i < c.GetValueGrowth().Count; i++) {
					ret [i] += cLevel * c.GetValueGrowth() [i];
				}
				lastLevl = c.GetBaseLevel ();
			}
		}

		return ret;
	}

	//--------------skill-level-------------------//
	//读取升级相关的配置
	public void SkillUpInfoInit ()
	{
		RootEntity<List<SkillLevelConfig>> root = DorberioDataManager.GetInstance ().LoadConfig<RootEntity<List<SkillLevelConfig>>> (SKILL_UP_CONFIG_PATH);
		List<SkillLevelConfig> config = root.root;
		if (config != null) {
			for (int i = 0; i < config.Count; i++) {
				SkillLevelConfig c = config [i];
				c.Init ();
				if (!skillUp_.ContainsKey (c.GetID ())) {
					skillUp_ [c.GetID ()] = new Dictionary<int,SkillLevelConfig> ();
				}
				// A later row with the same id and base level replaces the earlier one.
				skillUp_ [c.GetID ()] [c.GetBaseLevel ()] = c;
			}
		}
	}

	private void SkillLevelRateInit ()
	{
		RootEntity<List<SkillLevelRateConfig>> root = DorberioDataManager.GetInstance ().LoadConfig<RootEntity<List<SkillLevelRateConfig>>> (SKILL_LEVEL_RATE_PATH);
		List<SkillLevelRateConfig> config = root.root;
		if (config != null) {
			for (int i = 0; i < config.Count; i++) {
				SkillLevelRateConfig c = config [i];
				if (!skillLevelRate_.ContainsKey (c.GetSkillID ())) {
					skillLevelRate_ [c.GetSkillID ()] = new Dictionary<int, SkillLevelRateConfig> ();
				}
				skillLevelRate_ [c.GetSkillID ()] [c.GetRoleLv ()] = c;
			}
			SkillMaxLvInit ();
		}
	}

	private void SkillMaxLvInit ()
	{
		// Between the previous role-level key i and the current one, each level i+j gets the cap
		// at i plus rate*j truncated, rate taken from the row at i; level 0 is 0 and level 1 is 1.
		// Keys 1 (rate 0.5) and 5 give levels 2 to 5 caps 1, 2, 2, 3.
		Dictionary<int, int> tmpDic = new Dictionary<int, int>();
		skillMaxLvDic_=new Dictionary<int, Dictionary<int, int>>();
		foreach (KeyValuePair<int,Dictionary<int,SkillLevelRateConfig>> obj in skillLevelRate_) {
			int SkillID = obj.Key;
			skillMaxLvDic_ [SkillID] = new Dictionary<int, int>();

			skillMaxLvDic_ [SkillID] [0] = 0;
			tmpDic [SkillID] = 0;
			Dictionary<int,SkillLevelRateConfig> levelRateDic=obj.Value;
			foreach (KeyValuePair<int,SkillLevelRateConfig> obj2 in levelRateDic) {
				int ROleLv=obj2.Key;
				int i = tmpDic [SkillID];
				SkillLevelRateConfig sklRateData = obj2.Value;
				if (ROleLv != 1) {
					float rate = skillLevelRate_ [SkillID] [tmpDic [SkillID]].GetSkillLvRate ();
					for (var j = 1; j <= ROleLv - i; j++) {
						skillMaxLvDic_ [SkillID] [j + i] = skillMaxLvDic_ [SkillID] [i] + (int)(rate * j);
					}
				} else {
					skillMaxLvDic_ [SkillID] [ROleLv] = 1;
				}
				tmpDic [SkillID] = ROleLv;
			}
		}
	}

	public int GetSkillLvMax (int skillID)
	{

		if (!skillMaxLvDic_.ContainsKey (skillID)) {
			
			return 0;
		}
	
		if (!GetInstance ().GetSkillMapByID(skillID).GetHaveLvUp() ) {
			return 0;
		}
		// Returns the last value enumerated from the skill's cap table, or 0 for a skill with no
		// rate rows or one whose config says it cannot level up.
		int iMax = skillMaxLvDic_ [skillID].Count;
		int ii = 0;
		foreach (int maxLv in skillMaxLvDic_[skillID].Values) {
			ii++;
			if (ii < iMax) {
				continue;
			}
			return maxLv;
		}
		return 0;
	}

	public int GetSkillNextLv (int skillID, int roleLv, int skillLv)
	{

		int count = 0;

		// Steps the role level up until the cap differs from skillLv, giving up after 10000 steps;
		// with caps 2, 2, 3 at levels 3 to 5, roleLv 3 and skillLv 2 return 5.
		while (count < 10000) {
			++count;
			int t_skillLv = GetSkillLvMax_byNow (skillID,roleLv+count);
			if (t_skillLv != skillLv) {
				break;
			}
			continue;
		}
		return count + roleLv;
	}

	public int GetSkillLvMax_byNow (int skillID, int roleLv)
	{
		// Role level 1 always allows skill level 1, even for skills that cannot level up; role
		// levels missing from the table give 0.
		if (roleLv == 1) {
			return 1;
		}
		if (!GetInstance().GetSkillMapByID(skillID).GetHaveLvUp()) {
			return 0;
		}
		if (skillMaxLvDic_.ContainsKey (skillID)&&skillMaxLvDic_[skillID].ContainsKey (roleLv)) {			
			return skillMaxLvDic_ [skillID] [roleLv];
		} else {
			return 0;
		}
	}

	public BuffConfig GetBuffByID (int id)
	{
		if (buffMap_.ContainsKey (id)) {
			return buffMap_ [id];
		}
		return null;
	}
}
