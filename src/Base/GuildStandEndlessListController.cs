/*
 * Looks up the endless list and scroll view components by fixed control names on the given
 * behavior, once, in the constructor, and exposes them read-only. It adds no list behavior of its
 * own.
 */
using UnityEngine;

namespace Base
{
    public class GuildStandEndlessListController
    {
        private LSharpBehavior mBehavior;
        private UIScrollView mScrollView;
        private UIEndlessList mEndlessList;


        public GuildStandEndlessListController(LSharpBehavior behavior)
        { 
            mBehavior = behavior;
            mEndlessList = mBehavior.GetCtrl("guild_standitem_endlesslist").GetComponent<UIEndlessList>();
            mScrollView = mBehavior.GetCtrl("guild_standitem_scrollview").GetComponent<UIScrollView>();
        }

        public UIEndlessList endlessList
        { 
            get{ return mEndlessList; }
        }

        public UIScrollView scrollView
        { 
            get {return mScrollView; }
        }
    }
}
