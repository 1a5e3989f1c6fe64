/*
 * Zone action record read from JSON: integer id, money cost, intimacy, popularity and flower
 * values, plus a RewardInfo.
 */
namespace Base
{
    public class ZoneAction
    {
        public int id;
        public int costMoney;
        public int intimacy;
        public int popularity;
        public int flower;
        public RewardInfo costinfo;

        public ZoneAction(JsonValue json)
        {
            id = json.Get("id").GetInt();
            costMoney = json.Get("costMoney").GetInt();
            intimacy = json.Get("intimacy").GetInt();
            popularity = json.Get("popularity").GetInt();
            flower = json.Get("flower").GetInt();
            // RewardInfo reads the same whole JSON object, not a nested field.
            costinfo = new RewardInfo(json);
        }
    }
}
