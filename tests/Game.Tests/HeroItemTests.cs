using System.Collections;
using System.IO;
using Base;
using JsonCSTool;
using UnityEngine;
using Xunit;

// Job 9: heroes, equipment and items, filled from config tables and the server's player snapshot.
public class HeroItemTests
{
	// Tables read through BJUtility.LoadJsonConfig.
	static string TablePath(string name)
	{
		return BJUtility.GetWritablePath("Configs/" + name + ".json");
	}

	static void WriteConfig(string name, string rows)
	{
		TestSupport.WriteConfig(name, "{\"root\":" + rows + "}");
	}

	static void DeleteConfig(params string[] names)
	{
		foreach (string name in names)
		{
			File.Delete(TablePath(name));
		}
	}

	// L# managers are bound to a scene object by class name, which RefEnv resolves.
	static void CreateLSharp(string className)
	{
		if (RefEnv.Instance == null)
		{
			new GameObject("RefEnv").AddComponent<RefEnv>();
		}
		BaseBehavior.Create(new GameObject(className), className);
	}

	static HeroManager StartHeroManager()
	{
		// Only this test's managers hear the snapshot, not those a run from the start left listening.
		EventNotificationCenter.GetInstance().Cleanup();
		WriteConfig("GameConfigHero", "[{\"heroId\":2,\"nature\":1,\"isLong\":0,\"desc\":\"d\",\"skills\":\"[]\",\"battleType\":1}]");
		WriteConfig("GameConfigHeroEquipment", "[{\"type\":800001,\"category\":1,\"star\":3,\"suitId\":11,\"levelLimit\":1,\"extraPropNum\":0,"
			+ "\"fusionEquipmentNum\":0,\"recyclingRewardInfo\":\"[]\",\"composeCostInfo\":\"[]\"},"
			+ "{\"type\":800002,\"category\":2,\"star\":4,\"suitId\":11,\"levelLimit\":1,\"extraPropNum\":0,"
			+ "\"fusionEquipmentNum\":0,\"recyclingRewardInfo\":\"[]\",\"composeCostInfo\":\"[]\"}]");
		WriteConfig("GameConfigHeroSuit", "[{\"suitId\":11,\"name\":\"s\",\"heroId\":2,\"nature\":1,\"skillId\":0,\"skills\":\"[31,32]\",\"maxStar\":5}]");
		WriteConfig("GameConfigHeroHonor", "[{\"id\":7,\"name\":\"h\",\"icon\":\"1\",\"unlockType1\":0,\"unlockVal1\":0,\"unlockType2\":1001,\"unlockVal2\":30,"
			+ "\"strengthenInfo\":\"{}\",\"collectStrengthenInfo\":\"{}\"}]");
		// The host puts HeroManager on the startup scene's manager object; Start makes it the instance.
		HeroManager manager = new GameObject("HeroManager").AddComponent<HeroManager>();
		manager.Start();
		TestSupport.Run(manager.Init());
		return manager;
	}

	static string Equipment(string id, int type, int step)
	{
		return "{\"id\":\"" + id + "\",\"equipmentId\":" + type + ",\"step\":" + step + ",\"star\":3,\"exp\":0,\"level\":1,\"extraProp\":{}}";
	}

	const string Profile = "{\"hero\":{\"heroId\":2,\"level\":30,\"star\":3,\"exp\":10,\"nature\":1,\"battleCombat\":900,"
		+ "\"battlePropGiftIndexInfo\":[],\"suit\":[" + "{\"id\":\"w1\",\"equipmentId\":800001,\"step\":5,\"star\":3,\"exp\":0,\"level\":1,\"extraProp\":{}}" + ",null]},"
		+ "\"equipments\":[" + "{\"id\":\"b1\",\"equipmentId\":800002,\"step\":1,\"star\":4,\"exp\":0,\"level\":1,\"extraProp\":{}}" + "],"
		+ "\"eidolonInfo\":[],\"openHonorIds\":[7],\"useHonorId\":7,\"tempBackpackEndTime\":123456}";

	// Job 9: the player snapshot fills the hero, its worn equipment and the bag.
	[Fact]
	public void HeroAndEquipmentComeFromPlayerSnapshot()
	{
		HeroManager manager = StartHeroManager();
		try
		{
			EventNotificationCenter.GetInstance().Broadcast<JsonValue>("fetch_player_info", JsonValue.Parse(Profile));
			Assert.Equal(30, manager.GetHeroInfo().GetLevel());
			Assert.Equal(2, manager.GetHeroInfo().GetCharactorId());
			HeroEquipmentInfo worn = manager.GetHeroInfoById("w1");
			Assert.Equal(800001, worn.GetEquipmentId());
			Assert.Equal(new[] { 31, 32 }, worn.GetSuitSkillIdList().ToArray());
			Assert.Equal(1, worn.GetEquipmentCategroyInt());
			Assert.Same(worn, manager.GetEquipmentInfoById(2)[1]);
			Assert.Equal(800002, manager.GetHeroInfoById("b1").GetEquipmentId());
			Assert.True(manager.GetHeroEquipmentData().ContainsKey("b1"));
			Assert.False(manager.GetHeroEquipmentData().ContainsKey("w1"));
			// An equipment id the player does not have, or an empty suit slot, gives no piece.
			Assert.Null(manager.GetHeroInfoById("missing"));
			Assert.Null(manager.GetEquipmentInfoById(2)[2]);
		}
		finally
		{
			manager.Clear();
			DeleteConfig("GameConfigHero", "GameConfigHeroEquipment", "GameConfigHeroSuit", "GameConfigHeroHonor");
		}
	}

	// Job 9: the warehouse manager reads the price table and the temp bag end time from the snapshot.
	[Fact]
	public void WarehousePricesAndTempBagTime()
	{
		EventNotificationCenter.GetInstance().Cleanup();
		WriteConfig("GameConfigItemPrice", "[{\"itemId\":3011,\"guideIds\":\"\",\"currencyType\":1001,\"price\":50,\"quality\":3,\"levelLimit\":1}]");
		CreateLSharp("Base.WarehouseManager");
		WarehouseManager manager = WarehouseManager.GetInstance();
		try
		{
			TestSupport.Run(manager.Init());
			EventNotificationCenter.GetInstance().Broadcast<JsonValue>("fetch_player_info", JsonValue.Parse("{\"tempBackpackEndTime\":123456}"));
			Assert.Equal(123456, manager.GetCountdown());
			Assert.Equal(50, manager.GetItemPrice(3011));
			Assert.Equal(1001, manager.GetItemCurrencyType(3011, null));
			// An item with no price row sells for nothing and keeps its label colour.
			Assert.Equal(0, manager.GetItemPrice(3012));
			UILabel label = new GameObject("name").AddComponent<UILabel>();
			label.color = Color.white;
			manager.RefreshItemNameLabColor(label, 3012);
			Assert.Equal(Color.white, label.color);
		}
		finally
		{
			manager.Clear();
			DeleteConfig("GameConfigItemPrice");
		}
	}

	// Item ids fall into kinds by range; ids outside every range are None.
	[Fact]
	public void ItemKindFollowsIdRange()
	{
		Assert.Equal(ItemIdType.Currency, GuildCommonFunc.GetItemTypeFromId(1002));
		Assert.Equal(ItemIdType.Eidolon, GuildCommonFunc.GetItemTypeFromId(70000));
		Assert.Equal(ItemIdType.Equipment, GuildCommonFunc.GetItemTypeFromId(809999));
		Assert.Equal(ItemIdType.ExpPotion, GuildCommonFunc.GetItemTypeFromId(3015));
		Assert.Equal(ItemIdType.PpPotion, GuildCommonFunc.GetItemTypeFromId(3041));
		Assert.Equal(ItemIdType.HonorItem, GuildCommonFunc.GetItemTypeFromId(3105));
		Assert.Equal(ItemIdType.None, GuildCommonFunc.GetItemTypeFromId(3020));
	}

	// Job 9: costumes come from the fashion table (read through its converter) and the owned list from the snapshot.
	[Fact]
	public void FashionTableAndOwnedCostumes()
	{
		// The fashion table is read through DorberioDataManager from the config download folder.
		string fashionPath = ConfigFileManager.ConfigRootPath() + "GameConfigFashion.json";
		Directory.CreateDirectory(ConfigFileManager.ConfigRootPath());
		File.WriteAllText(fashionPath, "{\"root\":" + "[{\"id\":830001,\"type\":2,\"quality\":4,\"trasformatInfo\":\"[{\\\"type\\\":8100,\\\"num\\\":2}]\",\"modelConnectInfo\":\"[5,6]\"},"
			+ "{\"id\":830002,\"type\":3,\"quality\":2,\"trasformatInfo\":null,\"modelConnectInfo\":[7]}]" + "}");
		foreach (string empty in new[] { "GameConfigFashionLevel", "GameConfigFashionExtra", "GameConfigFashionGroup" })
		{
			File.WriteAllText(ConfigFileManager.ConfigRootPath() + empty + ".json", "{\"root\":[]}");
		}
		EventNotificationCenter.GetInstance().Cleanup();
		CreateLSharp("Base.FashionManager");
		FashionManager manager = FashionManager.GetInstance();
		try
		{
			TestSupport.Run(manager.Init());
			EventNotificationCenter.GetInstance().Broadcast<JsonValue>("fetch_player_info", JsonValue.Parse("{\"fashionInfo\":[{\"fashionId\":830001,\"level\":3}]}"));
			FashionConfig config = manager.GetFashionConfig(830001);
			Assert.Equal(2, config.GetType());
			Assert.Equal(4, config.GetQuality());
			Assert.Equal(8100, config.GetTransformatInfo().Get(0).Get("type").GetInt());
			Assert.Equal(new[] { 5, 6 }, config.GetModelConnectInfo().ToArray());
			Assert.Equal(new[] { 7 }, manager.GetFashionConfig(830002).GetModelConnectInfo().ToArray());
			Assert.True(manager.GetFashionConfig(830002).GetTransformatInfo().IsNull());
			Assert.Equal(3, manager.GetFashionInfo(830001).GetLv());
			Assert.Null(manager.GetFashionInfo(830002));
		}
		finally
		{
			manager.Clear();
			foreach (string name in new[] { "GameConfigFashion", "GameConfigFashionLevel", "GameConfigFashionExtra", "GameConfigFashionGroup" })
			{
				File.Delete(ConfigFileManager.ConfigRootPath() + name + ".json");
			}
		}
	}
}
