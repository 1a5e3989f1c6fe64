/*
 * Value type for one entry in a player's zone gift or action record: Init reads it from JSON and
 * ToJson writes the same keys back. Because it is a struct, Init must run on the stored variable
 * itself, since calling it on a copy leaves the original unfilled.
 */
namespace Base
{
	public struct ShowPlayer
	{
		private string id;
		private string gpid;
		private string name;
		private int icon;
		private int level;
		private int actionType;
		private int actionId;
		private int num;
		private long createdAt;

		public void Init(JsonValue json)
		{
			id = json.Get ("id").GetString ();
			gpid = json.Get ("fromGpId").GetString ();
			name = json.Get ("fromName").GetString ();
			icon = json.Get ("fromIcon").GetInt ();
			level = json.Get ("fromLevel").GetInt ();

			actionType = json.Get ("actionType").GetInt ();
			actionId = json.Get ("actionId").GetInt ();
			// An ICON action with a non-zero actionId is treated as MARQUEE, and ToJson later
			// writes this changed type, not the one received.
			if (actionType == (int)GiftType.ICON && actionId != 0) {
				actionType = (int)GiftType.MARQUEE;
			}

			num = json.Get ("num").GetInt ();
			createdAt = json.Get ("createdAt").GetLong ();
		}

		public string GetId()
		{
			return id;
		}

		public int GetActionId()
		{
			return actionId;
		}

		public int GetNum()
		{
			return num;
		}

		public string GetGpid()
		{
			return gpid;
		}

		public string GetName()
		{
			return name;
		}

		public int GetIcon()
		{
			return icon;
		}

		public int GetLevel()
		{
			return level;
		}

		public int GetActType()
		{
			return actionType;
		}

		public long GetCreateT()
		{
			return createdAt;
		}

		public JsonValue ToJson()
		{
			JsonValue json = new JsonValue ();
			json.Add ("id", id);
			json.Add ("fromGpId", gpid);
			json.Add ("fromName", name);
			json.Add ("fromIcon", icon);
			json.Add ("fromLevel", level);
			json.Add ("actionType", actionType);
			json.Add ("actionId", actionId);
			json.Add ("num", num);
			json.Add ("createdAt", createdAt);
			return json;
		}
	}
}
