/*
 * Drives one row of an activity exchange list: it shows what the row costs and what it gives,
 * turns its exchange button on or off, and shows how many exchanges are left. Create clones a
 * prefab under a parent, links the row to its MetialExchangePanelController and calls Init with an
 * ActivityExchangeInfo parsed from server JSON. A click checks IsCanExchange, then sends an
 * exchange request. The reply updates the per-id count in the parent's mExchangeRecord, a
 * dictionary every row reads, before the button and label are redrawn. ActivityExchangeInfo turns
 * one JSON entry into the id, the limit and the two item lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class ActivityExchangeItemController
    {
        private LSharpBehavior mBehavior;
        private GameObject mRewardPos;
        private GameObject mCostPos;
        private ActivityExchangeInfo mData;
        private GameObject mPreItem;
        private GameObject mExchangeAbleBtn;
        private GameObject mExchangeUnableBtn;
        private MetialExchangePanelController mParentCtr;
        private BJLanguageTextPair mRemainLab;

        /// <summary>
        /// Invoked after a successful exchange, before the record is updated, so the owner can
        /// refresh its shown cost counts; it may be left null.
        /// </summary>
        public SystemDelegate.VoidDelegate updataCurCostNum;

        /// <summary>
        /// Looks up the row's child objects by name and wires the click handler; mParentCtr and
        /// mData are still unset here, so nothing is drawn until Init.
        /// </summary>
        public ActivityExchangeItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRewardPos = mBehavior.GetCtrl("rewardItemPos");
            mExchangeAbleBtn = mBehavior.GetCtrl("ExchangeBtnAble");
            mExchangeUnableBtn = mBehavior.GetCtrl("ExchangeBtnUnable");
            mRemainLab = mBehavior.GetTextPair("exchang_remain_time_lab");
            mPreItem = mBehavior.GetCtrl("ItemExchangePre");
            mCostPos = mBehavior.GetCtrl("exchangeItemPos");
            AddListener();
        }

        public static ActivityExchangeItemController Create(MetialExchangePanelController ctr, ActivityExchangeInfo data, GameObject pre, GameObject parent)
        {
            GameObject go = NGUITools.AddChild(parent, pre);
            ActivityExchangeItemController controller = BaseBehavior.GetControllerObj<ActivityExchangeItemController>(go);
            // The parent must be set before Init, because RefreshBtn and RefreshLab read
            // mParentCtr.mExchangeRecord.
            controller.mParentCtr = ctr;
            controller.Init(data);
            return controller;
        }

        private void AddListener()
        {
            // Only the enabled button gets a handler here; the disabled one that RefreshBtn shows
            // instead has none.
            UIEventListener.Get(mExchangeAbleBtn).onClick = OnClickBtn;
        }

        public void Init(ActivityExchangeInfo data)
        {
            mData = data;
            RefreshReward();
            RefreshBtn();
            RefreshLab();
        }


        /// <summary>
        /// Clears both grids and rebuilds one icon per reward entry and per cost entry from the
        /// shared template mPreItem, which is active only while the copies are made.
        /// </summary>
        private void RefreshReward()
        {
            mPreItem.SetActive(true);
            BJUtility.PurgeChildren(mRewardPos, false, false);
            BJUtility.PurgeChildren(mCostPos, false, false);
            for (int i = 0; i < mData.RewardItems.Count; i++)
            {
                KnapsackItemController.Create(mPreItem, mRewardPos, mData.RewardItems[i], true, false);
            }
            for (int j = 0; j < mData.costItems.Count; j++)
            {
                KnapsackItemController.Create(mPreItem, mCostPos, mData.costItems[j], true, false);
            }
            mPreItem.SetActive(false);
            mRewardPos.GetComponent<UIGrid>().repositionNow = true;
            mCostPos.GetComponent<UIGrid>().repositionNow = true;
        }

        private void OnClickBtn(GameObject go)
        {
            // The check runs again against live bag counts and the shared record, and a short tip
            // is shown instead of sending a request.
            if (!IsCanExchange())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("exchange_num_not_enought"), true);
                return;
            }
            // holidayType is sent as 1 and the event id comes from the parent; the reply goes to
            // SuccessExchange or FailExchange.
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_OTHER_EXCHANGE, SuccessExchange, FailExchange);
            cmd.AddField("holidayType", 1);
            cmd.AddField("eventId", mParentCtr.mEventId);
            cmd.AddField("id", mData.id);
            SocketManager.GetInstance().Send(cmd);
        }

        private void SuccessExchange(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            if (updataCurCostNum != null)
            {
                updataCurCostNum();
            }
            // Counts this exchange in the parent's record: an id with no entry starts at 1,
            // otherwise its count goes up by one, e.g. 2 becomes 3.
            if (mParentCtr.mExchangeRecord.ContainsKey(mData.id))
            {
                mParentCtr.mExchangeRecord[mData.id] = mParentCtr.mExchangeRecord[mData.id] + 1;
            }
            else
            {
                mParentCtr.mExchangeRecord[mData.id] = 1;
            }
            RefreshBtn();
            RefreshLab();
            // Lets the parent recompute its notification state now that the record has changed.
            mParentCtr.RefreshNotif();
        }

        private void FailExchange(JsonValue json)
        {
            // For status code 9107 the record for this id is set to limite, so IsCanExchange then
            // returns false and the label shows 0 left; any other failure only redraws.
            if (json.Get("sc").GetInt() == 9107)
            {
                mParentCtr.mExchangeRecord[mData.id] = mData.limite;
                WeakTipController.Create(LanguageManager.GetInstance().GetText("network_error_" + 9107), true);
            }
            RefreshBtn();
            RefreshLab();
        }

        /// <summary>
        /// Returns false when limite is 0, or when the bag holds fewer of any cost item than that
        /// item's GetOffset value; otherwise true if this id has no record yet or its count is
        /// below limite. Example: limite 3 with 3 recorded gives false, with 2 recorded gives true.
        /// </summary>
        public bool IsCanExchange()
        {

            if (mData.limite == 0)
                return false;

            foreach (KnapsackItem item in mData.costItems)
            {
                int itemNum = KnapsackManager.GetInstance().GetItemNum(item.GetItemType());
                if (itemNum < item.GetOffset())
                {
                    return false;
                }
            }
            if (mParentCtr.mExchangeRecord.ContainsKey(mData.id))
            {
                if (mParentCtr.mExchangeRecord[mData.id] < mData.limite)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        public void RefreshBtn()
        {
            // The two buttons are always shown as opposites.
            mExchangeUnableBtn.SetActive(!IsCanExchange());
            mExchangeAbleBtn.SetActive(IsCanExchange());
        }

        /// <summary>
        /// Shows limite minus the recorded count, e.g. limite 5 with 2 recorded shows 3; with no
        /// record the full limite is shown.
        /// </summary>
        private void RefreshLab()
        {
            if (mParentCtr.mExchangeRecord.ContainsKey(mData.id))
            {
                mRemainLab.Refresh((mData.limite - mParentCtr.mExchangeRecord[mData.id]).ToString());
            }
            else
            {
                mRemainLab.Refresh(mData.limite.ToString());
            }
        }
    }

    /// <summary>
    /// Data for one exchange row, filled by Init from one server JSON entry.
    /// </summary>
    public class ActivityExchangeInfo
    {
        public int id;
        public int limite;
        public List<KnapsackItem> costItems = new List<KnapsackItem>();
        public List<KnapsackItem> RewardItems = new List<KnapsackItem>();

        /// <summary>
        /// Reads id, the count field into limite, and the costInfo and rewardInfo arrays, turning
        /// each type/num pair into a KnapsackItem that is appended to its list.
        /// </summary>
        public void Init(JsonValue json)
        {
            id = json.Get("id").GetInt();
            limite = json.Get("count").GetInt();
            JsonValue costJson = json.Get("costInfo");
            JsonValue rewardJson = json.Get("rewardInfo");
            for (int i = 0; i < costJson.GetLength(); i++)
            {
                int type = costJson.Get(i).Get("type").GetInt();
                int num = costJson.Get(i).Get("num").GetInt();
                KnapsackItem item = KnapsackItem.Create(type, num, 0);
                costItems.Add(item);
            }
            for (int j = 0; j < rewardJson.GetLength(); j++)
            {
                int type = rewardJson.Get(j).Get("type").GetInt();
                int num = rewardJson.Get(j).Get("num").GetInt();
                KnapsackItem item = KnapsackItem.Create(type, num, 0);
                RewardItems.Add(item);
            }
        }
    }
}
