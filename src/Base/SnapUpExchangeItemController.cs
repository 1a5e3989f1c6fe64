/*
 * Drives one row of the exchange list. It shows a reward item, its score cost and the redemptions
 * left, and sends an exchange request when the enabled button is clicked. Rows read the score and
 * per-id redemption counts from the owning SnapUpPanelController through mParentCtr, so the parent
 * must be set before Init runs. A successful reply deducts the cost from that shared score and
 * raises the count, then redraws the row and the parent's score label.
 */
using UnityEngine;

namespace Base
{
	public class SnapUpExchangeItemController
    {
		LSharpBehavior mBehavior;
        GameObject mRewardPos;
        SnapUpExchangeInfo mData;
        GameObject mPreItem;
        GameObject mExchangeAbleBtn;
        GameObject mExchangeUnableBtn;

        SnapUpPanelController mParentCtr;

        UILabel mActivityContentItemBtnLabel;
        UILabel mActivityContentItemUnBtnLabel;
        BJLanguageTextPair mRemainLab;
        UILabel mCostLab;


        /// <summary>
        /// Looks up the row's widgets by name in the cloned prefab, gives both buttons the same
        /// localized caption and wires the click handler; data is bound later by Init.
        /// </summary>
        public SnapUpExchangeItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mCostLab = mBehavior.GetLabel("CostScoreLab");
            mRewardPos = mBehavior.GetCtrl("rewardItemPos");
            mExchangeAbleBtn = mBehavior.GetCtrl("ExchangeBtnAble");
            mExchangeUnableBtn = mBehavior.GetCtrl("ExchangeBtnUnable");
            mActivityContentItemBtnLabel = mBehavior.GetLabel("activityContentItemBtnLabel");
            mActivityContentItemUnBtnLabel = mBehavior.GetLabel("activityContentItemUnBtnLabel");

            mActivityContentItemBtnLabel.text = LanguageManager.GetInstance().GetText("snap_exchange_btn_lab");
            mActivityContentItemUnBtnLabel.text = LanguageManager.GetInstance().GetText("snap_exchange_btn_lab");

            mRemainLab = mBehavior.GetTextPair("exchang_remain_time_lab");

            mPreItem = mBehavior.GetCtrl("baseContentItem1");

            AddListener();
        }

        /// <summary>
        /// Clones the row template under parent and attaches the owning panel before Init, because
        /// Init's refresh steps read the panel's score and record.
        /// </summary>
        public static SnapUpExchangeItemController Create(SnapUpPanelController ctr, SnapUpExchangeInfo data, GameObject pre, GameObject parent)
        {
            GameObject itemObj = NGUITools.AddChild(parent, pre);
            SnapUpExchangeItemController crl = BaseBehavior.GetControllerObj<SnapUpExchangeItemController>(itemObj);
            crl.mParentCtr = ctr;
            crl.Init(data);
            return crl;
        }

        void AddListener()
        {
            // Only the enabled button gets a handler. The disabled one is shown in its place when
            // IsCanExchange is false, so clicks on it do nothing here.
            UIEventListener.Get(mExchangeAbleBtn).onClick = OnClickBtn;
        }

        public void Init(SnapUpExchangeInfo data)
        {
            mData = data;
            RefreshReward();
            RefreshBtn();
            RefreshLab();
        }

        void OnClickBtn(GameObject go)
        {
            if(!IsCanExchange())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("exchange_num_not_enought"),true);
                return;
            }
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_OTHER_EXCHANGE, SuccessExchange, FailExchange);
            cmd.AddField("holidayType", 1);
            cmd.AddField("eventId", 10);
            cmd.AddField("id", mData.id);
            SocketManager.GetInstance().Send(cmd);
        }

        void SuccessExchange(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true,false);
            // Deducts the cost locally instead of reloading the activity data. The count below
            // starts at 1 for an id not yet in the record.
            mParentCtr.mExchangeScore -= mData.needScore;
            if(mParentCtr.mExchangeRecord.ContainsKey(mData.id))
            {
                mParentCtr.mExchangeRecord[mData.id] += 1;
            }
            else
            {
                mParentCtr.mExchangeRecord[mData.id] = 1;
            }
            RefreshBtn();
            RefreshLab();
            mParentCtr.RefreshExchange();
        }

        void FailExchange(JsonValue json)
        {
            // When the failure code is 2801, the record is set to the limit, so IsCanExchange
            // turns false and the row shows 0 remaining. Any other code only redraws.
            if(json.Get("sc").GetInt() == 2801)
            {
                mParentCtr.mExchangeRecord[mData.id] =  mData.limite;
                WeakTipController.Create(LanguageManager.GetInstance().GetText("exchange_num_not_enought"),true);
            }
            RefreshBtn();
            RefreshLab();
        }

        /// <summary>
        /// Needs a non-zero limit, enough shared score and a count below the limit. With limite 3,
        /// needScore 50 and score 60, a count of 2 allows an exchange and 3 does not; an id with no
        /// record counts as zero.
        /// </summary>
        public bool IsCanExchange()
        {
            if(mData.limite == 0)
                return false;
            if(mData.needScore <= mParentCtr.mExchangeScore)
            {
                if(mParentCtr.mExchangeRecord.ContainsKey(mData.id))
                {
                    if(mParentCtr.mExchangeRecord[mData.id] < mData.limite)
                        return true;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        void RefreshReward()
        {
            // The template is switched on so the clone made from it is active, then switched off
            // again so the template stays hidden in the row.
            mPreItem.SetActive(true);
            BJUtility.PurgeChildren(mRewardPos, false, false);
            KnapsackItemController.Create(mPreItem, mRewardPos, mData.exchangeItem,true,false);
            mPreItem.SetActive(false);
        }

        public void RefreshBtn()
        {
            mExchangeUnableBtn.SetActive(!IsCanExchange());
            mExchangeAbleBtn.SetActive(IsCanExchange());

        }

        void RefreshLab()
        {
            mCostLab.text = string.Format(LanguageManager.GetInstance().GetText("SnapUpExchangeCostScoreLab"), mData.needScore.ToString());
            if (mParentCtr.mExchangeRecord.ContainsKey(mData.id))
            {
                // Shows remaining over total: limite 5 with 2 recorded gives "3/5", and an id with
                // no record shows the full limit.
                mRemainLab.label.text = (mData.limite - mParentCtr.mExchangeRecord[mData.id]) + "/" + mData.limite;
            }
            else
            {
                mRemainLab.label.text = mData.limite + "/" + mData.limite;
            }
        }
	}
}
