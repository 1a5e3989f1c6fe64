/*
 * Innermost level of the fashion level config tree, mapping each level to its config. A later
 * config with the same level replaces the earlier one, and a missing level returns null.
 */
using System.Collections.Generic;

namespace Base
{
	/// <summary>
	/// 等级区分
	/// </summary>
	public class FashionLvMap
	{
		private Dictionary<int,FashionLevelConfig> mLvMap = new Dictionary<int, FashionLevelConfig>();

		public FashionLvMap()
		{
		}

		public void PutLvMap(FashionLevelConfig config)
		{
			mLvMap[config.level] = config;
		}

		public FashionLevelConfig GetConfig(int lv)
		{
			if (mLvMap.ContainsKey(lv))
			{
				return mLvMap[lv];
			}
			return null;
		}

		public Dictionary<int,FashionLevelConfig> GetMap()
		{
			return mLvMap;
		}
	}
}
