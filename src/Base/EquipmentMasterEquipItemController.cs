/*
 * Shows one equipped slot of a role in the master view: an icon, stars, a level label and a
 * progress bar toward the role's next master tier. Create clones the row under a parent, and Init
 * builds the icon. After that, refreshMaster redraws the row for a chosen MasterType: it
 * recomputes the targets, styles the bar and the star label, and binds the row click to open an
 * EquipmentDetailTip in a matching state. RefreshEquipInfo only swaps the stored info, so
 * refreshMaster must be called to show it.
 */
using UnityEngine;

namespace Base
{
	public class EquipmentMasterEquipItemController
	{
		LSharpBehavior mBehavior;
		
		HeroEquipmentInfo mEquipInfo;
		int mRoldId;
		
		GameObject mItem;
		UILabel mKnapsackStarLab;
		UILabel mLevelLab;
		UILabel mRateLab;
		UISlider mSlider;
		UISprite mSliderSpr;
		
		/// <summary>
		/// mStarStep, mStep and mEnchant are the targets for the pithy, intensive and enchant bars;
		/// RefreshMaxLimit fills them.
		/// </summary>
		int mStarStep;
		int mStep;
		int mEnchant;
		
		/// <summary>
		/// Assigned only when Init receives non-null info.
		/// </summary>
		KnapsackItemController mKnaCtr;
		
		public EquipmentMasterEquipItemController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
		}
		
		public static EquipmentMasterEquipItemController Create(GameObject parent,GameObject item, HeroEquipmentInfo equipInfo, int roldId)
		{
			// NGUITools.AddChild instantiates the item template as a child of parent.
			GameObject masterMaster_MasterItem_Obj  = NGUITools.AddChild(parent, item);

			EquipmentMasterEquipItemController controller = BaseBehavior.GetControllerObj<EquipmentMasterEquipItemController>(masterMaster_MasterItem_Obj);
			controller.Init(equipInfo, roldId);
			return controller;
		}
		
		private void InitModel()
		{
			mItem = mBehavior.GetCtrl("knapsack_item");
			mKnapsackStarLab = mBehavior.GetLabel("knapsack_equip_star_lab");
			mLevelLab = mBehavior.GetLabel("level_lab");
			mRateLab = mBehavior.GetLabel("level_rate_lab");
			mSlider = mBehavior.GetSlider("level_rate_bar");
			mSliderSpr = mBehavior.GetSprite("Foreground");
		} 
		
		private void Init(HeroEquipmentInfo equipInfo, int roldId)
		{
			mEquipInfo = equipInfo;
			mRoldId = roldId;
			
			// A null info leaves the row blank, with no icon built and mKnaCtr unset.
			if (equipInfo == null)
			{
				return;
			}
			
			KnapsackItem item = KnapsackItem.Create(equipInfo.GetEquipmentId(), 1, 0);
		
			// Builds the icon from the mItem template, then truncates its position to whole
			// numbers.
			GameObject box = KnapsackItemController.Create(mItem, mBehavior.gameObject, item, false, false);
			box.transform.localPosition = new Vector3((int)(mItem.transform.localPosition.x), (int)mItem.transform.localPosition.y, 0);
			// Replaces the star label found in InitModel with the one inside the new icon; the
			// Refresh methods then move this label.
			mKnapsackStarLab = box.transform.Find ("knapsack_equip_star_lab").gameObject.GetComponent<UILabel> ();
			mKnaCtr = BaseBehavior.GetControllerObj<KnapsackItemController>(box);
			mKnaCtr.RefreshEquipmentStar (equipInfo.GetStar (), "xx|");
			
			UILabel nameLab  = box.transform.Find ("knapsack_item_name_lab").gameObject.GetComponent<UILabel> ();
			nameLab.color = equipInfo.RefreshEquipNameClor();
			RefreshMaxLimit();
		}
		
		public void refreshMaster(MasterType type)
		{
			if (mEquipInfo == null)
			{
				// An empty slot gets no click, which also clears any handler set by an earlier
				// refresh.
				UIEventListener.Get(mBehavior.gameObject).onClick = null;
				return;
			}
			
			KnapsackItem item = KnapsackItem.Create(mEquipInfo.GetEquipmentId(), 1, 0);
			
			mKnaCtr.Refresh(item, false, false);
			KnapsackIconView knapsackIcon = mBehavior.gameObject.GetComponentInChildren<KnapsackIconView>();
			
			knapsackIcon.Refresh(mEquipInfo.GetEquipmentId(),false);
			
			mKnaCtr.RefreshEquipmentStar(mEquipInfo.GetStar (), "xx|");
			
			RefreshMaxLimit();

			// Any type other than Instensive and pithy takes the enchant path.
			if (type == MasterType.Instensive)
			{
				RefreshIntensive();		
				UIEventListener.Get(mBehavior.gameObject).onClick = OnIntensive;
			}
			else if (type == MasterType.pithy)
			{
				RefreshPithy();
				UIEventListener.Get(mBehavior.gameObject).onClick = OnPithy;
			}
			else
			{
				RefreshEnchant();
				UIEventListener.Get(mBehavior.gameObject).onClick = OnEnchant;
			}
		}

		private void RefreshMaxLimit()
		{
			// Each target uses the next tier's config when it exists and the current tier's config
			// otherwise. With advance level 3 and a config for level 4, mStep is level 4's step;
			// at the last tier the current tier's step is used.
			int advanceLevel = HeroManager.GetInstance().GetHeroAdvanceLevel(mRoldId);
			if (HeroManager.GetInstance().GetHeroEquipmentAdvance(advanceLevel + 1) != null)
			{
				mStep = HeroManager.GetInstance().GetHeroEquipmentAdvance(advanceLevel + 1).GetStep();
			}
			else
			{
				mStep = HeroManager.GetInstance().GetHeroEquipmentAdvance(advanceLevel).GetStep();
			}
			
			int eanchLevel = HeroManager.GetInstance().GetHeroEnchantLevel(mRoldId);
			BJDebug.LogCG("-------------------------" + eanchLevel);
			if (HeroManager.GetInstance().GetHeroEquipmentEnchant(eanchLevel + 1) != null)
			{
				mEnchant = HeroManager.GetInstance().GetHeroEquipmentEnchant(eanchLevel + 1).GetEnchantLevel();
			}
			else
			{
				mEnchant = HeroManager.GetInstance().GetHeroEquipmentEnchant(eanchLevel).GetEnchantLevel();
			}
			
			advanceLevel = HeroManager.GetInstance().GetHeroPithyLevel(mRoldId);
			if (HeroManager.GetInstance().GetHeroEquipmentPithy(advanceLevel + 1) != null)
			{
				mStarStep = HeroManager.GetInstance().GetHeroEquipmentPithy(advanceLevel + 1).GetStar();
			}
			else
			{
				mStarStep = HeroManager.GetInstance().GetHeroEquipmentPithy(advanceLevel).GetStar();
			}	
		}
		
		public void RefreshEquipInfo(HeroEquipmentInfo info)
		{
			mEquipInfo = info;
		}
		
		private void RefreshIntensive()
		{
			mSliderSpr.spriteName = "jingdu_hunshi";
			mKnapsackStarLab.pivot = UIWidget.Pivot.Right;
			mKnapsackStarLab.gameObject.transform.localPosition = new Vector3(67f,-44,0f);
			mLevelLab.text = "+" + mEquipInfo.GetStep();
			BJDebug.LogCG("--------------------------" + mStep);
			// The current step is capped at the target, so a step of 7 against a target of 5 shows
			// "5/5" with the bar full, and a step of 2 shows "2/5" at 0.4.
			int step = (mEquipInfo.GetStep() < mStep) ? mEquipInfo.GetStep() : mStep;
			mRateLab.text = step+"/"+mStep;
			mSlider.value = step*1.0f/mStep;
		}
		
		private void RefreshPithy()
		{
			mSliderSpr.spriteName = "jingdu_jinglian";
			mKnapsackStarLab.pivot = UIWidget.Pivot.Left;
			mKnapsackStarLab.gameObject.transform.localPosition = new Vector3(220,61,0);
			mLevelLab.text = string.Empty;
			// Stars are capped at mStarStep the same way before filling the text and the bar.
			int star = (mEquipInfo.GetStar() < mStarStep) ? mEquipInfo.GetStar() : mStarStep;
			mRateLab.text = star+"/"+mStarStep;
			mSlider.value = star*1.0f/mStarStep;
		}
		
		private void RefreshEnchant()
		{
			mSliderSpr.spriteName = "jingdu_fumo";
			mKnapsackStarLab.pivot = UIWidget.Pivot.Right;
			mKnapsackStarLab.gameObject.transform.localPosition = new Vector3(67,-44,0);
			mLevelLab.text = "Lv."+mEquipInfo.GetEnchantLv();
			// The enchant level is capped at mEnchant the same way.
			int enchant = (mEquipInfo.GetEnchantLv() < mEnchant) ? mEquipInfo.GetEnchantLv() : mEnchant;
			mRateLab.text = enchant+"/"+mEnchant;
			mSlider.value = enchant*1.0f/mEnchant;
		}
		
		/// <summary>
		/// The three click handlers open the detail tip for this role and item and differ only in
		/// the mState value (2, 3 or 4) set before RefreshState.
		/// </summary>
		private void OnIntensive(GameObject go)
		{
			EquipmentDetailTip tip = EquipmentDetailTip.Create(mRoldId);
			tip.Init(mEquipInfo.GetId());
			tip.RefreshDressBtns();
			tip.mState = 2;
			tip.RefreshState();
		}
		
		private void OnPithy(GameObject go)
		{
			EquipmentDetailTip tip = EquipmentDetailTip.Create(mRoldId);
			tip.Init(mEquipInfo.GetId());
			tip.RefreshDressBtns();
			tip.mState = 3;
			tip.RefreshState();
		}
		
		private void OnEnchant(GameObject go)
		{
			EquipmentDetailTip tip = EquipmentDetailTip.Create(mRoldId);
			tip.Init(mEquipInfo.GetId());
			tip.RefreshDressBtns();
			tip.mState = 4;
			tip.RefreshState();
		}
	}
}
