/*
 * Builds the discount-activity panel. Create loads the panel prefab from an asset bundle by name,
 * adds it under a parent and calls Init on its controller. Init caches each event's config by
 * eventId, then InitItems creates one row per event in list order, numbered from 1, from a hidden
 * template. GetItemInfo turns an event's raw value into display text: values below 100 read as a
 * discount and values above 100 as a multiplier, each with a localized unit. It also builds a
 * month/day date range.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Base
{
    public class ActivityDisountTypeControl:ActivityBaseContentController
    {
        public const string GO_NAME = "ActivityDescriptTypeContentObj";
        /// <summary>
        /// Dividing line between discount and multiplier. A value of exactly 100 matches neither
        /// branch and leaves valueString null.
        /// </summary>
        const int DISCOUNT_BASE_NUMBER = 100;
        const string UNIT_MULTIPLE = "act_discount_unit_multiple";
        const string UNIT_DISCOUNT = "act_discount_unit_discount";
        const string TWO_CN="act_discount_two_";

        GameObject mItemPre;
        GameObject mGrid;

        List<ActivityEventData> mActDataList;             //活动数据源
        Dictionary<int, ActivityRewardData> mActConfigDic;//活动配置

        public ActivityDisountTypeControl(LSharpBehavior behavior) : base(behavior)
        {

        }

        public static ActivityDisountTypeControl Create(List<ActivityEventData> actData, 
            GameObject parent, string goName)
        {
            var obj = AssetBundleLoad.Instance.LoadObject<GameObject>(goName);
            var go = NGUITools.AddChild(parent, obj);
            ActivityDisountTypeControl ctrObj = BaseBehavior.GetControllerObj<ActivityDisountTypeControl>(go);
            ctrObj.Init(actData);
            return ctrObj;
        }

        protected override void InitView()
        {
            mItemPre = mBehavior.GetCtrl("activityContentItem");
            // The template stays hidden. Each clone is switched on by
            // ActivityDiscountTypeContentItem.Update.
            mItemPre.SetActive(false);
            mGrid = mBehavior.GetCtrl("DescriptTypeGrid");
        }



        private void Init(List<ActivityEventData> actData)
        {
            // The cache has to be filled before InitItems, because GetItemInfo indexes it by
            // eventId. Duplicate eventIds overwrite each other's entry.
            mActConfigDic = new Dictionary<int, ActivityRewardData>();
            mActDataList = actData;
            for (int i = 0; i < mActDataList.Count; i++)
            {
                var config = ActivityDataManager.instance.GetActivityConfig(mActDataList[i].eventId);
                mActConfigDic[mActDataList[i].eventId] = config;
            }

            InitItems();
        }

        /// <summary>
        /// 初始化子节点
        /// </summary>
        private void InitItems()
        {
            for (int i = 0; i < mActDataList.Count; i++)
            {
                ActDiscountItemInfo data = GetItemInfo(mActDataList[i]);
                // The number is 1-based and is shown in the row's title label.
                data.index = i + 1;
                ActivityDiscountTypeContentItem.Create(data, mGrid.gameObject, mItemPre);
            }
        }


        /// <summary>
        /// 根据亲求返回的ActivityEventData准备UI需要的数据
        /// </summary>
        /// <returns></returns>
        private ActDiscountItemInfo GetItemInfo(ActivityEventData eventData)
        {
            ActDiscountItemInfo info = new ActDiscountItemInfo();

            info.desString = mActConfigDic[eventData.eventId].discountDes;

            // int.Parse throws if the value string is null or not an integer.
            int value = int.Parse(eventData.value);
            // Example: 80 takes the discount branch, 150 takes the multiplier branch as 1.5, and
            // 100 takes neither.
            if (value < DISCOUNT_BASE_NUMBER)
            {
                info.valueString = string.Format(LanguageManager.GetInstance().GetText(UNIT_DISCOUNT), GetDiscountValue(value));
            }
            if (value > DISCOUNT_BASE_NUMBER)
            {
                info.valueString = string.Format(LanguageManager.GetInstance().GetText(UNIT_MULTIPLE), GetMultValue(value));
            }

            // Formats the begin and end timestamps as month/day, joined by a dash.
            string des = string.Format("{0:MM/dd}", BJUtility.ToDataTimeSec(eventData.beginTime)) + "-" + string.Format("{0:MM/dd}", BJUtility.ToDataTimeSec(eventData.endTime));
            info.timeString = des + string.Empty;
            info.mEventData = eventData;
            return info;
        }

        protected override void GetRewardSuccessCallBack()
        {
        }

        private string GetDiscountValue(int value)
        {
            // Chinese shows tenths rounded to two decimals: 80 gives "8" and 75 gives "7.5". Other
            // languages show the raw number, for example "80".
            string str;
            if (LanguageManager.GetInstance().IsChinese())
            {
                str = Math.Round(value / 10f, 2) + string.Empty;
            }
            else
            {
                str = value + string.Empty;
            }

            return str;
        }

        /// <summary>
        /// The fraction is kept, e.g. 250 gives 2.5. In Chinese a value of 2 uses a dedicated text
        /// key in place of the digit.
        /// </summary>
        private string GetMultValue(int value)
        {
            string str;
            float MultValue = value / (float)DISCOUNT_BASE_NUMBER;
            if (LanguageManager.GetInstance().IsChinese())
            {
                // The exact float comparison holds only for value 200, because 200/100f is exactly
                // 2.
                if (MultValue ==2)
                {
                    str = LanguageManager.GetInstance().GetText(TWO_CN);
                }
                else
                {
                    str = MultValue+string.Empty;
                }
                

            }
            else
            {
                str = MultValue + string.Empty;
            }

            return str;
        }
    }
}
