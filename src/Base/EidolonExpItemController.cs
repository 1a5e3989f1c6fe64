/*
 * Drives one eidolon entry in the experience-potion list. Create clones a template under a parent
 * and fills it. Refresh draws the name, experience bar and level flag through a role item
 * controller that is bound once. That controller's click and press events are passed on to
 * actClick and actPress together with this entry. An eidolon at full experience is drawn darkened
 * with a full bar, and SetAddNum and SetAddNumObjState show the pending gain.
 */
using UnityEngine;
using System;

namespace Base
{
	public class EidolonExpItemController
	{
		private LSharpBehavior mBehavior;

		private UILabel mName;
		private GameObject mDarkFlag;
		private GameObject mBg1;
		private GameObject mBg2;
		private UILabel mExpFullLabel;
		private UILabel mAddNumLabel;
		private UILabel mLvNameLabel;
		private GameObject mShadowlandPreItem;

		private EmbattleBaseRoleItemController mRoleItemController;
		private EidolonInfo mEidolonInfo;

		/// <summary>
		/// Scale applied to the role item's icon on every Refresh.
		/// </summary>
		private Vector3 mIconViewScale = new Vector3(1.25f, 1.25f, 1);

		public Action<EidolonExpItemController> actClick;
		public Action<EidolonExpItemController, bool> actPress;

		public EidolonExpItemController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mName = mBehavior.GetLabel("eidolonexp_name_label");
			mDarkFlag = mBehavior.GetCtrl("eidolonexp_darkbg_sprite");
			mExpFullLabel = mBehavior.GetLabel("eidolonexp_expfull_label");
			mAddNumLabel = mBehavior.GetLabel("eidolonexp_addNum_label");
			mLvNameLabel = mBehavior.GetLabel("eidolonexp_lvflag_label");
			mShadowlandPreItem = mBehavior.GetCtrl("eidolonUseExp_unititem_go");
			mBg1 = mBehavior.GetCtrl("bg1");
			mBg2 = mBehavior.GetCtrl("bg2");
		}

		public static EidolonExpItemController Create(GameObject parent, GameObject preItem, EidolonInfo eidolonInfo)
		{
			GameObject go = NGUITools.AddChild(parent, preItem);
			go.SetActive(true);
			EidolonExpItemController controller = BaseBehavior.GetControllerObj<EidolonExpItemController>(go);
			controller.Init(eidolonInfo);
			return controller;
		}

		private void Init(EidolonInfo eidolonInfo)
		{
			Refresh(eidolonInfo);
		}

		public void Refresh(EidolonInfo eidolonInfo = null, bool isShow = false)
		{
			// A null argument redraws the stored eidolon, so calling Refresh() after Create
			// updates the same entry. A non-null argument replaces the stored one.
			if (eidolonInfo != null)
			{
				mEidolonInfo = eidolonInfo;
			}
			else
			{
				eidolonInfo = mEidolonInfo;
			}
			EidolonConfig eidolonConfig = EidolonManager.GetInstance().GetEidolonConfig(eidolonInfo.GetEidolonID());

			mName.text = GuildCommonFunc.GetLanguageString(eidolonConfig.GetEidolonTitle());

			// The role item controller is bound only on the first Refresh; later calls reuse the
			// same controller.
			if (mRoleItemController == null)
			{
				mRoleItemController = BaseBehavior.GetControllerObj<EmbattleBaseRoleItemController>(mShadowlandPreItem);
				mRoleItemController.actOnClick = OnClick;
				mRoleItemController.actOnPress = OnPress;
			}
			bool isMaxLvExp = GuildCommonFunc.IsEidolonMaxLvAndExp(mEidolonInfo);
			float slider = EidolonManager.GetInstance().GetCurrentEidolonExpPercent(eidolonInfo.GetEidolonID());
			mRoleItemController.Refresh(eidolonInfo.GetEidolonID(), slider, true);
			mRoleItemController.slider.value = slider;
			if (isShow)
			{
				mRoleItemController.Play();
			}
			mRoleItemController.iconView.transform.localScale = mIconViewScale;
			// OnMaxLv runs after the slider is set, so a maxed eidolon's bar is overwritten to 1
			// and its level is replaced by the hero's level.
			OnMaxLv(isMaxLvExp);
			mRoleItemController.ShowCantOperatorState(false);
			// The object name carries the eidolon id; for example, id 70001 gives
			// EidolonExpItem70001.
			mBehavior.gameObject.name = "EidolonExpItem" + mEidolonInfo.GetEidolonID();
			mLvNameLabel.text = string.Format(LanguageManager.GetInstance().GetText("player_level_in_head_text"));
		}

		public EidolonInfo eidolonInfo
		{
			get
			{
				return mEidolonInfo;
			}
		}
			
		public void OnMaxLv(bool isMaxLv)
		{
			mDarkFlag.SetActive(isMaxLv);
			mExpFullLabel.gameObject.SetActive(isMaxLv);
			mBg2.SetActive(isMaxLv);
			mBg1.SetActive(!isMaxLv);
			// This branch uses mRoleItemController, so when isMaxLv is true it relies on an
			// earlier Refresh having created that controller.
			if (isMaxLv)
			{
				mExpFullLabel.text = GuildCommonFunc.GetLanguageString(WarehouseString.GetInstance().warehouse_title_expfull);
				mRoleItemController.slider.value = 1;
				mRoleItemController.SetLv(HeroManager.GetInstance().GetLevel());
			}
		}

		public void SetAddNum(int val)
		{
			// For 25 the label reads "+25".
			mAddNumLabel.text = "+" + val.ToString();
		}

		public void SetAddNumObjState(bool state)
		{
			mAddNumLabel.gameObject.SetActive(state);
		}

		private void OnClick(EmbattleBaseRoleItemController itemController)
		{
			if (actClick != null)
			{
				actClick(this);
			}
		}

		private void OnPress(EmbattleBaseRoleItemController itemController, bool state)
		{
			if (actPress != null)
			{
				actPress(this, state);
			}
		}
	}
}
