/*
 * Parses one lucky-rank entry from server JSON, storing heroId as sex, and looks up its reward by
 * id in ArenaManager, whose lucky config must already be loaded.
 */
using System.Text;
namespace Base
{
    public class ArenaLuckyInfo
    {
        public int id;
        public int rank;
        public int sex;
        public string name;
        public KnapsackItem rewardItem;

        public ArenaLuckyInfo(JsonValue json)
        {
            id = json.Get("id").GetInt();
            rank = json.Get("rank").GetInt();
            sex = json.Get("heroId").GetInt();
            name = json.Get("name").GetString();
            rewardItem = ArenaManager.GetInstance().GetLuckyRewardById(id);
        }
    }
}
