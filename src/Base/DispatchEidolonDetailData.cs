/*
 * Keeps only an eidolon id. Each getter looks the eidolon and its guard-building unit up again
 * from the managers, so the results reflect current manager state.
 */
using UnityEngine;

namespace Base
{
    public class DispatchEidolonDetailData
    {
        private int mEidolonId;

        public DispatchEidolonDetailData()
        {
        }
        
        public void RefreshData(int eidolonId)
        {
            mEidolonId = eidolonId;
        }

        public EidolonInfo GetEidolonInfo()
        {
            EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);
            return eidolonInfo;
        }

        public UnitInfo GetEidolonDispatchUnit()
        {
            string curUnitId = GetEidolonInfo().GetGuardBuildingId();
            return UnitManager.GetInstance().GetUnitInfo(curUnitId);
        }
    }
}
