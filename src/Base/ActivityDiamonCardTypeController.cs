/*
 * Shows the diamond card activity page. Create loads the prefab named by its argument, adds a copy
 * under the parent shifted 65 units left, and binds ActivityDiamonCardTypeController. Init sets up
 * one item controller for the month card, and a second for the final card only when VipManager
 * reports that card open. Each item reads ownership and claim status from VipManager to show a buy
 * button, a claim button or a claimed mark, and fills its texts from language and game config
 * values. A successful claim processes the reward, records it in VipManager, switches to the
 * claimed mark and invokes the callback passed down from Create.
 */
using UnityEngine;
using SystemDelegate;

namespace Base
{
    public class ActivityDiamonCardTypeController : ActivityBaseContentController
    {
        /// <summary>
        /// Create takes the prefab name as a parameter and does not read this field.
        /// </summary>
        public static string GO_NAME = "ActivityDiamondCardTypeContentObj";

        private GameObject mMonthCardItem;
        private GameObject mFinalCardItem;

        private UILabel mCardMessage;

        public ActivityDiamonCardTypeController(LSharpBehavior behavior) : base(behavior)
        {
        }

        public static ActivityDiamonCardTypeController Create(GameObject parent,string goName,VoidDelegate callBack)
        {
            var go= AssetBundleLoad.Instance.LoadObject< GameObject>(goName, ".prefab");
            GameObject obj = NGUITools.AddChild(parent, go);
            // Moves the new page 65 units left of where AddChild placed it, keeping y and z.
            obj.transform.localPosition = new Vector3(obj.transform.localPosition.x-65, obj.transform.localPosition.y, obj.transform.localPosition.z);
            ActivityDiamonCardTypeController ret = BaseBehavior.GetControllerObj<ActivityDiamonCardTypeController>(obj);
            ret.Init(callBack);
            return ret;
        }

        protected override void InitView()
        {

        }

        private void Init(VoidDelegate callBack)
        {
            mMonthCardItem = mBehavior.GetCtrl("activityMonthCardItem");
            mFinalCardItem = mBehavior.GetCtrl("activityFinalCardItem");

            mCardMessage = mBehavior.GetLabel("ActiveDiamondCardMessage");
            mCardMessage.text = LanguageManager.GetInstance().GetText("diamond_card_message");

            // The month card item is always set up, before the final card check.
            var ctrl = BaseBehavior.GetControllerObj<ActivityDiamonCardTypeItemController>(mMonthCardItem);
            ctrl.Init(CardType.monthCard,callBack);
            // When the final card is not open its item is hidden and never initialized.
            if (!VipManager.GetInstance().isOpenFinalCard)
            {
                mFinalCardItem.SetActive(false);
                return;
            }
            mFinalCardItem.SetActive(true);
            ctrl = BaseBehavior.GetControllerObj<ActivityDiamonCardTypeItemController>(mFinalCardItem);
            ctrl.Init(CardType.finalCard,callBack);
        }

        /// <summary>
        /// Left empty; claim handling lives in the item controller and its callback.
        /// </summary>
        protected override void GetRewardSuccessCallBack()
        {
        }
    }

    /// <summary>
    /// Drives one card panel (month or final). Init decides which button and labels show, and the
    /// click handlers buy the card or claim its daily reward.
    /// </summary>
    public class ActivityDiamonCardTypeItemController
    {
        private LSharpBehavior mBehavior;

        private UILabel mDaysRemainingLab;
        private UILabel mDaysRemainingValLab;
        private UILabel mBuyRewardLab;
        private UILabel mDailyRewardLab;
        private UILabel mDailyRewardValLab;
        private UILabel mPriceLab;
        private GameObject mGainBtn;
        private GameObject mHasGain;
        private CardType mType;
        private VoidDelegate mCallBack;

        public ActivityDiamonCardTypeItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        private void InitModel()
        {
            mDaysRemainingLab = mBehavior.GetLabel("cardExpiryDate");
            mDaysRemainingValLab = mBehavior.GetLabel("cardExpiryDateVal");
            mBuyRewardLab = mBehavior.GetLabel("cardBuyReward");
            mDailyRewardLab = mBehavior.GetLabel("cardDailyReward");
            mDailyRewardValLab = mBehavior.GetLabel("cardDailyRewardVal");
            mPriceLab = mBehavior.GetLabel("cardBuyPrice");
            mHasGain = mBehavior.GetCtrl("cardHasGain");
            // The claimed mark starts hidden and is shown only for an owned card that can't be
            // claimed, or after a successful claim.
            mHasGain.SetActive(false);
            mGainBtn = mBehavior.GetCtrl("cardGainBtn");
        }

        public void Init(CardType type,VoidDelegate callBack)
        {
            mType = type;
            mCallBack = callBack;
            // Cards not owned get a buy button and empty remaining-days labels. Owned cards get a
            // claim button when a claim is available, otherwise the claimed mark with the button
            // hidden.
            if (!VipManager.GetInstance().HasCard(type))
            {
                UIEventListener.Get(mGainBtn).onClick = OnBuyCard;
                mGainBtn.transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("diamond_card_buy_lab");
                mDaysRemainingLab.text = string.Empty;
                mDaysRemainingValLab.text = string.Empty;
            }
            else
            {
                mDaysRemainingLab.text = LanguageManager.GetInstance().GetText("diamond_card_day_remain_lab"); 
                if (VipManager.GetInstance().CanReciveCard(type))
                {
                    mGainBtn.transform.Find("Label").GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("diamond_card_gain_lab");
                    UIEventListener.Get(mGainBtn).onClick = OnGainReward;
                }
                else
                {
                    mHasGain.SetActive(true);
                    mGainBtn.SetActive(false);
                }
                string remainStr = LanguageManager.GetInstance().GetText("diamond_card_day_remain_val_lab");
                if (type == CardType.finalCard)
                {
                    // The final card shows "N" in the remaining-days text instead of an end time.
                    mDaysRemainingValLab.text = string.Format(remainStr, "N");
                }
                else
                {
                    // The month card shows its end time from VipManager's month card info.
                    string endTime = VipManager.GetInstance().GetMonthCardInfo().GetEndTime();
                    mDaysRemainingValLab.text = string.Format(remainStr, endTime);
                }
            }
            mDailyRewardLab.text = LanguageManager.GetInstance().GetText("diamond_card_day_reward_lab");

            // Any type other than monthCard uses the final card config keys and goods price.
            if (type == CardType.monthCard)
            {
                mBuyRewardLab.text = GlobalConfig.GetInstance().GetGameValueByKey("diamond_card_month_buy_reward");
                mDailyRewardValLab.text = GlobalConfig.GetInstance().GetGameValueByKey("diamond_card_month_day_reward");
                // The goods price is turned into a string and passed to GetDefaultPrice with null
                // as its second argument.
                mPriceLab.text = GamePlatform.GetInstance().GetDefaultPrice(VipManager.GetInstance().GetGoodInfo(ShopGoodsType.MonthCard).GetPrice().ToString(), null);
            }
            else
            {
                mBuyRewardLab.text = GlobalConfig.GetInstance().GetGameValueByKey("diamond_card_final_buy_reward");
                mDailyRewardValLab.text = GlobalConfig.GetInstance().GetGameValueByKey("diamond_card_final_day_reward");
                mPriceLab.text = GamePlatform.GetInstance().GetDefaultPrice(VipManager.GetInstance().GetGoodInfo(ShopGoodsType.FinalCard).GetPrice().ToString(), null);
            }
        }

        /// <summary>
        /// Picks the reward protocol from the card type. No failure handler is supplied, so only
        /// success updates this panel.
        /// </summary>
        private void OnGainReward(GameObject go)
        {
            if (mType == CardType.monthCard)
            {
                SocketNetCommand mNetCmd = new SocketNetCommand(NetProtocol.ACTIVITY_MONTH_CARD_REWARD, new NetDelegate(GainRewardSuccess));
                SocketManager.GetInstance().Send(mNetCmd);
            }
            else if (mType == CardType.finalCard)
            {
                SocketNetCommand mNetCmd = new SocketNetCommand(NetProtocol.ACTIVITY_FINAL_CARD_REWARD, new NetDelegate(GainRewardSuccess));
                SocketManager.GetInstance().Send(mNetCmd);
            }
        }

        private void GainRewardSuccess(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            // Runs in this order: reward processing, then VipManager records the claim, then the
            // button swaps to the claimed mark, then the page's callback runs.
            VipManager.GetInstance().GainCardReward(mType);
            mHasGain.SetActive(true);
            mGainBtn.SetActive(false);
            mCallBack();
        }

        private void OnBuyCard(GameObject go)
        {
            // Buying opens the VIP panel prefab; this controller does not refresh itself
            // afterwards.
            var vipPanel= AssetBundleLoad.Instance.CreateGameObject("VipPanel");
        }
    }
}
