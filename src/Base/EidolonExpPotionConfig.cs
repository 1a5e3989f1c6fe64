/*
 * Holds one experience-potion entry read from JSON: the item id comes from "type" and the
 * experience granted comes from "exp". A null JSON leaves both at zero.
 */
using UnityEngine;
namespace Base
{
	public class EidolonExpPotionConfig
	{
		private int mItemId;
		private int mAddExp;
		public EidolonExpPotionConfig(JsonValue json)
		{
			if (JsonUtility.IsNull(json))
			{
				return;
			}
			mItemId = json.Get("type").GetInt();
			mAddExp = json.Get("exp").GetInt();
		}

		public int itemId
		{
			get
			{
				return mItemId;
			}
		}

		/**
		 * 灵灵经验药剂 提供的经验值
		 * */
		public int AddExp
		{
			get
			{
				return mAddExp;
			}
		}
	}
}
