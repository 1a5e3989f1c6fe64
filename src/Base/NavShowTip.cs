/*
 * Immutable value that holds a chapter id, a navigation id and two description keys, all set once
 * by the constructor; the getters return the nav id and both keys.
 */
using UnityEngine;

namespace Base
{
    public struct NavShowTip
    {
        private int mChapters;
        private int mNavId;
        private string mDescKey1;
        private string mDescKey2;

        public NavShowTip(int chapterId, int navId, string descKey1, string descKey2)
        {
            mChapters = chapterId;
            mNavId = navId;
            mDescKey1 = descKey1;
            mDescKey2 = descKey2;
        }

        public string GetDescKey2()
        {
            return mDescKey2;
        }

        public string GetDescKey1()
        {
            return mDescKey1;
        }

        public int GetNavId()
        {
            return mNavId;
        }
    }
}
