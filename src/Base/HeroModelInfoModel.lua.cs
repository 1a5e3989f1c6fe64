/*
 * Plain holder for the hero header: hero info, player name, the star title text key that the BLL
 * passes to LanguageManager, the suit equipment ids, and the shape flag.
 */
using System;
using System.Collections.Generic;
namespace Base
{
	public class HeroModelInfoModel
	{
		private String mHeroName;
		private String mHeroStarTitle;
		private HeroInfo mInfo;
		/// <summary>
		/// Starts true, so every new model begins in hero shape.
		/// </summary>
		private Boolean mIsHeroShape = true;
		private List<Int32> mEquipList = new List<int>();
		public HeroModelInfoModel()
		{
		}
        public List<int> EquipList
        {
            get { return mEquipList; }
            set { mEquipList = value; }
        }
        public HeroInfo Info
        {
            get { return mInfo; }
            set { mInfo = value; }
        }
        public bool IsHeroShape
        {
            get { return mIsHeroShape; }
            set { mIsHeroShape = value; }
        }
        public string HeroName
        {
            get { return mHeroName; }
            set { mHeroName = value; }
        }
        public string HeroStarTitle
        {
            get { return mHeroStarTitle; }
            set { mHeroStarTitle = value; }
        }
	}
}
