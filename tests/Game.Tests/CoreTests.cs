using System;
using System.IO;
using JsonCSTool;
using UnityEngine;
using Xunit;

public class CoreTests
{
	static readonly string RunDir = Path.Combine(Path.GetTempPath(), "core-tests-" + Guid.NewGuid().ToString("N"));

	public CoreTests()
	{
		Environment.SetEnvironmentVariable("GAME_RUN_DIR", RunDir);
	}

	static string StartApplicationManager()
	{
		GameObject go = new GameObject("ApplicationManager");
		string id = go.AddComponent<ApplicationManager>().GetUniqueId();
		UnityEngine.Object.DestroyImmediate(go);
		return id;
	}

	static string StoredId()
	{
		return BJUtility.ReadJsonFromFile("AppData").Get("uniqueId").GetString();
	}

	[Fact]
	public void DeviceIdIsKeptAcrossStartsAndABlankStoredIdIsReplaced()
	{
		BJUtility.RemoveSomeFile("AppData");
		string first = StartApplicationManager();
		Assert.False(string.IsNullOrEmpty(first));
		Assert.Equal(first, StoredId());
		Assert.Equal(first, StartApplicationManager());

		JsonValue blank = JsonValue.Object();
		blank.Add("uniqueId", "   ");
		BJUtility.WriteJsonToFile(blank, "AppData");
		string replaced = StartApplicationManager();
		Assert.False(string.IsNullOrWhiteSpace(replaced));
		Assert.Equal(replaced, StoredId());
	}

	[Fact]
	public void LanguageTableIsLoadedAndKeysLookedUp()
	{
		LanguageManager lang = LanguageManager.GetInstance();
		string prefix = LanguageManager.LANGUAGE_PREFIX_CONFIG_NAME + lang.GetLanguageSuffix() + "_";
		TestSupport.WriteConfig(LanguageManager.CONFIG_FILE_NAME, "[{\"configId\":\"" + prefix + "1\"},{\"configId\":\"" + prefix + "2\"}]");
		TestSupport.WriteConfig(prefix + "1", "{\"root\":[{\"key\":\"core_hello\",\"name\":\"Hello\\\\nthere\"},{\"key\":\"0Li\",\"name\":\"Li\"}]}");
		TestSupport.WriteConfig(prefix + "2", "{\"root\":[{\"key\":\"core_hello\",\"name\":\"Second\"},{\"key\":\"core_part2\",\"name\":\"Two\"}]}");

		TestSupport.Run(lang.Init());

		Assert.Equal("Hello\nthere", lang.GetText("core_hello"));
		Assert.Equal("Two", lang.GetText("core_part2"));
		Assert.Equal("core_missing", lang.GetText("core_missing"));
		Assert.Equal("fallback", lang.GetText("core_missing", "fallback"));
		Assert.Equal(string.Empty, lang.GetText(null));
		Assert.Equal("0Li", lang.GetRandomSingleName());

		File.Delete(ConfigFileManager.ConfigRootPath() + LanguageManager.CONFIG_FILE_NAME + ".json");
		TestSupport.Run(lang.Init());
		Assert.Equal("core_hello", lang.GetText("core_hello"));
	}

	[Fact]
	public void JsonValueParsesReadsAndWritesBack()
	{
		JsonValue json = JsonUtility.ToObject("{\"a\":1,\"b\":\"7\",\"c\":[1.5,true,null],\"d\":{\"e\":\"x\"}}");
		Assert.Equal(1, json.Get("a").GetInt());
		Assert.Equal(7, json.Get("b").GetInt());
		Assert.Equal(1.5f, json.Get("c").Get(0).GetFloat());
		Assert.True(json.Get("c").Get(1).GetBoolean());
		Assert.True(json.Get("c").Get(2).IsNull());
		Assert.Equal(3, json.Get("c").GetLength());
		Assert.Equal("x", json.Get("d").Get("e").GetString());

		JsonValue missing = json.Get("nope").Get(3).Get("deeper");
		Assert.True(missing.IsNull());
		Assert.Equal(0, missing.GetInt());
		Assert.Equal(string.Empty, missing.GetString());
		Assert.Empty(missing.GetKeys());

		JsonValue built = JsonValue.Object();
		built.Add("n", 5);
		built.Add("inner", json.Get("d"));
		JsonValue list = JsonValue.Array();
		list.Add("s");
		list.Add(2.5f);
		built.Add("list", list);
		Assert.Equal("{\"n\":5,\"inner\":{\"e\":\"x\"},\"list\":[\"s\",2.5]}", JsonUtility.ToString(built));
		Assert.Equal(JsonUtility.ToString(built), JsonUtility.ToString(JsonUtility.ToObject(JsonUtility.ToString(built))));

		Assert.True(JsonUtility.ToObject("{broken").IsNull());
		Assert.True(JsonUtility.ToObject(string.Empty).IsNull());
	}

	[Fact]
	public void GameValuesFillFieldsAndLookups()
	{
		string dir = Path.Combine(Application.persistentDataPath, "Configs");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, GlobalConfig.GAME_VALUE_CONFIG + ".json"),
			"{\"root\":[{\"key\":\"friendMaxCount\",\"value\":\"50\"},{\"key\":\"isFakeHide\",\"value\":\"1\"}," +
			"{\"key\":\"battleSpeedUpRates\",\"value\":\"[1,1.5,2]\"},{\"key\":\"signInRepairCostMoneyList\",\"value\":\"[10,20,40]\"}," +
			"{\"key\":\"goldMineUnitSeconds\",\"value\":\"60\"},{\"key\":\"localMsgMaxCount\",\"value\":\"{\\\"1\\\":30}\"}]}");
		GlobalConfig config = GlobalConfig.GetInstance();
		try
		{
			TestSupport.Run(config.Init());
			Assert.Equal(50, GlobalConfig.friendMaxCount);
			Assert.True(config.isFakeHide);
			Assert.Equal(new[] { 1f, 1.5f, 2f }, config.battleSpeedUpRates);
			Assert.Equal(30, config.localMsgMaxCount[ChatType.World]);
			Assert.Equal(60, config.GetGoldParam().goldMineUnitSeconds);
			Assert.Equal(0, config.GetGoldParam().goldMineMaxAccumulateCoin);
			Assert.Equal(3, config.GetSignInRepairCostMoneyListCount());
			Assert.Equal(20, config.GetSignInRepairCostMoneyList(1));
			Assert.Equal(40, config.GetSignInRepairCostMoneyList(3));
			Assert.Equal(string.Empty, config.GetGameValueByKey("noSuchKey"));
			Assert.Equal(7, config.GetGameIntByKey("noSuchKey", 7));
		}
		finally
		{
			File.Delete(Path.Combine(dir, GlobalConfig.GAME_VALUE_CONFIG + ".json"));
			TestSupport.Run(config.Init());
		}
	}
}
