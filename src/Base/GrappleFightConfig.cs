/*
 * Holds one fight config entry: level and step as ints, plus reward info that arrives as a JSON
 * string in rewardInfo and is parsed once, in the constructor, into a JsonValue.
 */
namespace Base
{
    public class GrappleFightConfig
    {
        private int level;
        private int step;

        private JsonValue rewardJson;

        public GrappleFightConfig(JsonValue json)
        {
            level = json.Get("level").GetInt();
            step = json.Get("step").GetInt();

            rewardJson = JsonUtility.ToObjectFromJS(json.Get("rewardInfo").GetString());
        }

        public int GetFightLevel()
        {
            return level;
        }

        public int GetFightStep()
        {
            return step;
        }

        public JsonValue GetFightReward()
        {
            return rewardJson;
        }
    }
}
