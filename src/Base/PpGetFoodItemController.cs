/*
 * Drives one time-windowed daily reward entry. The constructor reads the entry's id and its
 * open-hour pair from game config. Refresh fills the labels and stores a callback, and RefreshStat
 * picks one of four states from the network hour and the list of claimed ids. Inside the window
 * OnGet claims at once; after the window it asks for a cost confirmation first. GetReward sends
 * the claim with a flag taken from the state, and Success marks the id claimed, redraws and calls
 * the stored callback. Refresh should run before any click, since mState starts at 0 and OnGet
 * ignores that state.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Base
{
    public  class PpGetFoodItemController
    {   
        /// <summary>
        /// Filled with the start and end hours from mTimeJson, e.g. a pair [12,14] shows "12 : 00
        /// -  14 : 00".
        /// </summary>
        private const string TIME_STRING="{0} : 00  -  {1} : 00";
        /// <summary>
        /// With id 3 the key is "ppReward_3_TaskOpenHour"; its config value is parsed as an array
        /// whose index 0 is the start hour and index 1 the end hour.
        /// </summary>
        public static string KEY_STRING = "ppReward_{0}_TaskOpenHour";
        private const string TITLE_KEY = "daily_task_target_{0}";
        LSharpBehavior mBehavior;
        UILabel mItemTitleLab,mItemBtnAbleLab,mItemBtnUnAbleLab,ItemUnLab,mTimeLab,mCostValue;
        GameObject mItemBtnAble,mItemBtnUnAble,mItemBtnDone,mCostObj;
        int mTaskId;
        string mKey;
        JsonValue mTimeJson;
        SystemDelegate.VoidDelegate notifDel;
        int mState; //0已领取 1可领取 2可替换 3未到领取时间
        public PpGetFoodItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mItemBtnAble = mBehavior.GetCtrl("activityContentItemBtnAble");
            // mItemBtnUnAble is bound to the "...BtnDone" control and shows the claimed text,
            // while mItemBtnDone is bound to "...BtnUnDone" and shows the not-yet-open state.
            mItemBtnUnAble = mBehavior.GetCtrl("activityContentItemBtnDone");
            mItemBtnDone = mBehavior.GetCtrl("activityContentItemBtnUnDone");

            mTimeLab=mBehavior.GetLabel("TimeLab");
            mItemTitleLab=mBehavior.GetLabel("itemTitleLab");
            ItemUnLab = mBehavior.GetLabel("activityContentItemBtnUnDoneGrayLabel");
            mItemBtnAbleLab=mBehavior.GetLabel("activityContentItemBtnLabel");
            mItemBtnUnAbleLab=mBehavior.GetLabel("activityContentItemBtnDoneLabel");
            mCostObj = mBehavior.GetCtrl("cost_obj");
            mCostValue = mBehavior.GetLabel("cost_value");

            mTaskId = mBehavior.GetInt("foodId");
            mKey = string.Format(KEY_STRING, mTaskId);

            // Parsed once at construction, so later changes to the configured hours are not seen
            // by this entry.
            mTimeJson = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey(mKey));
         
            AddListener();
        }

        void AddListener()
        {
            // Only the claimable button gets a handler; the other two buttons have none here.
            UIEventListener.Get(mItemBtnAble).onClick = OnGet;
        }

        void OnGet(GameObject go)
        {
            // RefreshStat hides this button in states 0 and 3, and a click in those states does
            // nothing here.
            if (mState == 1)
            {
                GetReward(null);
            }
            else if (mState == 2)
            {
                // Item type 1002 is both the owned count checked here and the cost type handed to
                // the dialog below.
                KnapsackItem item = KnapsackManager.GetInstance().GetPack().GetItem(1002);
                int ownNum = item.GetNum();
                string text = string.Format(LanguageManager.GetInstance().GetText("PpGetFoodNeedCostTip"), mItemTitleLab.text);
                int costNum = 0;

                // The price is the "num" of the first entry in the "dailyPpRewardCostInfo" config,
                // the same value Refresh shows in the cost label.
                costNum = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("dailyPpRewardCostInfo")).Get(0).Get("num").GetInt();

                // If the player owns too few, only the shortage tip appears and nothing is sent.
                // Otherwise the dialog calls GetReward on confirm while mState is still 2, so the
                // request carries the cost flag.
                if (ownNum < costNum)
                {
                    WeakTipController.Create(GlobalConfig.GetKnapsackNotEnoughTip(item.GetItemType(), true), true);

                }
                else
                {
					CostDialogController.Create(text, costNum, GetReward, 1002).SetAutoClose(true);
                }
                
            }
        }

        public void Refresh( SystemDelegate.VoidDelegate del)
        {
            notifDel = del;
            // The labels show the same hour pair that RefreshStat compares against.
            mTimeLab.text=string.Format(TIME_STRING,mTimeJson.Get(0).GetInt(),mTimeJson.Get(1).GetInt());
            mItemTitleLab.text=LanguageManager.GetInstance().GetText(string.Format(TITLE_KEY,mTaskId));
            mCostValue.text = JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("dailyPpRewardCostInfo")).Get(0).Get("num").GetString();
            
            RefreshStat();
        }

        public void RefreshStat()
        {
            // Claimed ids win over the time checks, so an entry claimed earlier shows as claimed
            // at any hour.
            if (ActivityDataManager.instance.mDailyFoodREceiveIds.IndexOf(mTaskId)>=0)
            {
                mState = 0;
                //已领取
                mItemBtnAble.SetActive(false);
                mItemBtnUnAble.SetActive(true);
                mItemBtnUnAbleLab.text = LanguageManager.GetInstance().GetText("mainLineTask_has_get_label");//已领取
                mItemBtnDone.SetActive(false);
                mCostObj.SetActive(false);
            }
            else
            {
                // With hours [12,14], hour 13 gives state 1 (free claim), 14 or later gives state
                // 2 (paid replacement) and an hour before 12 gives state 3. The end hour itself
                // falls in state 2.
                if (ActivityDataManager.instance.GetNetTimeDate().Hour >= mTimeJson.Get(0).GetInt() && ActivityDataManager.instance.GetNetTimeDate().Hour < mTimeJson.Get(1).GetInt())
                {
                    //未领取可领取
                    mState = 1;
                    mItemBtnAble.SetActive(true);
                    mItemBtnUnAble.SetActive(false);
                    mItemBtnDone.SetActive(false);
                    mCostObj.SetActive(false);
                    mItemBtnAbleLab.text = LanguageManager.GetInstance().GetText("activity_receive_btn");
                }
                else if (ActivityDataManager.instance.GetNetTimeDate().Hour >= mTimeJson.Get(1).GetInt())
                {
                    mState = 2;
                    //未领取可替换
                    mItemBtnAble.SetActive(true);
                    mItemBtnUnAble.SetActive(false);
                    mItemBtnDone.SetActive(false);
                    mCostObj.SetActive(true);
                    mItemBtnAbleLab.text = LanguageManager.GetInstance().GetText("dailyTaskFoodReplacement");//花费替换


                }
                else if (ActivityDataManager.instance.GetNetTimeDate().Hour < mTimeJson.Get(0).GetInt())
                {
                    mState = 3;
                    //未领取不可领取
                    mItemBtnAble.SetActive(false);
                    mItemBtnUnAble.SetActive(false);
                    mItemBtnDone.SetActive(true);
                    mCostObj.SetActive(false);
                    ItemUnLab.text =LanguageManager.GetInstance().GetText("dailyTaskFoodUnLab") ;
                }
            }

        }

        void GetReward(GameObject go)
        {
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_GET_TASK_FOOD_REWARD, Success, Fail);
            cmd.AddField("taskId", mTaskId);
            // This is 1 only in state 2, marking a paid claim; a free claim in state 1 sends 0.
            cmd.AddField("isCostMoney",mState==2?1:0);
            SocketManager.GetInstance().Send(cmd);
        }

        void Success(JsonValue json)
        {

			RewardManager.GetInstance().ProcessCurrency(json,true,false);

            // The id is added locally so that RefreshStat below sees it and switches to state 0
            // without a fresh data load.
            ActivityDataManager.instance.mDailyFoodREceiveIds.Add(mTaskId);
            RefreshStat();

            // The callback comes from Refresh and lets the owner react after a successful claim;
            // it may be null.
            if (notifDel != null)
            {
                notifDel();
            }
        }

        /// <summary>
        /// Failure leaves the state and buttons untouched, so the button stays available for
        /// another try.
        /// </summary>
        void Fail(JsonValue json)
        {

        }
    }
}
