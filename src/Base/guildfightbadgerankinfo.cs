/*
 * Holds one guild's entry in the badge ranking, read once from JSON and exposed through read-only
 * properties.
 */
using UnityEngine;

namespace Base
{
    public class GuildFightBadgeRankInfo
    {
        private int mRank;
        private int mBadgeNum;

        private string mGuildId;
        private string mGuildName;
        private int mGuildLogoId;
        private int mGuildExp;

        public GuildFightBadgeRankInfo(JsonValue jsonValue)
        {
            // Null or JSON-null input leaves every field at its default: 0 for numbers, null for
            // strings.
            if (jsonValue == null || jsonValue.IsNull())
            {
                return;
            }
            mRank = jsonValue.Get("rank").GetInt();
            mBadgeNum = jsonValue.Get("badageNum").GetInt();
            JsonValue jv = jsonValue.Get("societyInfo");
            // Without societyInfo, rank and badge count are kept but the guild fields stay at
            // their defaults.
            if (jv == null || jv.IsNull())
            {
                return;
            }
            mGuildId = jv.Get("id").GetString();
            mGuildName = jv.Get("name").GetString();
            mGuildLogoId = jv.Get("logo").GetInt();
            mGuildExp = jv.Get("exp").GetInt();
        }

        public int rank { get { return this.mRank;} }

        public int badgeNum { get { return this.mBadgeNum;} }

        public string guildId { get { return this.mGuildId;} }

        public string guildName { get { return this.mGuildName;} }

        public int guildLogoId { get { return this.mGuildLogoId;} }

        public int guildExp { get { return this.mGuildExp;} }
    }
}
