/// <summary>
/// Holds one pillage target parsed by Init from a JSON object, including a RewardInfo built from
/// that same object. PillageItemController reads its role, level, name, icon and reward to fill a
/// row, and sends its gpId and convoyId with the battle request. All values stay at their defaults
/// until Init runs.
/// </summary>
public class PillageTargetsInfo
{
    private int role_;
    private int level_;
    private int icon_;
    private string name_;
    private RewardInfo rewardInfo_;
    private string gpId_;
    private string convoyId_;

    public PillageTargetsInfo()
    {

    }

    public void Init(JsonValue json)
    {
        role_ = json.Get("role").GetInt();
        level_ = json.Get("level").GetInt();
        icon_ = json.Get("icon").GetInt();
        name_ = json.Get("name").GetString();
        rewardInfo_ = new RewardInfo(json);
        gpId_ = json.Get("gpId").GetString();
        convoyId_ = json.Get("convoyId").GetString();
    }

    public int GetRole()
    {
        return role_;
    }

    public int GetLevel()
    {
        return level_;
    }

    public int GetIcon()
    {
        return icon_;
    }

    public string GetName()
    {
        return name_;
    }

    public RewardInfo GetRewardInfo()
    {
        return rewardInfo_;
    }

    public string GetGpId()
    {
        return gpId_;
    }

    public string GetConvoyId()
    {
        return convoyId_;
    }
}
