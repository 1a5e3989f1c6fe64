
/*
 * Holds one married-task entry read from JSON: Init copies the integer id, target and type, which
 * are publicly readable but privately set.
 */
namespace Base
{
    public class MarriedTaskConfig
    {
        public MarriedTaskConfig()
        {
        }

        public int id_ { get; private set; }
        public int target_ { get; private set; }
        public int type_ { get; private set; }
        public void Init(JsonValue json)
        {
            id_ = json.Get("id").GetInt();
            target_ = json.Get("target").GetInt();
            type_ = json.Get("type").GetInt();
        }
    }
}
