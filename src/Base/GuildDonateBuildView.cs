/*
 * Guild building entry for donations. It shows a title, a lock icon while the building is locked,
 * and a tip when the donate count is positive. The "guild_donate_tip" event can also toggle the
 * tip. Entering opens the donate panel only when the building is unlocked.
 */
using UnityEngine;

namespace Base{
	public class GuildDonateBuildView:BaseGuildBuild  {

		private GameObject mNotifTip;

		public GuildDonateBuildView(LSharpBehavior behavior):base(behavior){

		}

		protected override void ListenerEvent(){
			base.ListenerEvent ();
			EventNotificationCenter.GetInstance ().AddListener<bool> ("guild_donate_tip", SetDonateTip);
		}

		protected override void InitModel ()
		{
			mTitleLab = mBehavior.GetLabel ("titleLab");
			mLockIcon = mBehavior.GetCtrl ("lockIcon");
			mNotifTip = mBehavior.GetCtrl ("guild_donate_tip");
		}
		
		public override void RefreshViewData ()
		{
			mTitleLab.text = LanguageManager.GetInstance().GetText("guild_function_1_text");
			mBuildModule = 2;
			mLockIcon.SetActive (!IsUnlockBuild (false));
			if (GuildManager.GetInstance ().GetDonateCount () > 0) {
				SetDonateTip(true);
			} else {
				SetDonateTip(false);
			}
		}
		
		private void SetDonateTip(bool isShow)
		{
			mNotifTip.SetActive (isShow);
		}
		
		protected override void OnEnter (GameObject go)
		{
			if (IsUnlockBuild (true)) {
				GuildDonateController.Create();
			}
		}

		public void OnDestroy()
		{
			// Removes the exact handler added in ListenerEvent, so the event no longer reaches
			// this view after this runs.
			EventNotificationCenter.GetInstance().RemoveListener<bool>("guild_donate_tip",SetDonateTip);
		}
	}

}
