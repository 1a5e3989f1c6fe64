// Stand-in for the game server: the commands of story, stages, battles, dark cave, nightmare and the world map, answered from the request's fields and the player's state.
using System;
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
