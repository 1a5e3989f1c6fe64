using System;
using System.IO;
using System.Linq;
using JsonCSTool;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// Job 11, guild: from the main screen to the guild's screens and the created guild's member list.
[Collection("net")]
public class GuildJobTests
{
	// SCRATCH until the main screen lands: the scene's managers, the UI root, the modules and the player's profile.
	static void Enter()
	{
		PlayerLoop.Reset();
		Application.logMessageReceived += (c, st, t) => { if (t == LogType.Exception) Console.WriteLine("SCRATCH " + c + "\n" + st); };
		int port = NetTestSupport.StartServer();
		JArray scene = JArray.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scenes", "SystemStartup.json")));
		scene.RemoveAt(1);
		PrefabFile.InstantiateScene(scene.ToString());
		PrefabFile.InstantiateScene("[{\"prefab\":\"Views/Base/UI_Root\",\"name\":\"UI_Root\"}]");
		GameObject world = new GameObject("WorldMap");
		world.SetActive(false);
		world.AddComponent<WorldMapManager>().mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
		typeof(WorldMapManager).GetMethod("Awake", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(world.GetComponent<WorldMapManager>(), null);
		PlayerLoop.RunFrame();
		TestSupport.Run(GlobalConfig.GetInstance().Init());
		TestSupport.WriteConfig("GameConfigGuideItem", "{\"root\":[]}");
		TestSupport.WriteConfig("GameConfigGuideRewardPath", "{\"root\":[]}");
		TestSupport.WriteConfig("GameConfigGuideItemPath", "{\"root\":[{\"id\":10002,\"path\":\"[]\"},{\"id\":10026,\"path\":\"[\\\"GuildJudgePanel\\\"]\"}]}");
		GameModuleManager.GetInstance().PreLoad();
		foreach (IBaseManager m in (System.Collections.Generic.List<IBaseManager>)typeof(GameModuleManager).GetField("modules_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(GameModuleManager.GetInstance()))
		{
			try { TestSupport.Run(m.Init()); } catch (Exception e) { Console.WriteLine("SCRATCH " + m.GetType().Name + ": " + e); }
		}
		SocketManager.GetInstance().SetIPAddress("127.0.0.1", port);
		PlayerInfo.GetInstance().SetGpId("gp_tester");
		JsonValue profile = JsonValue.Parse("{\"gpId\":\"gp_tester\",\"name\":\"tester\",\"level\":1,\"bag\":[{\"type\":1002,\"num\":100,\"currentNum\":100}]}");
		object hero = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(HeroInfo));
		typeof(HeroInfo).GetField("level_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(hero, 1);
		typeof(HeroManager).GetField("heroInfo_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(HeroManager.GetInstance(), hero);
		KnapsackManager.GetInstance().LoadNetInfo(profile);
		typeof(Base.GuildManager).GetMethod("LoadNetInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Base.GuildManager.GetInstance(), new object[] { profile });
	}

	static GameObject Ui(string panel, string path)
	{
		if (!NetTestSupport.RunUntil(() => GameObject.Find(panel) != null && GameObject.Find(panel).transform.Find(path) != null))
			foreach (Transform t in GameObject.Find("UI_Root").GetComponentsInChildren<Transform>(true)) Console.WriteLine("SCRATCH " + t.name + " " + t.gameObject.activeInHierarchy + " " + (t.parent ? t.parent.name : ""));
		foreach (string l in GameServer.GameServerStandIn.GetLog()) Console.WriteLine("SCRATCH " + (l.Length > 300 ? l.Substring(0, 300) : l));
		Assert.NotNull(GameObject.Find(panel));
		return GameObject.Find(panel).transform.Find(path).gameObject;
	}

	static void Tap(string panel, string path)
	{
		GameObject go = Ui(panel, path);
		PlayerLoop.RunFrames(5);
		UICamera.Notify(go, "OnClick", null);
		NetTestSupport.RunUntil(() => false == ExecutionManager.GetInstance().HasTask());
	}

	// Searching a name no guild has is the harmless mistake: the server's not-found status, the code's
	// no_suck_guild tip, and the guild list stays open to create one.
	[Fact]
	public void CreateGuildAndSeeItsMembers()
	{
		Enter();
		AssetBundleLoad.Instance.CreateGameObject("GuildJudgePanel");
		Ui("GuildPanel", "guild_search_obj/guild_find_input").GetComponent<UIInput>().value = "nobody";
		Tap("GuildPanel", "guild_search_obj/guild_findguild_btn");
		Assert.Equal(LanguageManager.GetInstance().GetText(Base.GuildLanguageString.GetInstance().no_suck_guild), Ui("WeakTipPanel", "weaktip_text_label").GetComponent<UILabel>().text);
		Tap("GuildPanel", "guild_listtab_go");
		Assert.Equal("g1", Ui("GuildPanel", "guild_ranklist_obj/guild_ranklist_endlesslist/sv/grid").GetComponentsInChildren<UILabel>().First(l => l.name == "guild_name_label").text);
		Tap("GuildPanel", "guild_applylisttab_go");
		Tap("GuildPanel", "guild_search_obj/guild_createguild_btn");
		Ui("GuildCreatePanel", "guild_nameinput_input").GetComponent<UIInput>().value = "mine";
		Tap("GuildCreatePanel", "guild_create_btn");
		Tap("GuildMainPanel", "guild_builds/GuildBodyModule");
		Tap("GuildInfoPanel", "guild_membertab_go");
		GameObject row = Ui("GuildInfoPanel", "guild_memberlist_obj/guild_memberlist_endlesslist/sv/grid").transform.GetChild(0).Find("1").gameObject;
		Assert.Equal("tester", row.transform.Find("guild_member_name_label").GetComponent<UILabel>().text);
		Assert.Equal(Base.GuildCommonFunc.GetDutyStringFromDuty(Base.GuildDuty.GUILD_DUTY_PRESIDENT), row.transform.Find("guild_member_duty_label").GetComponent<UILabel>().text);
	}
}
