// Stand-in for the game server: the commands of guild, friends, chat, mail and arena, answered from the request's fields and the player's state.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static partial class GameServerStandIn
	{
		static JsonObject FindMail(string msgId)
		{
			foreach (JsonNode mail in Player["mails"].AsArray())
				if (mail["msgId"].ToString() == msgId)
					return mail.AsObject();
			return null;
		}

		static JsonNode FindByGpId(JsonArray list, string gpId)
		{
			foreach (JsonNode entry in list)
				if (entry["gpId"].ToString() == gpId)
					return entry;
			return null;
		}

		// The rivals and the player, in rank order.
		static JsonArray ArenaLadder(string gpId)
		{
			JsonObject arena = Player["arena"].AsObject();
			List<JsonNode> ranks = new List<JsonNode>();
			foreach (JsonNode rival in arena["rivals"].AsArray())
				ranks.Add(rival.DeepClone());
			JsonObject self = new JsonObject();
			self["gpId"] = gpId;
			self["name"] = gpId.StartsWith("gp_") ? gpId.Substring(3) : gpId; // the login's name, as 20002 makes the id
			self["battleCombat"] = Player["profile"]?["hero"]?["battleCombat"]?.DeepClone();
			self["arenaRank"] = arena["rank"].DeepClone();
			ranks.Add(self);
			ranks.Sort((a, b) => ((int)a["arenaRank"]).CompareTo((int)b["arenaRank"]));
			return new JsonArray(ranks.ToArray());
		}

		static bool AnswerSocial(short code, JsonObject fields, JsonObject reply)
		{
			switch (code)
			{
				case 22101: // the mailbox
					reply["msgs"] = Player["mails"].DeepClone();
					break;
				case 22105: // new mail: the mailbox as it stands (what the client has is skipped)
					reply["msgs"] = Player["mails"].DeepClone();
					break;
				case 22103: // read
				{
					JsonObject mail = FindMail(Str(fields, "msgId"));
					if (mail == null)
						return Error4501(reply);
					mail["isRead"] = 1;
					break;
				}
				case 22106: // take the attachment into the bag
				{
					JsonObject mail = FindMail(Str(fields, "msgId"));
					if (mail == null)
						return Error4501(reply);
					if ((int)mail["isRecv"] == 1)
					{
						reply["sc"] = 4503;
						break;
					}
					mail["isRecv"] = 1;
					// The starting player holds none of the attached items: the bag then holds just the attachment.
					reply["rewardInfo"] = mail["rewardInfo"].DeepClone();
					foreach (JsonNode item in reply["rewardInfo"].AsArray())
						item["currentNum"] = (int)item["num"];
					break;
				}
				case 22107: // take every attachment not yet taken
				{
					JsonArray taken = new JsonArray();
					foreach (JsonNode mail in Player["mails"].AsArray())
					{
						if ((int)mail["isRecv"] == 1 || mail["rewardInfo"].AsArray().Count == 0)
							continue;
						mail["isRecv"] = 1;
						foreach (JsonNode item in mail["rewardInfo"].AsArray())
						{
							JsonNode entry = item.DeepClone();
							entry["currentNum"] = (int)item["num"];
							taken.Add(entry);
						}
					}
					if (taken.Count == 0)
						return Error4501(reply);
					reply["rewardInfo"] = taken;
					break;
				}
				case 22108: // delete the tab's mails (2 system, 3 personal) that are read, or all with delNoRead, but none with an attachment left to take
				{
					int tab = Int(fields, "type");
					JsonArray mails = Player["mails"].AsArray();
					for (int i = mails.Count - 1; i >= 0; i--)
					{
						int type = (int)mails[i]["type"];
						bool inTab = tab == 3 ? type <= 1000 : tab == 2 && type > 1000 && type <= 3000;
						bool untaken = (int)mails[i]["isRecv"] == 0 && mails[i]["rewardInfo"].AsArray().Count > 0;
						if (inTab && !untaken && ((int)mails[i]["isRead"] == 1 || Int(fields, "delNoRead") == 1))
							mails.RemoveAt(i);
					}
					break;
				}
				case 22104: // delete
					foreach (JsonNode id in fields["msgIds"]?.AsArray() ?? new JsonArray())
						Player["mails"].AsArray().Remove(FindMail(id.ToString()));
					break;
				case 22001: // friends and the requests to the player
					reply["friends"] = Player["friends"].DeepClone();
					reply["requestFriends"] = Player["friendRequests"].DeepClone();
					break;
				case 22014: // blacklist
					reply["blacklistInfo"] = new JsonArray();
					break;
				case 22004: // agree: each request named in ids becomes a friend
				{
					JsonArray added = new JsonArray();
					foreach (JsonNode id in fields["ids"]?.AsArray() ?? new JsonArray())
					{
						JsonNode request = FindByGpId(Player["friendRequests"].AsArray(), id.ToString());
						if (request == null)
							continue;
						Player["friendRequests"].AsArray().Remove(request);
						Player["friends"].AsArray().Add(request);
						added.Add(request.DeepClone());
					}
					reply["addFriends"] = added;
					break;
				}
				case 22005: // refuse
					foreach (JsonNode id in fields["ids"]?.AsArray() ?? new JsonArray())
						Player["friendRequests"].AsArray().Remove(FindByGpId(Player["friendRequests"].AsArray(), id.ToString()));
					break;
				case 23200: // chat poll: the channel lines
					reply["chat"] = Player["chats"].DeepClone();
					break;
				case 23201: // a chat line: kept with an id and the server's time; a channel line comes back with the channel's lines
				{
					JsonNode chat = fields["chat"] is JsonValue text ? JsonNode.Parse(text.ToString()) : fields["chat"]?.DeepClone();
					if (chat == null)
					{
						reply["sc"] = -2;
						break;
					}
					chat["id"] = Player["chats"].AsArray().Count + 1 + string.Empty;
					chat["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
					if (Int(chat.AsObject(), "type") == 4) // a private line goes to the friend's talk only
						break;
					Player["chats"].AsArray().Add(chat);
					reply["chat"] = Player["chats"].DeepClone();
					break;
				}
				case 21300: // arena: the player's standing and the ladder around the player's rank
				{
					JsonObject arena = Player["arena"].AsObject();
					foreach (string key in new[] { "rank", "battleTimes", "myTopRank", "hasBuyTimes", "streakingNum" })
						reply[key] = arena[key].DeepClone();
					reply["arenaRecoverTime"] = 0;
					reply["ranks"] = ArenaLadder(Str(fields, "gpId"));
					reply["arenaLogs"] = new JsonArray();
					reply["luckyRankInfoJa"] = new JsonArray();
					reply["luckyRankLastInfoJa"] = new JsonArray();
					break;
				}
				case 20011: // a rival's look and team
				{
					JsonNode rival = FindByGpId(Player["arena"]["rivals"].AsArray(), Str(fields, "targetGpId"));
					if (rival == null)
						return false;
					JsonObject info = rival.DeepClone().AsObject();
					info["icon"] = 1;
					info["level"] = 1;
					reply["targetInfo"] = info;
					reply["targetTeam"] = new JsonArray(1);
					JsonObject hero = new JsonObject();
					hero["charactorId"] = 1;
					hero["icon"] = 1;
					hero["level"] = 1;
					hero["star"] = 1;
					hero["nature"] = 1;
					reply["enemyInfo"] = new JsonArray(hero);
					break;
				}
				case 21301: // arena fight: the player's team against the rival's; a win swaps the two ranks
				{
					JsonObject arena = Player["arena"].AsObject();
					JsonNode rival = FindByGpId(arena["rivals"].AsArray(), Str(fields, "targetGpId"));
					if (rival == null)
						return false;
					if ((int)arena["battleTimes"] <= 0)
					{
						reply["sc"] = -1;
						break;
					}
					arena["battleTimes"] = (int)arena["battleTimes"] - 1;
					int rank = (int)arena["rank"], rivalRank = (int)rival["arenaRank"];
					if (rivalRank < rank)
					{
						arena["rank"] = rivalRank;
						rival["arenaRank"] = rank;
						if (rivalRank < (int)arena["myTopRank"])
							arena["myTopRank"] = rivalRank;
					}
					int seed = Environment.TickCount & 0xffff;
					JsonObject battle = new JsonObject();
					battle["battleId"] = "3_" + seed;
					battle["battleType"] = 3;
					battle["seed"] = seed;
					battle["seedAi"] = seed + 7;
					battle["attacks"] = new JsonArray(new JsonObject { ["members"] = Player["storyTeam"]?.DeepClone() ?? new JsonArray() });
					battle["defends"] = new JsonArray(new JsonObject { ["members"] = arena["rivalTeam"].DeepClone() });
					battle["param"] = new JsonObject();
					battle["battleInfo"] = new JsonObject();
					battle["isVideo"] = 0;
					battle["isRevert"] = 0;
					reply["battleParam"] = battle;
					reply["isWin"] = 1;
					reply["rank"] = arena["rank"].DeepClone();
					reply["rewardInfo"] = new JsonArray();
					break;
				}
				default:
					return AnswerGuild(code, fields, reply);
			}
			return true;
		}

		static bool Error4501(JsonObject reply)
		{
			reply["sc"] = 4501; // no such mail
			return true;
		}
	}
}
