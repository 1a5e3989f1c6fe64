/*
 * Plain holder shared by HeroKnapsackEquipData and HeroKnapsackEquipBLL for the sorted equipment
 * array, the per-category lists and the owning HeroInfoController.
 */
using System;
using System.Collections.Generic;
namespace Base
{
	public class HeroKnapsackEquipModel
	{
		private HeroInfoController mInfoController;
		private HeroEquipmentInfo[] mEquips = new HeroEquipmentInfo[0];
		/// <summary>
		/// One list slot per HeroEquipmentEnum value, indexed by the value cast to Int32. Slots
		/// stay null until the data class fills them.
		/// </summary>
		private List<HeroEquipmentInfo>[] mEquipCategorys = new List<HeroEquipmentInfo>[Enum.GetValues(typeof(HeroEquipmentEnum)).Length];
		public HeroKnapsackEquipModel()
		{
		}
        public HeroInfoController InfoController
        {
            get { return mInfoController; }
            set { mInfoController = value; }
        }
        public HeroEquipmentInfo[] Equips
        {
            get { return mEquips; }
            set { mEquips = value; }
        }
        public List<HeroEquipmentInfo>[] EquipCategorys
        {
            get { return mEquipCategorys; }
            set { mEquipCategorys = value; }
        }
	}
}
