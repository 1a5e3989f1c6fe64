/*
 * Waits eight frames through a coroutine on the behavior, each yield return 0 skipping one frame,
 * then broadcasts open_default_panel with true and destroys its own game object.
 */
using System.Collections;
using UnityEngine;

namespace Base
{
    public class DefaultOpenPanelCtrl
    {
        private LSharpBehavior mBehavior;

        public DefaultOpenPanelCtrl(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mBehavior.StartCoroutine(DelayOpen());
        }

        private IEnumerator DelayOpen()
        {
            yield return 0;
            yield return 0;
            yield return 0;
            yield return 0;
            yield return 0;
            yield return 0;
            yield return 0;
            yield return 0;
            EventNotificationCenter.GetInstance().Broadcast("open_default_panel", true);

            Object.Destroy(mBehavior.gameObject);
        }
    }
}
