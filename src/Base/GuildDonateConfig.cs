/*
 * Holds one donation option read from a JSON config row: the personal contribution, the guild
 * wealth gained, a treasure score and the item spent.
 */
using UnityEngine;

namespace Base{
	public class GuildDonateConfig {
		
		protected int mId;
		//贡献
		protected int mPersonDonate;
		//财产
		protected int mGuildWealth;
		//消耗
		protected KnapsackItem costItem;
		//gt徽章贡献值
		protected int mTreasureScore;

		public GuildDonateConfig(JsonValue jsonValue)
		{
			mId = jsonValue.Get ("id").GetInt ();
			mPersonDonate = jsonValue.Get ("devote").GetInt ();
			mGuildWealth = jsonValue.Get ("societyWealth").GetInt ();
			mTreasureScore = jsonValue.Get ("treasureScore").GetInt ();
			// costInfo arrives as a JSON string that is parsed again, and only its first element
			// becomes the cost item.
			JsonValue costInfoJson = JsonUtility.ToObjectFromJS (jsonValue.Get("costInfo").GetString());
			costItem = new KnapsackItem ();
			costItem.Init (costInfoJson.Get(0));
		}
		public int GetGuildDonateId()
		{
			return mId;
		}

		public int GetGuildDonateValue()
		{
			return mPersonDonate;
		}

		public int GetAddGuildWeath()
		{
			return mGuildWealth;
		}

		public KnapsackItem GetCost()
		{
			return costItem;
		}

		public int GetTreasureScore()
		{
			return mTreasureScore;
		}

		public int GetCostType()
		{
			return costItem.GetItemType();
		}
		 
		public int GetCostNum()
		{
			// The cost amount is read from the cost item's offset.
			return costItem.GetOffset();
		}
	}
}
