/*
 * Holds the state of the promotion screen: HeroPromoteData fills it and HeroPromoteBLL reads it.
 * The star, battle-config and passive-skill arrays are created with fixed sizes (5, 5 and 2), and
 * writers fill them by index. HeroInfoData and NextConfig differ from the other properties: their
 * getters ignore the backing fields and ask HeroManager on every read, so they follow the current
 * hero even after the model was built. Their setters store values that those getters never return.
 * The remaining properties are plain get/set over their fields.
 */
namespace Base
{
    public class HeroPromoteModel
    {
        private HeroAdvanceStarConfig mNextConfig;
        private KnapsackItem[] mCostItem;
        /// <summary>
        /// One entry per promotion step, filled by RefreshCurPromoteStars with the next or current
        /// star number.
        /// </summary>
        private int[] mCurPromoteStars = new int[5];
        /// <summary>
        /// Step configs of the current grade followed by the next star's starting config.
        /// </summary>
        private HeroAdvanceStarConfig[] mCurStarBattleConfigs = new HeroAdvanceStarConfig[5];
        private BattleSkill mMainSkill;
        /// <summary>
        /// Two slots for non-main skills; any slot not filled stays null.
        /// </summary>
        private BattleSkill[] mPassivitySkills = new BattleSkill[2];
        private HeroInfo mHeroInfoData;
        private string mCanPromoteTipStr;
        /// <summary>
        /// NextOpenTime minus the current time when refreshed, then lowered by one per countdown
        /// tick.
        /// </summary>
        private long mBattleRemainTime;
        /// <summary>
        /// WishEndTime minus the current time when refreshed, or the full configured wish time
        /// right after ActiveWish.
        /// </summary>
        private long mBattleWishRemainTime;
        private RewardInfo mClearWaitCost;
        private RewardInfo mWishCost;
        /// <summary>
        /// JSON object whose first key must name a BattlePropEnum member; its int value is the wish
        /// bonus shown.
        /// </summary>
        private JsonValue mWishProp;
        private bool mIsWishing;
        private bool mIsWaitBattle;

        public HeroPromoteModel()
        {
        }
        public bool IsWishing
        {
            get { return mIsWishing; }
            set { mIsWishing = value; }
        }
        public bool IsWaitBattle
        {
            get { return mIsWaitBattle; }
            set { mIsWaitBattle = value; }
        }
        public JsonValue WishProp
        {
            get { return mWishProp; }
            set { mWishProp = value; }
        }
        public RewardInfo WishCost
        {
            get { return mWishCost; }
            set { mWishCost = value; }
        }
        public RewardInfo ClearWaitCost
        {
            get { return mClearWaitCost; }
            set { mClearWaitCost = value; }
        }
        public long BattleWishRemainTime
        {
            get { return mBattleWishRemainTime; }
            set { mBattleWishRemainTime = value; }
        }
        public long BattleRemainTime
        {
            get
            {
                return mBattleRemainTime;
            }
            set
            {
                mBattleRemainTime = value;
            }
        }
        public string CanPromoteTipStr
        {
            get
            {
                return mCanPromoteTipStr;
            }
            set
            {
                mCanPromoteTipStr = value;
            }
        }
        /// <summary>
        /// Always returns HeroManager's current hero, never the stored value.
        /// </summary>
        public HeroInfo HeroInfoData
        {
            get
            {
                return HeroManager.GetInstance().GetHeroInfo();
            }
            set
            {
                mHeroInfoData = value;
            }
        }
        /// <summary>
        /// Resolved on each read for the hero's current star + 1, e.g. star 3 yields the star-4
        /// config; callers such as IsEnoughCoin check it for null.
        /// </summary>
        public HeroAdvanceStarConfig NextConfig
        {
            get
            {
                return HeroManager.GetInstance().GetAdvanceStarConfigByKey(HeroManager.GetInstance().GetHeroInfo().GetCharactorId(), HeroManager.GetInstance().GetHeroInfo().GetStar() + 1);
            }
            set
            {
                mNextConfig = value;
            }
        }
        public HeroAdvanceStarConfig[] CurStarBattleConfigs
        {
            get
            {
                return mCurStarBattleConfigs;
            }
            set
            {
                mCurStarBattleConfigs = value;
            }
        }
        public KnapsackItem[] CostItem
        {
            get
            {
                return mCostItem;
            }
            set
            {
                mCostItem = value;
            }
        }
        public int[] CurPromoteStars
        {
            get
            {
                return mCurPromoteStars;
            }
            set
            {
                mCurPromoteStars = value;
            }
        }
        public BattleSkill MainSkill
        {
            get
            {
                return mMainSkill;
            }
            set
            {
                mMainSkill = value;
            }
        }
        public BattleSkill[] PassivitySkills
        {
            get
            {
                return mPassivitySkills;
            }
            set
            {
                mPassivitySkills = value;
            }
        }
    }
}
