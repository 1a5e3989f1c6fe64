/*
 * Shows or hides the behaviour's game object according to a bool received on the
 * "eidolon_can_summon" event, and loops an Animation on its "WeakTipPanel" child while shown. The
 * constructor takes the first flag from EidolonTipManager, subscribes EidolonShowTip, and starts
 * the loop if the object is active in the hierarchy. OnEnable restarts the loop or hides the
 * object again, and OnDestroy removes the listener. The coroutine replays the panel animation
 * every six seconds until it is stopped.
 */
using System.Collections;
using UnityEngine;
using Base;

namespace Base {
    public class EidolonTipTipCtr {

        protected LSharpBehavior mBeh;
        protected GameObject mWeakTipPanel;
        protected float mTime = 0.0f;
        /// <summary>
        /// Latest value of the flag, so OnEnable can decide whether to animate or hide the object
        /// again.
        /// </summary>
        bool isShow = false;
        Coroutine mAnimCo;

        public EidolonTipTipCtr(LSharpBehavior beh) { 
            mBeh = beh;
            mWeakTipPanel = mBeh.GetCtrl("WeakTipPanel");
            isShow = EidolonTipManager.GetInstance().mIsStone;
            EventNotificationCenter.GetInstance().AddListener<bool>("eidolon_can_summon", EidolonShowTip);
			// Starting a coroutine needs an object that is active in the hierarchy, so an inactive
			// object only gets its loop from OnEnable.
			if(isShow && mBeh.gameObject.activeInHierarchy)
				mAnimCo = mBeh.StartCoroutine(InfoContentAnim ());
        }

        private void EidolonShowTip(bool arg1)
        {
            isShow = arg1;
			if (arg1)
			{
				if (!mBeh.gameObject.activeSelf)
					mBeh.gameObject.SetActive(arg1);

				// A running animation is left alone; otherwise the previous loop is stopped first
				// so that only one loop replays the panel.
				if(!mWeakTipPanel.GetComponent<Animation>().isPlaying && mBeh.gameObject.activeInHierarchy)
				{
				   if (mAnimCo != null)
				      mBeh.StopCoroutine(mAnimCo);
				   mAnimCo = mBeh.StartCoroutine(InfoContentAnim());
				}
			}
            else
				mBeh.gameObject.SetActive(arg1);
        }

		public void OnEnable()
		{
			BJDebug.Log("enable now");
			if (isShow)
			{
				mAnimCo = mBeh.StartCoroutine(InfoContentAnim());
			}
			else 
			{
				// An object enabled while the flag is false is switched straight back off.
				mBeh.gameObject.SetActive (false);
			}
		}

		public void OnDestroy()
		{
			EventNotificationCenter.GetInstance().RemoveListener<bool>("eidolon_can_summon", EidolonShowTip);
		}
		
		IEnumerator InfoContentAnim()
		{
			// Exits at once, without looping, when the animation is already playing.
			if (mWeakTipPanel.GetComponent<Animation>().isPlaying)
				yield break;
			
			while (true)
			{
				Animation anim = mWeakTipPanel.GetComponent<Animation>();
				anim.Play();
				yield return new WaitForSeconds(6);
			}

		}
    }
}
