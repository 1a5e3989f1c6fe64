/*
 * Parses a nightmare team entry from the server into NightmareTeamInfo, with one
 * NightmareTeamMenberInfo per member. The team's config is resolved by story id through the
 * NightmareManager instance, so that manager's config must be loaded first. Members come from a
 * string field that is parsed again as JSON.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class NightmareTeamInfo
    {
        public string teamId_;
        public int storyId_;
        /// <summary>
        /// Null when the story id is not in the loaded config.
        /// </summary>
        public NightmareConfig nightmareConfig_;
        public int minLevel_;
        public int maxLevel_;
        public string captainGpId_;
        public string captainName_;
        public long expireTime_;
        public long formatExpireTime_;
        public bool isReadyStatus_;
        public int visible_;

        public List<NightmareTeamMenberInfo> menbers = new List<NightmareTeamMenberInfo>();

        /// <summary>
        /// A null JSON leaves every field at its default and no members. Status and visible arrive
        /// as numbers, and any status above 0 counts as ready.
        /// </summary>
        public NightmareTeamInfo(JsonValue json)
        {
            if (JsonUtility.IsNull(json))
            {
                return;
            }
            teamId_         = json.Get("id").GetString();
            storyId_        = json.Get("storyId").GetInt();
            this.nightmareConfig_ = NightmareManager.GetInstance().GetConfigByStoryId(storyId_);
            minLevel_       = json.Get("levelMin").GetInt();
            maxLevel_       = json.Get("levelMax").GetInt();
            captainGpId_    = json.Get("captainGpId").GetString();
            captainName_    = json.Get("captainName").GetString();
            expireTime_     = json.Get("expireTime").GetLong();
            formatExpireTime_ = json.Get("formatExpireTime").GetLong();
            isReadyStatus_  = json.Get("status").GetInt() > 0;
            visible_        = json.Get("visible").GetInt();
            // The members field holds JSON text, so it is parsed a second time; when that gives
            // null, the team keeps an empty member list.
            JsonValue menberJson = JsonUtility.ToObjectFromJS(json.Get("members").GetString());
            if (menberJson.IsNull() || menberJson == null)
            {
                return;
            }
            menbers.Clear();
            for (int i = 0; i < menberJson.GetLength(); ++i)
            {
                NightmareTeamMenberInfo info = new NightmareTeamMenberInfo(menberJson.Get(i));
                menbers.Add(info);
            }
        }
        /// <summary>
        /// Linear search by gp id that returns the first match, or null when none matches.
        /// </summary>
        public NightmareTeamMenberInfo GetMenberInfoByGpid(string gpid)
        {
            foreach (var item in menbers)
            {
                if (item.gpId_.Equals(gpid))
                {
                    return item;
                }
            }
            return null;
        }
    }
    public class NightmareTeamMenberInfo
    {
        public string gpId_;
        public string name_;
        public int heroId_;
        public int icon_;
        public int level_;
        public bool isReady_;
        public int index_;
        public bool isExit_;
        public int dragonId_;

        public List<int> agentIds_ = new List<int>();
        public List<int> fashionIds_ = new List<int>();

        /// <summary>
        /// Integer flags above 0 become true; agentIds and fashionIds are copied in order.
        /// </summary>
        public NightmareTeamMenberInfo(JsonValue json)
        {
            gpId_ = json.Get("gpId").GetString();
            name_ = json.Get("name").GetString();
            icon_ = json.Get("icon").GetInt();
            heroId_ = json.Get("heroId").GetInt();
            level_ = json.Get("level").GetInt();
            isReady_ = json.Get("isReady").GetInt() > 0;
            index_ = json.Get("index").GetInt();
            isExit_ = json.Get("isExit").GetInt() > 0;
            dragonId_ = json.Get("dragonId").GetInt();
            JsonValue agentIds = json.Get("agentIds");
            for (int i = 0; i < agentIds.GetLength(); ++i)
            {
                agentIds_.Add(agentIds.Get(i).GetInt());
            }
            JsonValue fashionIds = json.Get("fashionIds");
            for (int i = 0; i < fashionIds.GetLength(); ++i)
            {
                fashionIds_.Add(fashionIds.Get(i).GetInt());
            }
        }
    }
}
