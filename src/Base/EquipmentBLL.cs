/*
 * A thin wrapper that forwards each call to its own EquipmentData instance, so loading and reading
 * properties here always act on that one model.
 */
namespace Base
{
    using UnityEngine;
    using System.Collections.Generic;

	public class EquipmentBLL
	{
        private EquipmentData mDAL;
        public EquipmentBLL()
		{
            mDAL = new EquipmentData();
		}

        public void RefreshData(string equipId)
        {
            mDAL.RefreshData(equipId);
        }

        public void RefreshData(HeroEquipmentInfo info)
        {
            mDAL.RefreshData(info);
        }


        public void RefreshMedalDate(MedalInfo info)
        {
            mDAL.RefreshMedalDate(info);
        }

        public HeroEquipmentInfo GetEquipInfo()
        {
            return mDAL.GetEquipInfo();
        }

        public Dictionary<string, string> GetBasicProp()
        {
           return mDAL.GetEquipBasicProp();
        }

        /// <summary>
        /// equipType selects the config table: ids in EquipmentData's medal range read medal levels
        /// and all others read equipment steps, with the step left at 0.
        /// </summary>
        public Dictionary<string, string> GetBasicProp(int equipType)
        {
            return mDAL.GetEquipBasicProp(equipType);
        }

        public List<KeyValuePair<string, string>> GetAdditiveProp()
        {
            return mDAL.GetEquipAdditiveProp();
        }

        public Dictionary<string, string> GetIntensifyMasterProp(int lv)
        {
            return mDAL.GetIntensifyMasterProp(lv);
        }

        public Dictionary<string, string> GetPithyMasterProp(int lv)
        {
            return mDAL.GetPithyMasterProp(lv);
        }


	}
}
