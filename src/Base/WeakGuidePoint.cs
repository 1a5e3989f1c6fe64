/*
 * Marker for one weak-guide step, placed as a child of its target object. Create instantiates the
 * prefab under the target, binds the controller and calls Init. Init caches the widgets, attaches
 * OnDestroy to the target through GoDestroy, and shows a localized tip with a repeating animation
 * or hides the tip panel. A click fires the target's own event and then reports to
 * WeakGuideDataManager. Update keeps the marker over the target and mirrors its active state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace Base
{
    /// <summary>
    /// 高级引导点
    /// </summary>
    public class WeakGuidePoint
    {
        private GuideWeakStepData mCurWeakStep;
        protected const string POINT_PATH = "WeakGuidePoint";
        protected const string FOCUS_COLLIDER_PATH = "focus_collider";
        protected string mPath;
        protected LSharpBehavior mBeh;
        private GameObject mFocusCollider;
        protected GameObject mTarget;
        protected UILabel mInfoLabel;

        protected GameObject mWeakTipPanel;
        public WeakGuidePoint(LSharpBehavior beh)
        {
            mBeh = beh;
        }

        public static WeakGuidePoint Create(GameObject parent, GuideWeakStepData weakStepData)
        {
            GameObject newObj = AssetBundleLoad.Instance.CreateGameObject(POINT_PATH);
            NGUIUtility.SetParent(newObj, parent);
            WeakGuidePoint handler = BaseBehavior.GetControllerObj<WeakGuidePoint>(newObj);
            handler.Init(parent, weakStepData);
            return handler;
        }

        private void Init(GameObject parent, GuideWeakStepData weakStepData)
        {
            this.mTarget = parent;
            GoDestroy.Create(parent, OnDestroy);
            mFocusCollider = mBeh.GetCtrl(FOCUS_COLLIDER_PATH);
            this.mCurWeakStep = weakStepData;
            this.mPath = weakStepData.path;
            mInfoLabel = mBeh.GetLabel("btn_tip_label");
            mWeakTipPanel = mBeh.GetCtrl("WeakTipPanel");
            if (!string.IsNullOrEmpty(weakStepData.content))
            {
                mInfoLabel.text = LanguageManager.GetInstance().GetText(weakStepData.content);
                // The animation starts only when target and marker are both active, since Unity
                // cannot start a coroutine on an inactive object.
                if (mTarget.active && this.mBeh.gameObject.active)
                {
                    mBeh.StartCoroutine(InfoContentAnim());
                }
            }
            else
            {
                mInfoLabel.text = string.Empty;
                mWeakTipPanel.SetActive(false);
            }
			UIEventListener.Get(mFocusCollider.gameObject).onClick = ClickStep;
        }
		
        /// <summary>
        /// Replays the tip panel animation every 6 seconds for as long as the behaviour runs,
        /// waiting a frame at a time while the label is missing.
        /// </summary>
        private IEnumerator InfoContentAnim()
        {
            while (true)
            {
                if(mInfoLabel == null){
                    yield return 1;
                    continue;
                }
                Animation anim = mWeakTipPanel.GetComponent<Animation>();
                anim.Play();
                yield return new WaitForSeconds(6);
            }
        }
		
		private void ClickStep(GameObject go)
		{
            // The target's own event fires first, so its normal action happens before the manager
            // advances the guide.
            FindObjBJUtility.TriggerEvent(mTarget);
			WeakGuideDataManager.GetInstance().DoClickStep(this);
		}

        public GuideWeakStepData GetWeakData()
        {
            return mCurWeakStep;
        }

        public GameObject GetGameObject()
        {
            if (this.mBeh == null)
            {
                return null;
            }
            return mBeh.gameObject;
        }

        public string GetPath()
        {
            return mPath;
        }

        public GameObject GetTarget()
        {
            return mTarget;
        }

        /// <summary>
        /// Copies the target's world position, then restores the marker's own local z. A local z of
        /// -5 stays -5 while x and y follow the target.
        /// </summary>
        public void Update()
        {
            float localZ = this.mBeh.transform.localPosition.z;
            this.mBeh.transform.position = mTarget.transform.position;
            Vector3 pos = this.mBeh.transform.localPosition;
            pos.z = localZ;
            this.mBeh.transform.localPosition = pos;                   
            this.mBeh.gameObject.SetActive(mTarget.activeInHierarchy);
        }

        /// <summary>
        /// Destroys the marker's object and tells the manager, which clears its sequential marker
        /// and step progress if this was that marker.
        /// </summary>
        public void OnDestroy()
        {
            if (this.mBeh != null && this.mBeh.gameObject != null)
            {
                Behaviour.Destroy( this.mBeh.gameObject );
            }
            WeakGuideDataManager.GetInstance().OnDestroyPoint(this);
        }
    }
}
