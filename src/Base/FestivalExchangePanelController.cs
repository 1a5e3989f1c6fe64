/*
 * Builds the festival exchange panel from a loaded asset, fills a list of entry controllers from
 * ActivityDataManager's exchange data, shows backpack totals for two items, and counts down to the
 * festival end. Creat loads the object, takes its controller and runs Init. Init requests data,
 * takes the data list, refreshes the totals, builds the entries and starts the timer. Entries call
 * back into RefreshRemain after a successful exchange, which also refreshes every entry's buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class FestivalExchangePanelController
    {
        const string GUI_PATH = "FestivalExchangePanel";

        LSharpBehavior mBehavior;
        GameObject mListGrid;
        GameObject mPreItem;
        List<FestivalExchangeInfo> mFestivalExchangeData = new List<FestivalExchangeInfo>();
        /// <summary>
        /// Entry controllers in data order; rebuilt by InitList and walked by RefreshRemain.
        /// </summary>
        List<FestivalExchangeItemController> mItems = new List<FestivalExchangeItemController>();
        /// <summary>
        /// Festival end time, compared against GetCurrentTime and treated as seconds by
        /// RefreshTime.
        /// </summary>
        long mEndTime;
        UILabel mFireworksRemainLab;
        UILabel mFirecrackerRemainLab;
        UILabel mEndTimeLab;
        UILabel mEndTimeDayLab;

        #region 初始化
        public FestivalExchangePanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mPreItem = mBehavior.GetCtrl("exchangItem");
            mListGrid = mBehavior.GetCtrl("ExchangeGrid");
            mFirecrackerRemainLab = mBehavior.GetLabel("firecrackerRemainLab");
            mFireworksRemainLab = mBehavior.GetLabel("fireworksRemainLab");
            mEndTimeLab = mBehavior.GetLabel("endTimeLab");
            mEndTimeDayLab = mBehavior.GetLabel("endTimeDayLab");

          
        }

        public static FestivalExchangePanelController Creat()
        {
            var go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            var panelController = BaseBehavior.GetControllerObj<FestivalExchangePanelController>(go);
            panelController.Init();
            return panelController;
        }

       

        void Init()
        {
            ActivityDataManager.instance.RequestExchangeData();
            mFestivalExchangeData = ActivityDataManager.instance.festivalExchangeData;
            // Runs before InitList, while mItems is still empty, so only the two total labels
            // change here.
            RefreshRemain();
            InitList();
            InitTimer();
        }
        #endregion

        public void RefreshRemain()
        {
            mFirecrackerRemainLab.text = KnapsackManager.GetInstance().GetPack().GetItemNum(3061).ToString();
            mFireworksRemainLab.text = KnapsackManager.GetInstance().GetPack().GetItemNum(3062).ToString();
            if (mItems.Count > 0)
            {
                for (int i = 0; i < mItems.Count; i++)
                {
                    mItems[i].RefreshBtn();
                }
            }

        }

        /// <summary>
        /// Makes one clone per data entry and hands it to the entry's Create with this panel as
        /// parent, so each entry can call RefreshRemain later.
        /// </summary>
        void InitList()
        {
            BJUtility.PurgeChildren(mListGrid, false, false);
            //prefab resources.assets的初始状态为false, 此处成对设置为true-->创建实例-->false
            mPreItem.SetActive(true);
            mItems.Clear();

            foreach (var data in mFestivalExchangeData)
            {
                var go = UnityEngine.GameObject.Instantiate(mPreItem);
                var item = FestivalExchangeItemController.Create(this, data, go, mListGrid);
                mItems.Add(item);
            }

            var grid = mListGrid.GetComponent<UIGrid>();

            //恢复成非激活状态    
            mPreItem.SetActive(false);
        }

        void InitTimer()
        {
            mEndTime = ActivityDataManager.instance.mFestivalEndTime;
            // The timer is bound to the panel's own object and calls RefreshTime on each tick.
            Timer.Create(mBehavior.gameObject, RefreshTime).StartTimer();
        }

        /// <summary>
        /// Splits the remaining seconds into days, shown through the localized format, and
        /// zero-padded hours, minutes and seconds, e.g. 90061 seconds gives 1 day and "01:01:01".
        /// At or past the end, the day label is cleared and the clock reads "00:00:00".
        /// </summary>
        void RefreshTime(float noUse)
        {
            if (mEndTime - GameManager.GetInstance().GetCurrentTime() > 0)
            {
                var dayFormat = LanguageManager.GetInstance().GetText("remain_days_format");
                var remainSeconds = mEndTime - GameManager.GetInstance().GetCurrentTime();
                TimeSpan span = TimeSpan.FromSeconds(remainSeconds);
                mEndTimeDayLab.text = string.Format( dayFormat, span.Days);
                mEndTimeLab.text = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
            }
            else
            {
                mEndTimeDayLab.text = string.Empty;
                mEndTimeLab.text = mEndTimeLab.text = "00:00:00";
            }
        }


    }
}
