/*
 * Collects the ids of every equipment in HeroManager's data whose star equals a given grade, into
 * one reused model object.
 */
namespace Base
{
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
        /// Starts a new array and fills it with the ids of the current star grade.
        /// </summary>
        private void RefreshStarEquips()
        {
            mSellModel.StarEquips = JsonValue.Array();
            HeroManager heroManager = HeroManager.GetInstance();
            foreach ( var equip in heroManager.GetHeroEquipmentData().Values )
            {
                // Exact match only: a grade of 3 leaves out 4-star items.
                if ( equip.GetStar() == mSellModel.StarIndex )
                {
                    mSellModel.StarEquips.Add( equip.GetId() );
                }
            }
        }

        /// <summary>
        /// The same instance is returned every time, so anyone holding it sees later refreshes.
        /// </summary>
        public HeroSellEquipModel GetSellModel()
        {
            return mSellModel;
        }
    }
}
