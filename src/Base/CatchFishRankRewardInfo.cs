/*
 * Holds one fishing rank reward row read from JSON: a rank range with either a guild wealth amount
 * for type 1 or a parsed reward.
 */
namespace Base
{
	public class CatchFishRankRewardInfo
	{
		public int type;
		public int startValue;
		public int endValue;
		public RewardInfo reward;
		public int guildWealth;

		public void Init(JsonValue json)
		{
			type = json.Get("type").GetInt();
			startValue = json.Get("rankStart").GetInt();
			endValue = json.Get("rankEnd").GetInt();
			if(type == 1)
			{
				guildWealth = json.Get("rewardInfo").GetInt();
			}else
			{
				reward = new RewardInfo();
				reward.InitRewardInfo(JsonUtility.ToObjectFromJS(json.Get("rewardInfo").GetString()));
			}
		}
	}
}
