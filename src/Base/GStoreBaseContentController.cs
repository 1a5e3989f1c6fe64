/*
 * Shared base for store content panels: it holds the panel's behavior and scroll view, hides the
 * panel with its scroll position reset, or destroys it on close.
 */
using UnityEngine;

namespace Base
{
    public class GStoreBaseContentController
    {
        private const string GUI_PATH = "";

        protected LSharpBehavior mBehavior;

        protected GStoreType aly;

        protected UIPanel storeSvPanel;

        protected UIScrollView storeSv;

        protected GameObject mStoreItemPre;

        public GStoreBaseContentController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }

        public GameObject GetGameObject()
        {
            return mBehavior.gameObject;
        }

        /// <summary>
        /// storeSv and storeSvPanel are not assigned in this class, so they must be set before
        /// SetHide; resetting both position and clip offset returns the list to its start for the
        /// next show.
        /// </summary>
        public virtual void SetHide()
        {
            storeSv.DisableSpring();
            storeSvPanel.transform.localPosition = Vector3.zero;
            storeSvPanel.clipOffset = Vector2.zero;
            mBehavior.gameObject.SetActive(false);
        }

        public virtual void OnClose()
        {
            // Does nothing when no behavior is held; otherwise it deactivates the panel object and
            // then destroys it.
            if (mBehavior != null)
            {
                mBehavior.gameObject.SetActive(false);
                GameObject.Destroy(mBehavior.gameObject);
            }
        }
    }
}
