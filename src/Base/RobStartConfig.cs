/*
 * Holds one rob start configuration row read from JSON: a difficulty type, a begin and end level,
 * and a reward list that is stored as a JSON string and parsed once in the constructor.
 */
namespace Base
{
	public class RobStartConfig
	{
		private int mType;
		private int mBeginLevel;
		private int mEndLevel;
        private JsonValue rewardInfo;

        public RobStartConfig()
		{
		}
		
		public RobStartConfig(JsonValue json)
		{
			mType = json.Get("type").GetInt();
			mBeginLevel = json.Get("beginLevel").GetInt();
            mEndLevel = json.Get("endLevel").GetInt();
            // InitIcon in the start panel reads each entry's type and num from this parsed list.
            rewardInfo = JsonUtility.ToObjectFromJS(json.Get("rewardInfo").GetString()); 
        }

		// 难度
		public int GetType()
		{
			return mType;
		}
		
		// 开始等级
		public int GetBeginLevel()
		{
			return mBeginLevel;
		}
		
		// 结束等级
		public int GetEndLevel()
		{
			return mEndLevel;
		}
		
		// 类型，通过 类型+最大开启等级 来标识
		public int GetTypeAndLevel()
		{
			// Packs type and end level into one key, e.g. type 2 with end level 35 gives 235; keys
			// stay distinct only while the end level is below 100.
			return mType * 100 + mEndLevel;
		}

		public JsonValue GetRewardInfo()
		{
			return rewardInfo;
		}
	}
}
