/*
 * Runs a purchase confirmation dialog. Create instantiates the panel, gets the controller and
 * passes the currency type, cost, hour count and title key to Init. Init stores these values,
 * fills the text through Refresh, and wires the yes and tick buttons. An hour count of 0 hides the
 * tick row and switches to the two-line background; any other value is filled into the tick row's
 * text. Pressing yes calls whichever of the three callbacks are set and then ends the panel.
 * Callers assign those callbacks on the returned controller.
 */
using UnityEngine;

namespace Base
{
    public class PromptedBuySureController
    {
        public GameObject yesSpriteObj;
        public GameObject yesBtnObj;
        public GameObject checkBtnObj;
        public BJLanguageTextPair isExpenditureText;
        public UILabel refreshStoreText;
        public BJLanguageTextPair noPromptedText;
        public BJLanguageTextPair yesText;
        public BJLanguageTextPair noText;

        private UISprite mCurrencyIcon;
        private int mCurrencyType;
        private int mNeedCostNum;
        private int mHour;
        private string mTitleKey;
        private UIComponent mRoot;
        private LSharpBehavior mBehavior;
        protected UISprite threeLine;
        protected UISprite twoLine;

        public System.Action<bool, int, int> actClickYes;
        public System.Action<int, int> ActClickYes;
        public System.Action ActClickYesVoid;
        public PromptedBuySureController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModle();
        }
        public static PromptedBuySureController Create(int currencyType, int costNum, string titleKey,int hour)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject("PromptedBuySurePanel");
            PromptedBuySureController ctr = BaseBehavior.GetControllerObj<PromptedBuySureController>(go);
            ctr.Init(currencyType, costNum, hour, titleKey);
            return ctr;
        }
        /// <summary>
        /// This overload passes an hour count of 0, so its dialog never shows the tick row.
        /// </summary>
        public static PromptedBuySureController Create(int currencyType, int costNum, string titleKey)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject("PromptedBuySurePanel");
            PromptedBuySureController ctr = BaseBehavior.GetControllerObj<PromptedBuySureController>(go);
            ctr.Init(currencyType, costNum,0, titleKey);
            return ctr;
        }
        private void Init(int currenctType, int costNum,int hour, string titleKey)
        {

            BJDebug.Log("===========================currenctType = " + currenctType);            
            mCurrencyType = currenctType;
            mHour = hour;
            mTitleKey = titleKey;
            InitInfo(costNum);

            // The currency type number itself is used as the sprite name, so type 3 selects sprite
            // "3".
            mCurrencyIcon.spriteName = currenctType + "";
            UIEventListener.Get(yesBtnObj).onClick = OnClickYesBuy;
            UIEventListener.Get(checkBtnObj).onClick = OnClickYesTick;
        }
        private void InitModle()
        {
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            yesSpriteObj    = mBehavior.GetCtrl("p_r_cen_check_btn_yes_sprite");
            yesBtnObj      = mBehavior.GetCtrl("p_r_bot_yes_btn");
            checkBtnObj    = mBehavior.GetCtrl("p_r_cen_check_btn");
            isExpenditureText = mBehavior.GetTextPair("p_r_cen_isExpenditure_label");
            refreshStoreText = mBehavior.GetLabel("p_r_cen_title_label");
            noPromptedText = mBehavior.GetTextPair("p_r_cen_noPrompted_label");
            yesText = mBehavior.GetTextPair("p_r_bot_yes_btn_label");
            noText = mBehavior.GetTextPair("p_r_bot_no_btn_label");

            mCurrencyIcon = mBehavior.GetSprite("p_r_cen_diamond_sprite");
            threeLine = mBehavior.GetSprite("p_r_center");
            twoLine = mBehavior.GetSprite("two_line");
        }
        private void InitInfo(int needDiamondNum)
        {
            mNeedCostNum = needDiamondNum;

            Refresh();
        }
        private void Refresh()
        {
            // An hour count of 0 hides the tick button and swaps from the three-line background to
            // the two-line one.
            if(mHour == 0)
            {
                checkBtnObj.SetActive(false);
                threeLine.enabled = false;
                twoLine.enabled = true;
            }
            else
            {
                 // The hour count is the argument of the tick row's text, so 24 is passed as "24".
                 noPromptedText.Refresh(mHour.ToString());
            }
            
            refreshStoreText.text = LanguageManager.GetInstance().GetText(mTitleKey);
            yesText.Refresh();
            noText.Refresh();
            // The cost is the argument of the expenditure text, so a cost of 50 is passed as "50".
            isExpenditureText.Refresh(mNeedCostNum.ToString());
        }
        public void OnClickYesBuy(GameObject go)
        {
            // The callbacks run in a fixed order: the void one first, then the three-argument one,
            // then the two-argument one. Any that is null is skipped, and the panel ends even when
            // none is set.
            if(ActClickYesVoid != null)
            {
                ActClickYesVoid();
            }
            if(actClickYes != null)
            {
                // The first argument is whether the tick sprite is currently shown, which is the
                // state OnClickYesTick toggles.
                actClickYes(yesSpriteObj.gameObject.activeSelf,mCurrencyType,mNeedCostNum);
            }
            if(ActClickYes != null)
            {
                ActClickYes(mCurrencyType,mNeedCostNum);
            }
            mRoot.End ();
        }
        public void OnClickYesTick(GameObject go)
        {
            // The tick state is kept only in the sprite's activeSelf flag, and each click flips
            // it.
            yesSpriteObj.SetActive(!yesSpriteObj.gameObject.activeSelf);
        }
     

    }
}
