// Stand-in for the game server: the commands of story, stages, battles, dark cave, nightmare and the world map, answered from the request's fields and the player's state.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static partial class GameServerStandIn
	{
		static bool AnswerWorld(short code, JsonObject fields, JsonObject reply)
		{
			switch (code)
			{
				case 21201: // story stage fight: the player's team against the stage's monsters
				{
					int storyId = Int(fields, "storyId");
					JsonObject info = new JsonObject();
					info["storyId"] = storyId;
					info["maxTurns"] = 30;
					reply["battleParam"] = Battle(1, info);
					break;
				}
				case 21209: // story stage end: a win records the stage with its stars
				{
					int storyId = Int(fields, "storyId");
					bool win = fields["battleResult"] is JsonObject result && Int(result, "isWin") == 1;
					reply["isCheckSuccess"] = 1;
					reply["isWin"] = win ? 1 : 0;
					if (win)
					{
						JsonObject story = new JsonObject();
						story["id"] = storyId;
						story["stn"] = 3;
						story["twc"] = 1;
						story["ot"] = 1;
						JsonArray unlocked = (JsonArray)Player["profile"]["unlockStoryInfo"];
						for (int i = unlocked.Count - 1; i >= 0; i--)
							if (Int((JsonObject)unlocked[i], "id") == storyId)
								unlocked.RemoveAt(i);
						unlocked.Add(story.DeepClone());
						reply["unlockStory"] = story;
					}
					break;
				}
				case 29000: // dark cave: the player's floors and counts
				{
					JsonObject cave = (JsonObject)Player["darkCave"];
					foreach (var pair in cave)
						reply[pair.Key] = pair.Value.DeepClone();
					reply["nextSweepTime"] = 0;
					reply["totalSweepTime"] = 0;
					reply["finishSweepCount"] = 0;
					break;
				}
				case 29010: // dark cave floor's enemy: the monsters' lineup, as a battle on the floor would meet them
				{
					JsonArray infos = new JsonArray();
					JsonArray team = new JsonArray(0, 0, 0, 0, 0, 0);
					foreach (JsonNode member in (JsonArray)Player["storyMonsters"])
					{
						int id = (int)member["connectId"];
						infos.Add(new JsonObject { ["charactorId"] = id, ["icon"] = id, ["pos"] = member["pos"].DeepClone(), ["star"] = 1, ["level"] = 1, ["nature"] = member["nature"].DeepClone(), ["equipmentIds"] = new JsonArray() });
						team[(int)member["pos"]] = id;
					}
					reply["enemyTeamInfo"] = new JsonObject { ["teamInfo"] = infos, ["team"] = team, ["battleCombat"] = 0 };
					break;
				}
				case 25104: // save the dark cave team: team (6 unit ids), dragonId; the reply carries its combat
				{
					JsonArray team = Team(fields);
					int combat = 0;
					foreach (JsonNode id in team)
					{
						if ((int)id == HeroId())
							combat += (int)Profile["hero"]["battleCombat"];
						else if (Eidolon((int)id) != null)
							combat += (int)Eidolon((int)id)["battleCombat"];
					}
					reply["teamInfo"] = new JsonObject { ["darkCaveTeam"] = team.DeepClone(), ["darkCaveTeamCombat"] = combat, ["darkCaveTeamDragonId"] = Int(fields, "dragonId") };
					break;
				}
				case 29002: // dark cave fight on the current floor: the team against the floor's monsters
				{
					JsonObject info = new JsonObject();
					info["maxTurns"] = 30;
					reply["battleParam"] = Battle(21, info);
					break;
				}
				case 29003: // dark cave fight end: a win clears the floor, the next one is current
				{
					JsonObject cave = (JsonObject)Player["darkCave"];
					bool win = fields["battleResult"] is JsonObject result && Int(result, "isWin") == 1;
					reply["isWin"] = win ? 1 : 0;
					reply["rewardInfo"] = new JsonArray();
					if (win)
					{
						int caveId = Int(fields, "caveId");
						cave["curCaveId"] = caveId + 1;
						cave["maxCaveId"] = System.Math.Max(caveId, (int)cave["maxCaveId"]);
					}
					break;
				}
				case 29722: // nightmare solo fight on a level the player has open: the team's hero against the monsters (storyMonsters)
				{
					int storyId = Int(fields, "storyId");
					JsonObject level = ConfigRows("GameConfigNightmare").FirstOrDefault(r => (int)r["storyId"] == storyId);
					if (level == null)
						return false;
					if (storyId > NightmareCurStoryId((int)level["storyType"]))
						return SetSc(reply, 8945); // STORY_NOT_UNLOCK
					JsonArray team = Team(fields);
					// The stand-in holds a battle form for the hero only (storyTeam's hero): it stands where the team puts it.
					int heroPos = team.Select(id => (int)id).ToList().IndexOf(HeroId());
					JsonArray attackers = new JsonArray();
					if (heroPos >= 0)
					{
						JsonObject hero = (JsonObject)((JsonArray)Player["storyTeam"]).First(m => (int)m["isHero"] == 1).DeepClone();
						hero["pos"] = heroPos;
						attackers.Add(hero);
					}
					JsonObject info = new JsonObject();
					info["storyId"] = storyId;
					info["maxTurns"] = 30;
					JsonObject battle = Battle(22, info);
					battle["attacks"] = new JsonArray(new JsonObject { ["members"] = attackers });
					Player["nightmareFight"] = storyId;
					reply["battleParam"] = battle;
					reply["isWin"] = 0; // the client plays the fight and its end (29724) tells the result
					reply["battleRewardInfo"] = new JsonArray();
					break;
				}
				case 29724: // nightmare solo fight end: a win clears the level, the type's next level opens
				{
					int storyId = (int)Player["nightmareFight"];
					bool win = storyId != 0 && fields["battleResult"] is JsonObject result && Int(result, "isWin") == 1;
					if (win)
					{
						string type = ConfigRows("GameConfigNightmare").First(r => (int)r["storyId"] == storyId)["storyType"].ToString();
						JsonObject cleared = (JsonObject)Profile["nightmareInfo"];
						cleared[type] = Math.Max(storyId, cleared[type] == null ? 0 : (int)cleared[type]);
					}
					else
						Player["nightmareFight"] = 0;
					reply["isCheckSuccess"] = 1;
					reply["isWin"] = win ? 1 : 0;
					reply["nightmareInfo"] = Profile["nightmareInfo"].DeepClone();
					reply["nightmareCount"] = Profile["nightmareCount"].DeepClone();
					reply["nightmareBuyCount"] = Profile["nightmareBuyCount"].DeepClone();
					reply["battleRewardInfo"] = new JsonArray();
					break;
				}
				case 29721: // nightmare reward of the level won: one of the day's counts used
				{
					int remain = (int)Profile["nightmareBuyCount"] + int.Parse(GameValue("nightmareDailyCount")) - (int)Profile["nightmareCount"];
					if ((int)Player["nightmareFight"] == 0 || remain <= 0)
						return SetSc(reply, -1); // no level won, or no count left
					Player["nightmareFight"] = 0;
					Profile["nightmareCount"] = (int)Profile["nightmareCount"] + 1;
					reply["nightmareCount"] = Profile["nightmareCount"].DeepClone();
					break;
				}
				case 20023: // the role's position on the main map: nothing to answer
					break;
				case 20022: // other players on the main map: none in this stand-in
					reply["playerPointJa"] = new JsonArray();
					break;
				default:
					return false;
			}
			return true;
		}

		// The nightmare level the player may fight next in a type: its first level, or the one after the last cleared (GameConfigNightmare's order).
		static int NightmareCurStoryId(int type)
		{
			JsonObject[] levels = ConfigRows("GameConfigNightmare").ToArray();
			JsonNode cleared = Profile["nightmareInfo"][type.ToString()];
			int index = cleared == null ? -1 : Array.FindIndex(levels, r => (int)r["storyId"] == (int)cleared);
			if (index < 0)
				return levels.Where(r => (int)r["storyType"] == type).Min(r => (int)r["storyId"]);
			return (int)levels[Math.Min(index + 1, levels.Length - 1)]["storyId"];
		}

		// A battle's parameters: the player's team (storyTeam) attacks the monsters (storyMonsters), with a fresh seed.
		static JsonObject Battle(int battleType, JsonObject info)
		{
			int seed = Environment.TickCount & 0xffff;
			JsonObject battle = new JsonObject();
			battle["battleId"] = battleType + "_" + seed;
			battle["battleType"] = battleType;
			battle["seed"] = seed;
			battle["seedAi"] = seed + 7;
			battle["attacks"] = new JsonArray(new JsonObject { ["members"] = Player["storyTeam"].DeepClone() });
			battle["defends"] = new JsonArray(new JsonObject { ["members"] = Player["storyMonsters"].DeepClone() });
			battle["param"] = new JsonObject();
			battle["battleInfo"] = info;
			battle["isVideo"] = 0;
			battle["isRevert"] = 0;
			return battle;
		}
	}
}
