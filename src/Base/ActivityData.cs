/*
 * Converts activity JSON into view data for activity screens. ActivityRewardData holds one
 * activity's display settings, localizing some text fields through LanguageManager as it reads
 * them. ActivityRewardItemData holds one target tier, and its constructors accept different JSON
 * shapes. RechargeTotalEventData reads an event object and builds one item per entry of its
 * "targets" array. Each item gets the event's shared "value" as its current value, and the indices
 * of tiers already received are collected separately.
 */
using System;
using System.Collections.Generic;

namespace Base
{
    /// <summary>
    /// 活动的基础配置数据
    /// </summary>
    public class ActivityRewardData
    {
        public ActivityRewardData()
        {
        }

        /// <summary>
        /// Reads every field from one flat JSON object. The event id comes from the "payActivityId"
        /// key, not "eventId". The icon, value and discount texts are kept raw, while the button
        /// name, item title and start/end descriptions are looked up through LanguageManager.
        /// </summary>
        public ActivityRewardData(JsonValue json)
        {
            eventId = json.Get("payActivityId").GetInt();
            activityIcon = json.Get("activityIcon").GetString();
            valueIcon = json.Get("valueIcon").GetString();
            nowValueDes1 = json.Get("nowValueDes1").GetString();
            moreValueDes1 = json.Get("moreValueDes1").GetString();
            discountDes = json.Get("discountDes").GetString();
            // "btnInfo" holds a JSON-encoded string, so it is parsed a second time to reach icon,
            // nameKey and page. When it is null or empty, btnIcon and btnName stay null and
            // btnPage becomes a JsonNull instead of null.
            string s = json.Get("btnInfo").GetString();
            if (s != null && !s.Equals(string.Empty))
            {
                JsonValue jsonBtn = JsonUtility.ToObjectFromJS(s);
                btnIcon = jsonBtn.Get("icon").GetString();
                btnName = LanguageManager.GetInstance().GetText(jsonBtn.Get("nameKey").GetString());// 查询多语言
                btnPage = jsonBtn.Get("page");
            }
            else
            {
                btnPage = new JsonNull();
            }
            // Both descriptions are translated first and then wrapped left-aligned, so text that
            // already carries its own paragraph markup keeps it.
            infoKeyStart = AddHtml(LanguageManager.GetInstance().GetText(json.Get("infoKeyStart").GetString()), true);
            infoKeyEnd = AddHtml(LanguageManager.GetInstance().GetText(json.Get("infoKeyEnd").GetString()), true);
            itemKeyTitle = LanguageManager.GetInstance().GetText(json.Get("itemKeyTitle").GetString());
            // These three values are stored as read; any translation is left to whoever displays
            // them.
            activityKeyInfo = json.Get("activityKeyInfo").GetString();
            activityKeyTitle = json.Get("activityKeyTitle").GetString();
            specialText = json.Get("specialText").GetString();
		}

        public const string htmlstrLeft = "<p align=left><font size=32>{0}</font></p>"; // 左对齐
        public const string htmlstrCenter = "<p align=center><font size=32>{0}</font></p>"; // 居中

        /// <summary>
        /// Wraps str in the left or centre template unless it already contains "&lt;/p&gt;". For
        /// example, "Hi" with isLeft true becomes "&lt;p align=left&gt;&lt;font
        /// size=32&gt;Hi&lt;/font&gt;&lt;/p&gt;", while "&lt;p&gt;Hi&lt;/p&gt;" is returned
        /// unchanged. str must not be null, since IndexOf is called on it.
        /// </summary>
        public string AddHtml(string str, bool isLeft)
        {
            if (str.IndexOf("</p>") == -1)
            {
                if (isLeft)
                    return string.Format(htmlstrLeft, str);
                else
                    return string.Format(htmlstrCenter, str);
            }
            else
            {
                return str;
            }
        }

        /// <summary>
        /// 折扣描述
        /// </summary>
        public string discountDes { get; set; }

        /// <summary>
        /// 活动eventId
        /// </summary>
        public int eventId { get; set; }

        /// <summary>
        ///  充值类标签名
        /// </summary>
        public string valueIcon { get; set; }

        /// <summary>
        ///  描述文本1
        /// </summary>
        public string nowValueDes1 { get; set; }

        /// <summary>
        /// 折扣文本1
        /// </summary>
        public string moreValueDes1 { get; set; }

        /// <summary>
        ///  活动标签icon
        /// </summary>
        public string activityIcon { get; set; }

        /// <summary>
        /// 活动标题多语言key
        /// </summary>
        public string activityKeyTitle { get; set; }

        /// <summary>
        /// 活动描述多语言key
        /// </summary>
        public string activityKeyInfo { get; set; }

        /// <summary>
        /// 物品表头标题
        /// </summary>
        public string itemKeyTitle { get; set; }

        /// <summary>
        /// 跳转按钮icon
        /// </summary>
        public string btnIcon { get; set; }

        /// <summary>
        /// 跳转按钮文字
        /// </summary>
        public string btnName { get; set; }

        /// <summary>
        /// 跳转按钮page
        /// </summary>
        public JsonValue btnPage { get; set; }

        /// <summary>
        /// 活动开始的描述
        /// </summary>
        public string infoKeyStart { get; set; }

        /// <summary>
        /// 活动结束的描述
        /// </summary>
        public string infoKeyEnd { get; set; }

        /// <summary>
        /// 特殊文本
        /// </summary>
        public string specialText { get; set; }
    }

    /// <summary>
    /// 活动的每次条件描述数据
    /// </summary>
    public class ActivityRewardItemData
    {
        public ActivityRewardItemData()
        {
        }

        /// <summary>
        /// Minimal form for JSON that has targetIndex and targetValue directly; recState, orderId,
        /// nowValue and actConfig keep their defaults.
        /// </summary>
        public ActivityRewardItemData(JsonValue json)
        {
            targetIndex = json.Get("targetIndex").GetInt();
            targetValue = json.Get("targetValue").GetString();
            rewardInfo = new RewardInfo(json);
        }

        public ActivityRewardItemData(JsonValue json, ActivityRewardData config, string value)
        {
            // Two JSON shapes are accepted. Entries with targetIndex also carry receiveState.
            // Entries without it use "id" as the index and leave recState at its default value.
            if (!json.Get("targetIndex").IsNull())//登录类是7个json，充值类是3个json
            {
                targetIndex = json.Get("targetIndex").GetInt();
                recState = (ActRecStateType)json.Get("receiveState").GetInt();
            }
            else
            {
                targetIndex = json.Get("id").GetInt();//充值用id
            }
            // A missing orderId is stored as -1, so entries without an order still have a defined
            // sort value.
            if (json.Get("orderId").IsNull())
            {
                orderId = -1;
            }
            else
            {
                orderId = json.Get("orderId").GetInt(); ;
            }
            targetValue = json.Get("targetValue").GetString();
            rewardInfo = new RewardInfo(json);
            nowValue = value;
            actConfig = config;
        }
    

        /// <summary>
        /// Third shape: the index comes from "id", the target from "target" rather than
        /// "targetValue", and the receive state is supplied by the caller instead of read from
        /// JSON.
        /// </summary>
        public ActivityRewardItemData(JsonValue json, ActivityRewardData config, string value, ActRecStateType reState)
        {
            targetIndex = json.Get("id").GetInt();
            targetValue = json.Get("target").GetString();
            recState = reState;
            if (json.Get("orderId").IsNull())
            {
                orderId = -1;
            }
            else
            {
                orderId = json.Get("orderId").GetInt(); ;
            }
            rewardInfo = new RewardInfo(json);
            nowValue = value;
            actConfig = config;
        }

        /// <summary>
        /// 获取目标值的最小值
        /// 如20-50，则返回20
        /// 如60，则返回60
        /// </summary>
        /// <returns></returns>
        public int GetTargetValueMin()
        {
            int min = 0;
            // Only a dash with at least one character before it counts as a range. "20-50" has its
            // dash at index 2, so "20" is parsed and 20 is returned. "60" and "-5" (dash at index
            // 0) are parsed whole.
            int index = targetValue.IndexOf("-");
            if (index >= 1)
            {
                min = BJUtility.ParseStringToInt(targetValue.Substring(0, index));
            }
            else
            {
                min = BJUtility.ParseStringToInt(targetValue);
            }
            return min;
        }
        /// <summary>
        /// 基础排序序号 
        /// </summary>
        public int orderId { get; set; }

        public string buttonText { get; set; }       //一元礼包家族
        public bool isBtnAble { get; set; }      //一元礼包家族

        /// <summary>
        /// 是否可领取
        /// </summary>
        public ActRecStateType recState { get; set; }

        /// <summary>
        /// 活动状态
        /// </summary>
        public ActivityStateType actState { get; set; }

        /// <summary>
        /// 对应活动的配置文件
        /// </summary>
        public ActivityRewardData actConfig { get; set; }

        /// <summary>
        /// 活动目标描述的第几条
        /// </summary>
        public int targetIndex { get; set; }

        /// <summary>
        /// 目标val值
        /// </summary>
        public string targetValue { get; set; }

        /// <summary>
        /// 当前val值
        /// </summary>
        public string nowValue { get; set; }

        /// <summary>
        /// 公会清单
        /// </summary>
        public JsonValue sub_names { get; set; }

        /// <summary>
        /// 单个奖励
        /// </summary>
        public RewardInfo rewardInfo { get; set; }

        public float moneyRatio { get; set; }
    }

    /// <summary>
    /// 累计充值活动数据
    /// </summary>
    public class RechargeTotalEventData : ActivityEventData
    {
        public RechargeTotalEventData()
        {
        }

        public RechargeTotalEventData(JsonValue json)
        {
            // The raw JSON is kept alongside the extracted fields.
            Json = json;
            eventId = json.Get("eventId").GetInt();
            receiveType = json.Get("receiveType").GetInt();
            beginTime = json.Get("beginTime").GetLong();
            endTime = json.Get("endTime").GetLong();
            value = json.Get("value").GetString();
            // A missing or empty value becomes "0", so every item below receives a usable current
            // value.
            if (string.IsNullOrEmpty(value))
            {
                value = "0";
            }
            ItemLst = new List<ActivityRewardItemData>();
            receivedId = new List<int>();
            JsonValue targets = json.Get("targets");
            for (int i = 0; i < targets.GetLength(); i++)
            {
                // Items get no config, and all of them share the event's current value. An item
                // whose state is cantReceive_received also has its targetIndex added to
                // receivedId. ItemLst keeps the order of the targets array.
                ActivityRewardItemData temData = new ActivityRewardItemData(targets.Get(i), null, value);
                if (temData.recState == ActRecStateType.cantReceive_received)//已领取
                {
                    receivedId.Add(temData.targetIndex);
                }
                ItemLst.Add(temData);
            }
        }
    }
}
