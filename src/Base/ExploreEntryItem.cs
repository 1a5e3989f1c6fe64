/*
 * Holds only the LSharpBehavior it is given; it has no other logic.
 */
using UnityEngine;

namespace Base
{
    public class ExploreEntryItem
    {
        private LSharpBehavior behavior_ = null;
        public ExploreEntryItem(){}
        public ExploreEntryItem(LSharpBehavior behavior)
        {
            behavior_ = behavior;
        }
    }
}
