/*
 * Holds one dark cave entry read from JSON: id, name, description, monster id, reward and drop
 * info, and a drop count. Load fills every field from the given object.
 */
namespace Base
{
    public class DarkCaveInfo
    {
        public int id_;
        public string name_;
        public string desc_;
        public int monsterId_;
        public RewardInfo rewardInfo_;
        public RewardInfo dropInfo_;
        public int dropNum_;

        public void Load(JsonValue jsonData)
        {
            id_ = jsonData.Get("id").GetInt();
            name_ = jsonData.Get("name").GetString();
            desc_ = jsonData.Get("desc").GetString();
            monsterId_ = jsonData.Get("monsterId").GetInt();   
            // rewardInfo and dropInfo come as JSON text, so each is parsed again before
            // RewardInfo.CreateRewardInfo builds it.
            rewardInfo_ = RewardInfo.CreateRewardInfo(JsonUtility.ToObjectFromJS(jsonData.Get("rewardInfo").GetString()));
            dropInfo_ = RewardInfo.CreateRewardInfo(JsonUtility.ToObjectFromJS(jsonData.Get("dropInfo").GetString()));
            dropNum_ = jsonData.Get("dropNum").GetInt();
        }
    }
}
