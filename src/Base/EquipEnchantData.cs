/*
 * Computes enchant level and experience figures for one equipment. RefreshData loads the item's
 * info, the enchant config for its current level and the config for the next level, capped at a
 * configured maximum. The getters derive progress, stat maps and stone costs from these. Stone
 * experience per type comes from a JSON game setting that is parsed again on each call, and owned
 * counts come from the knapsack. RefreshData must run first, because GetLv, GetCurExp and
 * GetEquipId read mInfo directly.
 */
using System;
using System.Collections.Generic;

namespace Base {
	public class EquipEnchantData {
		private HeroEquipmentInfo mInfo;
		private EquipmentEnchantConfig mConfig;
		private EquipmentEnchantConfig mNextConfig;
		private int mMaxLv = 50;
		private Dictionary<int, int> mStoneExpMap = new Dictionary<int, int>();

		public EquipEnchantData() {
		}

		public void RefreshData(string equipId) {
			// The maximum level comes from game config, with 50 as the fallback.
			mMaxLv = GlobalConfig.GetInstance().GetGameIntByKey("GetGameValueByKey", 50);
			mInfo = HeroManager.GetInstance().GetHeroInfoById(equipId);
			if (mInfo != null) {
				mConfig = HeroManager.GetInstance().GetEquipEnchantConfig(mInfo.GetEquipmentCategroyInt(), mInfo.GetEnchantLv());
				mNextConfig = GetNextConfig();
			}
		}
		private EquipmentEnchantConfig GetNextConfig() {
			int lv = GetLv();
			// At the maximum, the next config is the current one, so the exp span of the current
			// level becomes 0.
			int nextLv = lv >= mMaxLv ? lv : lv+1;
			return HeroManager.GetInstance().GetEquipEnchantConfig(mInfo.GetEquipmentCategroyInt(), nextLv);
		}

		public string GetEquipId() {
			return mInfo.GetId();
		}
		public int GetLv() {
			return mInfo.GetEnchantLv();
		}
		public int GetMasterLv() {
			HeroEquipmentEnchantConfig config = GetEnchantConfig();
			if (config == null) {
				return 0;
			}
			return config.GetLevel();
		}

		public int GetCurExp() {
			return mInfo.GetEnchantExp();
		}

		public int GetLvToExp(){
			if (mNextConfig != null) {
				return mNextConfig.GetUpgradeExp();
			}
			return 0;
		}

		public int GetLvFromExp() {
			if (mConfig != null) {
				return mConfig.GetUpgradeExp();
			}
			return 0;
		}

		public bool IsMaxLv() {
			return GetLv() >= mMaxLv;
		}

		/// <summary>
		/// Upgrade exp values work as cumulative thresholds. With a current threshold of 100, a
		/// next threshold of 250 and 160 exp, the level holds 60 of 150, so GetExpPrecent gives
		/// 0.4. When the span is not positive, as at max level, the current-level exp is used
		/// instead, so the ratio is 1 whenever that exp is positive.
		/// </summary>
		public int GetCurLvMaxExp() {
			int maxExp = GetLvToExp()-GetLvFromExp();
			return maxExp <= 0 ? GetCurLvExp() : maxExp;
		}

		public int GetCurLvExp() {
			int curLvExp = GetCurExp() - GetLvFromExp();
			return curLvExp < 0 ? 0 : curLvExp;
		}

		/// <summary>
		/// Omit the argument, or pass -1, to use the stored exp. A preview value can be passed
		/// instead, and the result is capped at 1.
		/// </summary>
		public float GetExpPrecent(int curLvExp = -1) {
			if (curLvExp <= -1) {
				curLvExp = GetCurLvExp();
			}
			int maxExp = GetCurLvMaxExp();
			float curExp = curLvExp;
			float totaExp = maxExp;
			float persent = curExp / totaExp > 1.0f ? 1.0f : curExp / totaExp;
			return persent;
		}
		/// <summary>
		/// 当前加成的属性
		/// </summary>
		public Dictionary<string, string> GetCurProps() {
			// At level 0 the result holds only the first key of the next level's stats, set to
			// "0". If that map is empty, the code falls through to the current config.
			if (GetLv() == 0) {
				foreach (string key in GetNextProps().Keys) {
					Dictionary<string, string> map = new Dictionary<string, string>();
					map.Add(key, "0");
					return map;
				}
			}
			if (mConfig != null) {
				return mConfig.GetBattleProp().GetPropMap();
			}
			return new Dictionary<string, string>();
		}
		public Dictionary<string, string> GetNextProps() {
			if (mNextConfig != null) {
				return mNextConfig.GetBattleProp().GetPropMap();
			}
			return new Dictionary<string, string>();
		}

		public static bool IsUnlockEnchant(bool isTip) {
			NavigationStepData guide = NavigationDataManager.instance.GetNavPathConfig(10097);
			if (guide == null) {
				return true;
			}
			// With no such guide step configured, the feature counts as unlocked; otherwise the
			// guide condition decides, and isTip is passed along.
			return GuideCondition.IsFulfil(guide.conditionConfig, isTip);
		}
		/// <summary>
		/// 获取强化石经验数据
		/// </summary>
		/// <returns></returns>
		public Dictionary<int, int> GetCostInfo() {
			Dictionary<int, int> costinfo = new Dictionary<int, int>();
			string userdata = GlobalConfig.GetInstance().GetGameValueByKey("equipmentEnchantExpTypeInfo");
			JsonValue streange = JsonUtility.ToObjectFromJS(userdata);
			for (int i = 0; i < streange.GetLength(); i++) {
				int type = streange.Get(i).Get("type").GetInt();
				int exp = streange.Get(i).Get("exp").GetInt();
				// A repeated type keeps the last exp listed.
				costinfo[type] = exp;
			}
			return costinfo;
		}
		public int GetCostExp(int type) {
			Dictionary<int, int> costinfo = GetCostInfo();
			if (costinfo.ContainsKey(type)) {
				return costinfo[type];
			}
			return 0;
		}
		/// <summary>
		/// 大师强化
		/// </summary>
		/// <returns></returns>
		public HeroEquipmentEnchantConfig GetEnchantConfig() {
			int heroId = HeroManager.GetInstance().FindRoleByEquip(GetEquipId());
			int level = HeroManager.GetInstance().GetHeroEnchantLevel(heroId);
			return HeroManager.GetInstance().GetHeroEquipmentEnchant(level);
		}

		public Dictionary<string, string> GetMasterProp() {
			HeroEquipmentEnchantConfig config = GetEnchantConfig();
			if (config != null) {
				return GetEnchantConfig().GetAllPropMap();
			}
			return new Dictionary<string, string>();
		}

		public int GetRole() {
			if (mInfo != null) {
				return HeroManager.GetInstance().FindRoleByEquip(mInfo.GetId());
			}
			return 0;
		}

		/// <summary>
		/// Turns a type-to-count map into a JSON array of objects with type and num; for example,
		/// {3: 2} gives one object with type 3 and num 2.
		/// </summary>
		public static JsonValue ParseData(Dictionary<int, int> map) {
			JsonValue json = JsonValue.Array();
			foreach (KeyValuePair<int, int> kvp in map) {
				JsonValue temp = new JsonValue();
				temp.Add("type", kvp.Key);
				temp.Add("num", kvp.Value);
				json.Add(temp);
			}
			return json;
		}

		public Dictionary<int, int> GetStoneTotalExpMap() {
			Dictionary<int, int> costinfo = GetCostInfo();
			Dictionary<int, int> stoneMap = new Dictionary<int, int>();
			foreach (KeyValuePair<int, int> kvp in costinfo) {
				int haveNum = KnapsackManager.GetInstance().GetItemNum(kvp.Key);
				// For example, 4 owned stones worth 25 exp each give 100.
				int exp = haveNum * kvp.Value;
				stoneMap[kvp.Key] = exp;
			}
			return stoneMap;
		}

		public EquipmentEnchantConfig[] GetCurCategoryConfigs() {
			if(mInfo != null) {
				return HeroManager.GetInstance().GetEquipEnchantConfigs(mInfo.GetEquipmentCategroyInt());
			}
			return new EquipmentEnchantConfig[0];
		}

		public bool IsEnoughUpgrade() {
			return GetCurStonesCanUpgradeSum() > GetLv();
		}

		public int GetCurStonesCanUpgradeSum() {
			int curHaveExp = 0;
			foreach (KeyValuePair<int, int> kvp in GetStoneTotalExpMap()) {
				curHaveExp += kvp.Value;
			}
			curHaveExp += GetCurExp();
			EquipmentEnchantConfig[] configs = GetCurCategoryConfigs();
			int lv = 0;//装备强化等级
			// The config index is taken as the level, and the last index whose threshold fits
			// wins. With thresholds 0, 100, 250 and 450 and 300 exp in stones plus on the item,
			// the result is 2.
			for (int i = 0; i < GetCurCategoryConfigs().Length; i++) {
				if (configs[i].GetUpgradeExp() <= curHaveExp) {
					lv = i;
				}
			}
			return lv;
		}
		public int GetAddLvTotalExp(int targetLv) {
			EquipmentEnchantConfig[] configs = GetCurCategoryConfigs();
			int toExpTotal = 0;
			// Exp still needed to reach targetLv. The result is 0 when that level has no config or
			// is already reached.
			if (targetLv < configs.Length) {
				toExpTotal = configs[targetLv].GetUpgradeExp() - GetCurExp();
			}
			return toExpTotal < 0 ? 0 : toExpTotal;
		}
		public int GetAddLv(int val) {
			val = val < 0 ? 0 : val;
			int curLv = GetLv();
			int maxLv = GetCurStonesCanUpgradeSum();
			// For example, level 3 asking for 5 more levels, with stones that reach only level 6,
			// gives 6.
			int targetLv = (curLv + val > maxLv) ? maxLv : curLv+val;
			return targetLv;
		}
		public int GetDiffLv(int val) {
			int curLv = GetLv();
			int diff = GetAddLv(val) - curLv;
			return diff < 0 ? 0 : diff;
		}
		public Dictionary<int, int> GetCostStoneMapByLv(int val) {
			Dictionary<int, int> costinfo = GetCostInfo();
			int toExpTotal = GetAddLvTotalExp(GetAddLv(val));
			Dictionary<int, int> values = new Dictionary<int, int>();
			int calcTotalExp = toExpTotal;
			// Stones are taken greedily in dictionary order. A type whose whole stock fits the
			// remaining need is used up; otherwise just enough of it is taken, rounded up, and
			// every later type gets 0. For a need of 130 with 100 exp of type A, then type B at 20
			// exp each: all of A, then 2 of B.
			foreach (KeyValuePair<int, int> kvp in GetStoneTotalExpMap()) {
				if (calcTotalExp >= kvp.Value) {
					values[kvp.Key] = KnapsackManager.GetInstance().GetItemNum(kvp.Key);
					calcTotalExp = calcTotalExp - kvp.Value;
				}
				else {
					int count = calcTotalExp % costinfo[kvp.Key] > 0 ? calcTotalExp / costinfo[kvp.Key]+1 : calcTotalExp/costinfo[kvp.Key];
					values[kvp.Key] = count;
					calcTotalExp = 0;
				}
			}
			return values;
		}

	}
	
}
