/*
 * Runs the first-pay activity window. The constructor wires both close controls, listens for
 * "charge_success", sets the title and sends request 23004. The reply is parsed into configs,
 * which also update the shared firstItemsState, and Refresh then builds item rows on the first
 * load or refreshes the existing rows afterwards. When every row is received, the window schedules
 * its own close and broadcasts close events. Check runs on close and after an item is claimed, and
 * derives notification state from firstItemsState. OnDestroy has to be called to remove the charge
 * listener.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class ActivityFirstPayController
    {

        public LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private UILabel mTitleLabel;

        private GameObject mPreItem;
        private GameObject mGrid;

        private GameObject mCloseBtn;
        private GameObject mCloseZone;

        private List<ActivityFirstPayConfig> mData = new List<ActivityFirstPayConfig>();
        private List<ActivityFirstPayItemCtr> mItemsCtr = new List<ActivityFirstPayItemCtr>();

        /// <summary>
        /// 控制器  充值活动
        /// </summary>
        public ActivityFirstPayController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mPreItem = mBehavior.GetCtrl("activityBase_rightContentItemNorm");
            mGrid = mBehavior.GetCtrl("ItemGrid");
            mTitleLabel = mBehavior.GetLabel("activity_Title_Label");

            mCloseBtn = mBehavior.GetCtrl("activityBaseCloseBtn");
            mCloseZone = mBehavior.GetCtrl("activityBase_close_zone");
            UIEventListener.Get(mCloseBtn).onClick = OnClose;
            UIEventListener.Get(mCloseZone).onClick = OnClose;

            // After a charge succeeds, the info is requested again so that rows can move from
            // cant_receive to can_receive.
            EventNotificationCenter.GetInstance().AddListener("charge_success", ChangeStatueToCanRecive);

            Init();
        }

        private void Init()
        {
            mTitleLabel.text = LanguageManager.GetInstance().GetText("activity_first_pay_title");
            RequestInfo();
        }

        private void Refresh()
        {
            // Starting at true means an empty target list also counts as all received, which
            // closes the window.
            bool allReceived = true;
            // Rows are built only on the first reply. Later replies refresh those rows from
            // firstItemsState by their own ids, so the row set stays fixed after the first load.
            if (mItemsCtr.Count == 0)
            {
                foreach (var item in mData)
                {
                    var ctr = ActivityFirstPayItemCtr.Create(mPreItem, mGrid, item, this);
                    mItemsCtr.Add(ctr);

                    if (ctr.mState != FirsPayActState.received)//检查是否全部领取，领取完成后关闭界面
                    {
                        allReceived = false;
                    }
                }
            }
            else
            {
                foreach (var ctr in mItemsCtr)
                {
                    ctr.RefreshState();
                    if (ctr.mState != FirsPayActState.received)//检查是否全部领取，领取完成后关闭界面
                    {
                        allReceived = false;
                    }
                }
            }

            if (allReceived) {
                // The close runs one second later through a by-name Invoke, but the close
                // broadcasts go out straight away.
                mBehavior.Invoke("OnClose", 1f);
                BroadcastCloseFirstPay();
            }

            // Setting repositionNow makes UIGrid lay out its new or changed children again.
            mGrid.GetComponent<UIGrid>().repositionNow = true;

            // Adds the list animation only if it is missing, then sets it to animate from bottom
            // to top.
            BJUtility.AddComponentIfNull<UIListItemAnim>(mGrid).dir = direction.downToUp;
        }

        private void BroadcastCloseFirstPay()
        {
            EventNotificationCenter.GetInstance().Broadcast("close_button", 10042);
            EventNotificationCenter.GetInstance().Broadcast("first_pay_act_close");
        }

        #region 请求
        /// <summary>
        /// 请求活动内容
        /// </summary>
        private void RequestInfo()
        {
            // The same handler serves success and failure; RequestInfoCallBack branches on "sc".
            SocketNetCommand command = new SocketNetCommand(
                23004,
                RequestInfoCallBack,
                RequestInfoCallBack);
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// 请求活动内容
        /// </summary>
        private void RequestInfoCallBack(JsonValue json)
        {
            int sc = json.Get("sc").GetInt();
            if (sc == 0)
            {
                var data = json.Get("firstPayInfo").Get("targetInfo");
                // Clearing first stops repeated replies, such as those after a charge, from
                // duplicating configs.
                mData.Clear();
                for (int i = 0; i < data.GetLength(); i++)
                {
                    ActivityFirstPayConfig config = new ActivityFirstPayConfig(data.Get(i));
                    mData.Add(config);
                }
                Refresh();
            }
            else
            {
                // A nonzero "sc" shows the server's statusMsg as a tip and leaves the existing
                // rows as they are.
                WeakTipController.Create(json.Get("statusMsg").GetString(), true);
            }
        }

        private void ChangeStatueToCanRecive()
        {
            RequestInfo();
        }
        #endregion

        #region 回调

        private void OnClose(GameObject go = null)
        {
            // This guard skips a destroyed window. Check runs before mRoot.End so that the
            // notifications go out before the window ends.
            if (mBehavior != null && mBehavior.gameObject != null)
            {
                Check();
                mRoot.End();
            }

        }

        public void Check()
        {
            // This scans every entry in the shared state, not only this window's rows. An empty
            // state counts as all received.
            bool isAllReceived = true;
            bool isCanReceivePrize = false;
            foreach (var item in ActivityDataManager.instance.firstItemsState)
            {
                if (item.Value != FirsPayActState.received)
                {
                    isAllReceived = false;
                }

                if (item.Value == FirsPayActState.can_receive)
                {
                    isCanReceivePrize = true;
                }
            }

            if (isAllReceived)
            {
                BroadcastCloseFirstPay();
            }
            else
            {
                // The flag tells listeners whether any target can currently be claimed.
                EventNotificationCenter.GetInstance().Broadcast("notif_ui", 10042, isCanReceivePrize);
            }
        }



        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("charge_success", ChangeStatueToCanRecive);
        }

        #endregion

        /// <summary>
        /// Pairs a label with the label named itemKey + "Shadow". Refresh writes the same localized
        /// text to both.
        /// </summary>
        private class ShadowLabel
        {
            LSharpBehavior mBehavior;
            UILabel label;
            UILabel labelShadow;

            public ShadowLabel(LSharpBehavior behavior, string itemKey)
            {
                mBehavior = behavior;
                
                label = mBehavior.GetLabel(itemKey);
                labelShadow = mBehavior.GetLabel(itemKey + "Shadow");
            }

            public void Refresh(string stringKey)
            {
                label.text = LanguageManager.GetInstance().GetText(stringKey);
                labelShadow.text = LanguageManager.GetInstance().GetText(stringKey);
            }
        }

    }
}
