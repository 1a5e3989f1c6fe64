/*
 * Base for a store content page tied to one behavior. It reports its content type (normal unless a
 * subclass sets it) and its root object. SetHide resets the scroll view and deactivates the page,
 * and OnClose destroys it.
 */
using UnityEngine;

namespace Base
{
    public class StoreBaseContentController
    {
        private const string GUI_PATH = "StoreNorContentPanel";

        protected LSharpBehavior mBehavior;
        protected StoreType mStoreType;
        protected StoreContentType mContentType = StoreContentType.normal;
        protected UIPanel storeSvPanel;
        protected UIScrollView storeSv;

        public StoreBaseContentController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }

        public StoreContentType GetContentType()
        {
            return mContentType;
        }

        public GameObject GetGameObject()
        {
            return mBehavior.gameObject;
        }

        /// <summary>
        /// Stops spring motion and zeroes the panel position and clip offset so the list starts at
        /// the top when shown again; storeSv and storeSvPanel must be assigned first.
        /// </summary>
        public virtual void SetHide()
        {
            storeSv.DisableSpring();
            storeSvPanel.transform.localPosition = Vector3.zero;
            this.storeSvPanel.clipOffset = Vector2.zero;

            mBehavior.gameObject.SetActive(false);
        }

        /// <summary>
        /// Destroys the page's root object if a behavior is present; a null behavior is skipped.
        /// </summary>
        public virtual void OnClose()
        {
            if (mBehavior != null)
            {
                Object.Destroy(mBehavior.gameObject);
            }
        }
    }
}
