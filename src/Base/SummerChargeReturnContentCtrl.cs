/*
 * Page for the charge-return summer event. Create loads the prefab, adds it under the given parent
 * and calls Init, which sends one details request. The page stays inactive until a reply with sc 0
 * arrives. That reply fills the paid and returned amounts, the time range and the two numbered
 * rules. It takes no badge callback, and a failed reply leaves the page hidden.
 */
using Base;
using UnityEngine;

namespace Base
{
    public class SummerChargeReturnContentCtrl : OtherActContentBaseCtrl
    {
        private const string GUI_PATH = "SummerChargeReturnContentObj";

        protected UILabel mTitleTimeDes;
        protected UILabel mTitleTimeLabel;

        protected UILabel mPayTitle;
        protected UILabel mRuleTitle;

        protected UILabel mRuleLabel;

        protected UILabel mPayValueDes;
        protected UILabel mPayValueLabel;

        protected UILabel mReturnValueDes;
        protected UILabel mReturnValueLabel;

        protected JsonValue mData;

        /// <summary>
        /// 默认 GUI结构：
        /// --panel
        ///    --label(id:"activityContentActTime")//活动时间描述
        ///    --label(id:"activityContentActTimeLabel")//活动时间
        ///    --label(id:"activityContenCenterTitleLabel")//充值详情 标题
        ///    --label(id:"activityContenBottomTitleLabel")//活动规则 标题
        ///    --label(id:"activityContentRuleLabel")//活动规则描述
        /// </summary>
        public SummerChargeReturnContentCtrl(LSharpBehavior behavior) : base(behavior)
        {
            this.mOActType = ActThemeType_.summerAct;
            this.aom = (int) SummerActType.charge_return;
            // Kept hidden until HandlerData has filled the labels.
            this.mBehavior.gameObject.SetActive(false);

            mTitleTimeDes = mBehavior.GetLabel("activityContentActTime");
            mTitleTimeLabel = mBehavior.GetLabel("activityContentActTimeLabel");
            mPayValueDes = mBehavior.GetLabel("activityContentCurChargeLabel");
            mPayValueLabel = mBehavior.GetLabel("activityContentCurChargeValue");
            mReturnValueDes = mBehavior.GetLabel("activityContentCurReturnLabel");
            mReturnValueLabel = mBehavior.GetLabel("activityContentCurReturnValue");
            mPayTitle = mBehavior.GetLabel("activityContenCenterTitleLabel");
            mRuleTitle = mBehavior.GetLabel("activityContenBottomTitleLabel");
            mRuleLabel = mBehavior.GetLabel("activityContentRuleLabel");
            // The fixed titles and descriptions are set once here. Refresh only writes the server
            // values.
            mPayValueDes.text = LanguageManager.GetInstance().GetText("summer_act_pay_value_des");
            mReturnValueDes.text = LanguageManager.GetInstance().GetText("summer_act_return_value_des");
            mPayTitle.text = LanguageManager.GetInstance().GetText("summer_act_pay_return_title");
            mRuleTitle.text = LanguageManager.GetInstance().GetText("summer_act_pay_return_rule_title");
        }

        public static SummerChargeReturnContentCtrl Create(GameObject parent)
        {
            GameObject obj = AssetBundleLoad.Instance.LoadObject<GameObject>(GUI_PATH, ".prefab");
            GameObject go = NGUITools.AddChild(parent, obj);
            SummerChargeReturnContentCtrl ctr = BaseBehavior.GetControllerObj<SummerChargeReturnContentCtrl>(go);
            ctr.Init();
            return ctr;
        }

        private void Init()
        {
            RequestEventData();
        }

        private void RequestEventData()
        {
            // Requests the details of event aom under this theme. The reply goes to HandlerData.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_VENT_DETAILS, HandlerData);
            command.AddField("holidayType", (int) mOActType);
            command.AddField("eventId", aom);
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// A non-zero sc does nothing, so the page stays inactive.
        /// </summary>
        private void HandlerData(JsonValue json)
        {
            int sc = json.Get("sc").GetInt();
            if (sc == 0)
            {
                this.mData = json.Get("eventJo");
                Refresh();
                this.mBehavior.gameObject.SetActive(true);
            }
        }

        private void Refresh()
        {
            RefreshTitleUI();
            // The amounts are read as integers and shown as plain numbers.
            mPayValueLabel.text = mData.Get("payMoney").GetInt() + string.Empty;
            mReturnValueLabel.text = mData.Get("payBackMoney").GetInt() + string.Empty;
            // The time range is passed as the only format argument of the first rule's text.
            string ruleDes1 = "1、"
                              + string.Format(LanguageManager.GetInstance().GetText("summer_act_charge_return_rule1"),
                                  GetTimeRangeStr());
            string ruleDes2 = "2、" + LanguageManager.GetInstance().GetText("summer_act_charge_return_rule2");
            mRuleLabel.text = ruleDes1 + "\n" + ruleDes2;
        }

        private void RefreshTitleUI()
        {
            mTitleTimeDes.text = LanguageManager.GetInstance().GetText("activityContentItemTimeDesLabel") + ":";
            mTitleTimeLabel.text = GetTimeRangeStr();
        }

        /// <summary>
        /// Chinese text joins the two dates with "至" and uses the year-month-day format. Other
        /// languages use month/day/year joined by "-". Both times are read from the data as
        /// integers.
        /// </summary>
        private string GetTimeRangeStr()
        {
            if (LanguageManager.GetInstance().IsChinese())
            {
                return GetTimeStr(mData.Get("beginTime").GetInt(), CHINESE_TIME_FORMAT)
                       + "至" + GetTimeStr(mData.Get("endTime").GetInt(), CHINESE_TIME_FORMAT);
            }

            return GetTimeStr(mData.Get("beginTime").GetInt(), OTHER_TIME_FORMAT)
                   + "-" + GetTimeStr(mData.Get("endTime").GetInt(), OTHER_TIME_FORMAT);
        }

        /// <summary>
        /// Destroys the page in the same way as OnClose. The panel controller calls OnClose through
        /// its stored delegate.
        /// </summary>
        public void Close()
        {
            if ( mBehavior != null && mBehavior.gameObject != null)
            {
                mBehavior.gameObject.SetActive(false);
                GameObject.Destroy(mBehavior.gameObject);
            }
        }

        public void OnDestroy()
        {
        }
    }
}
