/*
 * Holds one difficulty entry of a hero story read from a JSON row. The constructor converts the
 * scalar fields to ints and strings, keeps the enemy lists, the enemy icon and the drop display as
 * raw JsonValue nodes for callers to read, and builds a RewardInfo from the same row. The getters
 * return the stored values unchanged, and monsterId is the only value exposed as a property.
 */
using UnityEngine;

namespace Base
{
    public class HeroStoryDetailConfig
    {
        private int storyId_;
        private int difficultyLevel_;
        private string name_;
        private string desc_;
		private int mMonsterId;
        /// <summary>
        /// These nodes are stored as they are, with no parsing here, so their layout matters only
        /// to the code that reads them later.
        /// </summary>
        private JsonValue enemy1_;
        private JsonValue enemy2_;
        private JsonValue enemy3_;
        private JsonValue enemyIcon_;

        private int costPp_;
        private int costHSc_;
        private int heroExp_;
        private int eidolonExp_;
        private JsonValue mShowDropInfo;
        private int timeout2_;
        private int levelLimit;
        private int timeout1_;
        private int faildCostPp_;
        private RewardInfo rewardInfo_;

        private int mInitStart;
        private int mSweeoCostDiamon;

        /// <summary>
        /// Several JSON keys differ from the getter names: GetName reads "monsterName", GetInitStar
        /// reads "monsterInitStar", GetSweepCostDiamon reads "sweepCostMoney" and GetCostHSc reads
        /// "costHsc".
        /// </summary>
        public HeroStoryDetailConfig(JsonValue json)
        {
            storyId_ = json.Get("storyId").GetInt();
            difficultyLevel_ = json.Get("difficultyLevel").GetInt();
            levelLimit = json.Get("levelLimit").GetInt();
            name_ = json.Get("monsterName").GetString();
            desc_ = json.Get("desc").GetString();
            mMonsterId = json.Get("monsterId").GetInt();

            enemy1_ = json.Get("enemy1");
            enemy2_ = json.Get("enemy2");
            enemy3_ = json.Get("enemy3");

            enemyIcon_ = json.Get("enemyIcon");

            costPp_ = json.Get("costPp").GetInt();
            costHSc_ = json.Get("costHsc").GetInt();

            heroExp_ = json.Get("heroExp").GetInt();
            eidolonExp_ = json.Get("eidolonExp").GetInt();

            mShowDropInfo = json.Get("showDropInfo");

            timeout1_ = json.Get("timeout1").GetInt();
            timeout2_ = json.Get("timeout2").GetInt();

            faildCostPp_ = json.Get("faildCostPp").GetInt();

            mInitStart = json.Get("monsterInitStar").GetInt();
            mSweeoCostDiamon = json.Get("sweepCostMoney").GetInt();

            // RewardInfo receives the whole row rather than a sub-node, so it reads its own keys
            // from the same object.
            rewardInfo_ = new RewardInfo(json);
        }


        /// <summary>
        /// Returns the value read from the "sweepCostMoney" key.
        /// </summary>
        public int GetSweepCostDiamon()
        {
            return mSweeoCostDiamon;
        }
        //获得当前miniBoss序号
        public int GetId()
        {
            return storyId_;
        }

        public int GetLevelLimit()
        {
            return levelLimit;
        }

        /// <summary>
        /// Returns the value read from the "monsterInitStar" key.
        /// </summary>
        public int GetInitStar()
        {
            return mInitStart;
        }

        //获取 menu 1， 2， 3， 4 数据
        public int GetDifficulityLv()
        {
            return difficultyLevel_;
        }

        public string GetName()
        //获取miniBoss名字        
        {
            return name_;
        }

        public string GetDesc()
        //获取miniBoss说明，比如打法规则        
        {
            return desc_;
        }

        /// <summary>
        /// A read-only property over the "monsterId" value, unlike the Get-style accessors around
        /// it.
        /// </summary>
        public int monsterId
        {
            get
            {
                return mMonsterId;
            }
        }

        public JsonValue GetEnemy1()
        //获取英雄试炼第一个怪物列表        
        {
            return enemy1_;
        }

        public JsonValue GetEnemy2()
        //获取英雄试炼第二个怪物列表        
        {
            return enemy2_;
        }

        public JsonValue GetEnemy3()
        //获取英雄试炼第三个怪物列表        
        {
            return enemy3_;
        }

        public JsonValue GetEnemyIcon()
        //获取miniBoss的icon多个怪物使用|来进行分割       
        {
            return enemyIcon_;
        }

        public int GetCostPp()
        //获取消耗PP值数量        
        {
            return costPp_;
        }

        public int GetCostHSc()
        //获取消耗英雄试炼币数量        
        {
            return costHSc_;
        }

        public int GetHeroExp()
        //miniBoss胜利可获得的英雄经验        
        {
            return heroExp_;
        }

        public int GetEidolonExp()
        //miniBoss胜利可获得的英灵经验        
        {
            return eidolonExp_;
        }

        public JsonValue GetShowDropInfo()
        //miniBoss掉落奖励集合json类型        
        {
            return mShowDropInfo;
        }

        //获得miniBoss第一回合timeout回合
        public int GetTimeOut1()
        {
            return timeout1_;
        }

        //miniBoss第二回合timeout回合
        public int GetTimeOut2()
        {
            return timeout2_;
        }

        //获取失败消耗pp
        public int GetFaildCostPp()
        {
            return faildCostPp_;
        }

        public RewardInfo GetRewardInfo()
        {
            return rewardInfo_;
        }
    }

}
