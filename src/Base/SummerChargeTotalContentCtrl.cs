/*
 * Page for the cumulative-charge summer event, listing reward tiers as rows cloned from a
 * template. Create loads and parents the prefab, and Init stores the badge callback and requests
 * details. Each reply with sc 0 rebuilds RechargeTotalEventData, refreshes the title, rows and
 * effect clipping, and shows the page. When no tier can be claimed, the callback clears the tab
 * badge. Claiming a tier sends a reward request. On success the reward is processed and details
 * are requested again, which refreshes the existing rows in place.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class SummerChargeTotalContentCtrl : OtherActContentBaseCtrl
    {
        private const string GUI_PATH = "SummerChargeTotalContentObj";

        protected RechargeTotalEventData mActData;
        protected UIGrid mGrid;
        protected GameObject mItemPreGo;
        protected List<SummerChargeTotalItem> mCurItemContr;
        protected ActivityRewardItemData mCurTargetData;

        protected UILabel mTitleTimeDes;
        protected UILabel mTitleTimeLabel;

        protected UILabel mTitleNowValueDes;
        protected UILabel mTitleNowValueLabel;
        protected UISprite mTitleNowValueIcon;
        protected UIScrollView mScrollView;

        protected int mCatchTargetIndex;

        /// <summary>
        /// 默认 GUI结构：
        /// --panel
        ///    --label(id:"activityContentActTime")//活动时间描述
        ///    --label(id:"activityContentActTimeLabel")//活动时间
        ///    --label(id:"activityContentCurLabel")//当前累计值：
        ///    --label(id:"activityContentCurValue")//当前累计值：
        ///    --sprite(id:"activityContentCurValueIcon")//当前累计值：
        ///    --scrollview(id:"activityContentScrollView")
        ///        --grid(event:"activitContentGrid")
        ///        --obj(id:"activityContentItem")
        /// </summary>
        public SummerChargeTotalContentCtrl(LSharpBehavior behavior) : base(behavior)
        {
            this.mOActType = ActThemeType_.summerAct;
            this.aom = (int) SummerActType.charge_total;
            // Kept hidden until the first successful reply.
            this.mBehavior.gameObject.SetActive(false);
            this.mItemPreGo = mBehavior.GetCtrl("activityContentItem");
            // Template row that every reward row is cloned from. It stays hidden itself.
            this.mItemPreGo.SetActive(false);
            this.mGrid = mBehavior.GetGrid("activitContentGrid");
            mTitleTimeDes = mBehavior.GetLabel("activityContentActTime");
            mTitleTimeLabel = mBehavior.GetLabel("activityContentActTimeLabel");
            mTitleNowValueDes = mBehavior.GetLabel("activityContentCurLabel");
            mTitleNowValueLabel = mBehavior.GetLabel("activityContentCurValue");
            mTitleNowValueIcon = mBehavior.GetSprite("activityContentCurValueIcon");
            mScrollView = mBehavior.GetCtrl("activityContentScrollView").GetComponent<UIScrollView>();
            mCurItemContr = new List<SummerChargeTotalItem>();
        }

        public static SummerChargeTotalContentCtrl Create(GameObject parent, SystemDelegate.BoolIntDelegate cb)
        {
            GameObject obj = AssetBundleLoad.Instance.LoadObject<GameObject>(GUI_PATH, ".prefab");
            GameObject go = NGUITools.AddChild(parent, obj);
            SummerChargeTotalContentCtrl ctr = BaseBehavior.GetControllerObj<SummerChargeTotalContentCtrl>(go);
            ctr.Init(cb);
            return ctr;
        }

        private void Init(SystemDelegate.BoolIntDelegate cb)
        {
            mRefreshCallBack = cb;
            RequestEventData();
        }

        private void RequestEventData()
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_VENT_DETAILS, HandlerData);
            command.AddField("holidayType", (int) mOActType);
            command.AddField("eventId", aom);
            SocketManager.GetInstance().Send(command);
        }

        private void HandlerData(JsonValue json)
        {
            int sc = json.Get("sc").GetInt();
            if (sc == 0)
            {
                mActData = new RechargeTotalEventData(json.Get("eventJo"));
                Refresh();
                mBehavior.gameObject.SetActive(true);
            }

            // This check runs whatever sc was. On a failed reply it uses the data from the last
            // successful one, and it is skipped if there was none.
            if (mActData != null && !mActData.IsAtLeastOneCanReceive())
            {
                if (mRefreshCallBack != null)
                {
                    // Only ever sends false from here, which clears the badge of this event's tab.
                    mRefreshCallBack(false, aom);
                }
            }
        }

        private void Refresh()
        {
            RefreshTitleUI();
            RefreshItemList();
            RefreshEffectClip();
        }

        private void RefreshTitleUI()
        {
            mTitleTimeDes.text = LanguageManager.GetInstance().GetText("activityContentItemTimeDesLabel") + ":";
            mTitleTimeLabel.text = GetTimeRangeStr();
            mTitleNowValueDes.text = LanguageManager.GetInstance().GetText("acttype_1_1_value_des");
            mTitleNowValueLabel.text = mActData.value;
        }

        /// <summary>
        /// 调整特效裁剪面板，使特效完美消失
        /// </summary>
        protected void RefreshEffectClip()
        {
            //设置充值面板裁切
            WidgetRenderQueueModifier[] queueModifierWidgets = mScrollView.GetComponentsInChildren<WidgetRenderQueueModifier>();
            for (int i = 0; i < queueModifierWidgets.Length; i++)
            {
                PanelClipForCustom panelClip =
                    BJUtility.AddComponentIfNull<PanelClipForCustom>(queueModifierWidgets[i].gameObject);
                ResetShaderImpl(queueModifierWidgets[i].gameObject);
                panelClip.clipPanel = mScrollView.panel;
                panelClip.yoffsetCustom = 0.09f;
            }
        }

        /// <summary>
        /// Replaces the shader on every material of every renderer under the object.
        /// Renderer.materials gives that renderer its own material instances, so shared materials
        /// are not changed.
        /// </summary>
        protected void ResetShaderImpl(GameObject go)
        {
            Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
            foreach (Renderer render in renderers)
            {
                foreach (Material mater in render.materials)
                {
                    mater.shader = Shader.Find("Galrotra/Particles/Additive Clip 1");
                }
            }
        }

        /// <summary>
        /// Walks ItemLst in reverse. The first call creates one row per item, and later calls
        /// update the existing rows by position. Each row's name is a state digit plus an order
        /// value: 1 for claimable, 3 for already claimed, 2 otherwise. The order value is orderId,
        /// or the loop index when orderId is negative. For example, a claimable item with orderId 4
        /// becomes "14", and a claimed item with orderId -1 at index 2 becomes "32".
        /// </summary>
        protected void RefreshItemList()
        {
            if (mCurItemContr.Count == 0)
            {
                //init
                for (int i = 0; i < mActData.ItemLst.Count; i++)
                {
                    // i = 0 takes the last item, so rows are created in reverse list order.
                    ActivityRewardItemData itemData = mActData.ItemLst[mActData.ItemLst.Count - 1 - i];
                    // The row is given the entry that FindDataByTargetIndex returns for this
                    // target index.
                    SummerChargeTotalItem itemCtr = SummerChargeTotalItem.Create(
                        mActData.FindDataByTargetIndex(itemData.targetIndex)
                        , mGrid.gameObject
                        , mItemPreGo
                        , ItemBtnCallBack);
                    mCurItemContr.Add(itemCtr);
                    string nameValue = string.Empty;
                    if (itemData.recState == ActRecStateType.canReceive)
                    {
                        nameValue = 1 + string.Empty;
                    }
                    else if (itemData.recState == ActRecStateType.cantReceive_received)
                    {
                        nameValue = 3 + string.Empty;
                    }
                    else
                    {
                        nameValue = 2 + string.Empty;
                    }

                    nameValue += (itemData.orderId >= 0 ? itemData.orderId : i);
                    itemCtr.SetName(nameValue);
                }
            }
            else
            {
                for (int i = 0; i < mActData.ItemLst.Count; i++)
                {
                    ActivityRewardItemData itemData = mActData.ItemLst[mActData.ItemLst.Count - 1 - i];
                    mCurTargetData = mActData.FindDataByTargetIndex(itemData.targetIndex);
                    // Row i was created for the same reversed position, so this relies on the item
                    // count staying the same between replies.
                    mCurItemContr[i].Refresh(mCurTargetData);
                    string nameValue = string.Empty;
                    if (itemData.recState == ActRecStateType.canReceive)
                    {
                        nameValue = 1 + string.Empty;
                    }
                    else if (itemData.recState == ActRecStateType.cantReceive_received)
                    {
                        nameValue = 3 + string.Empty;
                    }
                    else
                    {
                        nameValue = 2 + string.Empty;
                    }

                    nameValue += (itemData.orderId >= 0 ? itemData.orderId : i);
                    mCurItemContr[i].SetName(nameValue);
                }
            }

            // Re-lays out the grid after the row names have changed.
            mGrid.repositionNow = true;
        }

        /// <summary>
        /// Row buttons report their tier's target index here.
        /// </summary>
        public void ItemBtnCallBack(int targetIndex)
        {
            SendNormalGetReward(targetIndex);
        }

        protected virtual void SendNormalGetReward(int targetIndex)
        {
            mCatchTargetIndex = targetIndex;
            SocketNetCommand command = new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_REWARD, GetRewardSuccess);
            command.AddField("holidayType", (int) mOActType);
            command.AddField("eventId", this.mActData.eventId);
            command.AddField("targetIndex", targetIndex);
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// sc 0 processes the reward currency and then re-requests details. That reply goes through
        /// HandlerData again and refreshes the rows in place. Any other sc shows a tip keyed
        /// "activity_" plus the code, so sc 3 looks up "activity_3".
        /// </summary>
        public virtual void GetRewardSuccess(JsonValue json)
        {
            RewardInfo rewardInfo = new RewardInfo(json);
            int sc = json.Get("sc").GetInt();
            if (sc == 0)
            {
                RewardManager.GetInstance().ProcessCurrency(rewardInfo, true, false);
                RequestEventData();
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("activity_" + sc), true);
            }
        }

        /// <summary>
        /// Same formats as the charge-return page, but the times come from the parsed event data.
        /// </summary>
        private string GetTimeRangeStr()
        {
            if (LanguageManager.GetInstance().IsChinese())
            {
                return GetTimeStr(mActData.beginTime, CHINESE_TIME_FORMAT)
                       + "至" + GetTimeStr(mActData.endTime, CHINESE_TIME_FORMAT);
            }

            return GetTimeStr(mActData.beginTime, OTHER_TIME_FORMAT)
                   + "-" + GetTimeStr(mActData.endTime, OTHER_TIME_FORMAT);
        }

        public void OnDestroy()
        {
        }
    }
}
