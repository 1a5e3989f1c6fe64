/*
 * Config row for one type, quality and level combination, holding its cost and the stat bonus it
 * grants.
 */
using System.Collections.Generic;

namespace Base
{
	/// <summary>
	/// 时装等级配置
	/// </summary>
	public class FashionLevelConfig
	{
		private BattleProp mBattleProp;

		public FashionLevelConfig()
		{
		}

		public int type { get; set; }

		public int quality { get; set; }

		public int level { get; set; }

		public int costMoney { get; set; }

		public int propType { get; set; }

		public string propVal { get; set; }

		public List<KnapsackItem> costInfo { get; set; }

		/// <summary>
		/// Appends one cost entry for item 1002 with costMoney as the amount, and builds the
		/// BattleProp from propType and propVal. Each call appends another entry; FashionManager
		/// calls it once per loaded row.
		/// </summary>
		public void Init()
		{
			if (costInfo == null)
			{
				costInfo = new List<KnapsackItem>();
			}
			costInfo.Add(KnapsackItem.Create(1002, costMoney, 0));
			mBattleProp = new BattleProp();
			mBattleProp.InitProp(propType, propVal);
		}

		public int GetType()
		{
			return type;
		}

		public int GetQuality()
		{
			return quality;
		}

		public int GetLevel()
		{
			return level;
		}

		public List<KnapsackItem> GetCostInfo()
		{
			return costInfo;
		}

		public BattleProp GetBattleProp()
		{
			return mBattleProp;
		}
	}
}
