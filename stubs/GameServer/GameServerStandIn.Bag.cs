// Stand-in for the game server: the bag's commands (use an item, sell an item), answered from the request's fields and the player's state.
using System.Text.Json.Nodes;

namespace GameServer
{
	public static partial class GameServerStandIn
	{
		static bool AnswerBag(short code, JsonObject fields, JsonObject reply)
		{
			switch (code)
			{
				case 20016: // use items: they leave the bag, what each grants ("itemUse") goes in
					return Exchange(Int(fields, "materialType"), Int(fields, "num"), Player["itemUse"], reply);
				case 28300: // sell items: they leave the bag, their price ("itemPrices") goes in
					return Exchange(Int(fields, "itemId"), Int(fields, "itemNum"), Player["itemPrices"], reply);
				default:
					return false;
			}
		}

		// Takes num of type from the bag and gives num times its row of the table; refused when the type has no row or fewer are held.
		static bool Exchange(int type, int num, JsonNode table, JsonObject reply)
		{
			JsonNode row = table?[type.ToString()];
			if (row == null || num <= 0 || BagNum(type) < num)
				return SetSc(reply, -1);
			reply["costInfo"] = new JsonArray(BagAdd(type, -num));
			reply["rewardInfo"] = new JsonArray(BagAdd((int)row["type"], num * (int)row["num"]));
			return true;
		}
	}
}
