/*
 * Holds a display record for one extra property: its key, its value text and its unlock level.
 * SetIsUnlock compares a given level with the stored unlock level once and keeps the result.
 */
namespace Base
{
    public class FashionExtraProp
    {
        private string mPropKey;
        private string mPropVal;
        private int mUnlockLv;
        private bool mIsUnlock;

        public void SetUnlockLv(int val)
        {
            mUnlockLv = val;
        }

        public int GetUnlockLv()
        {
            return mUnlockLv;
        }

        public void SetKey(string val)
        {
            mPropKey = val;
        }

        public void SetVal(string val)
        {
            mPropVal = val;
        }

        public string GetPropKey()
        {
            return mPropKey;
        }

        public string GetPropVal()
        {
            return mPropVal;
        }

        /// <summary>
        /// The comparison is inclusive. With an unlock level of 5, curLv 5 gives true and curLv 4
        /// gives false. Changing the unlock level later does not update the stored flag until this
        /// method runs again.
        /// </summary>
        public void SetIsUnlock(int curLv)
        {
            mIsUnlock = curLv >= mUnlockLv;
        }

        public bool GetIsUnlock()
        {
            return mIsUnlock;
        }
    }
}
