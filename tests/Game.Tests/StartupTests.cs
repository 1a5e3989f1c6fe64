using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("net")]
public class StartupTests
{
	[Fact]
	public void StartReachesDestroyStartupScene()
	{
		NetTestSupport.StartServer();
		NetTestSupport.CreateManagers();
		List<string> logs = new List<string>();
		Application.LogCallback callback = (condition, stack, type) => logs.Add(condition);
		Application.logMessageReceived += callback;
		try
		{
			GameObject startup = new GameObject("SystemStartup");
			startup.AddComponent<SystemStartup>();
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
}
