/*
 * Holds server data for one hero story menu. The constructor reads the menu id and daily counts,
 * and SetData later fills the story id and boss skill lists for each difficulty.
 * isGetSingleStoryInfo tells whether SetData has run; until then storyIdInfo and heroStoryBossInfo
 * are null.
 */
using System.Collections.Generic;

namespace Base
{
    public class HeroStoryInfo
    {
        int mMenuId;//血盟 爬塔 等等 
        int mAvailableCount;//可挑战的关卡数
        int[] mStoryIdInfo;//关卡信息 里面有当前关卡数量和 关卡ID列表
        List<HeroStoryBossInfo[]> mBossInfo;
        int mTodayBuyCount;
        bool mIsGetSingleStoryInfo;
        public HeroStoryInfo(JsonValue jsonValue){
            mMenuId = GuildCommonFunc.GetIntFromJson("menuId", jsonValue);
            // When availableCount is null both counts become -1, and todayBuyCount is read only
            // when availableCount is present.
            if (jsonValue.Get("availableCount").IsNull())
            {
                mAvailableCount = -1;
                mTodayBuyCount = -1;
            }
            else
            {
                mAvailableCount = jsonValue.Get("availableCount").GetInt();
                mTodayBuyCount = jsonValue.Get("todayBuyCount").GetInt();
            }
        }
        public void SetData(JsonValue jsonValue)
        {
			mIsGetSingleStoryInfo = true;
			JsonValue storyIdDetailInfo = jsonValue.Get("storyIdDetailInfo");
			// Both collections are sized from the same JSON array, so entry i of storyIdInfo and
			// of heroStoryBossInfo describe the same difficulty, which is the index the difficulty
			// panel uses.
			mStoryIdInfo = new int[storyIdDetailInfo.GetLength()];
			mBossInfo = new List<HeroStoryBossInfo[]>();
			for (int i = 0; i < storyIdDetailInfo.GetLength(); i++)
			{
				mStoryIdInfo[i] = storyIdDetailInfo.Get(i).Get("storyId").GetInt();
				// An empty skillInfo array gives an empty boss entry for that difficulty.
				var mSkillInfoList = new HeroStoryBossInfo[storyIdDetailInfo.Get(i).Get("skillInfo").GetLength()];
				for (int j = 0; j < storyIdDetailInfo.Get(i).Get("skillInfo").GetLength(); j++)
				{
                    HeroStoryBossInfo singleBossInfo = new HeroStoryBossInfo();
					// One boss info per skill; all of them share the entry's monster id, and the
					// "star" field is stored as SkillLevel.
					singleBossInfo.MonsterId = storyIdDetailInfo.Get(i).Get("monsterId").GetInt();
					singleBossInfo.SkillId = storyIdDetailInfo.Get(i).Get("skillInfo").Get(j).Get("skillId").GetInt();
					singleBossInfo.SkillLevel = storyIdDetailInfo.Get(i).Get("skillInfo").Get(j).Get("star").GetInt();
					mSkillInfoList[j] = singleBossInfo;
				}
				mBossInfo.Add(mSkillInfoList);
			}
        }
        public bool isGetSingleStoryInfo
        {
            get
            {
                return mIsGetSingleStoryInfo;
            }
        }
        public int menuId
        {
            get
            {
                return mMenuId;
            }
        }
        public int todayBuyCount
        {
            get{
                return mTodayBuyCount;
            }
        }

		public int availableCount
		{
			get
			{
				return mAvailableCount;
			}
			// This is the only count with a setter; the others change only when a new instance is
			// built from JSON.
			set
			{
				mAvailableCount = value;
			}
		}

        public int[] storyIdInfo{
            get{
                return mStoryIdInfo;
            }
        }

        public List<HeroStoryBossInfo[]> heroStoryBossInfo
        {
            get
            {
                return mBossInfo;
            }
        }

    }
}
