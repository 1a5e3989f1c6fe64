/*
 * Exposes display values for the hero header from a HeroModelInfoModel built by HeroModelInfoData.
 * RefreshData must be called before any getter, because both fields start null. Each call replaces
 * the data object and its model, which resets the shape flag to hero.
 */
using System;
using System.Collections.Generic;
namespace Base
{
	public class HeroModelInfoBLL
	{
		private HeroModelInfoModel mInfoModel;
		private HeroModelInfoData mInfoData;
		public HeroModelInfoBLL()
		{
		}
		public  void RefreshData()
		{
            this.mInfoData = new HeroModelInfoData();this.mInfoModel = this.mInfoData.RefreshData();
		}
		public  String GetHeroName()
		{
            return mInfoModel.HeroName;
		}
		public  String GetHeroLvText()
		{
            return mInfoModel.Info.GetLevel().ToString();
		}
		public  String GetBattleCombatText()
		{
            return mInfoModel.Info.GetBattleCombat().ToString();
		}
		public  String GetStarTitle()
		{
            return LanguageManager.GetInstance().GetText(mInfoModel.HeroStarTitle);
		}
		public  string GetNatureSpriteName()
		{
            // Returns the NatureType member name for the suit's nature, which is used directly as
            // a sprite name.
            return Enum.GetName(typeof(NatureType), mInfoModel.Info.GetNatureBySuit());
		}
		public  bool IsCanNotChangeShape()
		{
            if (mInfoModel.Info.GetSuitId() == 0){
            return true;}
            return false;
		}
		public  bool IsHeroShape()
		{
            return mInfoModel.IsHeroShape;
		}
		public  int GetHeroCharactorId()
		{
            return mInfoModel.Info.GetCharactorId();
		}
		public  List<int> GetEquipList()
		{
            return mInfoModel.EquipList;
		}
		public  void ToggleToHeroShape()
		{
            // The data object writes into the same model instance this class reads, so the flag
            // change shows up in IsHeroShape at once.
            this.mInfoData.IsHeroShape();
		}
		public  void ToggleToMonsterShape()
		{
            this.mInfoData.IsMonsterShap();
		}
		public  int GetSuitMonstId()
		{
            return mInfoModel.Info.GetSuitModelId();
		}
	}
}
