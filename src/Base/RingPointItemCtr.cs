/*
 * Controls one ring point row. Init reads the current level of a point type from MarriageManager
 * and fills the icon, name, level and a two-property description. It greys the add button when no
 * next-level config exists. Clicking add checks for a next level and a spare point, then asks the
 * server to raise the level. On success one point is spent, the new level is stored, and this row
 * and the parent's remaining count are refreshed; some failure codes show tips.
 */
using System;
using UnityEngine;

namespace Base
{
	public class RingPointItemCtr
	{
		private LSharpBehavior mBehavior;
		private UISprite mIcon;
		private UILabel mRingPointName;
		private UILabel mRingPointLevel;
		private UILabel mRingPointDes;
		private GameObject mAddBtn;
		private GameObject mShowPropSite;
		private MarriageRingPanelCtr mParentCtr;

		public RingPointItemCtr (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mIcon = mBehavior.GetSprite ("RingPointIcon");
			mRingPointName = mBehavior.GetLabel ("RingPointName");
			mRingPointLevel = mBehavior.GetLabel ("RingPointLevel");
			mRingPointDes = mBehavior.GetLabel ("RingPointDes");
			mAddBtn = mBehavior.GetCtrl ("AddPointBtn");
			mShowPropSite = mBehavior.GetCtrl ("ShowPropSite");
			UIEventListener.Get (mIcon.gameObject).onClick = OnShowProp;
			UIEventListener.Get (mAddBtn).onClick = OnAdd;
		}

		private RingPointPropLevelConfig mConfig;

		public void Init(int type, MarriageRingPanelCtr ctr)
		{
			mParentCtr = ctr;
			// The config is looked up by type and by the level currently stored for that type; if
			// none is found, the row is left unfilled and mConfig stays unset.
			var c = MarriageManager.GetInstance ().GetRingPointPropLevelConfig (type, MarriageManager.GetInstance ().GetPonitLevelByType (type));
			if (c == null) {
				BJDebug.LogCR ("RingPointPropLevelConfig is null");
				return;
			}

			mConfig = c;

			mIcon.spriteName = mConfig.id_.ToString();
			mRingPointName.text = LanguageManager.GetInstance ().GetText ("RingPointType_" + mConfig.id_.ToString ());
			mRingPointLevel.text = string.Format( LanguageManager.GetInstance ().GetText ("player_level_label"),mConfig.level_);

			// The description takes the first two keys of battlePorpDic_, so the config needs at
			// least two battle properties, in the dictionary's key order.
			string[] key = new string [mConfig.battlePorpDic_.Count];
			mConfig.battlePorpDic_.Keys.CopyTo (key, 0);
			mRingPointDes.text = string.Format (LanguageManager.GetInstance ().GetText ("RingPointTypeDes"),
				LanguageManager.GetInstance ().GetText ("battle_prop_" + key[0]),
				LanguageManager.GetInstance ().GetText ("battle_prop_" + key[1]));

			RefreshBtn ();
		}

		private void OnAdd(GameObject go)
		{
			// A missing config for level_ + 1 means the point is at its top level; RefreshBtn uses
			// the same test to pick the grey sprite.
			if (MarriageManager.GetInstance ().GetRingPointPropLevelConfig (mConfig.id_, mConfig.level_ + 1) == null) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("RingPropLevelMax"),true);
				return;
			}

			if (!IsCanAdd ()) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("RingPropPointNotEnough"),true);
				return;
			}
			SocketNetCommand cmd = new SocketNetCommand (NetProtocol.ON_ADD_RING_POINT_REQUEST,OnLevelUpSuccess,OnLevelUpFail);
			cmd.AddField ("id", mConfig.id_);
			SocketManager.GetInstance ().Send(cmd);
		}

		private void RefreshBtn()
		{
			if (MarriageManager.GetInstance ().GetRingPointPropLevelConfig (mConfig.id_, mConfig.level_ + 1) == null) {
				mAddBtn.GetComponent<UISprite> ().spriteName = "common_jiahuise";
			} else {
				mAddBtn.GetComponent<UISprite> ().spriteName = "common_jia";
			}
		}

		private void OnLevelUpSuccess(JsonValue json)
		{
			// Local state changes only after the server confirms: one point is spent, the level is
			// raised by one, and Refresh re-reads the config for the new level.
			MarriageManager.GetInstance ().mRemainPoint--;
			MarriageManager.GetInstance ().SetPointLevel(mConfig.id_, mConfig.level_ + 1);
			Refresh ();
			mParentCtr.RefrehRemainPoint ();
		}

		private void OnLevelUpFail(JsonValue json)
		{
			// Code 9604 also clears the married flag and closes the parent panel; 9605 and 9606
			// only show a tip, and any other code shows nothing.
			if (json.Get ("sc").GetInt () == 9604) {
				MarriageManager.GetInstance ().isMarried = false;
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("NotHasCouple"),true);
				mParentCtr.OnClose (null);
			}

			if (json.Get ("sc").GetInt () == 9605) {	
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("MarriageRingPointNotEnough"),true);
			}

			if (json.Get ("sc").GetInt () == 9606) {
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("MarriageRingPropLevelMax"),true);
			}
		}


		private bool IsCanAdd()
		{
			return MarriageManager.GetInstance ().mRemainPoint > 0;
		}


		private void OnShowProp(GameObject go)
		{
		}

		public void Refresh()
		{
			var c = MarriageManager.GetInstance ().GetRingPointPropLevelConfig (mConfig.id_, MarriageManager.GetInstance ().GetPonitLevelByType (mConfig.id_));
			if (c == null) {
				BJDebug.LogCR ("RingPointPropLevelConfig is null");
				return;
			}

			mConfig = c;

			mRingPointLevel.text = string.Format( LanguageManager.GetInstance ().GetText ("player_level_label"),mConfig.level_);

			RefreshBtn ();
		}


	}
}
