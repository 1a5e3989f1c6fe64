/*
 * Builds a new HeroModelInfoModel from HeroManager and PlayerInfo on each RefreshData call and
 * returns it. IsMonsterShap and IsHeroShape set the shape flag on the latest model, so RefreshData
 * must come first.
 */
namespace Base
{
	public class HeroModelInfoData
	{
		private HeroModelInfoModel mInfoModel;
		public HeroModelInfoData()
		{
		}
		public  HeroModelInfoModel RefreshData()
		{
            HeroInfo info = HeroManager.GetInstance().GetHeroInfo();this.mInfoModel = new HeroModelInfoModel();this.mInfoModel.Info = info;mInfoModel.HeroName = PlayerInfo.GetInstance().GetName();mInfoModel.HeroStarTitle = HeroManager.GetInstance().GetCurAdvanceStarDesc();mInfoModel.EquipList = HeroManager.GetInstance().GetSuitEquipIds();return this.mInfoModel;
		}
		public  void IsMonsterShap()
		{
            this.mInfoModel.IsHeroShape = false;
		}
		public  void IsHeroShape()
		{
            this.mInfoModel.IsHeroShape = true;
		}
	}
}
