/*
 * Per-category equipment slot logic over HeroSuitData. Refresh(category) stores the category and
 * caches the model, and the getters then read the dress state, the best candidate id and the
 * current equipment from it. Refresh must come before any getter that reads the model.
 */
using UnityEngine;

namespace Base{ 
	public class HeroSuitBLL {
		private HeroSuitData mSuitData;
		private HeroSuitModel mSuitModel;
		
		public HeroSuitBLL(){
			mSuitData = new HeroSuitData ();
		}
		
		public void Refresh(int category){
			mSuitData.RefreshData (category);
			mSuitModel = mSuitData.GetSuitModel ();
		}
		
		/// <summary>
		/// The background sprite name is the HeroEquipmentEnum member name for the category number;
		/// a number with no member gives null.
		/// </summary>
		public string GetBgIcon(){
			return System.Enum.GetName (typeof(HeroEquipmentEnum), mSuitModel.Category);
		}

		public HeroEquipmentInfo GetCurDressedEquip(){
			return mSuitModel.CurDressEquip;
		}
		
		public bool IsHaveCanDressEquip(){
			return mSuitModel.CurDressState == DressState.canPutOn;
		}
		
		public void RefreshCanDressEquipList(){
			mSuitData.RefreshCanDressEquipList ();
		}
		
		public DressState GetDressState(){
			return mSuitModel.CurDressState;
		}
		
		public string GetBestEquipId(){
			return mSuitModel.BestEquip;
		}
		
		public void GetOffEquip(){
			mSuitData.GetOffEquip ();
		}
		
		public void PutOnEquip(){
			mSuitData.PutOnEquip ();
		}
		
		/// <summary>
		/// Same work as RefreshCanDressEquipList: the candidates are recomputed after a sale.
		/// </summary>
		public void SellEquipRefreshState(){
			mSuitData.RefreshCanDressEquipList ();
		}
		
		public bool IsDressed(){
			return mSuitModel.CurDressState == DressState.dressed;
		}
	}
}
