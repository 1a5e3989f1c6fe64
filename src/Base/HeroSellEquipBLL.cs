/*
 * Business layer over the bulk-sell data for one star grade. Refresh rebuilds the list of owned
 * equipment ids of that star, and the getters read the resulting model. Refresh must run before
 * any getter, since the model is only assigned there.
 */
using System;

namespace Base
{
    public class HeroSellEquipBLL
    {
        private HeroSellEquipData mSellData;
        private HeroSellEquipModel mSellModel;

        public HeroSellEquipBLL()
        {
            mSellData = new HeroSellEquipData();
        }

        public void Refresh( int starIndex )
        {
            mSellData.RefreshData( starIndex );
            mSellModel = mSellData.GetSellModel();
        }

        public JsonValue GetSellEquips()
        {
            return mSellModel.StarEquips;
        }

        public string GetDesc()
        {
            var starText = LanguageManager.GetInstance().GetNums( mSellModel.StarIndex.ToString() );
            var endText = LanguageManager.GetInstance().GetText( LanguageHeroInfoKey.all_Star_Equipment_label.ToString() );
            return starText + endText;
        }

        public bool IsNoneEquips()
        {
            return mSellModel.StarEquips.GetLength( ) <= 0;
        }

        /// <summary>
        /// Wraps a single id in an array, the same shape GetSellEquips returns for a whole star
        /// grade.
        /// </summary>
        public static JsonValue ConvertEquipToJson( HeroEquipmentInfo info )
        {
            JsonValue jarray = JsonValue.Array( );
            jarray.Add( info.GetId( ) );
            return jarray;
        }
    }
}
