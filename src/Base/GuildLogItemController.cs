/*
 * Fills one guild log row with the entry's localized text, its time (HH:mm) and its date (MM-dd),
 * and can show or hide the date label.
 */
using System;
using UnityEngine;

namespace Base
{
    public class GuildLogItemController
    {
        private LSharpBehavior behavior_;
        private BJLanguageTextPair infoLabel;
        private BJLanguageTextPair timeLabel;
        private UILabel mDateTimeLab;    

        public GuildLogItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            infoLabel = behavior_.GetTextPair("guild_logItemInfo_label");
            timeLabel = behavior_.GetTextPair("guild_logItemTime_label");
            mDateTimeLab = behavior_.GetLabel("guild_logItemDateTime_label");
        }

        /// <summary>
        /// Clones the template under the parent, activates it and fills it immediately.
        /// </summary>
        public static GuildLogItemController Create(GameObject parent, GameObject preBuildItem, GuildLogInfo logInfo)
        {
            var curObj = NGUITools.AddChild(parent, preBuildItem);
            curObj.SetActive(true);
            var component = BaseBehavior.GetControllerObj<GuildLogItemController>(curObj);
            component.Init(logInfo);
            return (component);
        }

        private void Init(GuildLogInfo logInfo)
        {
            infoLabel.key = logInfo.GetLanguageKeyFromType();
            // The language key depends on the log type, and the entry's Args fill that text's
            // placeholders.
            infoLabel.Refresh(logInfo.Args.ToArray()); 
            string date = string.Format("{0:MM-dd}", ConvertIntDateTime(logInfo.createAt));
            string time = string.Format("{0:HH:mm}", ConvertIntDateTime(logInfo.createAt));
            infoLabel.label.text = infoLabel.label.text;
            timeLabel.label.text = time.ToString();
            mDateTimeLab.text = date;
        }

        /// <summary>
        /// The log list turns this on for the first row of each day and off for the others.
        /// </summary>
        public void SetObjActive(bool dateTime)
        {
            mDateTimeLab.gameObject.SetActive(dateTime);
        }

        /// <summary>
        /// Treats d as seconds since the Unix epoch. The epoch is converted to local time first, so
        /// for d = 86400 the result is one day after local-converted 1970-01-01.
        /// </summary>
        public static DateTime ConvertIntDateTime(double d)
        {
            DateTime time = DateTime.MinValue;
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0));
            time = startTime.AddSeconds(d);
            return time;
        }
        
        /// <summary>
        /// Re-runs Init so a recycled row shows a new entry.
        /// </summary>
        public void Refresh(GuildLogInfo logInfo)
        {
            Init(logInfo);
        }

        public UILabel lastTimeLabel
        {
            get { return timeLabel.label; }
        }

        public UILabel logInfoLabel
        {
            get { return infoLabel.label; }
        }
    }
}
