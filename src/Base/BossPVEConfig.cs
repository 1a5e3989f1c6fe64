/*
 * Holds two row types read from JSON tables. BossPVEConfig keeps a boss stage's id and its
 * comma-separated list of opening weekdays, which it can parse into numbers or turn into localized
 * day names. BossLevelConfig keeps a boss's level, monster, hit-point count and reward JSON. Each
 * constructor reads its fields once from a JsonValue row. The endilon id of BossLevelConfig is not
 * read from JSON and gets a value only through SetEndilonId.
 */
using System;
using Object = System.Object;

namespace Base
{
    /// <summary>
    /// 翡翠幻境表格
    /// </summary>
    public class BossPVEConfig
    {

        int id_; // table_index_desc":"唯一ID","key":0,"comment":"" boss关卡
        string open_week_day; // table_index_desc":"生成何种关卡","key":1,"comment":"1星期1，2星期二"

        public BossPVEConfig(JsonValue json)
        {
            id_ = json.Get("index").GetInt();
            // Concatenating with "" turns the JSON value into a string through its ToString, so
            // raw text such as "1,3,5" is kept for the two methods below.
            open_week_day = json.Get("openWeekDay") + "";
        }

        public int[] GetDays()
        {
            // Splits on commas and parses each piece, so "1,3,5" gives {1, 3, 5}; an empty or
            // non-numeric piece makes int.Parse throw a FormatException.
            string[] whd = open_week_day.Split(',');
            int[] ts = new int[whd.Length];
            for (int i = 0; i < ts.Length; i++)
            {
                ts[i] = int.Parse(whd[i]);
            }
            return ts;
        }

        public int GetId()
        {
            return id_;
        }

        public string GetOpenWeekDay()
        {
            // Replaces each digit 1 to 7 with the localized label WeekDayLab1 to WeekDayLab7 and
            // keeps the commas, so "1,3" becomes the label for day 1, a comma, then the label for
            // day 3.
            string day = open_week_day.Replace("1", LanguageManager.GetInstance().GetText("WeekDayLab1"))
                .Replace("2", LanguageManager.GetInstance().GetText("WeekDayLab2"))
                .Replace("3", LanguageManager.GetInstance().GetText("WeekDayLab3"))
                .Replace("4", LanguageManager.GetInstance().GetText("WeekDayLab4"))
                .Replace("5", LanguageManager.GetInstance().GetText("WeekDayLab5"))
                .Replace("6", LanguageManager.GetInstance().GetText("WeekDayLab6"))
                .Replace("7", LanguageManager.GetInstance().GetText("WeekDayLab7"));
            return day;
        }
    }

    public class BossLevelConfig
    {
        int boss_id; // table_index_desc":"bossId","key":0,"comment":"" boss关卡
        int boss_level; // table_index_desc":"bosslevel","key":0,"comment":""
        int monster_id; // table_index_desc":"怪物ID","key":0,"comment":""
        int boss_hp_count; // table_index_desc":"血量","key":0,"comment":""
        int endilon_id;
        JsonValue battle_reward;
        JsonValue kill_reward;

        public BossLevelConfig(JsonValue json)
        {
            boss_id = json.Get("bossId").GetInt();
            boss_level = json.Get("bossLevel").GetInt();
            monster_id = json.Get("monsterId").GetInt();
            boss_hp_count = json.Get("bossHpCount").GetInt();
            battle_reward = json.Get("battleReward");
            kill_reward = json.Get("killReward");
        }

        public int GetBossId()
        {
            return boss_id;
        }

        public int GetBossLevel()
        {
            return boss_level;
        }

        public int GetMonsterId()
        {
            return monster_id;
        }

        public int GetBossHpCount()
        {
            return boss_hp_count;
        }

        public int GetEndilonId()
        {
            return endilon_id;
        }

        public JsonValue GetBattle_reward()
        {
            return battle_reward;
        }

        /// <summary>
        /// This is the only place endilon_id gets a value; until it is called, GetEndilonId returns
        /// 0.
        /// </summary>
        public void SetEndilonId(int val)
        {
            this.endilon_id = val;
        }
    }
}
