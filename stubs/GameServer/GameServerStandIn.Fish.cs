// Stand-in for the game server: the guide's end (20010), the festival screen's data (23016) and the fishing game's start, commit and ranks (29110-29113), answered from the request's fields and the player's state.
using System.Text.Json.Nodes;

namespace GameServer
{
	public static partial class GameServerStandIn
	{
		// Player["guide"]: the guidInfo list of the login profile, one {guideId, guideStep, guideIsEnd} a task the player has ended.
		// Player["fish"]: the day's play counts, the run being played and the best score (-1: no run committed yet).
		static bool AnswerFish(short code, JsonObject fields, JsonObject reply)
		{
			JsonObject fish = Player["fish"].AsObject();
			switch (code)
			{
				case 20010: // GUIDE_END: the task is kept ended
					Player["guide"].AsArray().Add(new JsonObject { ["guideId"] = Int(fields, "guideId"), ["guideStep"] = 0, ["guideIsEnd"] = 1 });
					break;
				case 23016: // FESTIVAL_REQUEST_DATA: the festival's tasks, none done
					reply["operateEventJa"] = new JsonArray();
					break;
				case 29110: // ON_FISH_START: a new run takes one play
					if (Str(fish, "run").Length > 0)
					{
						reply["sc"] = 8628; // FISH_STATE_RUNNING
						break;
					}
					fish["usedFishGameCount"] = Int(fish, "usedFishGameCount") + 1;
					fish["run"] = "fish" + Int(fish, "usedFishGameCount");
					reply["id"] = Str(fish, "run");
					reply["sceneId"] = Int(fields, "sceneId");
					reply["usedFishGameCount"] = Int(fish, "usedFishGameCount");
					reply["boughtFishGameCount"] = Int(fish, "boughtFishGameCount");
					break;
				case 29111: // ON_FISH_COMMIT: the run's score counts once, the best one is ranked
					if (Str(fields, "id") != Str(fish, "run"))
					{
						reply["sc"] = 8629; // FISH_LOG_ID_ERROR
						break;
					}
					fish["run"] = "";
					if (Int(fields, "score") > Int(fish, "best"))
						fish["best"] = Int(fields, "score");
					reply["score"] = Int(fields, "score");
					reply["coin"] = 0;
					break;
				case 29112: // ON_FISH_RANK: the player is the only one ranked, once a run is committed
					reply["rankInfo"] = new JsonArray();
					reply["myRank"] = -1;
					if (Int(fish, "best") >= 0)
					{
						reply["rankInfo"].AsArray().Add(new JsonObject { ["name"] = Str(fields, "gpId"), ["score"] = Int(fish, "best") });
						reply["myRank"] = 1;
						reply["myScore"] = Int(fish, "best");
					}
					break;
				default:
					return false;
			}
			return true;
		}
	}
}
