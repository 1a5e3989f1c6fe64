/*
 * Middle level of the config tree, mapping quality to a FashionLvMap that is created the first
 * time a quality appears. GetLvMap returns null for an unknown quality, and GetLvQuaMap returns
 * the stored dictionary itself.
 */
using System.Collections.Generic;

namespace Base
{
	/// <summary>
	/// 进阶区分
	/// </summary>
	public class FashionLvQualityMap
	{
		private Dictionary<int,FashionLvMap> mQuaMap = new Dictionary<int, FashionLvMap>();

		public FashionLvQualityMap()
		{
		}

		public void PutLvQualityMap(FashionLevelConfig config)
		{
			if(!mQuaMap.ContainsKey(config.quality))
			{
				FashionLvMap map = new FashionLvMap();
				map.PutLvMap(config);
				mQuaMap[config.quality] = map;
			}
			else
			{
				mQuaMap[config.quality].PutLvMap(config);
			}
		}

		public FashionLvMap GetLvMap(int qua)
		{
			if (mQuaMap.ContainsKey(qua))
			{
				return mQuaMap[qua];
			}
			return null;
		}

		public Dictionary<int, FashionLvMap> GetLvQuaMap()
		{
			return mQuaMap;
		}
	}
}
