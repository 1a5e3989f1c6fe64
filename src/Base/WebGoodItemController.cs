/*
 * Fills one shop goods row from a GoodsInfo and starts a purchase when its price button is
 * clicked. Init picks a layout by goods type (month card, final card, first pay, or plain goods
 * with an optional bonus line), then sets the title, price and icon. For two named shop types the
 * price comes from a separate price field. On click, one shop type builds a signed, Base64-encoded
 * JSON order and opens a web URL directly. Every other type asks the server for an order, opens
 * the returned URL and closes the shop panel.
 */
using System;
using UnityEngine;
namespace Base
{
    public class WebGoodItemController 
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
        bool isBuyMonthCrad = false;
        GoodsInfo goodsInfo_;
        bool isMonthCardUser_ = false;
        /// <summary>
        /// Prefix for the icon sprite, with the goods icon number appended: icon 3 gives icon_zs_3.
        /// </summary>
        const string ICON_NAME = "icon_zs_";
        string orderNumber_;
        int price_ = 0;
        ThirdShopType mShopType;
        LSharpBehavior behavior_;
        /// <summary>
        /// Shop panel that is closed once a server order returns a URL.
        /// </summary>
        BjShopMoreController mBjShoMoreController;
        public WebGoodItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitItemInfo();
        }

        void InitItemInfo()
        {
            titleLabel = behavior_.GetLabel("vip_good_month_item_title");
            priceBtn = behavior_.GetCtrl("price_btn");
            extraLabel = behavior_.GetLabel("vip_good_normal_extra");
            priceLabel = behavior_.GetLabel("vip_goods_price");
            remainLabel = behavior_.GetTextPair("vip_goods_remaintime");
            recommendLabel = behavior_.GetTextPair("recommend_label");
            iconSprite = behavior_.GetSprite("good_item_icon");
            mCardLab = behavior_.GetLabel("good_item_card_type");
            // Starts empty, so only the card layouts, which fill it in their refresh methods, show
            // card text.
            mCardLab.text = string.Empty;
            recommendObj = behavior_.GetCtrl("recommend_bg");
            extraLabel.gameObject.SetActive(false);
            // The click is bound once at construction. Init must run before any click, because
            // OnBuy reads goodsInfo_ and mShopType.
            UIEventListener.Get(priceBtn).onClick = OnBuy;
            recommendObj.gameObject.SetActive(true);
               
        }

        public void Start() { }
        public void Init(GoodsInfo goodsInfo, BjShopMoreController ctrl,ThirdShopType tp)
        {
            mShopType = tp;
            goodsInfo_ = goodsInfo;
            mBjShoMoreController = ctrl;
            if (goodsInfo_.GetType() == (int)ShopGoodsType.MonthCard)
            {
                RefreshMonthCard();
            }
            else if (goodsInfo_.GetType() == (int)ShopGoodsType.FinalCard)
            {
                RefreshFinalCard();
            }
            else if (goodsInfo_.GetType() == (int)ShopGoodsType.FirstPay)
            {
                RefreshFirstPay();
            }
            else
            {
                // Plain goods show the bonus text only when the money gift is non-zero; otherwise
                // that line is hidden.
                if (goodsInfo_.GetMoneyGift() != 0)
                {
                    remainLabel.label.text = string.Format(LanguageManager.GetInstance().GetText("goodInfoMoneyGiftLab"), goodsInfo_.GetMoneyGift());
                }
                else
                {
                    remainLabel.label.gameObject.SetActive(false);
                }
            }

            titleLabel.text = LanguageManager.GetInstance().GetText(goodsInfo_.GetName());
            // Compares the enum's name string, so only those two exact names take the alternate
            // price; every other type passes null as the shop name.
            if (tp.ToString().Equals("coda_th")||tp.ToString().Equals("bluepay_th"))
            {
                priceLabel.text = GamePlatform.GetInstance().GetDefaultPrice(goodsInfo_.GetTHPrice().ToString(), tp.ToString());
            }
            else
            {
                priceLabel.text = GamePlatform.GetInstance().GetDefaultPrice(goodsInfo_.GetPrice().ToString(), null);
            }
            recommendLabel.Refresh();
            iconSprite.spriteName = ICON_NAME + goodsInfo_.GetIcon().ToString();
        }

        void RefreshFirstPay()
        { 
            // A first-pay item that was already bought falls back to the plain-goods display of
            // its money gift.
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

            string desc=string.Empty;
            if (goodsInfo_.GetDesc() != string.Empty)
            {
                desc = "+" + goodsInfo_.GetDesc();
            }
            else
            {
                desc = goodsInfo_.GetDesc();
            }

            // Not yet bought: shows the first-pay text with the goods money amount and forces that
            // line visible.
            remainLabel.label.text = string.Format(LanguageManager.GetInstance().GetText("first_pay_send_lab"), goodsInfo_.GetMoney());
            remainLabel.label.gameObject.SetActive(true);
            extraLabel.gameObject.SetActive(false);
        }

        void RefreshMonthCard()
        {
            remainLabel.label.gameObject.SetActive(false);
            extraLabel.gameObject.SetActive(false);
            // The card text takes purchase and daily reward values from month-card global config
            // keys; RefreshFinalCard does the same with the final-card keys.
            mCardLab.text = string.Format(LanguageManager.GetInstance().GetText("diamond_card_reward_message"),
                GlobalConfig.GetInstance().GetGameValueByKey("diamond_card_month_buy_reward"),
                GlobalConfig.GetInstance().GetGameValueByKey("diamond_card_month_day_reward"));
            if (VipManager.GetInstance().GetGiftInfo() != null)
            {
                isMonthCardUser_ = true;
            }
        }

        void RefreshFinalCard()
        {

            remainLabel.label.gameObject.SetActive(false);
            extraLabel.gameObject.SetActive(false);
            mCardLab.text = string.Format(LanguageManager.GetInstance().GetText("diamond_card_reward_message"),
                GlobalConfig.GetInstance().GetGameValueByKey("diamond_card_final_buy_reward"),
                GlobalConfig.GetInstance().GetGameValueByKey("diamond_card_final_day_reward"));
        }

        public GoodsInfo GetGoodsInfo()
        {
            return goodsInfo_;
        }

        public void OnBuy(GameObject go)
        {

            // One shop type builds the web order locally; every other type, the default included,
            // asks the server.
            if (mShopType == ThirdShopType.xsolla)
            {
                RequestOrderNumber();
            }
            else
                ThirdRequestOrderNumber(mShopType);

        }

        void ThirdRequestOrderNumber(ThirdShopType ShopType)
        {
            SocketNetCommand netConfig = new SocketNetCommand(302, RequestOrderNumberSuccess, RequestOrderNumberFail);
            netConfig.SetHost(PlatformMetaData.Instance.slbHost);
            netConfig.SetPort(PlatformMetaData.Instance.slbPort);
            netConfig.AddField("loginId", SessionManager.GetInstance().GetLoginId());
            netConfig.AddField("areaId", SessionManager.GetInstance().GetCurrentServerId());
            netConfig.AddField("accountType", SessionManager.GetInstance().GetAccountType());
            netConfig.AddField("goodId", goodsInfo_.GetID());
            // This branch uses the field rather than the parameter and appends a suffix; when
            // called from OnBuy both hold the same value.
            if (PlatformMetaData.Instance.isIndonesiaUC)//印尼UC需要后缀name为区分源
            {
                netConfig.AddField("storeId", mShopType.ToString() + "_uc");
            }
            else
                netConfig.AddField("storeId", ShopType.ToString());
            netConfig.AddField("roleName", PlayerInfo.GetInstance().GetName());
            netConfig.AddField("paymentType", 0);//季度礼包此字段 此处默认月
            SocketManager.GetInstance().Send(netConfig);
        }

        void RequestOrderNumber()
        {
            // The order goes under root, with an MD5 of the order's JSON text joined with a fixed
            // key as sign. The whole object is Base64-encoded and then URL-escaped so it can be
            // placed in the URL format from global config.
            JsonValue res = JsonValue.Object();

            JsonValue test = JsonValue.Object();
            test.Add("gpId", PlayerInfo.GetInstance().GetGpId());
            test.Add("gpName", PlayerInfo.GetInstance().GetName());
            test.Add("loginId", SessionManager.GetInstance().GetLoginId());
            test.Add("gameId", 20002);
            test.Add("areaId", SessionManager.GetInstance().GetLastAreaId());//本地
            test.Add("areaName", SessionManager.GetInstance().GetCurrentServerName());
            test.Add("goodId", goodsInfo_.GetID());
            test.Add("goodType", 1);
            test.Add("goodNum", goodsInfo_.GetMoney());
            test.Add("price", goodsInfo_.GetPrice());
            test.Add("time", GameManager.GetInstance().GetCurrentTime());

            res.Add("root", test);
            // The signature covers only the inner order object, not the wrapper that also holds
            // the sign.
            string sign = Md5Sum.Encode(JsonUtility.ToString(test) + "YOUR_SIGN_KEY");
            res.Add("sign", sign);
            string str = BJUtility.EncodeBase64(JsonUtility.ToString(res));
            string urlEncodestr = WWW.EscapeURL(str);
            Debug.Log("sign----:" + sign + "----json--------:" + JsonUtility.ToString(res) + "UrlEncode-----:" + urlEncodestr);
            string url = string.Format(GlobalConfig.GetInstance().bjWebUrlFormat, urlEncodestr);
            MobileSDK.GoURL(url);
        }

       /// <summary>
       /// An empty URL returns early and leaves the panel open; otherwise the URL is opened and the
       /// shop panel is closed.
       /// </summary>
       void RequestOrderNumberSuccess(JsonValue json)
        {
            
            string openUrl = json.Get("openUrl").GetString();
            if (string.IsNullOrEmpty(openUrl)) { return; }
            MobileSDK.GoURL(openUrl);
            mBjShoMoreController.ExitPanel();

        }

       void RequestOrderNumberFail(JsonValue json)
       {
           int errorCode = json.Get("sc").GetInt();
           
       }

    }
}
