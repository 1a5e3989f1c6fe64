/*
 * Parses one dragon's static definition from JSON into private fields and exposes those fields
 * through getters. Skills may arrive as an array or as a string holding one. The transform skill
 * list is a string holding an array of heroId/skillId pairs, which GetTransformSkill matches
 * against the current hero.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public class DragonConfig
    {
        private int mDragonId;
        private string mdragonName;
        private string mdragonDesc;
        private int mBattleType;
        private int mNature;
        private int mTransformSkill;
        private JsonValue transJson;
        private List<int> mSkills = new List<int>();
        private RewardInfo mCostInfo;
        private RewardInfo mFeedCostInfo;
        //喂养增加的经验
        private int mFeedAddExp;
        public DragonConfig(JsonValue json)
        {
            mDragonId = json.Get("dragonId").GetInt();
            mdragonName = json.Get("name").GetString();
            mdragonDesc = json.Get("desc").GetString();
            mBattleType = json.Get("battleType").GetInt();
            mNature = json.Get("nature").GetInt();
            //变形技能是根据英雄不同而变化
            transJson = JsonUtility.ToObjectFromJS(json.Get("transformSkill").GetString());
            InitSkills(json.Get("skills"));

            mFeedAddExp = json.Get("feedAddExp").GetInt();
            // The cost is read from the dragon JSON itself, while the feed cost is parsed again
            // from the text of the feedCostInfo field.
            mCostInfo = new RewardInfo(json);
            mFeedCostInfo = RewardInfo.CreateCostInfo(JsonUtility.ToObjectFromJS(json.Get("feedCostInfo").ToString()));
        }


        private void InitSkills(JsonValue skillJson)
        {
            // A non-array value is read as a JSON string and parsed, so both [1,2,3] and "[1,2,3]"
            // give the same three ids in order.
            if (!skillJson.IsArray())
            {
                skillJson = JsonUtility.ToObjectFromJS(skillJson.GetString());
            }


            for (int i = 0; i < skillJson.GetLength(); i++)
            {
                mSkills.Add(skillJson.Get(i).GetInt());
            }
        }

        public int GetFeedAddExp()
        {
            return mFeedAddExp;
        }

        public int GetDragonId()
        {
            return mDragonId;
        }

        public string GetName()
        {
            return mdragonName;
        }

        public string GetDesc()
        {
            return mdragonDesc;
        }


        public int GetBattleType()
        {
            return this.mBattleType;
        }

        public int GetNature()
        {
            return mNature;
        }

        public int GetTransformSkill()
        {
            // Searches the pairs for the current hero's character id and stores the first match in
            // mTransformSkill. With no match, the field keeps its last found value, or 0 if no
            // match was ever found.
            for (int i = 0; i < transJson.GetLength(); i++)
            {
                if (transJson.Get(i).Get("heroId").GetInt() == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {
                    mTransformSkill = transJson.Get(i).Get("skillId").GetInt();
                    break;
                }
            }
            return mTransformSkill;
        }

        public List<int> GetSkills()
        {
            return mSkills;
        }

        public RewardInfo GetCostInfo()
        {
            return mCostInfo;
        }

        public RewardInfo GetFeedCostInfo()
        {
            return mFeedCostInfo;
        }
    }
}
