/*
 * Builds store info for one VIP gift from a VipConfig: the VIP level becomes the id, the reward
 * items become the contents, the price and discounted price come from the first entry of two cost
 * lists, and the bought flag comes from the player's bought-gift list. The name comes from a
 * language key and the icon name is fixed.
 */
using UnityEngine;

namespace Base
{
	public class SpeGiftStoreItemInfo : GiftStoreItemInfo {

		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="data">Data.</param>
		public SpeGiftStoreItemInfo (object data)
		{
			// The data must be a VipConfig; with anything else the cast gives null and the next
			// line throws.
			VipConfig info= data as VipConfig;
			mId = info.GetLevel();
			mItems = info.GetRewardInfo().GetItems();
			// Only the first entry of each cost list is read, so those lists need at least one
			// entry.
			mCurrency = info.GetCostInfo().GetVipGiftNormalCostItems()[0].GetOffset();
			mCurrencyType = info.GetCostInfo().GetVipGiftNormalCostItems()[0].GetItemType();
			mDiscCurrency = info.GetNormalCostInfo().GetVipGiftCostItems()[0].GetOffset();
			// Levels present in the bought list map to 1, others to 0; level 3 in the list gives
			// 1.
			mIsBuy = PlayerInfo.GetInstance().GetBuyGiftList().IndexOf(mId) < 0 ? 0 : 1;
		}

		/// <summary>
		/// 返回具体礼包名
		/// </summary>
		public override string GetItemName()
		{
			return  LanguageManager.GetInstance().GetText("_leve_vip_gift_bag_title");
		}

		public override string GetGiftBagIconName()
		{
			return "ayd_bx2";
		}
	}
}
