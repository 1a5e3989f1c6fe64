/*
 * Reads the behavior's "id" value as the tab to preselect. It then clears the behavior, opens the
 * summer activity panel with that tab and destroys its own game object.
 */
using UnityEngine;

namespace Base
{
    public class OpenSummerAct
    {
        private LSharpBehavior mBehavior;
        public OpenSummerAct(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            int defaultShowEventId = mBehavior.GetInt("id");
            mBehavior.Clear();
            OtherActBaseCtr.Create(defaultShowEventId, OtherActBaseCtr.GUI_PATH_SUMMER);
            GameObject.Destroy(mBehavior.gameObject);
        }
    }
}
