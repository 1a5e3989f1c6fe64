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
				case 22507: // soul crystal shop: its goods, refresh counts
				{
					JsonObject shop = (JsonObject)Player["eStoneShop"];
					foreach (var p in shop)
						reply[p.Key] = p.Value.DeepClone();
					break;
				}
				case 22500: // normal store: its goods, refresh count and seconds to the next refresh
				{
					JsonObject shop = (JsonObject)Player["normalShop"];
					foreach (var p in shop)
						reply[p.Key] = p.Value.DeepClone();
					reply["shopType"] = Int(fields, "shopType");
					break;
				}
				case 22506: // buy a soul crystal shop good: its price leaves the bag, the good goes in
				{
					JsonObject good = null;
					foreach (JsonNode row in (JsonArray)Player["eStoneShop"]["data"])
						if ((int)row["id"] == Int(fields, "id"))
							good = (JsonObject)row;
					int cost = good == null ? 0 : (int)good["currency"], currencyType = good == null ? 0 : (int)good["currencyType"];
					if (good == null || (int)good["isBuy"] == 1 || BagNum(currencyType) < cost)
					{
						reply["sc"] = -1; // refused: no such good, bought, or too little currency
						break;
					}
					good["isBuy"] = 1;
					reply["costInfo"] = new JsonArray(BagAdd(currencyType, -cost));
					reply["rewardInfo"] = new JsonArray(BagAdd((int)good["type"], (int)good["num"]));
					break;
				}
				case 301: // recharge goods
					reply["goods"] = Player["rechargeGoods"].DeepClone();
					break;
				case 302: // an order number for a good; the purchase itself stays unpaid
					reply["orderNo"] = Str(fields, "loginId") + "_" + Str(fields, "goodId");
					break;
				case 25200: // sign-in state of the month
				{
					JsonObject signIn = (JsonObject)Player["signIn"];
					foreach (var p in signIn)
						reply[p.Key] = p.Value.DeepClone();
					break;
				}
				case 25201: // sign in today: the day's reward goes into the bag
				{
					JsonObject signIn = (JsonObject)Player["signIn"];
					if ((int)signIn["todaySignInCount"] > 0)
					{
						reply["sc"] = -1; // refused: signed in today already
						break;
					}
					signIn["todaySignInCount"] = 1;
					signIn["countMonth"] = (int)signIn["countMonth"] + 1;
					reply["rewardInfo"] = new JsonArray(BagAdd((int)signIn["dayReward"]["type"], (int)signIn["dayReward"]["num"]));
					break;
				}
				default:
					return AnswerFish(code, fields, reply);
			}
			return true;
		}

		static int BagNum(int type)
		{
			JsonObject item = BagItem(type);
			return item == null ? 0 : (int)item["currentNum"];
		}

		// Changes the bag's count of a type; returns the change as the client reads it: type, num (the change), currentNum.
		static JsonObject BagAdd(int type, int num)
		{
			JsonObject item = BagItem(type);
			if (item == null)
			{
				item = new JsonObject { ["type"] = type, ["currentNum"] = 0 };
				((JsonArray)Profile["bag"]).Add(item);
			}
			item["currentNum"] = (int)item["currentNum"] + num;
			return new JsonObject { ["type"] = type, ["num"] = num, ["currentNum"] = item["currentNum"].DeepClone() };
		}
	}
}
