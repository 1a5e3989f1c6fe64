/*
 * Holds one world-boss reward target row; WorldBossAwardController treats type 1 as a server
 * kill-level target and type 2 as a personal damage target, compared against target.
 */
using UnityEngine;
namespace Base
{
	public class BossRewardTargetConfig{

		public int id;

		public int rewardType;

		public int bossId;

		public int target;

		public JsonValue rewardJson;

		public BossRewardTargetConfig(JsonValue json)
		{
			// rewardInfo arrives as JSON text and is parsed into a JsonValue here.
			rewardJson = JsonUtility.ToObjectFromJS(json.Get("rewardInfo").GetString());
			id = json.Get("id").GetInt();
			rewardType = json.Get("type").GetInt();
			bossId = json.Get("bossId").GetInt();
			target = json.Get("target").GetInt();
		}
	}
}
