/*
 * Controls one row of a battle-power reward list: a target power value, its reward items and a
 * button showing whether the reward is claimable, not yet reached or already claimed. The
 * constructor caches widgets by name, sets the fixed label texts and wires the claim button. Init
 * must then be called with the target, the rewards and the owning BattlePowerRankActCtr. The
 * button state comes from ActivityDataManager's claimed record and current power value, and a
 * claim click is forwarded to the owner with the row's target. Reward item views in the grid are
 * reused across Init calls, with extra ones hidden or created as needed.
 */
using UnityEngine;

namespace Base
{
    public class BattlePowerItemCtr
    {
        private LSharpBehavior mBehavior;

        private GameObject mRewardPreItem;
        private UIGrid mItemParent;

        private BattlePowerRankActCtr mParCtr;

        private UILabel mBattlePowerLab;
        private UILabel mBattleValueLab;

        //领取
        private UILabel mCanGetLab;
        //未达到
        private UILabel mCantGetLab;
        //已领取
        private UILabel mReceivedLab;

        //领取
        private GameObject mCanGetBtn;
        //未达到
        private GameObject mCantGetBtn;
        //已领取
        private GameObject mReceivedObj;

        /// <summary>
        /// Target power for this row; it is also the key looked up in the claimed record and the
        /// value sent with a claim.
        /// </summary>
        private int mTargetValue;

        public BattlePowerItemCtr(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mRewardPreItem = mBehavior.GetCtrl("actComKnapsackItem");
            mItemParent = mBehavior.GetGrid("battlePowerItemRewardGrid");

            mBattlePowerLab = mBehavior.GetLabel("battlePowerLab");
            mBattleValueLab = mBehavior.GetLabel("battlePowerValue");

            mCanGetLab = mBehavior.GetLabel("activityContentItemBtnLabel");
            mCantGetLab = mBehavior.GetLabel("activityContentItemBtnUnDoneGrayLabel");
            mReceivedLab = mBehavior.GetLabel("activityContentItemBtnDoneLabel");

            mCanGetBtn = mBehavior.GetCtrl("activityContentItemBtnAble");
            mCantGetBtn = mBehavior.GetCtrl("activityContentItemBtnUnDone");
            mReceivedObj = mBehavior.GetCtrl("activityContentItemBtnDone");

            RefreshLab();
            AddListener();
        }

        /// <summary>
        /// Can be called again on the same row to show another target. mParCtr must be set here
        /// before any claim click, because OnGet uses it.
        /// </summary>
        public void Init(int target, KnapsackItem[] items, BattlePowerRankActCtr cr)
        {
            mTargetValue = target;
            mParCtr = cr;

            mBattleValueLab.text = mTargetValue.ToString();

            RefreshBtn();

            // An empty grid gets one new item view per reward.
            if (mItemParent.transform.childCount == 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    KnapsackItemController.Create(mRewardPreItem, mItemParent.gameObject, items[i]);
                }
                return;
            }

            // With 5 children and 2 rewards, children 0 and 1 are refreshed and children 2 to 4
            // are hidden. With 3 children and 5 rewards, the else branch refreshes 3 and creates
            // 2. Equal counts also take the else branch and only refresh.
            if (items.Length < mItemParent.transform.childCount)
            {
                for (int i = 0; i < mItemParent.transform.childCount; i++)
                {
                    if (i < items.Length)
                    {
                        mItemParent.transform.GetChild(i).gameObject.SetActive(true);
                        BaseBehavior.GetControllerObj<KnapsackItemController>(mItemParent.transform.GetChild(i).gameObject).Refresh(items[i]);
                    }
                    else
                    {
                        mItemParent.transform.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < items.Length; i++)
                {
                    if (i < mItemParent.transform.childCount)
                    {
                        mItemParent.transform.GetChild(i).gameObject.SetActive(true);
                        BaseBehavior.GetControllerObj<KnapsackItemController>(mItemParent.transform.GetChild(i).gameObject).Refresh(items[i]);
                    }
                    else
                    {
                        KnapsackItemController.Create(mRewardPreItem, mItemParent.gameObject, items[i]);
                    }
                }
            }
        }

        void RefreshBtn()
        {
            // The claimed state takes precedence over the power comparison.
            if (ActivityDataManager.instance.recvBCERRecord.Contains(mTargetValue))
            {
                mCanGetBtn.SetActive(false);
                mCantGetBtn.SetActive(false);
                mReceivedObj.SetActive(true);
            }
            else
            {
                // The comparison is strict: with a target of 10000 and a current value of exactly
                // 10000, the row still shows the not-reached button.
                if (mTargetValue < ActivityDataManager.instance.BPActValue)
                {
                    mCanGetBtn.SetActive(true);
                    mCantGetBtn.SetActive(false);
                    mReceivedObj.SetActive(false);
                }
                else
                {
                    mCanGetBtn.SetActive(false);
                    mCantGetBtn.SetActive(true);
                    mReceivedObj.SetActive(false);
                }
            }
        }

        void AddListener()
        {
            // Only the claimable button gets a click listener here.
            UIEventListener.Get(mCanGetBtn).onClick = OnGet;
        }

        void RefreshLab()
        {
            mBattlePowerLab.text = LanguageManager.GetInstance().GetText("arena_power_label");
            mCanGetLab.text = LanguageManager.GetInstance().GetText("activity_receive_btn");
            // The claimable and not-reached buttons show the same text; the button objects
            // themselves tell the two states apart.
            mCantGetLab.text = LanguageManager.GetInstance().GetText("activity_receive_btn");
            mReceivedLab.text = LanguageManager.GetInstance().GetText("activity_receive_btn_1");
        }

        void OnGet(GameObject go)
        {
            // Claiming is handed to the owning controller, and this row does not update its own
            // button state here.
            mParCtr.OnGetBattlePowerReward(mTargetValue);
        }

    }
}
