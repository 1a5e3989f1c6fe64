/*
 * Holds the hero's dressed and bag equipment maps as fetched from HeroManager at construction and
 * hands them out as sorted arrays. The bag count is recorded at the same moment, so IsChangeList
 * can tell whether the bag has grown or shrunk since then.
 */
using System.Collections.Generic;

namespace Base
{
    public class EquipTrainListController
    {
        private Dictionary<string, HeroEquipmentInfo> mDressedMap = new Dictionary<string,HeroEquipmentInfo>();

        private Dictionary<string, HeroEquipmentInfo> mBagMap = new Dictionary<string, HeroEquipmentInfo>();

        private int mBagCount = 0;

        public EquipTrainListController()
        {
            this.mDressedMap = HeroManager.GetInstance().GetSuitMap();
            this.mBagMap = HeroManager.GetInstance().GetHeroEquipmentData();
            this.mBagCount = mBagMap.Count;
        }

        public bool IsChangeList()
        {
            int curCount = HeroManager.GetInstance().GetHeroEquipmentData().Count;
            // Only counts are compared, so swapping one item for another leaves the count equal
            // and reports no change.
            return mBagCount == curCount ? false : true;
        }

        public HeroEquipmentInfo[] GetSuitEquips()
        {
           return HeroManager.GetInstance().SortHeroEquipmentData(mDressedMap);
        }

        public HeroEquipmentInfo[] GetBagEquips()
        {
            return HeroManager.GetInstance().SortHeroEquipmentData(mBagMap);
        }

        public int GetSuitById(string equipId)
        {
            return  HeroManager.GetInstance().GetHeroInfoById(equipId).GetSuitId();
        }

    }
}
