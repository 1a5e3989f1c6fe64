/*
 * Rebuilds the knapsack model from HeroManager's equipment dictionary. RefreshData creates a new
 * model, stores the sorted equipment array, then fills one list per HeroEquipmentEnum value by
 * each item's category. Each call replaces the model, so a caller only sees the newest one by
 * calling GetKnapsackModel again.
 */
using System;
using System.Collections.Generic;
namespace Base
{
	public class HeroKnapsackEquipData
	{
		private HeroKnapsackEquipModel mKnapsackModel;
		private Dictionary<String, HeroEquipmentInfo> mHeroEquipData = new Dictionary<String, HeroEquipmentInfo>();
		public HeroKnapsackEquipData()
		{
		}
		public  void RefreshData(HeroInfoController infoController)
		{
            mHeroEquipData = HeroManager.GetInstance().GetHeroEquipmentData();mKnapsackModel = new HeroKnapsackEquipModel();mKnapsackModel.Equips = new HeroEquipmentInfo[mHeroEquipData.Count];RefreshEquipList();RefreshEquipCategorys();mKnapsackModel.InfoController = infoController;
		}
		private void RefreshEquipCategorys()
		{
            // Category lists are recreated before items are added, so a repeated refresh never
            // carries items over. Each item is placed using GetEquipmentCategroyInt as the list
            // index.
            RefreshCategoryContain();foreach (var equip in mKnapsackModel.Equips){
            mKnapsackModel.EquipCategorys[equip.GetEquipmentCategroyInt()].Add(equip);}
		}
		private void RefreshCategoryContain()
		{
            foreach (HeroEquipmentEnum category in Enum.GetValues(typeof(HeroEquipmentEnum))){
            var emptyLst = new List<HeroEquipmentInfo>();
            mKnapsackModel.EquipCategorys[(Int32)category] = emptyLst;}
            // The all slot holds every item, which makes it the all-items category.
            mKnapsackModel.EquipCategorys[(Int32)HeroEquipmentEnum.all] = new List<HeroEquipmentInfo>(mKnapsackModel.Equips);
		}
		private void RefreshEquipList()
		{
            mKnapsackModel.Equips = HeroManager.GetInstance().SortHeroEquipmentData(mHeroEquipData);
		}
		public  HeroKnapsackEquipModel GetKnapsackModel()
		{
            return mKnapsackModel;
		}
	}
}
