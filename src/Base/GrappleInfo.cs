/*
 * Holds the player's grapple state parsed from server JSON: rank, score, counts, times, logs, the
 * rank list and the fighting setup. The constructor reads the top-level fields, then passes the
 * nested "fightingInfo" object to InitFightingInfo. InitFightingInfo can be called again later to
 * replace only the attack teams, dragon id, buffs and member info, as the ready panel does after
 * the server confirms a team change. The ready, team and battle controllers read this data through
 * the getters.
 */
using System.Collections.Generic;
using Base;

namespace Base
{
    public class GrappleInfo
    {
        int rank;
        int score;
        int topRank;
        int battleCount;
        long remainTime;
        int hasBuyCount;
        long fightRecoverTime;
        int streakNum;
        JsonValue fightingLogs;
        JsonValue attackTeam;
        int attackDragonId;
        /// <summary>
        /// Starts as an empty list, but the constructor replaces it through InitFightingInfo.
        /// </summary>
        List<int> attackBuffs = new List<int>();
        JsonValue ranks;
        JsonValue memberInfoJ;

        public GrappleInfo(JsonValue json)
        {
            rank = json.Get("rank").GetInt();
            score = json.Get("score").GetInt();
            topRank = json.Get("myTopRank").GetInt();
            battleCount = json.Get("battleTimes").GetInt();
            remainTime = json.Get("remaindTime").GetLong();
            hasBuyCount = json.Get("hasBuyTimes").GetInt();
            fightRecoverTime = json.Get("fightingRecoverTime").GetLong();
            streakNum = json.Get("streakingNum").GetInt();
            fightingLogs = json.Get("fightingLogs");
            ranks = json.Get("ranks");
            InitFightingInfo(json.Get("fightingInfo"));
        }

        /// <summary>
        /// Expects a fightingInfo-shaped object with attackTeams, attackDragonId, attackBuff and
        /// memberInfoJo; the other state fields are left unchanged.
        /// </summary>
        public void InitFightingInfo(JsonValue json)
        {
            attackTeam = json.Get("attackTeams");
            attackDragonId = json.Get("attackDragonId").GetInt();
            attackBuffs = GetAttackBuffs(json.Get("attackBuff"));
            memberInfoJ = json.Get("memberInfoJo");
        }

        /// <summary>
        /// Turns a JSON array into a new list in the same order; an empty array gives an empty
        /// list.
        /// </summary>
        List<int> GetAttackBuffs(JsonValue json)
        {
            List<int> buffIds = new List<int>();
            for (int i = 0; i < json.GetLength(); ++i)
            {
                buffIds.Add(json.Get(i).GetInt());
            }
            return buffIds;
        }

        public int GetRank()
        {
            return rank;
        }

        /// <summary>
        /// Clamps a negative score to 0 and also stores the clamped value, so later calls return
        /// the same result.
        /// </summary>
        public int GetScore()
        {
            score = score >= 0 ? score : 0;
            return score;
        }

        public int GetTopRank()
        {
            return topRank;
        }

        public int GetBattleCount()
        {
            return battleCount;
        }

        public void SetBattleCount(int count)
        {
            battleCount = count;
        }

        public long GetRemainTime()
        {
            return remainTime;
        }

        public int GetHasBuyCount()
        {
            return hasBuyCount;
        }

        /// <summary>
        /// Takes no argument and adds one to the purchase count on each call.
        /// </summary>
        public void SetHasBuyCount()
        {
            hasBuyCount += 1;
        }

        public long GetRecoverTime()
        {
            return fightRecoverTime;
        }

        public int GetStreakNum()
        {
            return streakNum;
        }

        public JsonValue GetFightingLogs()
        {
            return fightingLogs;
        }

        public JsonValue GetAttackTeam()
        {
            return attackTeam;
        }

        public void SetAttackTeam(JsonValue json)
        {
            attackTeam = json;
        }

        public int GetAttackDragonId()
        {
            return attackDragonId;
        }

        public JsonValue GetMemberInfoJson()
        {
            return memberInfoJ;
        }

        /// <summary>
        /// Returns the list object held here, so changes a caller makes to it change this state
        /// too.
        /// </summary>
        public List<int> GetAttackBuffs()
        {
            return attackBuffs;
        }

        /// <summary>
        /// Builds a new JSON array on each call from the current buff list.
        /// </summary>
        public JsonValue GetAttackBuffsJson()
        {
            JsonValue buffsJ = JsonValue.Array();
            for (int i = 0; i < attackBuffs.Count; ++i)
            {
                buffsJ.Add(attackBuffs[i]);
            }

            return buffsJ;
        }

        /// <summary>
        /// Keeps the given list object itself rather than a copy.
        /// </summary>
        public void SetAttackBuffs(List<int> buffs)
        {
            attackBuffs = buffs;
        }

        /// <summary>
        /// Returns the ranks value exactly as read in the constructor.
        /// </summary>
        public JsonValue GetTopThree()
        {
            return ranks;
        }
    }
}
