/*
 * Drives one nightmare entry tile for story type mType. Init uses the date from GetNetTimeDate to
 * decide whether today is an open day for the type, and sets the effects to match. It also checks
 * whether the hero level reaches the lowest-key stage's open level and sets the labels to match.
 * OnGo repeats the day check: when the day is closed it shows a tip naming the open days,
 * otherwise it opens the stage list for the type. The type-to-day table appears in both Init and
 * OnGo, and the two copies must stay matched.
 */
using System;
using UnityEngine;

namespace Base
{
    public class NightmareItemCtrl
    {
        private LSharpBehavior mBehavior;
        private UISprite IconSpr;
        private GameObject goBtn;
        private UILabel goBtnLabel;

        private GameObject openObj;
        private UILabel openLevelLabel;
        /// <summary>
        /// Format text for the closed-day tip; OnGo fills it with one or two day names.
        /// </summary>
        private string weakString;
        /// <summary>
        /// Closed-day effect. It is hidden at construction and shown by Init only when today is not
        /// an open day for the type.
        /// </summary>
        private GameObject weikaiqiEffect;

        private int mType;

        public NightmareItemCtrl(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            IconSpr = mBehavior.GetSprite("icon_sprite");

            openLevelLabel = mBehavior.GetLabel("open_label");
            goBtn = mBehavior.GetCtrl("go_btn");
            openObj = mBehavior.GetCtrl("open_bg");

            goBtnLabel = mBehavior.GetLabel("go_btn_label");

            weakString = LanguageManager.GetInstance().GetText("week_day_title");

            weikaiqiEffect = mBehavior.GetCtrl("NightmarePanel_effect_weikaiqi");
            weikaiqiEffect.SetActive(false);

            UIEventListener.Get(goBtn).onClick = OnGo;
        }

        public void Init(int type)
        {
            mType = type;
            DayOfWeek c = ActivityDataManager.instance.GetNetTimeDate().DayOfWeek;
            // Types 1 to 3 open on one weekday and types 4 and 5 on two; any other type never
            // hides its effect. Example: type 4 on a Sunday keeps NightmarePanel_effect_4, while
            // on a Monday it hides effect_4 and shows the closed effect.
            switch (mType)
            {
                case 1:
                    if (c != DayOfWeek.Thursday)
                    {
                        mBehavior.GetCtrl("NightmarePanel_effect_1").SetActive(false);
                        weikaiqiEffect.SetActive(true);
                    }
                    break;
                case 2:
                    if (c != DayOfWeek.Friday)
                    {
                        mBehavior.GetCtrl("NightmarePanel_effect_2").SetActive(false);
                        weikaiqiEffect.SetActive(true);
                    }
                    break;
                case 3:
                    if (c != DayOfWeek.Wednesday)
                    {
                        mBehavior.GetCtrl("NightmarePanel_effect_3").SetActive(false);
                        weikaiqiEffect.SetActive(true);
                    }
                    break;
                case 4:
                    if (c != DayOfWeek.Tuesday && c != DayOfWeek.Sunday)
                    {
                        mBehavior.GetCtrl("NightmarePanel_effect_4").SetActive(false);
                        weikaiqiEffect.SetActive(true);
                    }
                    break;
                case 5:
                    if (c != DayOfWeek.Monday && c != DayOfWeek.Saturday)
                    {
                        mBehavior.GetCtrl("NightmarePanel_effect_5").SetActive(false);
                        weikaiqiEffect.SetActive(true);
                    }
                    break;
            }

            int level = GetOpenLevel();

            // Below the open level, the button text is replaced by the level requirement. The day
            // check above does not affect this choice.
            if (HeroManager.GetInstance().GetLevel() < level)
            {
                goBtnLabel.gameObject.SetActive(false);
                openObj.gameObject.SetActive(true);
                openLevelLabel.text = string.Format(LanguageManager.GetInstance().GetText("item_level_limit_label"), level);
            }
            else
            {
                goBtnLabel.gameObject.SetActive(true);
                openObj.gameObject.SetActive(false);
                goBtnLabel.text = LanguageManager.GetInstance().GetText(string.Format("nightmare_story_name_{0}", mType));
            }
        }

        /// <summary>
        /// Returns the open level of the config with the smallest key in the type's dictionary.
        /// Example: keys 3004, 3001 and 3002 give minId 3001, and that config's level is returned.
        /// The starting 0 marks that no key has been seen yet.
        /// </summary>
        private int GetOpenLevel()
        {
            var data = NightmareManager.GetInstance().GetDicByType(mType);
            int minId = 0;
            foreach (var v in data)
            {
                if (minId == 0)
                    minId = v.Key;
                minId = Mathf.Min(minId, v.Key);
            }
            NightmareConfig c = data[minId];
            return c.GetOpenLevel();
        }

        /// <summary>
        /// Checks the day again at click time instead of relying on Init, so a tile built on an
        /// open day still refuses once the date has moved on. Only the day is checked here; the
        /// level gate is applied by the stage panel's buttons.
        /// </summary>
        private void OnGo(GameObject go)
        {
            DayOfWeek c = ActivityDataManager.instance.GetNetTimeDate().DayOfWeek;
            string open = LanguageManager.GetInstance().GetText("open_label");
            switch (mType)
            {
                case 1:
                    if (c != DayOfWeek.Thursday)
                    {
                        string day = LanguageManager.GetInstance().GetText("WeekDayLab5");
                        WeakTipController.Create(string.Format(weakString, day) + open, true);
                        return;
                    }
                    break;
                case 2:
                    if (c != DayOfWeek.Friday)
                    {
                        string day = LanguageManager.GetInstance().GetText("WeekDayLab6");
                        WeakTipController.Create(string.Format(weakString, day) + open, true);
                        return;
                    }
                    break;
                case 3:
                    if (c != DayOfWeek.Wednesday)
                    {
                        string day = LanguageManager.GetInstance().GetText("WeekDayLab4");
                        WeakTipController.Create(string.Format(weakString, day) + open, true);
                        return;
                    }
                    break;
                case 4:
                    if (c != DayOfWeek.Tuesday && c != DayOfWeek.Sunday)
                    {
                        string day = LanguageManager.GetInstance().GetText("WeekDayLab3");
                        string day1 = LanguageManager.GetInstance().GetText("WeekDayLab1");
                        // Two-day types join both day names with "、" before formatting.
                        WeakTipController.Create(string.Format(weakString, day + "、" + day1) + open, true);
                        return;
                    }
                    break;
                case 5:
                    if (c != DayOfWeek.Monday && c != DayOfWeek.Saturday)
                    {
                        string day = LanguageManager.GetInstance().GetText("WeekDayLab2");
                        string day1 = LanguageManager.GetInstance().GetText("WeekDayLab7");
                        WeakTipController.Create(string.Format(weakString, day + "、" + day1) + open, true);
                        return;
                    }
                    break;
            }
            // Any type outside 1 to 5 skips every day check and opens straight away.
            NightmareLevelCtrl.Create(mType);
        }
    }
}
