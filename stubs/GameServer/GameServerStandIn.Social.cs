// Stand-in for the game server: the commands of guild, friends, chat, mail and arena, answered from the request's fields and the player's state.
using System.Text.Json.Nodes;

namespace GameServer
{
	public static partial class GameServerStandIn
	{
		static bool AnswerSocial(short code, JsonObject fields, JsonObject reply)
		{
			switch (code)
			{
				default:
					return AnswerGuild(code, fields, reply);
			}
			return true;
		}
	}
}
