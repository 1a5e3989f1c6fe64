// Stand-in for the game server: the commands of stores, VIP, activities, the guide and fishing, answered from the request's fields and the player's state.
using System.Text.Json.Nodes;

namespace GameServer
{
	public static partial class GameServerStandIn
	{
		static bool AnswerStore(short code, JsonObject fields, JsonObject reply)
		{
			switch (code)
			{
				default: return AnswerFish(code, fields, reply);
			}
			return true;
		}
	}
}
