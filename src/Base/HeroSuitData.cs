/*
 * Holds the state of one equipment slot. RefreshCanDressEquipList collects matching equipment from
 * HeroManager, sets the state to canPutOn or none, and picks the candidate with the highest combat
 * value as the best. GetOffEquip clears the current equipment and recomputes the candidates. The
 * model instance is shared with HeroSuitBLL through GetSuitModel.
 */
using UnityEngine;

namespace Base{ 
	public class HeroSuitData {
		private HeroSuitModel mSuitModel;

		public HeroSuitData()
		{
			mSuitModel = new HeroSuitModel ();
		}

		public void RefreshData(int category){
			mSuitModel.Category = category;
			RefreshCurDressedEquip ();
		}

		public void RefreshCurDressedEquip(){
		}

		public void RefreshCanDressEquipList(){
			// When the slot is dressed, the list, state and best id are left untouched.
			if (mSuitModel.CurDressState == DressState.dressed) {
				return;
			}
			mSuitModel.CanDressEquipList.Clear ();
			foreach (var item in HeroManager.GetInstance().GetHeroEquipmentData().Values) {
				// A candidate must match this slot's category number and pass
				// HeroManager.IsCanPutOn.
				if (item.GetEquipmentCategroyInt () == mSuitModel.Category && HeroManager.GetInstance ().IsCanPutOn (item)) {
					mSuitModel.CanDressEquipList.Add(item);
				}
			}
			RefreshDressState ();
		}

		/// <summary>
		/// With one or more candidates the state becomes canPutOn and the best is chosen; with none
		/// the state becomes none, but BestEquip keeps its old value.
		/// </summary>
		private void RefreshDressState(){
			if (mSuitModel.CanDressEquipList.Count > 0) {
				mSuitModel.CurDressState = DressState.canPutOn;
				RefreshBestEquip ();
			} else {
				mSuitModel.CurDressState = DressState.none;
			}
		}

		/// <summary>
		/// A candidate wins only when its value is strictly greater than the running best, which
		/// starts at 0. Values 120, 300, 300 pick the first 300 item; if every value is 0 or less,
		/// BestEquip is left unchanged.
		/// </summary>
		private void RefreshBestEquip(){
			int bestValue = 0;
			foreach (var item in mSuitModel.CanDressEquipList) {
				if (item.GetEquipmentComBatValue () > bestValue) {
					bestValue = item.GetEquipmentComBatValue();
					mSuitModel.BestEquip = item.GetId();
				}
			}
		}

		/// <summary>
		/// The state is reset to none before RefreshCanDressEquipList, so its dressed guard does
		/// not cut the recompute short.
		/// </summary>
		public void GetOffEquip(){
			mSuitModel.CurDressState = DressState.none;
			mSuitModel.CurDressEquip = null;
			RefreshCanDressEquipList ();
		}

		public void PutOnEquip(){
			RefreshCurDressedEquip ();
		}

		public HeroSuitModel GetSuitModel(){
			return mSuitModel;
		}
	}

	/// <summary>
	/// Slot state shared by HeroSuitData and HeroSuitBLL; the candidate list starts empty and
	/// BestEquip starts as an empty string.
	/// </summary>
	public class HeroSuitModel{
		private HeroEquipmentInfo mCurDressedEquip;
		private DressState mCurDressState;
		private bool mIsCanPutOn;
		private int mCategory;
		private string mBestEquip = string.Empty;
		private System.Collections.Generic.List<HeroEquipmentInfo> mCanDressEquipList = new System.Collections.Generic.List<HeroEquipmentInfo>();

		public HeroSuitModel(){
		}


		public System.Collections.Generic.List<HeroEquipmentInfo> CanDressEquipList
        {
            get { return mCanDressEquipList; }
            set { mCanDressEquipList = value; }
        }
		public string BestEquip
        {
            get { return mBestEquip; }
            set { mBestEquip = value; }
        }
		
		public int Category
        {
            get { return mCategory; }
            set { mCategory = value; }
        }

		public DressState CurDressState
        {
            get { return mCurDressState; }
            set { mCurDressState = value; }
        }
		
		public HeroEquipmentInfo CurDressEquip
        {
            get { return mCurDressedEquip; }
            set { mCurDressedEquip = value; }
        }
	}
}
