/*
 * Wraps one grappling rank entry read from JSON: level, step, a localization key and a score.
 * GetDesc localizes the key on each call, and GetScoreRange pairs this score with a bound taken
 * from the preceding step's entry.
 */
namespace Base
{
    public class GrappleFightLevel
    {
        private int level;
        private int step;
        private string desc;
        private int score = -1;

        public GrappleFightLevel(JsonValue json)
        {
            level = json.Get("level").GetInt();
            step = json.Get("step").GetInt();
            desc = json.Get("desc").GetString();
            score = json.Get("score").GetInt();
        }

        public int GetLevel()
        {
            return level;
        }

        public int GetStep()
        {
            return step;
        }

        public string GetDesc()
        {
            return LanguageManager.GetInstance().GetText(desc);
        }

        public int GetScore()
        {
            return score;
        }

        public string GetScoreRange()
        {
            //这里是获取上一级的分数段最大值,依据一个配置是一个分数点,所以对前一个配置分数减一即可
            //-1,非配置上级配置减少一个等级(5,如果首先配置)
            //-1,非配置上级等级(0,如果第一等级),
            //-最大分数,最高等级配置
            int curLastStep = step - 1 < 1 ? 5 : step - 1;
            // Step 1 rolls back to step 5 of the level below; level 1 step 1 reaches level 0 and
            // takes the 99999 branch. Example: level 2, step 1, score 500, with entry (1,5)
            // scoring 450, returns "500-449".
            int curLastLv = step - 1 < 1 ? level - 1 : level;
            int curLastScore;
            if (curLastLv < 1)
            {
                //-0
                curLastScore = 99999;
            }
            else
            {
                //-1
                curLastScore = EidolonGrappleManager.GetInstance().GetFightLevelConfigById(curLastLv, curLastStep).GetScore() - 1;
            }

            return score + "-" + curLastScore;
        }
    }
}
