// Stand-in for the game server: the commands of heroes, equipment, items, eidolons and team set-up, answered from the request's fields and the player's state.
using System.Text.Json.Nodes;

namespace GameServer
{
	public static partial class GameServerStandIn
	{
		static bool AnswerHero(short code, JsonObject fields, JsonObject reply)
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
