/*
 * Holds one festival task's settings read from JSON, plus a receive state that is set separately
 * through SetStata.
 */
namespace Base
{
	public class FestivalEventRewardData
	{
		public int id;
		public int festivalId;
		public int part;
		public int tab;
		public int festivalType;
		public int taskId;
		public int target;
		public string targetContent;
		public int limite;
		public int beginAfterDays;
		public int durationDays;
		public RewardInfo reward;
		public int targetExta;
		public ActRecStateType state;

		public void Init(JsonValue json)
		{
			id = json.Get("id").GetInt();
			festivalId = json.Get("festival").GetInt();
			tab = json.Get("tab").GetInt();
			festivalType = json.Get("type").GetInt();
			taskId = json.Get("taskId").GetInt();
			target = json.Get("target").GetInt();
			targetContent = json.Get("targetContent").GetString();
			limite = json.Get("limite").GetInt();
			part = json.Get("part").GetInt();
			beginAfterDays = json.Get("beginAfterDays").GetInt();
			durationDays = json.Get("durationDays").GetInt();
			// Read from the targetExtra key.
			targetExta = json.Get("targetExtra").GetInt();
			reward = new RewardInfo();
			// rewardInfo arrives as a JSON string and is parsed into an object before the reward
			// is built.
			reward.InitRewardInfo(JsonUtility.ToObjectFromJS(json.Get("rewardInfo").GetString()));
		}

		public void SetStata(ActRecStateType type)
		{
			state = type;
		} 
	}
}
