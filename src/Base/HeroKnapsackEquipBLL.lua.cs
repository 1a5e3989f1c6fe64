/*
 * Answers layout questions about a knapsack grid four slots wide, reading the
 * HeroKnapsackEquipModel that RefreshData rebuilds. RefreshData must run before any query, because
 * the model starts unset.
 */
using System;
namespace Base
{
	public class HeroKnapsackEquipBLL
	{
		private HeroInfoController mInfoController;
		private const Int32 HERO_SUIT_COUNT = 6;
		private HeroKnapsackEquipData mKnapsackData;
		private HeroKnapsackEquipModel mKnapsackModel;
		public HeroKnapsackEquipBLL()
		{
            mKnapsackData = new HeroKnapsackEquipData();
		}
		public  void RefreshData(HeroInfoController infoController)
		{
            mKnapsackData.RefreshData(infoController);mKnapsackModel = mKnapsackData.GetKnapsackModel();
		}
		public  String[] GetCategoryEquipsByRowIndex( Int32 rowIndex, Int32 category)
		{
            // Row 2 starts at index 8. With 10 items in the category, it returns the ids at 8 and
            // 9 followed by two empty strings.
            int startIndex = rowIndex * 4;String[] equips = new String[4];const Int32 equipCountOfOneRow = 4;
            Int32 count = mKnapsackModel.EquipCategorys[category].Count;
            for (Int32 i = 0; i < equipCountOfOneRow; i++){
            
            if (i + startIndex < count){
            equips[i] = mKnapsackModel.EquipCategorys[category][i+startIndex].GetId();}
            
            else {
            equips[i] = String.Empty;}}return equips;
		}
		public  Int32 EquipIndex( Int32 rowIndex, Int32 colIndex)
		{
            int idx = rowIndex * 4 + colIndex;return idx;
		}
		public  Int32 GetEquipCategoryColCount( Int32 category)
		{
            // Six extra slots are added unless that would reach GlobalConfig.EquipmentMaxCount.
            // The count is then rounded up to whole rows of four, with at least 10 rows: 19 slots
            // give 5 rows and so 10, and 51 slots give 13.
            Int32 totalCount = mKnapsackModel.EquipCategorys[category].Count;Int32 fixTotalCount = totalCount + HERO_SUIT_COUNT >=GlobalConfig.EquipmentMaxCount ? totalCount: totalCount + HERO_SUIT_COUNT;
            Int32 curRowCount = fixTotalCount % 4;Int32 countRows = 0;
            if(fixTotalCount % 4 >0){
            countRows = (fixTotalCount-curRowCount+4)/4;}
            
            else {
            countRows = fixTotalCount/4;}
            if (countRows <= 10){
            return 10;}
            return countRows;
		}
		public  HeroInfoController GetInfoController()
		{
            return mKnapsackModel.InfoController;
		}
	}
}
