/*
 * Base of every guide step view. StartGuide stores the step data that mGuideData exposes,
 * subclasses extend StartGuide and override GetGameObject, and IsSkip reports the step's own
 * isSkip flag.
 */
using UnityEngine;

namespace Base
{
    public class GuideViewModel {
        protected GuideStepData mStepData;
        public SystemDelegate.VoidDelegate mDel;
        public GuideViewModel()
        {

        }
        /// <summary>
        /// Read-only alias for mStepData. It is null until StartGuide has run.
        /// </summary>
        public GuideStepData mGuideData
        {
            get { return mStepData; }
        }
        public virtual GameObject GetGameObject()
        {
            return null;
        }


        /// <summary>
        /// The default parent is the shared panel parent from FindObjBJUtility.
        /// </summary>
        public virtual Transform GetParent()
        {
            return FindObjBJUtility.panelParent;
        }

        public virtual void StartGuide(GuideStepData data)
        {
            mStepData = data;
        }

        public virtual bool IsSkip(GuideStepData data)
        {
            return data.isSkip;
        }
    }
}
