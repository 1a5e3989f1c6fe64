using JsonCSTool;
using UnityEngine;
using Xunit;

[Collection("net")]
public class CoreTests
{
	static string StartWithStoredId(string stored)
	{
		JsonValue json = JsonValue.Object();
		json.Add("uniqueId", stored);
		BJUtility.WriteJsonToFile(json, "AppData");
		PlayerLoop.Reset();
		Program.CreateStartupScene();
		return ApplicationManager.GetInstance().GetUniqueId();
	}

	// The startup scene's ApplicationManager keeps the stored device id; a blank one is replaced and stored.
	[Fact]
	public void StoredDeviceIdIsKeptAndABlankOneReplaced()
	{
		TestSupport.StartFresh();
		Assert.Equal("device-1", StartWithStoredId("device-1"));
		string replaced = StartWithStoredId("   ");
		Assert.False(string.IsNullOrWhiteSpace(replaced));
		Assert.Equal(replaced, BJUtility.ReadJsonFromFile("AppData").Get("uniqueId").GetString());
	}

	// The start loads the shipped part; the language parts load in order (the first part wins a key),
	// texts are unescaped, a key starting with 0 joins the name pool, and a key no part holds shows as itself.
	[Fact]
	public void LanguagePartsLoadAndKeysLookedUp()
	{
		TestSupport.StartFresh();
		LanguageManager lang = LanguageManager.GetInstance();
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("loginBtn") != null));
		Assert.Equal("请输入账号", lang.GetText(LanguageLoginFailKey.dialog_sign_up_fail_14_notify.ToString()));
		string prefix = LanguageManager.LANGUAGE_PREFIX_CONFIG_NAME + lang.GetLanguageSuffix() + "_";
		TestSupport.WriteConfig(LanguageManager.CONFIG_FILE_NAME, "[{\"configId\":\"" + prefix + "1\"},{\"configId\":\"" + prefix + "2\"}]");
		TestSupport.WriteConfig(prefix + "1", "{\"root\":[{\"key\":\"core_hello\",\"name\":\"Hello\\\\nthere\"},{\"key\":\"0Li\",\"name\":\"Li\"}]}");
		TestSupport.WriteConfig(prefix + "2", "{\"root\":[{\"key\":\"core_hello\",\"name\":\"Second\"},{\"key\":\"core_part2\",\"name\":\"Two\"}]}");

		TestSupport.Run(lang.Init());

		Assert.Equal("Hello\nthere", lang.GetText("core_hello"));
		Assert.Equal("Two", lang.GetText("core_part2"));
		Assert.Equal("core_missing", lang.GetText("core_missing"));
		Assert.Equal("0Li", lang.GetRandomSingleName());
	}
}
