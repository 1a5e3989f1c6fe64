namespace Base
{
    /// <summary>
    /// Builds the sell model by filtering the hero's equipment on star grade.
    /// </summary>
    public class HeroSellEquipData
    {
        private HeroSellEquipModel mSellModel;
        public HeroSellEquipData()
        {
            mSellModel   = new HeroSellEquipModel();
        }

        public void RefreshData( int starIndex )
        {
            mSellModel.StarIndex = starIndex;
            RefreshStarEquips();
        }

        /// <summary>
        /// Appends to the existing array, so ids accumulate if RefreshData runs more than once on
        /// the same instance.
        /// </summary>
        private void RefreshStarEquips()
        {
            HeroManager heroManager = HeroManager.GetInstance();
            foreach ( var equip in heroManager.GetHeroEquipmentData().Values )
            {
                if ( equip.GetStar() == mSellModel.StarIndex )
                {
                    mSellModel.StarEquips.Add( equip.GetId() );
                }
            }
        }

        public HeroSellEquipModel GetSellModel()
        {
            return mSellModel;
        }
    }
}
