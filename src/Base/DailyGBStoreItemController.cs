/*
 * Shows a VIP daily gift bag in the store and buys it over the socket. Create builds the item from
 * a prefab and initializes it. A buy sends the player id, the store info id and the current daily
 * gift index. On success the id is added to the store manager's bought-level list, which
 * DailyGiftStoreItemInfo reads to mark the bag as bought.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// 按天购买礼包项控制器
    /// </summary>
    public class DailyGBStoreItemController : GBStoreItemController
    {
        public DailyGBStoreItemController(LSharpBehavior behavior) : base(behavior)
        {

        }

        /// <summary>
        /// 生成按天购买礼包
        /// </summary>
        /// <param name="preItem">Pre item.</param>
        /// <param name="parent">Parent.</param>
        /// <param name="info">Info.</param>
        public static DailyGBStoreItemController Create(GameObject preItem, GameObject parent, GiftStoreItemInfo info)
        {
            GameObject tempObjItem = NGUITools.AddChild(parent, preItem);
            // The controller is attached by its fully qualified type name as a string, so this
            // text must match the class's namespace and name.
            BaseBehavior.Create(tempObjItem, "Base.DailyGBStoreItemController");
            var controller = BaseBehavior.GetControllerObj<DailyGBStoreItemController>(tempObjItem);
            // Init runs before SetActive(true), so the item is filled in before it is shown.
            controller.Init(info, true);
            tempObjItem.SetActive(true);

            return controller;
        }

        protected override void SendBuyStoreItemRequest()
        {
            SocketNetCommand cmd = new SocketNetCommand(
                    NetProtocol.ON_BUY_VIP_DAILY_GIFT, 
                    new SystemDelegate.NetDelegate(BuyStoreItemSucceed), 
                    new SystemDelegate.NetDelegate(BuyStoreItemFail));
            
            cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            // buyVipLevel carries the store info id; for a DailyGiftStoreItemInfo that id is the
            // VIP level.
            cmd.AddField("buyVipLevel", mStoreInfo.GetId());
            cmd.AddField("index", StoreManager.GetInstance().GetCurDailyGiftStoreIndex());
            SocketManager.GetInstance().Send(cmd);
        }

        protected override void BuyStoreItemSucceed(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true);
            // Recording the level here is what DailyGiftStoreItemInfo checks with IndexOf to mark
            // the bag as bought when it is rebuilt.
            StoreManager.GetInstance().HasBuyDayGiftBagLevel.Add(mStoreInfo.GetId());
            mStoreInfo.SetIsBuy(1);
            SetBuyFlag();
			// The success callback is optional and fires only after the buy flag has been set.
			if (actBuySuccess != null)
			{
				actBuySuccess();
			}
        }
    }
}  
