/*
 * Pairs a scroll view and a grid found by appending a suffix to fixed names; for example, suffix
 * "_a" looks up guild_standscrollview_a. Reposition lays out the grid and then resets the scroll
 * offset.
 */
using UnityEngine;

namespace Base
{
    public class GuildStandScrollViewController
    {
        private LSharpBehavior mBehavior;
        private UIScrollView mScrollView;
        private UIGrid mGrid;

        public GuildStandScrollViewController(LSharpBehavior behavior, string subName)
        {
            mBehavior = behavior;
            mScrollView = mBehavior.GetCtrl("guild_standscrollview" + subName).GetComponent<UIScrollView>();
            mGrid = mBehavior.GetCtrl("guild_standgrid" + subName).GetComponent<UIGrid>();
        }

        public UIGrid grid
        {
            get { return mGrid; }
        }

        public void Reposition()
        {
            // Layout runs first so that the reset works from the final content bounds.
            mGrid.Reposition();
            mScrollView.ResetPosition();
        }
    }
}
