/*
 * Drives the details popup opened while a currency widget is held: it shows the section for one
 * knapsack type and, for the two regenerating types, a countdown to the next recovery. Create
 * instantiates the prefab, attaches it and calls Refresh, which selects the section and loads its
 * values into shared fields (interval, last recovery time, labels, current and max values). The
 * countdown coroutine reads those fields. When the countdown passes due, the panel asks the server
 * for fresh values, stores them in KnapsackManager, reloads and calls onNotifyRefresh if the count
 * rose. OnClose ends the panel and drops that callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BattleUI;

namespace Base
{

    public class PpRecoverDetailsController
    {
        public const string PREFAB_NAME = "PpRecoverDetailsPanel";
        const string SUMMON_PARPER = "knapsack_item_";

        /// <summary>
        /// Called after a server sync shows the count rose; PlayerMoneyItemController sets this to
        /// its OnRefreshLabel.
        /// </summary>
        public SystemDelegate.VoidDelegate onNotifyRefresh;
		
		const string DATEFORMATETWO="mm:ss";

        private LSharpBehavior mBehavior;
		public UIComponent mRoot;

        private GameObject ppItem;
        private GameObject hscItem;
        private GameObject coinItem;
        private GameObject diamondItem;
        private GameObject summonPaperTab;
        private BJLanguageTextPair mPpRecoverDescLabel;
		private BJLanguageTextPair mPpNextRecoverDescLabel;
        private BJLanguageTextPair mPpBuyNumLabel;

        private BJLanguageTextPair mHscRecoverDescLabel;
		private BJLanguageTextPair mHscNextRecoverDescLabel;
        private BJLanguageTextPair mHscBuyNumLabel;
        private bool isTimer;
		private long mTargetTime = 0;
		private int mPpRecoverTime;
		private int mHscRecoverTime;
		private int mType;

		private float mPpTime;
		private int mNowValue = 0;
		private int mMaxValue = 0;
		private int mHsc;
		private BJLanguageTextPair mRecoverDescLabel;
		private BJLanguageTextPair mNextRecoverDescLabel;
		private string mFullStrKey;
		private long mRecoverTime = 0;
		private long mLastRecoverPpTime = 0;
		private long mLastRecoverHscTime = 0;
		private long mLastRecoverTime = 0;
        /// <summary>
        /// Count captured when the countdown expires, later compared with the reloaded count in
        /// UpdateData.
        /// </summary>
        private int mLastValue = 0;
        private BJLanguageTextPair mCoinBuyNumLabel;
        private UILabel mCoinNextVipBuyNumLabel;
        private BJLanguageTextPair mDiamondVipLvLabel;
        private BJLanguageTextPair mNextVipNeedValLabel;
        private GameObject mNextVipNeedValObj;

        /// <summary>
        /// Maps knapsack types to their section; 3003, 3032 and 3033 share one section.
        /// </summary>
        private Dictionary<int, GameObject> mObjDic = new Dictionary<int, GameObject>();

        public PpRecoverDetailsController(LSharpBehavior behavior){
            mBehavior = behavior;

            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            this.ppItem = mBehavior.GetCtrl("ppItem_table");
            this.hscItem = mBehavior.GetCtrl("hscItem_table");
            this.coinItem = mBehavior.GetCtrl("coinItem_table");
            this.diamondItem = mBehavior.GetCtrl("diamondItem_table");
            this.summonPaperTab = mBehavior.GetCtrl("summonPaper_table");

            mPpRecoverDescLabel = mBehavior.GetTextPair("pp_recover_desc_label");
            mPpNextRecoverDescLabel = mBehavior.GetTextPair("pp_next_recover_desc_label");
            mPpBuyNumLabel = mBehavior.GetTextPair("pp_buy_num_label");

            mHscRecoverDescLabel = mBehavior.GetTextPair ("hsc_recover_desc_label");
            mHscNextRecoverDescLabel = mBehavior.GetTextPair ("hsc_next_recover_desc_label");
            mHscBuyNumLabel = mBehavior.GetTextPair ("hsc_buy_num_label");

            mCoinBuyNumLabel = mBehavior.GetTextPair ("coin_buy_num_label");
            mCoinNextVipBuyNumLabel = mBehavior.GetLabel ("coinNextVip_buy_num_label"); 
            mDiamondVipLvLabel = mBehavior.GetTextPair ("diamond_vip_lv_label");
            mNextVipNeedValLabel = mBehavior.GetTextPair ("next_vip_need_val_label");
            mNextVipNeedValObj = mBehavior.GetCtrl ("next_vip_need_val_obj");

            mObjDic.Add (1004, ppItem);
            mObjDic.Add (1006, hscItem);
            mObjDic.Add (1002, diamondItem);
            mObjDic.Add (1001, coinItem);
            mObjDic.Add (3003, summonPaperTab);
            mObjDic.Add (3032, summonPaperTab);
            mObjDic.Add (3033, summonPaperTab);
        }

        public static PpRecoverDetailsController Create(GameObject par, int type){
            GameObject parent = AssetBundleLoad.Instance.CreateGameObject(PREFAB_NAME);
            NGUIUtility.SetParent(parent, par);
            PpRecoverDetailsController dialogCtr = BaseBehavior.GetControllerObj<PpRecoverDetailsController>(parent);
            // Types missing from Refresh's switch, such as 1003, load nothing and leave the
            // prefab's sections as they are.
            dialogCtr.Refresh(type);
            return dialogCtr;
        }

        private void Refresh(int type){
            mType = type;
            switch(type){
                case 1004:
                    SetItemState(1004);
                    LoadPpDetails();
                    break;

                case 1006:
                    SetItemState(1006);
                    LoadHscDetails ();
                    break;
                case 1002:
                    SetItemState(1002);
                    LoadDiamondDetails ();
                    break;
                case 1001:
                    SetItemState(1001);
                    LoadCoinDetails ();
                    break;
                case 3003 :
                    SetItemState(3003);
                    break;
                case 3032 :
                    SetItemState(3032);
                    break;
                case 3033 :
                    SetItemState(3033);
                    break;

            }
        }
        private void SetItemState(int id){
            // Entries enumerated before the match are hidden, and the loop stops at the match, so
            // entries after it keep their state. The first child label of the shown section gets
            // the text for "knapsack_item_" plus the id, e.g. "knapsack_item_3032".
            foreach(int key in mObjDic.Keys){
                if(key == id){
                    mObjDic [key].SetActive (true);
                    string langKey = SUMMON_PARPER + id.ToString ();
                    mObjDic [key].GetComponentInChildren<UILabel> ().text = LanguageManager.GetInstance ().GetText (langKey);
                    break;
                }
                mObjDic [key].SetActive (false);
            }
        }
        private void LoadPpDetails(){
			CoinPpInfo info = PlayerInfo.GetInstance().GetBuyPpInfo();
			mPpRecoverTime = GlobalConfig.GetInstance().GetRecoverPhysicalPowerTime();
			// The interval is shown in whole minutes, e.g. 360 seconds shows "6".
			mPpRecoverDescLabel.Refresh((mPpRecoverTime/60).ToString());
			int remainTimes = info.RemainTimes;
			int buyTimes = info.CurBuyTimes;
			// Purchases are shown as remaining over total, e.g. 3 left after 2 bought gives "3/5".
			mPpBuyNumLabel.Refresh(remainTimes.ToString()+"/"+(remainTimes+buyTimes).ToString());

			// These fields feed CheckIsTimer and RefreshTimeShow, which serve whichever type was
			// loaded last.
			mRecoverTime = mPpRecoverTime;
			mRecoverDescLabel = mPpRecoverDescLabel;
			mNextRecoverDescLabel = mPpNextRecoverDescLabel;
			mLastRecoverTime = KnapsackManager.GetInstance().GetLastRecoverTime();
			mFullStrKey= "pp_is_full";
			mNowValue = KnapsackManager.GetInstance().GetPack().GetItem(1004).GetNum();
			mMaxValue = KnapsackManager.GetInstance().GetMaxPp();
            CheckIsTimer();

        }
        private void LoadHscDetails(){
            CoinPpInfo info = PlayerInfo.GetInstance().GetBuyHscInfo();
            mHscRecoverTime = GlobalConfig.GetInstance().GetRecoverHscTime();
			mHscRecoverDescLabel.Refresh((mHscRecoverTime/60).ToString());
            int remainTimes = info.RemainTimes;
            int buyTimes = info.CurBuyTimes;
            mHscBuyNumLabel.Refresh (remainTimes.ToString()+"/"+(remainTimes+buyTimes).ToString());

			mRecoverTime = mHscRecoverTime;
			mRecoverDescLabel = mHscRecoverDescLabel;
			mNextRecoverDescLabel = mHscNextRecoverDescLabel;
			mLastRecoverTime = KnapsackManager.GetInstance().GetLastHscRecoverTime();
			mNowValue = KnapsackManager.GetInstance().GetPack().GetItem(1006).GetNum();
			mFullStrKey= "hsc_is_full";
			mMaxValue = KnapsackManager.GetInstance().GetMaxHScost();
            CheckIsTimer();
        }

		private void CheckIsTimer(){
            // Below the cap a countdown runs; at or above it, the text for mFullStrKey is shown
            // and no timer starts.
            if (mNowValue < mMaxValue) {
                isTimer = true;
                mBehavior.StartCoroutine (RefreshTimeShow ());
            } else {
                isTimer = false;
                mNextRecoverDescLabel.Refresh(LanguageManager.GetInstance().GetText(mFullStrKey));
            }
		}
        private void SendVoidCommand()
        {
            // The response goes to UpdateData, and no_mask is passed as the block type.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_GET_SAME_TIME, UpdateData);
            command.SetBlockType(BlockType.no_mask);
            SocketManager.GetInstance().Send(command);
        }

        private void UpdateData(JsonValue json)
        {
            // Both the pp and hsc values are stored whatever mType is; Refresh then reloads the
            // current type from them, which may start a new countdown.
            KnapsackManager.GetInstance().SetPp(json.Get("pp").GetInt());
            KnapsackManager.GetInstance().SetLastRecoverTime(json.Get("lastRecoverPpTime").GetLong());
            KnapsackManager.GetInstance().SetHsc(json.Get("hsc").GetInt());
            KnapsackManager.GetInstance().SetHscLastRecoverTime(json.Get("lastRecoverHscTime").GetLong());
            Refresh(mType);
            // mLastValue holds the count from when the countdown expired, so the callback fires
            // only when the server returned a larger count.
            if(mLastValue<mNowValue && onNotifyRefresh != null)
                onNotifyRefresh();

        }

        IEnumerator  RefreshTimeShow(){
			while (this.isTimer) {
                // Time left is the interval minus the time since the last recovery, e.g. 360 -
                // (1000 - 900) = 260, shown as "04:20".
                float leftTime = this.mRecoverTime - (GameManager.GetInstance().GetCurrentTime() - this.mLastRecoverTime);

                // The loop waits until two seconds past due before syncing; between 0 and -2 it
                // shows "00:00".
                if(leftTime <= -2.0f)
                {
                    isTimer = false;
                    mLastValue = mNowValue;
                    this.SendVoidCommand();
                    yield break;
                }
                else
                {
                    leftTime = leftTime>=0? leftTime : 0;
                    // Adding the seconds to the zero DateTime lets the mm:ss format render the
                    // countdown.
                    DateTime dt = new DateTime();
                    dt = dt.AddSeconds(leftTime);
                    string timeText = string.Empty;
                    timeText = dt.ToString(DATEFORMATETWO);
                    this.mNextRecoverDescLabel.Refresh(timeText);
                    GlobalConfig.GetInstance().DecTime(Time.deltaTime, leftTime);
                }
				// The display updates once per second while isTimer stays true.
				yield return new WaitForSeconds (1);
			}
		}

        private void LoadDiamondDetails(){
            int playerLevel = VipManager.GetInstance ().GetVipLevel ();
            mDiamondVipLvLabel.Refresh (playerLevel.ToString ());

            int maxVipLevel = VipManager.GetInstance().GetMaxLevel();
            // Below the top VIP level, the amount needed for the next level is shown; at the top
            // level the row is hidden.
            if(playerLevel < maxVipLevel)
            {
                mNextVipNeedValLabel.Refresh (VipManager.GetInstance().GetNextVipNeed(playerLevel).ToString());
            }
            else{
                mNextVipNeedValObj.SetActive (false);
            }
        }


        private void LoadCoinDetails(){
            CoinPpInfo info = PlayerInfo.GetInstance().GetBuyCoinInfo();
            int remainTimes = info.RemainTimes;
            int buyTimes = info.CurBuyTimes;
            int totalTimes = remainTimes + buyTimes;
            mCoinBuyNumLabel.Refresh (remainTimes.ToString()+"/"+totalTimes.ToString());

            int addTiemsType = 2;
            int playerLevel = VipManager.GetInstance ().GetVipLevel ();
            // Looks up the config for the next VIP level with type 2; when none exists, the hint
            // label is hidden.
            VipItemConfig lvConfig = VipManager.GetInstance().GetVipItemConfig(playerLevel+1,addTiemsType);
            if(lvConfig != null)
            {
                // The localized text is a format string filled with the next level and its number.
                mCoinNextVipBuyNumLabel.text = string.Format(LanguageManager.GetInstance().GetText("coinNextVip_buy_num_label"),lvConfig.GetLevel().ToString(),lvConfig.GetNum().ToString());                
            }
            else
            {
                mCoinNextVipBuyNumLabel.gameObject.SetActive(false);
            }

        }

        public void OnClose()
	    {
            mRoot.End();
            // Clearing the callback stops a sync response that arrives after closing from calling
            // back into the item widget, since UpdateData checks it for null.
            onNotifyRefresh = null;
        }
    }
}
