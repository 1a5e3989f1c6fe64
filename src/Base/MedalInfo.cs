/*
 * Represents one owned medal built from server JSON: the medal id, a server-side string id, exp,
 * star, and a level that MedalManager derives from the id and exp. Lookups for the current and
 * next level, current and next star, and extra attributes all go through the MedalManager
 * singleton, keyed by the medal id and by level or star. Init must run before any of them, since
 * it sets those keys. A sort value and a quality digit are also computed directly from the stored
 * numbers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public class MedalInfo
    {
        private const int STAR_PARAM = 1000;//用来区分勋章的星区
        private const int STEP_PARAM = 10;//等级参数,用于区分战力排序的优先级
        private int mMedalId_;//当前信息id
        private string mId_;//从服务器读取后的id 
        private int exp_;
        private int star_;
        private int mLevel_;
        //从配置表读取的数据
        private MedalConfig mCurConfig;

        public MedalInfo()
        {

        }

        public void Init(JsonValue json)
        {
            mMedalId_ = json.Get("ornamentId").GetInt();
            mId_ = json.Get("id").GetString();
            exp_ = json.Get("exp").GetInt();
            star_ = json.Get("star").GetInt();
            //根据经验获取当前勋章等级
            mLevel_ = MedalManager.GetInstance().GetLevelBuyIdAndExp(mMedalId_, exp_);
            mCurConfig = MedalManager.GetInstance().GetMedalConfigById(mMedalId_);
        }
        
        //初始化假数据
        public void Init(string mId, int mLevel)
        { 
            mId_=mId;
            this.mLevel_ = mLevel;
        }

        
        public MedalConfig GetConfig()
        {
            return mCurConfig;
        }

        //获取对应当前等级的信息
        public MedalLevelConfig GetCurLevelConfig()
        {
            return MedalManager.GetInstance().GetLevelConfigById(mMedalId_, mLevel_);
        }

        public MedalLevelConfig GetNextLevelConfig()
        {
            // Returns null when no row exists for level + 1, which is how callers can detect the
            // top level.
            MedalLevelConfig lvcfg = MedalManager.GetInstance().GetLevelConfigById(mMedalId_, mLevel_+1);
            if (lvcfg == null)
                return null;
            return MedalManager.GetInstance().GetLevelConfigById(mMedalId_, mLevel_+1);
        }
        //获取对应当前星级的信息
        public MedalStarConfig GetCurStarConfig()
        {
            return MedalManager.GetInstance().GetStarConfigBuyIdAndStar(mMedalId_, star_);
        }

        public MedalStarConfig GetNextStarConfig()
        { 
            
            // Returns null when star + 1 has no row, marking the highest star.
            if (MedalManager.GetInstance().GetStarConfigBuyIdAndStar(mMedalId_, star_ + 1) != null)
                return MedalManager.GetInstance().GetStarConfigBuyIdAndStar(mMedalId_, star_+1);
            return null;
        }

        //获得附加属性
        public Dictionary<int, MedalExtraConfig> GetMedalExtraConfig()
        {
            
            return MedalManager.GetInstance().GetMedalExtraConfigByMedalId(mMedalId_);

        }
        //获得该勋章的分类
        public int  GetCategroyInt()
        { 
            if(mCurConfig!=null)
                return mCurConfig.GetCategory();
            return 0;
        }
        public int GetStar() {
            return star_;
        }

        public int GetExp()
        {
            return exp_;
        }

        public int GetLevel()
        {             
            return  mLevel_;
        }

        public string GetId()
        {
            return mId_;
        }

        public int GetMedalId()
        {
            return mMedalId_;
        }

        public int GetMedalComBatValue()
        {
            // Weights star over level over id. Example: id 3, star 2, level 5 gives 3 + 2000 + 50
            // = 2053.
            return mMedalId_ + GetStar() * STAR_PARAM + mLevel_ * STEP_PARAM;  
        }

        public string GetName()
        {
            return mCurConfig.GetName();
        }

        public int GetQuality()
        {
            // Takes the hundreds digit of the medal id. Example: 12345 % 1000 = 345, then / 100 =
            // 3. If that digit is 9 (e.g. 1950 gives 950 / 100 = 9), quality is reported as 0.
            if ((this.mMedalId_ % 1000) / 100 == 9)
                return 0;
            return (this.mMedalId_ % 1000) / 100;
        }
    }
}
