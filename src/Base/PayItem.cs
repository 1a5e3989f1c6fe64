/*
 * One payment-option entry in a list: it shows a store id and, when clicked, either opens the
 * third-party shop panel when no goods are attached or asks the server for an order number for the
 * attached goods. Create instantiates the prefab, obtains the controller and calls Init, which
 * must run before a click so mStoreId and mGood are set. The order reply then either opens a URL
 * or hands off to GamePlatform.Pay.
 */
using System;
using UnityEngine;

namespace Base
{
    public class PayItem
    {
        public LSharpBehavior mBehavior;
        private UILabel mNameLabel;
        private string mStoreId;
        private GoodsInfo mGood;
        private UIEventListener.VoidDelegate mOnClose;

        public PayItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mNameLabel = mBehavior.GetLabel("pay_item_label");
            // The whole item object is the click target, not just the label.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClick;
        }

        public static PayItem Create(GameObject prefab, GameObject parent, string storeId, GoodsInfo good, UIEventListener.VoidDelegate onClose, JsonValue payWay)
        {
            GameObject go = NGUITools.AddChild(parent, prefab);
            go.SetActive(true);
            PayItem item = BaseBehavior.GetControllerObj<PayItem>(go);
            item.Init(storeId, good, onClose);
            return item;
        }

        private void Init(string storeId, GoodsInfo good, UIEventListener.VoidDelegate onClose)
        {
            mStoreId = storeId;
            mGood = good;
            mOnClose = onClose;
            // Writing the label is skipped when no pay_item_label was found.
            if (mNameLabel != null)
            {
                mNameLabel.text = storeId;
            }
        }

        private void OnClick(GameObject go)
        {
            if (mGood == null)
            {
                // Without goods, mStoreId must be a ThirdShopType member name such as coda;
                // Enum.Parse throws an ArgumentException for any other string.
                BjShopMoreController.SetShopType((ThirdShopType)Enum.Parse(typeof(ThirdShopType), mStoreId));
                AssetBundleLoad.Instance.CreateGameObject("BjShopMorePanel");
            }
            else
            {
                // The order request is pointed at the platform slb host and port and carries
                // session, goods and role name fields.
                SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_GET_ORDER_NO, RequestOrderNumberSuccess);
                cmd.SetHost(PlatformMetaData.Instance.slbHost);
                cmd.SetPort(PlatformMetaData.Instance.slbPort);
                cmd.AddField("loginId", SessionManager.GetInstance().GetLoginId());
                cmd.AddField("areaId", SessionManager.GetInstance().GetCurrentServerId());
                cmd.AddField("accountType", SessionManager.GetInstance().GetAccountType());
                cmd.AddField("goodId", mGood.GetID());
                cmd.AddField("storeId", mStoreId);
                cmd.AddField("roleName", PlayerInfo.GetInstance().GetName());
                SocketManager.GetInstance().Send(cmd);
            }
            // The close callback runs right after the request is sent, without waiting for the
            // reply, and also on the shop-panel path.
            if (mOnClose != null)
            {
                mOnClose(go);
            }
        }

        private void RequestOrderNumberSuccess(JsonValue json)
        {
            // A non-empty openUrl is opened through MobileSDK and ends handling; only an empty or
            // missing one falls through to GamePlatform.Pay with the reply and the goods.
            string openUrl = json.Get("openUrl").GetString();
            if (!string.IsNullOrEmpty(openUrl))
            {
                MobileSDK.GoURL(openUrl);
                return;
            }
            GamePlatform.GetInstance().Pay(json, mGood);
        }
    }
}
