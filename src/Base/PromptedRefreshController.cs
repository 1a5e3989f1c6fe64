/*
 * Confirmation dialog for a paid refresh: it shows the cost in a given currency, an hour-based
 * message and an optional refresh count. It also has a toggle for not being asked again. The
 * constructor fetches every control through InitModle; Create then calls Init, which stores the
 * values, fills the texts and hooks up the two buttons. The yes button passes the toggle state,
 * currency and cost to actClickYes and closes the dialog.
 */
using UnityEngine;

namespace Base
{
	public class PromptedRefreshController
	{
        public GameObject yesSpriteObj;
        public GameObject yesBtnObj;
        public GameObject checkBtnObj;
        public GameObject refreshCountTextObj;

        public BJLanguageTextPair isExpenditureText;
        public UILabel refreshStoreText;
        public BJLanguageTextPair noPromptedText;
        public BJLanguageTextPair yesText;
        public BJLanguageTextPair noText;
        public BJLanguageTextPair refreshCountText;

        private UISprite mCurrencyIcon;
        private UILabel mPriceLabel;

        private int mCurrencyType;
        private int mNeedCostNum;
        private int mHour;
        private int mCount;
        UIComponent mRoot;

        private LSharpBehavior mBehavior;
        /// <summary>
        /// Called with the toggle state, the currency type and the cost. It must be assigned after
        /// Create and before the yes button is clicked, or the click only closes the dialog.
        /// </summary>
        public System.Action<bool,int,int> actClickYes;
        public PromptedRefreshController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModle();
        }

        /// <summary>
        /// A count of -1, the default, leaves the refresh-count row alone; any other value shows
        /// it.
        /// </summary>
        public static PromptedRefreshController Create(int currencyType,int costNum,int hour,int count = -1)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject("PromptedRefreshPanel");          
            PromptedRefreshController ctrl = BaseBehavior.GetControllerObj<PromptedRefreshController>(obj);
            ctrl.Init(currencyType, costNum, hour,count);
            return ctrl;
        }

        private void Init(int currenctType, int costNum,int hour,int count)
        {
            mCurrencyType = currenctType;
            mHour = hour;
            mCount = count;
            InitInfo(costNum);
            // The currency type number is used directly as the sprite name, so currency 2 shows
            // sprite "2".
            mCurrencyIcon.spriteName = mCurrencyType + string.Empty;
            UIEventListener.Get(yesBtnObj).onClick = OnClickYesBuy;
            UIEventListener.Get(checkBtnObj).onClick = OnClickYesTick;
        }
        
        private void InitModle()
        {
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            yesSpriteObj = mBehavior.GetCtrl("p_r_cen_check_btn_yes_sprite");
            yesBtnObj = mBehavior.GetCtrl("p_r_bot_yes_btn");
            checkBtnObj = mBehavior.GetCtrl("p_r_cen_check_btn");
            refreshCountTextObj = mBehavior.GetCtrl("p_r_cen_refreshcount_label_obj");

            isExpenditureText = mBehavior.GetTextPair("p_r_cen_isExpenditure_label");
            refreshCountText = mBehavior.GetTextPair("p_r_cen_refreshcount_label");
            refreshStoreText = mBehavior.GetLabel("p_r_cen_refresh_store_label");
            noPromptedText = mBehavior.GetTextPair("p_r_cen_noPrompted_label");
            yesText = mBehavior.GetTextPair("p_r_bot_yes_btn_label");
            noText = mBehavior.GetTextPair("p_r_bot_no_btn_label");

            mCurrencyIcon = mBehavior.GetSprite("p_r_cen_diamond_sprite");
            mPriceLabel = mBehavior.GetLabel("cost_price_label");
        }

        private void InitInfo(int needDiamondNum)
        {
            mNeedCostNum = needDiamondNum;
            Refresh();
        }
        private void Refresh()
        {
            // Hour 6 selects the store-refresh wording; any other hour selects the send-message
            // wording.
            if (mHour == 6)
            {
                refreshStoreText.text = LanguageManager.GetInstance().GetText("p_r_cen_refresh_store_label");
            }
            else
            {
                refreshStoreText.text = LanguageManager.GetInstance().GetText("p_r_cen_send_message");
            }

            // The hour is passed as the argument to the do-not-prompt text.
            noPromptedText.Refresh(mHour.ToString());
            yesText.Refresh();
            noText.Refresh();
            isExpenditureText.Refresh();
            mPriceLabel.text = mNeedCostNum.ToString();
            // The count row is only activated when a count was given and its text pair was found.
            if (mCount != -1 && refreshCountText !=null)
            {
                refreshCountTextObj.SetActive(true);
                refreshCountText.Refresh(mCount.ToString());
            }
        }
        public void OnClickYesBuy(GameObject go)
        {
            if (actClickYes != null)
            {
                // The toggle state is read from whether the tick sprite is active, since the
                // dialog keeps no separate flag for it.
                actClickYes(yesSpriteObj.gameObject.activeSelf, mCurrencyType, mNeedCostNum);
            }
            
            // End runs whether or not a callback was set, so every yes click closes the dialog.
            mRoot.End();
        }
        public void OnClickYesTick(GameObject go)
        {
            // Each click flips the tick sprite, so an even number of clicks leaves it as it
            // started.
            yesSpriteObj.SetActive(!yesSpriteObj.gameObject.activeSelf);
        }
	}	
}
