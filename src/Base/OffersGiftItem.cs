/*
 * Shows one promotion gift as an icon and a localised title, both chosen from the promotion's
 * title value, and forwards clicks to a two-string callback with the promotion's IAP id and goods
 * type. The jt object is the selection marker that SetSelected toggles.
 */
using UnityEngine;

namespace Base
{
    public class OffersGiftItem
    {
        public LSharpBehavior mBehavior;

        private GameObject giftBtnObj;

        private const string GIFT_ICON_FORMAT = "gift_{0}";
        private const string GIFT_TITLE_FORMAT = "offers_gift_{0}_title";

        private PromotionInfo info_;

        private UILabel giftTitle_;

        public SystemDelegate.DoubleStrDelegate Callback_;
        private GameObject jt; 

        public OffersGiftItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            giftTitle_ = mBehavior.GetLabel("gift_title");
            jt = mBehavior.GetCtrl("jt"); 
            giftBtnObj = mBehavior.GetCtrl("gift_icon");
            UIEventListener.Get(giftBtnObj).onClick = OnClickGift;
        }

        /// <summary>
        /// The clone is given no parent here, so the caller must place it.
        /// </summary>
        public static OffersGiftItem Create(GameObject prefab, PromotionInfo info, SystemDelegate.DoubleStrDelegate Callback)
        {

            GameObject obj = GameObject.Instantiate(prefab);

            OffersGiftItem controller = BaseBehavior.GetControllerObj<OffersGiftItem>(obj);

            controller.Init(info, Callback);

            return controller;
        }

        private void Init(PromotionInfo info, SystemDelegate.DoubleStrDelegate CallBack)
        {
            info_ = info;
            Callback_ = CallBack;
            // A title value of 3, for example, selects sprite "gift_3" and text key
            // "offers_gift_3_title".
            NGUIUtility.SetSprite(string.Format(GIFT_ICON_FORMAT, info.GetPromotionTitle()), giftBtnObj.transform);
            giftTitle_.text = LanguageManager.GetInstance().GetText(string.Format(GIFT_TITLE_FORMAT, info_.GetPromotionTitle()));
        }

        public PromotionInfo GetPromotionInfo()
        {
            return info_;
        }

        public void OnClickGift(GameObject go)
        {
            if (Callback_ != null)
            {
                // The goods type is passed in its ToString form.
                Callback_(info_.GetPromotionIap(), info_.GetGoodType().ToString());
            }
        }

        public void SetSelected(bool state)
        {
            jt.SetActive(state); 
        }
    }
}
