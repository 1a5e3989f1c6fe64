/*
 * Fills the hero promotion panel: a star label built from the configured maximum star count, then
 * one growth-prop row for each entry of the promote BLL's current star advance list, laid out by
 * the parent's UIGrid. The constructor reads the widgets and calls Init straight away, so the
 * panel is filled by the time Create returns the controller.
 */
using System;
namespace Base
{
	public class HeroCanDoPromoteController
	{
		private LSharpBehavior mBehavior;
		private HeroPromoteBLL mPromoteBLL;
		public UnityEngine.GameObject propParent;
		public UnityEngine.GameObject propItem;
		private UILabel starLabel;
		public HeroCanDoPromoteController(LSharpBehavior behavior)
		{
            mBehavior = behavior;
            
            this.InitModel();
		}
        private void InitModel()
		{
            starLabel = mBehavior.GetLabel("HeroInfo_Promoting_progress_star_lab");
            propParent = mBehavior.GetCtrl("HeroInfo_Promoting_progress_props");
            propItem = mBehavior.GetCtrl("HeroInfo_Promoting_progress_propItem");
            Init();
		}
		private void Init()
		{
            // The advance-star config key is the hero's star minus one, so a hero at star 4 reads
            // the config keyed (charid, 3).
            mPromoteBLL = HeroDataManager.GetInstance().GetHeroPromoteBLL();starLabel.text = BJUtility.CreateQualityStar(GlobalConfig.GetInstance().GetHeroMaxStar(), false);Int32 charid = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();Int32 advstarconfigid = HeroManager.GetInstance().GetHeroInfo().GetStar()-1;Int32 heroLevel = HeroManager.GetInstance().GetHeroInfo().GetLevel();for (Int32 i = 0; i < mPromoteBLL.GetCurStarAdvList().Length; i++){
            // Each row is a child created under propParent from the propItem template. Rows are
            // named by loop index, except the first, which is renamed "last".
            HeroAdvanceStarConfig config = HeroManager.GetInstance().GetAdvanceStarConfigByKey(charid, advstarconfigid);HeroPromotingGrowthProp growProp = HeroPromotingGrowthProp.Create(propParent, propItem);growProp.GetGameObject().name = i.ToString();growProp.RefreshData(config);if (i == 0){
            growProp.GetGameObject().name = "last";}}
            
            propParent.GetComponent<UIGrid>().Reposition();
		}
		public static HeroCanDoPromoteController Create(UnityEngine.GameObject CanDoPromoate)
		{
            CanDoPromoate.SetActive(true);HeroCanDoPromoteController ctrl = BaseBehavior.GetControllerObj<HeroCanDoPromoteController>(CanDoPromoate);return ctrl;
		}
	}
}
