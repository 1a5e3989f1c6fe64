/*
 * Holds one snapshot of the player's arena state: rank strings, battles left, purchases made, the
 * recover countdown, win streak, and the raw rank and log JSON passed in by ArenaManager. The
 * player's icon and name come from PlayerInfo, and combat power from HeroManager, all read once at
 * construction. Setters update battles, countdown, ranks and purchase count during the session.
 * Limits and diamond prices are not stored; they are read from GlobalConfig on every call.
 */
using UnityEngine;
using Newtonsoft.Json;
namespace Base
{
    public class ArenaHeroInfo
    {
        private int heroIcon_;
        private string heroName_;
        private string heroRank_;
        private string heroTopRank_;
        private int battleTimes_;
        /// <summary>
        /// Countdown in seconds, as ArenaManager waits on it; a value of 0 or less means no
        /// countdown is pending.
        /// </summary>
        private long arenaRecoverTime_;
        private int combatPower_;
        private JsonValue ranks_;
        private JsonValue arenaLogs_;
        /// <summary>
        /// Number of battle purchases already made, also used as the index into the price table in
        /// GetCostMoney.
        /// </summary>
        private int hasBuy_;
        private int streakingNum_;

        /// <summary>
        /// Icon, name and combat power are captured only here, so later changes to the player or
        /// hero show up only in a new instance.
        /// </summary>
        public ArenaHeroInfo(string heroRank, string heroTopRank, int battleTimes, int hasBuy, long arenaRecoverTime, int streakingNum, JsonValue ranks, JsonValue arenaLogs)
        {
            heroIcon_ = PlayerInfo.GetInstance().GetIcon();
            heroName_ = PlayerInfo.GetInstance().GetName();
            heroRank_ = heroRank;
            heroTopRank_ = heroTopRank;
            battleTimes_ = battleTimes;
            hasBuy_ = hasBuy;
            arenaRecoverTime_ = arenaRecoverTime;
            HeroInfo info = HeroManager.GetInstance().GetHeroInfo();
            combatPower_ = info.GetBattleCombat();
            this.streakingNum_ = streakingNum;
            ranks_ = ranks;
            arenaLogs_ = arenaLogs;
        }
        public int GetHeroIcon()
        {
            return heroIcon_;
        }
        public string GetHeroName()
        {
            return heroName_;
        }

        public int GetHasBuy()
        {
            return hasBuy_;
        }

        public string GetHeroRank()
        {
            return heroRank_;
        }

        public string GetHeroTopRank()
        {
            return heroTopRank_;
        }

        public int GetBattleTimes()
        {
            return battleTimes_;
        }

        public int GetStreakingNum()
        {
            return this.streakingNum_;
        }

        public void SetBattleTimes(int battleTimes)
        {
            battleTimes_ = battleTimes;
        }

        public long GetRecoverTime()
        {
            return arenaRecoverTime_;
        }

        public void SetRecoverTime(long arenaRecoverTime)
        {
            arenaRecoverTime_ = arenaRecoverTime;
        }

        public void AddBattleBuyCount()
        {
            // Each purchase moves GetCostMoney one step along the price array.
            hasBuy_ ++;
        }
        public int GetCombatPower()
        {
            return combatPower_;
        }
        public JsonValue GetRanks()
        {
            return ranks_;
        }
        public void SetRanks(JsonValue json)
        {
            // Takes the wrapping object and extracts its "ranks" member, whereas the constructor
            // receives the ranks value itself.
            ranks_ = json.Get("ranks");
        }
        public JsonValue GetArenaLogs()
        {
            return arenaLogs_;
        }
        
        
        /// <summary>
        /// 获取竞技场最大挑战次数
        /// </summary>
        /// <returns></returns>
        public int GetMaxBattleCount()
        {
            // int.Parse throws FormatException if the configured value is not an integer string.
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("maxBattleCountOfArena"));
        }
		public int GetMaxBuyBattleCount()
		{
			return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("buyArenaCountMax"));
		}
        /// <summary>
        /// 获取竞技场消耗钻石
        /// </summary>
        /// <returns></returns>
        public int GetCostMoney()
        {
            // The config value is a JSON array of diamond prices parsed on every call.
            string spendMax = GlobalConfig.GetInstance().GetGameValueByKey("buyArenaCountMoney");
            JsonValue json = JsonUtility.ToObjectFromJS(spendMax);

            // Price is indexed by purchases made, and the last price repeats once the array runs
            // out: with [10,20,50], hasBuy_ 1 gives 20 and hasBuy_ 5 gives 50.
            if (hasBuy_ < json.GetLength())
            {
                return json.Get(hasBuy_).GetInt();
            }
            else
            {
                return json.Get(json.GetLength() - 1).GetInt();
            }
        }
        /// <summary>
        /// 获取竞技场消除CD所花钻石
        /// </summary>
        /// <returns></returns>
        public int GetCostRemoveCD()
        {
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("speedUpArenaBattleCdCostMoney"));
        }

        /// <summary>
        /// 竞技场结算时间
        /// </summary>
        /// <returns></returns>
        public int GetArenaEndTime()
        {
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("arenaRewardTime"));
        }
    }
}
