// Stand-in for the game server: the commands of heroes, equipment, items, eidolons and team set-up, answered from the request's fields and the player's state.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static partial class GameServerStandIn
	{
		static bool AnswerHero(short code, JsonObject fields, JsonObject reply)
		{
			JsonObject teamInfo = (JsonObject)Profile["teamInfo"];
			switch (code)
			{
				case 25103: // save the attack team: team (6 unit ids, the hero among them), index, dragonId
				{
					JsonArray team = Team(fields);
					int index = Int(fields, "index");
					JsonArray teams = (JsonArray)teamInfo["attackTeams"];
					if (index < 0 || index >= teams.Count)
						return SetSc(reply, 4101); // TEAM_NOT_EXIST
					if (team == null || team.Count != 6)
						return SetSc(reply, 4103); // TEAM_MEMBER_NUMNOTFIT
					List<int> ids = team.Select(n => (int)n).ToList();
					if (!ids.Contains(HeroId()) || ids.Any(id => id != 0 && id != HeroId() && Eidolon(id) == null))
						return SetSc(reply, 4105); // TEAM_MEMBER_NOTEXIST
					teams[index] = new JsonArray(ids.Select(id => (JsonNode)id).ToArray());
					((JsonArray)teamInfo["attackTeamDragonIds"])[index] = Int(fields, "dragonId");
					reply["teamInfo"] = TeamInfo();
					break;
				}
				case 25105: // auto formation: the hero, then the strongest eidolons
				{
					int index = Int(fields, "index");
					JsonArray teams = (JsonArray)teamInfo["attackTeams"];
					if (index < 0 || index >= teams.Count)
						return SetSc(reply, 4101);
					List<int> ids = new List<int> { HeroId() };
					ids.AddRange(((JsonArray)Profile["eidolonInfo"]).OrderByDescending(e => (int)e["battleCombat"]).Take(5).Select(e => (int)e["eidolonId"]));
					while (ids.Count < 6)
						ids.Add(0);
					teams[index] = new JsonArray(ids.Select(id => (JsonNode)id).ToArray());
					reply["teamInfo"] = TeamInfo();
					break;
				}
				case 21116: // eidolon exp items: materials [{type, num}], eidolonId; exp per item from the game value eidolonExpTypeInfo
				{
					JsonObject eidolon = Eidolon(Int(fields, "eidolonId"));
					JsonObject material = (fields["materials"] as JsonArray)?.FirstOrDefault() as JsonObject;
					if (eidolon == null || material == null)
						return SetSc(reply, -2); // PARAM_ERROR
					int type = (int)material["type"], num = (int)material["num"];
					JsonObject item = BagItem(type);
					JsonObject expType = ((JsonArray)JsonNode.Parse(GameValue("eidolonExpTypeInfo"))).OfType<JsonObject>().FirstOrDefault(e => (int)e["type"] == type);
					if (expType == null || num <= 0)
						return SetSc(reply, -2);
					if (item == null || (int)item["currentNum"] < num)
						return SetSc(reply, 1007); // NOT_ENOUGH_EXP_BOOK
					item["currentNum"] = (int)item["currentNum"] - num;
					int exp = (int)eidolon["exp"] + num * (int)expType["exp"];
					int maxLevel = System.Math.Min((int)Profile["hero"]["level"], int.Parse(GameValue("eidolonMaxLevel")));
					eidolon["exp"] = exp;
					eidolon["level"] = ConfigRows("GameConfigEidolonLevelExp").Where(r => (int)r["exp"] <= exp && (int)r["level"] <= maxLevel).Max(r => (int)r["level"]);
					reply["eidolon"] = eidolon.DeepClone();
					reply["costInfo"] = new JsonArray(new JsonObject { ["type"] = type, ["num"] = -num, ["currentNum"] = (int)item["currentNum"] });
					break;
				}
				case 21105: // eidolon star: the costs of GameConfigEidolonAdvanceStar for the next star
				case 25003: // hero star: the costs of GameConfigHeroAdvanceStar
				{
					bool hero = code == 25003;
					JsonObject eidolon = hero ? (JsonObject)Profile["hero"] : Eidolon(Int(fields, "eidolonId"));
					if (eidolon == null)
						return SetSc(reply, -2);
					int star = (int)eidolon["star"] + 1;
					JsonObject config = hero ? ConfigRows("GameConfigHeroAdvanceStar").FirstOrDefault(r => (int)r["star"] == star)
						: ConfigRows("GameConfigEidolonAdvanceStar").FirstOrDefault(r => (int)r["eidolonId"] == (int)eidolon["eidolonId"] && (int)r["star"] == star);
					if (config == null || (int)eidolon["level"] < (int)config["levelLimit"])
						return SetSc(reply, 1015); // ERROR_STATE
					JsonArray costs = new JsonArray();
					foreach (JsonObject cost in (JsonArray)config["costInfo"])
					{
						JsonObject item = BagItem((int)cost["type"]);
						if (item == null || (int)item["currentNum"] < (int)cost["num"])
							return SetSc(reply, 1007);
					}
					foreach (JsonObject cost in (JsonArray)config["costInfo"])
					{
						JsonObject item = BagItem((int)cost["type"]);
						item["currentNum"] = (int)item["currentNum"] - (int)cost["num"];
						costs.Add(new JsonObject { ["type"] = (int)cost["type"], ["num"] = -(int)cost["num"], ["currentNum"] = (int)item["currentNum"] });
					}
					eidolon["star"] = star;
					reply[hero ? "hero" : "eidolon"] = eidolon.DeepClone();
					reply["costInfo"] = costs;
					break;
				}
				case 25001: // put on: the piece id moves from the bag (or another role) into the role's suit; the piece it replaces goes to the bag
				{
					JsonObject role = Role(Int(fields, "charactorId"));
					JsonObject piece = BagPiece(Str(fields, "id"));
					if (role == null || piece == null)
						return SetSc(reply, 1014); // NOT_EXISTS_ROW
					PutOn(role, piece);
					reply[role == Profile["hero"] ? "hero" : "eidolon"] = role.DeepClone();
					break;
				}
				case 25002: // take off: the role's piece of the category goes back to the bag
				{
					JsonObject role = Role(Int(fields, "charactorId"));
					JsonObject worn = role == null ? null : ((JsonArray)role["suit"]).OfType<JsonObject>().FirstOrDefault(e => Category(e) == Int(fields, "category"));
					if (worn == null)
						return SetSc(reply, 1014);
					((JsonArray)role["suit"]).Remove(worn);
					((JsonArray)Profile["equipments"]).Add(worn);
					reply[role == Profile["hero"] ? "hero" : "eidolon"] = role.DeepClone();
					break;
				}
				case 25012: // one-tap wear: each of the ids goes from the bag into the role's suit
				{
					JsonObject role = Role(Int(fields, "charactorId"));
					JsonArray ids = fields["ids"] as JsonArray;
					if (role == null || ids == null || ids.Any(id => BagPiece((string)id) == null))
						return SetSc(reply, 1014);
					foreach (JsonNode id in ids)
						PutOn(role, BagPiece((string)id));
					reply[role == Profile["hero"] ? "hero" : "eidolon"] = role.DeepClone();
					break;
				}
				case 25020: // dress: fashionIds is the hero's whole worn list, of owned fashions
				{
					JsonArray ids = fields["fashionIds"] as JsonArray;
					if (ids == null || ids.Any(id => !((JsonArray)Profile["fashionInfo"]).Any(f => (int)f["fashionId"] == (int)id)))
						return SetSc(reply, 1014);
					Profile["hero"]["fashionIds"] = ids.DeepClone();
					reply["hero"] = Profile["hero"].DeepClone();
					break;
				}
				default:
					return false;
			}
			return true;
		}

		static JsonObject Profile
		{
			get { return (JsonObject)Player["profile"]; }
		}

		static JsonObject BagItem(int type)
		{
			return ((JsonArray)Profile["bag"]).OfType<JsonObject>().FirstOrDefault(i => (int)i["type"] == type);
		}

		// The client's config tables, shipped in its data folder.
		static IEnumerable<JsonObject> ConfigRows(string table)
		{
			string file = System.IO.Path.Combine(UnityEngine.Application.dataPath, "Resources", table + ".json");
			return ((JsonArray)JsonNode.Parse(System.IO.File.ReadAllText(file))["root"]).OfType<JsonObject>();
		}

		static string GameValue(string key)
		{
			return (string)ConfigRows("GameConfigGameValue").First(r => (string)r["key"] == key)["value"];
		}

		static JsonObject Role(int id)
		{
			return id == HeroId() ? (JsonObject)Profile["hero"] : Eidolon(id);
		}

		static JsonObject BagPiece(string id)
		{
			return ((JsonArray)Profile["equipments"]).OfType<JsonObject>().FirstOrDefault(e => (string)e["id"] == id);
		}

		// The piece leaves the bag for the role's suit; the role's piece of its category goes to the bag.
		static void PutOn(JsonObject role, JsonObject piece)
		{
			JsonArray bag = (JsonArray)Profile["equipments"], suit = (JsonArray)role["suit"];
			JsonObject worn = suit.OfType<JsonObject>().FirstOrDefault(e => Category(e) == Category(piece));
			bag.Remove(piece);
			if (worn != null)
			{
				suit.Remove(worn);
				bag.Add(worn);
			}
			suit.Add(piece);
		}

		static int Category(JsonObject piece)
		{
			return (int)ConfigRows("GameConfigHeroEquipment").First(r => (int)r["type"] == (int)piece["equipmentId"])["category"];
		}

		static int HeroId()
		{
			return (int)Profile["hero"]["heroId"];
		}

		// A team's unit ids, sent as an array or as its JSON text.
		static JsonArray Team(JsonObject fields)
		{
			return fields["team"] as JsonArray ?? JsonNode.Parse(Str(fields, "team")) as JsonArray;
		}

		static JsonObject Eidolon(int id)
		{
			return ((JsonArray)Profile["eidolonInfo"]).OfType<JsonObject>().FirstOrDefault(e => (int)e["eidolonId"] == id);
		}

		// The team info with the combat of the default attack team: the sum of its members' combat.
		static JsonObject TeamInfo()
		{
			JsonObject teamInfo = (JsonObject)Profile["teamInfo"];
			int combat = 0;
			foreach (JsonNode id in (JsonArray)teamInfo["attackTeams"][(int)teamInfo["defauleAttackTeam"]])
			{
				if ((int)id == HeroId())
					combat += (int)Profile["hero"]["battleCombat"];
				else if (Eidolon((int)id) != null)
					combat += (int)Eidolon((int)id)["battleCombat"];
			}
			teamInfo["attackTeamCombat"] = combat;
			return (JsonObject)teamInfo.DeepClone();
		}
	}
}
