/*
 * Passes requests from the detail panel to a DispatchEidolonDetailData and turns its raw eidolon
 * and unit records into display values. These are a localized item name, a building label and the
 * unit itself.
 */
namespace Base
{
    using UnityEngine;

    public class DispatchEidolonDetailBLL
    {
        private DispatchEidolonDetailData mData;
        
        public DispatchEidolonDetailBLL()
        {
            mData = new DispatchEidolonDetailData();
        }

        public void RefreshData(int eidolonId)
        {
            mData.RefreshData(eidolonId);
        }

        public string GetEidolonName()
        {
            return KnapsackManager.GetInstance().GetItemName(mData.GetEidolonInfo().GetEidolonID());
        }
        public int GetEidolonId()
        {
            return mData.GetEidolonInfo().GetEidolonID();
        }

        /// <summary>
        /// Builds the localization key from the unit type, so type "86104" looks up
        /// "building_86104_name", then appends the unit's extra name. An eidolon with no dispatch
        /// unit gets an empty string.
        /// </summary>
        public string GetEidolonAddress()
        {
            if (mData.GetEidolonDispatchUnit() != null)
            {
                string buildingType = LanguageManager.GetInstance().GetText("building_" + mData.GetEidolonDispatchUnit().GetUnitType() + "_name");
                return buildingType + mData.GetEidolonDispatchUnit().GetExtraName();
            }
            return string.Empty;
        }

        /// <summary>
        /// Dereferences the dispatch unit directly, so it requires the eidolon to be assigned to a
        /// unit.
        /// </summary>
        public string GetDispatchUnitType()
        {
            return mData.GetEidolonDispatchUnit().GetUnitType();
        }

        public UnitInfo GetUnitInfo()
        {
            return mData.GetEidolonDispatchUnit();
        }
    }
}
