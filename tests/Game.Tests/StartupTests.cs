using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("net")]
public class StartupTests
{
	[Fact]
	public void StartReachesDestroyStartupScene()
	{
		TestSupport.StartFresh();
		List<string> logs = new List<string>();
		Application.LogCallback callback = (condition, stack, type) => logs.Add(condition);
		Application.logMessageReceived += callback;
		try
		{
			GameObject startup = GameObject.Find("SystemStartup");
			Assert.True(NetTestSupport.RunUntil(() => logs.Contains("[SystemStartup] Destroy Startup Scene")));
			Assert.Contains("[SystemStartup] Start Game", logs);
			Assert.Equal(HTSceneManager.sceneLoadScene, HTSceneManager.GetInstance().GetCurrentScene().GetName());
			Assert.True(startup == null);
		}
		finally
		{
			Application.logMessageReceived -= callback;
		}
	}

	// The login's module step builds every manager that a behaviour carries, anew at each load: the bundle init before it has dropped the old one's listeners.
	[Fact]
	public void ModulePreLoadCreatesBehaviourManagers()
	{
		PlayerLoop.Reset();
		Program.CreateStartupScene();
		try
		{
			GameModuleManager.GetInstance().PreLoad();
			Base.GuildManager guild = Base.GuildManager.GetInstance();
			Assert.NotNull(guild);
			Assert.NotNull(Base.EmbattleManager.GetInstance());
			GameModuleManager.GetInstance().PreLoad();
			Assert.NotSame(guild, Base.GuildManager.GetInstance());
		}
		finally
		{
			// The managers listen for server events; later tests start without them.
			GameModuleManager.GetInstance().Clear();
			EventNotificationCenter.GetInstance().Cleanup();
			PlayerLoop.Reset();
		}
	}
}
