/*
 * Shows a hint label and, when the global config key "story_icon_tip_is_show" is nonzero, replays
 * the tip panel's animation every six seconds in an endless coroutine. Unity stops a behaviour's
 * coroutines when its object is deactivated, so OnEnable starts the loop again.
 */
using UnityEngine;
using System.Collections;


namespace Base
{
	public class StoryOpBtnEffect
	{
		protected LSharpBehavior mBeh;
		protected UILabel mInfoLabel;
		protected GameObject mWeakTipPanel;
		protected float mTime;
		
		public StoryOpBtnEffect(LSharpBehavior beh)
		{
			mBeh = beh;
			mInfoLabel = mBeh.GetLabel("btn_tip_label");
			mWeakTipPanel = mBeh.GetCtrl("WeakTipPanel");
			mInfoLabel.text = LanguageManager.GetInstance().GetText("guide_3000_content");
			// When the key is missing it defaults to 0, which hides the panel and starts no
			// animation.
			if(GlobalConfig.GetInstance().GetGameIntByKey("story_icon_tip_is_show", 0) == 0)
			{
				mWeakTipPanel.SetActive(false);
				return;
			}
			mBeh.StartCoroutine(InfoContentAnim());
			
		}	
		
		public void OnEnable()
		{
			BJDebug.Log("enable now");
			mBeh.StartCoroutine(InfoContentAnim());
		}
		
		
		private IEnumerator InfoContentAnim()
		{
									
			while(true)
			{
				// While the label is null the loop just waits one frame at a time.
				if(mInfoLabel == null)
				{
					yield return 1;
					continue;
				}
				
				Animation anim = mWeakTipPanel.GetComponent<Animation>();
				anim.Play();
				yield return new WaitForSeconds(6f);
				
			}
		}
	}
}
