/*
 * Holds one hero-story entry built from a JSON config row. The constructor copies the id, name,
 * desc, icon, storyIdLimit, levelLimit and dailyCount values into fields, and the getters return
 * them unchanged.
 */
using UnityEngine;

namespace Base
{
    public class HeroStoryConfig
    {
        private int storyId_;
        private string name_;
        private string rule_;
        private int icon_;

        private int levelLimit_;

        private int dailyCount_;        

        private int mStoryIdLimit;

        /// <summary>
        /// Every key is read and converted once, here, so the object does not change after
        /// construction.
        /// </summary>
        public HeroStoryConfig(JsonValue json)
        {
            storyId_ = json.Get("id").GetInt();
            name_ = json.Get("name").GetString();
            rule_ = json.Get("desc").GetString();
            icon_ = json.Get("icon").GetInt();
            mStoryIdLimit = json.Get("storyIdLimit").GetInt();
            levelLimit_ = json.Get("levelLimit").GetInt();
            dailyCount_ = json.Get("dailyCount").GetInt();
        }

        //获取当前英雄试炼序号
        public int GetId()
        {
            return storyId_;
        }

        public string GetName()
        {
            return name_;
        }

        /// <summary>
        /// Returns the row's "desc" value. HeroStoryController.OnRule passes it through
        /// GuildCommonFunc.GetLanguageString before showing it.
        /// </summary>
        public string GetRule()
        {
            return rule_;
        }
       
        //获取开启等级限制
        public int GetLevelLimit()
        {
            return levelLimit_;
        }

        public int GetStoryIdLimit()
        {
            return mStoryIdLimit;
        }

        public int GetIcon()
        {
            return icon_;
        }

        //获取英雄试炼可挑战次数限制
        public int GetDailyCount()
        {
            return dailyCount_;
        }
    }
}
