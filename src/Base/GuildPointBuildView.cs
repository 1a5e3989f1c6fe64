/*
 * Guild map entry for the stronghold feature, built on BaseGuildBuild. It fetches its title, lock
 * icon and notification tip, and shows the lock icon while the building is not unlocked. When
 * entered and unlocked, it opens the stronghold main panel. Its tip is shown or hidden by
 * "guild_point_tip" events.
 */
using UnityEngine;

namespace Base
{
	public class GuildPointBuildView : BaseGuildBuild
	{
		private GameObject mNotifTip; //提示

		public GuildPointBuildView(LSharpBehavior behavior):base(behavior)
		{
		}

		protected override void ListenerEvent ()
		{
			base.ListenerEvent ();
			// OnDestroy removes this listener using the same event name and handler. The two must
			// stay matched, or the view keeps receiving events.
			EventNotificationCenter.GetInstance().AddListener<bool>("guild_point_tip", SetPointTip);
		}

		protected override void InitModel ()
		{
			mTitleLab = mBehavior.GetLabel("titleLab");
			mLockIcon = mBehavior.GetCtrl("lockIcon");
			mNotifTip = mBehavior.GetCtrl("guild_point_tip");
		}

		public override void RefreshViewData ()
		{
			mTitleLab.text = LanguageManager.GetInstance().GetText("guild_function_10_text");
			mBuildModule = GuildSubModule.GuildPoint;
			mLockIcon.SetActive(!IsUnlockBuild(false));
		}

		private void SetPointTip(bool isShow)
		{
			mNotifTip.SetActive(isShow);
		}

		protected override void OnEnter(GameObject go)
		{
			if (IsUnlockBuild(true))
			{
				GuildPointMainPanelController.Create();
			}
		}

		public void OnDestroy()
		{
			EventNotificationCenter.GetInstance().RemoveListener<bool>("guild_point_tip", SetPointTip);
		}
	}
}
