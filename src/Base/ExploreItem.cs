/*
 * Empty controller that ExploreEntryController.UpdateItem attaches to each entry item; Start does
 * nothing.
 */
using UnityEngine;

namespace Base
{
    public class ExploreItem
    {
        private LSharpBehavior behavior_ = null;

        public ExploreItem()
        {
        }

        public ExploreItem(LSharpBehavior behavior)
        {

            behavior_ = behavior;
        }

        public void Start()
        {
        }
    }
}
