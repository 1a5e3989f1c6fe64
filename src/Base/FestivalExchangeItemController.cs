/*
 * Shows one festival exchange entry: a reward icon, its cost icon, an exchange button pair and a
 * remaining-count label. The panel builds it through Create, which parents the instance and runs
 * Init; Init stores the entry and redraws the icons, buttons and label. A click checks
 * IsCanExchange and sends a request carrying the entry id. The success and failure callbacks
 * update the shared per-id count in ActivityDataManager.festivalExchangeNum and redraw. Success
 * also asks the parent panel to refresh backpack totals and every entry's buttons.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

namespace Base
{
    public class FestivalExchangeItemController
    {
        LSharpBehavior mBehavior;
        GameObject mRewardPos;
        GameObject mCostPos;
        /// <summary>
        /// Entry being shown; set in Init and read by every refresh and by the request.
        /// </summary>
        FestivalExchangeInfo mData;
        GameObject mPreItem;
        GameObject mExchangeAbleBtn;
        GameObject mExchangeUnableBtn;
        /// <summary>
        /// Assigned only in Create; SuccessExchange calls RefreshRemain on it, so the item must
        /// come from Create before an exchange succeeds.
        /// </summary>
        FestivalExchangePanelController mParentCtr;
        BJLanguageTextPair mRemainLab;

        #region 初始化
        /// <summary>
        /// Looks up the named child controls once; only the enabled button gets a click handler, so
        /// the disabled one does nothing when tapped.
        /// </summary>
        public FestivalExchangeItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mRewardPos = mBehavior.GetCtrl("rewardItemPos");
            mCostPos = mBehavior.GetCtrl("exchangeItemPos");
            mExchangeAbleBtn = mBehavior.GetCtrl("ExchangeBtnAble");
            mExchangeUnableBtn = mBehavior.GetCtrl("ExchangeBtnUnable");
            mRemainLab = mBehavior.GetTextPair("exchang_remain_time_lab");
            mPreItem = mBehavior.GetCtrl("ItemExchangePre");

            AddListener();
        }

        /// <summary>
        /// The parent controller is set before Init, so both data and parent are in place by the
        /// time the button can be clicked.
        /// </summary>
        public static FestivalExchangeItemController Create(FestivalExchangePanelController ctr,FestivalExchangeInfo data, GameObject pre, GameObject parent)
        {
            NGUIUtility.SetParent(pre, parent);
            var itemController = BaseBehavior.GetControllerObj<FestivalExchangeItemController>(pre);
            itemController.mParentCtr = ctr;
            itemController.Init(data);

            return itemController;
        }

        void AddListener()
        {
            UIEventListener.Get(mExchangeAbleBtn).onClick = OnClickBtn;
        }

        public void Init(FestivalExchangeInfo data)
        {
            mData = data;
            RefreshReward();
            RefreshBtn();
            RefreshLab();
        }
        #endregion

        #region 兑换
        /// <summary>
        /// The request carries only the entry id; the result arrives later in SuccessExchange or
        /// FailExchange.
        /// </summary>
        void OnClickBtn(GameObject go)
        {
            if (!IsCanExchange())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("exchange_num_not_enought"), true);
                return;
            }

            var netCmd = new SocketNetCommand(NetProtocol.FESTIVAL_EXCHANGE_REWARD, SuccessExchange, FailExchange);
            netCmd.AddField("id", mData.id);
            SocketManager.GetInstance().Send(netCmd);
        }

        void SuccessExchange(JsonValue json)
        {
            //刷新货币ui
            RewardManager.GetInstance().ProcessCurrency(json, true, false);

            // A first success creates the key at 1, and later ones add one, e.g. a count of 2
            // becomes 3.
            if (ActivityDataManager.instance.festivalExchangeNum.ContainsKey(mData.id))
            {
                ActivityDataManager.instance.festivalExchangeNum[mData.id] += 1;
            }
            else
            {
                ActivityDataManager.instance.festivalExchangeNum[mData.id] = 1;
            }
            // The count is updated first so the buttons and label read the new value; the parent
            // refresh matters because the spent cost item may change whether other entries are
            // affordable.
            RefreshBtn();
            RefreshLab();
            mParentCtr.RefreshRemain();
        }

        void FailExchange(JsonValue json)
        { 
             int sc = json.Get("sc").GetInt();
           
            if (sc == 2801)// 2801 表示已达兑换上限
            {
                // Forcing the count to the limit makes the label show 0 and IsCanExchange return
                // false, e.g. limite 5 gives "0"; other codes leave the count unchanged but still
                // redraw.
                ActivityDataManager.instance.festivalExchangeNum[mData.id] = mData.limite;
                WeakTipController.Create(LanguageManager.GetInstance().GetText("exchange_num_not_enought"), true);
            }
	
            RefreshBtn();
            RefreshLab();
        }
        #endregion

        #region  ui
        /// <summary>
        /// True only when the backpack holds at least the first cost item's GetOffset amount and
        /// the id's recorded count is below limite; an id with no entry counts as zero exchanges.
        /// E.g. cost 10, holding 12, count 3 of 5 gives true, and a count of 5 gives false. Index 0
        /// is read unguarded, so the entry needs at least one cost item.
        /// </summary>
        public bool IsCanExchange()
        {
            if (KnapsackManager.GetInstance().GetPack().GetItemNum(mData.reward.GetCostItems()[0].GetItemType()) >= mData.reward.GetCostItems()[0].GetOffset())
            {
                if (ActivityDataManager.instance.festivalExchangeNum.ContainsKey(mData.id))
                {
                    if( ActivityDataManager.instance.festivalExchangeNum[mData.id] < mData.limite )
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears both slots, then makes one icon for the first reward item and one for the first
        /// cost item; later items in either list are not shown, and an empty list leaves its slot
        /// blank.
        /// </summary>
        void RefreshReward()
        {
            //prefab resources.assets的初始状态为false, 此处成对设置为true-->创建实例-->false
            mPreItem.SetActive(true);

            BJUtility.PurgeChildren(mRewardPos, false, false);
            BJUtility.PurgeChildren(mCostPos, false, false);

            if (mData.reward.GetItems().Count > 0)
            {
                var rewardItemGo = UnityEngine.GameObject.Instantiate(mPreItem);
                NGUIUtility.SetParent(rewardItemGo, mRewardPos);
                var rewardItem = BaseBehavior.GetControllerObj<KnapsackItemController>(rewardItemGo);
                rewardItem.Refresh(mData.reward.GetItems()[0], false, false);
            }
			
            if (mData.reward.GetCostItems().Count > 0)
            {
                var rewardItemGo = UnityEngine.GameObject.Instantiate(mPreItem);
                NGUIUtility.SetParent(rewardItemGo, mCostPos);
                var rewardItem = BaseBehavior.GetControllerObj<KnapsackItemController>(rewardItemGo);
                rewardItem.Refresh(mData.reward.GetCostItems()[0], false, false);
            }
	
            //恢复成非激活状态    
            mPreItem.SetActive(false);
        }

        /// <summary>
        /// Toggled as a pair so exactly one of the two buttons is visible.
        /// </summary>
        public void RefreshBtn()
        {
            mExchangeUnableBtn.SetActive(!IsCanExchange());
            mExchangeAbleBtn.SetActive(IsCanExchange());
        }

        /// <summary>
        /// Shows limite minus the recorded count, e.g. limit 5 and count 2 gives "3"; an id never
        /// exchanged shows the full limit.
        /// </summary>
        void RefreshLab()
        {
            if (ActivityDataManager.instance.festivalExchangeNum.ContainsKey(mData.id))
            {
                mRemainLab.Refresh((mData.limite - ActivityDataManager.instance.festivalExchangeNum[mData.id]).ToString());
            }
            else
            {
                mRemainLab.Refresh(mData.limite.ToString());
            }
        }
        #endregion
    }
}
