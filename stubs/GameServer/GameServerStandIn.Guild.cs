// Stand-in for the game server: the guild commands, answered from the request's fields and the player's state
// ("guilds": the guilds that exist; "guild": the player's own guild once created; "guildApplies": the ids applied to).
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static partial class GameServerStandIn
	{
		static bool AnswerGuild(short code, JsonObject fields, JsonObject reply)
		{
			if (Player["guilds"] == null)
				Player["guilds"] = new JsonArray();
			if (Player["guildApplies"] == null)
				Player["guildApplies"] = new JsonArray();
			JsonArray guilds = (JsonArray)Player["guilds"];
			JsonArray applies = (JsonArray)Player["guildApplies"];
			switch (code)
			{
				case 23304: // my guild: its detail, or none
				case 23301: // create: the new guild with the player as president
					if (code == 23301)
					{
						string name = Str(fields, "name");
						if (Player["guild"] != null)
							return SetSc(reply, 3003); // GUILD_ALREADY_JOIN_OTHER_GUILD
						if (guilds.Any(g => (string)g["name"] == name))
							return SetSc(reply, 3007); // GUILD_NAME_EXIST
						JsonObject guild = new JsonObject { ["id"] = "g" + (guilds.Count + 1), ["name"] = name, ["logo"] = Int(fields, "logo"), ["des"] = Str(fields, "des"), ["level"] = 1, ["rank"] = guilds.Count + 1, ["maxMemberNum"] = 20, ["lordGpId"] = Str(fields, "gpId"), ["members"] = new JsonArray(GuildMember(fields, 1)) };
						guilds.Add(guild);
						Player["guild"] = guild["id"].ToString();
					}
					JsonNode mine = guilds.FirstOrDefault(g => Player["guild"] != null && (string)g["id"] == Player["guild"].ToString());
					if (mine != null)
					{
						reply["newSocietyMsgCount"] = 0;
						reply["societyDetailInfo"] = mine.DeepClone();
					}
					break;
				case 23347: // guild ranks
					reply["ranks"] = SimpleGuilds(guilds, applies, g => true);
					break;
				case 23302: // search by name: not found is NOT_EXISTS_ROW
				{
					string name = Str(fields, "name");
					JsonArray found = SimpleGuilds(guilds, applies, g => ((string)g["name"]).Contains(name));
					if (found.Count == 0)
						return SetSc(reply, 1014);
					reply["societys"] = found;
					break;
				}
				case 23303: // recommended: the guilds with room
					reply["societys"] = SimpleGuilds(guilds, applies, g => ((JsonArray)g["members"]).Count < (int)g["maxMemberNum"]);
					break;
				case 23320: // the guilds the player applied to
					reply["societys"] = SimpleGuilds(guilds, applies, g => applies.Any(a => a.ToString() == (string)g["id"]));
					break;
				case 23305: // apply: a guild with no limit (applyLimitType 0) takes the player at once
				{
					JsonNode guild = guilds.FirstOrDefault(g => (string)g["id"] == Str(fields, "societyId"));
					if (guild == null)
						return SetSc(reply, 3010); // GUILD_ID_NOT_EXIST
					if (Player["guild"] != null)
						return SetSc(reply, 3003); // GUILD_ALREADY_JOIN_OTHER_GUILD
					if (((JsonArray)guild["members"]).Count >= (int)guild["maxMemberNum"])
						return SetSc(reply, 3004); // GUILD_MEMBER_NUM_LIMIT
					if (guild["applyLimitType"] == null || (int)guild["applyLimitType"] == 0)
					{
						((JsonArray)guild["members"]).Add(GuildMember(fields, 3));
						Player["guild"] = (string)guild["id"];
					}
					else if (!applies.Any(a => a.ToString() == (string)guild["id"]))
						applies.Add((string)guild["id"]);
					break;
				}
				case 23319: // cancel an application
					foreach (JsonNode a in applies.Where(a => a.ToString() == Str(fields, "societyId")).ToList())
						applies.Remove(a);
					break;
				case 23314: // applicants to the player's guild: none
					reply["members"] = new JsonArray();
					break;
				case 23313: // guild log: nothing new
					reply["logs"] = new JsonArray();
					break;
				case 22605: // guild daily tasks: none
				case 23401: // guild points: nothing invaded today
					break;
				default:
					return false;
			}
			return true;
		}

		// The requesting player as a member of the given duty (1 president, 3 member).
		static JsonObject GuildMember(JsonObject fields, int duty)
		{
			string gpId = Str(fields, "gpId");
			return new JsonObject { ["gpId"] = gpId, ["type"] = duty, ["name"] = gpId.StartsWith("gp_") ? gpId.Substring(3) : gpId, ["level"] = (int)Player["profile"]["level"], ["lastTime"] = 0 };
		}

		static bool SetSc(JsonObject reply, int sc)
		{
			reply["sc"] = sc;
			return true;
		}

		// The list rows the search, rank and apply tabs read, from the guilds that pass the filter.
		static JsonArray SimpleGuilds(JsonArray guilds, JsonArray applies, System.Func<JsonNode, bool> filter)
		{
			JsonArray list = new JsonArray();
			foreach (JsonNode g in guilds.Where(filter))
			{
				JsonArray members = (JsonArray)g["members"];
				JsonNode lord = members.FirstOrDefault(m => (string)m["gpId"] == (string)g["lordGpId"]) ?? members[0];
				list.Add(new JsonObject
				{
					["id"] = (string)g["id"], ["name"] = (string)g["name"], ["logo"] = (int)g["logo"], ["level"] = (int)g["level"],
					["societyLordName"] = (string)lord["name"], ["societyLordLevel"] = (int)lord["level"], ["memberNum"] = members.Count,
					["maxMemberNum"] = (int)g["maxMemberNum"], ["rank"] = (int)g["rank"], ["des"] = (string)g["des"],
					["applyStatus"] = applies.Any(a => a.ToString() == (string)g["id"]) ? 1 : 0,
				});
			}
			return list;
		}
	}
}
