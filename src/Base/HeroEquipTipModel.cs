/*
 * Holds the state for one item tip; HeroEquipTipData fills it and the tip views read it. Each
 * property reads or writes its backing field directly, so the lists and arrays handed out are the
 * live instances, and a change made through one is seen by every reader. Every collection starts
 * empty and non-null, so callers can Add without checks.
 */
using System.Collections.Generic;

namespace Base
{
    public class HeroEquipTipModel
    {
        bool mIsDressed;
        HeroEquipmentInfo mHeroEquipInfo;
        MedalInfo mMedalInfo;
        HeroInfoController mInfoController;
        bool mIsCanAutoPutOnSuit;

        /// <summary>
        /// Suit icon ids, filled at indexes 0 to 3 by HeroEquipTipData.RefreshEquipSuitIcons; they
        /// stay 0 for a medal.
        /// </summary>
        int[] mEquipSuitIcons = new int[4];
        int[] mMedalIcons = new int[2];

        /// <summary>
        /// Converted equipment ids of owned pieces of the item's suit; a piece that is both owned
        /// and worn appears twice.
        /// </summary>
        List<int> mAlreadyHaveEquips = new List<int>();
        /// <summary>
        /// Instance ids of the best unworn piece in each category, in ascending category order.
        /// </summary>
        List<string> mAutoPutOnEquips = new List<string>();

        /// <summary>
        /// Starts empty; HeroEquipTipData.RefreshData sets it to the hero's worn pieces.
        /// </summary>
        Dictionary<string, HeroEquipmentInfo> mSuitMap = new Dictionary<string, HeroEquipmentInfo>();

        /// <summary>
        /// Stays empty unless a worn piece of the tipped item's category is found.
        /// </summary>
        string mSameCategoryDressedEquipId = string.Empty;

        List<HeroSuitInfoConfig> mSuitInfos = new List<HeroSuitInfoConfig>();

        public List<HeroSuitInfoConfig> SuitInfoConfigs
        {
            get { return mSuitInfos; }
            set { mSuitInfos = value; }
        }
        public bool IsCanAutoPutOnSuit
        {
            get { return mIsCanAutoPutOnSuit; }
            set { mIsCanAutoPutOnSuit = value; }
        }

        public List<string> AutoPutOnEquips
        {
            get { return mAutoPutOnEquips; }
            set { mAutoPutOnEquips = value; }
        }

        public HeroInfoController InfoController
        {
            get { return mInfoController; }
            set { mInfoController = value; }
        }

        public string SameCategoryDressedEquipId
        {
            get { return mSameCategoryDressedEquipId; }
            set { mSameCategoryDressedEquipId = value;}
        }
        public Dictionary<string, HeroEquipmentInfo> SuitMap
        {
            get { return mSuitMap; }
            set { mSuitMap = value;}
        }

        public List<int> AlreadyHaveEquips
        {
            get { return mAlreadyHaveEquips; }
            set { mAlreadyHaveEquips = value; }
        }

        public bool IsDressed
        {
            get { return mIsDressed; }
            set { mIsDressed = value; }
        }

        public HeroEquipmentInfo HeroEquipInfo
        {
            get { return mHeroEquipInfo; }
            set { mHeroEquipInfo = value; }
        }

        public MedalInfo MedalInfo
        {
            get { return mMedalInfo; }
            set { mMedalInfo = value; }
        }

        public int[] EquipSuitIcons
        {
            get { return mEquipSuitIcons; }
            set { mEquipSuitIcons = value; }
        }
        public int[] MedalIcons
        {
            get { return mMedalIcons; }
            set { mMedalIcons = value; }
        }
    }
}
