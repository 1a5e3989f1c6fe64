/*
 * Lazily created singleton that holds the suit icon currently selected in the handbook.
 * SuithandbookInfoController keeps it in step with its own selection, and
 * SuitIntroduceInfoController reads the selected suit's config from it.
 */
using UnityEngine;


namespace Base
{
    public class SuitHandbookManager
    {
        private SuitIconItemController curIconCheckItem_;

        public readonly string EVENT_ON_SUIT_ICON_CLICK = "event_on_suit_icon_click";

        private SuitHandbookManager()
        {
        }

        public static SuitHandbookManager GetInstance()
        {
            if (instance_ == null)
            {
                instance_ = new SuitHandbookManager();
            }
            return instance_;
        }

        /// <summary>
        /// Can be null before any icon is selected and after the handbook closes.
        /// </summary>
        public SuitIconItemController curCheckIconItem
        {
            set
            {
                this.curIconCheckItem_ = value;
            }
            get
            {
                return curIconCheckItem_;
            }
        }

        private static SuitHandbookManager instance_ = null;
    }
}
