// Stand-in for the game server: the commands of story, stages, battles, dark cave, nightmare and the world map, answered from the request's fields and the player's state.
using System.Text.Json.Nodes;

namespace GameServer
{
	public static partial class GameServerStandIn
	{
		static bool AnswerWorld(short code, JsonObject fields, JsonObject reply)
		{
			switch (code)
			{
				default:
					return false;
			}
			return true;
		}
	}
}
