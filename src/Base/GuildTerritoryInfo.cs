/*
 * Parses one held chapter: its chapter id and the list of member lords. Each lord is read from a
 * JSON object with gpId, name and level. GuildTerritoryController builds these from the
 * "chapterIds" array, and GuildTerritoryItem reads them to fill its rows.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public class GuildTerritoryInfo
    {
        private int chapterId_;
        private List<GuildLordInfo> lordInfos_ = new List<GuildLordInfo>();

        public GuildTerritoryInfo()
        {

        }

        public void Init(JsonValue json)
        {
            chapterId_ = json.Get("chapterId").GetInt();

            // The member list is replaced only when "members" is present. Otherwise the existing
            // list is kept, which is empty on a fresh instance.
            if (!json.Get("members").IsNull())
            {
                lordInfos_.Clear();
                var arr = json.Get("members");
                for (int i = 0; i < arr.GetLength(); i++)
                {
                    GuildLordInfo info = new GuildLordInfo();
                    info.Init(arr.Get(i));
                    lordInfos_.Add(info);
                }
            }
        }


        public int GetChapterId()
        {
            return chapterId_;
        }

        /// <summary>
        /// Returns the internal list itself, so callers see and share the same instance.
        /// </summary>
        public List<GuildLordInfo> GetMembers()
        {
            return lordInfos_;
        }

    }

    public class GuildLordInfo
    {
        public string gpid_;
        public string name_;
        public int level_; 

        public GuildLordInfo()
        {

        }

        public void Init(JsonValue json)
        {
            gpid_ = json.Get("gpId").GetString();
            name_ = json.Get("name").GetString();
            level_ = json.Get("level").GetInt();
        }

    }
}
