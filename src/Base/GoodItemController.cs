/*
 * Drives one good item in a VIP shop list. The constructor finds the labels and wires the price
 * button. Init fills the item according to the good's type. A click asks the server for an order
 * number and hands the reply to the platform's Pay call. Types 2 and 3 show card reward text built
 * from config values. Type 1 shows a first-purchase bonus until the good's id appears among the
 * bought goods. Other types show an optional gift amount. A successful order, or a failure with
 * code 10011, closes the owning VipController's panel, so Init must receive that controller before
 * any click.
 */
using UnityEngine;

namespace Base
{
    public class GoodItemController
    {
        public GameObject priceBtn;
        public UISprite iconSprite;
        public UILabel titleLabel;
        public UILabel extraLabel;
        public UILabel mCardLab;
        public UILabel priceLabel;
        public BJLanguageTextPair recommendLabel;
        public BJLanguageTextPair remainLabel;
        public GameObject recommendObj;

        private bool isBuyMonthCrad = false;

        private GoodsInfo goodsInfo_;
        private bool isMonthCardUser_ = false;
        /// <summary>
        /// Prefix joined with the good's icon number to form the sprite name. For example, icon 3
        /// gives "icon_zs_3".
        /// </summary>
        private const string ICON_NAME = "icon_zs_";
        private string orderNumber_;
        private int price_;
        private LSharpBehavior behavior_;
        private VipController mVipController;

        public GoodItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitItemInfo();
        }

        private void InitItemInfo()
        {
            titleLabel = behavior_.GetLabel("vip_good_month_item_title");
            priceBtn = behavior_.GetCtrl("price_btn");
            extraLabel = behavior_.GetLabel("vip_good_normal_extra");
            priceLabel = behavior_.GetLabel("vip_goods_price");
            remainLabel = behavior_.GetTextPair("vip_goods_remaintime");
            recommendLabel = behavior_.GetTextPair("recommend_label");
            iconSprite = behavior_.GetSprite("good_item_icon");
            mCardLab = behavior_.GetLabel("good_item_card_type");
            // The card-type label starts empty and is filled only by the two card refresh methods.
            mCardLab.text = string.Empty;
            recommendObj = behavior_.GetCtrl("recommend_bg");
            extraLabel.gameObject.SetActive(false);
            UIEventListener.Get(priceBtn).onClick = OnBuy;
            recommendObj.gameObject.SetActive(true);
        }

        public void Start()
        {
        }

        public void Init(GoodsInfo goodsInfo, VipController vipController)
        {
            goodsInfo_ = goodsInfo;
            mVipController = vipController;
            if (goodsInfo_.GetType() == 2)
            {
                RefreshMonthCard();
            }
            else if (goodsInfo_.GetType() == 3)
            {
                RefreshFinalCard();
            }
            else if (goodsInfo_.GetType() == 1)
            {
                RefreshFirstPay();
            }
            else
            {
                // For plain goods, a non-zero gift amount is formatted into the
                // goodInfoMoneyGiftLab text. A zero amount hides the label instead.
                if (goodsInfo_.GetMoneyGift() != 0)
                {
                    remainLabel.label.text = string.Format(LanguageManager.GetInstance().GetText("goodInfoMoneyGiftLab"), goodsInfo_.GetMoneyGift());
                }
                else
                {
                    remainLabel.label.gameObject.SetActive(false);
                }
            }
            // The good's name is used as a language key, not shown directly.
            titleLabel.text = LanguageManager.GetInstance().GetText(goodsInfo_.GetName());

                // The price label first shows the default price built from the numeric price. A
                // non-empty localized price for the good's IAP id then replaces it.
                priceLabel.text = GamePlatform.GetInstance().GetDefaultPrice(goodsInfo_.GetPrice().ToString());
            
            string localized_price = GamePlatform.GetInstance().GetLocalizedPrice(goodsInfo.GetIapId());
            if(!string.IsNullOrEmpty(localized_price))
            {
                priceLabel.text = localized_price;
            }
                

            recommendLabel.Refresh();
            // Builds the sprite name from the constant prefix and the good's icon number.
            iconSprite.spriteName = ICON_NAME + goodsInfo_.GetIcon().ToString();
        }

        /// <summary>
        /// Once the good's local IAP id is in the bought list, the item falls back to the
        /// plain-good gift display and returns. Otherwise it shows first_pay_send_lab with the
        /// good's money value and hides the extra label.
        /// </summary>
        private void RefreshFirstPay()
        {
            if (VipManager.GetInstance().GetBoughtGoodIds().Contains(goodsInfo_.GetLocalIap()))
            {
                if (goodsInfo_.GetMoneyGift() != 0)
                {
                    remainLabel.label.text = string.Format(LanguageManager.GetInstance().GetText("goodInfoMoneyGiftLab"), goodsInfo_.GetMoneyGift());
                }
                else
                {
                    remainLabel.label.gameObject.SetActive(false);
                }
                return;
            }

            string extraMsgDesc = string.Empty;
            if (goodsInfo_.GetDesc() != string.Empty)
            {
                extraMsgDesc = "+" + goodsInfo_.GetDesc();
            }
            else
            {
                extraMsgDesc = goodsInfo_.GetDesc();
            }

            remainLabel.label.text = string.Format(LanguageManager.GetInstance().GetText("first_pay_send_lab"), goodsInfo_.GetMoney());
            remainLabel.label.gameObject.SetActive(true);
            extraLabel.gameObject.SetActive(false);
           
        }

        /// <summary>
        /// Card goods hide the remaining-time and extra labels and put their text in mCardLab,
        /// formatted with the month card's purchase and daily reward config values.
        /// </summary>
        private void RefreshMonthCard()
        { 
            remainLabel.label.gameObject.SetActive(false);
            extraLabel.gameObject.SetActive(false);
            
            mCardLab.text = string.Format( LanguageManager.GetInstance().GetText("diamond_card_reward_message")
            ,GlobalConfig.GetInstance().GetGameValueByKey("diamond_card_month_buy_reward")
            ,GlobalConfig.GetInstance().GetGameValueByKey("diamond_card_month_day_reward"));

            if (VipManager.GetInstance().GetGiftInfo() != null)
            {
                isMonthCardUser_ = true;
            }
        }

        /// <summary>
        /// Same layout as the month card, using the final-card purchase and daily reward keys.
        /// </summary>
        private void RefreshFinalCard()
        {
            remainLabel.label.gameObject.SetActive(false);
            extraLabel.gameObject.SetActive(false);
            mCardLab.text = string.Format( LanguageManager.GetInstance().GetText("diamond_card_reward_message")
            ,GlobalConfig.GetInstance().GetGameValueByKey("diamond_card_final_buy_reward")
            ,GlobalConfig.GetInstance().GetGameValueByKey("diamond_card_final_day_reward"));
        }

        public GoodsInfo GetGoodsInfo()
        {
            return goodsInfo_;
        }

        public void OnBuy(GameObject go)
        {
            RequestOrderNumber();
        }

        /// <summary>
        /// storeId depends on the platform. When both the Indonesia UC flag and the Indonesia
        /// platform check hold, it is the store id plus "_uc". On the BJHome platform it is a fixed
        /// literal. Otherwise it is the plain store id.
        /// </summary>
        private void RequestOrderNumber()
        {
            SocketNetCommand cmd =
                new SocketNetCommand(NetProtocol.ON_GET_ORDER_NO, RequestOrderNumberSuccess, RequestOrderNumberFail);
            cmd.SetHost(PlatformMetaData.Instance.slbHost);
            cmd.SetPort(PlatformMetaData.Instance.slbPort);
            cmd.AddField("loginId", SessionManager.GetInstance().GetLoginId());
            cmd.AddField("areaId", SessionManager.GetInstance().GetCurrentServerId());
            cmd.AddField("accountType", SessionManager.GetInstance().GetAccountType());
            cmd.AddField("goodId", goodsInfo_.GetID());
            if (PlatformMetaData.Instance.isIndonesiaUC && GamePlatform.GetInstance().IsIndonesia())
                cmd.AddField("storeId", GamePlatform.GetInstance().GetStoreId() + "_uc");
            else if (GamePlatform.GetInstance().IsBJHome())
                cmd.AddField("storeId", "weixin");
            else
                cmd.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
            cmd.AddField("roleName", PlayerInfo.GetInstance().GetName());
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// Passes the order reply and this good to GamePlatform.Pay, then closes the VIP panel.
        /// </summary>
        private void RequestOrderNumberSuccess(JsonValue json)
        {
            GamePlatform.GetInstance().Pay(json, goodsInfo_);
            mVipController.ExitPanel();
        }
        /// <summary>
        /// Reads the sc code from the failure reply. Only 10011 shows the account_can_not_pay tip
        /// and closes the panel. Any other code leaves the panel open with no message.
        /// </summary>
        private void RequestOrderNumberFail(JsonValue json)
        {
            int returnSC = json.Get("sc").GetInt();
            if(returnSC == 10011)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("account_can_not_pay"), true);
                mVipController.ExitPanel();
            }

        }
        
    }
}
